using Xunit;

// the weapon map (WeaponMapUI, `openui pre_ui_weapon_map`): the got page with the gun chips 40001..40003 of the bag
// and the guns not had (1103), exchanged for their chips (315, the server's 303), the all page with the player's guns
// (the login's 302), a gun's detail with its power factor
[Collection("Game")]
public class WeaponMapTests
{
    private const string WIN = "UI/pre_ui_weapon_map(Clone)";
    private const string HAVE = "right/content2/weaponsAll/table/have/haveguns(Clone)";
    private readonly StartedGame _game;

    public WeaponMapTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheMapShowsThePlayersGunsAndOnesDetail()
    {
        WeaponWays.OpenUI(_game, "枪谱", "pre_ui_weapon_map");
        // a gain box shows first and is closed before the map is read
        _game.Click("UI/pre_ui_com_gain_goods_box(Clone)/okBtn");
        _game.FramesUntil("left/details/name");
        string s = WeaponWays.Window(_game, WIN);
        Assert.Contains("toggle " + WIN + "/right/tabs/tab0: on", s);
        Assert.Contains("label  right/content1/gold1/chip: 5", s);
        Assert.Contains("label  right/content1/weaponsGet/items/goods(Clone)/name: 巴雷特狙击枪", s);
        Assert.Contains("label  left/details/name: 巴雷特狙击枪", s);

        // exchanged: the chips go, the gun is got; a mistake: exchange with no gun left: nothing
        _game.Click(WIN + "/right/content1/exchangeBtn");
        _game.Click(WIN + "/tips/getBtn");
        s = _game.FramesUntil("label  weapon/name: 巴雷特狙击枪");
        // the exchange takes all 5 chips: 5 - 5 = 0
        Assert.Contains("label  right/content1/gold1/chip: 0", s);
        Assert.NotNull(GameData.instance.myPlayer.getWeaponDataByConfigID(1103));
        _game.Click("UI/pre_ui_com_gain_weapon_box(Clone)/okBtn");
        _game.Click(WIN + "/right/content1/exchangeBtn");
        // with 1103 had, a second exchange opens no tips window
        Assert.DoesNotContain(WIN + "/tips/getBtn", _game.Screen());

        // all the guns: the four of the login and 1103, the first one's detail
        _game.Click(WIN + "/right/tabs/tab1");
        s = _game.FramesUntil("left/details/name");
        // only the map's own part, so a label of another window can't match
        s = WeaponWays.Window(_game, WIN);
        Assert.Contains("toggle " + WIN + "/right/tabs/tab0: off", s);
        Assert.Contains("label  " + HAVE + "#1/name: 沙漠之鹰", s);
        Assert.Contains("label  " + HAVE + "#4/name: 双持冲锋枪", s);
        Assert.Contains("label  left/details/name: 沙漠之鹰", s);
        Assert.Contains("label  left/details/power: 100%", s);

        // another gun's detail
        _game.Click(WIN + "/" + HAVE + "#4");
        // the detail changes after the click; waiting for the new name keeps the att from being
        // the old gun's
        s = _game.FramesUntil("left/details/name: 双持冲锋枪");
        Assert.Contains("label  left/details/name: 双持冲锋枪", s);
        Assert.Contains("label  left/details/att: 75", s);
        WeaponWays.Done(_game);
    }
}
