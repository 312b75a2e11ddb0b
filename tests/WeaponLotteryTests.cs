using UnityEngine;
using Xunit;

// the weapon windows that no line of src/ opens are reached as the game's own debug panel does it (`openui NAME`)
public static class WeaponWays
{
    private const string CHAT = "UI/pre_ui_chat(Clone)/springPanel/chatInfo/";
    private const string DEBUG = "UI/DebugPanel/mes/";

    // a new role in the main city, then the window NAME from the debug panel; returns the screen
    public static string OpenUI(StartedGame game, string role, string name)
    {
        // the chat button is only in the main city, so the role's guide is done first
        game.NewRoleGuideDone(role);
        game.Click("UI/pre_ui_main/leftBottom/chat/showChat/showBtn");
        game.FramesUntil("[window] UI/pre_ui_chat(Clone)");
        // sending this word in the world chat brings up the debug panel that the next steps type
        // into
        game.Type(CHAT + "worldBtnPage/worldSendInput", "@zhaoxidebug");
        game.Click(CHAT + "sendBtn");
        game.Type(DEBUG + "input", "openui " + name);
        game.Click(DEBUG + "send");
        game.Click(DEBUG + "close");
        return game.FramesUntil("[window] UI/" + name + "(Clone)");
    }

    // back to the login screen, as the game started (the tests changed the account's gold, bag, heroes or gun)
    public static void Done(StartedGame game)
    {
        UIManager.instance.closeAllWindow();
        UIUtil.getGameMode().returnLogin(string.Empty);
        // the tests share one started game (collection "Game"): the next one starts from this
        // login screen
        game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }

    // the part of the screen that one window shows
    public static string Window(StartedGame game, string path)
    {
        string s = game.Screen();
        // the "\n" makes the path match whole, so a longer path that begins with it is not taken
        int i = s.IndexOf("[window] " + path + "\n");
        Assert.True(i >= 0, path + " not shown");
        // from i + 1, past this window's own header: the part ends at the next window or at the
        // screen's end
        int j = s.IndexOf("[window]", i + 1);
        return j < 0 ? s.Substring(i) : s.Substring(i, j - i);
    }
}

// the weapon lottery (WeaponLotteryUI, `openui pre_ui_weapon_lottery`): the game draws itself (HeroDrawUI.sendDraw,
// draw types 3..5 of GoodsDrawConfig: gun parts 30001 and gun chips 40001..40003) and shows the draw result; the gold
// box's one draw is free at first, then costs 1000 gold (the window's table cost); ten draws cost 9000
[Collection("Game")]
public class WeaponLotteryTests
{
    private const string WIN = "UI/pre_ui_weapon_lottery(Clone)";
    private const string BOX = WIN + "/Panel/box0/lotterypage/";
    private const string RESULT = "UI/pre_ui_hero_draw_result(Clone)";
    private readonly StartedGame _game;

    public WeaponLotteryTests(StartedGame game)
    {
        _game = game;
    }

    private int GoodsCount()
    {
        int n = 0;
        foreach (GoodsData g in GameData.instance.myPlayer.bag.getAllGoods()) n += g.num;
        return n;
    }

    private int WeaponGoodsCount()
    {
        int n = 0;
        foreach (int id in new[] { 30001, 40001, 40002, 40003 }) n += GameData.instance.myPlayer.bag.getGoodsNumByConfigID(id);
        return n;
    }

    [Fact]
    public void DrawOnceFreeThenForGoldButNotTenWithoutTheGold()
    {
        // the mode is put back at the end for the tests after this one
        int mode = GainItemManager.instance.mode;
        WeaponWays.OpenUI(_game, "抽枪", "pre_ui_weapon_lottery");
        string s = WeaponWays.Window(_game, WIN);
        Assert.Contains("label  Panel/box0/lotterypage/Label: 本次免费", s);
        Assert.Contains("label  Panel/box0/lotterypage/money1/price: 1000", s);
        Assert.Contains("label  Panel/box0/lotterypage/money10/price: 9000", s);
        int goods = GoodsCount();
        int weaponGoods = WeaponGoodsCount();

        // the free draw: one weapon item, no gold; the box then counts down to the next free one
        _game.Click(BOX + "buy1btn");
        Assert.Contains("Grid/item0/itemName: ", WeaponWays.Window(_game, RESULT));
        Assert.Equal(goods + 1, GoodsCount());
        Assert.Equal(weaponGoods + 1, WeaponGoodsCount());
        // the free draw leaves the role's 1000 gold; the paid one below takes it all: 1000 - 1000
        // = 0
        Assert.Equal(1000, GameData.instance.myPlayer.gold);
        Assert.Contains("后免费", _game.FramesUntil("lotterypage/Label: 0"));
        _game.Click(RESULT + "/closeBtn");

        // the second draw pays 1000 gold
        _game.Click(BOX + "buy1btn");
        Assert.Contains("Grid/item0/itemName: ", WeaponWays.Window(_game, RESULT));
        Assert.Equal(goods + 2, GoodsCount());
        Assert.Equal(0, GameData.instance.myPlayer.gold);
        _game.Click(RESULT + "/closeBtn");

        // a mistake: ten draws without their 9000 gold: the button is off, nothing is drawn
        Assert.False(GameObject.Find(BOX + "buy10btn").GetComponent<UIButton>().isEnabled);
        _game.Click(BOX + "buy10btn");
        Assert.DoesNotContain("[window] " + RESULT, _game.Screen());
        Assert.Equal(goods + 2, GoodsCount());

        GainItemManager.instance.mode = mode;
        WeaponWays.Done(_game);
    }
}
