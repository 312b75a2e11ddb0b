using Xunit;

// strengthen a hero (HeroStrengUI, HeroStrengResult). The game decides it itself (no request): the gold of the
// login answer pays the cost of the window's table _strengConfig (plain form), level 1 is sure, level 2 only by luck.
// The way in: the main interface's hero league (btn0, HeroLeagueUI), its team (HeroTeam), a hero's detail.
[Collection("Game")]
public class HeroStrengTests
{
    private const string BTN = "UI/pre_ui_main/right/btnObjs2/btnTnObj/btn";
    private const string STRENG = "UI/pre_ui_hero_streng(Clone)";
    private const string RESULT = "UI/pre_ui_hero_streng_result(Clone)";
    private readonly StartedGame _game;

    public HeroStrengTests(StartedGame game)
    {
        _game = game;
    }

    // the part of the screen that one window shows
    private string Window(string name)
    {
        string s = _game.Screen();
        // The newline ends the name, so a longer window name that starts the same cannot match.
        int i = s.IndexOf("[window] " + name + "\n");
        Assert.True(i >= 0, name + " not shown");
        // The part runs up to the next window's header, or to the end when this window is the
        // last.
        int j = s.IndexOf("[window]", i + 1);
        return j < 0 ? s.Substring(i) : s.Substring(i, j - i);
    }

    [Fact]
    public void StrengthenAHeroShowsTheNewLevelThenAFailureAndTooLittleGold()
    {
        // The role is made by hand; the menu is open once its hint shows.
        _game.LogIn();
        _game.Type(StartedGame.ROLE + "roleName", "阿强");
        _game.Click(StartedGame.ROLE + "okBtn");
        _game.FramesUntil("点这里展开菜单");
        _game.Click(BTN + "11");
        _game.Click(BTN + "15");
        _game.Click(BTN + "0");
        _game.Click("UI/pre_ui_hero_league(Clone)/heroManager");
        _game.Click("UI/pre_ui_hero_team(Clone)/heroView/Grid/gridPre(Clone)");
        _game.Click("UI/pre_ui_hero_detail(Clone)/strengBtn");

        // 李察 at strengthen level 0: the next level costs 500 of the 1000 gold, sure to succeed
        string s = Window(STRENG);
        Assert.Contains("label  heroMes/heroName: 李察", s);
        Assert.Contains("label  heroMes/heroStrengLv: 0", s);
        Assert.Contains("label  strengGold: 500", s);
        Assert.Contains("label  strengRate: +100%", s);
        _game.Click(STRENG + "/strengBtn");
        s = Window(RESULT);
        Assert.Contains("label  oldHeroIcon/heroStrengLv: 0", s);
        Assert.Contains("label  winBtn/newHeroIcon/heroStrengLv: 1", s);
        Assert.Contains("label  winBtn/newHeroIcon/heroAt: 210", s);
        // 1000 less 500 leaves 500.
        Assert.Equal(500, GameData.instance.myPlayer.gold);
        _game.Click(RESULT + "/winBtn/okBtn1");

        // level 2 only by luck: it fails, the luck grows by 10 (+10%), the gold is spent
        s = Window(STRENG);
        Assert.Contains("label  heroMes/heroStrengLv: 1", s);
        // From level 1 on the rate is only the luck, which starts at 0.
        Assert.Contains("label  strengRate: +0%", s);
        _game.Click(STRENG + "/strengBtn");
        Assert.Contains("button " + RESULT + "/failBtn/reBtn", Window(RESULT));
        s = Window(STRENG);
        Assert.Contains("label  luckValue: 10", s);
        Assert.Contains("label  strengRate: +10%", s);
        // 500 less 500 leaves 0: a failure spends the gold too.
        Assert.Equal(0, GameData.instance.myPlayer.gold);

        // a mistake: trying again without the gold
        _game.Click(RESULT + "/failBtn/reBtn");
        Assert.Contains("mes: 金钱不足", _game.FramesUntil("金钱不足"));
        // A refused try leaves the luck as it was.
        Assert.Contains("label  luckValue: 10", Window(STRENG));
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        UIManager.instance.closeAllWindow();
        // the game kept the spending to itself (the server knows nothing of it): later tests find the login's gold
        GameData.instance.myPlayer.gold = 1000;
    }
}
