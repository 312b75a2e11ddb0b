using Xunit;

// the funnels (浮游炮, btn19: FunnelUI, pre_ui_funnel_ui): a level 2 role's funnel 1005 from the login (1272) is
// levelled up for gold (1282: 121, 1283) and sent to fight (1273: 1274); the mistakes the window checks (nothing sent):
// a funnel may not pass the role's level, nor cost more gold than the role has, a funnel in the fight is not split; a
// level 35 role's level 30 funnel levelled up and washed (1276: 1278)
[Collection("Game")]
public class FunnelTests
{
    const string WIN = "UI/pre_ui_funnel_ui(Clone)/";
    private readonly StartedGame _game;

    public FunnelTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void LevelUpAFunnelSendItToFightButNotSplitIt()
    {
        _game.NewRoleGuideDone("老兵");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn19");
        // The window line shows the path without its trailing slash.
        string s = _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        Assert.Contains("label  commonPage/leftView/paoGrid/001/paoName: [faea3c]猎鹰浮游炮[-]", s);
        Assert.Contains("label  commonPage/center/paoLv: Lv 1", s);
        Assert.Contains("label  upLvPage/baseHp: 100", s);

        _game.Click(WIN + "upLvPage/lvUpBtn");
        s = _game.FramesUntil("升级成功！");
        Assert.Contains("label  commonPage/center/paoLv: Lv 2", s);
        // One level up takes base HP from 100 to 106; the next level costs 200, and 900 gold is
        // left.
        Assert.Contains("label  upLvPage/baseHp: 106", s);
        Assert.Contains("label  upLvPage/needGold: 200", s);
        Assert.Contains("label  upLvPage/myGold: 900", s);
        _game.Click(WIN + "upLvPage/lvUpBtn");
        // The funnel, now level 2, may not pass the level 2 role; the window refuses, and the
        // level stays 2.
        Assert.Contains("主角升到3级才能继续升级哦", _game.FramesUntil("主角升到3级才能继续升级哦"));
        Assert.Equal(2, GameData.instance.myPlayer.role.getFunnelDataById(1005).lv);

        _game.Click(WIN + "upLvPage/onFireBtn");
        _game.FramesUntil("浮游炮出战成功！");
        Assert.Equal(1005, GameData.instance.myPlayer.role.curFunnelServerId);
        _game.Click(WIN + "top/tab2");
        Assert.Contains("label  splitPage/baseHp: 106", _game.Screen());
        _game.Click(WIN + "splitPage/splitBtn");
        // The split of a funnel in the fight is refused, and 1005 is still held.
        Assert.Contains("出战浮游炮无法拆解！", _game.FramesUntil("出战浮游炮无法拆解！"));
        Assert.NotNull(GameData.instance.myPlayer.role.getFunnelDataById(1005));
        UIManager.instance.closeAllWindow();

        // 炮手 (level 35) levels his level 30 funnel 1005 up (3000 of his 3900 gold), has too little for the next level
        // (3100), and washes it (1276: 1278) for one of his three wash stones: attack 20 -> 35
        _game.NewRoleGuideDone("炮手");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn19");
        _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        _game.Click(WIN + "upLvPage/lvUpBtn");
        Assert.Contains("label  commonPage/center/paoLv: Lv 31", _game.FramesUntil("升级成功！"));
        _game.Click(WIN + "upLvPage/lvUpBtn");
        // 3900 − 3000 leaves 900, below the 3100 the next level costs, so level 31 stays.
        Assert.Contains("金币不足!", _game.FramesUntil("金币不足!"));
        Assert.Equal(31, GameData.instance.myPlayer.role.getFunnelDataById(1005).lv);
        _game.Click(WIN + "top/tab1");
        Assert.Contains("label  washPage/myStone: 3", _game.Screen());
        _game.Click(WIN + "washPage/washBtn");
        s = _game.FramesUntil("攻击：35");
        Assert.Contains("label  washPage/myStone: 2", s);

        UIManager.instance.closeAllWindow();
        // Back to the login screen, which later tests start from.
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }
}
