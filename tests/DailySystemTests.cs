using Xunit;

// the daily system (btn5, DailySystemUI): the activity entries locked below their level (GoodsGainWayConfig, the
// dungeon configs) and an open one's way in (the team dungeon: the team hall on the server's 1104); its vitality page
// (tab1: the tasks of the server's 622 answer to 621), whose task's go button leads to its window (the dungeon map)
[Collection("Game")]
public class DailySystemTests
{
    private const string WIN = "UI/pre_ui_daily_system(Clone)/";
    private readonly StartedGame _game;

    public DailySystemTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheActivityListAndItsWaysIn()
    {
        _game.NewRoleGuideDone("教官");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        // The window line has no trailing slash, so it is matched with the slash trimmed.
        string s = _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        // level 10: the arena (12), temple (15), guard dungeon (22), PvP (20) locked; the team and money dungeons (10) open
        Assert.Contains("label  Page1/boxes/box5/lock/lv: 12级开放", s);
        Assert.Contains("label  Page1/boxes/box4/lock/lv: 15级开放", s);
        Assert.Contains("label  Page1/boxes/box6/lock/lv: 22级开放", s);
        // At level 10 the open entries have no lock child at all.
        Assert.DoesNotContain("box0/lock", s);
        Assert.DoesNotContain("box2/lock", s);

        // a mistake: a locked entry clicked opens nothing
        _game.Click(WIN + "Page1/boxes/box4");
        // Ten frames give a window time to appear, so its absence shows the locked click opened
        // nothing.
        _game.player.Frames(10);
        Assert.DoesNotContain("[window] UI/pre_ui_temple", _game.Screen());
        _game.Click(WIN + "Page1/boxes/box0");
        s = _game.FramesUntil("[window] UI/pre_ui_team_hall");
        Assert.Contains("[window] UI/pre_ui_team_hall(Clone)", s);
        UIManager.instance.closeWindow("pre_ui_team_hall");

        _game.Click(WIN + "top/tab1");
        // Waiting for row 2 means both rows from 622 are in place before the asserts.
        s = _game.FramesUntil("Page2/view/grid/2/des");
        Assert.Contains("label  Page2/view/grid/1/des: 通关剧情副本3次", s);
        Assert.Contains("label  Page2/view/grid/2/progressNum: 0/1", s);
        Assert.Contains("label  Page2/activeValue: 0", s);
        Assert.DoesNotContain("Page1/boxes", s);
        _game.Click(WIN + "Page2/view/grid/1/goBtn");
        s = _game.FramesUntil("[window] UI/pre_ui_dungeon_map");
        Assert.DoesNotContain("[window] " + WIN.TrimEnd('/'), s);

        UIManager.instance.closeAllWindow();
        // Back to the login start button, so the next class in the collection starts from the same
        // place.
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }

    // the task data the daily windows rest on: a task is finished by its progress against its target (not by the
    // server's state), taken (state 3) it is no longer shown; the energy task is finished only in its hours (201:
    // 12 to 14); a task without a config row is not kept
    [Fact]
    public void DailyTaskRules_FinishedByProgressTakenOnesHiddenEnergyByTheHour()
    {
        PlayerDailyTask tasks = new PlayerDailyTask();
        PlayerDailyTaskData task = tasks.setPlayerDailyTask(101, 2, 2);
        Assert.False(task.isFinish);
        // An existing id is updated in place, not added twice. Progress 3 finishes it with state
        // 1, while progress 2 with state 2 did not.
        Assert.Same(task, tasks.setPlayerDailyTask(101, 3, 1));
        Assert.True(task.isFinish);
        Assert.True(task.shouldShow);
        tasks.setPlayerDailyTask(101, 3, 3);
        Assert.True(task.isGotReward);
        Assert.False(task.shouldShow);

        int hour = GameData.instance.serverTime.Hour;
        // The expected value follows the same hour rule, so this holds at whatever hour it runs.
        Assert.Equal(hour >= 12 && hour < 14, tasks.setPlayerDailyTask(201, 0, 1).isFinish);
        Assert.Null(tasks.setPlayerDailyTask(9999, 0, 1));
        // Two tasks: 101 and 201. 9999 had no config row and was not kept.
        Assert.Equal(2, tasks.getAllTask().Count);
    }
}
