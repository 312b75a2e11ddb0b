using Xunit;

// the daily check-in (DailyCheckUI, pre_ui_gift, opened by the main interface's gift button btn1) shows this month's
// days of DailyConfig (December 2026 from the server time) and the check-in state of the main city's gift info answer (602: 3 days, today not yet);
// checking in (603) marks today's day checked; the server answers the reward (606, in the goods tips alone: the gain
// boxes are off around the claim), the gold (121) and the new state (602)
[Collection("Game")]
public class DailyCheckTests
{
    private const string BTN = "UI/pre_ui_main/right/btnObjs2/btnTnObj/btn";
    private const string WIN = "UI/pre_ui_gift(Clone)/";
    private readonly StartedGame _game;

    public DailyCheckTests(StartedGame game)
    {
        _game = game;
    }

    // runs frames until the server's check-in state (602) is there (at most 20 s)
    private void WaitFor(int days, int today)
    {
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        // Both values must match the wanted state. The 20 s limit ends the wait even if 602 never
        // comes, so the assertions that follow report the failure instead of the loop hanging.
        while ((GameData.instance.myPlayer.dailyCheckDay != days || GameData.instance.myPlayer.todayCheckFlag != today)
            && watch.ElapsedMilliseconds < 20000)
        {
            _game.player.Frames(1);
        }
    }

    [Fact]
    public void CheckInMarksTodaysDayAndTheSameDayCannotBeCheckedTwice()
    {
        // a new role in the main city; its first guide done the user's way (open, then close the menu)
        _game.LogIn();
        _game.Type(StartedGame.ROLE + "roleName", "阿签");
        _game.Click(StartedGame.ROLE + "okBtn");
        _game.FramesUntil("点这里展开菜单");
        _game.Click(BTN + "11");
        _game.Click(BTN + "15");
        // The gift window reads the days from myPlayer, so it opens only after 602 has set 3 days
        // and today unchecked.
        WaitFor(3, 0);

        // 礼包: month 12, 3 days checked (001..003 marked), today is day 4
        _game.Click(BTN + "1");
        string s = _game.Screen();
        Assert.Contains("label  monthLabel: 12", s);
        Assert.Contains("label  daysLabel: 3", s);
        Assert.Contains("button " + WIN + "awardsPanel/goodsList/007", s);
        Assert.Contains("sprite awardsPanel/goodsList/003/isCheck: sign_checked", s);
        Assert.Contains("sprite awardsPanel/goodsList/004/isCurrent: sign_current", s);

        // today's day: its detail offers the check-in; the server's answer: today checked
        _game.CloseGainBoxes();
        _game.Click(WIN + "awardsPanel/goodsList/004");
        _game.Click(WIN + "detailBox/getBtn");
        WaitFor(4, 1);
        s = _game.Screen();
        Assert.Contains("label  daysLabel: 4", s);
        Assert.Contains("label  rightTop/gold: 1100", s);
        Assert.Contains("label  grid/good(Clone)/awardsName: 金币", s);
        Assert.DoesNotContain("[window] UI/pre_ui_com_gain_goods_box", s);
        Assert.Contains("sprite awardsPanel/goodsList/004/isCheck: sign_checked", s);
        // Once today is checked, day 004 loses its current marker.
        Assert.DoesNotContain("004/isCurrent", s);

        // a mistake: checking in twice on one day; the checked day's detail has no check-in button, only its day
        s = _game.Click(WIN + "awardsPanel/goodsList/004");
        s = _game.Screen();
        Assert.DoesNotContain(WIN + "detailBox/getBtn", s);
        Assert.Contains("label  detailBox/des/desCount: 4", s);
        // The game is shared by the "Game" collection, so windows left open would carry into the
        // next class.
        UIManager.instance.closeAllWindow();
    }
}
