using Xunit;

// from the dungeon map's detail into a fight; the fight runs by the game's own rules (the enemies come, the
// shots hit, the HUD counts) to its win; the win window shows the stars and the server's rewards, the draw box opens a
// box, and the game returns to the main city
[Collection("Game")]
public class FightTests
{
    private const string MAP = "UI/pre_ui_dungeon_map(Clone)/";
    private const string WIN = "UI/pre_ui_fight_win(Clone)/";
    private const string DRAW = "UI/pre_ui_fight_end_draw(Clone)/";
    private readonly StartedGame _game;

    public FightTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void ADungeonIsEnteredFoughtWonAndLeft()
    {
        // a new role at level 1 (1003 needs 5)
        _game.NewRoleGuideDone("阿战");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn4");
        _game.FramesUntil("label  title: 第一章 萤火燎原");
        // mistake: 1003 needs level 5; then 1001's detail (its three star targets) and enter
        _game.Click(MAP + "pages/page0/m1003");
        Assert.Contains("mes: 等级达到5级解锁", _game.FramesUntil("等级达到5级解锁"));
        _game.Click(MAP + "pages/page0/m1001");
        string screen = _game.Screen();
        Assert.Contains("label  detail/levelName: 废弃小镇", screen);
        Assert.Contains("label  detail/money: +100", screen);
        _game.Click(MAP + "detail/enterBtn");

        // the fight scene, its HUD; the enemies come and the hits count
        screen = _game.FramesUntil("label  top/fightName: 废弃小镇");
        Assert.Equal(4, GameModeController.curState);
        Assert.Contains("sprite leftTop/hero1/icon: 101", screen);
        screen = _game.FramesUntil("label  top/BossLifeBar/name: 变异丧尸");
        Assert.Contains("label  top/BossLifeBar/name: 变异丧尸", screen);
        // The combo count label shows only once hits have landed.
        Assert.Contains("label  combo/count: ", _game.FramesUntil("label  combo/count: "));

        // won, three stars, the heroes' exp from the server; the draw box's first box is free
        screen = _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        Assert.Contains("sprite targets/target3/star: icon_star01", screen);
        Assert.Contains("label  targets/target3/target: 120秒内通关", screen);
        Assert.Contains("label  gold/value: +100", screen);
        // The label text starts with a space, hence the two spaces.
        Assert.Contains("label  heros/hero0/addExp:  +60", _game.FramesUntil("addExp:  +60"));
        _game.Click(WIN + "returnBtn");
        // The win's return button leads to the draw window, where box 1 is free.
        _game.Click(DRAW + "boxes/box1/btn");
        screen = _game.FramesUntil("label  boxes/box1/goods/itemName: 枪械零件");
        Assert.Contains("label  boxes/box1/goods/itemNum: 2", screen);
        // Box 0 is not free: it shows a price of 500.
        Assert.Contains("label  boxes/box0/price/num: 500", screen);
        _game.Click(DRAW + "returnBtn");
        // The newline matches the main window's own line, not longer names beginning with
        // pre_ui_main.
        screen = _game.FramesUntil("[window] UI/pre_ui_main\n");
        Assert.Equal(3, GameModeController.curState);
        Assert.DoesNotContain("pre_ui_fight_ui", screen);
        // the server's gold and goods (121, 403: the win's 100 gold and one 30001, the box's two) and the won dungeon (502:
        // the stand-in's is 1003, the last of chapter 1, so the elite chapter 1 opens)
        Assert.Contains("label  rightTop/gold: 1100", screen);
        // 13 is the win's one 30001 and the box's two on top of the role's own count.
        Assert.Equal(13, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));
        Assert.Contains("mes: 已解锁精英本第1章", _game.FramesUntil("已解锁精英本第1章"));
        // The message box is closed before the gain boxes are closed.
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        _game.CloseGainBoxes();
        UIManager.instance.closeAllWindow();
    }
}

// the ways out of a fight: pausing and going on, quitting from the pause panel (back to the city), and the
// player's role killed (the fail window, back to the city); the role's skill buttons
[Collection("Game")]
public class FightEndTests
{
    private readonly StartedGame _game;

    public FightEndTests(StartedGame game)
    {
        _game = game;
    }

    private void enterDungeon1001()
    {
        _game.ToMainCity("阿战");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn4");
        _game.FramesUntil("label  title: 第一章 萤火燎原");
        _game.Click("UI/pre_ui_dungeon_map(Clone)/pages/page0/m1001");
        _game.Click("UI/pre_ui_dungeon_map(Clone)/detail/enterBtn");
        // The boss bar shows only once the fight runs, so the facts act on a live fight.
        _game.FramesUntil("label  top/BossLifeBar/name: 变异丧尸");
    }

    [Fact]
    public void APausedFightStandsStillAndAQuitOneReturnsToTheCity()
    {
        enterDungeon1001();
        _game.Click("UI/pre_ui_fight_ui(Clone)/rightTop/pauseBtn");
        Assert.False(DungeonSceneMan.instance.isRuning);
        // Compared as text: 30 frames while paused leave the total time unchanged.
        string time = DungeonSceneMan.instance.totalTime.ToString();
        _game.player.Frames(30);
        Assert.Equal(time, DungeonSceneMan.instance.totalTime.ToString());
        _game.Click("UI/pausePanel/backBtn");
        // The pause panel's back button resumes the fight.
        Assert.True(DungeonSceneMan.instance.isRuning);
        _game.Click("UI/pre_ui_fight_ui(Clone)/rightTop/pauseBtn");
        _game.Click("UI/pausePanel/quitBtn");
        string screen = _game.FramesUntil("[window] UI/pre_ui_main\n");
        Assert.Equal(3, GameModeController.curState);
        Assert.DoesNotContain("pre_ui_fight_ui", screen);
    }

    // the skills that the first guide gives the role (GuidHand): their buttons cast them, each then counts its cool-down
    [Fact]
    public void TheRolesSkillButtonsCastTheirSkills()
    {
        _game.ToMainCity("阿战");
        PlayerRoleData role = GameData.instance.myPlayer.role;
        RoleSkill[] skills = role.curSkill;
        // The fight's skill buttons are built at entry from curSkill. The role's own skills are
        // restored right after, so later classes see them.
        role.curSkill = new RoleSkill[] { new RoleSkill(GameData.instance.configData.getActiveSkill(20703), 1),
            new RoleSkill(GameData.instance.configData.getActiveSkill(20702), 1) };
        enterDungeon1001();
        role.curSkill = skills;
        Assert.Contains("sprite rightBottom/skill1: icon_skill_btn_20702", _game.Screen());
        _game.Click("UI/pre_ui_fight_ui(Clone)/rightBottom/skill0");
        _game.Click("UI/pre_ui_fight_ui(Clone)/rightBottom/skill1");
        // The cool-down label appears only once a cast skill counts down.
        string screen = _game.FramesUntil("label  rightBottom/skill1/timeMes: ");
        Assert.Contains("label  rightBottom/skill0/timeMes: ", screen);
        _game.Click("UI/pre_ui_fight_ui(Clone)/rightTop/pauseBtn");
        _game.Click("UI/pausePanel/quitBtn");
        _game.FramesUntil("[window] UI/pre_ui_main\n");
    }

    [Fact]
    public void ThePlayersRoleKilledFailsTheFight()
    {
        enterDungeon1001();
        // 9999999 damage kills the role whatever its hp.
        DungeonSceneMan.instance.curHeroAction.do_hurt(9999999, false, null, false);
        string screen = _game.FramesUntil("[window] UI/pre_ui_fight_fail(Clone)");
        Assert.DoesNotContain("pre_ui_fight_win", screen);
        _game.Click("UI/pre_ui_fight_fail(Clone)/returnBtn");
        screen = _game.FramesUntil("[window] UI/pre_ui_main\n");
        Assert.Equal(3, GameModeController.curState);
        Assert.DoesNotContain("pre_ui_fight_fail", screen);
        UIManager.instance.closeAllWindow();
    }

    // the dungeon's time runs out: the fight fails once, not again every ten frames after it
    [Fact]
    public void TheDungeonsTimeRunningOutFailsItOnce()
    {
        enterDungeon1001();
        int results = 0;
        EventDispatcher.EventDelegate count = e => results++;
        MvcEventDispatcher.instance.addEventListener("fight_result", count);
        // One update past maxTime jumps the timer beyond the limit at once.
        DungeonSceneMan.instance.dungeonControl.winProcessor.update(GameData.instance.configData.getDungeonsByID(1001).maxTime + 1);
        _game.FramesUntil("[window] UI/pre_ui_fight_fail(Clone)");
        // Sixty more frames: a fail raised again every ten frames would show up in the count.
        _game.player.Frames(60);
        MvcEventDispatcher.instance.removeEventListener("fight_result", count);
        // Exactly one result event.
        Assert.Equal(1, results);
        _game.Click("UI/pre_ui_fight_fail(Clone)/returnBtn");
        _game.FramesUntil("[window] UI/pre_ui_main\n");
        UIManager.instance.closeAllWindow();
    }
}

// a dungeon passed at three stars is swept from its detail: the sweeps left drop and the result shows the reward
[Collection("Game")]
public class SweepTests
{
    private const string MAP = "UI/pre_ui_dungeon_map(Clone)/";
    private readonly StartedGame _game;

    public SweepTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void AThreeStarDungeonIsSwept()
    {
        _game.ToMainCity("阿战");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn4");
        _game.FramesUntil("label  title: 第一章 萤火燎原");
        _game.Click(MAP + "pages/page0/m1001");
        Assert.Contains("label  detail/wipeObj/leftTimes: 5", _game.FramesUntil("leftTimes: 5"));
        _game.Click(MAP + "detail/wipeObj/wipeBtn");
        string screen = _game.FramesUntil("[window] UI/pre_ui_fight_sweep_result(Clone)");
        // One sweep used: 5 left before, 4 after.
        Assert.Contains("label  detail/wipeObj/leftTimes: 4", screen);
        Assert.Contains("label  goodsView/goodsGrid/30001/itemName: 枪械零件", screen);
        Assert.Contains("label  exp: 50", screen);
        Assert.Contains("label  money: 100", screen);
        Assert.Contains("label  rightTop/gold: 1100", screen);
        // swept again with the detail still open: its result again
        _game.Click("UI/pre_ui_fight_sweep_result(Clone)/closeBtn");
        // The detail stays open after the result closes, so its wipe button works again without
        // reopening it.
        _game.Click(MAP + "detail/wipeObj/wipeBtn");
        Assert.Contains("label  money: 100", _game.FramesUntil("[window] UI/pre_ui_fight_sweep_result(Clone)"));
        _game.Click("UI/pre_ui_fight_sweep_result(Clone)/closeBtn");
        _game.CloseGainBoxes();
        UIManager.instance.closeAllWindow();
        // The sweep's gain boxes leave mode changed, so it is set back to MODE_SHOW_MES for later
        // classes.
        GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
    }
}
