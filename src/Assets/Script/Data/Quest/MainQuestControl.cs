/*
 * Moves the main quest along one step at a time. CheckQuestStep reloads the quest config and the
 * server task, passes guide quests to GuidControl, and otherwise picks the start, proceed or
 * finish step. goNpc saves that step in _step and walks to the quest NPC, or opens the dialog at
 * once if the NPC is not on the main map. QuestDialogStart reads _step, so goNpc must run first.
 */
using UnityEngine;

/// <summary>
/// 主线任务控制：按任务状态走到下一步(去NPC接任务/对话/领奖, 去任务界面, 跑任务引导)
/// </summary>
public class MainQuestControl
{
    private static MainQuestControl _instance;

    public static MainQuestControl instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MainQuestControl();
            }
            return _instance;
        }
    }

    //任务引导已做完, 等界面关闭时完成任务
    public bool shouldFinish;

    //当前主线任务(服务器任务数据, 完成后被移除时仍留着用来领奖)
    public PlayerDailyTaskData currTaskData;

    /// <summary>
    /// Set by goNpc. QuestDialogStart uses it to pick config.message and passes it as the dialog
    /// window's first argument.
    /// </summary>
    private int _step;

    public void guidFinish()
    {
        shouldFinish = false;
        MainQuestData q = GameData.instance.myPlayer.currQuestData;
        // This makes the next CheckQuestStep take the finish branch to the NPC instead of passing
        // the quest to GuidControl.
        q.isGuid = false;
        q.isQuestFinish = true;
    }

    public void checkQuestShouldFinish()
    {
        MainQuestData q = GameData.instance.myPlayer.currQuestData;
        // The quest finishes when shouldFinish is set, or when this guide quest's guidid is
        // already among the player's finished guides.
        if (shouldFinish || (q.isGuid && q.config != null && GameData.instance.myPlayer._finishGuids.Contains(q.config.guidid)))
        {
            guidFinish();
        }
    }

    public void CheckQuestStep(int questId)
    {
        MainQuestData q = GameData.instance.myPlayer.currQuestData;
        if (q.config == null || q.config.id != questId)
        {
            q.config = GameData.instance.configData.getMainQuestById(questId);
        }
        PlayerDailyTaskData task = GameData.instance.myPlayer.dailyTask.getDailyTask(questId);
        // A null task leaves currTaskData unchanged instead of clearing it.
        if (task != null)
        {
            currTaskData = task;
        }
        // Stops when there is no config, no task has been seen, or the kept task belongs to
        // another quest, so a stale task is never marked finished.
        if (q.config == null || currTaskData == null || currTaskData.config.id != questId)
        {
            return;
        }
        if (task == null)
        {
            //已完成: 服务器已把任务移除
            currTaskData.state = 2;
        }

        if (q.isGuid)
        {
            //引导任务: 由引导带着做
            GuidControl.instance.checkGuid();
            return;
        }
        // Here state 2 is read as finished and state 1, below, as in progress.
        if (currTaskData.state == 2)
        {
            q.isQuestFinish = true;
        }
        if (q.isQuestFinish)
        {
            goNpc(MainQuestEnum.OverQuest);
        }
        else if (q.isProceedQuest || currTaskData.state == 1)
        {
            // Setting isProceedQuest keeps later calls on this branch even after state leaves 1.
            q.isProceedQuest = true;
            if (!q.isFinishChat)
            {
                goNpc(MainQuestEnum.ProceedQuest);
            }
            else
            {
                // Once the proceed dialog is done, taskUi picks the gain-way config that opens the
                // task's UI. If there is no config, nothing opens.
                GoodsGainWayConfig gc = GameData.instance.configData.getGoodsGainWayById(currTaskData.config.taskUi);
                if (gc != null)
                {
                    GainWayIcon.gotoUIByConfig(gc, "pre_ui_npc_dialog_ui");
                }
            }
        }
        else
        {
            q.isStartQuest = true;
            goNpc(MainQuestEnum.StartQuest);
        }
    }

    //走到任务NPC, 到了再对话
    private void goNpc(int step)
    {
        _step = step;
        // The NPC's pos[0] and pos[2] become the 2D move target.
        NpcConfig npc = GameData.instance.configData.mainMap.Find(n => n.id == currTaskData.config.npcid);
        if (npc == null)
        {
            QuestDialogStart(null);
            return;
        }
        MainMapControl.instance.autoMoveQuestNpc(new Vector2(npc.pos[0], npc.pos[2]));
    }

    public void QuestDialogStart(object info)
    {
        //NPC说这一步的任务描述
        NPCQuestInfoConfig npc = GameData.instance.configData.getQuestInfoByNpcId(currTaskData.config.npcid);
        // One dialog line: the NPC id as text, the display name, and this step's message.
        string[][] mes = new string[][] { new string[] { npc.npcid + string.Empty, npc.dName, GameData.instance.myPlayer.currQuestData.config.message[_step] } };
        UIManager.instance.loadWindow("pre_ui_npc_dialog_ui", new object[] { _step, mes }, null, null, true, true, 0.5f, 3);
    }

    public PlayerDailyTaskData getCurTaskByNpc(int npcId)
    {
        // Returns the first type-3 task whose NPC matches and whose level limit the player meets,
        // or null if there is none.
        foreach (PlayerDailyTaskData t in GameData.instance.myPlayer.dailyTask.getTackListByType(3))
        {
            if (t.config.npcid == npcId && t.config.limitlv <= GameData.instance.myPlayer.playerLevel)
            {
                return t;
            }
        }
        return null;
    }
}
