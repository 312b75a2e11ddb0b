using Xunit;

// the temple: from the daily system (btn5, box4) its prepare window (ActivityPrepareUI, type 10) enters a floor
// (705: the floor's opponent 小明 (706), his role info, the fight); won, 708 -> 709 its reward in the activity win window,
// then its prepare window again; the temple window (TempleUI) from the grow-up book
[Collection("Game")]
public class TempleTests
{
    private const string PREPARE = "UI/pre_ui_activity_prepare(Clone)/";
    private readonly StartedGame _game;

    public TempleTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void ATempleFloorIsEnteredFromItsPrepareWindowAndWon()
    {
        // level 20: 初级 opens at 15, 高级 at 25 (TempleConfig); 3 times left of 3
        _game.NewRoleGuideDone("队长");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        // waits for box7, the last box, so that box4 is on the screen before it is clicked
        _game.FramesUntil("Page1/boxes/box7");
        _game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/box4");
        string s = _game.FramesUntil("[window] " + PREPARE.TrimEnd('/'));
        Assert.Contains("label  title: 神庙", s);
        Assert.Contains("label  leftCount: 3/3", s);
        Assert.Contains("label  pages/scroll/page1/Sprite/Label: 高级", s);
        // the open level shown is the first page's (初级, 15) although 高级's page is listed too
        Assert.Contains("label  openObj/lv: 15", s);
        _game.Click(PREPARE + "enterBtn");
        // the first wave label shows the floor was entered
        s = _game.FramesUntil("label  rightTop/templeTimeObj/templeWave: 1");
        Assert.Contains("label  top/tipObj/tip3/mes: 精英突袭", s);
        // entering closes the prepare window
        Assert.DoesNotContain(PREPARE, s);
        // the floor's opponent is 小明 (23: his role, 25: his heroes 101 and 102) with the floor's monsters
        Assert.Equal("小明", GameData.instance.myPlayer.templeData.lvRoles[0].rName);
        Assert.Equal(3, DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID].heros.Count);

        // the fight runs: his role and heroes close in as in the arena (AIConfig), the role's shots win it
        s = _game.FramesUntil("[window] UI/pre_ui_fight_activity_win(Clone)");
        Assert.DoesNotContain("pre_ui_fight_fail", s);
        Assert.Contains("label  gold/value: +200", s);
        Assert.Contains("label  goodGrids/goods0/itemNum: 2", s);
        // the win gives a single good
        Assert.DoesNotContain("goodGrids/goods1/itemNum", s);
        // back in the city, the temple's prepare window again; a mistake: 高级 is above the role's level
        _game.Click("UI/pre_ui_fight_activity_win(Clone)/returnBtn");
        // waits for the prepare window's title, which opens again after the return
        s = _game.FramesUntil("label  title: 神庙");
        Assert.Contains("[window] UI/pre_ui_main", s);
        Assert.Equal(3, GameModeController.curState);
        // the reward is the player's: the lilian (70), the bag (12 of 30001), the gold (1200; it comes last)
        Assert.Contains("label  rightTop/gold: 1200", _game.FramesUntil("label  rightTop/gold: 1200"));
        _game.CloseGainBoxes();
        Assert.Equal(70, GameData.instance.myPlayer.lilian);
        // 12 once the win window's 2 have reached the bag
        Assert.Equal(12, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));
        // the next page shows 高级, opening at 25
        _game.Click(PREPARE + "pages/scroll/next");
        Assert.Contains("label  openObj/lv: 25", _game.Screen());
        _game.Click(PREPARE + "enterBtn");
        // the role is level 20, so 高级 is refused by a tip
        Assert.Contains("等级达到25级开放", _game.FramesUntil("等级达到25级开放"));
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void TheTempleWindowOpensFromTheGrowUpBook()
    {
        // the grow-up book's way 6 (GoodsGainWayConfig: pre_ui_temple); the login's 701 -> 702: no resets left
        const string TEMPLE = "UI/pre_ui_temple(Clone)/";
        _game.NewRoleGuideDone("勇者");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn32");
        _game.FramesUntil("rightPage/grid/001#2/gName");
        _game.Click("UI/pre_ui_grow_up_book(Clone)/tab/tab1");
        _game.Click("UI/pre_ui_grow_up_book(Clone)/rightPage/grid/015/goToBtn");
        // retainTime 0: no resets left, so the window shows no start button
        string s = _game.FramesUntil("label  retainTime: 0");
        Assert.Contains("[window] " + TEMPLE.TrimEnd('/'), s);
        Assert.DoesNotContain(TEMPLE + "startBtn", s);
        // the go button closes the grow-up book
        Assert.DoesNotContain("[window] UI/pre_ui_grow_up_book", s);

        // a floor's reward box is taken once (708: the reward, 709, in the goods tips); the rules; the exchange window
        _game.Click(TEMPLE + "view/lvBtn1/reward");
        // X2 is the count of the box's third good in the tips window
        Assert.Contains("grid/good(Clone)#3/awardsNumber: X2", _game.FramesUntil("[window] UI/pre_ui_goods_tips(Clone)"));
        // the box's gold reaches the role: 1200
        Assert.Contains("label  rightTop/gold: 1200", _game.FramesUntil("label  rightTop/gold: 1200"));
        _game.Click("UI/pre_ui_goods_tips(Clone)/closeBtn");
        _game.Click(TEMPLE + "ruleBtn");
        s = _game.Screen();
        // once taken, the box shows another sprite, so it cannot be taken again
        Assert.Contains("sprite view/lvBtn1/reward: icon_baoxiag03", s);
        Assert.Contains("button " + TEMPLE + "ruleObj/ruleClose", s);
        _game.Click(TEMPLE + "ruleObj/ruleClose");
        _game.Click(TEMPLE + "exchangeBtn");
        s = _game.FramesUntil("[window] UI/pre_ui_temple_exchange(Clone)");
        // opening the exchange window leaves the rules panel closed
        Assert.DoesNotContain("ruleObj/ruleClose", s);
        UIManager.instance.closeAllWindow();
    }

}
