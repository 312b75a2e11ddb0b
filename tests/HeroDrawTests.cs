using Xunit;

// draws: the wishing pool (DrawUI, MainUI btn6) draws on the server (420, ten: 423 -> 421, DrawResultUI), ten of them
// give the hero 莫克; the hero league's draws (HeroDrawUI, HeroDrawResultUI) draw in the game from GoodsDrawConfig and
// pay gold, diamonds or hearts
[Collection("Game")]
public class HeroDrawTests
{
    private const string POOL = "UI/pre_ui_draw_ui(Clone)/p1/";
    private const string LEAGUE = "UI/pre_ui_hero_league(Clone)/";
    private const string DRAW = "UI/pre_ui_hero_draw(Clone)/";
    private const string RESULT = "UI/pre_ui_hero_draw_result(Clone)";
    /// <summary>
    /// The game is shared by the "Game" collection, whose tests run one after another.
    /// </summary>
    private readonly StartedGame _game;

    public HeroDrawTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void ThePoolDrawsOnTheServerAndTheLeagueDrawsTenForDiamondsButNotWithoutHearts()
    {
        // 星星 has 10000 gold: ten draws of the pool for 9000, the third the hero 莫克 (his gain box as it is shown)
        _game.NewRoleGuideDone("星星");
        // Closes the gain box of the goods 星星 came with.
        _game.Click("UI/pre_ui_com_gain_goods_box(Clone)/okBtn");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn6");
        Assert.Contains("label  p1/draw1/dCost1: 1000", _game.FramesUntil("p1/draw1/dCost1"));
        _game.Click(POOL + "draw1/buyBtn2");
        _game.FramesUntil("[window] UI/pre_ui_com_gain_hero_box(Clone)");
        _game.Click("UI/pre_ui_com_gain_hero_box(Clone)/okBtn");
        // gd9 is the tenth result, so all ten are shown.
        string s = _game.FramesUntil("contain/ten/gd9/good/itemName");
        Assert.Contains("label  contain/ten/gd2/hero/heroName: 莫克", s);
        Assert.NotNull(GameData.instance.myPlayer.getHeroByHeroID(103));
        // 10000 gold less the 9000 of the ten draws leaves 1000.
        Assert.Equal(1000, GameData.instance.myPlayer.gold);
        // the pool: once for 1000 gold, the server's goods in the result; the second pool's 2000 gold are missing
        _game.Click(POOL + "draw1/buyBtn1");
        Assert.Contains("label  contain/one/gd0/good/itemName: 红宝石", _game.FramesUntil("gd0/good/itemName"));
        // 1000 less the single draw's 1000 leaves 0.
        Assert.Equal(0, GameData.instance.myPlayer.gold);
        _game.Click(POOL + "draw2/buyBtn1");
        Assert.Contains("mes: 金币不足", _game.FramesUntil("金币不足"));
        UIManager.instance.closeAllWindow();

        // the league: ten diamond draws (90 of 100): ten goods, one of them at least of level 1 (GoodsDrawConfig)
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn0");
        _game.Click(LEAGUE + "diamandDraw");
        s = _game.Screen();
        Assert.Contains("label  goldCount0: 10", s);
        Assert.Contains("label  goldCount1: 90", s);
        _game.Click(DRAW + "tenDraw");
        s = _game.FramesUntil("[window] " + RESULT);
        // Only the result window's part is kept.
        s = s.Substring(s.IndexOf("[window] " + RESULT));
        Assert.Contains("label  Grid/item9/itemName: ", s);
        Assert.Contains("label  cost: 90", s);
        // The draw is by chance, so either name passes.
        Assert.True(s.Contains("itemName: 红宝石") || s.Contains("itemName: 英雄碎片101"), s);
        // 100 diamonds less the 90 of the ten draws leaves 10.
        Assert.Equal(10, GameData.instance.myPlayer.diamond);
        UIManager.instance.closeWindow("pre_ui_hero_draw_result");

        // a mistake: a heart draw without hearts
        _game.Click(LEAGUE + "heartDraw");
        _game.Click(DRAW + "oneDraw");
        Assert.Contains("mes: 爱心不足", _game.FramesUntil("爱心不足"));
        // A refused draw opens no result window.
        Assert.DoesNotContain("[window] " + RESULT, _game.Screen());
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        // the league closes on its close button
        _game.Click(LEAGUE + "closeBtn");
        Assert.DoesNotContain("[window] UI/pre_ui_hero_league(Clone)", _game.Screen());
        UIManager.instance.closeAllWindow();
        // The gain mode is set back to messages for the later tests.
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        // the tests after find an ordinary new role in the city
        _game.NewRoleGuideDone("阿飞");
    }
}
