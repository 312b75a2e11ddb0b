using Xunit;

// the top list (btn26, TopListUI): each tab asks the server for its list (1251 {type}) and shows the answer
// (1252): the power list (the first three with their medal, the fourth with its number), the honor list, and an empty
// one
[Collection("Game")]
public class TopListTests
{
    private const string WIN = "UI/pre_ui_top_list(Clone)/";
    private readonly StartedGame _game;

    public TopListTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void ThePowerHonorAndEmptyLists()
    {
        _game.ToMainCity("阿飞");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn26");
        // waits for the fourth row, so the first four are all drawn
        string s = _game.FramesUntil("view/grid/004/heroName");
        Assert.Contains("label  view/grid/001/heroName: 小明", s);
        Assert.Contains("label  view/grid/001/value: 5200", s);
        // ranks 1 to 3 show a medal sprite (rc_3 for the third); from 4 on, a number label and no
        // medal
        Assert.Contains("sprite view/grid/003/noIcon: rc_3", s);
        Assert.Contains("label  view/grid/004/noLabel: 4", s);
        Assert.DoesNotContain("view/grid/004/noIcon", s);
        // while rows are shown, the empty list note is not
        Assert.DoesNotContain("isNull", s);

        _game.Click(WIN + "tab/tab1");
        s = _game.FramesUntil("view/grid/001/heroName: 老王");
        Assert.Contains("label  view/grid/001/honorValue: 900", s);
        Assert.Contains("label  view/grid/002/honorValue: 650", s);
        Assert.DoesNotContain("view/grid/003", s);
        // the rank data keeps the type of the last tab asked for
        Assert.Equal(TopListUI.HONORTOPTYPE, GameData.instance.myPlayer.rankData.type);

        // the trial list (type 5): none yet
        _game.Click(WIN + "tab/tab3");
        s = _game.FramesUntil("isNull/desc: 暂无排名");
        Assert.DoesNotContain("view/grid/", s);
        // choosing tab3 turns tab1 off
        Assert.Contains("toggle " + WIN + "tab/tab1: off", s);

        UIManager.instance.closeAllWindow();
    }

    private static DynamicObj Row(int uid, int rank, string name)
    {
        // value is 100 - rank, so a better rank has the higher value: rank 1 gives 99, rank 2
        // gives 98
        return new DynamicObj("uid", uid, "roleid", 1, "value", 100 - rank, "rank", rank, "face", 1, "name", name,
            "lv", 10, "power", 1000);
    }

    // the ladder list (type 1) also makes the PvP ranking and finds the player's own place in it; another list
    // replaces the top list's rows only
    [Fact]
    public void RankRules_TheLadderListIsAlsoThePvPRanking()
    {
        _game.ToMainCity("阿飞");
        PlayerPvPTimeData pvp = GameData.instance.myPlayer.pvpTime;
        // the PvP rank and ranking are saved here and put back at the end, since the game is
        // shared by the tests
        int rank = pvp.rank;
        System.Collections.Generic.List<PlayerPvPTimeRankData> ranking = pvp.rankData;
        int me = GameData.instance.myPlayer.id;
        // the handler is called directly, with no server round trip
        RankProtoHandler.rankInfo(new DynamicObj("type", 1, "count",
            new DynamicObj[] { Row(20001, 1, "小明"), Row(me, 2, "阿飞") }));
        // 2: the rank of the row that carries the player's own id
        Assert.Equal(2, pvp.rank);
        Assert.Equal(2, pvp.rankData.Count);
        RankProtoHandler.rankInfo(new DynamicObj("type", 4, "count", new DynamicObj[] { Row(20002, 1, "老王") }));
        // a list of another type leaves the PvP rank as it was
        Assert.Equal(2, pvp.rank);
        Assert.Equal("老王", Assert.Single(GameData.instance.myPlayer.rankData.rankData).Name);
        pvp.rank = rank;
        pvp.rankData = ranking;
    }
}
