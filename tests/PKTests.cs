using Xunit;

// the PK arena, for a role 斗士 at level 25 with 100 diamonds and 150 honour. From the daily system (box5) the arena
// (PKMain): its opponents (721 -> 723), the top 50 (738 -> 739), the honour shop (753), clearing the cool-down (735 ->
// 736), a challenge fought to its end (732 -> 725, 734), then the daily system's arena tip. From the arena's modes (PKMode,
// the debug panel's openui) the arena window (PKUI): buying challenges (742 -> 743), new opponents, the records (740 ->
// 741), its team (pre_ui_pk_select: 729 -> 728) and its shop (pre_ui_pk_store); the grow-up book's 挑战竞技场 opens PKMain
[Collection("Game")]
public class PKTests
{
    private const string BTNS = "UI/pre_ui_main/right/btnObjs2/btnTnObj/";
    private const string MAIN = "UI/pre_ui_pk_main(Clone)/";
    private const string PK = "UI/pre_ui_pk(Clone)/";
    private const string SEL = "UI/pre_ui_pk_select(Clone)/";
    private const string BOX = "UI/pre_ui_message_box(Clone)/";
    private readonly StartedGame _game;

    public PKTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheArenaFromTheDailySystem()
    {
        _game.NewRoleGuideDone("斗士");
        _game.Click(BTNS + "btn5");
        _game.FramesUntil("[window] UI/pre_ui_daily_system(Clone)");
        _game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/box5");
        // Waiting for the third opponent's rank means the whole list has been drawn.
        string s = _game.FramesUntil("changeGrid(Clone)#3/pRank: 75");
        Assert.Contains("label  view/grid/changeGrid(Clone)#1/pName: 小明", s);
        Assert.Contains("label  view/grid/changeGrid(Clone)#2/pRank: 70", s);
        Assert.Contains("label  rank: 80", s);
        Assert.Contains("label  starObj/retainTime: 3/5", s);

        // the top 50: 小明 and 小红 from the server, robots after them
        _game.Click(MAIN + "tab1");
        // Waiting for row 50 means the top list is fully drawn, robots included.
        s = _game.FramesUntil("rankGrid(Clone)#50/pRank: 50");
        Assert.Contains("sprite view/grid/rankGrid(Clone)#1/rankIcon: rc_1", s);
        Assert.Contains("label  view/grid/rankGrid(Clone)#2/pName: 小红", s);
        Assert.DoesNotContain("changeGrid", s);

        // the honour shop: the hero piece (300) is too dear (the mistake), the stones (100) leave 50 (no honour gained)
        _game.Click(MAIN + "tab2");
        _game.Click(MAIN + "view/grid/itemGrid(Clone)#2/exBtn");
        Assert.Contains("mes: 荣誉币不足", _game.FramesUntil("荣誉币不足"));
        _game.Click(MAIN + "view/grid/itemGrid(Clone)#1/exBtn");
        Assert.Contains("label  curObj/curHonor: 50", _game.FramesUntil("curHonor: 50"));
        Assert.DoesNotContain("itemName: 荣誉", _game.FramesUntil("itemName: 强化石"));
        Assert.Equal(2, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30004));

        // the cool-down cleared for 20 diamonds
        _game.Click(MAIN + "tab0");
        _game.Click(MAIN + "starObj/resetBtn");
        Assert.Contains("label  mes: 是否花费20钻石重置时间？", _game.FramesUntil("重置时间"));
        _game.Click(BOX + "btn0");
        // 100 diamonds − 20 for clearing the cool-down.
        Assert.Contains("label  rightTop/diamand: 80", _game.FramesUntil("diamand: 80"));

        // a challenge of 小明 (his data from 23..29) with the arena team (艾琳 alone, as PKSelectUI sets it): a 1v1, the
        // role alone on the field at the start (艾琳 comes in if the role falls); the fight runs to its end, reported won
        // (732), the server's honour (123: 160), end (734) and new rank (725: 60); the win
        // window shows the honour and the role; back to the city, the daily system's arena tip
        GameData.instance.myPlayer.pkData1.fightHero[0] = GameData.instance.myPlayer.getHeroByID(102);
        _game.Click(MAIN + "view/grid/changeGrid(Clone)#1/pkBtn");
        _game.FramesUntil("pvp/top/pTime");
        // A single fighter with no heroData: the role alone, with no hero on the field at the
        // start.
        Assert.Null(Assert.Single(DungeonSceneMan.instance.teams[0].heros).heroData);
        s = fightUntil("[window] UI/pre_ui_fight_activity_win(Clone)");
        Assert.Contains("label  pvpObj/value: +10", s);
        Assert.Contains("label  heros/hero4/name: 斗士", s);
        Assert.Equal(160, GameData.instance.myPlayer.honor);
        Assert.Equal(60, GameData.instance.myPlayer.pkData1.rank);
        _game.Click("UI/pre_ui_fight_activity_win(Clone)/returnBtn");
        // The newline matches pre_ui_main as the whole window line, not a window whose name only
        // begins with it.
        _game.FramesUntil("[window] UI/pre_ui_main\n");
        // The same state the tests assert after every return to the city.
        Assert.Equal(3, GameModeController.curState);
        _game.Click(BTNS + "btn5");
        Assert.Contains("label  Page1/playTips/04/num: 3", _game.FramesUntil("[window] UI/pre_ui_daily_system(Clone)"));
        UIManager.instance.closeAllWindow();
    }

    // runs a fight's frames (its hit numbers make each screen long) until the screen shows the text
    private string fightUntil(string text)
    {
        string s = _game.Screen();
        // At most 300 × 20 = 6000 frames. Frames are run 20 at a time because each screen of a
        // fight is long.
        for (int i = 0; i < 300 && !s.Contains(text); i++)
        {
            _game.player.Frames(20);
            s = _game.Screen();
        }
        return s;
    }

    [Fact]
    public void TheArenaWindowFromTheArenaModes()
    {
        WeaponWays.OpenUI(_game, "斗士", "pre_ui_pk_mode");
        UIManager.instance.closeWindow("pre_ui_chat");
        _game.Click("UI/pre_ui_pk_mode(Clone)/enter1");
        Assert.Contains("label  retainTime: 0/5", _game.FramesUntil("[window] " + PK.TrimEnd('/')));

        // buying 5 challenges: with 40 diamonds too few (the mistake), with 100 bought for 50
        GameData.instance.myPlayer.diamond = 40;
        _game.Click(PK + "buyTimeBtn");
        // The first btn0 confirms the purchase. The one after the refusal closes the refusal box.
        _game.Click(BOX + "btn0");
        Assert.Contains("label  mes: 钻石不足", _game.FramesUntil("钻石不足"));
        _game.Click(BOX + "btn0");
        GameData.instance.myPlayer.diamond = 100;
        _game.Click(PK + "buyTimeBtn");
        _game.Click(BOX + "btn0");
        // 100 − 50 leaves 50 diamonds, with 5 challenges bought.
        Assert.Contains("label  retainTime: 5/5", _game.FramesUntil("retainTime: 5/5"));

        // new opponents (once no cool-down is left); the records: 斗士 beat 小明 (10 places), 小红 beat 斗士 (15)
        _game.FramesUntil("button " + PK + "changePKBtn");
        _game.Click(PK + "changePKBtn");
        string s = _game.FramesUntil("pkPlayer2/pRank: 75");
        Assert.Contains("label  pkPlayer0/pName: 小明", s);
        Assert.Contains("label  rank: 80", s);
        _game.Click(PK + "pkHistoryBtn");
        s = _game.FramesUntil("hlPre(Clone)#2/changeNum");
        Assert.Contains("label  historyList/hlView/hlGrid/hlPre(Clone)#1/pName: 小明", s);
        Assert.Contains("label  historyList/hlView/hlGrid/hlPre(Clone)#1/changeNum: 10", s);
        Assert.Contains("label  historyList/hlView/hlGrid/hlPre(Clone)#2/changeNum: 15", s);
        PlayerPKData pk = GameData.instance.myPlayer.pkData1;
        Assert.True(pk.historyPlayer[0].result);
        Assert.False(pk.historyPlayer[1].result);
        _game.Click(PK + "historyList/hlCloseBtn");

        // the team: both heroes chosen and set on the server
        _game.Click(PK + "teamSetBtn");
        _game.FramesUntil("button " + SEL + "okBtn");
        _game.Click(SEL + "view/grid/icon(Clone)#1/upBtn");
        _game.Click(SEL + "view/grid/icon(Clone)#2/upBtn");
        _game.Click(SEL + "okBtn");
        s = _game.FramesUntil("hero1/heroName: 艾琳");
        Assert.Contains("label  hero0/heroName: 李察", s);
        Assert.DoesNotContain("[window] " + SEL.TrimEnd('/'), s);

        // its shop: the honour and the goods of shop 4
        _game.Click(PK + "exchangeBtn");
        s = _game.FramesUntil("[window] UI/pre_ui_pk_store(Clone)");
        Assert.Contains("label  curHonor: 150", s);
        Assert.Contains("label  view/grid/itemGrid(Clone)#2/honor: 300", s);
        UIManager.instance.closeAllWindow();

        // the grow-up book's 挑战竞技场 opens the arena as the daily system does
        _game.Click(BTNS + "btn32");
        _game.FramesUntil("[window] UI/pre_ui_grow_up_book(Clone)");
        _game.Click("UI/pre_ui_grow_up_book(Clone)/tab/tab1");
        // The first entry named 012. The offer tasks are the second one, 012#2.
        _game.Click("UI/pre_ui_grow_up_book(Clone)/rightPage/grid/012/goToBtn");
        Assert.Contains("[window] " + MAIN.TrimEnd('/'), _game.FramesUntil("starObj/retainTime: 3/5"));
        UIManager.instance.closeAllWindow();
    }

    // a challenge without free times left (VIP power 4): with bought times left it asks for their diamonds (VIP
    // template 4: 10 for the first), with none it refuses; neither sends the challenge
    [Fact]
    public void ArenaChallengeWithoutFreeTimes_AsksToPayOrRefuses()
    {
        _game.NewRoleGuideDone("斗士");
        _game.Click(BTNS + "btn5");
        _game.FramesUntil("[window] UI/pre_ui_daily_system(Clone)");
        _game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/box5");
        _game.FramesUntil("changeGrid(Clone)#3/pRank: 75");
        VipPower power = GameData.instance.myPlayer.vipData.getPowerByType(4);
        // No free times left. totalNum is zeroed later, so none are left to buy either.
        power.freeNum = 0;
        _game.Click(MAIN + "view/grid/changeGrid(Clone)#2/pkBtn");
        Assert.Contains("label  mes: 确定花费10钻石，继续挑战吗？", _game.FramesUntil("继续挑战吗"));
        // btn1 cancels, so the 10 diamonds are not spent.
        _game.Click(BOX + "btn1");
        power.totalNum = 0;
        _game.Click(MAIN + "view/grid/changeGrid(Clone)#2/pkBtn");
        Assert.Contains("label  mes: 今日挑战次数已经用完！", _game.FramesUntil("次数已经用完"));
        _game.Click(BOX + "btn0");
        // Neither path sent a challenge: no opponent is set and the state is still the city's.
        Assert.Null(GameData.instance.myPlayer.pkData1.challengPlayer);
        Assert.Equal(3, GameModeController.curState);
        UIManager.instance.closeAllWindow();
    }
}
