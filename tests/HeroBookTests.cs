using Xunit;

// the hero book (HeroBookUI, from the main interface's hero league btn0): a role 书生 holds the 10 fragments that
// call 莫克 (103); the book lists him first, calls him (210 -> 203) and the gain box shows him; the book's button on a
// hero already held opens the detail of his fragment instead (BagItemDetail); the hero list's book page (HeroMainSubBook)
// shows all three held, 莫克's fragments used up
[Collection("Game")]
public class HeroBookTests
{
    private const string BOOK = "UI/pre_ui_hero_book(Clone)/";
    private readonly StartedGame _game;

    public HeroBookTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheBookCallsAHeroFromHisFragmentsAndShowsTheFragmentOfOneHeld()
    {
        _game.NewRoleGuideDone("书生");
        // the goods the role came with, each in a gain box
        for (int i = 0; i < 3 && _game.Screen().Contains("button UI/pre_ui_com_gain_goods_box(Clone)/okBtn"); i++)
        {
            _game.Click("UI/pre_ui_com_gain_goods_box(Clone)/okBtn");
            _game.player.Frames(2);
        }
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn0");
        _game.Click("UI/pre_ui_hero_league(Clone)/heroBook");
        // the callable hero first, then those held; the first is selected
        string s = _game.Screen();
        Assert.Contains("label  view/grid/iconPre(Clone)#1/heroName: 莫克", s);
        Assert.Contains("label  view/grid/iconPre(Clone)#3/heroName: 李察", s);
        Assert.Contains("label  heroMes/heroName: 莫克", s);
        // 10/10: exactly enough fragments to call him.
        Assert.Contains("label  heroMes/heroChipText: 10/10", s);

        // a mistake: 李察 is held, so the button opens the detail of his fragment (where it is got)
        _game.Click(BOOK + "view/grid/iconPre(Clone)#3");
        _game.Click(BOOK + "heroMes/buyBtn");
        Assert.Contains("[window] UI/pre_ui_bag_item_detail(Clone)", _game.FramesUntil("pre_ui_bag_item_detail"));
        UIManager.instance.closeWindow("pre_ui_bag_item_detail");

        // 莫克 called: the server's hero comes in the gain box and the player holds him
        _game.Click(BOOK + "view/grid/iconPre(Clone)#1");
        _game.Click(BOOK + "heroMes/buyBtn");
        s = _game.FramesUntil("[window] UI/pre_ui_com_gain_hero_box(Clone)");
        // The text is cut from the gain box onward, so the name checked is the box's, not the
        // book's heroMes behind it.
        Assert.Contains("label  heroMes/heroName: 莫克", s.Substring(s.IndexOf("gain_hero_box")));
        Assert.NotNull(GameData.instance.myPlayer.getHeroByHeroID(103));
        // The call uses up all the fragments of config 40103.
        Assert.Equal(0, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40103));
        _game.Click("UI/pre_ui_com_gain_hero_box(Clone)/okBtn");
        Assert.Contains("label  heroMes/heroChipText: 0/10", _game.Screen());
        UIManager.instance.closeAllWindow();
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn28");
        _game.Click("UI/pre_ui_hero_main(Clone)/tabPanel/bookBtn");
        s = _game.Screen();
        Assert.Contains("label  bObj/heroView/grid/iconPre(Clone)#3/heroChipNum: 0", s);
        Assert.DoesNotContain("bObj/heroView/grid/iconPre(Clone)#2/heroChipText", s);
        UIManager.instance.closeAllWindow();
        // The mode is set to MODE_SHOW_MES for later tests; the value held before this test is not
        // restored.
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        // the tests after find an ordinary new role in the city
        _game.NewRoleGuideDone("阿飞");
    }
}
