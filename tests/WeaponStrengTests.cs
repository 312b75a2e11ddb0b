using Xunit;

// strengthen the main gun on the weapon window's strengthen page (WeaponDetail tab1, request 304, answer 306):
// a level 2 role (老兵) strengthens 沙漠之鹰 from +1 to +2 for 200 gold (WeaponSuccessConfig lv 1 x rate 1);
// the gun level may not pass the role's level (a mistake the window checks); the weapon list is open beside it
[Collection("Game")]
public class WeaponStrengTests
{
    const string BTNS = "UI/pre_ui_main/right/btnObjs2/btnTnObj/";
    const string WIN = "UI/pre_ui_weapon_detail(Clone)/";
    const string PAGE = "page/strengPage/";
    private readonly StartedGame _game;

    public WeaponStrengTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void StrengthenTheMainGunShowsTheNewLevel()
    {
        // the lottery window is only the way to its qianghua button and the weapon list
        string s = WeaponWays.OpenUI(_game, "老兵", "pre_ui_weapon_lottery");
        _game.Click("UI/pre_ui_weapon_lottery(Clone)/qianghua");
        _game.Click(BTNS + "btn30");
        // WIN ends in "/" for the child paths; the window header has none
        _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        _game.Click(WIN + "tabs/tab1");
        s = _game.Screen();
        Assert.Contains("label  " + PAGE + "before/lv: +1", s);
        Assert.Contains("label  " + PAGE + "after/lv: +2", s);
        Assert.Contains("label  " + PAGE + "after/strengMoney: 200", s);
        Assert.Contains("label  " + PAGE + "myGold: 1000", s);

        // strengthened: the server's 306 (level 2), gold 800; the next level costs 300
        _game.Click(WIN + PAGE + "strengBtn");
        s = _game.FramesUntil("强化成功！");
        // gun1Lv is read after the success message, once the 306 answer has come
        Assert.Equal(2, GameData.instance.myPlayer.role.gun1Lv);
        Assert.Contains("label  " + PAGE + "before/lv: +2", s);
        Assert.Contains("label  " + PAGE + "before/att: 60", s);
        Assert.Contains("label  " + PAGE + "after/lv: +3", s);
        Assert.Contains("label  " + PAGE + "after/strengMoney: 300", s);
        // 1000 - 200 = 800 gold
        Assert.Contains("label  " + PAGE + "myGold: 800", s);

        // a mistake: the gun (+2) may not pass the role's level 2; nothing is sent
        _game.Click(WIN + PAGE + "strengBtn");
        s = _game.FramesUntil("强化等级不能高于角色等级");
        Assert.Contains("强化等级不能高于角色等级", s);
        // the refused strengthen leaves the level at 2
        Assert.Equal(2, GameData.instance.myPlayer.role.gun1Lv);

        // as in WeaponWays.Done: the next test of the collection starts from the login screen
        UIManager.instance.closeAllWindow();
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }
}
