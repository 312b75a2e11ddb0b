using Xunit;

// J52 mail: the main city's mail button opens the mail list from the server (664), the first mail's text and
// attachment (666), taking it (668) with the gained goods box; a mail without attachment shows no take button
[Collection("Game")]
public class MailTests
{
    private const string MAIL = "UI/pre_ui_mail(Clone)/";
    private const string GAIN = "UI/pre_ui_com_gain_goods_box(Clone)";
    private readonly StartedGame _game;

    public MailTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void J52_MailListReadAndTakeAttachment()
    {
        _game.ToMainCity("阿飞");
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        int before = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001);
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn12");
        // the list as the code sorts it (read ones first); the first mail is read at once: the notice has nothing to
        // take, so its take button is hidden (the mistake the code checks)
        string s = _game.FramesUntil("content: 明日10点停服维护");
        Assert.Contains("icon100/title: 停服公告", s);
        Assert.Contains("icon101/title: 新手礼包", s);
        Assert.DoesNotContain("getAwardsBtn", s);

        // the gift mail: its text and its 5 of goods 30001, taken: the gain box shows them
        _game.Click(MAIL + "view/grid/icon101");
        s = _game.FramesUntil("content: 欢迎来到游戏");
        string name = GameData.instance.configData.getGoodsConfigByID(30001).name;
        Assert.Contains("awardsName: " + name, s);
        Assert.Contains("button " + MAIL + "detailLayer/getAwardsBtn", s);
        _game.Click(MAIL + "detailLayer/getAwardsBtn");
        s = _game.FramesUntil("[window] " + GAIN);
        Assert.Contains("itemMesIcon/itemName: " + name, s);
        Assert.Contains("itemMesIcon/itemNum: X" + (15 - before), s);
        Assert.Equal(15, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));
        _game.Click(GAIN + "/okBtn");
        UIManager.instance.closeAllWindow();
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
    }
}
