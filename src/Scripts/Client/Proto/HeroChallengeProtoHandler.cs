/*
 * Handles hero challenge responses. challengeInfo rebuilds the player's challenge counters and
 * per-hero challenge records, changeHeroPower updates one record, and beginHeroChallenge starts
 * the challenge scene. challengeResult sets DungeonSceneMan.instance.rewardData and challengeFail
 * sets it to null, and each then dispatches "fight_reward_result". The public challengeInfoInited
 * flag shows that challenge info has arrived at least once.
 */
using System.Collections.Generic;
public class HeroChallengeProtoHandler
{
    /// <summary>
    /// Set to true by challengeInfo and never reset in this class.
    /// </summary>
    public static bool challengeInfoInited = false;

    public static void regist()
    {
        NetManager.instance.registProtoCallback(220u, new NetManager.HandlProtoDelegate(beginHeroChallenge));
        NetManager.instance.registProtoCallback(218u, new NetManager.HandlProtoDelegate(challengeInfo));
        NetManager.instance.registProtoCallback(222u, new NetManager.HandlProtoDelegate(challengeResult));
        // Three proto ids (221, 224 and 225) share challengeFail, so each of them clears the
        // reward data in the same way.
        NetManager.instance.registProtoCallback(221u, new NetManager.HandlProtoDelegate(challengeFail));
        NetManager.instance.registProtoCallback(224u, new NetManager.HandlProtoDelegate(challengeFail));
        NetManager.instance.registProtoCallback(225u, new NetManager.HandlProtoDelegate(challengeFail));
        NetManager.instance.registProtoCallback(226u, new NetManager.HandlProtoDelegate(changeHeroPower));
    }

    static void changeHeroPower(DynamicObj obj)
    {
        int id = ConvertTry.toInt32(obj["hero_id"]);
        int power = ConvertTry.toInt32(obj["power"]);
        HeroChallengeData cData = GameData.instance.myPlayer.getHeroChallengeDataByID(id);
        // Power updates for hero ids that have no challenge record are ignored.
        if (cData != null)
        {
            cData.powerRate = power;
        }
    }

    static void beginHeroChallenge(DynamicObj obj)
    {
        int id = ConvertTry.toInt32(obj["id"]);
        // init runs before both events, so listeners of "enter_dungeon" find the controller
        // already set up with this id.
        DungeonSceneMan.instance.heroChallengeController.init(id);

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] {"dungeonID", "type" }, new object[] {1 , 13 }));
        MvcEventDispatcher.instance.dispatch(new EventBase("refresh_challenge_ok"));
    }

    static void challengeInfo(DynamicObj obj)
    {
        challengeInfoInited = true;
        GameData.instance.myPlayer.heroChallengeLeftTimes = ConvertTry.toInt32(obj["times"]);
        GameData.instance.myPlayer.heroChallengeBuyTimes = ConvertTry.toInt32(obj["buy_times"]);
        // All records are cleared first, so heroes missing from this payload do not carry over
        // from an earlier list.
        GameData.instance.myPlayer.clearAllHeroChallengeDatas();


        DynamicObj[] hcs = obj["count"] as DynamicObj[];
        for (int i = 0; i < hcs.Length; i++)
        {
            int id = ConvertTry.toInt32(hcs[i]["heroid"]);
            // The entry's "num" field is stored as the record's state.
            int state = ConvertTry.toInt32(hcs[i]["num"]);
            int power = ConvertTry.toInt32(hcs[i]["power"]);
            GameData.instance.myPlayer.addHeroChallengeData(new HeroChallengeData(id,state ,power));
        }

        MvcEventDispatcher.instance.dispatch(new EventBase("refresh_challenge_ok"));
    }

    static void challengeFail(DynamicObj obj)
    {
        // rewardData is nulled before the same "fight_reward_result" event that challengeResult
        // sends with a filled DungeonRewardData.
        DungeonSceneMan.instance.rewardData = null;
        MvcEventDispatcher.instance.dispatch(new EventBase("fight_reward_result"));
    }

    static void challengeResult(DynamicObj obj)
    {
        DynamicObj[] rList = obj["count"] as DynamicObj[];
        List<GoodsChangeData> goods = new List<GoodsChangeData>();
        int addCoin = 0;
        int addGold = 0;
        for (int i = 0; i < rList.Length; i++)
        {
            int type = ConvertTry.toInt32(rList[i]["type"]);            
            int gid = ConvertTry.toInt32(rList[i]["id"]);
            int num = ConvertTry.toInt32(rList[i]["num"]);
            // Type 1 adds to coin, type 3 adds to gold, type 5 becomes a goods entry, and any
            // other type is ignored. Example: entries (1, -, 100), (5, 7, 2) and (1, -, 50), with
            // 3 of item 7 already in the bag, give addCoin 150 and one GoodsChangeData for id 7
            // with count 2 and total 5.
            if (type == 1)
            {
                addCoin += num;             
            }
            else if (type == 3)
            {
                addGold += num;
            }
            else if (type == 5)
            {
                GoodsData data = GameData.instance.myPlayer.bag.getGoodsDataByID(gid);
                int oldNum = 0;
                if (data != null)
                {
                    oldNum = data.num;
                }

                // The new total is computed from the bag's current count. The bag itself is not
                // changed here.
                GoodsChangeData  gc = new GoodsChangeData(gid, gid, num, oldNum+num);
                goods.Add(gc);
            }
        }

       

        // The reward holds no heroes, so an empty HeroData array is passed along with the goods,
        // coin and gold totals.
        DungeonSceneMan.instance.rewardData = new DungeonRewardData(new HeroData[0], goods, addCoin, addGold);

        MvcEventDispatcher.instance.dispatch(new EventBase("fight_reward_result"));
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_ready_end_finish"));
    }

    static void refreshOk(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventBase("fight_reward_result"));
    }
}
