/// <summary>
/// 引导控制：按引导表检查下一个可开始的引导，交给GuidHand执行(同时只有一个)
/// </summary>
public class GuidControl
{
    private static GuidControl _instance;

    public static GuidControl instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GuidControl();
            }
            return _instance;
        }
    }

    //新手副本: 引导放出boss后副本才能结束
    public static bool canguidDngFinish;

    /// <summary>
    /// The only guide runner; when a new guide starts, a new runner replaces this one.
    /// </summary>
    private GuidHand _hand;

    //引导所属的登录玩家
    private PlayerData _player;

    public GuidHand getGuid(int id)
    {
        // Returns the runner only while its current guide has this id; otherwise null.
        if (_hand != null && _hand._curGuid != null && _hand._curGuid.id == id)
        {
            return _hand;
        }
        return null;
    }

    public bool isRunning(int id)
    {
        GuidHand hand = getGuid(id);
        // A guide counts as running only while it is guiding and has no error.
        return hand != null && hand.isGuiding && !hand.error;
    }

    /// <summary>
    /// 没有引导在跑时, 开始第一个条件满足且未完成的引导
    /// </summary>
    public void checkGuid()
    {
        PlayerData player = GameData.instance.myPlayer;
        // Players are compared by reference, so any new PlayerData object drops the old runner.
        if (_hand != null && _player != player)
        {
            //重新登录了: 旧引导作废
            _hand.destroy();
            _hand = null;
        }
        // A finished or errored runner lets a new guide start; skipAllGuid blocks every guide.
        if (GameSetting.instance.skipAllGuid || (_hand != null && _hand.isGuiding && !_hand.error))
        {
            return;
        }
        GuidConfig c;
        // Ids are walked from 1 until the config returns null, so a gap in the ids ends the
        // search.
        for (int id = 1; (c = GameData.instance.configData.getGuidConfig(id)) != null; id++)
        {
            // Skips guides already finished, guides whose prerequisite (needPre above 0) is
            // unfinished, guides above the player's level, and guides whose dungeon was never won.
            if (player._finishGuids.Contains(id) || (c.needPre > 0 && !player._finishGuids.Contains(c.needPre))
                || player.playerLevel < c.needLv || player.neverWinDungeonBefore(c.needDungeon))
            {
                continue;
            }
            //4以后的引导属于主线任务, 接了任务才开始
            MainQuestData q = player.currQuestData;
            // The current quest must be a guide quest whose config names this exact id.
            if (id >= 4 && !(q.isGuid && q.config != null && q.config.guidid == id))
            {
                continue;
            }
            if (_hand != null)
            {
                // The old finished or errored runner is destroyed before the new one starts.
                _hand.destroy();
            }
            _player = player;
            _hand = new GuidHand();
            // Stops at the first match, so the lowest eligible id starts.
            _hand.startGuid(id);
            return;
        }
    }

    /// <summary>
    /// 主界面按钮idx是否还锁着: 解锁它的引导还没完成
    /// </summary>
    public bool isLock(int idx, out int remainTime)
    {
        remainTime = 0;
        // An idx of 0 or below is never locked.
        if (GameSetting.instance.skipAllGuid || idx <= 0)
        {
            return false;
        }
        GuidConfig c;
        for (int id = 1; (c = GameData.instance.configData.getGuidConfig(id)) != null; id++)
        {
            // Locked if any unfinished guide has this button as lockBtn; remainTime is always 0.
            if (c.lockBtn == idx && !GameData.instance.myPlayer._finishGuids.Contains(id))
            {
                return true;
            }
        }
        return false;
    }
}
