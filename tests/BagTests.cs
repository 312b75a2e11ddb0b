using Xunit;

// the bag (背包, btn9: BagUI, pre_ui_bag) of a new account's goods from the login answer (402): an item's detail and
// where it drops (BagItemDetail), using exp water (on a hero: the hero list, whose detail uses an exp potion), selling
// (431: goods update 403, gold 121, sell ok 432), splitting (440: ok 441 / refused 442) and opening a box (443: its
// rewards in the reward window pre_ui_goods_tips, the gain boxes off meanwhile)
[Collection("Game")]
public class BagTests
{
    /// <summary>
    /// paths end in a slash so a child's path can be appended; the window lines are matched with
    /// that slash trimmed off
    /// </summary>
    const string BAG = "UI/pre_ui_bag(Clone)/";
    const string DETAIL = "UI/pre_ui_bag_item_detail(Clone)/";
    const string TIPS = "UI/pre_ui_goods_tips(Clone)/";
    /// <summary>
    /// the gain box's button, not its window: the loop in OpenBag clicks it until no such button is
    /// left
    /// </summary>
    const string GAIN = "UI/pre_ui_com_gain_goods_box(Clone)/okBtn";
    private readonly StartedGame _game;

    public BagTests(StartedGame game)
    {
        _game = game;
    }

    // a new account in the main city with its bag open
    private string OpenBag()
    {
        _game.LogIn();
        _game.Type(StartedGame.ROLE + "roleName", "阿飞");
        _game.Click(StartedGame.ROLE + "okBtn");
        // the role is named before the main window shows; the bag button is only clicked once it
        // is there
        _game.FramesUntil("[window] UI/pre_ui_main");
        // gain boxes left by earlier tests are closed first (they sit over the windows)
        while (_game.Screen().Contains("button " + GAIN))
        {
            _game.Click(GAIN);
        }
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn9");
        // the screen text at the moment the bag window appears, for the caller's first checks
        return _game.FramesUntil("[window] " + BAG.TrimEnd('/'));
    }

    [Fact]
    public void TheBagShowsAnItemsDetailSellsAndSplitsIt()
    {
        string s = OpenBag();
        Assert.Contains("label  view/grid/30001/itemName: 枪械零件", s);
        Assert.Contains("label  view/grid/30001/itemNum: 10", s);
        Assert.Contains("label  view/grid/10001/itemName: 新兵头盔", s);
        // no detail panel until an item is clicked
        Assert.DoesNotContain(BAG + "detail", s);

        // the gun parts: their detail, and where they drop: the two dungeons
        _game.Click(BAG + "view/grid/30001");
        s = _game.Screen();
        Assert.Contains("label  detail/itemDes: 武器升星材料", s);
        // the gun parts offer no use button; the exp water and the box below do
        Assert.DoesNotContain(BAG + "detail/useBtn", s);
        _game.Click(BAG + "detail/gotBtn");
        s = _game.FramesUntil("[window] " + DETAIL.TrimEnd('/'));
        Assert.Contains("label  GotPath/fubenIcon/gotPre(Clone)#1/mes: 废弃小镇", s);
        Assert.Contains("label  GotPath/fubenIcon/gotPre(Clone)#2/mes: 地下通道", s);
        _game.Click(DETAIL + "closeBtn");

        // sell one: 9 left, 10 gold more; a mistake: splitting them, the server refuses
        _game.Click(BAG + "detail/sellBtn");
        s = _game.FramesUntil("出售成功！");
        // 1000 before, 10 for the one part sold: 1010
        Assert.Contains("rightTop/gold: 1010", s);
        // the grid is waited on on its own, since the ok message can show before the goods update
        Assert.Contains("label  view/grid/30001/itemNum: 9", _game.FramesUntil("30001/itemNum: 9"));
        // the detail still holds the gun parts, so the split is asked for them
        _game.Click(BAG + "detail/splitBtn");
        Assert.Contains("mes: 分解失败，请稍后再试", _game.FramesUntil("分解失败"));

        // the helmet split: gone, 2 strengthening stones instead
        _game.Click(BAG + "view/grid/10001");
        _game.Click(BAG + "detail/splitBtn");
        s = _game.FramesUntil("view/grid/30004/itemNum: 2");
        Assert.Contains("label  view/grid/30004/itemName: 强化石", s);
        Assert.DoesNotContain("view/grid/10001", s);
        // the player's bag data drops the helmet too, not only its grid row
        Assert.Null(GameData.instance.myPlayer.bag.getGoodsDataByID(10001));

        // exp water is used on a hero: the bag gives way to the hero list
        _game.Click(BAG + "view/grid/70001");
        _game.Click(BAG + "detail/useBtn");
        s = _game.FramesUntil("[window] UI/pre_ui_hero_main(Clone)");
        Assert.DoesNotContain("[window] " + BAG, s);
        // a hero's detail offers the exp potions 60101..60104: one of the login's five 60101 used (404: 403, 405)
        _game.Click("UI/pre_ui_hero_main(Clone)/fObj/heroView/grid/icon1000");
        _game.Click("UI/pre_ui_hero_detail2(Clone)/upLvBtn");
        // all five of the login's 60101 before the first use
        Assert.Contains("label  yaoshuiObj/itemNum0: 5", _game.Screen());
        _game.Click("UI/pre_ui_hero_detail2(Clone)/yaoshuiObj/item0");
        Assert.Contains("label  heroLv: 2", _game.FramesUntil("yaoshuiObj/itemNum0: 4"));
        // the hero's level is waited on in the data, apart from the label, before the bag count is
        // read
        _game.FramesUntil(() => GameData.instance.myPlayer.getHeroByID(101).level == 2);
        Assert.Equal(4, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(60101));
        // the hero list behind shows the level the server answered
        Assert.Contains("label  fObj/heroView/grid/icon1000/heroLv: 2", _game.Screen());
        // the tests share one started game: no window is left over for the next
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void OpeningABoxShowsItsRewardsInTheRewardWindow()
    {
        OpenBag();
        _game.Click(BAG + "view/grid/80001");
        Assert.Contains("label  detail/itemName: 新手礼包", _game.Screen());
        _game.Click(BAG + "detail/useBtn");
        string s = _game.FramesUntil("[window] " + TIPS.TrimEnd('/'));
        Assert.Contains("label  grid/good(Clone)#1/awardsName: 金币", s);
        Assert.Contains("label  grid/good(Clone)#1/awardsNumber: X1000", s);
        Assert.Contains("label  grid/good(Clone)#2/awardsName: 经验药水", s);
        // the exp water's count already includes the box's reward
        Assert.Contains("label  view/grid/70001/itemNum: 7", s);
        Assert.DoesNotContain("view/grid/80001", s);
        // no gain box while the reward window is up
        Assert.DoesNotContain(GAIN, s);

        // closed, the reward window turns the gain boxes on again
        Assert.Equal(GainItemManager.MODE_DISABLE, GainItemManager.instance.mode);
        _game.Click(TIPS + "closeBtn");
        Assert.Equal(GainItemManager.MODE_SHOW_MES, GainItemManager.instance.mode);
        UIManager.instance.closeAllWindow();
    }
}
