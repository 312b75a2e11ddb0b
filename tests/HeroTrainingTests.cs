using Xunit;

// hero training (HeroTrainingUI; nothing in the game names it: the debug panel's `openui pre_ui_hero_training`):
// a role 教官 at level 10 has three places; train (783 -> 785, 782), leave (786 -> 787, 782); the server refuses place 3 (784)
[Collection("Game")]
public class HeroTrainingTests
{
    private const string CHAT = "UI/pre_ui_chat(Clone)/springPanel/chatInfo/";
    private const string DEBUG = "UI/DebugPanel/mes/";
    private const string TRAIN = "UI/pre_ui_hero_training(Clone)/";
    private readonly StartedGame _game;

    public HeroTrainingTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TwoHeroesTrainAThirdPlaceFindsNoneAndOneLeaves()
    {
        _game.NewRoleGuideDone("教官");
        _game.Click("UI/pre_ui_main/leftBottom/chat/showChat/showBtn");
        _game.FramesUntil("[window] UI/pre_ui_chat(Clone)");
        // The chat command opens the debug panel; its openui command opens the training window,
        // which no button opens.
        _game.Type(CHAT + "worldBtnPage/worldSendInput", "@zhaoxidebug");
        _game.Click(CHAT + "sendBtn");
        _game.Type(DEBUG + "input", "openui pre_ui_hero_training");
        _game.Click(DEBUG + "send");
        _game.Click(DEBUG + "close");
        // The chat is closed, leaving the training window for the clicks.
        UIManager.instance.closeWindow("pre_ui_chat");

        _game.Click(TRAIN + "pos1/trainBtn");
        // Waits for the server's answer before the next place is tried.
        _game.FramesUntil("pos1/name: 李察");
        _game.Click(TRAIN + "pos2/trainBtn");
        string s = _game.FramesUntil("pos2/name: 艾琳");
        Assert.Contains("label  pos1/name: 李察", s);
        Assert.Contains("button " + TRAIN + "pos1/cancelBtn", s);
        Assert.Contains("label  pos2/name: 艾琳", s);
        // a mistake: both heroes train already
        _game.Click(TRAIN + "pos3/trainBtn");
        // The game itself refuses, because both of the role's heroes are in places.
        Assert.Contains("mes: 没有可训练的英雄", _game.FramesUntil("没有可训练的英雄"));

        // 李察 leaves place 1, 艾琳 stays
        _game.Click(TRAIN + "pos1/cancelBtn");
        // Waits for place 1's train button to come back.
        s = _game.FramesUntil("button " + TRAIN + "pos1/trainBtn");
        Assert.DoesNotContain("pos1/name: 李察", s);
        Assert.Contains("label  pos2/name: 艾琳", s);
        // a mistake the server refuses: 李察 in place 3
        _game.Click(TRAIN + "pos3/trainBtn");
        // 李察 is free again, so the game sends the request and the server's 784 refuses it.
        Assert.Contains("mes: 训练失败", _game.FramesUntil("训练失败"));
        UIManager.instance.closeAllWindow();
        // the tests after find an ordinary new role in the city
        _game.NewRoleGuideDone("阿飞");
    }
}
