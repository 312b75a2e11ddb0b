using Xunit;

// raise a hero's stars (the hero detail HeroDetailT, its result HeroUpStarResult): a role 星星 holds 李察's 20
// fragments and 10000 gold; 艾琳 without fragments is refused, 李察 is raised to 2 stars by the server (207 -> 209); the
// league team's stars window (HeroUI) shows the hero it is opened on
[Collection("Game")]
public class HeroStarTests
{
    private const string LIST = "UI/pre_ui_hero_main(Clone)/fObj/heroView/grid/";
    private const string DETAIL = "UI/pre_ui_hero_detail2(Clone)";
    private const string RESULT = "UI/pre_ui_hero_up_star_result(Clone)";
    private readonly StartedGame _game;

    public HeroStarTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void AHeroWithoutFragmentsIsRefusedAndOneWithThemGetsHisSecondStar()
    {
        _game.NewRoleGuideDone("星星");
        // the goods the role came with, each in a gain box
        for (int i = 0; i < 3 && _game.Screen().Contains("button UI/pre_ui_com_gain_goods_box(Clone)/okBtn"); i++)
        {
            _game.Click("UI/pre_ui_com_gain_goods_box(Clone)/okBtn");
            _game.player.Frames(2);
        }
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn0");
        _game.Click("UI/pre_ui_hero_league(Clone)/heroManager");
        // #2 is 艾琳, and the stars window must show her, not the first hero.
        _game.Click("UI/pre_ui_hero_team(Clone)/heroView/Grid/gridPre(Clone)#2");
        _game.Click("UI/pre_ui_hero_detail(Clone)/starBtn");
        Assert.Contains("label  curHeroIcon1/heroName: 艾琳", _game.Screen());
        UIManager.instance.closeAllWindow();
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn28");

        // a mistake: 艾琳 has no fragments
        _game.Click(LIST + "icon1001");
        _game.Click(DETAIL + "/starBtn");
        Assert.Contains("mes: 碎片不足", _game.FramesUntil("碎片不足"));
        _game.Click(DETAIL + "/closeBtn");

        // 李察: 20 of 20 fragments, the box asks for 20 x 500 gold; the server raises him to 2 stars
        _game.Click(LIST + "icon1000");
        Assert.Contains("label  starExpText: 20/20", _game.Screen());
        _game.Click(DETAIL + "/starBtn");
        // 20 fragments times 500 gold is 10000, all of 星星's gold.
        Assert.Contains("mes: 确认花费10000金币进行升星？", _game.Screen());
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        string s = _game.FramesUntil("[window] " + RESULT);
        s = s.Substring(s.IndexOf("[window] " + RESULT));
        Assert.Contains("sprite oldHeroIcon/starCount/star1: star_grey", s);
        // The newline ends the sprite name, so star_grey cannot match.
        Assert.Contains("sprite newHeroIcon/starCount/star1: star\n", s);
        Assert.Contains("label  newHeroIcon/heroAt: 232", s);
        s = _game.Screen();
        // The fragments are spent, and the third star wants 30.
        Assert.Contains("label  starExpText: 0/30", s.Substring(s.IndexOf("[window] " + DETAIL)));
        // 10000 less 10000 leaves 0.
        Assert.Equal(0, GameData.instance.myPlayer.gold);
        UIManager.instance.closeAllWindow();
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        // the tests after find an ordinary new role in the city
        _game.NewRoleGuideDone("阿飞");
    }
}
