/*
 * Checks the preloading login screen the shared game shows, with its notice, a version taken from
 * the assembly holding MobileControl and loaded hero config, then picks each of two listed servers
 * and sees it become the last-server choice.
 */
using Xunit;

[Collection("Game")]
public class StartTests
{
    private const string PRE = "UI/pre_ui_pre_preloading(Clone)/";
    private readonly StartedGame _game;

    public StartTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void StartShowsNoticeAndVersion()
    {
        Assert.Contains("[window] " + PRE.TrimEnd('/'), _game.loginScreen);
        Assert.Contains("noticeObj/cView/content: " + _game.notice, _game.loginScreen);
        Assert.Contains("versionObj/versionMes: " + typeof(MobileControl).Assembly.GetName().Version, _game.loginScreen);
        Assert.NotNull(GameData.instance.configData.getHeroConfigByConfigID(1011));
    }

    [Fact]
    public void ServerListPicksAServer()
    {
        // Another test in the "Game" collection may have left the game logged in, so it goes back
        // to login first.
        if (SysProtoHandler.isLogined)
        {
            UIUtil.getGameMode().returnLogin(string.Empty);
        }
        // The notice is closed only while its OK button is on screen.
        if (_game.Screen().Contains("noticeObj/OkBtn"))
        {
            _game.Click(PRE + "noticeObj/OkBtn");
        }
        _game.Click(PRE + "startObj/selectBtn");
        string list = _game.Screen();
        Assert.Contains("sGrid/svrIcon(Clone)#1/sName: 晨曦", list);
        Assert.Contains("sGrid/svrIcon(Clone)#2/sName: 星辰", list);

        _game.Click(PRE + "svrObj/svrView/sGrid/svrIcon(Clone)#1/area");
        string picked = _game.Screen();
        Assert.Contains("startObj/lastIcon/sName: 晨曦", picked);
        // With svrObj/svrbg gone, the pick has closed the server list.
        Assert.DoesNotContain("svrObj/svrbg", picked);

        _game.Click(PRE + "startObj/selectBtn");
        _game.Click(PRE + "svrObj/svrView/sGrid/svrIcon(Clone)#2/area");
        Assert.Contains("startObj/lastIcon/sName: 星辰", _game.Screen());
    }
}
