/*
 * Tracks a dungeon run and reports its end to the server. setDungeonIDAndType and setStartHp
 * record the run on entry, and start, stop and reset control a timer that update advances by the
 * given frame time. dungeonFinishHandler stops the timer, scores stars on a win from the dungeon's
 * winCondition table, sends 505, 506 or 508 depending on type and result, and dispatches
 * fight_result.
 */
using System.Collections.Generic;

/// <summary>
/// 副本结算：计时、记录开场血量，结束时按星级条件算星并发送结果
/// </summary>
public class WinResultProcessor
{
    private int _dungeonID;
    private int _type;
    private DungeonStatistic _statistic;
    /// <summary>
    /// Grows only while running; stop keeps the value and reset sets it back to 0.
    /// </summary>
    private float _time;
    private bool _isRunning;
    /// <summary>
    /// Main hero HP at the start, used as the denominator in getHpRemainRate.
    /// </summary>
    private int _startHp;

    /// <summary>
    /// 已用时间（秒）
    /// </summary>
    public float time
    {
        get { return _time; }
    }

    /// <summary>
    /// type: 0 剧情副本 8 金币副本 9 钢铁副本
    /// </summary>
    public void setDungeonIDAndType(int dungeonID, int type, DungeonStatistic statistic)
    {
        _dungeonID = dungeonID;
        _type = type;
        _statistic = statistic;
    }

    /// <summary>
    /// start also overwrites the type given to setDungeonIDAndType.
    /// </summary>
    public void start(int type)
    {
        _type = type;
        _isRunning = true;
    }

    public void stop()
    {
        _isRunning = false;
    }

    public void reset()
    {
        _isRunning = false;
        _time = 0;
    }

    public void update(float t)
    {
        if (_isRunning)
        {
            _time += t;
        }
    }

    public void setStartHp(int hp)
    {
        _startHp = hp;
    }

    /// <summary>
    /// 主角剩余血量比例 0~1
    /// </summary>
    public float getHpRemainRate()
    {
        HeroAction hero = DungeonSceneMan.instance.curHeroAction;
        if (hero == null || _startHp <= 0)
        {
            return 0;
        }
        // 600 HP left of a 1000 start gives 0.6; healing above the start HP gives more than 1.
        return (float)hero.hp / _startHp;
    }

    /// <summary>
    /// 按副本的星级条件算星（同 FightStarResultIcon 的判断）
    /// </summary>
    private int getStar()
    {
        DungeonLevelConfig config = GameData.instance.configData.getDungeonsByID(_dungeonID);
        if (config == null || config.winCondition == null)
        {
            return 0;
        }
        // Row 0 lists the condition kinds, and row 1 holds each one's threshold at the same index.
        int[][] conditions = config.winCondition;
        int star = 0;
        for (int i = 0; i < conditions[0].Length; i++)
        {
            switch (conditions[0][i])
            {
                case (int)FightStarResultIcon.StarCondition.WIN_CONDITION:
                    star++;
                    break;
                case (int)FightStarResultIcon.StarCondition.HP_HIGHER_THAN:
                    // The percent is truncated and must be strictly above the threshold: 0.805
                    // becomes 80, which fails a threshold of 80.
                    if ((int)(getHpRemainRate() * 100) > conditions[1][i]) star++;
                    break;
                case (int)FightStarResultIcon.StarCondition.TIME_LESS_THAN:
                    // Seconds are truncated and must be strictly less: 59.9 s passes a 60 limit,
                    // 60.2 s does not.
                    if ((int)_time < conditions[1][i]) star++;
                    break;
            }
        }
        return star;
    }

    /// <summary>
    /// 副本结束：剧情副本赢了发505(星级,出战英雄)、没赢发506，活动副本发508(类型,结果,波数,杀怪统计)
    /// </summary>
    public void dungeonFinishHandler(FightResultState state)
    {
        stop();
        // Stars are scored only on a win; any other state gives 0.
        int star = state == FightResultState.Win ? getStar() : 0;
        if (_type == 0 && state != FightResultState.Win)
        {
            NetManager.instance.sendProtoParams(506u);
        }
        else if (_type == 0)
        {
            NetManager.instance.sendProtoParams(505u, star, DungeonSceneMan.instance.fightHeroManager.getResultProtoSendObj());
        }
        else
        {
            int result = (int)state;
            // Type 9 sends the iron dungeon's score in place of the state.
            if (_type == 9)
            {
                //钢铁副本按积分结算
                result = DungeonSceneMan.instance.dungeonControl.ironDungeonController.getScore();
            }
            // A null statistic sends wave 0 and an empty kill list.
            int wave = _statistic == null ? 0 : _statistic.getKilledBatch();
            List<DynamicObj> kills = _statistic == null ? new List<DynamicObj>() : _statistic.getSendStatistic();
            NetManager.instance.sendProtoParams(508u, _type, result, wave, kills);
        }
        // Dispatched for every type, with star 0 unless the run was won.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_result", new FightResultData(_type, (int)state, _dungeonID, star)));
    }
}
