using UnityEngine;
using Xunit;

// the main quest at its NPC (accept, talk, reward against the server stand-in) and a guide's steps with the
// hand on the step's button, each on a new account in the main city.
[Collection("Game")]
public class QuestGuideTests
{
    const string MAIN = "UI/pre_ui_main/";
    const string BTNS = MAIN + "right/btnObjs2/btnTnObj/";
    const string QUEST = MAIN + "left/taskObj/taskIcon1";
    const string NPC = "UI/pre_ui_npc_dialog_ui(Clone)";
    const string GUID = "UI/pre_ui_guid(Clone)";
    private readonly StartedGame _game;

    public QuestGuideTests(StartedGame game)
    {
        _game = game;
    }

    // a new account with a role, in the main city
    private string newPlayer(string name)
    {
        // A fresh account, so the main quest and guide 2 start from their first step.
        _game.LogIn();
        _game.Type(StartedGame.ROLE + "roleName", name);
        _game.Click(StartedGame.ROLE + "okBtn");
        return _game.FramesUntil("[window] " + MAIN.TrimEnd('/'));
    }

    [Fact]
    public void MainQuestIsAcceptedTalkedAndRewardedAtTheNpc()
    {
        newPlayer("阿飞");
        string s = _game.FramesUntil("[主线]初到小镇");
        Assert.Contains("[主线]初到小镇", s);
        Assert.Contains("村长在村口等你，去见见他吧", s);

        // the hero walks to the chief, who tells the quest; tapping the dialog instead of accepting closes it
        _game.Click(QUEST);
        s = _game.FramesUntil("[window] " + NPC);
        Assert.Contains("label  con/pName: 村长", s);
        Assert.Contains("label  con/mes: 村长在村口等你，去见见他吧", s);
        // Tapping the dialog area closes it without accepting: the quest stays in state 0.
        _game.Click(NPC + "/area");
        s = _game.Screen();
        Assert.DoesNotContain("[window] " + NPC, s);
        Assert.Equal(0, GameData.instance.myPlayer.dailyTask.getDailyTask(1).state);

        // accept: the server takes it (637) and, a talk quest, finishes it (624): the chief talks, then rewards
        _game.Click(QUEST);
        _game.FramesUntil(NPC + "/con/btn/okBtn");
        _game.Click(NPC + "/con/btn/okBtn");
        s = _game.FramesUntil(NPC + "/con/btn/continueBtn");
        Assert.Contains("con/mes: 欢迎来到小镇！先跟我熟悉一下这里", s);
        _game.Click(NPC + "/con/btn/continueBtn");
        s = _game.FramesUntil(NPC + "/con/btn/getRewardBtn");
        Assert.Contains("con/mes: 做得好，这是给你的报酬", s);
        _game.Click(NPC + "/con/btn/getRewardBtn");
        s = _game.FramesUntil("完成任务！");
        Assert.Contains("完成任务！", s);
        Assert.Contains("rightTop/gold: 1100", s);
        Assert.Contains("[主线]清理丧尸", s);
        Assert.DoesNotContain("[window] " + NPC, s);
        Assert.True(GameData.instance.myPlayer.currQuestData.isGotAwards);
        Assert.Contains("label  grid/good(Clone)/awardsNumber: X100", s);
        _game.Click("UI/pre_ui_goods_tips(Clone)/closeBtn");
    }

    [Fact]
    public void GuideStepsPutTheHandOnTheStepsButton()
    {
        string s = newPlayer("阿飞");
        Assert.Contains("[window] " + GUID, s);
        Assert.Contains("label  tipObj/tip1/info0/mes: 点这里展开菜单", s);
        // The hand stands on the center of the step button's widget bounds.
        Assert.Equal(handOn(BTNS + "btn11"), GameObject.Find(GUID + "/tipObj/tip1").transform.position);

        // another button does not move the guide on
        _game.Click(BTNS + "btn3");
        Assert.Contains("label  tipObj/tip1/info0/mes: 点这里展开菜单", _game.Screen());

        _game.Click(BTNS + "btn11");
        s = _game.Screen();
        Assert.Contains("label  tipObj/tip1/info0/mes: 点这里收起菜单", s);
        Assert.Equal(handOn(BTNS + "btn15"), GameObject.Find(GUID + "/tipObj/tip1").transform.position);

        // the last step done: the guide ends and is sent to the server as done
        _game.Click(BTNS + "btn15");
        s = _game.Screen();
        Assert.DoesNotContain("[window] " + GUID, s);
        Assert.False(GuidControl.instance.isRunning(2));
        // The finished guide is kept in the player's finished list, as the server was told.
        Assert.Contains(2, GameData.instance.myPlayer._finishGuids);
    }

    private static Vector3 handOn(string button)
    {
        // NGUIMath.CalculateAbsoluteWidgetBounds gives world-space bounds of the widgets under the
        // button, the space of the hand's transform.position.
        return NGUIMath.CalculateAbsoluteWidgetBounds(GameObject.Find(button).transform).center;
    }
}
