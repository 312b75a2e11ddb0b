using UnityEngine;
using Xunit;

// the vitality window (活动, btn2: DailyVitalityUI) with its reward boxes (ActiveConfig); a box pressed without
// enough vitality shows its reward tip (VitalityTipUI) and its click claims nothing; the achievement list (成就, btn27:
// DailyTaskUI) shows the login's daily tasks 101/102 (DailyTaskConfig) and tells that an unfinished one is not claimed
[Collection("Game")]
public class DailyTaskTests
{
    private const string BTNS = "UI/pre_ui_main/right/btnObjs2/btnTnObj/";
    private const string ACTIVE = "UI/pre_ui_active(Clone)/";
    private readonly StartedGame _game;

    public DailyTaskTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TheDailyTasksAndTheVitalityTip()
    {
        string s = _game.NewRoleGuideDone("阿飞");
        _game.Click(BTNS + "btn2");
        s = _game.FramesUntil("rewards/reward3/num");
        Assert.Contains("label  rewards/reward1/num: 10蓝钻", s);
        Assert.Contains("label  rewards/reward3/num: 50蓝钻", s);

        // a mistake: vitality 0 of the 20 the first box needs: pressed, it shows its reward; clicked, it claims nothing
        UIEventListener enter = GameObject.Find(ACTIVE + "rewards/reward1/enter").GetComponent<UIEventListener>();
        enter.onPress(enter.gameObject, true);
        _game.Click(ACTIVE + "rewards/reward1/enter");
        s = _game.FramesUntil("[window] UI/pre_ui_vitality_tips");
        Assert.Contains("label  grid/good(Clone)/awardsName: 钻石", s);
        Assert.Contains("label  grid/good(Clone)/awardsNumber: X10", s);
        // No goods tips window: with 0 vitality the click claimed nothing, and only the press tip
        // is up.
        Assert.DoesNotContain("pre_ui_goods_tips", s);
        // Releasing the press closes the tip.
        enter.onPress(enter.gameObject, false);
        Assert.DoesNotContain("[window] UI/pre_ui_vitality_tips", _game.Screen());
        UIManager.instance.closeAllWindow();

        // the daily tasks; the unfinished one clicked: not claimed
        _game.Click(BTNS + "btn27");
        s = _game.FramesUntil("view/grid/001/curProgress");
        Assert.Contains("label  view/grid/000/desc: 通关剧情副本3次", s);
        Assert.Contains("label  view/grid/000/curProgress: 0/3", s);
        Assert.Contains("label  view/grid/001/desc: 强化武器1次", s);
        Assert.Contains("label  view/grid/001/rewards/0001/awardsName: 枪械零件", s);
        _game.Click("UI/pre_ui_daily_achive_ui(Clone)/view/grid/001");
        // The message comes after the click's answer, so its frames are waited for before reading
        // the row.
        s = _game.FramesUntil("任务未完成");
        Assert.Contains("/mes: 任务未完成", s);
        Assert.Contains("label  view/grid/001/curProgress: 0/1", s);

        UIManager.instance.closeAllWindow();
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }

    // strengthening the gun (304) raises task 102 to 1/1; its reward taken (624) brings vitality 10 -> 20: box 1 opens
    // and is claimed (625): the reward window shows its 10 diamonds, the box shows it taken
    [Fact]
    public void ProgressRewardAndTheVitalityBox()
    {
        // GainItemManager.mode is shared with later classes. It is kept here and put back before
        // returning to login.
        int mode = GainItemManager.instance.mode;
        _game.NewRoleGuideDone("老兵");
        _game.Click(BTNS + "btn30");
        // the strengthen page (its tab may be left on from an earlier visit: the window is kept; off, then on)
        if (_game.FramesUntil("[window] UI/pre_ui_weapon_detail").Contains("tabs/tab1: on"))
        {
            _game.Click("UI/pre_ui_weapon_detail(Clone)/tabs/tab1");
        }
        _game.Click("UI/pre_ui_weapon_detail(Clone)/tabs/tab1");
        _game.Click("UI/pre_ui_weapon_detail(Clone)/page/strengPage/strengBtn");
        _game.FramesUntil("强化成功！");
        UIManager.instance.closeAllWindow();
        _game.Click(BTNS + "btn2");
        // This waits for the server's 1/1 progress before reading vitality.
        string s = _game.FramesUntil("view/grid/2/progressNum: 1/1");
        Assert.Contains("label  activeNum: 10", s);
        // No getIt sprite yet, because vitality 10 is below box 1's 20.
        Assert.DoesNotContain("reward1/getIt", s);
        _game.Click(ACTIVE + "view/grid/2/getBtn");
        s = _game.FramesUntil("label  activeNum: 20");
        Assert.Contains("sprite rewards/reward1/getIt: box_open", s);
        // The taken task's row is gone from the grid.
        Assert.DoesNotContain("view/grid/2/", s);
        Assert.Equal(12, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));
        _game.Click(ACTIVE + "rewards/reward1/enter");
        s = _game.FramesUntil("[window] UI/pre_ui_goods_tips");
        Assert.Contains("sprite rewards/reward1/empty: box_empty", s);
        Assert.Contains("label  grid/good(Clone)/awardsNumber: X10", s);
        // The box's 10 diamonds are included.
        Assert.Equal(110, GameData.instance.myPlayer.diamond);

        UIManager.instance.closeAllWindow();
        GainItemManager.instance.mode = mode;
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }
}
