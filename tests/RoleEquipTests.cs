using Xunit;

// J30 the equipment (装备强化, btn21: RoleEquipOption, pre_ui_role_equip_options): a level 2 role's five pieces from the
// server (1001: 1002), the helmet strengthened (1003: 1004) from level 1 to 2; the mistakes the window checks (nothing
// sent): a piece may not pass the role's level, the stars open at level 20
[Collection("Game")]
public class RoleEquipTests
{
    const string WIN = "UI/pre_ui_role_equip_options(Clone)/";
    private readonly StartedGame _game;

    public RoleEquipTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void J30_StrengthenAPieceUpToTheRolesLevel()
    {
        _game.NewRoleGuideDone("老兵");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn21");
        string s = _game.FramesUntil("strengPage/needGold");
        Assert.Contains("label  leftView/grid/5/StrengLv: 强化等级1", s);
        Assert.Contains("sprite strengPage/left/icon: 10001", s);
        Assert.Contains("label  strengPage/right/StrengLv: 强化等级2", s);
        Assert.Contains("label  strengPage/needGold: 2", s);

        _game.Click(WIN + "strengPage/strengBtn");
        s = _game.FramesUntil("强化装备成功！");
        Assert.Contains("label  leftView/grid/1/StrengLv: 强化等级2", s);
        Assert.Contains("label  strengPage/right/StrengLv: 强化等级3", s);
        Assert.Contains("label  strengPage/myGold: 998", s);
        _game.Click(WIN + "strengPage/strengBtn");
        Assert.Contains("主角升到3级才能继续强化", _game.FramesUntil("主角升到3级才能继续强化"));
        Assert.Equal(2, GameData.instance.myPlayer.role.equips[0].eLv);

        // another piece, then the stars' page
        _game.Click(WIN + "leftView/grid/2");
        Assert.Contains("sprite strengPage/left/icon: 10002", _game.Screen());
        _game.Click(WIN + "tabs/tab1");
        Assert.Contains("主角达到20级开启升星功能", _game.FramesUntil("主角达到20级开启升星功能"));

        UIManager.instance.closeAllWindow();
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }
}
