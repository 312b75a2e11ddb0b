using Xunit;

// the dungeon map shows the chapters and the player's stars from the server's answers, pages between chapters
// and claims a chapter's star reward
[Collection("Game")]
public class DungeonMapTests
{
    private const string MAP = "UI/pre_ui_dungeon_map(Clone)/";
    private const string BOX = MAP + "rewardPanel/detail/box";
    private readonly StartedGame _game;

    public DungeonMapTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheMapShowsTheChapterStarsAndItsRewardIsClaimed()
    {
        // a new account: a dungeon won earlier in the same login is recorded (502)
        _game.NewRoleGuideDone("阿豹");
        // the reward windows that turn the gain boxes off (npc_dialog_ui, DailyTaskIcon: mode 3) turn them on again when closed
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
        // the hang-up button walks the hero to the dungeon gate; the map opens on the server's answers (524, 525):
        // chapter 1 with 1001 and 1002 passed at 3 stars each, 1003 the next, chapter 2 still locked
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn4");
        string screen = _game.FramesUntil("label  title: 第一章 萤火燎原");
        Assert.Contains("label  pages/page0/m1001/name: 废弃小镇", screen);
        // The newline pins the sprite to exactly "star", not a longer name.
        Assert.Contains("sprite pages/page0/m1002/star/star2: star\n", screen);
        // 1003 is not passed, so it has no star children.
        Assert.DoesNotContain("pages/page0/m1003/star/", screen);
        Assert.Contains("sprite pages/page1/m1004/point: dungeon_boss_grey", screen);
        // 6 is two passed dungeons at 3 stars each, out of the 18 shown.
        Assert.Contains("label  rewardPanel/detail/progress: [ffff00]6[ffffff]/18", screen);

        // mistakes: the next chapter before this one is cleared, the 12 stars box with 6 stars (it shows its rewards)
        _game.Click(MAP + "pages/nextBtn");
        screen = _game.FramesUntil("mes: 通关第1章副本后解锁");
        Assert.Contains("mes: 通关第1章副本后解锁", screen);
        // The refused paging leaves the chapter 1 title.
        Assert.Contains("label  title: 第一章", screen);
        _game.Click(BOX + "2");
        screen = _game.FramesUntil("label  grid/good(Clone)/awardsName: 经验药水");
        Assert.Contains("label  grid/good(Clone)/awardsName: 经验药水", screen);
        // Box 2 keeps its unclaimed sprite.
        Assert.Contains("sprite rewardPanel/detail/box2: box_02\n", screen);

        // the 6 stars box: the server gives 500 gold and marks the reward got
        _game.Click(BOX + "1");
        screen = _game.FramesUntil("label  itemMesIcon/itemNum: X500");
        Assert.Contains("label  itemMesIcon/itemNum: X500", screen);
        Assert.Contains("label  rightTop/gold: 1500", screen);
        Assert.Contains("sprite rewardPanel/detail/box1: box_01_01", screen);
        // The gain box is closed first, so the check below sees none left.
        _game.Click("UI/pre_ui_com_gain_goods_box(Clone)/okBtn");
        UIManager.instance.closeAllWindow();
        Assert.DoesNotContain("gain_goods_box", _game.Screen());
    }
}
