/*
 * Static helpers that sort dungeon IDs and types by config data, and one that starts an activity
 * dungeon. An ID counts as a money dungeon when it is in the dungeon list of activity-limit entry
 * 8. It counts as an iron dungeon when an iron setting exists for it, and an activity dungeon ID
 * is either of the two. Starting a dungeon dispatches a local enter_dungeon event when offline;
 * online, it sends an enter request carrying the current fight hero.
 */
using UnityEngine;
using System.Collections.Generic;
using Proto;

public class DungeonUtils
{

    public static int getTheActivityLowestEnterLevelByType(DungeonType type)
    {
        ActivityDungeonLevelConfig[] list = GameData.instance.configData.getActivityDungeonConfigByType(type);
        // Starts at 10000, so any lower configured level replaces it; an empty list, or one where
        // every enterLevel is 10000 or more, returns 10000. Example: levels 30, 15, 40 give 15.
        int lowest = 10000;
        foreach (ActivityDungeonLevelConfig con in list)
        {
            if (con.enterLevel < lowest)
            {
                lowest = con.enterLevel;
            }
        }
        return lowest;
    }
    /// <summary>
    /// 开始副本
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    public static void startActivityDungeon(int id, DungeonType type) {

        // Offline mode skips the server and raises the enter event directly, passing the ID and
        // the type as an int under the keys dungeonID and type.
        if (GameSetting.instance.isOffLine)
        {
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] { "dungeonID", "type" }, id, (int)type));
        }
        else {
          
            List<DynamicObj> sendHero = new List<DynamicObj>();
            int hid = GameData.instance.myPlayer.curFightHero.id;
            // Only the current fight hero is sent, as a keyed entry tagged with type 1.
            sendHero.Add(new DynamicObj(new object[] { "type", 1, "heroID", hid }));
            NetManager.instance.sendProtoParams((uint)MessageType.C_ENTER_DUNGEON, id, (int)type, sendHero);
        }
    }


    /// <summary>
    /// 显示活动副本次数用完提示
    /// </summary>
    public static void showEnterTimesUseUpTips()
    {
        ToolTipManager.instance.showNormalMes("今日次数已用完");
    }
    /// <summary>
    /// 显示活动副本CD未到，不能进入提示
    /// </summary>
    public static void showCDUnfinishTips()
    {
        ToolTipManager.instance.showNormalMes("冷却时间未到，无法进入"); 
    }

    public static bool testIfIDIsMoneyDungeon(int id)
    {
        int[] ids = GameData.instance.configData.getActivityLimitByID(8).dungeons;
        // An index above -1 means the ID appears in the configured list.
        return CollectionUtil.getIndexOfInArray<int>(ids, id) > -1;
    }


    public static DungeonControlMode getDungeonControlModeByID(int id)
    {
        // Iron dungeons get their own control mode; every other ID, money dungeons included, falls
        // back to Normal.
        if (testIfIDIsIronDungeon(id))
        {
            return DungeonControlMode.IronDungeon;
        }
        return DungeonControlMode.Normal;
    }

    public static bool testIfIDIsIronDungeon(int id)
    {
        return GameData.instance.configData.getIronDungeonSettingByDungeonID(id) != null;
    }

    private static DungeonType[] activityType = new DungeonType[] { DungeonType.MoneyDungeon, DungeonType.IronDungeon };
    public static bool testIfTypeIsActivity(int type)
    {
        // The raw int is cast to DungeonType before the lookup, so only MoneyDungeon and
        // IronDungeon count as activity types.
        return CollectionUtil.getIndexOfInArray<DungeonType>(activityType, (DungeonType)type) >= 0;
    }

    public static bool testIfDunIDIsActivity(int id)
    {
        return DungeonUtils.testIfIDIsMoneyDungeon(id) || DungeonUtils.testIfIDIsIronDungeon(id);
    }
   
    
}
