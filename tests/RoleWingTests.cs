using Xunit;

// the wings (翅膀, btn10: RoleWingUI, pre_ui_role_wing): the wings of WingConfig, 天使之翼 activated for the login's 5
// feathers (1353: answer 1354, the gained wing box), then its star exp raised with an up-star stone 90000 (1356: 1357);
// and worn (1359: 1360); the mistakes the window checks (nothing sent): 恶魔之翼 needs 10 feathers, ten times need ten
// stones, the imprints open at level 39, where 翼王 makes one (1362: 1363)
[Collection("Game")]
public class RoleWingTests
{
    const string WIN = "UI/pre_ui_role_wing(Clone)/";
    const string BOX = "UI/pre_ui_com_gain_wing_box(Clone)";
    private readonly StartedGame _game;

    public RoleWingTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void ActivateAWingThenRaiseItsStar()
    {
        _game.NewRoleGuideDone("阿飞");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn10");
        string s = _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        Assert.Contains("label  Page/view/grid/201/wingName: 天使之翼", s);
        Assert.Contains("label  Page/view/grid/202/wingName: 恶魔之翼", s);
        // 天使之翼 has all the 5 feathers it needs. 恶魔之翼 wants 10, so the same 5 show as 5/10 on its
        // page.
        Assert.Contains("label  Page/getWingPage/progressValue: 5/5", s);

        _game.Click(WIN + "Page/view/grid/202");
        Assert.Contains("label  Page/getWingPage/progressValue: 5/10", _game.Screen());
        _game.Click(WIN + "Page/getWingPage/activeWingBtn");
        Assert.Contains("激活材料不足", _game.FramesUntil("激活材料不足"));

        _game.Click(WIN + "Page/view/grid/201");
        _game.Click(WIN + "Page/getWingPage/activeWingBtn");
        // The gained wing box is the sign that the activation was answered. Its screen is kept for
        // the asserts that follow.
        s = _game.FramesUntil("[window] " + BOX);
        Assert.Contains("label  Wing/wingName: 天使之翼", s);
        Assert.Contains("label  Page/upStarPage/progressValue: 0/100", s);
        Assert.Contains("sprite Page/upStarPage/stars/star0: icon_star02", s);
        Assert.DoesNotContain("getWingPage", s);
        // The activation leaves none of goods 30002 in the bag.
        Assert.Equal(0, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30002));
        _game.Click(BOX + "/okBtn");

        // one up-star stone (90000) of the login's two: 10 star exp; ten of them wanted for ten times
        Assert.Contains("label  Page/needMaterial: 翅膀升星石 X 1", s);
        _game.Click(WIN + "Page/upStarPage/upBtn");
        s = _game.FramesUntil("升星成功！");
        // One stone gives 10 of the 100 star exp.
        Assert.Contains("label  Page/upStarPage/progressValue: 10/100", s);
        Assert.Equal(10, GameData.instance.myPlayer.role.getWingDataById(201).exp);
        _game.Click(WIN + "Page/upStarPage/upTenBtn");
        // Of the two stones one is spent, so ten times are refused.
        Assert.Contains("升星石不足哦", _game.FramesUntil("升星石不足哦"));
        // worn (1359: 1360)
        _game.Click(WIN + "Page/view/grid/201/equipBtn");
        // Being worn shows as the grid row's take-off button.
        _game.FramesUntil("button " + WIN + "Page/view/grid/201/unEquipBtn");
        Assert.Equal(201, GameData.instance.myPlayer.role.currWingId);
        _game.Click(WIN + "top/tab1");
        Assert.Contains("主角达39级时开放刻印功能", _game.FramesUntil("主角达39级时开放刻印功能"));
        UIManager.instance.closeAllWindow();

        // 翼王 (level 40, imprint 10 at 30) makes imprint 11 (1362: 1363) for 10 diamonds
        _game.NewRoleGuideDone("翼王");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn10");
        _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        _game.Click(WIN + "top/tab1");
        // Imprint 10 adds +30 before the make.
        Assert.Contains("label  Page2/attrInfo/attr1: +30", _game.FramesUntil("Page2/attrInfo/attr1"));
        _game.Click(WIN + "Page2/makeItems/make2");
        _game.Click(WIN + "Page2/make/makeBtn");
        Assert.Contains("label  Page2/attrInfo/attr2: +20", _game.FramesUntil("attr2: +20"));
        // The make costs 10 diamonds, so 90 are left.
        Assert.Equal(90, GameData.instance.myPlayer.diamond);
        UIManager.instance.closeAllWindow();
    }
}
