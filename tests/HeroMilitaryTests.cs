using Xunit;

// military equipment: a role 老将 holds 李察's cap (51101) and shirt (51102); the hero detail's empty slots open
// HeroEquipMain, wearing goes to the server (412 -> 414) and the detail shows the piece worn; the trousers are missing;
// the league team's military window (EquipMilitary) shows the pieces worn, its rank-up wants all six, it closes
[Collection("Game")]
public class HeroMilitaryTests
{
    private const string DETAIL = "UI/pre_ui_hero_detail2(Clone)/";
    private const string EQUIP = "UI/pre_ui_equip_main(Clone)/";
    /// <summary>
    /// The game is shared by the "Game" collection, whose tests run one after another.
    /// </summary>
    private readonly StartedGame _game;

    public HeroMilitaryTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheCapAndShirtAreWornAndTheMissingTrousersAreNot()
    {
        _game.NewRoleGuideDone("老将");
        // the goods the role came with, each in a gain box
        for (int i = 0; i < 3 && _game.Screen().Contains("button UI/pre_ui_com_gain_goods_box(Clone)/okBtn"); i++)
        {
            _game.Click("UI/pre_ui_com_gain_goods_box(Clone)/okBtn");
            _game.player.Frames(2);
        }
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn28");
        _game.Click("UI/pre_ui_hero_main(Clone)/fObj/heroView/grid/icon1000");
        // 376 is 李察's power before he wears anything, the same as in the hero list test.
        Assert.Contains("label  fightPower: 376", _game.Screen());

        _game.Click(DETAIL + "militaryNone0");
        string s = _game.Screen();
        Assert.Contains("label  p1/icon/itemName: 军备头盔", s);
        Assert.Contains("label  p1/icon/itemNum: 1", s);
        _game.Click(EQUIP + "p1/equipButton");
        // Waits for the server's answer to show the cap in slot 0.
        _game.FramesUntil("sprite military0: 51101");
        _game.Click(DETAIL + "militaryNone1");
        _game.Click(EQUIP + "p1/equipButton");
        s = _game.FramesUntil("sprite military1: 51102");
        Assert.Contains("sprite military0: 51101", s);
        Assert.Contains("sprite military1: 51102", s);
        // Slot 2 is still empty and offered.
        Assert.Contains("button " + DETAIL + "militaryNone2", s);

        // a mistake: no trousers in the bag
        _game.Click(DETAIL + "militaryNone2");
        _game.Click(EQUIP + "p1/equipButton");
        Assert.Contains("mes: 装备数量不足", _game.FramesUntil("装备数量不足"));
        // A refused piece leaves slot 2 without a sprite.
        Assert.DoesNotContain("sprite military2:", _game.Screen());
        UIManager.instance.closeAllWindow();
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn0");
        _game.Click("UI/pre_ui_hero_league(Clone)/heroManager");
        // #1 is 李察, the hero wearing the two pieces.
        _game.Click("UI/pre_ui_hero_team(Clone)/heroView/Grid/gridPre(Clone)#1");
        _game.Click("UI/pre_ui_hero_detail(Clone)/tizhiBtn");
        s = _game.Screen();
        Assert.Contains("label  icons/capIcon/itemName: 军备头盔", s);
        Assert.Contains("label  icons/shirtIcon/itemName: 军备护甲", s);
        Assert.Contains("sprite icons/capIcon/itemIcon: 51101", s);
        // 艾琳 picked: she wears nothing, none of 李察's pieces stays shown
        _game.Click("UI/pre_ui_military_ui(Clone)/heroselect/heroGrid/heroPre(Clone)#2");
        s = _game.Screen();
        Assert.DoesNotContain("icons/capIcon/item", s);
        Assert.DoesNotContain("icons/shirtIcon/item", s);
        _game.Click("UI/pre_ui_military_ui(Clone)/Button");
        // Only two of the six pieces are worn, so the rank-up is refused.
        Assert.Contains("mes: 材料不足", _game.FramesUntil("材料不足"));
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        _game.Click("UI/pre_ui_military_ui(Clone)/closeBtn");
        Assert.DoesNotContain("pre_ui_military_ui", _game.Screen());
        UIManager.instance.closeAllWindow();
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        // the tests after find an ordinary new role in the city
        _game.NewRoleGuideDone("阿飞");
    }
}
