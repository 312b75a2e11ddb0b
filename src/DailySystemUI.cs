/*
 * Runs a two-page daily window selected by tabs. Page1 holds activity buttons with lock overlays
 * and red-dot count tips. Page2 holds the vitality view: a progress bar, reward slots and a task
 * list. Selecting tab 1 only sends message 621; Page2 is filled and shown by UpdateActivePage when
 * the task or reward events arrive. The static curRewardId is read there and cleared to -1 after
 * the task list is rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailySystemUI : WindowBase
{
    private List<DailySystemBtn> _dBtns = new List<DailySystemBtn>();
    /// <summary>
    /// Holds one activity button's unlock level. It shows the lock overlay with the level text
    /// while the player's level is below that value. configLockState runs again on every
    /// updateByModle, so level-ups take effect.
    /// </summary>
    private class DailySystemBtn
    {
        public int openLv;
        private UILabel _lockText;
        private Transform _lockObj;

        public DailySystemBtn(UIButton btn, int openLv)
        {
            this.openLv = openLv;
            this._lockObj = btn.transform.Find("lock");
            this._lockText = _lockObj.transform.Find("lv").GetComponent<UILabel>();
            this.configLockState();
        }

        public void configLockState()
        {
            _lockObj.gameObject.SetActive(GameData.instance.myPlayer.playerLevel < openLv);
            this._lockText.text = openLv.ToString() + "级开放";
        }
    }
    private UIButton[] _btns;
    private GameObject _page1;
    private GameObject _page2;
    private UIToggle[] _tabs;
    private int _currIndex;
    private Transform[] _playTips;
    private GameObject _activeTip;

    private List<DailyRewardIcon> _rewardIcons;
    private TweenProgressBar _dailyProgress;

    private List<TaskIcon> _icons;
    private Transform[] _rewards;
    private GameObject _dailyTask;
    private UILabel _activeValue;
    private UIScrollView _view;
    private UIGrid _grids;
    /// <summary>
    /// When positive, UpdateActivePage treats this id as claimed; it is set to -1 at init and after
    /// each UpdateTask rebuild.
    /// </summary>
    public static int curRewardId = 0;

    /// <summary>
    /// Set when the vitality tab is selected and cleared on close.
    /// </summary>
    public static bool isDailyVitalityOpen = false;
    public override void initComponent()
    {
        base.initComponent();
        this._page1 = this._transform.Find("Page1").gameObject;
        this._page2 = this._transform.Find("Page2").gameObject;

        _activeTip = _transform.Find("activeTip").gameObject;
        _activeTip.SetActive(true);

        this._playTips = _page1.transform.Find("playTips").getChildsByPreName("0", 1);
        // Moving the last tip under the window root keeps its visibility independent of Page1,
        // which is hidden while Page2 is shown.
        _playTips[_playTips.Length - 1].parent = this._transform; 
        this._btns = this._page1.transform.Find("boxes").getChildComponentByPreName<UIButton>("box");
        // Levels come in button order, so unlock[i] must match _btns[i] and the case numbers in
        // clickHandler.
        List<int> unlock = getBtnUnLockLevels();
        for (int i = 0; i < this._btns.Length; i++)
        {
            _dBtns.Add(new DailySystemBtn(this._btns[i], unlock[i]));
            EventDelegate.Add(_btns[i].onClick, clickHandler);

           
        }
        this._tabs = this._transform.Find("top").transform.getChildComponentByPreName<UIToggle>("tab");
        for (int i = 0; i < this._tabs.Length; i++)
        {
            EventDelegate.Add(_tabs[i].onChange, new EventDelegate(changePage));
            // Starting every tab off means the switch of tab 0 to on in updateByModle raises
            // onChange.
            _tabs[i].value = false;
        }

        _dailyProgress = this._page2.transform.Find("progressBar").GetComponent<TweenProgressBar>();

        curRewardId = -1;
        _icons = new List<TaskIcon>();
        _dailyTask = _page2.transform.Find("iconPre").gameObject;

        _activeValue = _page2.transform.Find("activeValue").GetComponent<UILabel>();
        _dailyTask.SetActive(false);
        _rewards = _page2.transform.Find("rewards").getChildsByPreName("item", 1);
        _rewardIcons = new List<DailyRewardIcon>();

        ActiveConfig[] conf = GameData.instance.configData.getAllActiveConfig();
        // Configs are taken by slot order, so the config array needs at least as many entries as
        // there are "item" children.
        for (int i = 0; i < _rewards.Length; i++)
        {
            DailyRewardIcon d = new DailyRewardIcon(_rewards[i]);
            d.UpdateByData(conf[i]);
            _rewardIcons.Add(d);
        }

        _view = _page2.transform.Find("view").GetComponent<UIScrollView>();
        _grids = _page2.transform.Find("view/grid").GetComponent<UIGrid>(); 
        // Reward and task changes refresh Page2 and the activity tip; a completed claim refreshes
        // Page2 only.
        addUpdateEvent("task_reward_change", RewardsHandler);
        addUpdateEvent("daily_task_change", RewardsHandler);
        addUpdateEvent("task_reward_ok", getRewardsOk);
        
    }



    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        for (int i = 0; i < this._dBtns.Count; i++)
        {
            this._dBtns[i].configLockState();
        }
        this._currIndex = 0;
        // Setting a toggle that is already on raises no onChange, so in that case the page is
        // selected directly.
        if (this._tabs[this._currIndex].value)
        {
            selectPage(_currIndex);
        }
        else
        {
            this._tabs[this._currIndex].value = true;
        }

        checkAllTips();


    }

    public override void close()
    {
        base.close();
        isDailyVitalityOpen = false;
    }
    public void RewardsHandler(EventBase e)
    {

        UpdateActivePage();
        _activeTip.SetActive(this.hasHuoyueReward());

       
    }
    public void getRewardsOk(EventBase e)
    {
        UpdateActivePage();
    }

    public void UpdateActivePage()
    {
        List<int> datas = GameData.instance.myPlayer.dailyTask.getAllActiveRewards();
        // The recorded id counts as claimed even when the player's reward list does not contain
        // it.
        if (DailySystemUI.curRewardId > 0 && !datas.Contains(DailySystemUI.curRewardId))
        {
            datas.Add(DailySystemUI.curRewardId);
        }
        for (int i = 0; i < _rewardIcons.Count; i++)
        {
            // A slot whose threshold is met first shows "getIt", then switches to "empty" if its
            // id is in the claimed list. A slot that meets neither keeps whatever state it had
            // before. For example, with 60 activity and thresholds 30 and 90, only the first slot
            // can change.
            if (GameData.instance.myPlayer.dayActive >= _rewardIcons[i]._myConfig.active)
            {
            _rewardIcons[i].geted(false);
            }
            for (int j = 0; j < datas.Count; j++)
            {
                if (_rewardIcons[i]._myConfig.id == datas[j])
                {
                    _rewardIcons[i].geted(true);
         
                    break ;
                }
             
          
            }
        }
        

        // The bar tweens from 0 to activity over 100, so 45 activity fills it to 0.45.
        starProgressBarReset(0, (float)GameData.instance.myPlayer.dayActive / 100f);       
        
        StartCoroutine(UpdateTask());
        this._page2.SetActive(true);
        this._page1.SetActive(false);
    }

    private void starProgressBarReset(float from, float to)
    {
        _dailyProgress.from = from;
        _dailyProgress.to = to;
        _dailyProgress.ResetToBeginning();
        _dailyProgress.Play();
    }
    //判断情况下活跃度奖励图标是否显示点
    private bool hasHuoyueReward()
    {
        Boolean b = false;
        // The dot shows only from level 11, and only when some type-1 task has state 2.
        if (GameData.instance.myPlayer.playerLevel >= 11)
        {
            List<PlayerDailyTaskData> datas = GameData.instance.myPlayer.dailyTask.getTackListByType(1);
            for (int i = 0; i < datas.Count; i++)
            {

                if (datas[i].state == 2)  
                {
                    b = true;
                    break;
                }
            }
        }

        return b;
    }
    public IEnumerator UpdateTask()
    {
        _icons.Clear();
        _activeValue.text = GameData.instance.myPlayer.dayActive + string.Empty;
        // The grid is cleared and refilled with one row for each task whose config gives more than
        // 0 activity. Rows are named by their index in the full task list, so names can skip
        // numbers.
        _grids.transform.destroyAllChild();
        List<PlayerDailyTaskData> dtc = GameData.instance.myPlayer.dailyTask.getAllTask();
        for (int i = 0; i < dtc.Count; i++) {
            if(dtc[i].config.active<=0) continue;
            GameObject obj = NGUITools.AddChild(_grids.gameObject, _dailyTask);
            obj.name = i.ToString();
            TaskIcon icon = new TaskIcon(obj.transform);
            icon.UpdateBydata(dtc[i]);
            _icons.Add(icon);
            obj.SetActive(true);
        }
        // The grid is repositioned one frame after the rows are added, and the scroll view is
        // reset one frame after that.
        yield return 0;
        _grids.repositionNow = true;

        yield return 0;

        _view.ResetPosition();
        curRewardId = -1;

    }



    private void changePage()
    {
        // onChange fires for the tab turning off as well as the one turning on; only the one
        // turning on selects a page.
        if (UIToggle.current != null && UIToggle.current.value == false)
        {
            return;
        }

        int index = this._tabs.getIndexOfInArray<UIToggle>(UIToggle.current);
        selectPage(index);
    }
    private void selectPage(int index)
    {
        _currIndex = index;

        switch (index)
        {
            case 0:
                _page1.SetActive(true);
                _page2.SetActive(false);
                break;
            case 1:
                _page1.SetActive(false);
                // This only requests data; Page2 is activated later by UpdateActivePage.
                NetManager.instance.sendProtoParams(621u);
                isDailyVitalityOpen = true;
                break;
            default:
                break;
        }

    }
    //获取解锁所有按钮的等级
    private List<int> getBtnUnLockLevels()
    {
        List<int> list = new List<int>();        
        list.Add(GameData.instance.configData.getTeamDungeonMinEnterLv());
        list.Add(GameData.instance.configData.getGoodsGainWayById(24).limitLv);
        list.Add(GameData.instance.configData.getGoodsGainWayById(4).limitLv);
        list.Add(GameData.instance.configData.getIronDungeonMinEnterLv());
        list.Add(GameData.instance.configData.getTempleMinEnterLv());
        list.Add(GameData.instance.configData.getGoodsGainWayById(3).limitLv);
        list.Add(GameData.instance.configData.getGoodsGainWayById(9).limitLv);
        list.Add(GameData.instance.configData.getGoodsGainWayById(8).limitLv);
        
        return list;
    }


    //检测所有需要显示小红点按钮是否显示
    private void checkAllTips()
    {

        
        // All tips are hidden first, so a tip stays off unless its gain way is unlocked and its
        // count is positive. For example, if gain way 4 is unlocked and getPowerTime(1) returns 3,
        // tip 0 shows "3". Each tip pairs a fixed gain-way id with a fixed getPowerTime argument.
        for (int i = 0; i < this._playTips.Length; i++)
        {
            this._playTips[i].gameObject.SetActive(false);
        }
        int currLevel = GameData.instance.myPlayer.playerLevel;
        int num = 0;
        if (GameData.instance.configData.getGoodsGainWayById(4).limitLv <= currLevel)
        {
         
            num = GameData.instance.myPlayer.vipData.getPowerTime(1);
            this._playTips[0].gameObject.SetActive(num > 0);
            
            if (num > 0)
            {
                this._playTips[0].GetComponentInChildren<UILabel>().text = num + string.Empty;
            }
        }

        if (GameData.instance.configData.getGoodsGainWayById(24).limitLv <= currLevel)
        {

            num = GameData.instance.myPlayer.vipData.getPowerTime(2);
            this._playTips[1].gameObject.SetActive(num > 0);
            
            if (num > 0)
            {
                this._playTips[1].GetComponentInChildren<UILabel>().text = num + string.Empty;
            }
        }

        if (GameData.instance.configData.getGoodsGainWayById(6).limitLv <= currLevel)
        {
          
            num = GameData.instance.myPlayer.vipData.getPowerTime(5);
            this._playTips[2].gameObject.SetActive(num > 0);
            if (num > 0)
            {
                this._playTips[2].GetComponentInChildren<UILabel>().text = num + string.Empty;
            }
        }

        if (GameData.instance.configData.getGoodsGainWayById(3).limitLv <= currLevel)
        {
        
            num = GameData.instance.myPlayer.vipData.getPowerTime(4);
            this._playTips[3].gameObject.SetActive(num > 0);
            
            if (num > 0)
            {
                this._playTips[3].GetComponentInChildren<UILabel>().text = num + string.Empty;
            }
        }

        if (GameData.instance.configData.getGoodsGainWayById(7).limitLv <= currLevel)
        {
   
            num = GameData.instance.myPlayer.vipData.getPowerTime(3);
            this._playTips[4].gameObject.SetActive(num > 0);
            
            if (num > 0)
            {
                this._playTips[4].GetComponentInChildren<UILabel>().text = num + string.Empty;
            }
        }

		if (GameData.instance.configData.getGoodsGainWayById(8).limitLv <= currLevel)
		{
			num = GameData.instance.myPlayer.vipData.getPowerTime(6);
			this._playTips[6].gameObject.SetActive(num > 0);
			if (num > 0)
			{
				this._playTips[6].GetComponentInChildren<UILabel>().text = num + string.Empty;
			}
		}

		if (GameData.instance.configData.getGoodsGainWayById(9).limitLv <= currLevel) 
		{
			num = GameData.instance.myPlayer.vipData.getPowerTime(7);
			this._playTips[7].gameObject.SetActive(num > 0);
			if (num > 0)
			{
				this._playTips[7].GetComponentInChildren<UILabel>().text = num + string.Empty;
			}
		}
        // Tip 8 is the summary dot, turned on when any other tip is active; it was hidden above,
        // so it cannot trigger itself.
        for (int i = 0; i < this._playTips.Length; i++)
        {
            if (this._playTips[i].gameObject.activeSelf)
            {
                this._playTips[8].gameObject.SetActive(true);
                break;
            }
        }

        _activeTip.SetActive(this.hasHuoyueReward());
    }
    
    private void clickHandler()
    {
        // The button's index picks both its lock level and its switch case. A locked button does
        // nothing.
        int index = _btns.getIndexOfInArray<UIButton>(UIButton.current);
        if (_dBtns[index].openLv > GameData.instance.myPlayer.playerLevel)
        {
            return;
        }
        switch (index)
        {
            case 0:
                // Cases 0 and 6 open the team hall once message 1104 answers the 1103 request,
                // with tab 0 and tab 1 respectively.
                UIUtil.loadUIAfterProto(1104u, "pre_ui_team_hall", new int[] { 0, -1 }, null, null, true, true);
                NetManager.instance.sendProtoParams(1103u);
                break;
                //英雄挑战
            case 1:
                // If challenge info is already loaded, the window opens at once; otherwise it
                // opens after message 218 answers 217.
                if (HeroChallengeProtoHandler.challengeInfoInited)
                {
                    UIManager.instance.loadWindow("pre_ui_hero_challenge", null);
                }
                else
                {
                    NetManager.instance.sendProtoParams(217u);
                    UIUtil.loadUIAfterProto(218u, "pre_ui_hero_challenge");
                }
                break;
            //金钱
            case 2:
                ActivityFlowController.instance.prepareActivity(DungeonType.MoneyDungeon);
                break;
            case 3:
                ActivityFlowController.instance.prepareActivity(DungeonType.IronDungeon);
                break;
            case 4:
                ActivityFlowController.instance.prepareActivity(DungeonType.StrikeDungeon);
                break;
            //pvp
            case 5:
                UIUtil.openUI("pre_ui_pk_main", "1");
                break;
            case 6:
                UIUtil.loadUIAfterProto(1104u, "pre_ui_team_hall", new int[] { 1, -1 }, null, null, true, true);
                NetManager.instance.sendProtoParams(1103u);
                break;
            case 7:
                UIUtil.openUI("pre_ui_pvp_ui", null);
                break;
            default:
                break;
        }
    }
}
