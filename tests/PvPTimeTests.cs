using Xunit;

// PvP time (PvPTImeUI, the daily system's box7, from level 20), for a role 斗士 at level 25: its rank (1251 -> 1252:
// third) and points (1186 -> 1187), its two heroes (pre_ui_pvp_hero), the PvP rank list (pre_ui_pvp_rank), a match
// cancelled (1184 -> 1185), the match (1151 -> 1188: an AI opponent) and its fight to its end
[Collection("Game")]
public class PvPTimeTests
{
    private const string PVP = "UI/pre_ui_pvp_ui(Clone)/";
    private const string HERO = "UI/pre_ui_pvp_hero(Clone)/";
    private readonly StartedGame _game;

    public PvPTimeTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void PvPTimeHeroesRankAndMatch()
    {
        _game.NewRoleGuideDone("斗士");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        _game.FramesUntil("[window] UI/pre_ui_daily_system(Clone)");
        _game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/box7");
        string s = _game.FramesUntil("label  pScore: 1200");
        Assert.Contains("label  pRank: 3", s);
        Assert.Contains("label  rewardTime: 2", s);

        // 李察 in the first place; the second place does not offer him again (the mistake the window guards)
        _game.Click(PVP + "hAdd0");
        _game.FramesUntil("button " + HERO + "view/grid/icon(Clone)#2/upBtn");
        _game.Click(HERO + "view/grid/icon(Clone)#1/upBtn");
        _game.Click(PVP + "hAdd1");
        // Only one icon, with no #2: 李察, placed first, is not offered again.
        s = _game.FramesUntil("button " + HERO + "view/grid/icon(Clone)/upBtn");
        Assert.Contains("label  view/grid/icon(Clone)/heroName: 艾琳", s);
        Assert.DoesNotContain("icon(Clone)#2", s);
        _game.Click(HERO + "view/grid/icon(Clone)/upBtn");
        PlayerPvPTimeData pvp = GameData.instance.myPlayer.pvpTime;
        Assert.Equal(101, pvp.curFightHeroID);
        Assert.Equal(102, pvp.curFightHeroID2);
        Assert.DoesNotContain("[window] " + HERO.TrimEnd('/'), _game.Screen());

        // the rank list (the top list's ladder): 小明 first, 斗士 third
        _game.Click(PVP + "rankBtn");
        s = _game.FramesUntil("rankIconPre(Clone)#3/pName: 斗士");
        Assert.Contains("label  view/grid/rankIconPre(Clone)#1/pScore: 1500", s);
        Assert.Contains("sprite view/grid/rankIconPre(Clone)#1/rankIcon: rc_1", s);
        UIManager.instance.closeWindow("pre_ui_pvp_rank");

        // while the server looks for a match, it is cancelled: the match button again
        ((PvPTImeUI)UIManager.instance.getWiondowBase("pre_ui_pvp_ui")).setWait(true);
        _game.Click(PVP + "unFitBtn");
        Assert.Contains("button " + PVP + "fitBtn", _game.FramesUntil("button " + PVP + "fitBtn"));

        // the match: an AI opponent (the player's role and two heroes, at three times the power); both ready (1154), the
        // fight runs to its end: lost, reported (1189), 10 points off (1165); the fail window, back to the city
        _game.Click(PVP + "fitBtn");
        s = _game.FramesUntil("pvp/top/pTime");
        Assert.True(PvPTimeController.instance.isFightAI);
        Assert.Equal(2, PvPTimeController.instance.enemyRoleData.otherPvPHeroListFromSvr.Count);
        // In the PvP fight the state is 4. After returning to the city it is 3 again.
        Assert.Equal(4, GameModeController.curState);
        // At most 300 × 20 frames, 20 at a time because fight screens are long.
        for (int i = 0; i < 300 && !s.Contains("[window] UI/pre_ui_fight_fail(Clone)"); i++)
        {
            _game.player.Frames(20);
            s = _game.Screen();
        }
        // 1200 − 10 points for the loss.
        Assert.Equal(1190, pvp.score);
        Assert.Equal(-10, PvPTimeController.instance.scoreChange);
        _game.Click("UI/pre_ui_fight_fail(Clone)/returnBtn");
        _game.FramesUntil("[window] UI/pre_ui_main\n");
        Assert.Equal(3, GameModeController.curState);
        // The camera is turned back north after the fight.
        Assert.Equal(DungeonSceneMan.DIRECTION_NORTH, DungeonSceneMan.instance.currentCameraDirection);
        UIManager.instance.closeAllWindow();
    }

    // the fight won, for a role 拳手: the AI's team down (as the player's team would beat it; the stand-in's AI at three
    // times the power wins on its own), the fight's result reported (1189 result=1) and won, 20 points
    // (1166); the result window (pre_ui_fight_activity_win), back to the city
    [Fact]
    public void PvPTimeFightWon()
    {
        _game.NewRoleGuideDone("拳手");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn5");
        _game.FramesUntil("[window] UI/pre_ui_daily_system(Clone)");
        _game.Click("UI/pre_ui_daily_system(Clone)/Page1/boxes/box7");
        _game.FramesUntil("label  pScore: 1200");
        _game.Click(PVP + "hAdd0");
        _game.FramesUntil("button " + HERO + "view/grid/icon(Clone)#2/upBtn");
        // One hero is enough here: the opposing team is put down below.
        _game.Click(HERO + "view/grid/icon(Clone)#1/upBtn");
        _game.Click(PVP + "fitBtn");
        _game.FramesUntil("pvp/top/pTime");
        // Every fighter of team 1 dies at once, so the fight ends as won.
        DungeonSceneMan.instance.teams[1].heros.ForEach(h => h.setDieImmediately(0));
        string s = _game.FramesUntil("[window] UI/pre_ui_fight_activity_win(Clone)");
        Assert.DoesNotContain("pre_ui_fight_fail", s);
        Assert.Contains("label  heros/hero4/name: 拳手", s);
        // 1200 + 20 points for the win.
        Assert.Equal(1220, GameData.instance.myPlayer.pvpTime.score);
        Assert.Equal(20, PvPTimeController.instance.scoreChange);
        _game.Click("UI/pre_ui_fight_activity_win(Clone)/returnBtn");
        _game.FramesUntil("[window] UI/pre_ui_main\n");
        Assert.Equal(3, GameModeController.curState);
        UIManager.instance.closeAllWindow();
    }
}
