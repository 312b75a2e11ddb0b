using UnityEngine;
using Xunit;

// J60: the vitality window (活动, btn2: DailyVitalityUI) with its reward boxes (ActiveConfig); a box pressed without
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
    public void J60_TheDailyTasksAndTheVitalityTip()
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
        Assert.DoesNotContain("pre_ui_goods_tips", s);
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
        s = _game.FramesUntil("任务未完成");
        Assert.Contains("/mes: 任务未完成", s);
        Assert.Contains("label  view/grid/001/curProgress: 0/1", s);

        UIManager.instance.closeAllWindow();
        UIUtil.getGameMode().returnLogin(string.Empty);
        _game.FramesUntil(StartedGame.PRE + "startObj/startBtn");
    }
}
