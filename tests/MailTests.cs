using Xunit;

// mail: the main city's mail button opens the mail list from the server (664), the first mail's text and
// attachment (666), taking it (668) with the reward window (pre_ui_goods_tips); a mail without attachment shows no take button
[Collection("Game")]
public class MailTests
{
    private const string MAIL = "UI/pre_ui_mail(Clone)/";
    private const string GAIN = "UI/pre_ui_goods_tips(Clone)";
    private readonly StartedGame _game;

    public MailTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void MailListReadAndTakeAttachment()
    {
        _game.ToMainCity("阿飞");
        // btn12 is the mail button.
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn12");
        // the list as the code sorts it (read ones first); the first mail is read at once: the notice has nothing to
        // take, so its take button is hidden (the mistake the code checks)
        string s = _game.FramesUntil("content: 明日10点停服维护");
        Assert.Contains("icon100/title: 停服公告", s);
        Assert.Contains("icon101/title: 新手礼包", s);
        Assert.DoesNotContain("getAwardsBtn", s);

        // the gift mail: its text and its 5 of goods 30001, taken: the reward window shows them
        _game.Click(MAIL + "view/grid/icon101");
        s = _game.FramesUntil("content: 欢迎来到游戏");
        // The name comes from the config, so the checks follow it.
        string name = GameData.instance.configData.getGoodsConfigByID(30001).name;
        Assert.Contains("awardsName: " + name, s);
        Assert.Contains("button " + MAIL + "detailLayer/getAwardsBtn", s);
        _game.Click(MAIL + "detailLayer/getAwardsBtn");
        s = _game.FramesUntil("[window] " + GAIN);
        Assert.Contains("grid/good(Clone)/awardsName: " + name, s);
        Assert.Contains("grid/good(Clone)/awardsNumber: X5", s);
        // The bag changes later than the window shows, so the test waits: 10 before plus the 5
        // taken makes 15.
        _game.FramesUntil(() => GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001) == 15);
        Assert.Equal(15, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));
        UIManager.instance.closeAllWindow();
    }
}
