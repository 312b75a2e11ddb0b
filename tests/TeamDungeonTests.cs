using Xunit;

// the team dungeon: from the team battle window (the debug panel's openui; the login's 509 reward times) the rooms of
// 简单, where a team created by 勇者, whom 小明 joins ready (1101: 1102, 1107), is started (1115: 1116); the dungeon is
// entered (1401: begun, 小明's role info and place, its monster), the player's shots reported (1410) kill it on the
// server's word (1422) and win it (1421): the activity win window shows the reward
[Collection("Game")]
public class TeamDungeonTests
{
    private const string ROOM = "UI/pre_ui_team_detail(Clone)/";
    private const string CREATE = "UI/pre_ui_create_team(Clone)/";
    private const string WIN = "UI/pre_ui_fight_activity_win(Clone)/";
    private readonly StartedGame _game;

    public TeamDungeonTests(StartedGame game)
    {
        _game = game;
    }

    // a new role's room created in the team hall (daily system btn5, box0) on the create window's tab TAB (main0 the
    // team dungeons, main1 the defend ones), once 小明 has joined it; returns the screen
    public static string CreateRoom(StartedGame game, string role, string tab)
    {
        game.NewRoleGuideDone(role);
        game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        // waits for box7, the last box, so that box0 is on the screen before it is clicked
        game.FramesUntil("Page1/boxes/box7");
        game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/box0");
        game.FramesUntil("teamList/item1/teamName");
        game.Click("UI/pre_ui_team_hall(Clone)/createBtn");
        game.FramesUntil("[window] " + CREATE.TrimEnd('/'));
        game.Click(CREATE + "view/table/" + tab);
        game.Click(CREATE + "view/table/" + tab + "/sub0");
        game.Click(CREATE + "confirmBtn");
        // waits for 小明 in the second slot, so the caller gets the room with both members in it
        return game.FramesUntil("view/grid/icon1/rName: 小明");
    }

    [Fact]
    public void ATeamDungeonIsStartedFoughtWithATeammateAndWon()
    {
        WeaponWays.OpenUI(_game, "勇者", "pre_ui_team_battle");
        // as in TeamTests' debug route, the chat window that the openui goes through is closed
        // once the team battle window is asked for
        UIManager.instance.closeWindow("pre_ui_chat");
        // 勇者 has all 3 reward times left, while 队长 has 2 of 3 (TeamTests)
        Assert.Contains("label  leftCount: 3/3", _game.FramesUntil("label  leftCount: 3/3"));
        _game.Click("UI/pre_ui_team_battle(Clone)/enterBtn");
        _game.FramesUntil("[window] UI/pre_ui_team_room(Clone)");
        _game.Click("UI/pre_ui_team_room(Clone)/createBtn");
        string s = _game.FramesUntil("view/grid/icon1/rName: 小明");
        Assert.Contains("sprite view/grid/icon1/ready: ready", s);
        Assert.Contains("label  rewardTime: 3", s);

        _game.Click(ROOM + "starBtn");
        // starting runs the whole dungeon: nothing is clicked until the win window appears
        s = _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        Assert.Equal(14, DungeonSceneMan.instance.curType);
        // 20001 is 小明's id (as in TopListTests' rows); his role info comes in on entering
        Assert.Equal("小明", GameData.instance.myPlayer.getOtherRole(20001).rName);
        Assert.Contains("label  gold/value: +300", s);
        Assert.Contains("label  goodGrids/goods0/itemNum: 2", s);
        _game.Click(WIN + "returnBtn");
        // the "\n" makes this match the main window's own line, not a longer window name that
        // starts with it
        _game.FramesUntil("[window] UI/pre_ui_main\n");
        Assert.Equal(3, GameModeController.curState);
        // 1300: the 1000 the role starts with plus the win window's +300; the gold is waited for,
        // since it comes last
        Assert.Contains("label  rightTop/gold: 1300", _game.FramesUntil("label  rightTop/gold: 1300"));
        _game.CloseGainBoxes();
        // 12 of 30001 once the win window's 2 have reached the bag
        Assert.Equal(12, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));
        // windows closed so the next test of the shared game starts from the main city
        UIManager.instance.closeAllWindow();
    }
}
