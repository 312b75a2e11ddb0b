using Xunit;

[Collection("Game")]
public class AccountTests
{
    private readonly StartedGame _game;

    public AccountTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void J3_LogInReceivesTimeAndThePlayersData()
    {
        string screen = _game.LogIn();
        Assert.True(SysProtoHandler.isLogined);
        Assert.True(SysProtoHandler.needRoleCreate);
        Assert.Contains("[window] UI/pre_ui_role_create(Clone)", screen);
        Assert.Equal(2, GameData.instance.myPlayer.getHerosByType().Count);
        Assert.Equal("player1", GameData.instance.myPlayer.suid);
    }

    [Fact]
    public void J4_CreateRoleRefusesEmptyAndIllegalNamesThenOpensTheMainCity()
    {
        _game.LogIn();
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
}
