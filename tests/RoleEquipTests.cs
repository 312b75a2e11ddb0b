using Xunit;

// the equipment (装备强化, btn21: RoleEquipOption, pre_ui_role_equip_options): a level 2 role's five pieces from the
// server (1001: 1002), the helmet strengthened (1003: 1004) from level 1 to 2, the armour by the one-key strengthen
// (1018); the mistakes the window checks (nothing sent): a piece may not pass the role's level, the stars open at level 20
[Collection("Game")]
public class RoleEquipTests
{
    /// <summary>
    /// Every click and window path in this class starts with this window's path.
    /// </summary>
    const string WIN = "UI/pre_ui_role_equip_options(Clone)/";
    private readonly StartedGame _game;

    public RoleEquipTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void StrengthenAPieceUpToTheRolesLevel()
    {
        _game.NewRoleGuideDone("老兵");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn21");
        // The labels asserted below are read from the screen as it was when the price label first
        // showed.
        string s = _game.FramesUntil("strengPage/needGold");
        // Before any strengthening, grid/5 is still at level 1. The helmet's page offers level 2
        // for a price of 2 gold.
        Assert.Contains("label  leftView/grid/5/StrengLv: 强化等级1", s);
        Assert.Contains("sprite strengPage/left/icon: 10001", s);
        Assert.Contains("label  strengPage/right/StrengLv: 强化等级2", s);
        Assert.Contains("label  strengPage/needGold: 2", s);

        _game.Click(WIN + "strengPage/strengBtn");
        s = _game.FramesUntil("强化装备成功！");
        // The helmet is now at level 2 and its next level is 3. The price of 2 has been paid, so
        // 998 gold is left.
        Assert.Contains("label  leftView/grid/1/StrengLv: 强化等级2", s);
        Assert.Contains("label  strengPage/right/StrengLv: 强化等级3", s);
        Assert.Contains("label  strengPage/myGold: 998", s);
        _game.Click(WIN + "strengPage/strengBtn");
        // The role is level 2 and the helmet is already level 2, so the window refuses the next
        // strengthen. The message asks for role level 3.
        Assert.Contains("主角升到3级才能继续强化", _game.FramesUntil("主角升到3级才能继续强化"));
        // The refused strengthen left the first piece (the helmet) at level 2.
        Assert.Equal(2, GameData.instance.myPlayer.role.equips[0].eLv);

        // another piece, strengthened by the one-key strengthen (1018: 1004), then the stars' page
        _game.Click(WIN + "leftView/grid/2");
        Assert.Contains("sprite strengPage/left/icon: 10002", _game.Screen());
        // The one-key toggle is set before the strengthen button, so the request goes out as the
        // one-key strengthen.
        _game.Click(WIN + "strengPage/one");
        _game.Click(WIN + "strengPage/strengBtn");
        Assert.Contains("label  leftView/grid/2/StrengLv: 强化等级2", _game.FramesUntil("grid/2/StrengLv: 强化等级2"));
        _game.Click(WIN + "tabs/tab1");
        // The role is below level 20, so the stars tab shows only its opening level.
        Assert.Contains("主角达到20级开启升星功能", _game.FramesUntil("主角达到20级开启升星功能"));

        // Every window is closed and the game goes back to the login's start button. The next test
        // in the shared "Game" collection begins from there.
        UIManager.instance.closeAllWindow();
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }

    // a level 30 工匠's helmet: a star for one high up-star stone (1015: 1016; no low stones: nothing sent), then a
    // life chip inset in its first socket (1006: 1007; no chip chosen: nothing sent)
    [Fact]
    public void RaiseAPiecesStarsThenInsetAChip()
    {
        _game.NewRoleGuideDone("工匠");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn21");
        // the window of an earlier role may still show its pieces until the server's answer (1002) comes
        _game.FramesUntil("leftView/grid/1/StrengLv: 强化等级1");
        _game.Click(WIN + "tabs/tab1");
        Assert.Contains("label  upStarPage/upStar3/itemNum: 2", _game.Screen());
        _game.player.Run("press " + WIN + "upStarPage/upStar1");
        Assert.Contains("材料不足哦！", _game.FramesUntil("材料不足哦！"));
        _game.player.Run("press " + WIN + "upStarPage/upStar3");
        string s = _game.FramesUntil("升星成功");
        Assert.Contains("label  upStarPage/progressValue: 0/300", s);
        Assert.Contains("label  upStarPage/upStar3/itemNum: 1", s);
        Assert.Equal(1, GameData.instance.myPlayer.role.equips[0].starLv);

        _game.Click(WIN + "tabs/tab2");
        _game.Click(WIN + "insetPage/left/1");
        Assert.Contains("jewelItem(Clone)#2/itemName: 攻击芯片", _game.Screen());
        _game.Click(WIN + "insetPage/right/insetJewel/insetBtn");
        Assert.Contains("请选择要镶嵌的芯片", _game.FramesUntil("请选择要镶嵌的芯片"));
        _game.Click(WIN + "insetPage/right/insetJewel/view/grid/jewelItem(Clone)#1");
        _game.Click(WIN + "insetPage/right/insetJewel/insetBtn");
        s = _game.FramesUntil("镶嵌成功");
        Assert.Contains("label  insetPage/right/detail/insetName: 生命芯片", s);
        Assert.Contains("label  insetPage/right/detail/insetAdd: 生命 + 100", s);
        Assert.Equal(130001, GameData.instance.myPlayer.role.equips[0].socks[0]);
        Assert.Equal(0, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(130001));
        // taken down again (1009: 1010): back in the bag (its gain box closed)
        _game.Click(WIN + "insetPage/left/1");
        _game.Click(WIN + "insetPage/right/detail/setDownBtn");
        _game.FramesUntil("insetJewel/view/grid/jewelItem(Clone)#2/itemName");
        _game.Click("UI/pre_ui_com_gain_goods_box(Clone)/okBtn");
        Assert.Equal(0, GameData.instance.myPlayer.role.equips[0].socks[0]);
        Assert.Equal(1, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(130001));

        UIManager.instance.closeAllWindow();
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }
}
