using Xunit;

// the weapon book (WeaponBookUI), from the weapon lottery's weapon store button: the guns of WeaponConfig by type
// tab (all, one hand, two hands, double guns), the player's own first, then by id; a gun's detail; its compose button
// activates the gun (315): 1103 for the 5 chips 40001 that the role 枪谱 comes with (the server's 303)
[Collection("Game")]
public class WeaponBookTests
{
    private const string WIN = "UI/pre_ui_weapon_book(Clone)";
    private const string GRID = "itemView/Grid/itemGridPre(Clone)";
    private readonly StartedGame _game;

    public WeaponBookTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheBookListsTheGunsByTypeAndShowsOnesDetail()
    {
        WeaponWays.OpenUI(_game, "枪谱", "pre_ui_weapon_lottery");
        // the gain box shown on opening the lottery is closed before the store button is clicked
        _game.Click("UI/pre_ui_com_gain_goods_box(Clone)/okBtn");
        _game.Click("UI/pre_ui_weapon_lottery(Clone)/wuqiku");
        string s = WeaponWays.Window(_game, WIN);
        Assert.Contains("toggle " + WIN + "/tabs/tab0: on", s);
        Assert.Contains("label  " + GRID + "#1/name: 沙漠之鹰", s);
        Assert.Contains("label  " + GRID + "#2/name: M4突击步枪", s);
        Assert.Contains("label  " + GRID + "#3/name: 双管霰弹", s);
        Assert.Contains("label  " + GRID + "#4/name: 双持冲锋枪", s);
        Assert.Contains("label  detail/weaponIcon/name: 沙漠之鹰", s);
        // the owned guns come first, then by id; 巴雷特狙击枪 (#5) is not owned yet, and the detail
        // shows #1
        Assert.Contains("label  " + GRID + "#5/name: 巴雷特狙击枪", s);

        // a mistake: a gun had already composed: the server refuses; 1103 composed: the gun is got
        _game.Click(WIN + "/detail/composeBtn");
        // the detail still shows 沙漠之鹰, a gun already owned, so the server refuses
        Assert.Contains("购买失败", _game.FramesUntil("购买失败"));
        _game.Click(WIN + "/" + GRID + "#5");
        _game.Click(WIN + "/detail/composeBtn");
        Assert.Contains("label  weapon/name: 巴雷特狙击枪", _game.FramesUntil("label  weapon/name: 巴雷特狙击枪"));
        Assert.NotNull(GameData.instance.myPlayer.getWeaponDataByConfigID(1103));
        // composing spends all 5 chips of 40001
        Assert.Equal(0, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40001));
        // the gain weapon box is closed before the tabs are used
        _game.Click("UI/pre_ui_com_gain_weapon_box(Clone)/okBtn");

        // one hand guns: 1101 and 2101; the second one's detail
        _game.Click(WIN + "/tabs/tab1");
        s = WeaponWays.Window(_game, WIN);
        Assert.Contains("toggle " + WIN + "/tabs/tab0: off", s);
        Assert.Contains("label  " + GRID + "#2/name: 双管霰弹", s);
        // the one hand tab lists two guns only
        Assert.DoesNotContain(GRID + "#3", s);
        _game.Click(WIN + "/" + GRID + "#2");
        s = WeaponWays.Window(_game, WIN);
        Assert.Contains("label  detail/weaponIcon/name: 双管霰弹", s);
        Assert.Contains("label  detail/weaponIcon/mainName: 副枪", s);

        // double guns: only 2102
        _game.Click(WIN + "/tabs/tab3");
        s = WeaponWays.Window(_game, WIN);
        // with a single row, the grid node has no "#" suffix
        Assert.Contains("label  itemView/Grid/itemGridPre(Clone)/name: 双持冲锋枪", s);
        Assert.Contains("label  detail/weaponIcon/effectName: 双枪", s);
        WeaponWays.Done(_game);
    }
}
