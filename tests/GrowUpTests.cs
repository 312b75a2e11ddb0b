using Xunit;

// the grow-up book (btn32, GrowUpUI): its two pages of GrowUpBookConfig rows, each with its way in
// (GoodsGainWayConfig): one locked below its level, the weapon strengthen page's, the offer tasks' opens their window
[Collection("Game")]
public class GrowUpTests
{
    private const string WIN = "UI/pre_ui_grow_up_book(Clone)/";
    private readonly StartedGame _game;

    public GrowUpTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheGrowUpBookPagesAndTheirWaysIn()
    {
        // GainItemManager is shared, so its mode is saved here and restored at the end.
        int mode = GainItemManager.instance.mode;
        _game.NewRoleGuideDone("猎手");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn32");
        // Waits for the second row, so both first-page rows are drawn.
        string s = _game.FramesUntil("rightPage/grid/001#2/gName");
        Assert.Contains("label  rightPage/grid/001#1/gName: 强化武器", s);
        Assert.Contains("label  rightPage/grid/001#2/gName: 升级英雄", s);
        // The offer-task row is only on the second page.
        Assert.DoesNotContain("完成悬赏任务", s);

        // 强化武器: the weapon window's strengthen page
        _game.Click(WIN + "rightPage/grid/001#1/goToBtn");
        s = _game.FramesUntil("[window] UI/pre_ui_weapon_detail");
        Assert.Contains("toggle UI/pre_ui_weapon_detail(Clone)/tabs/tab1: on", s);
        UIManager.instance.closeWindow("pre_ui_weapon_detail");
        // The book is opened again for the second page.
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn32");

        // the second page: the arena's way, the team dungeon's locked below level 18, the offer tasks' way opens them
        _game.Click(WIN + "tab/tab1");
        s = _game.FramesUntil("rightPage/grid/012#2/gName");
        Assert.Contains("toggle " + WIN + "tab/tab0: off", s);
        Assert.Contains("label  rightPage/grid/012#1/gName: 挑战竞技场", s);
        Assert.Contains("label  rightPage/grid/018/lockDesc: 18级解锁", s);
        // A locked row shows its unlock level and has no goTo button.
        Assert.DoesNotContain("grid/018/goToBtn", s);
        Assert.Contains("label  rightPage/grid/012#2/gName: 完成悬赏任务", s);
        _game.Click(WIN + "rightPage/grid/012#2/goToBtn");
        s = _game.FramesUntil("offerGrid/5003/desc");
        Assert.Contains("[window] UI/pre_ui_offer_reward(Clone)", s);
        // The offer window's way in also closes the book.
        Assert.DoesNotContain("[window] " + WIN.TrimEnd('/'), s);

        UIManager.instance.closeAllWindow();
        GainItemManager.instance.mode = mode;
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }
}
