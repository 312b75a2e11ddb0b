using System;
using UnityEngine;
using Xunit;

// friends: the main interface's friends button (13, and 24 too) opens the list from the server (681), finds
// players by name (692) and asks one to be a friend (683), removes a friend after asking (696); the refusals
[Collection("Game")]
public class FriendTests
{
    private const string BTNS = "UI/pre_ui_main/right/btnObjs2/btnTnObj/";
    private const string FRIEND = "UI/pre_ui_friend_ui(Clone)/";
    private const string GRID = FRIEND + "view/grid/";
    private readonly StartedGame _game;

    public FriendTests(StartedGame game)
    {
        _game = game;
    }

    /// <summary>
    /// Types the name into the search field, presses search and runs frames until the given text
    /// shows; returns that screen. It does not switch tabs, so each caller first opens the add tab.
    /// </summary>
    private string Find(string name, string until)
    {
        _game.Type(FRIEND + "searchObj/searchInput", name);
        _game.Click(FRIEND + "searchObj/searchBtn");
        return _game.FramesUntil(until);
    }

    [Fact]
    public void TheFriendsListFindingAndAddingAPlayerAndRemovingAFriend()
    {
        _game.ToMainCity("阿飞");
        _game.Click(BTNS + "btn13");
        // Waits on the second row's name so that the whole list has arrived before the rows and
        // the count are checked; "#1" and "#2" are how the screen text tells the cloned rows
        // apart.
        string s = _game.FramesUntil("fName: 小红");
        Assert.Contains("label  view/grid/friendPre(Clone)#1/fName: 小明", s);
        Assert.Contains("label  view/grid/friendPre(Clone)#1/fLogin: 在线", s);
        Assert.Contains("label  view/grid/friendPre(Clone)#2/fLv: 8", s);
        Assert.Contains("label  friendCount/friendNum: 2", s);

        // "小" finds 小刚 and 小丽; 小刚 is asked, his line goes
        _game.Click(FRIEND + "tab/tab2");
        s = Find("小", "fName: 小丽");
        Assert.Contains("label  view/grid/friendAddPre(Clone)#1/fName: 小刚", s);
        Assert.Contains("button " + GRID + "friendAddPre(Clone)#2/addBtn", s);
        _game.Click(GRID + "friendAddPre(Clone)#1/addBtn");
        s = _game.FramesUntil("mes: 请求发送成功！");
        Assert.Contains("mes: 请求发送成功！", s);
        // The screen that shows the success message no longer has the asked player's row in the
        // search results.
        Assert.DoesNotContain("fName: 小刚", s);

        // 小明 removed after the question
        _game.Click(FRIEND + "tab/tab0");
        _game.FramesUntil("friendPre(Clone)#2/fName: 小红");
        // The row's remove button opens the operate panel, whose remove button asks for
        // confirmation; btn0 of the message box confirms it here, and btn1 cancels it in the next
        // test.
        _game.Click(GRID + "friendPre(Clone)#1/delBtn");
        _game.Click(FRIEND + "friendOperate/delFriendBtn");
        Assert.Contains("mes: 确定要解除好友吗？", _game.FramesUntil("确定要解除好友吗？"));
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        s = _game.FramesUntil("friendNum: 1");
        // With one row left, its path has no "#n" suffix.
        Assert.Contains("label  view/grid/friendPre(Clone)/fName: 小红", s);
        Assert.DoesNotContain("fName: 小明", s);
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void AnUnknownNameAFriendAlreadyAndACancelledRemovalChangeNothing()
    {
        _game.ToMainCity("阿飞");
        _game.Click(BTNS + "btn24");
        _game.FramesUntil("fName: 小红");
        _game.Click(FRIEND + "tab/tab2");
        Assert.Contains("mes: 没有找到匹配的玩家！", Find("无名", "没有找到匹配的玩家！"));
        // A search that finds no one leaves no result rows on the screen.
        Assert.DoesNotContain("friendAddPre", _game.Screen());
        Find("小明", "fName: 小明");
        // The single result row has no "#n" suffix.
        _game.Click(GRID + "friendAddPre(Clone)/addBtn");
        Assert.Contains("mes: 对方已经是您的好友！", _game.FramesUntil("对方已经是您的好友！"));
        Assert.Contains("fName: 小明", _game.Screen());

        _game.Click(FRIEND + "tab/tab0");
        _game.FramesUntil("friendPre(Clone)#2/fName: 小红");
        _game.Click(GRID + "friendPre(Clone)#2/delBtn");
        _game.Click(FRIEND + "friendOperate/delFriendBtn");
        _game.FramesUntil("确定要解除好友吗？");
        _game.Click("UI/pre_ui_message_box(Clone)/btn1");
        string s = _game.Screen();
        Assert.Contains("label  friendCount/friendNum: 2", s);
        Assert.Contains("label  view/grid/friendPre(Clone)#2/fName: 小红", s);
        // Cancelling leaves the count at 2 and closes the operate panel.
        Assert.DoesNotContain("friendOperate/delFriendBtn", s);
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void ALastLoginShowsHowLongAgoAndTheFriendLimitGrowsWithTheLevel()
    {
        // Needs only a bare transform, and it takes "now" as an argument, so the results do not
        // depend on the clock.
        FriendIcon icon = new FriendIcon(new GameObject("friendPre").transform);
        DateTime now = new DateTime(2026, 12, 10, 20, 0, 0);
        // a started minute counts whole
        Assert.Equal("1分前", icon.calTimeDiffStr(now.AddSeconds(-59), now));
        Assert.Equal("2分前", icon.calTimeDiffStr(now.AddSeconds(-61), now));
        Assert.Equal("1小时前", icon.calTimeDiffStr(now.AddHours(-1), now));
        Assert.Equal("3天前", icon.calTimeDiffStr(now.AddDays(-3), now));
        Assert.Equal("2个月前", icon.calTimeDiffStr(now.AddDays(-61), now));
        Assert.Equal("1年前", icon.calTimeDiffStr(now.AddDays(-400), now));
        // A login time after "now" gives an empty string.
        Assert.Equal(string.Empty, icon.calTimeDiffStr(now.AddSeconds(1), now));

        PlayerData me = GameData.instance.myPlayer;
        // The level is saved and restored at the end because the player data belongs to the game
        // that every test in the collection shares.
        int lv = me.playerLevel;
        me.playerLevel = 9;
        Assert.Equal(15, me.friendMan.maxFriendNum);
        me.playerLevel = 10;
        Assert.Equal(20, me.friendMan.maxFriendNum);
        me.playerLevel = 30;
        Assert.Equal(25, me.friendMan.maxFriendNum);
        me.playerLevel = 50;
        Assert.Equal(30, me.friendMan.maxFriendNum);
        me.playerLevel = lv;
    }
}
