extern alias server;
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Job tests drive the game as the player program does, against the server stand-in on 127.0.0.1:6543; the engine,
// the game's singletons and the socket are one per process, so they share one started game and no test class runs
// beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartedGame : IDisposable
{
    public const string PRE = "UI/pre_ui_pre_preloading(Clone)/";
    public const string ROLE = "UI/pre_ui_role_create(Clone)/";
    public const string BOX = "UI/pre_ui_message_box(Clone)/";
    public readonly GamePlayer player = new GamePlayer();
    public readonly string loginScreen;
    public readonly string notice;
    private readonly server::GameServer _server;

    public StartedGame()
    {
        // the socket's callbacks run on the thread pool, beside the test's own thread: with one or two cores a pool of
        // that size would hold the server's answers back for seconds, past the game's request timeout
        System.Threading.ThreadPool.SetMinThreads(8, 8);
        string root = GamePlayer.FindRoot();
        notice = File.ReadAllText(root + "/Assets/StreamingAssets/notice.txt").Trim();
        _server = new server::GameServer(root + "/stubs/GameServer/replies.json", 6543);
        _server.start();
        player.sleepMs = 1;
        player.Start();
        // The login screen shows the notice text from StreamingAssets, so seeing it means the game
        // is up.
        FramesUntil(notice);
        loginScreen = Screen();
    }

    public void Dispose()
    {
        _server.stop();
    }

    public string Screen()
    {
        return player.Run("screen");
    }

    public string Click(string path)
    {
        return player.Run("click " + path);
    }

    public string Type(string path, string text)
    {
        return player.Run("type " + path + " " + text);
    }

    // runs frames until the screen shows the text (at most 20 s: the server answers over a socket); returns the screen
    public string FramesUntil(string text)
    {
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        string s = Screen();
        // This never throws on timeout; callers must check the returned screen for the text.
        while (!s.Contains(text) && watch.ElapsedMilliseconds < 20000)
        {
            player.Frames(1);
            s = Screen();
            // the game's request timeout is 15 s of game time, which these frames pass in well under a second: a server
            // answer slower than that (a busy machine) shows 请求超时, and the answer still comes; the user closes the box
            if (s.Contains("label  mes: 请求超时") && !text.Contains("请求超时"))
            {
                Click(BOX + "btn0");
                s = Screen();
            }
        }
        return s;
    }

    // runs frames until the game's data shows the server's answer (at most 20 s, as above)
    public void FramesUntil(Func<bool> answered)
    {
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        // This returns silently after 20 s as well; the caller asserts on the data.
        while (!answered() && watch.ElapsedMilliseconds < 20000)
        {
            player.Frames(1);
        }
    }

    // from wherever the game is: back to the login screen, log in (every login of the stand-in is a new account)
    public string LogIn()
    {
        // boxes that a test left open, or that came after its end, are closed as the user would (one shows at a time)
        for (int i = 0; i < 10 && Screen().Contains("button " + BOX + "btn0"); i++)
        {
            // A box with two buttons is answered on btn1; in the friend removal box, that button
            // leaves the friend in place.
            Click(BOX + (Screen().Contains("button " + BOX + "btn1") ? "btn1" : "btn0"));
        }
        CloseGainBoxes();
        // returnLogin is called only when logged in; otherwise the game is already at the login
        // screen.
        if (SysProtoHandler.isLogined)
        {
            UIUtil.getGameMode().returnLogin(string.Empty);
        }
        // The notice box is not always on the login screen, so it is closed only when shown.
        if (Screen().Contains(PRE + "noticeObj/OkBtn"))
        {
            Click(PRE + "noticeObj/OkBtn");
        }
        Click(PRE + "startObj/startBtn");
        return FramesUntil("[window] " + ROLE.TrimEnd('/'));
    }

    // a new role in the main city, its first guide done the user's way (open, then close the menu)
    public string NewRoleGuideDone(string name)
    {
        const string BTNS = "UI/pre_ui_main/right/btnObjs2/btnTnObj/";
        LogIn();
        Type(ROLE + "roleName", name);
        Click(ROLE + "okBtn");
        // The guide hint may not come; then this waits the full 20 s and skips the menu clicks.
        if (FramesUntil("点这里展开菜单").Contains("点这里展开菜单"))
        {
            Click(BTNS + "btn11");
            Click(BTNS + "btn15");
        }
        return Screen();
    }

    // the gain boxes that the server's gold and goods open one after another, each closed on its button as the user does
    public string CloseGainBoxes()
    {
        const string OK = "UI/pre_ui_com_gain_goods_box(Clone)/okBtn";
        string s = Screen();
        for (int i = 0; i < 10 && s.Contains("button " + OK); i++)
        {
            Click(OK);
            s = Screen();
        }
        return s;
    }

    // a logged in player with a role, in the main city
    public string ToMainCity(string name)
    {
        // A logged-in game in this state is reused as it is; then the name is not applied and no
        // new account is made.
        if (SysProtoHandler.isLogined && GameModeController.curState == 3)
        {
            return Screen();
        }
        LogIn();
        Type(ROLE + "roleName", name);
        Click(ROLE + "okBtn");
        return FramesUntil("[window] UI/pre_ui_main");
    }
}

/// <summary>
/// The name "Game" ties each test class marked [Collection("Game")] to the one StartedGame.
/// </summary>
[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<StartedGame>
{
}
