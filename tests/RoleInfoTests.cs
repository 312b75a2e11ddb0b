using System.Linq;
using Xunit;

// the role information window (RoleMesUI, leftTop/mesClick) shows the player's data of reply 102; another player
// of the city (小明 of reply 803, answering the creation of role 阿虎) looked at by his name (MoveAction -> 23/25/27 -> mainLookRoleUI): name, level, fight
// power, weapon 1101, heroes 101/102 and funnel 1005 of replies 24/26/28
[Collection("Game")]
public class RoleInfoTests
{
    private const string MES = "UI/pre_ui_role_mes(Clone)/";
    private const string LOOK = "UI/pre_ui_main_look_other(Clone)/";
    private const string BOX = "UI/pre_ui_message_box(Clone)/";
    private readonly StartedGame _game;

    public RoleInfoTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void RoleInfoShowsThePlayerThenLookingAtAnotherPlayerShowsHim()
    {
        _game.LogIn();
        // Any number of message boxes may follow the login. Each is closed before the role name is
        // typed.
        while (_game.Screen().Contains("button " + BOX + "btn0"))
        {
            _game.Click(BOX + "btn0");
        }
        _game.Type(StartedGame.ROLE + "roleName", "阿虎");
        _game.Click(StartedGame.ROLE + "okBtn");
        _game.FramesUntil("[window] UI/pre_ui_main");

        _game.Click("UI/pre_ui_main/leftTop/mesClick");
        // The role information labels are asserted on the screen returned once the exp label has
        // shown.
        string s = _game.FramesUntil("label  pObj/uExec");
        Assert.Contains("label  pObj/uName: 阿虎", s);
        Assert.Contains("label  pObj/uLv: 1", s);
        Assert.Contains("label  pObj/uExec: 60", s);
        Assert.Contains("label  pObj/uGold: 1000", s);
        Assert.Contains("label  pObj/uDiamand: 100", s);
        Assert.Contains("label  pObj/uID: 10001", s);
        _game.Click(MES + "closeBtn");
        Assert.DoesNotContain("[window] " + MES, _game.Screen());

        // 小明's name over his head in the city: a click on it asks for his data
        try
        {
            LookAtXiaoMing();
        }
        finally
        {
            // 小明 leaves the city, not to stand in other tests' cities
            MainMapControl.instance.removeMapHero(20001);
        }
    }

    private void LookAtXiaoMing()
    {
        string s = _game.FramesUntil("Lv5 小明");
        // The clickable name button is the last trimmed screen line that matches. Last throws when
        // no line matches, which fails the test.
        string name = s.Split('\n').Select(l => l.Trim()).Last(l => l.StartsWith("button UI/pre_ui_main/worldClick/uName0") && l.EndsWith("/click"));
        // The button's path is the line with its "button " prefix cut off.
        _game.Click(name.Substring("button ".Length));
        s = _game.FramesUntil("rolePage/playerName: 小明");
        Assert.Contains("label  rolePage/playerLv: Lv5", s);
        Assert.Contains("label  rolePage/uFight: 554", s);
        Assert.Contains("label  rolePage/weapon1/name: 沙漠之鹰", s);
        // The two heroes of the server's reply are kept for id 20001, the id the finally block
        // removes.
        Assert.Equal(2, GameData.instance.myPlayer.getOtherRole(20001).otherHeroLisFromSvr.Count);

        _game.Click(LOOK + "top/tab2");
        s = _game.FramesUntil("heroPage/heroReadyFight1/heroName");
        Assert.Contains("label  heroPage/heroReadyFight0/heroName: 李察", s);
        Assert.Contains("label  heroPage/heroReadyFight0/heroLv: 5", s);
        Assert.Contains("label  heroPage/heroReadyFight1/heroName: 艾琳", s);
        Assert.Contains("label  heroPage/heroReadyFight1/heroLv: 3", s);
        // The heroes tab replaces the role page, so the player's name label is gone.
        Assert.DoesNotContain("rolePage/playerName", s);

        _game.Click(LOOK + "top/tab1");
        s = _game.FramesUntil("funnelPage/center/paoName");
        Assert.Contains("猎鹰浮游炮", s);
        Assert.Contains("label  funnelPage/center/paoLv: Lv 1", s);
        // one click brings the first tab back (one tab of the group is on)
        _game.Click(LOOK + "top/tab0");
        Assert.Contains("label  rolePage/playerName: 小明", _game.FramesUntil("rolePage/playerName: 小明"));
        _game.Click(LOOK + "closeBtn");
        Assert.DoesNotContain("[window] " + LOOK, _game.Screen());
    }
}
