using Xunit;

// team hall and rooms: the daily system's team dungeon box opens the hall on the server's room list (1103/1104); a
// room with a password is joined (TeamPsd, 1105: 1106 and its members 1107) and the player gets ready (1112/1113); a
// created room (CreateTeamUI, 1101/1102) has its captain alone, who cannot start yet
[Collection("Game")]
public class TeamTests
{
    private const string HALL = "UI/pre_ui_team_hall(Clone)/";
    private const string PSD = "UI/pre_ui_team_psd(Clone)/";
    /// <summary>
    /// the team detail window is the room itself; pre_ui_team_room is the list of rooms
    /// </summary>
    private const string ROOM = "UI/pre_ui_team_detail(Clone)/";
    private const string CREATE = "UI/pre_ui_create_team(Clone)/";
    private readonly StartedGame _game;

    public TeamTests(StartedGame game)
    {
        _game = game;
    }

    // a role of level 20 (the team dungeons open at 10) in the team hall's team dungeon tab
    private string ToHall()
    {
        _game.NewRoleGuideDone("队长");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        _game.FramesUntil("[window] UI/pre_ui_daily_system(Clone)");
        _game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/box0");
        // returns once item1 is listed, so both rooms of the tab are on the screen
        return _game.FramesUntil("teamList/item1/teamName");
    }

    // leave the room (1108: 1110 closes it), then close the windows
    private void Leave()
    {
        _game.Click(ROOM + "quitBtn");
        // quitting waits for the server's answer: up to 2000 frames, one at a time, until the room
        // window is gone; the assert below tells a timeout from a close
        for (int i = 0; i < 2000 && _game.Screen().Contains("[window] " + ROOM.TrimEnd('/')); i++)
        {
            _game.player.Frames(1);
        }
        Assert.DoesNotContain("[window] " + ROOM.TrimEnd('/'), _game.Screen());
        // the hall and any other window go too, so the next test finds no open window
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void TheHallListsTheRoomsAndOneIsJoinedWithItsPasswordAndReadied()
    {
        // the team dungeon rooms of the list; 阿花's defend room is in the other tab
        string s = ToHall();
        Assert.Contains("teamList/item0/teamName: 小明的队伍", s);
        // the [00ff00] colour marks a room that is not full; a full one shows [ff0000]
        // (JoinsThatAreRefused)
        Assert.Contains("teamList/item0/num: [00ff00]2[ffffff]/4", s);
        // the hall writes the dungeon with "." while the room writes it with ":" (dungeonName
        // below)
        Assert.Contains("teamList/item1/dunName: 组队副本.普通", s);
        // only the team dungeon tab (main0) is listed at first; the defend rooms come with main1
        Assert.DoesNotContain("阿花的队伍", s);

        // 老王's room asks its password: a wrong one is refused
        _game.Click(HALL + "teamList/item1");
        _game.Click(HALL + "enterBtn");
        _game.FramesUntil("[window] " + PSD.TrimEnd('/'));
        _game.Type(PSD + "psdInput", "123");
        _game.Click(PSD + "okBtn");
        Assert.Contains("mes: 密码错误", _game.FramesUntil("mes: 密码错误"));
        // the message box's button closes the refusal before the second try
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");

        // the right one: the room shows 老王 (captain, ready) and the player, who gets ready
        _game.Click(HALL + "enterBtn");
        _game.Type(PSD + "psdInput", "888");
        _game.Click(PSD + "okBtn");
        // the captain sits in icon0, the joining player in icon1
        s = _game.FramesUntil("view/grid/icon1/rName: 队长");
        Assert.Contains("label  teamName: 老王的队伍", s);
        Assert.Contains("label  dungeonName: 组队副本:普通", s);
        Assert.Contains("label  teamNum: 888", s);
        Assert.Contains("view/grid/icon0/rName: 老王", s);
        Assert.Contains("view/grid/icon0/pFight: 战斗力 3200", s);
        Assert.Contains("sprite view/grid/icon0/ready: ready", s);
        // the player is not ready yet: icon1 has no ready sprite
        Assert.DoesNotContain("view/grid/icon1/ready", s);
        Assert.Contains("button " + ROOM + "readyBtn", s);
        _game.Click(ROOM + "readyBtn");
        // getting ready swaps readyBtn for unReadyBtn
        s = _game.FramesUntil("button " + ROOM + "unReadyBtn");
        Assert.Contains("sprite view/grid/icon1/ready: ready", s);
        Assert.DoesNotContain("button " + ROOM + "readyBtn", s);
        // leaving keeps the player out of any team for the next test
        Leave();
    }

    [Fact]
    public void ACreatedRoomHasItsCaptainAloneWhoCannotStartYet()
    {
        ToHall();
        // no play chosen yet: refused by the window
        _game.Click(HALL + "createBtn");
        // the team's name starts as the role's name with 的队伍
        _game.FramesUntil("input  " + CREATE + "teamName/content: 队长的队伍");
        _game.Click(CREATE + "confirmBtn");
        Assert.Contains("mes: 请选择其中一个玩法", _game.FramesUntil("mes: 请选择其中一个玩法"));

        // the team dungeon 普通 with a password
        _game.Click(CREATE + "view/table/main0");
        // sub1 of main0 is 普通, as the dunSelect label checks
        _game.Click(CREATE + "view/table/main0/sub1");
        Assert.Contains("label  dunSelect/content: 组队副本.普通", _game.Screen());
        _game.Type(CREATE + "password/content", "666");
        _game.Click(CREATE + "confirmBtn");
        string s = _game.FramesUntil("[window] " + ROOM.TrimEnd('/'));
        Assert.Contains("label  teamName: 队长的队伍", s);
        Assert.Contains("label  teamNum: 666", s);
        // Lv30 is 普通's opening level (see the team battle test); the level 20 captain may still
        // create the room
        Assert.Contains("label  recommendLevel: Lv30", s);
        Assert.Contains("view/grid/icon0/rName: 队长", s);
        // no second slot is drawn while the captain is alone
        Assert.DoesNotContain("view/grid/icon1/", s);

        // the captain alone cannot start; leaving breaks the team up (1127)
        _game.Click(ROOM + "starBtn");
        Assert.Contains("mes: 人数不足", _game.FramesUntil("mes: 人数不足"));
        Leave();
        // the captain was alone, so leaving breaks the team up and curTeam is cleared
        Assert.Contains("mes: 队伍已解散", _game.FramesUntil("mes: 队伍已解散"));
        Assert.Null(GameData.instance.myPlayer.teamData.curTeam);
    }

    [Fact]
    public void TheTeamBattleWindowOpensTheRoomsOfItsDungeon()
    {
        // no line of src/ opens it: the debug panel's openui
        const string BATTLE = "UI/pre_ui_team_battle(Clone)/";
        const string ROOMS = "UI/pre_ui_team_room(Clone)/";
        const string DEBUG = "UI/DebugPanel/mes/";
        _game.NewRoleGuideDone("队长");
        _game.Click("UI/pre_ui_main/leftBottom/chat/showChat/showBtn");
        _game.FramesUntil("[window] UI/pre_ui_chat(Clone)");
        // sent in the world chat, this brings up the debug panel whose input takes the openui
        // command
        _game.Type("UI/pre_ui_chat(Clone)/springPanel/chatInfo/worldBtnPage/worldSendInput", "@zhaoxidebug");
        _game.Click("UI/pre_ui_chat(Clone)/springPanel/chatInfo/sendBtn");
        _game.Type(DEBUG + "input", "openui pre_ui_team_battle");
        _game.Click(DEBUG + "send");
        _game.Click(DEBUG + "close");
        // the chat window is closed so that only the team battle window is left
        UIManager.instance.closeWindow("pre_ui_chat");

        // the team dungeons of levels 1-20 (简单, from 10; 2 of 3 reward times left, login's 509), then 21-40 (普通, from 30)
        string s = _game.FramesUntil("pages/scroll/page0/Sprite/Label: 简单");
        Assert.Contains("label  title: 组队副本", s);
        // 队长 has 2 of 3 reward times left; 勇者 has 3 (TeamDungeonTests)
        Assert.Contains("label  leftCount: 2/3", s);
        Assert.Contains("label  openObj/lv: 10", s);
        // the item's name is read from the goods config rather than written here
        Assert.Contains("label  gic1/itemName: " + GameData.instance.configData.getGoodsConfigByID(30001).name, s);
        _game.Click(BATTLE + "tabs/tab1");
        s = _game.Screen();
        Assert.Contains("pages/scroll/page0/Sprite/Label: 普通", s);
        Assert.Contains("label  leftCount: 3/3", s);
        _game.Click(BATTLE + "enterBtn");
        // the role's level 20 is below 普通's 30: a tip refuses it and no room list opens
        Assert.Contains("mes: 等级达到30级开放", _game.FramesUntil("mes: 等级达到30级开放"));

        // 简单's rooms (1103): 小明's, quickly joined
        _game.Click(BATTLE + "tabs/tab0");
        _game.Click(BATTLE + "enterBtn");
        s = _game.FramesUntil("view/grid/icon(Clone)/rName: 小明的队伍");
        // entering closes the team battle window
        Assert.DoesNotContain("[window] " + BATTLE.TrimEnd('/'), s);
        Assert.Contains("label  dungeonName: 组队副本", s);
        Assert.Contains("view/grid/icon(Clone)/pNum: 2/4", s);
        // 老王's room is 普通, so 简单's list leaves it out
        Assert.DoesNotContain("老王的队伍", s);
        _game.Click(ROOMS + "quickEnter");
        // quickEnter joins 小明's room; the player lands in icon1
        s = _game.FramesUntil("view/grid/icon1/rName: 队长");
        Assert.Contains("label  teamName: 小明的队伍", s);
        Leave();
    }

    [Fact]
    public void JoinsThatAreRefused()
    {
        ToHall();
        // the defend tab: 阿花's room is full (the server's reason 2)
        _game.Click(HALL + "view/table/main1");
        string s = _game.FramesUntil("teamList/item0/teamName: 阿花的队伍");
        // a full room's count is red: 4 of 4
        Assert.Contains("teamList/item0/num: [ff0000]4[ffffff]/4", s);
        _game.Click(HALL + "teamList/item0");
        _game.Click(HALL + "enterBtn");
        s = _game.FramesUntil("mes: 队伍已满人");
        Assert.Contains("mes: 队伍已满人", s);
        // a refused join opens no room window
        Assert.DoesNotContain("[window] " + ROOM.TrimEnd('/'), s);
        UIManager.instance.closeAllWindow();
    }
}
