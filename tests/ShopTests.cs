using Xunit;

// the VIP shop (VipShopUI: the main interface's 充值 button btn7, the gold add button's supermarket page) and the VIP
// daily reward; the shop (pre_ui_shop_ui, btn29: VipShopUI too): the gift shop's list from the server (752), buying
// (754); the black market (pre_ui_black_market, btn20) and the deal place (pre_ui_deal_place, btn17): DealUI on
// the market's answers (1382 list, 1384 bought, 1387 listed, 1390 my sales, 1392 taken back)
[Collection("Game")]
public class ShopTests
{
    private const string BTN = "UI/pre_ui_main/right/btnObjs2/btnTnObj/btn";
    private const string VIP = "UI/pre_ui_vip_shop_ui(Clone)/";
    private const string SHOP = "UI/pre_ui_shop_ui(Clone)/";
    private const string BOX = "UI/pre_ui_message_box(Clone)/btn0";
    private const string GAIN = "UI/pre_ui_com_gain_goods_box(Clone)/okBtn";
    private readonly StartedGame _game;
    /// <summary>
    /// This stays null until City runs. Done restores the money only when it has been kept.
    /// </summary>
    private int[] _money;

    public ShopTests(StartedGame game)
    {
        _game = game;
    }

    // runs frames until the screen shows the text, which it must; returns the screen
    private string See(string text)
    {
        string s = _game.FramesUntil(text);
        // FramesUntil may come back without the text, so its presence is asserted.
        Assert.Contains(text, s);
        return s;
    }

    // runs frames until the screen no longer shows the text (at most 20 s); returns the screen
    private string Gone(string text)
    {
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        string s = _game.Screen();
        // The loop checks one frame at a time and gives up after 20000 ms. The assert after it
        // then fails.
        while (s.Contains(text) && watch.ElapsedMilliseconds < 20000)
        {
            _game.player.Frames(1);
            s = _game.Screen();
        }
        Assert.DoesNotContain(text, s);
        return s;
    }

    // the main city, keeping the player's money as it was
    private void City()
    {
        _game.ToMainCity("阿飞");
        _money = new int[] { GameData.instance.myPlayer.gold, GameData.instance.myPlayer.diamond };
    }

    // the user's OK on each gained goods box left, then every window closed and the money as it was
    private void Done()
    {
        // At most 20 OK clicks are made, so a box that keeps showing cannot hold the loop forever.
        for (int i = 0; i < 20 && _game.Screen().Contains("button " + GAIN); i++)
        {
            _game.Click(GAIN);
        }
        UIManager.instance.closeAllWindow();
        // The kept money is written back into the player's data, so each test starts from the same
        // gold and diamonds.
        if (_money != null)
        {
            GameData.instance.myPlayer.gold = _money[0];
            GameData.instance.myPlayer.diamond = _money[1];
        }
        // The gain mode is set back whatever the test left it at.
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
    }

    [Fact]
    public void TheSupermarketRefusesTooDearABuyAndTheVipRewardIsClaimedOnce()
    {
        City();
        // The gain mode is set before any buy; the "mes:" checks below read its messages.
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        // the gold add button opens the supermarket page (ShopGoodsConfig shop 1: no daily limit)
        _game.Click("UI/pre_ui_main/rightTop/goldAdd");
        string s = See("label  view/grid/2/price: 20");
        Assert.Contains("toggle " + VIP + "tab/tab2: on", s);
        Assert.Contains("label  view/grid/1/name: 经验药水", s);
        Assert.Contains("label  vip/currVip: VIP0", s);
        Assert.Contains("label  vip/proBarValue: 0/100", s);
        Assert.DoesNotContain("requestBox", s);

        // one exp water for 100 gold: the server's gold (900) and bag (6)
        _game.Click(VIP + "view/grid/1");
        _game.Click(VIP + "requestBox/okBtn");
        // One exp water costs 100 gold: 1000 - 100 = 900.
        See("label  rightTop/gold: 900");
        See("mes: 购买道具成功！");
        Assert.Equal(6, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(70001));

        // a mistake: ten of them for 1000 gold with 900
        _game.Click(VIP + "view/grid/1");
        // Nine adds on top of the first make ten. At 100 gold each that is 1000, above the 900
        // left.
        for (int i = 0; i < 9; i++)
        {
            _game.Click(VIP + "requestBox/addBtn");
        }
        _game.Click(VIP + "requestBox/okBtn");
        s = See("mes: 金币不足");
        Assert.Contains("label  requestBox/price: 1000", s);
        Assert.Contains("label  rightTop/gold: 900", s);

        // the VIP page: one row a VIP level, the reward of the player's level claimed: 10 diamonds in the reward window
        _game.Click(VIP + "vip/vipBtn");
        s = See("vipGrid/vip3/vipLv: VIP 3");
        Assert.Contains("label  VipPage/view/vipGrid/vip1/power: 金币副本次数+1 | 精英副本次数+1", s);
        // The VIP1 row is above the player's VIP0, so it offers no claim button.
        Assert.DoesNotContain("vip1/okBtn", s);
        _game.Click(VIP + "VipPage/view/vipGrid/vip0/okBtn");
        s = See("[window] UI/pre_ui_goods_tips(Clone)");
        Assert.Contains("label  grid/good(Clone)/awardsNumber: X10", s);
        // The reward adds 10 diamonds: 100 + 10 = 110.
        Assert.Contains("label  rightTop/diamand: 110", s);
        Assert.DoesNotContain("vip0/okBtn", s);
        // the VIP page closed and opened again: claimed today
        _game.Click(VIP + "VipPage/closeBtn");
        _game.Click(VIP + "vip/vipBtn");
        // After reopening, the claimed reward shows no button.
        Assert.DoesNotContain("vip0/okBtn", See("vipGrid/vip3/vipLv: VIP 3"));
        Done();
    }

    [Fact]
    public void TheShopBuysFromTheServersListAndKeepsItsDailyLimit()
    {
        City();
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        // 积分商城: the gift shop page, the server's list of shop 2: goods 3 no more today, goods 7 twice more
        _game.Click(BTN + "29");
        string s = See("label  view/grid/7/count: 剩余2次");
        Assert.Contains("toggle " + SHOP + "tab/tab1: on", s);
        Assert.Contains("label  view/grid/3/name: 枪械零件", s);
        Assert.Contains("label  view/grid/3/count: 剩余0次", s);

        // a mistake: goods 3, none left today
        _game.Click(SHOP + "view/grid/3");
        _game.Click(SHOP + "requestBox/okBtn");
        See("mes: 今日购买次数已达上限！");

        // goods 7 (2 of goods 70002 for 300 gold): the gold, the bag and its count left
        _game.Click(SHOP + "view/grid/7");
        Assert.Contains("label  requestBox/price: 300", _game.Screen());
        _game.Click(SHOP + "requestBox/okBtn");
        See("label  view/grid/7/count: 剩余1次");
        s = See("mes: 购买道具成功！");
        // Goods 7 costs 300: 1000 - 300 = 700. The daily count drops from 2 to 1.
        Assert.Contains("label  rightTop/gold: 700", s);
        Assert.Equal(2, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(70002));
        Done();
    }

    [Fact]
    public void TheBlackMarketBuysTwoSalesAndRefusesOneTooDear()
    {
        const string WIN = "UI/pre_ui_black_market(Clone)/";
        const string GRID = "buyPage/buyView/buyGrid/";
        City();
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        // 神秘商店: the buy page on the server's list, page 1 of 2
        _game.Click(BTN + "20");
        string s = See("label  buyPage/totalLabel: 1/2");
        Assert.Contains("label  " + GRID + "20001/price: 50", s);
        Assert.Contains("label  " + GRID + "70001/num: 2", s);
        Assert.Contains("label  " + GRID + "10001/name: 新兵头盔", s);

        // a mistake: the helmet for 500 diamonds
        _game.Click(WIN + GRID + "10001/dealBtn");
        // 500 diamonds are more than the player has, so the window refuses the buy.
        See("mes: 钻石不足");

        // the rubies, then the exp waters, each asked first: gone from the list, the server's diamonds
        _game.Click(WIN + GRID + "20001/dealBtn");
        Assert.Contains("mes: 确定购买吗？", _game.Screen());
        _game.Click(BOX);
        // The rubies cost 50: 100 - 50 = 50. A bought sale leaves the list.
        Assert.Contains("label  rightTop/diamand: 50", Gone(GRID + "20001"));
        _game.Click(WIN + GRID + "70001/dealBtn");
        _game.Click(BOX);
        s = Gone(GRID + "70001");
        // The exp waters cost 30: 50 - 30 = 20. The too dear helmet stays listed.
        Assert.Contains("label  rightTop/diamand: 20", s);
        Assert.Contains("label  " + GRID + "10001/name: 新兵头盔", s);
        Assert.Equal(7, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(70001));
        Done();
    }

    [Fact]
    public void TheDealPlaceListsAGoodOnlyUnderItsLimitAndTakesOneBack()
    {
        const string WIN = "UI/pre_ui_deal_place(Clone)/";
        _game.NewRoleGuideDone("阿商");
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        _game.Click(BTN + "17");
        See("label  showTime: 今日还可寄售5次");

        // my sales: five, the most there may be
        _game.Click(WIN + "top/tab2");
        string s = See("sellPage/view/grid/10001/price: 99");
        // Rows of the same goods are told apart by a "#n" suffix.
        Assert.Contains("label  sellPage/view/grid/70001#2/price: 40", s);

        // the sell page: the bag's goods; one exp water (the third of the new role's bag) at 12 diamonds each, two of them
        _game.Click(WIN + "top/tab1");
        s = _game.Screen();
        Assert.Contains("label  operatePage/view/grid/0002/itemName: 经验药水", s);
        _game.Click(WIN + "operatePage/view/grid/0002");
        _game.Type(WIN + "operatePage/left/priceInput", "12");
        _game.Click(WIN + "operatePage/left/addBtn");
        // Two at 12 diamonds each: 12 × 2 = 24.
        Assert.Contains("label  operatePage/left/goodsSum: 24", _game.Screen());
        // a mistake: a sixth sale
        _game.Click(WIN + "operatePage/left/okBtn");
        // Five sales are already listed, so a sixth is refused.
        See("mes: 寄售数量已达上限");

        // one taken back (asked first) from my sales as the server sends them again, then one exp water listed: the bag
        // and the sales left today
        MarketData shown = GameData.instance.myPlayer.MarketData[0];
        _game.Click(WIN + "top/tab2");
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        // This compares references. It waits until the server's resent sales replace the first
        // entry, for at most 20000 ms. The See that follows asserts the page.
        while (GameData.instance.myPlayer.MarketData[0] == shown && watch.ElapsedMilliseconds < 20000)
        {
            _game.player.Frames(1);
        }
        See("sellPage/view/grid/10001/price: 99");
        _game.Click(WIN + "sellPage/view/grid/10001/dealBtn");
        Assert.Contains("mes: 确定取消寄售？", _game.FramesUntil("确定取消寄售？"));
        _game.Click(BOX);
        // The sale taken back leaves the list.
        s = Gone("sellPage/view/grid/10001");
        Assert.Contains("label  sellPage/view/grid/30001#1/num: 1", s);
        _game.Click(WIN + "top/tab1");
        _game.Click(WIN + "operatePage/view/grid/0002");
        _game.Type(WIN + "operatePage/left/priceInput", "12");
        _game.Click(WIN + "operatePage/left/okBtn");
        // Listing the exp water uses one of the day's sales: 5 - 1 = 4 left.
        See("label  showTime: 今日还可寄售4次");
        s = See("mes: 寄售成功！");
        Assert.Contains("label  showTime: 今日还可寄售4次", s);
        Assert.Contains("label  operatePage/left/itemNum: 4", s);
        // Four sales remain after one was taken back, and one more is listed: 4 + 1 = 5.
        Assert.Equal(5, GameData.instance.myPlayer.MarketData.Count);
        Done();
    }

    // the shops' price check (PlayerShopData.getWorthCost: true when too little): each cost type from its own money,
    // diamonds (2, and 14) from the diamonds and pink diamonds together; a type without money is never too little
    [Fact]
    public void ShopRules_EachCostTypeIsPaidFromItsOwnMoney()
    {
        PlayerData p = GameData.instance.myPlayer;
        // The money fields are kept here and written back in finally, so the shared player is
        // unchanged for later tests.
        int[] kept = { p.gold, p.diamond, p.pinkDiamond, p.honor, p.lilian };
        p.gold = 100;
        p.diamond = 30;
        p.pinkDiamond = 20;
        p.honor = 5;
        p.lilian = 0;
        try
        {
            // Type 1 is checked against gold 100: 100 is enough, 101 is too little.
            Assert.False(PlayerShopData.getWorthCost(1, 100));
            Assert.True(PlayerShopData.getWorthCost(1, 101));
            // Types 2 and 14 are checked against diamonds plus pink diamonds: 30 + 20 = 50. So 50
            // is enough and 51 is too little.
            Assert.False(PlayerShopData.getWorthCost(2, 50));
            Assert.True(PlayerShopData.getWorthCost(14, 51));
            // Both amounts are too little: 6 is above the honor of 5, and 1 is above the lilian of
            // 0.
            Assert.True(PlayerShopData.getWorthCost(9, 6));
            Assert.True(PlayerShopData.getWorthCost(3, 1));
            // Type 5 has no money of its own, so even 1000 is not too little.
            Assert.False(PlayerShopData.getWorthCost(5, 1000));
            Assert.Equal("钻石", PlayerShopData.getWorthDes(14));
            Assert.Equal("历练宝石", PlayerShopData.getWorthDes(3));
        }
        finally
        {
            p.gold = kept[0];
            p.diamond = kept[1];
            p.pinkDiamond = kept[2];
            p.honor = kept[3];
            p.lilian = kept[4];
        }
    }

    // the VIP page offers the daily reward only on the player's own level and only while the server says it is not got
    // (1603 can_get, kept as isGot)
    [Fact]
    public void VipRules_TheRewardIsOfferedOnlyWhileNotGot()
    {
        City();
        // The reward is marked as got only in the player's data, before the window opens. Finally
        // sets it back to 0.
        GameData.instance.myPlayer.vipData.isGot = 1;
        try
        {
            _game.Click(BTN + "7");
            See("label  vip/currVip: VIP0");
            _game.Click(VIP + "vip/vipBtn");
            string s = See("vipGrid/vip3/vipLv: VIP 3");
            Assert.Contains("label  VipPage/view/vipGrid/vip0/vipLv: VIP 0", s);
            Assert.DoesNotContain("vipGrid/vip0/okBtn", s);
        }
        finally
        {
            GameData.instance.myPlayer.vipData.isGot = 0;
            Done();
        }
    }
}
