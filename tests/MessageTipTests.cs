using UnityEngine;
using Xunit;

// message boxes, tool tips and gain boxes, met in the main city
[Collection("Game")]
public class MessageTipTests
{
    private const string BOX = "UI/pre_ui_message_box(Clone)";
    private const string GAIN = "UI/pre_ui_com_gain_goods_box(Clone)";
    private const string HERO = "UI/pre_ui_com_gain_hero_box(Clone)";
    private readonly StartedGame _game;

    public MessageTipTests(StartedGame game)
    {
        _game = game;
    }

    // in the main city with no box left open by what was done before (the boxes wait in a queue)
    private void ToCityWithoutBoxes()
    {
        _game.ToMainCity("阿飞");
        // the reward windows that turn the gain boxes off (npc_dialog_ui, DailyTaskIcon: mode 3) turn them on again when closed
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        string[] oks = { BOX + "/btn0", GAIN + "/okBtn", HERO + "/okBtn" };
        // At most 20 clicks, so a box that keeps coming back cannot hang the test. The loop
        // returns as soon as none of the three OK buttons is on the screen.
        for (int i = 0; i < 20; i++)
        {
            string s = _game.Screen();
            // Array.Find gives null when no OK button is shown, which ends the loop.
            string ok = System.Array.Find(oks, b => s.Contains("button " + b));
            if (ok == null)
            {
                return;
            }
            _game.Click(ok);
        }
    }

    // runs frames until the screen no longer shows the text (at most 10 s of game time)
    private string FramesWhile(string text)
    {
        string s = _game.Screen();
        // The last screen is returned even if the text is still there, so the caller's assertion
        // is what fails.
        for (int i = 0; i < 600 && s.Contains(text); i++)
        {
            _game.player.Frames(1);
            s = _game.Screen();
        }
        return s;
    }

    [Fact]
    public void MessageBoxesCloseOnTheirButtonsAndRunTheirCallbacks()
    {
        ToCityWithoutBoxes();
        // a name the server refuses (as the change name window sends it): an OK box
        NetManager.instance.sendProtoParams(104, "admin");
        string box = _game.FramesUntil("存在敏感词");
        Assert.Contains("[window] " + BOX, box);
        Assert.Contains("button " + BOX + "/btn0", box);
        // The refusal box has only btn0: no cancel button.
        Assert.DoesNotContain("button " + BOX + "/btn1", box);
        _game.Click(BOX + "/btn0");
        Assert.DoesNotContain(BOX, _game.Screen());

        // OK/cancel: cancel (btn1) and OK (btn0) each close the box and call back with their index
        int result = -1;
        object got = null;
        // The int array gives the box both buttons. The callback gets the index of the clicked
        // button and the parameter passed here.
        MessageBoxManager.instance.addMes("确定吗？", (r, p) => { result = r; got = p; }, "p", new int[] { 0, 1 });
        box = _game.Screen();
        Assert.Contains("mes: 确定吗？", box);
        Assert.Contains("button " + BOX + "/btn0", box);
        Assert.Contains("button " + BOX + "/btn1", box);
        _game.Click(BOX + "/btn1");
        Assert.Equal(1, result);
        Assert.Equal("p", got);
        Assert.DoesNotContain(BOX, _game.Screen());
        // The parameter is null here, so only the index is checked.
        MessageBoxManager.instance.addMes("确定吗？", (r, p) => result = r, null, new int[] { 0, 1 });
        _game.Click(BOX + "/btn0");
        Assert.Equal(0, result);
        Assert.DoesNotContain(BOX, _game.Screen());
    }

    [Fact]
    public void TipsShowAndGoAway()
    {
        ToCityWithoutBoxes();
        ToolTipManager.instance.showNormalMes("你没有改名卡哦！");
        Assert.Contains("mes: 你没有改名卡哦！", _game.FramesUntil("你没有改名卡哦！"));
        Assert.DoesNotContain("你没有改名卡哦！", FramesWhile("你没有改名卡哦！"));

        // a goods tip on an icon: shown while pressed, hidden on release
        GameObject icon = new GameObject("goodsIconTest");
        // The icon hangs under the main UI. It is taken off and destroyed at the end so later
        // tests do not meet it.
        icon.transform.parent = UIManager.instance.mainUI.transform;
        GoodsConfig config = GameData.instance.configData.getGoodsConfigByID(30001);
        ToolTipManager.instance.addGoodsTip(icon, config);
        // The test relies on addGoodsTip having put a UIEventListener on the icon. onPress is
        // called directly, with no input.
        UIEventListener listener = icon.GetComponent<UIEventListener>();
        listener.onPress(icon, true);
        Assert.Contains("goodsTip/itemName: " + config.name, _game.Screen());
        listener.onPress(icon, false);
        Assert.DoesNotContain("goodsTip/", _game.Screen());
        ToolTipManager.instance.removeTip(icon);
        // Object.Destroy only takes effect at the end of the frame, so the tip is removed first.
        Object.Destroy(icon);

        // the player's level up over the hero's head (MapProtoHandler: the level up message)
        MapProtoHandler.playPlayerLvUp(GameData.instance.myPlayer.id, 2);
        Assert.Contains("lvUpTip/mes: 升级2", _game.Screen());
        Assert.DoesNotContain("升级2", FramesWhile("升级2"));
    }

    [Fact]
    public void FinishingADailyTaskShowsTheGainedGoodsBox()
    {
        ToCityWithoutBoxes();
        // The box shows the gain, not the total. With 10 before, the server's 12 shows as X2.
        int before = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001);
        // the daily task's get button (TaskIcon.getRewards): task 102 rewards 2 of goods 30001; the server counts 12
        NetManager.instance.sendProtoParams(624u, new object[] { 102 });
        string gain = _game.FramesUntil("[window] " + GAIN);
        Assert.Contains("itemMesIcon/itemName: " + GameData.instance.configData.getGoodsConfigByID(30001).name, gain);
        Assert.Contains("itemMesIcon/itemNum: X" + (12 - before), gain);
        Assert.Equal(12, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));
        _game.Click(GAIN + "/okBtn");
        Assert.DoesNotContain(GAIN, _game.Screen());

        // a currency that did not change (gold +0) is not shown
        GainItemManager.instance.addMes(new int[] { 1, 0, 0 });
        Assert.DoesNotContain(GAIN, _game.Screen());
    }

    [Fact]
    public void ActivatingAHeroShowsTheGainedHeroBox()
    {
        ToCityWithoutBoxes();
        // the hero book's icon with enough fragments (HeroMainSubBook.iconClick) asks for hero 103
        NetManager.instance.sendProtoParams(210u, 103);
        string gain = _game.FramesUntil("[window] " + HERO);
        Assert.Contains("heroMes/heroName: 莫克", gain);
        Assert.NotNull(GameData.instance.myPlayer.getHeroByHeroID(103));
        _game.Click(HERO + "/okBtn");
        Assert.DoesNotContain(HERO, _game.Screen());
    }
}
