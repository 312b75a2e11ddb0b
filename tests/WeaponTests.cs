using Xunit;

// the weapon window of the main city (WeaponDetail, button btn30): the guns of config WeaponConfig.txt by unlock
// level, the player's own ones (1101, 1102 of the login's 302) among them; a gun's detail shows its config values
[Collection("Game")]
public class WeaponTests
{
    const string BTNS = "UI/pre_ui_main/right/btnObjs2/btnTnObj/";
    const string WIN = "UI/pre_ui_weapon_detail(Clone)/";
    const string GRID = "page/weaponPage/view/lockGrid/00001/grid/";
    private readonly StartedGame _game;

    public WeaponTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheWeaponWindowListsTheGunsAndShowsAGunsDetail()
    {
        string s = _game.NewRoleGuideDone("阿飞");
        // the login gives both guns, so the grid below shows them as the player's own
        Assert.NotNull(GameData.instance.myPlayer.getWeaponDataByConfigID(1101));
        Assert.NotNull(GameData.instance.myPlayer.getWeaponDataByConfigID(1102));

        _game.Click(BTNS + "btn30");
        // waiting for 1102's name puts both names on the screen read next
        s = _game.FramesUntil(GRID + "1102/name");
        Assert.Contains("toggle " + WIN + "tabs/tab0: on", s);
        Assert.Contains("label  " + GRID + "1101/name: 沙漠之鹰", s);
        Assert.Contains("label  " + GRID + "1102/name: M4突击步枪", s);
        Assert.Contains("label  page/weaponPage/view/lockGrid/00001/unlockTxt: 已解锁", s);

        // a mistake: the promote page opens at level 25; the weapon page stays
        _game.Click(WIN + "tabs/tab2");
        s = _game.FramesUntil("主角达到25级后开放");
        Assert.Contains("主角达到25级后开放", s);
        Assert.Contains("label  " + GRID + "1101/name: 沙漠之鹰", s);
        // the refused tab opens no promote page, and its toggle falls back to off
        Assert.DoesNotContain("promotePage", s);
        Assert.Contains("toggle " + WIN + "tabs/tab2: off", s);

        // the equipped gun (1101): its detail (attack 50 + level 1 x grow 5, 0.3 s a shot)
        _game.Click(WIN + GRID + "1101");
        s = _game.Screen();
        Assert.Contains("label  page/detailPage/gunMes/name: 沙漠之鹰", s);
        // 50 + 1 x 5 = 55
        Assert.Contains("label  page/detailPage/gunMes/att: 55", s);
        // 1 / 0.3 s = 3.33, shown as 3.3 shots a second
        Assert.Contains("label  page/detailPage/gunMes/shootDelay: 3.3发/秒", s);
        Assert.Contains("label  page/detailPage/gunMes/wType: 单手枪", s);

        // the other own gun is compared with it and equipped: the server's 308 answer
        _game.Click(WIN + "page/detailPage/returnBtn");
        _game.Click(WIN + GRID + "1102");
        s = _game.Screen();
        Assert.Contains("label  comparePage/one/name: 沙漠之鹰", s);
        Assert.Contains("label  comparePage/two/att: 65", s);
        _game.Click(WIN + "comparePage/two/equipBtn");
        // the power message comes with the 308 answer; weapons[0] is read only after it
        s = _game.FramesUntil("战斗力+65");
        Assert.Equal(1102, GameData.instance.myPlayer.role.weapons[0].config.id);
        // +65 is the M4's attack of the compare page
        Assert.Contains("/mes: 战斗力+65", s);
        Assert.Contains("label  " + GRID + "1102/name: M4突击步枪", s);
        // back to the login screen, as the game started
        UIManager.instance.closeAllWindow();
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }

    // a role without a main gun (the login's gun1 0 leaves weapons[0] empty): the window still lists the guns, and a gun
    // clicked is compared with none and equipped
    [Fact]
    public void TheWeaponWindowOpensWithoutAMainGun()
    {
        _game.NewRoleGuideDone("阿飞");
        // the main gun is cleared on the client alone, for a role without one
        GameData.instance.myPlayer.role.weapons[0] = null;
        _game.Click(BTNS + "btn30");
        string s = _game.FramesUntil(GRID + "1102/name");
        Assert.Contains("label  " + GRID + "1101/name: 沙漠之鹰", s);
        _game.Click(WIN + GRID + "1102");
        Assert.Contains("label  comparePage/two/name: M4突击步枪", _game.Screen());
        _game.Click(WIN + "comparePage/two/equipBtn");
        // weapons[0] is filled by the equip answer, so it is waited for, not read at once
        _game.FramesUntil(() => GameData.instance.myPlayer.role.weapons[0] != null);
        Assert.Equal(1102, GameData.instance.myPlayer.role.weapons[0].config.id);
        UIManager.instance.closeAllWindow();
    }
}
