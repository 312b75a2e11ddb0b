/*
 * Applies dungeon server messages to the local player state and the dungeon scene, then raises
 * events for the UI. Progress lists are read from count arrays and written into
 * GameData.instance.myPlayer: cleared dungeons, elite entries, star rewards, sweep counts and
 * activity store data. begin resolves the dungeon ID and mode and raises "enter_dungeon". reward
 * fills DungeonSceneMan.instance.rewardData with a DungeonRewardData before the result events
 * fire. Purchase results, claim failures and sweep errors end in tooltips or message boxes.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// 副本相关的协议处理
/// </summary>
public class DungeonProtoHandler
{
    /// <summary>
    /// Starts true and is set to false once info has applied a dungeon list; nothing in this class
    /// sets it back to true.
    /// </summary>
    public static bool firstInitedDungeonResult = true;
    public DungeonProtoHandler() 
    {
    
    }

    public static void regist()
    {
        NetManager.instance.registProtoCallback(502u, info);
        NetManager.instance.registProtoCallback(504u, begin);
        NetManager.instance.registProtoCallback(507u, reward);
        NetManager.instance.registProtoCallback(509u, storeDungeonInfo);
        NetManager.instance.registProtoCallback(513u, storeEliteDungeonInfo);
        NetManager.instance.registProtoCallback(516u, addEliteDungeonInfo);
        NetManager.instance.registProtoCallback(515u, resetTimeOkHandler);
        NetManager.instance.registProtoCallback(517u, resetTimeFailHandler);
        NetManager.instance.registProtoCallback(519u, buyTimeOkHandler);
        NetManager.instance.registProtoCallback(520u, buyTimeFailHandler);
        NetManager.instance.registProtoCallback(522u, sweepError);
        NetManager.instance.registProtoCallback(523u, updateSweepTime);
        NetManager.instance.registProtoCallback(528u, exitOkHandler);
        NetManager.instance.registProtoCallback(525u, updateDungeonStarRewardInfo);
        NetManager.instance.registProtoCallback(527u, getStarRewardFailHandler);
        NetManager.instance.registProtoCallback(530u, getDunRewardOk);
        NetManager.instance.registProtoCallback(531u, getDunRewardFail);
    }


    public static void updateSweepTime(DynamicObj obj)
    {
        // All three counts are written before sweep_time_updated, so listeners see them together.
        int sweepTime = Convert.ToInt32(obj["sweep_time"]);
        int recoverTime = Convert.ToInt32(obj["recover_time"]);
        int buyTimeLeft = Convert.ToInt32(obj["buy_time_left"]);
        GameData.instance.myPlayer.dunSweepData.leftTimes = sweepTime;
        GameData.instance.myPlayer.dunSweepData.recoverTime = recoverTime;
        GameData.instance.myPlayer.dunSweepData.buyTimeLeft = buyTimeLeft;
        MvcEventDispatcher.instance.dispatch(new EventBase("sweep_time_updated"));
    }

    public static void sweepError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("副本次数不足，无法扫荡");
    }

    public static void info(DynamicObj obj)
    {
        DynamicObj[] _dunList = obj["count"] as DynamicObj[];//副本数量
        // Each entry goes to winDungeon with its id and score; entries are applied one by one
        // rather than replacing a stored list.
        for (int i = 0; i < _dunList.Length; i++)
        {
            int id = Convert.ToInt32(_dunList[i]["id"]);
            int score = Convert.ToInt32(_dunList[i]["score"]);
            GameData.instance.myPlayer.winDungeon(id, score);
        }
        firstInitedDungeonResult = false;
    }

    public static void begin(DynamicObj obj)
    {
        int id = Convert.ToInt32(obj["DngID"]);
        int type = Convert.ToInt32(obj["DngType"]);

        // mode starts as the configured type of the raw ID and is overridden for known DngType
        // values. Type 1 sets Elite with mode 0, and type 0 sets Normal with mode 0. Type 8 swaps
        // the ID for the money dungeon config's dunID with mode 8, and type 9 swaps it for the
        // iron dungeon setting's dunID with mode 0. Other types keep the raw ID and the configured
        // mode.
        int mode = GameData.instance.configData.getDungeonTypeByID(id);
        if (type == 1)
        {
            DungeonSceneMan.instance.currentMode = DramaDungeonMode.Elite;
            mode = 0;
        }
        if (type == 0)
        {
            DungeonSceneMan.instance.currentMode = DramaDungeonMode.Normal;
            mode = 0;
        }
        // Types 8 and 9 leave DungeonSceneMan.currentMode as it was. Their lookups happen before
        // the event, so "enter_dungeon" carries the resolved ID.
        if (type == 8)
        {
            id = GameData.instance.configData.getMoneyDungeonConfigByID(id).dunID;
            mode = 8;
        }
        if (type == 9)
        {
            id = GameData.instance.configData.getIronDungeonSettingByID(id).dunID;
            mode = 0;
        }
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] { "dungeonID", "type" }, new object[] { id, mode }));
    }

    public static void reward(DynamicObj obj)
    {
        DynamicObj[] heroCount = obj["HeroCount"] as DynamicObj[];//英雄数量
        DynamicObj[] goldinfo = obj["GiveCount"] as DynamicObj[];//战利品列表
        //英雄更新部分
        HeroData[] _data = new HeroData[heroCount.Length * 2];
        // _data pairs each hero as before and after. Index 2i holds _bak and index 2i+1 the live
        // hero after level and exp are set, so two heroes give [old0, new0, old1, new1].
        for (int i = 0; i < heroCount.Length; i++)
        {
            int heroid = Convert.ToInt32(heroCount[i]["heroID"]);//英雄ID
            int lv = Convert.ToInt32(heroCount[i]["lv"]);//英雄等级
            int exp = Convert.ToInt32(heroCount[i]["exp"]);//英雄经验
            HeroData _herod = GameData.instance.myPlayer.getHeroByID(heroid);
            // The clone call comes before level and exp are changed, so _bak is taken from the
            // hero as it was before the update.
            HeroData _bak = _herod.clone();//获取升级前英雄数据
            //更新英雄数据
            _herod.level = lv;
            _herod.heroExp = exp;
            _data[i * 2] = _bak;
            _data[i * 2 + 1] = _herod;
        }
        List<GoodsChangeData> goodInfos = new List<GoodsChangeData>();
        int newGold = 0;
        int newTili = 0;
        // Loot totals: giveType 1 sums into newGold and type 3 into newTili, so gold entries of
        // 100 and 50 give 150. Type 5 items become GoodsChangeData entries, and other types are
        // skipped.
        for (int i = 0; i < goldinfo.Length; i++)
        {
            int giveType = Convert.ToInt32(goldinfo[i]["giveType"]);//战利品类型
            int giveID = Convert.ToInt32(goldinfo[i]["giveID"]);//战利品ID
            int giveNum = Convert.ToInt32(goldinfo[i]["giveNum"]);//战利品数量
            if (giveType == 1)
            {
                newGold += giveNum;
            }
            else if (giveType == 3)
            {
                newTili += giveNum;
            }
            else if (giveType == 5)//道具
            {
                GoodsData _gCurr = GameData.instance.myPlayer.bag.getGoodsDataByID(giveID);
                // The new count is the bag count plus the gift, starting from 0 when the item is
                // not in the bag; holding 3 and receiving 2 records 5. The bag itself is not
                // changed here.
                int curr = 0;
                if (_gCurr != null)
                {
                    curr = _gCurr.num;
                }
                GoodsChangeData _gcd = new GoodsChangeData(giveID, giveID, giveNum, curr + giveNum);
                goodInfos.Add(_gcd);
            }
        }
        // newTili is stored in the lilian field. rewardData is set before both events so their
        // listeners can read it.
        DungeonSceneMan.instance.rewardData = new DungeonRewardData(_data, goodInfos, newGold, newTili);

        MvcEventDispatcher.instance.dispatch(new EventBase("fight_reward_result"));
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_ready_end_finish"));
    }

    public static void storeDungeonInfo(DynamicObj obj)
    {
        List<ActivityStoreData> storeDatas = new List<ActivityStoreData>();
        // This message uses the key "Count" with a capital C, unlike the other lists here;
        // ActivityStoreData is built from ActiveType and RewardTimes.
        DynamicObj[] count1 = obj["Count"] as DynamicObj[];//活动副本的数量
        for (int i = 0; i < count1.Length; i++)
        {
            int ActiveType = Convert.ToInt32(count1[i]["ActiveType"]);//副本类型
            int RewardTimes = Convert.ToInt32(count1[i]["RewardTimes"]);//副本奖励次数
            int BuyTime = Convert.ToInt32(count1[i]["BuyTime"]);//副本购买次数
            int CDTime = Convert.ToInt32(count1[i]["CDTime"]);//副本下次更换次数时间
            storeDatas.Add(new ActivityStoreData(ActiveType, RewardTimes));
        }
        GameData.instance.myPlayer.updateActivityStoreData(storeDatas);
    }

    public static void storeEliteDungeonInfo(DynamicObj obj)
    {
        //精英副本
        List<EliteDungeonServerInfo> edInfo = new List<EliteDungeonServerInfo>();
        // The whole elite list is handed to updateEliteDungeonInfo in a single call.
        DynamicObj[] count = obj["count"] as DynamicObj[];//精英副本数量
        for (int i = 0; i < count.Length; i++)
        {
            int id = Convert.ToInt32(count[i]["id"]); //精英副本ID
            int score = Convert.ToInt32(count[i]["score"]);  //分数
            int ftime = Convert.ToInt32(count[i]["free_time"]);//免费次数
            int ttime = Convert.ToInt32(count[i]["tt_time"]);//体力次数
            int bytime = Convert.ToInt32(count[i]["buy_time"]);//购买次数
            edInfo.Add(new EliteDungeonServerInfo(id, score, ftime, ttime, bytime));
        }
        GameData.instance.myPlayer.updateEliteDungeonInfo(edInfo);
    }

    public static void addEliteDungeonInfo(DynamicObj obj)
    {
        int id = Convert.ToInt32(obj["id"]);
        int score = Convert.ToInt32(obj["score"]);  //分数
        int ftime = Convert.ToInt32(obj["free_time"]);//免费次数
        int ttime = Convert.ToInt32(obj["tt_time"]);//体力次数
        int bytime = Convert.ToInt32(obj["buy_time"]);//购买次数
        GameData.instance.myPlayer.addEliteDungeonInfo(new EliteDungeonServerInfo(id, score, ftime, ttime, bytime));
        // Calls resetTimeOkHandler with null to raise reset_elite_times_ok; that handler never
        // reads its argument.
        resetTimeOkHandler(null);
    }


    public static void resetTimeOkHandler(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventBase("reset_elite_times_ok"));
    }
    public static void resetTimeFailHandler(DynamicObj obj)
    {
    }


    public static void exitOkHandler(DynamicObj obj)
    {

    }
    /// <summary>
    /// Success and failure both hide the connect loading indicator first, but only success raises
    /// box_dungeon_info_change.
    /// </summary>
    public static void buyTimeOkHandler(DynamicObj obj)
    {
        //吟唱框
        UIManager.instance.showConnectLoading(false);
        //添加文字弹出并消除
        MessageBoxManager.instance.addMes("购买成功", null, null, null);
        MvcEventDispatcher.instance.dispatch(new EventBase("box_dungeon_info_change"));
    }
    public static void buyTimeFailHandler(DynamicObj obj)
    {
        //吟唱框
        UIManager.instance.showConnectLoading(false);
        MessageBoxManager.instance.addMes("购买失败", null, null, null);
    }

    public static void updateDungeonStarRewardInfo(DynamicObj obj)
    {
        List<int> dstarIDs = new List<int>();
        DynamicObj[] re = obj["count"] as DynamicObj[];
        for (int i = 0; i < re.Length; i++)
        {
            dstarIDs.Add(Convert.ToInt32(re[i]["star_id"]));
        }
        // The new list replaces gotStarRewardIDs outright, so IDs missing from this message are no
        // longer counted as claimed.
        GameData.instance.myPlayer.gotStarRewardIDs = dstarIDs;
        MvcEventDispatcher.instance.dispatch(new EventBase("dungeon_star_reward_info_changed"));
    }

    public static void getStarRewardFailHandler(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("领取失败！");
    }

    public static void getDunRewardOk(DynamicObj obj)
    {
        // The raw message is passed on as the event parameter, and listeners read its fields
        // themselves.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("Dungeon_End_Draw_Ok", obj));
    }
    public static void getDunRewardFail(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("领取失败！");
    }
}

/// <summary>
/// Holds one fight's rewards for DungeonSceneMan: hero before/after pairs, item changes, gold and
/// lilian. The constructors chain from four arguments down to two, and any field not passed keeps
/// its default of 0 or null.
/// </summary>
public class DungeonRewardData
{
    /// <summary>
    /// 英雄
    /// </summary>
    public HeroData[] heroInfo;
    /// <summary>
    /// 道具
    /// </summary>
    public List<GoodsChangeData> goodInfos;
    /// <summary>
    /// 金币
    /// </summary>
    public int goldReward;
    /// <summary>
    /// 历练
    /// </summary>
    public int lilian;

    public DungeonRewardData(HeroData[] heroInfo, List<GoodsChangeData> goodInfos)
    {
        this.heroInfo = heroInfo;
        this.goodInfos = goodInfos;
    }

    public DungeonRewardData(HeroData[] heroInfo, List<GoodsChangeData> goodInfos, int gold)
        : this(heroInfo, goodInfos)
    {
        goldReward = gold;
    }

    public DungeonRewardData(HeroData[] heroInfo, List<GoodsChangeData> goodInfos, int goldReward, int lilian)
        : this(heroInfo, goodInfos, goldReward)
    {
        this.lilian = lilian;
    }


}
