using Xunit;

// the gold mintage (MintageUI; nothing in the game names it: the debug panel's `openui pre_ui_mintage`): its times
// from the server (425: 426, none minted today) of its VIP times (power type 9: 20) and the gold a mint gives (20000 +
// 100 a level); a mint (427: 428) for 10 diamonds; ten mints want 250 diamonds, more than the role has (nothing sent)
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
    public void TheMintageShowsItsTimesAndMints()
    {
        _game.NewRoleGuideDone("阿飞");
        _game.Click("UI/pre_ui_main/leftBottom/chat/showChat/showBtn");
        _game.FramesUntil("[window] UI/pre_ui_chat(Clone)");
        _game.Type(CHAT + "worldBtnPage/worldSendInput", "@zhaoxidebug");
        _game.Click(CHAT + "sendBtn");
        _game.Type(DEBUG + "input", "openui pre_ui_mintage");
        _game.Click(DEBUG + "send");
        _game.Click(DEBUG + "close");
        // The chat window, opened only to send the debug command, is closed so the mintage window
        // is what is met.
        UIManager.instance.closeWindow("pre_ui_chat");

        // 20000 + 100 × level 1 = 20100.
        string s = _game.FramesUntil("label  getLabel: 20100");
        Assert.Contains("label  maxLabel: 20", s);
        Assert.Contains("label  currentLabel: 20", s);
        Assert.Contains("label  expendLabel: 10", s);
        Assert.Contains("sprite makeMoreBtn: btn_blue10", s);

        _game.Click(WIN + "makeBtn");
        s = _game.FramesUntil("label  currentLabel: 19");
        Assert.Contains("label  mintageMessage/tips/item9999/getCoins: 20100", s);
        // One mint of 20100 gives 21100, so the role held 1000 gold before.
        Assert.Equal(21100, GameData.instance.myPlayer.gold);
        // ten mints want 250 diamonds (once the mint's show has ended)
        _game.player.Frames(10);
        _game.Click(WIN + "makeMoreBtn");
        // btn0 confirms the ten mints. The diamond check comes after it.
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        Assert.Contains("钻石不足250哦！", _game.FramesUntil("钻石不足250哦！"));
        UIManager.instance.closeAllWindow();
    }
}
