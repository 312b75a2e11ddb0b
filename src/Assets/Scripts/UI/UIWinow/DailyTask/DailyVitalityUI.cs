/*
 * Shows the daily vitality page: a progress bar and number for the player's day activity, a row of
 * reward slots, and the list of tasks that grant activity. initComponent pairs each reward slot
 * with an ActiveConfig by index and subscribes to the reward and task events. Every event and
 * every model update funnels into UpdateActivePage, which marks the reward states and then
 * rebuilds the task list in a coroutine. The static curRewardId lets one claimed reward show as
 * claimed for a single refresh even before the claimed list contains it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyVitalityUI : WindowBase
{
    public const int REWARD_LEN = 5;
    private UIScrollView _view;
    private UIGrid _grids;
    private UILabel _activeValue;
    private Transform[] _rewards;
    private GameObject _dailyTask;
    private List<TaskIcon> _icons;
    private List<DailyRewardIcon> _rewardIcons;
    private UISprite _dailyProgress;

	public static bool isDailyVitalityOpen = false;

    public DailyVitalityUI()
    {
    }
    
    public override void initComponent()
    {
        base.initComponent();

        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grids = _transform.Find("view/grid").GetComponent<UIGrid>();
        _dailyProgress = _transform.Find("dailyProgress").GetComponent<UISprite>();
        // Slots are the children named reward1, reward2 and so on, and slot i takes the i-th
        // ActiveConfig.
        _rewards = TransformUtil.getChildsByPreName(_transform.Find("rewards"), "reward", 1);
        _activeValue = _transform.Find("activeNum").GetComponent<UILabel>();
        _dailyTask = _grids.transform.Find("item").gameObject;
        _dailyTask.transform.parent = _transform;
		_dailyTask.transform.localScale = Vector3.one;
        _dailyTask.SetActive(false);
        _icons = new List<TaskIcon>();
        _rewardIcons = new List<DailyRewardIcon>();
        ActiveConfig[] acs = GameData.instance.configData.getAllActiveConfig();
        DailyRewardIcon ai;
        for (int i = 0; i < _rewards.Length; i++)
        {
            ai = new DailyRewardIcon(_rewards[i]);
            ai.UpdateByData(acs[i]);
            _rewardIcons.Add(ai);
        }
        curRewardId = -1;

        addUpdateEvent("task_reward_change", RewardsHandler);
        addUpdateEvent("daily_task_change", RewardsHandler);
        addUpdateEvent("task_reward_ok", getRewardsOk);

    }

    public static ActiveConfig curActive;

    //当前领取的 任务ID
    public static int curRewardId;
    public override void close()
    {
        base.close();
        isDailyVitalityOpen = false;
        GainItemManager.instance.mode = GainItemManager.DAILY_VITALITY_REWORD;
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        UpdateActivePage();
    }


    /// <summary>
    /// 领取成功之后提示获得什么东西
    /// </summary>
    /// <param name="e"></param>
    public void getRewardsOk(EventBase e)
    {
        // curActive must already be set when this event arrives, because its reward feeds the
        // goods tips window.
        UIManager.instance.loadWindow("pre_ui_goods_tips", curActive.reward);

        UpdateActivePage();
    }

    public void RewardsHandler(EventBase e)
    {
        UpdateActivePage();
    }

    public void UpdateActivePage()
    {
        List<int> rewardIds = GameData.instance.myPlayer.dailyTask.getAllActiveRewards();
        // The claimed list returned here gets curRewardId appended, so a reward held there counts
        // as claimed even when the list lacks it.
        if (curRewardId > 0 && !rewardIds.Contains(curRewardId))
            rewardIds.Add(curRewardId);
        for(int i=0;i<_rewardIcons.Count;i++)
        {
            // The order matters: a reached threshold first marks the slot as unclaimed, then a
            // match in the claimed list overrides that. Slots below their threshold and not
            // claimed get no call and keep their previous state.
            if (GameData.instance.myPlayer.dayActive >= _rewardIcons[i]._myConfig.active)
            {
                _rewardIcons[i].geted(false);
            }
            for(int j=0;j<rewardIds.Count;j++)
            {
                if (_rewardIcons[i]._myConfig.id == rewardIds[j])
                {
                    _rewardIcons[i].geted(true);
                    break;
                }
            }
        }
        // The fill is measured against 100, so a dayActive of 45 fills the bar to 0.45.
        _dailyProgress.fillAmount = GameData.instance.myPlayer.dayActive/100f;
        StartCoroutine(UpdateTask());
    }
    public IEnumerator UpdateTask()
    {
        _icons.Clear();
        _activeValue.text = GameData.instance.myPlayer.dayActive.ToString();
        TransformUtil.destroyAllChild(_grids.transform);
        List<PlayerDailyTaskData> dtc = GameData.instance.myPlayer.dailyTask.getAllTask();
        for (int i = 0; i < dtc.Count; i++)
        {
            // Tasks that grant no activity are left out of this list.
            if (dtc[i].config.active <= 0)
                continue;

            GameObject obj = NGUITools.AddChild(_grids.gameObject, _dailyTask);
            obj.name = i.ToString();
            TaskIcon icon = new TaskIcon(obj.transform);
            // The split background follows the index in the full task list, not the shown rows, so
            // it appears for i = 1, 3, 5 and so on.
            icon._splitBg.gameObject.SetActive(((i + 1) % 2) == 0);
            icon.UpdateBydata(dtc[i]);
            _icons.Add(icon);
            obj.SetActive(true);
        }
        yield return 0;
        _grids.repositionNow = true;
        yield return 0;
        _view.ResetPosition();
        // Cleared only after the rebuild, so the extra claimed mark lasts for one refresh.
        curRewardId = -1;
    }
}
