/*
 * Stores temple replies in GameData.instance.myPlayer.templeData and dispatches MVC events for the
 * views. lvInfo sizes the per-level arrays to the reported level, then requests the role's full
 * info, and getRoleInfoOKHandler fills that level, with the static _level shared between the two.
 * strikeReward turns reward entries into a DungeonRewardData on DungeonSceneMan and an item array
 * for temple_rewards.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 神殿
/// </summary>
public class TempleProtoHandler
{
    /// <summary>
    /// Level that getRoleInfoOKHandler writes into.
    /// </summary>
    private static int _level;

    public static void regist()
    {
        NetManager.instance.registProtoCallback(702, baseInfo);
        NetManager.instance.registProtoCallback(706, lvInfo);

        NetManager.instance.registProtoCallback(709, strikeReward);
        NetManager.instance.registProtoCallback(704, strikeError);
        NetManager.instance.registProtoCallback(711, exitOK);
    }

    private static void baseInfo(DynamicObj obj)
    {
        int rewardNum = Convert.ToInt32(obj["rewardNum"]);
        GameData.instance.myPlayer.templeData.retainTime = rewardNum;
        MvcEventDispatcher.instance.dispatch(new EventBase("temple_base_info"));
    }

    private static void heroInfo(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventBase("temple_hero_info"));
    }

    private static void lvInfo(DynamicObj obj)
    {
        _level = Convert.ToInt32(obj["level"]);
        int rid = Convert.ToInt32(obj["uid"]);
        int powRate = Convert.ToInt32(obj["pow_rate"]);
        PlayerTempleData td = GameData.instance.myPlayer.templeData;
        // The level is 1-based and must be at least 1: level 3 sizes the arrays to 3 and writes
        // index 2.
        CollectionUtil.resizeArr<PlayerRoleData>(td.lvRoles, _level);
        CollectionUtil.resizeArr<int>(td.lvPowRates, _level);
        CollectionUtil.resizeArr<HeroData[]>(td.lvHeros, _level);
        td.lvPowRates[_level - 1] = powRate;

        int level = _level;
        // The callback restores _level from the captured local before delegating, so the role
        // lands in this reply's level even if another lvInfo changed _level meanwhile.
        UIUtil.sendRoleInfoAndCallBack(rid, false, info => { _level = level; getRoleInfoOKHandler(info); });
    }

    private static void getRoleInfoOKHandler(System.Object info)
    {
        PlayerRoleData pr = info as PlayerRoleData;
        PlayerTempleData td = GameData.instance.myPlayer.templeData;
        td.lvRoles[_level - 1] = pr;
        // The role's hero list from the server becomes that level's hero array.
        td.lvHeros[_level - 1] = pr.otherHeroLisFromSvr.ToArray();
        MvcEventDispatcher.instance.dispatch(new EventBase("temple_boss_fresh"));
    }

    private static void resetOK(DynamicObj obj)
    {
        GameData.instance.myPlayer.templeData.reset();
        GameData.instance.myPlayer.templeData.retainTime--;
        MvcEventDispatcher.instance.dispatch(new EventBase("temple_base_info"));
    }

    private static void resetError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("重置失败！");
    }

    private static void getRewardsError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("获得奖励失败！");
    }

    private static void strikeReward(DynamicObj obj)
    {
        DynamicObj[] rds = obj["count"] as DynamicObj[];
        List<GoodsChangeData> goodsList = new List<GoodsChangeData>();
        int lilian = 0;
        int coin = 0;
        // Each reward is copied as {type, id, num} into items for the temple_rewards event.
        int[][] items = new int[rds.Length][];
        for (int i = 0; i < rds.Length; i++)
        {
            int rtype = Convert.ToInt32(rds[i]["type"]);
            int rid = Convert.ToInt32(rds[i]["id"]);
            int rnum = Convert.ToInt32(rds[i]["num"]);
            items[i] = new int[] { rtype, rid, rnum };
            // Type 5 also yields a GoodsChangeData whose new count is the bag count plus rnum, for
            // example 4 held plus 3 gives 7; an item not in the bag counts as 0.
            if (rtype == 5)
            {
                GoodsData gd = GameData.instance.myPlayer.bag.getGoodsDataByID(rid);
                int oldnum = 0;
                if (gd != null)
                {
                    oldnum = gd.num;
                }
                GoodsChangeData gcd = new GoodsChangeData(rid, rid, rnum, oldnum + rnum);
                goodsList.Add(gcd);
            }

            // For types 3 and 1, a later entry of the same type overwrites the value instead of
            // adding to it.
            if(rtype == 3)
            {
                lilian = rnum;
            }
            if (rtype == 1)
            {
                coin = rnum;
            }

        }
        // The reward data holds no heroes, only goods, lilian and gold.
        DungeonSceneMan.instance.rewardData = new DungeonRewardData(new HeroData[0], goodsList);
        DungeonSceneMan.instance.rewardData.lilian = lilian;
        DungeonSceneMan.instance.rewardData.goldReward = coin;

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("temple_rewards", items));
    }

    private static void strikeError(DynamicObj obj)
    {
        UnityEngine.Debug.LogWarning("can not start strike!!!!!!!!!!!!");
    }

    private static void exitOK(DynamicObj obj)
    {

    }
}
