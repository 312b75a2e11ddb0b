using UnityEngine;
using Xunit;

// J33 the bag's goods from the login answer (402), an item's detail (BagItemDetail: where it drops) and selling,
// answered by the server stand-in (431: goods update 403, gold 121, sell ok 432 / refused 433) on a new account.
// The bag window itself (pre_ui_bag) has no class in src/: the test makes the calls it would make.
[Collection("Game")]
public class BagTests
{
    const string DETAIL = "UI/pre_ui_bag_item_detail(Clone)/";
    const string GAIN = "UI/pre_ui_com_gain_goods_box(Clone)/okBtn";
    private readonly StartedGame _game;

    public BagTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void J33_ItemDetailShowsWhereItDropsAndSellingUpdatesTheBag()
    {
        _game.LogIn();
        _game.Type(StartedGame.ROLE + "roleName", "阿飞");
        _game.Click(StartedGame.ROLE + "okBtn");
        _game.FramesUntil("[window] UI/pre_ui_main");
        // gain boxes left by earlier tests are closed first (they sit over the windows)
        while (_game.Screen().Contains("button " + GAIN))
        {
            _game.Click(GAIN);
        }
        PlayerBag bag = GameData.instance.myPlayer.bag;
        Assert.Equal(10, bag.getGoodsDataByID(30001).num);
        Assert.Equal("枪械零件", bag.getGoodsDataByID(30001).config.name);

        // the detail of the gun parts: the two dungeons that drop them
        UIManager.instance.loadWindow("pre_ui_bag_item_detail", bag.getGoodsDataByID(30001));
        string s = _game.FramesUntil("[window] " + DETAIL.TrimEnd('/'));
        Assert.Contains("label  GotPath/fubenIcon/gotPre(Clone)#1/mes: 废弃小镇", s);
        Assert.Contains("label  GotPath/fubenIcon/gotPre(Clone)#2/mes: 地下通道", s);
        _game.Click(DETAIL + "closeBtn");
        Assert.DoesNotContain("[window] " + DETAIL, _game.Screen());

        // sell one: 9 left, 10 gold more
        NetManager.instance.sendProtoParams(431, 30001, 1);
        s = _game.FramesUntil("出售成功！");
        Assert.Contains("mes: 出售成功！", s);
        Assert.Contains("rightTop/gold: 1010", s);
        Assert.Equal(9, bag.getGoodsDataByID(30001).num);

        // goods the player does not hold: refused, the bag unchanged
        NetManager.instance.sendProtoParams(431, 99999, 1);
        Assert.Contains("mes: 出售失败！", _game.FramesUntil("出售失败！"));
        Assert.Equal(9, bag.getGoodsDataByID(30001).num);
    }
}
