using Xunit;

// hero challenge (HeroChallengeUI, the daily window's box1 after the challenge info 217 -> 218): locked below level
// 8; at level 10 it lists the server's challenges with their boss (HeroChallengeConfig), times left and power; one with
// no times left is refused (216 -> 221)
[Collection("Game")]
public class HeroChallengeTests
{
    private const string BOX1 = "UI/pre_ui_daily_system(Clone)/Page1/boxes/box1";
    private const string CHALLENGE = "UI/pre_ui_hero_challenge(Clone)";
    /// <summary>
    /// One game is shared by every class of the "Game" collection, whose tests run one after
    /// another, so what a test leaves behind, the next one finds.
    /// </summary>
    private readonly StartedGame _game;

    public HeroChallengeTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheChallengeIsLockedAtLevel1AndListsTheServersChallengesAtLevel10()
    {
        // a mistake: at level 1 the box is locked and opens nothing
        _game.NewRoleGuideDone("阿挑");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        // FramesUntil runs frames until the text shows, then returns the screen, because the daily
        // window builds over frames.
        Assert.Contains("label  Page1/boxes/box1/lock/lv: 8级开放", _game.FramesUntil("box1/lock/lv"));
        _game.Click(BOX1);
        // A few frames for a window that would open late; without them the absence checked below
        // proves nothing.
        _game.player.Frames(5);
        Assert.DoesNotContain(CHALLENGE, _game.Screen());
        UIManager.instance.closeAllWindow();

        // 教官 is the level 10 role, so here the box opens.
        _game.NewRoleGuideDone("教官");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        _game.Click(BOX1);
        string s = _game.FramesUntil("[window] " + CHALLENGE);
        // Only the challenge window's part is kept, so labels of windows shown before it cannot
        // match.
        s = s.Substring(s.IndexOf("[window] " + CHALLENGE));
        Assert.Contains("label  view/grid/item1/name: 丧尸王", s);
        Assert.Contains("label  view/grid/item1/times: 3", s);
        Assert.Contains("label  view/grid/item1/power: 1000", s);
        // item2 has no times left, and its button is the one refused below.
        Assert.Contains("label  view/grid/item2/times: 0", s);
        Assert.Contains("button " + CHALLENGE + "/view/grid/item1/challengeBtn", s);
        _game.Click(CHALLENGE + "/view/grid/item2/challengeBtn");
        Assert.Contains("mes: 今日挑战次数已经用完！", _game.FramesUntil("今日挑战次数已经用完！"));
        // The message box is closed, or it stays over the windows the next steps click.
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        UIManager.instance.closeAllWindow();
        // the tests after find an ordinary new role in the city
        _game.NewRoleGuideDone("阿飞");
    }

    // the challenge's fight: 216 -> 220 enters the boss's scene (type 13); the boss 丧尸王 is a hero (MonsterConfig
    // 5005): his death wins it, its end (219) brings the reward (222) in the win window, whose return goes to the city
    [Fact]
    public void AChallengesFightIsWonOnTheBosssDeathAndBringsItsReward()
    {
        // the challenge info is asked once a run (a static flag that a new login keeps)
        HeroChallengeProtoHandler.challengeInfoInited = false;
        // With the flag reset, this login asks for the challenge info again.
        _game.NewRoleGuideDone("教练");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        _game.Click(BOX1);
        _game.FramesUntil("view/grid/item1/challengeBtn");
        _game.Click(CHALLENGE + "/view/grid/item1/challengeBtn");
        _game.FramesUntil("[window] UI/pre_ui_fight_ui(Clone)");
        // 13 is the boss scene type that the challenge enters.
        Assert.Equal(13, DungeonSceneMan.instance.curType);
        // the role's shots kill the boss before the limit
        _game.player.Frames(3000);
        string s = _game.FramesUntil("[window] UI/pre_ui_fight_activity_win(Clone)");
        Assert.Contains("label  gold/value: +200", s);
        Assert.Contains("label  goodGrids/goods0/itemNum: 2", s);
        Assert.DoesNotContain("pre_ui_fight_fail", s);
        _game.Click("UI/pre_ui_fight_activity_win(Clone)/returnBtn");
        s = _game.FramesUntil("[window] UI/pre_ui_main\n");
        // 3 is the state the main city test finds after a login into the city.
        Assert.Equal(3, GameModeController.curState);
        Assert.DoesNotContain("pre_ui_fight_activity_win", s);
        // the reward is the player's: 莫克's fragments in the bag, the gold (1200; it comes last)
        Assert.Contains("label  rightTop/gold: 1200", _game.FramesUntil("label  rightTop/gold: 1200"));
        _game.CloseGainBoxes();
        // 40103 holds the 2 fragments the win window showed.
        Assert.Equal(2, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40103));
        UIManager.instance.closeAllWindow();
        // The flag is reset again, so a later test's login asks once more.
        HeroChallengeProtoHandler.challengeInfoInited = false;
        _game.NewRoleGuideDone("阿飞");
    }
}
