using Xunit;

// compose (ComposeEquipmentBox, pre_ui_equipSynthetic_ui): the hero league's team, 李察's detail, his military window
// (EquipMilitary), a piece's choice box (WearMilitaryEquipmentBox) and its compose button. A military piece's composeNeed
// is [type, id, num] (HeroEquipMain, PlayerBag): the cap for 6 of the login's 10 gun parts (435: 436), then the shirt
// with 4 left: too few, its compose button off (nothing sent)
[Collection("Game")]
public class ComposeTests
{
    const string MIL = "UI/pre_ui_military_ui(Clone)/icons/";
    const string CHOOSE = "UI/pre_ui_equip_choose_ui(Clone)/";
    const string SYN = "UI/pre_ui_equipSynthetic_ui(Clone)/center_page/";
    private readonly StartedGame _game;

    public ComposeTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void ComposeTheCapThenTooFewPartsForTheShirt()
    {
        _game.NewRoleGuideDone("阿飞");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn0");
        _game.Click("UI/pre_ui_hero_league(Clone)/heroManager");
        _game.Click("UI/pre_ui_hero_team(Clone)/heroView/Grid/gridPre(Clone)");
        _game.Click("UI/pre_ui_hero_detail(Clone)/tizhiBtn");
        _game.Click(MIL + "capIcon");
        _game.Click(CHOOSE + "equip1/composeButton");
        string s = _game.Screen();
        Assert.Contains("label  center_page/currentIcon/itemName: 军备头盔", s);
        Assert.Contains("label  center_page/mains/synthetic/goods/icon0/itemName: 枪械零件", s);
        Assert.Contains("label  center_page/mains/synthetic/goods/icon0/count: 10/6", s);

        _game.Click(SYN + "mains/synthetic/btn_syn");
        _game.FramesUntil("button UI/pre_ui_com_gain_goods_box(Clone)/okBtn");
        _game.Click("UI/pre_ui_com_gain_goods_box(Clone)/okBtn");
        s = _game.FramesUntil("button " + CHOOSE + "equip1/equipButton");
        Assert.Contains("label  equip1/icon/itemNum: 1", s);
        Assert.Contains("label  equip1/config/baseInfo/bPowerItem/power: +20", s);
        Assert.DoesNotContain("pre_ui_equipSynthetic_ui", s);
        Assert.Equal(4, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));

        _game.Click(CHOOSE + "closeBtn");
        _game.Click(MIL + "shirtIcon");
        _game.Click(CHOOSE + "equip1/composeButton");
        Assert.Contains("label  center_page/mains/synthetic/goods/icon0/count: 4/6", _game.Screen());
        Assert.False(_game.player.Find(SYN + "mains/synthetic/btn_syn").GetComponent<UIButton>().enabled);
        _game.Click(SYN + "mains/synthetic/btn_syn");
        _game.player.Frames(10);
        Assert.Contains("label  center_page/mains/synthetic/goods/icon0/count: 4/6", _game.Screen());

        UIManager.instance.closeAllWindow();
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }
}
