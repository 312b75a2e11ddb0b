using Xunit;

// the hero list (HeroMain, its list HeroMainSubReadyUI) shows the heroes of the login answer; a hero's detail (HeroDetailT)
[Collection("Game")]
public class HeroTests
{
    private const string BTN = "UI/pre_ui_main/right/btnObjs2/btnTnObj/btn";
    private const string LIST = "UI/pre_ui_hero_main(Clone)/fObj/";
    /// <summary>
    /// The game is shared by the "Game" collection, whose tests run one after another.
    /// </summary>
    private readonly StartedGame _game;

    public HeroTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheHeroListShowsTheServersHeroesAndAHerosDetail()
    {
        _game.NewRoleGuideDone("阿杰");

        // 武将列表: the fight places and the list hold the login's heroes 101 李察 and 102 艾琳, one star each
        _game.Click(BTN + "28");
        string s = _game.Screen();
        Assert.Contains("label  fObj/heroReadyFight0/heroMes/heroName: 李察", s);
        Assert.Contains("label  fObj/heroReadyFight1/heroMes/heroName: 艾琳", s);
        Assert.Contains("label  fObj/heroView/grid/icon1000/heroName: 李察", s);
        Assert.Contains("label  fObj/heroView/grid/icon1001/heroName: 艾琳", s);
        // The newline ends the sprite name, so star_grey cannot match.
        Assert.Contains("sprite fObj/heroView/grid/icon1001/starCount/star0: star\n", s);
        Assert.Contains("sprite fObj/heroView/grid/icon1001/starCount/star1: star_grey", s);

        // a mistake: an empty fight place opens no detail
        _game.Click(LIST + "heroReadyFight2/click");
        Assert.DoesNotContain("[window] UI/pre_ui_hero_detail2", _game.Screen());

        // a hero of the list: its detail, name, level, star and stats of config HeroConfig
        _game.Click(LIST + "heroView/grid/icon1000");
        s = _game.Screen();
        // Only labels after the detail window's header are checked.
        s = s.Substring(s.IndexOf("[window] UI/pre_ui_hero_detail2(Clone)"));
        Assert.Contains("label  heroName: 李察", s);
        Assert.Contains("label  heroLv: 1", s);
        Assert.Contains("sprite starCount/star0: star\n", s);
        Assert.Contains("sprite starCount/star1: star_grey", s);
        Assert.Contains("label  heroAt: 210", s);
        Assert.Contains("label  heroHp: 200", s);
        Assert.Contains("label  heroDf: 60", s);
        // Power 376 is the same value the military test finds before anything is worn.
        Assert.Contains("label  fightPower: 376", s);
        UIManager.instance.closeAllWindow();
    }
}
