using Xunit;

// J32 the gold mintage (MintageUI; nothing in the game names it: the debug panel's `openui pre_ui_mintage`): its times
// from the server (425: 426, none minted today) and the gold a mint gives (20000 + 100 a level); its VIP times
// (_vipMaxTime) are set by no line, so no time is left and both mint buttons stay off (nothing sent)
[Collection("Game")]
public class MintageTests
{
    private const string CHAT = "UI/pre_ui_chat(Clone)/springPanel/chatInfo/";
    private const string DEBUG = "UI/DebugPanel/mes/";
    private const string WIN = "UI/pre_ui_mintage(Clone)/";
    private readonly StartedGame _game;

    public MintageTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void J32_TheMintageShowsItsTimesAndItsButtonsStayOff()
    {
        _game.NewRoleGuideDone("阿飞");
        _game.Click("UI/pre_ui_main/leftBottom/chat/showChat/showBtn");
        _game.FramesUntil("[window] UI/pre_ui_chat(Clone)");
        _game.Type(CHAT + "worldBtnPage/worldSendInput", "@zhaoxidebug");
        _game.Click(CHAT + "sendBtn");
        _game.Type(DEBUG + "input", "openui pre_ui_mintage");
        _game.Click(DEBUG + "send");
        _game.Click(DEBUG + "close");
        UIManager.instance.closeWindow("pre_ui_chat");

        string s = _game.FramesUntil("label  getLabel: 20100");
        Assert.Contains("label  maxLabel: 0", s);
        Assert.Contains("label  currentLabel: 0", s);
        Assert.Contains("label  expendLabel: 10", s);
        Assert.Contains("sprite makeBtn: btn_black", s);
        Assert.Contains("sprite makeMoreBtn: btn_black10", s);
        Assert.False(_game.player.Find(WIN + "makeBtn").GetComponent<UIButton>().enabled);
        UIManager.instance.closeAllWindow();
    }
}
