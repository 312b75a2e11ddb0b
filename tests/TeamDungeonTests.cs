using Xunit;

// J43 the team dungeon: a team created in the team hall (daily system btn5, box0) by 勇者, whom 小明 joins ready
// (1101: 1102, 1107), is started (1115: 1116); the dungeon is entered (1401: begun, 小明's role info and place, its
// monster), the player's shots reported (1410) kill it on the server's word (1422) and win it (1421): the activity win
// window shows the reward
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

    [Fact]
    public void J43_ATeamDungeonIsStartedFoughtWithATeammateAndWon()
    {
        _game.NewRoleGuideDone("勇者");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        _game.FramesUntil("Page1/boxes/box7");
        _game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/box0");
        _game.FramesUntil("teamList/item1/teamName");
        _game.Click("UI/pre_ui_team_hall(Clone)/createBtn");
        _game.FramesUntil("[window] " + CREATE.TrimEnd('/'));
        _game.Click(CREATE + "view/table/main0");
        _game.Click(CREATE + "view/table/main0/sub0");
        _game.Click(CREATE + "confirmBtn");
        string s = _game.FramesUntil("view/grid/icon1/rName: 小明");
        Assert.Contains("sprite view/grid/icon1/ready: ready", s);

        _game.Click(ROOM + "starBtn");
        s = _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        Assert.Equal(14, DungeonSceneMan.instance.curType);
        Assert.Equal("小明", GameData.instance.myPlayer.getOtherRole(20001).rName);
        Assert.Contains("label  gold/value: +300", s);
        Assert.Contains("label  goodGrids/goods0/itemNum: 2", s);
        _game.Click(WIN + "returnBtn");
        _game.FramesUntil("[window] UI/pre_ui_main\n");
        Assert.Equal(3, GameModeController.curState);
        UIManager.instance.closeAllWindow();
    }
}
