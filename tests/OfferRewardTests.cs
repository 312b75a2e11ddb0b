using Xunit;

// the offer tasks (OfferRewardUI, from the grow-up book): the list (630 -> 631) with each task's reward from the
// player's level and the day's finished count, accepting (632: taken, or refused with 633), refreshing for 50
// diamonds (634) and refused by the client without them
[Collection("Game")]
public class OfferRewardTests
{
    private const string WIN = "UI/pre_ui_offer_reward(Clone)/";
    private readonly StartedGame _game;

    public OfferRewardTests(StartedGame game)
    {
        _game = game;
    }

    private string Open(string role)
    {
        _game.NewRoleGuideDone(role);
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn32");
        _game.FramesUntil("[window] UI/pre_ui_grow_up_book");
        _game.Click("UI/pre_ui_grow_up_book(Clone)/tab/tab1");
        _game.Click("UI/pre_ui_grow_up_book(Clone)/rightPage/grid/012#2/goToBtn");
        // the server's list (5002 open; the window first shows the list it last had)
        return _game.FramesUntil("button " + WIN + "offerGrid/5002/acceptBtn");
    }

    [Fact]
    public void OfferTasksAcceptRefuseAndRefresh()
    {
        // The mode is saved and put back at the end so later tests find the gain boxes as before.
        int mode = GainItemManager.instance.mode;
        string s = Open("猎手");
        Assert.Contains("label  offerGrid/5001/desc: 悬赏：清理村口的丧尸", s);
        Assert.Contains("label  offerGrid/5003/rewards/goods1/awardsNumber: X15000", s);
        Assert.Contains("label  refreshPage/finishCount: 2", s);

        // refreshed for 50 of the 100 diamonds: 5002..5004; a second refresh: too few diamonds, nothing sent
        _game.Click(WIN + "refreshPage/refreshBtn");
        _game.FramesUntil("刷新需要消耗50钻石");
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        s = _game.FramesUntil("offerGrid/5004/desc");
        Assert.DoesNotContain("offerGrid/5001", s);
        // 100 diamonds − 50 for the refresh.
        Assert.Equal(50, GameData.instance.myPlayer.diamond);
        _game.Click(WIN + "refreshPage/refreshBtn");
        s = _game.FramesUntil("钻石不足");
        // No confirmation box appears: the second refresh is refused before asking.
        Assert.DoesNotContain("[window] UI/pre_ui_message_box", s);

        // 5003 (chapter 2) refused: still to accept; 5002 taken: the refresh page gives way to the fast finish button
        _game.Click(WIN + "offerGrid/5003/acceptBtn");
        // A refused accept leaves the task's accept button in place.
        Assert.Contains("button " + WIN + "offerGrid/5003/acceptBtn", _game.FramesUntil("请先通关副本"));
        _game.Click(WIN + "offerGrid/5002/acceptBtn");
        s = _game.FramesUntil("button " + WIN + "fastFinishBtn");
        Assert.Contains("button " + WIN + "offerGrid/5002/goOfferBtn", s);
        Assert.Contains("button " + WIN + "offerGrid/5001/acceptBtn", s);
        Assert.DoesNotContain("refreshPage/refreshBtn", s);
        Assert.Equal(1, GameData.instance.myPlayer.dailyTask.getDailyTask(5002).state);

        UIManager.instance.closeAllWindow();
        GainItemManager.instance.mode = mode;
        // Back to the login and its start button so the next test begins from the start screen.
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }

    // the reward: level / 10 x 1000 x 0.5 x the task's level x 10 up to 10 finished today, then x 50 / finished
    // (not x 10); below level 12 the window closes at once
    [Fact]
    public void TheRewardFallsAfterTenAndTheWindowNeedsLevel12()
    {
        int mode = GainItemManager.instance.mode;
        Open("猎手");
        // Twenty finished today, past the ten after which the reward falls.
        GameData.instance.myPlayer.offerTask.SetData(20, (int)DateUtil.ConvertDateTimeInt(GameData.instance.serverTime),
            new int[][] { new int[] { 5001, 0 }, new int[] { 5003, 0 } });
        // The event makes the open window redraw from the data just set, without the server.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("offerTaskInfo", null));
        string s = _game.Screen();
        // With level / 10 = 1 and a task level of 1: 1000 × 0.5 × 1 × 50 / 20 = 1250. 5003 gives
        // 3750, three times as much, as its 15000 at 2 finished (1000 × 0.5 × 3 × 10) implies.
        Assert.Contains("label  offerGrid/5001/rewards/goods1/awardsNumber: X1250", s);
        Assert.Contains("label  offerGrid/5003/rewards/goods1/awardsNumber: X3750", s);
        Assert.Contains("label  refreshPage/finishCount: 20", s);
        UIManager.instance.closeAllWindow();

        // One level under the 12 the window needs.
        GameData.instance.myPlayer.playerLevel = 11;
        UIManager.instance.loadWindow("pre_ui_offer_reward");
        s = _game.FramesUntil("12级解锁");
        Assert.Contains("mes: 12级解锁", s);
        Assert.DoesNotContain("[window] " + WIN.TrimEnd('/'), s);

        UIManager.instance.closeAllWindow();
        GainItemManager.instance.mode = mode;
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }
}
