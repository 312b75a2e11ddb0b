using Xunit;

// flag PK: no line of src/ opens its windows, and their buttons have no handlers yet; the debug panel's openui
// opens the entry (pre_ui_flag_ready: FlagReady) and the team list (pre_ui_flag_team: FlagTeam, of the player's flag
// team data, which no server message fills: empty)
[Collection("Game")]
public class FlagPKTests
{
    private const string CHAT = "UI/pre_ui_chat(Clone)/springPanel/chatInfo/";
    private const string DEBUG = "UI/DebugPanel/mes/";
    private readonly StartedGame _game;

    public FlagPKTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void FlagWindowsOpenFromTheDebugPanel()
    {
        // The debug panel is reached through a line sent on the world chat page, so the chat
        // window must be open first.
        _game.NewRoleGuideDone("阿飞");
        _game.Click("UI/pre_ui_main/leftBottom/chat/showChat/showBtn");
        _game.FramesUntil("[window] UI/pre_ui_chat(Clone)");
        _game.Type(CHAT + "worldBtnPage/worldSendInput", "@zhaoxidebug");
        _game.Click(CHAT + "sendBtn");
        _game.Type(DEBUG + "input", "openui pre_ui_flag_ready");
        _game.Click(DEBUG + "send");
        _game.Type(DEBUG + "input", "openui pre_ui_flag_team");
        _game.Click(DEBUG + "send");
        _game.Click(DEBUG + "close");
        // The team window is the second one asked for, so once it shows, both flag windows are
        // open.
        string s = _game.FramesUntil("[window] UI/pre_ui_flag_team(Clone)");
        Assert.Contains("button UI/pre_ui_flag_ready(Clone)/quickBtn", s);
        Assert.Contains("button UI/pre_ui_flag_team(Clone)/searchBtn", s);
        // The grid has no icon because the flag team list is empty, as the game data below
        // confirms.
        Assert.DoesNotContain("pre_ui_flag_team(Clone)/view/grid/icon", s);
        Assert.Empty(GameData.instance.myPlayer.flagTeamData.teamList);
        // The game is shared with later tests, so every window is closed.
        UIManager.instance.closeAllWindow();
    }
}
