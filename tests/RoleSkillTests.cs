using Xunit;

// the role skills (技能, btn25: RoleSkillUI, pre_ui_role_skill): a level 2 role (老兵) learns 冲锋 (963: 100 gold)
// and levels it up (958: 50 gold, UserLvConfig lv 1); the skill's level may not pass the role's, and a skill above the
// role's level is not learnt (the mistakes the window checks, nothing sent); a second skill learnt; a level 30 role
// relearns its first tree with the skill reset medal (966: 967)
[Collection("Game")]
public class RoleSkillTests
{
    const string WIN = "UI/pre_ui_role_skill(Clone)/";
    private readonly StartedGame _game;

    public RoleSkillTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void LearnAndLevelUpASkill()
    {
        _game.NewRoleGuideDone("老兵");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn25");
        // The window line carries no trailing slash, so it is trimmed from WIN.
        string s = _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        Assert.Contains("label  atView/atGrid/tree1/skill0/name: 冲锋", s);
        Assert.Contains("label  atView/atGrid/tree2/gDes1: 5级可学", s);
        Assert.Contains("label  curSkillName: 冲锋", s);
        Assert.Contains("label  atObj/needGold: 100", s);

        // not learnt yet: no level up; learnt: the skill's damage row, the level up price
        _game.Click(WIN + "atObj/lvUpBtn");
        _game.Click(WIN + "atObj/learnBtn");
        s = _game.FramesUntil("技能学习成功！");
        // The learn button spends 100 gold: 1000 - 100 = 900.
        Assert.Equal(1, GameData.instance.myPlayer.role.getSkill(20701).lv);
        Assert.Contains("label  atObj/effDes0/cur: 10%", s);
        Assert.Contains("label  atObj/needGold: 50", s);
        Assert.Contains("label  atObj/curGold: 900", s);

        // levelled up to the role's level 2; once more: refused by the window
        _game.Click(WIN + "atObj/lvUpBtn");
        s = _game.FramesUntil("升级技能成功！");
        // The level up costs 50: 900 - 50 = 850. Its damage row goes from 10% to 11%.
        Assert.Contains("label  atObj/effDes0/cur: 11%", s);
        Assert.Contains("label  atObj/curGold: 850", s);
        _game.Click(WIN + "atObj/lvUpBtn");
        Assert.Contains("技能等级不能超过玩家等级", _game.FramesUntil("技能等级不能超过玩家等级"));
        // The refused level up leaves 冲锋 at the role's level, 2.
        Assert.Equal(2, GameData.instance.myPlayer.role.getSkill(20701).lv);

        // 狙击 (tree 2) learnt second: its 100 gold paid, no gain box
        _game.Click(WIN + "atView/atGrid/tree2/skill0/clickArea");
        _game.Click(WIN + "atObj/learnBtn");
        s = _game.FramesUntil("label  atView/atGrid/tree2/skill0/lv: 1");
        // 狙击 costs 100: 850 - 100 = 750.
        Assert.Contains("label  atObj/curGold: 750", s);
        Assert.DoesNotContain("pre_ui_com_gain_goods_box", s);

        // 召唤 needs level 5
        _game.Click(WIN + "atView/atGrid/tree2/skill2/clickArea");
        Assert.Contains("label  curSkillName: 召唤", _game.Screen());
        _game.Click(WIN + "atObj/learnBtn");
        Assert.Contains("等级不足", _game.FramesUntil("等级不足"));
        // getSkill gives null for a skill never learnt.
        Assert.Null(GameData.instance.myPlayer.role.getSkill(20303));

        // 冲锋 placed in the first slot, for the fight's skill buttons: sent on closing (953), answered (956) in time; 召唤
        // stays the chosen skill, so the learn button still asks for it and spends nothing
        _game.Click(WIN + "atView/atGrid/tree1/skill0/upBtn");
        _game.Click(WIN + "atObj/learnBtn");
        // The screen is checked after 10 frames for a reset medal prompt; none must show.
        _game.player.Frames(10);
        Assert.DoesNotContain("技能重置勋章", _game.Screen());
        Assert.Null(GameData.instance.myPlayer.role.getSkill(20303));
        _game.Click(WIN + "closeBtn");
        // Closing sends the slot. The 480 frames give its answer time to come before a timeout
        // message would show.
        _game.player.Frames(480);
        Assert.DoesNotContain("请求超时", _game.Screen());
        Assert.Equal(20701, GameData.instance.myPlayer.role.curSkill[0].skill.id);

        // 勇者 (level 30, one skill reset medal 60201) learns 冲锋, then 旋风斩 in its place for the medal (966: 967)
        _game.NewRoleGuideDone("勇者");
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn25");
        _game.FramesUntil("[window] " + WIN.TrimEnd('/'));
        _game.Click(WIN + "atObj/learnBtn");
        _game.FramesUntil("label  atView/atGrid/tree1/skill0/lv: 1");
        _game.Click(WIN + "atView/atGrid/tree1/skill1/clickArea");
        _game.Click(WIN + "atObj/learnBtn");
        // The message box's first button agrees to spend the medal.
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        s = _game.FramesUntil("label  atView/atGrid/tree1/skill1/lv: 1");
        // 旋风斩 replaced 冲锋, so skill0 no longer shows level 1.
        Assert.DoesNotContain("label  atView/atGrid/tree1/skill0/lv: 1", s);
        // The one medal 60201 is spent: 1 - 1 = 0.
        Assert.Equal(0, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(60201));

        UIManager.instance.closeAllWindow();
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }
}
