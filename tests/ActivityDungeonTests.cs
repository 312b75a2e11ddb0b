using Xunit;

// the activity dungeons from the daily system (btn5) and the main city (btn22): the prepare window
// (ActivityPrepareUI) shows each difficulty, its opening level and the times left (VIP counts of the login), refuses a
// difficulty above the role's level, and enters: the money dungeon (its coins counted, won on its boss, the server's
// 508 reward in the activity win window), the iron dungeon (a fight against the clock, its score sent, its reward and
// time in the activity win window)
[Collection("Game")]
public class ActivityDungeonTests
{
    private const string PREPARE = "UI/pre_ui_activity_prepare(Clone)/";
    private readonly StartedGame _game;

    public ActivityDungeonTests(StartedGame game)
    {
        _game = game;
    }

    /// <summary>
    /// A new role with its guide done, then the daily system's box of that name; returns the screen
    /// once the prepare window shows.
    /// </summary>
    private string openPrepare(string role, string box)
    {
        _game.NewRoleGuideDone(role);
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        // The boxes must be on screen before one is clicked.
        _game.FramesUntil("Page1/boxes/box7");
        _game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/" + box);
        return _game.FramesUntil("[window] " + PREPARE.TrimEnd('/'));
    }

    // the test plays the shots: every monster on the field is killed
    private void killEnemies()
    {
        // A copy is walked, so a change to mons during do_hurt cannot break the loop.
        foreach (MonAction m in DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID].mons.ToArray())
        {
            // Null or dead entries are skipped; 9999999 is taken as more than any monster's hp.
            if (m != null && m.hp > 0) m.do_hurt(9999999, false, null);
        }
    }

    [Fact]
    public void TheMoneyDungeonCountsItsCoinsAndIsWonOnItsBoss()
    {
        // level 12: 新手 opens at 10, 精英 at 20 (MoneyDungeonConfig)
        string s = openPrepare("猎手", "box2");
        Assert.Contains("label  title: 金币副本", s);
        Assert.Contains("label  pages/scroll/page0/Sprite/Label: 新手", s);
        Assert.Contains("label  openObj/lv: 10", s);
        _game.Click(PREPARE + "enterBtn");
        s = _game.FramesUntil("label  top/moneyCollectNum: 0");
        // Type 8 is the money dungeon.
        Assert.Equal(8, DungeonSceneMan.instance.curType);

        // the monsters come in turns, then the boss (5003): each killed adds its coins
        while (!_game.Screen().Contains("[window] UI/pre_ui_fight_activity_win(Clone)") && GameModeController.curState == 4)
        {
            killEnemies();
            _game.player.Frames(10);
        }
        s = _game.FramesUntil("label  gold/value: +1000");
        Assert.Contains("label  heros/hero0/addExp:  +30", _game.FramesUntil("addExp:  +30"));
        Assert.Contains("label  gold/value: +1000", s);
        // ended on its boss, not on a big monster (5004): 10 x 10, 2 x 50 and the boss's 500
        Assert.Contains("label  top/moneyCollectNum: 700", s);
        _game.Click("UI/pre_ui_fight_activity_win(Clone)/returnBtn");
        // The newline makes this match the main window's own line, not a longer name that begins
        // the same.
        Assert.Contains("label  rightTop/gold: 2000", _game.FramesUntil("[window] UI/pre_ui_main\n"));
        _game.CloseGainBoxes();
        Assert.Equal(3, GameModeController.curState);

        // a mistake: 精英 is above the role's level
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        _game.FramesUntil("Page1/boxes/box7");
        _game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/box2");
        // Three entries a day, one used by the run above.
        Assert.Contains("label  leftCount: 2/3", _game.Screen());
        _game.Click(PREPARE + "pages/scroll/next");
        Assert.Contains("label  openObj/lv: 20", _game.Screen());
        // 精英 opens at 20 and the role is 12, so entering is refused.
        _game.Click(PREPARE + "enterBtn");
        Assert.Contains("等级达到20级开放", _game.FramesUntil("等级达到20级开放"));
        // All windows are closed so the shared game is left in the main city.
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void TheIronDungeonFromTheCityIsFoughtAgainstTheClock()
    {
        _game.NewRoleGuideDone("勇者");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn22");
        string s = _game.FramesUntil("[window] " + PREPARE.TrimEnd('/'));
        Assert.Contains("label  title: 钢铁副本", s);
        // 3/3 before entering; after one run it reads 2/3 below.
        Assert.Contains("label  leftCount: 3/3", s);
        Assert.Contains("label  openObj/lv: 15", s);
        _game.Click(PREPARE + "enterBtn");
        s = _game.FramesUntil("label  top/fightName: 钢铁副本");
        Assert.True(DungeonSceneMan.instance.dungeonControl.isInIronMode);
        // its waves beaten within its 60 seconds: the score (the damage done) is sent (508), the activity win window
        // shows the time and the server's reward (5 of goods 30001)
        s = _game.FramesUntil("[window] UI/pre_ui_fight_activity_win(Clone)");
        // Only the minutes are checked: 00 fits a win within the 60 seconds.
        Assert.Contains("label  time/value: 00:", s);
        Assert.Contains("label  goodGrids/goods0/itemNum: 5", _game.FramesUntil("goods0/itemNum: 5"));
        // The score sent is the damage done, so a won run has a positive one.
        Assert.True(DungeonSceneMan.instance.dungeonControl.ironDungeonController.getScore() > 0);
        _game.Click("UI/pre_ui_fight_activity_win(Clone)/returnBtn");
        _game.FramesUntil("[window] UI/pre_ui_main\n");
        _game.CloseGainBoxes();
        Assert.Equal(3, GameModeController.curState);
        Assert.Equal(15, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn22");
        // One entry used: 3/3 drops to 2/3.
        Assert.Contains("label  leftCount: 2/3", _game.FramesUntil("[window] " + PREPARE.TrimEnd('/')));
        UIManager.instance.closeAllWindow();
        // the prepare window again, now the money dungeon's: its own reward icon, none of the iron one's labels
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        _game.FramesUntil("Page1/boxes/box7");
        _game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/box2");
        s = _game.FramesUntil("label  title: 金币副本");
        Assert.Contains("label  gic0/itemName: 金币", s);
        Assert.DoesNotContain("gic0/itemDes", s);
        UIManager.instance.closeAllWindow();
    }
}
