/*
 * Activates a monster on DungeonSceneMan's enemy team at once, with no effect or entry motion,
 * then immediately marks its appearance finished and starts its attack-group search.
 */
using UnityEngine;

public class SpawnerWithoutFalling
{
    private MonAction _monster;
    private ParticleSystem _effect;
    private int _monsterID;
    private bool _isRunning = true;
    private float _groundHeight = 0.1f;

    /// <summary>
    /// 暂停
    /// </summary>
    public void pause()
    {
        _isRunning = false;
    }

    /// <summary>
    /// 继续
    /// </summary>
    public void resume()
    {
        _isRunning = true;
    }

    public void reset()
    {
        pause();
    }

    public SpawnerWithoutFalling(MonAction monster)
    {
        _monster = monster;
    }

    public void ShowEffectAndActiveMonster(int monsterID, int groupIndex = 0)
    {
        _monster.Active(monsterID, DungeonSceneMan.instance.enemyTeamID, groupIndex);
        _monster.AppearFinish();
        _monster.searchMyAttackGroupWhenBorn();
    }
}
