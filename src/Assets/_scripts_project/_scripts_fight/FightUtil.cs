/*
 * Static helpers that end a fight. Each public route first runs cleanMap to clear the dungeon
 * scene, reset the boss life bar and show the dungeon open info, then dispatches
 * "fight_end_finish". Some routes then open a follow-up screen. returnMap and backToMain run
 * exactly the same steps.
 */
using UnityEngine;

/// <summary>
/// 通过工具户，快速进行战斗的回调
/// </summary>
public class FightUtil
{
    public static void returnMap()
    {
        cleanMap();
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_end_finish"));
    }

    public static void returnToActivity(DungeonType dtype)
    {
        cleanMap();
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_end_finish"));
        // The activity flow for the given dungeon type is prepared only after the map is cleared
        // and the end event has been sent.
        ActivityFlowController.instance.prepareActivity(dtype);
    }

    public static void backToMain()
    {
        cleanMap();
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_end_finish"));
    }

    public static void rePrepareForDungeon(int dungeonID, DramaDungeonMode dunMode)
    {
        cleanMap();
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_end_finish"));
        DungeonLevelConfig dlc = GameData.instance.configData.getDungeonsByID(dungeonID);

        // Opens the fight map window with the dungeon config and the scene's current mode.
        // setLastWinHandler then opens the detail window from that same info array.
        UIManager.instance.loadWindow("pre_ui_fight_map",
            null,
            setLastWinHandler,
            new object[] { dlc, DungeonSceneMan.instance.currentMode });
    }

    static void setLastWinHandler(WindowBase win, object info)
    {
        UIManager.instance.loadWindow("pre_ui_fight_detail", info);
    }

    public static void cleanMap()
    {
        DungeonSceneMan.instance.cleanMap();
        DungeonSceneMan.instance.showDungeonOpenInfo();
        // The fight UI may not exist, so the boss bar is reset only when it does.
        if (DungeonSceneMan.instance.fightUI != null)
        {
            DungeonSceneMan.instance.fightUI.resetBossLifeBar();
        }
    }
}
