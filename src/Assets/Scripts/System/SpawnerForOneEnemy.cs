/*
 * Plays a spawn effect for one monster and animates its entry according to the configured appear
 * way: air monsters drop from a height and bounce to rest, and ground monsters rise from below.
 * ShowEffectAndActiveMonster loads an effect asynchronously. finishHandler then activates the
 * monster, positions it and the effect, and registers update on TimerUtil to run every
 * UPDATE_INTERVAL seconds. update steps the fall or rise until isOntheGround is set, then
 * unregisters itself and destroys the effect. pause and resume only gate update, while reset also
 * unregisters it.
 */
using UnityEngine;

public class SpawnerForOneEnemy
{
    private const int APPEAR_AIR = 2;
    private const int APPEAR_GROUND = 1;
    private const float GRAVITY = -9.81f;
    private const float DRAG = 0f;
    private const float UPDATE_INTERVAL = 0.03f;
    private const float RISE_SPEED = 3f;

    private MonAction _monster;
    private ParticleSystem _effect;

    private bool _isRunning = true;
    private float _groundHeight = 0.1f;
    private int _monsterID;
    /// <summary>
    /// Fraction of the speed kept, with its sign reversed, on each bounce: a downward speed of -6
    /// becomes 1.8 upward.
    /// </summary>
    private float attenuationCoefficient = 0.3f;
    private float v0;
    private float vt;
    private bool isOntheGround = false;

    public SpawnerForOneEnemy(MonAction monster)
    {
        _monster = monster;
    }

    public SpawnerForOneEnemy(MonAction monster, float groundHeight)
    {
        _monster = monster;
        _groundHeight = groundHeight;
    }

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
        TimerUtil.instance.unregistRepeatFunc(update);
    }

    /// <summary>
    /// Shows the effect and active monster.
    /// </summary>
    /// <param name="monsterID">Monster ID.</param>
    /// <param name="groupIndex">Group index.</param>
    public void ShowEffectAndActiveMonster(int monsterID, int groupIndex = 0)
    {
        _monsterID = monsterID;
        string effectResName = string.Empty;
        // Picks the effect resource by appear way; any other value leaves the name empty.
        if (getAppearWay(monsterID) == APPEAR_AIR)
            effectResName = "spawnEnemyEffectAir";
        else if (GameData.instance.configData.getMonsterConfigByID(monsterID).appearWay == APPEAR_GROUND)
            effectResName = "spawnEnemyEffectGround";

        // The monster ID and group index are passed as the load parameter, so finishHandler
        // receives them when the asset arrives.
        ResManager.instance.load(effectResName, finishHandler, new int[] { monsterID, groupIndex });
    }

    private void finishHandler(object asset, object param)
    {
        int[] _params = param as int[];
        int monsterID = _params[0];
        int groupIndex = _params[1];

        _effect = (Object.Instantiate(asset as Object) as GameObject).GetComponent<ParticleSystem>();
        _monster.Active(monsterID, 1, groupIndex);

        // Ground monsters start 3 units below zero; every other way starts 5 units up.
        float initialHeight = 5f;
        //客户端默认为从空中降落
        if (getAppearWay(_monsterID) == APPEAR_GROUND)
            initialHeight = -3f;
        //怪的y坐标赋值
        _monster.transform.position = new Vector3(_monster.transform.position.x, initialHeight, _monster.transform.position.z);
        //粒子效果y坐标赋值
        _effect.transform.position = _monster.transform.position;
        _effect.Play();

        TimerUtil.instance.registRepeatFunc(update, UPDATE_INTERVAL);
    }

    private void update()
    {
        if (!_isRunning)
        {
            if (_effect != null)
                _effect.Pause();
            return;
        }

        // Restarts an effect that was paused while the spawner was not running.
        if (_effect.isPaused) _effect.Play();
        if (_monster == null)
        {
            TimerUtil.instance.unregistRepeatFunc(update);
            return;
        }

        if (!isOntheGround)
        {
            // Returns early until landing, so the cleanup below runs on the first tick after
            // isOntheGround is set.
            if (getAppearWay(_monsterID) == APPEAR_AIR)
                fallOntoGround();
            if (getAppearWay(_monsterID) == APPEAR_GROUND)
                riseFromGround();
            return;
        }

        TimerUtil.instance.unregistRepeatFunc(update);
        Object.Destroy(_effect.gameObject);
    }

    private void fallOntoGround()
    {
        // Once the monster drops below ground it is snapped to groundHeight and its velocity is
        // reversed and damped, then checked for rest before this tick's motion is applied.
        if (_monster.transform.position.y < _groundHeight)
        {
            _monster.transform.position = new Vector3(_monster.transform.position.x, _groundHeight, _monster.transform.position.z);
            v0 = -attenuationCoefficient * v0;
            if (checkIfOnGround())
            {
                stopBouncing();
            }
        }
        // Worked step from rest: v0 = 0 gives vt = -9.81 * 0.03 = -0.2943, and y changes by (0 -
        // 0.2943) * 0.03, about -0.0088.
        vt = v0 + GRAVITY * UPDATE_INTERVAL;
        Vector3 pos = _monster.transform.position;
        _monster.transform.position = new Vector3(pos.x, pos.y + (v0 + vt) * UPDATE_INTERVAL, pos.z);
        v0 = vt;
    }

    private bool checkIfOnGround()
    {
        // The snap to groundHeight just before this check always satisfies the height condition,
        // so the speed below 0.2 decides.
        return Mathf.Abs(v0) < 0.2f && _monster.transform.position.y < _groundHeight + 0.1f;
    }

    private void stopBouncing()
    {
        isOntheGround = true;
        Vector3 pos = _monster.transform.position;
        _monster.transform.position = new Vector3(pos.x, _groundHeight, pos.z);
        landOnGroundAction();
    }

    private void landOnGroundAction()
    {
        _monster.AppearFinish();
    }

    private void riseFromGround()
    {
        // The monster rises 3 * 0.03 = 0.09 per tick. From -3 with the default ground of 0.1, 35
        // steps bring it to 0.15, and the next tick snaps it to ground and finishes the
        // appearance.
        if (_monster.transform.position.y > _groundHeight)
        {
            _monster.transform.position = new Vector3(_monster.transform.position.x, _groundHeight, _monster.transform.position.z);
            isOntheGround = true;
            _monster.AppearFinish();
        }
        else
        {
            Vector3 pos = _monster.transform.position;
            _monster.transform.position = new Vector3(pos.x, pos.y + RISE_SPEED * UPDATE_INTERVAL, pos.z);
        }
    }

    private int getAppearWay(int monsterID)
    {
        return GameData.instance.configData.getMonsterConfigByID(monsterID).appearWay;
    }
}
