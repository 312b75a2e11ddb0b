using Xunit;

// pay (PayUI, the main interface's 充值 button btn31): the diamond items and the month card of DiamondAddConfig;
// the billing stand-in answers unpaid, so no diamonds come; the gift code of the settings (SettingUI's code page,
// 605): the server's rewards (606) in the reward window, its refusals (607)
[Collection("Game")]
public class PayTests
{
    private const string BTN = "UI/pre_ui_main/right/btnObjs2/btnTnObj/btn";
    private readonly StartedGame _game;

    public PayTests(StartedGame game)
    {
        _game = game;
    }

    // runs frames until the screen shows the text, which it must; returns the screen
    private string See(string text)
    {
        // FramesUntil returns the last screen even when the text never came, so the assertion is
        // what fails the test.
        string s = _game.FramesUntil(text);
        Assert.Contains(text, s);
        return s;
    }

    [Fact]
    public void PayingForDiamondsOrTheMonthCardIsAskedAndLeftUnpaid()
    {
        const string WIN = "UI/pre_ui_pay(Clone)/";
        _game.ToMainCity("阿飞");
        int diamond = GameData.instance.myPlayer.diamond;
        _game.Click(BTN + "31");
        string s = See("label  PayPage/view/grid/2/rmb: ￥30");
        Assert.Contains("label  PayPage/view/grid/1/price: 60", s);
        Assert.Contains("label  PayPage/diamond: " + diamond, s);

        // 300 diamonds for 30: asked, then the billing answers unpaid: no diamonds
        _game.Click(WIN + "PayPage/view/grid/2");
        Assert.Contains("label  tip/Label: 确认花费￥30购买吗？", _game.Screen());
        _game.Click(WIN + "tip/okBtn");
        // Frames for the billing to answer.
        _game.player.Frames(10);
        s = _game.Screen();
        // The confirmation tip has closed after OK.
        Assert.DoesNotContain(WIN + "tip/okBtn", s);
        Assert.Contains("label  PayPage/diamond: " + diamond, s);
        Assert.Equal(diamond, GameData.instance.myPlayer.diamond);

        // the card page: the month card shown, none owned: nothing to take daily; buying it is unpaid too
        _game.Click(WIN + "tabs/tab1");
        s = _game.Screen();
        Assert.Contains("label  CardPage/title: [faea3c]月卡[-] 优惠特权", s);
        // No card is owned, so there is no daily take button and no card time.
        Assert.DoesNotContain("CardPage/getBtn", s);
        Assert.DoesNotContain("CardPage/monthCardLab", s);
        _game.Click(WIN + "CardPage/view/grid/cardItem0/buyBtn");
        _game.player.Frames(10);
        Assert.Equal(diamond, GameData.instance.myPlayer.diamond);
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void AGiftCodeGivesItsRewardsOnceAndAnEmptyCodeIsAskedFor()
    {
        const string WIN = "UI/pre_ui_setting(Clone)/";
        _game.ToMainCity("阿飞");
        int diamond = GameData.instance.myPlayer.diamond;
        _game.Click(BTN + "14");
        See("button " + WIN + "activeCodeBtn");
        _game.Click(WIN + "activeCodeBtn");

        // mistakes: no code; a used one; a wrong one
        _game.Click(WIN + "actCodePage/okBtn");
        See("mes: 请输入激活码！");
        // The field is typed over each time, so each code is sent alone.
        _game.Type(WIN + "actCodePage/inputCode", "USED666");
        _game.Click(WIN + "actCodePage/okBtn");
        See("mes: 激活码已被使用！");
        _game.Type(WIN + "actCodePage/inputCode", "ABC");
        _game.Click(WIN + "actCodePage/okBtn");
        See("mes: 无效激活码！");

        // the right code: 50 diamonds and 5 exp potions in the reward window
        _game.Type(WIN + "actCodePage/inputCode", "VIP666");
        _game.Click(WIN + "actCodePage/okBtn");
        string s = See("[window] UI/pre_ui_goods_tips(Clone)");
        Assert.Contains("label  grid/good(Clone)#1/awardsNumber: X50", s);
        Assert.Contains("label  grid/good(Clone)#2/awardsName: " + GameData.instance.configData.getGoodsConfigByID(60101).name, s);
        // 150 assumes the role starts with 100 diamonds, plus the code's 50.
        Assert.Contains("label  rightTop/diamand: 150", s);
        Assert.Equal(5, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(60101));
        // the code page's cancel empties the code and hides the page (the settings window is kept for its next opening)
        _game.Click(WIN + "actCodePage/canelBtn");
        Assert.DoesNotContain(WIN + "actCodePage/okBtn", _game.Screen());
        UIManager.instance.closeAllWindow();
        // The diamonds and the gain box mode are put back so later tests see the starting role.
        GameData.instance.myPlayer.diamond = diamond;
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
    }
}
