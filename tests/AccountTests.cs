using Xunit;

[Collection("Game")]
public class AccountTests
{
    private const string MAIN = "UI/pre_ui_main/";
    private const string MES = "UI/pre_ui_role_mes(Clone)/";
    private const string BOX = "UI/pre_ui_message_box(Clone)/";
    private const string CHAT = "UI/pre_ui_chat(Clone)/springPanel/chatInfo/";
    private const string DEBUG = "UI/DebugPanel/mes/";
    private const string SET = "UI/pre_ui_setting(Clone)/";
    private readonly StartedGame _game;

    public AccountTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void LogInReceivesTimeAndThePlayersData()
    {
        string screen = _game.LogIn();
        Assert.True(SysProtoHandler.isLogined);
        Assert.True(SysProtoHandler.needRoleCreate);
        Assert.Contains("[window] UI/pre_ui_role_create(Clone)", screen);
        Assert.Equal(2, GameData.instance.myPlayer.getHerosByType().Count);
        Assert.Equal("player1", GameData.instance.myPlayer.suid);
    }

    [Fact]
    public void CreateRoleRefusesEmptyAndIllegalNamesThenOpensTheMainCity()
    {
        _game.LogIn();
        // the window is made once: a name typed at an earlier creation is still there
        _game.Type(StartedGame.ROLE + "roleName", "");
        _game.Click(StartedGame.ROLE + "okBtn");
        Assert.Contains("mes: 请输入姓名", _game.FramesUntil("请输入姓名"));

        _game.Type(StartedGame.ROLE + "roleName", "admin");
        _game.Click(StartedGame.ROLE + "okBtn");
        Assert.Contains("存在敏感词", _game.FramesUntil("存在敏感词"));
        Assert.True(SysProtoHandler.needRoleCreate);

        _game.Type(StartedGame.ROLE + "roleName", "阿飞");
        _game.Click(StartedGame.ROLE + "okBtn");
        string city = _game.FramesUntil("[window] UI/pre_ui_main");
        Assert.Contains("[window] UI/pre_ui_main", city);
        Assert.DoesNotContain("pre_ui_role_create", city);
        Assert.Equal(3, GameModeController.curState);
        Assert.Equal("阿飞", GameData.instance.myPlayer.name);
    }

    // a new account (each login of the stand-in is one, with its rename card, goods 60105) with a role, in the main city
    private string NewRoleInCity(string name)
    {
        _game.LogIn();
        // message boxes left open by other tests (one shows at a time) are closed first
        while (_game.Screen().Contains("button " + BOX + "btn0"))
        {
            _game.Click(BOX + "btn0");
        }
        _game.Type(StartedGame.ROLE + "roleName", name);
        _game.Click(StartedGame.ROLE + "okBtn");
        return _game.FramesUntil("[window] UI/pre_ui_main");
    }

    [Fact]
    public void ChangeNameRefusesEmptyLongAndUsedNamesThenShowsTheNewName()
    {
        NewRoleInCity("阿飞");
        _game.Click(MAIN + "leftTop/mesClick");
        _game.Click(MES + "pObj/uNameBtn");
        _game.Click(MES + "nObj/cNameOKBtn");
        Assert.Contains("mes: 请输入新名字！", _game.FramesUntil("请输入新名字！"));
        _game.Type(MES + "nObj/nameInput", "飞侠飞侠飞侠飞");
        _game.Click(MES + "nObj/cNameOKBtn");
        Assert.Contains("mes: 输入名字超长！", _game.FramesUntil("输入名字超长！"));

        // a name already used: the server refuses it, the card is kept
        _game.Type(MES + "nObj/nameInput", "小明");
        _game.Click(MES + "nObj/cNameOKBtn");
        Assert.Contains("mes: 修改名字需要消耗改名道具，确定吗？", _game.FramesUntil("改名道具"));
        _game.Click(BOX + "btn0");
        Assert.Contains("mes: 名字已存在！", _game.FramesUntil("名字已存在！"));
        Assert.Equal("阿飞", GameData.instance.myPlayer.name);

        _game.Click(MES + "pObj/uNameBtn");
        _game.Type(MES + "nObj/nameInput", "飞侠");
        _game.Click(MES + "nObj/cNameOKBtn");
        _game.Click(BOX + "btn0");
        string renamed = _game.FramesUntil("改名成功！");
        Assert.Contains("label  pObj/uName: 飞侠", renamed);
        Assert.Contains("label  leftTop/uName: 飞侠", renamed);
        Assert.Equal("飞侠", GameData.instance.myPlayer.name);

        // the card is used up
        _game.Click(MES + "pObj/uNameBtn");
        _game.Type(MES + "nObj/nameInput", "阿飞");
        _game.Click(MES + "nObj/cNameOKBtn");
        Assert.Contains("mes: 你没有改名卡哦！", _game.FramesUntil("你没有改名卡哦！"));
        _game.Click(MES + "closeBtn");
    }

    [Fact]
    public void DebugPanelFromTheChatReturnsToLoginThenLoggingInAgainWorks()
    {
        _game.ToMainCity("阿飞");
        // the settings (menu button 14, 系统) hold no return to login; an empty activation code is refused
        _game.Click(MAIN + "right/btnObjs2/btnTnObj/btn14");
        Assert.Contains("button " + SET + "notifyBtn0", _game.FramesUntil("[window] " + SET.TrimEnd('/')));
        _game.Click(SET + "activeCodeBtn");
        _game.Click(SET + "actCodePage/okBtn");
        Assert.Contains("mes: 请输入激活码！", _game.FramesUntil("请输入激活码！"));
        _game.Click(SET + "closeBtn");
        Assert.DoesNotContain("[window] " + SET, _game.Screen());

        _game.Click(MAIN + "leftBottom/chat/showChat/showBtn");
        _game.FramesUntil("[window] UI/pre_ui_chat(Clone)");
        _game.Type(CHAT + "worldBtnPage/worldSendInput", "@zhaoxidebug");
        _game.Click(CHAT + "sendBtn");
        Assert.Contains("input  " + DEBUG + "input", _game.Screen());

        // a command without its argument: the panel tells the error, the game goes on
        _game.Type(DEBUG + "input", "loadtest");
        _game.Click(DEBUG + "send");
        Assert.Contains("Index was outside the bounds of the array.", _game.Screen());
        Assert.Equal(3, GameModeController.curState);

        _game.Type(DEBUG + "input", "relogin");
        _game.Click(DEBUG + "send");
        _game.Click(DEBUG + "close");
        string login = _game.Screen();
        Assert.Contains("button " + StartedGame.PRE + "startObj/startBtn", login);
        Assert.DoesNotContain("[window] UI/pre_ui_main", login);
        Assert.DoesNotContain("[window] UI/pre_ui_chat", login);
        Assert.False(SysProtoHandler.isLogined);
        Assert.Equal(0, GameModeController.curState);

        _game.Click(StartedGame.PRE + "startObj/startBtn");
        Assert.Contains("[window] " + StartedGame.ROLE.TrimEnd('/'), _game.FramesUntil("[window] " + StartedGame.ROLE.TrimEnd('/')));
        Assert.True(SysProtoHandler.isLogined);
        // the login's heroes come with the login: no change of power is told
        _game.Type(StartedGame.ROLE + "roleName", "阿飞");
        _game.Click(StartedGame.ROLE + "okBtn");
        Assert.DoesNotContain("战斗力", _game.FramesUntil("[window] UI/pre_ui_main"));

        // the main interface, hidden at the return to login and shown again, still follows the money
        _game.Click(MAIN + "leftBottom/chat/showChat/showBtn");
        _game.Type(CHAT + "worldBtnPage/worldSendInput", "@zhaoxidebug");
        _game.Click(CHAT + "sendBtn");
        _game.Type(DEBUG + "input", "addgold 5000");
        _game.Click(DEBUG + "send");
        Assert.Contains("label  rightTop/diamand: 5000", _game.Screen());
        _game.Type(DEBUG + "input", "relogin");
        _game.Click(DEBUG + "send");
        _game.Click(DEBUG + "close");
    }
}
