/*
 * Handles daily-task and offer-task messages from the server. Handlers write into
 * GameData.instance.myPlayer.dailyTask and offerTask and dispatch MVC events so task views redraw.
 * info replaces the whole daily list, update changes a single task, and getReward passes each
 * reward id to dailyTask.setRewards. Both daily-task handlers also call
 * MainMapControl.instance.updateNpcTip after dispatching, so the map's NPC markers follow every
 * list change.
 */
using System;

public class TaskProtoHandler
{
    public TaskProtoHandler()
    {
    }
    #region 任务相关
    public static void regist()
    {
        //日常任务info
        NetManager.instance.registProtoCallback(622, info);
        //日常任务update
        NetManager.instance.registProtoCallback(623, update);
        //领取日常任务奖励
        NetManager.instance.registProtoCallback(629, getReward);
        //领取日常任务奖励 ok
        NetManager.instance.registProtoCallback(626, getRewardOk);
        NetManager.instance.registProtoCallback(627, getRewardError);
        //悬赏任务，刷新命令
        NetManager.instance.registProtoCallback(635, taskRefreshOk);
        NetManager.instance.registProtoCallback(636, taskRefreshError);
        //悬赏任务，接受任务
        NetManager.instance.registProtoCallback(633, taskAcceptError);
        //我的任务列表
        NetManager.instance.registProtoCallback(631, taskOfferTaskList);
        //完成一个悬赏任务
        NetManager.instance.registProtoCallback(639, taskFinishError);
    }

    /// <summary>
    /// clearTask runs first, so the message replaces the whole daily list. Entries with state 3 are
    /// dropped and never stored. The event carries null because the whole list changed.
    /// </summary>
    static void info(DynamicObj obj)
    {
        GameData.instance.myPlayer.dailyTask.clearTask();
        DynamicObj[] tasks = (DynamicObj[])obj["count"];
        for (int i = 0; i < tasks.Length; i++)
        {
            // The (uint) cast unboxes, so taskid must arrive as a boxed uint. It is then converted
            // to int for dailyTask.
            uint taskid = (uint)tasks[i]["taskid"];
            int process = Convert.ToInt32(tasks[i]["process"]);
            int state   = Convert.ToInt32(tasks[i]["state"]);
            if (state == 3){
                continue;
            }
            GameData.instance.myPlayer.dailyTask.setPlayerDailyTask(Convert.ToInt32(taskid), process, state);
        }
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("daily_task_change",null));
        //更新Npc主界面状态
        MainMapControl.instance.updateNpcTip();
    }

    /// <summary>
    /// State 2 removes the task and dispatches daily_task_change with a null task. Any other state
    /// stores the process and state and sends the returned PlayerDailyTaskData; for example, state
    /// 1 with process 3 updates that task's progress.
    /// </summary>
    static void update(DynamicObj obj)
    {
        uint taskid = (uint)obj["taskid"];
        int process = Convert.ToInt32(obj["process"]);
        int state = Convert.ToInt32(obj["state"]);
        PlayerDailyTaskData task = null;
        if (state == 2)
        {
            GameData.instance.myPlayer.dailyTask.removePlayerDailytask(Convert.ToInt32(taskid));
        }
        else
        {
            task = GameData.instance.myPlayer.dailyTask.setPlayerDailyTask(Convert.ToInt32(taskid), process, state);
        }
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("daily_task_change", task));
        //更新Npc主界面状态
        MainMapControl.instance.updateNpcTip();
    }

    /// <summary>
    /// Each rewardid is passed to setRewards without clearing anything first, then
    /// task_reward_change is dispatched once.
    /// </summary>
    static void getReward(DynamicObj obj)
    {
        DynamicObj[] re = (DynamicObj[])obj["count"];
        for (int i = 0; i < re.Length; i++)
        {
            GameData.instance.myPlayer.dailyTask.setRewards(Convert.ToInt32(re[i]["rewardid"]));
        }
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("task_reward_change", null));
    }

    static void getRewardOk(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("task_reward_ok", null));
    }

    static void getRewardError(DynamicObj obj)
    { 
    
    }

    /// <summary>
    /// Each entry becomes a two-element array [taskid, state]; for example, two tasks give
    /// {{101,0},{102,1}}. The array goes to offerTask.SetData together with finish_num and
    /// last_fresh_time, and then offerTaskInfo is dispatched.
    /// </summary>
    static void taskOfferTaskList(DynamicObj obj)
    {
        DynamicObj[] tasks = (DynamicObj[])obj["count"];
        int[][] taskList = new int[tasks.Length][];
        bool needWaitRefresh =false;
        for (int i = 0; i < tasks.Length; i++)
        {
            int[] task = new int[2];
            task[0] = Convert.ToInt32(tasks[i]["taskid"]);
            task[1] = Convert.ToInt32(tasks[i]["state"]);
            if (task[1] == 1)
            {
                needWaitRefresh = true;
            }
            taskList[i] = task;
        }
        GameData.instance.myPlayer.offerTask.SetData(Convert.ToInt32(obj["finish_num"]), Convert.ToInt32(obj["last_fresh_time"]), taskList);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("offerTaskInfo", null));
    }

    /// <summary>
    /// Forwards the failure as offerAcceptError; no task data changes.
    /// </summary>
    static void taskAcceptError(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("offerAcceptError", null));
    }

    static void taskRefreshOk(DynamicObj obj)
    { }

    static void taskRefreshError(DynamicObj obj)
    { }

    /// <summary>
    /// Only shows a tooltip; offerTask is left unchanged.
    /// </summary>
    static void taskFinishError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("操作失败");
    }
    #endregion
}
