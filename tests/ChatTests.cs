using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

// chat: the main interface's chat box opens the chat; its channels world, union, private and team send to the
// server (641, 642, 643, 653) and show its answers (645, 647, 649, 654); the channels' refusals
[Collection("Game")]
public class ChatTests
{
    private const string CHAT = "UI/pre_ui_chat(Clone)/";
    private const string INFO = CHAT + "springPanel/chatInfo/";
    /// <summary>
    /// every chat line's label is named so; the text after it carries the colour tags
    /// </summary>
    private const string TEXT = "chatContent: ";
    private readonly StartedGame _game;

    public ChatTests(StartedGame game)
    {
        _game = game;
    }

    /// <summary>
    /// types into the given input of the chat page, sends, and returns the screen once the awaited
    /// text shows
    /// </summary>
    private string Send(string input, string text, string until)
    {
        _game.Type(INFO + input, text);
        _game.Click(INFO + "sendBtn");
        return _game.FramesUntil(until);
    }

    [Fact]
    public void ChatOnTheWorldUnionPrivateAndTeamChannels()
    {
        // 阿紫 is in union 1; the world has 小明's question from before (644), once
        _game.NewRoleGuideDone("阿紫");
        _game.Click("UI/pre_ui_main/leftBottom/chat/showChat/showBtn");
        _game.FramesUntil(TEXT + "[B3EE3A][世界] [-][87CEFA]小明：[-][ffffff]有人组队打副本吗");
        // a few frames more, so the list has settled before the row is read
        _game.player.Frames(5);
        string s = _game.Screen();
        // a row is named by its index and the sender's id, 20001 for 小明
        Assert.Contains("chatsTable/0000_20001/" + TEXT + "[B3EE3A][世界] [-][87CEFA]小明：[-][ffffff]有人组队打副本吗", s);

        // an empty message is not sent; a message comes back from the server in the chat and in the main chat box
        Assert.Contains("mes: 请输入内容！", Send("worldBtnPage/worldSendInput", "", "请输入内容！"));
        s = Send("worldBtnPage/worldSendInput", "大家好", "阿紫：[-][ffffff]大家好");
        Assert.Contains(TEXT + "[B3EE3A][世界] [-][87CEFA]阿紫：[-][ffffff]大家好", s);
        // the same line in the main interface's chat box
        Assert.Contains("_10001/heroName: [B3EE3A][世界] [-][87CEFA]阿紫：[-][ffffff]大家好", s);

        // 小明's line: his card, then a private word to him
        _game.Click(CHAT + "springPanel/chatPanel/" + Regex.Match(s, @"chatsTable/\d+_20001[^/\n]*/Click").Value);
        Assert.Contains("label  springPanel/chatInfo/secretTipPage/heroName: 小明", _game.Screen());
        _game.Click(INFO + "secretTipPage/addSecretBtn");
        s = Send("secretBtnPage/secretSendInput", "在吗", "说：[-][ffffff]在吗");
        // sending a private word switches to its tab
        Assert.Contains("toggle " + INFO + "top/tab2: on", s);
        Assert.Contains(TEXT + "[7B68EE][私聊] [-][87CEFA][ffffff]对[-]小明[ffffff]说：[-][ffffff]在吗", s);

        // the union, the team (its own page: the union's line is not there)
        _game.Click(INFO + "top/tab1");
        s = Send("unionBtnPage/unionSendInput", "会长好", "阿紫：[-][ffffff]会长好");
        Assert.Contains(TEXT + "[AB82FF][公会] [-][87CEFA]阿紫：[-][ffffff]会长好", s);
        _game.Click(INFO + "top/tab3");
        // the team page reuses the world input, emptied once sent
        s = Send("worldBtnPage/worldSendInput", "出发", "阿紫：[-][ffffff]出发");
        Assert.Contains(TEXT + "[87CEFA]阿紫：[-][ffffff]出发", s);
        Assert.DoesNotContain("worldSendInput: 出发", s);
        Assert.DoesNotContain(TEXT + "[AB82FF][公会]", s);
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void TheUnionNeedsAUnionAndAPrivateWordAnotherPlayerOnline()
    {
        // 阿飞 is in no union and has chosen no one to talk to
        _game.NewRoleGuideDone("阿飞");
        // secretUser is static and may still hold a player chosen in an earlier test
        ChatUI.secretUser = null;
        _game.Click("UI/pre_ui_main/leftBottom/chat/showChat/showBtn");
        _game.FramesUntil("[window] " + CHAT.TrimEnd('/'));
        _game.Click(INFO + "top/tab1");
        Assert.Contains("mes: 没有加入公会哦！", Send("unionBtnPage/unionSendInput", "你好", "没有加入公会哦！"));
        _game.Click(INFO + "top/tab2");
        Assert.Contains("mes: 请选择私聊的玩家！", Send("secretBtnPage/secretSendInput", "在吗", "请选择私聊的玩家！"));
        _game.Click(CHAT + "closeBtn");

        // from the friends (menu button 24): 小红 is offline (650)
        const string FRIEND = "UI/pre_ui_friend_ui(Clone)/";
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn24");
        _game.FramesUntil("fName: 小红");
        // the second row is 小红's; its delBtn brings up friendOperate with the private word button
        _game.Click(FRIEND + "view/grid/friendPre(Clone)#2/delBtn");
        _game.Click(FRIEND + "friendOperate/secretBtn");
        string s = _game.FramesUntil("secretPeopleName: 对小红说:");
        Assert.Contains("toggle " + INFO + "top/tab2: on", s);
        Assert.Contains("mes: 对方不在线！", Send("secretBtnPage/secretSendInput", "在吗", "对方不在线！"));
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void ARecordShowsItsChannelAndARepeatWithinTheSameSecondIsSkipped()
    {
        // channel 0 is the world, 10 a team invitation, 9 the system
        Assert.Equal("[B3EE3A][世界] [-][87CEFA]小明：[-][ffffff]你好", ChatRecord.chatFormat(0, "小明", 0, 0, "你好"));
        Assert.Equal("[faea3c][组队邀请] [-][87CEFA]小明：[-][ffffff]来", ChatRecord.chatFormat(10, "小明", 0, 0, "来"));
        // the system speaks without a name
        Assert.Equal("[CD0000][系统] [-][ffffff]维护[-]", ChatRecord.chatFormat(9, "小明", 0, 0, "维护"));

        List<PlayerChatData> list = new List<PlayerChatData> { new PlayerChatData(0, 20001, 2, "小明", 5, 100, "你好") };
        // a repeat needs the same sender, text, time 100 and last argument; any one differing is
        // no repeat
        Assert.True(ChatUI.checkContains(list, 20001, "你好", 100, 0));
        Assert.False(ChatUI.checkContains(list, 20001, "你好", 101, 0));
        Assert.False(ChatUI.checkContains(list, 20001, "你好", 100, 1));

        // a channel keeps its last 20 lines
        for (int i = 0; i < 22; i++)
        {
            list.Add(new PlayerChatData(0, 20001, 2, "小明", 5, 200 + i, "第" + i));
        }
        // 1 + 22 = 23 lines: the oldest 3 (你好, 第0, 第1) go, so 第2 comes first
        ChatUI.optionListMethod(list, false);
        Assert.Equal(20, list.Count);
        Assert.Equal("第2", list[0].Content);
    }
}
