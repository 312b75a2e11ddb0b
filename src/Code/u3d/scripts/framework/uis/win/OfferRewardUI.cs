/*
 * Shows the list of offer tasks. Opening the window sends request 630, and the offerTaskInfo event
 * rebuilds one OfferIcon row for each entry of offerTask.offerData. The window then shows either a
 * refresh countdown page or a fast-finish button, depending on whether any offer is accepted. Each
 * OfferIcon runs its own accept, go-to-dungeon and claim buttons and sends its own requests; the
 * window only refreshes their button states when daily task data changes. goToByOffer is a static
 * flag that a row sets just before entering a dungeon, and it is cleared when the window opens.
 */
using System;
using System.Collections.Generic;
public class OfferRewardUI : WindowBase
{
    /// <summary>
    /// Diamond cost per accepted offer in fastFinish; for example, two accepted offers cost 40.
    /// </summary>
    public const int DIAMOND = 20;
    private UIGrid _offerGrid;
    private UnityEngine.GameObject _offerItem;

    private UILabel _finishCount;
    private UILabel _refreshTime;

    private UIButton _refreshBtn;
    private UIButton _fastFinishBtn;

    /// <summary>
    /// One OfferIcon per grid row, in the same order as _offerConfig; it is cleared and refilled
    /// together with the grid in initOfferData.
    /// </summary>
    private List<OfferIcon> _offerData;
    /// <summary>
    /// Rows of offerTask.offerData: index 0 is a daily task id and index 1 is the offer state.
    /// State 0 shows the accept button, 1 counts as accepted, and 2 or more shows the finished
    /// overlay.
    /// </summary>
    private int[][] _offerConfig;

    private UnityEngine.GameObject _refreshPage;

    //是否可以刷新
    private bool isHaveOffer = false;
    /// <summary>
    /// Static so other code can read it. Only OfferIcon sets it true, just before it sends the
    /// dungeon request; it is cleared when the window opens and when a row's go button is pressed.
    /// </summary>
    public static bool goToByOffer = false; //悬赏活跃度数据刷新
    /// <summary>
    /// Caches the template row and hides it, so only clones made by createData appear. The three
    /// events registered here are the only path by which server data reaches the grid.
    /// </summary>
    public override void initComponent()
    {
        base.initComponent();
        _offerGrid = _transform.Find("offerGrid").GetComponent<UIGrid>();
        _offerItem = _transform.Find("offerItem").gameObject;
        _offerItem.SetActive(false);
        _refreshPage = _transform.Find("refreshPage").gameObject;
        _finishCount = _transform.Find("refreshPage/finishCount").GetComponent<UILabel>();
        _refreshTime = _transform.Find("refreshPage/refreshTime").GetComponent<UILabel>();
        _refreshBtn = _transform.Find("refreshPage/refreshBtn").GetComponent<UIButton>();
        _fastFinishBtn = _transform.Find("fastFinishBtn").GetComponent<UIButton>();
        _offerData = new List<OfferIcon>();
        EventDelegate.Add(_refreshBtn.onClick, refreshHandler);
        EventDelegate.Add(_fastFinishBtn.onClick, fastFinish);

        addUpdateEvent("offerTaskInfo", initOfferData);
        addUpdateEvent("offerAcceptError", acceptRrror);
        addUpdateEvent("daily_task_change", TaskInfoHandler);

    }

    /// <summary>
    /// Below level 12 the window closes at once, without calling the base update. Otherwise it
    /// resets goToByOffer and puts GainItemManager in mode 3 until close restores 2. It then sends
    /// request 630; the grid itself is only built in initOfferData.
    /// </summary>
    public override void updateByModle(object initData)
    {
        if (GameData.instance.myPlayer.playerLevel < 12)
        {
            ToolTipManager.instance.showNormalMes("12级解锁");
            closeWin();
            return;
        }
        base.updateByModle(initData);
        goToByOffer = false;
        GainItemManager.instance.mode = 3;
        NetManager.instance.sendProtoParams(630u);
    }

    public override void close()
    {
        base.close();
        GainItemManager.instance.mode = 2;
        // Stops the one-second countdown that initOfferData may have started, so it does not keep
        // running after the window closes.
        TimerUtil.instance.unregistRepeatFunc(calcTimeToRefresh);
    }

    /// <summary>
    /// Rebuilds the whole list from offerTask.offerData: destroys the old rows, creates one row per
    /// entry and sets isHaveOffer if any entry has state 1. With no accepted offer, the refresh
    /// page and a one-second countdown are shown; otherwise the countdown is stopped and the
    /// fast-finish button is shown. For example, states {0, 1, 0} make isHaveOffer true and hide
    /// the refresh page.
    /// </summary>
    private void initOfferData(EventBase e)
    {
        // Runs once immediately, so the label is filled before the first timer tick.
        calcTimeToRefresh();
        isHaveOffer = false;
        _finishCount.text = string.Empty + GameData.instance.myPlayer.offerTask.offerNum;
        _offerConfig = GameData.instance.myPlayer.offerTask.offerData;
        TransformUtil.destroyAllChild(_offerGrid.transform);
        _offerData.Clear();
        for (int i = 0; i < _offerConfig.Length; i++)
        {
            if (_offerConfig[i][1] == 1)
            {
                isHaveOffer = true;
            }
            DailyTaskConfig config = GameData.instance.configData.getDailyTask(_offerConfig[i][0]);
            createData(config, _offerConfig[i][1]);
        }
        // Repositions the grid after its children have been replaced.
        _offerGrid.repositionNow = true;
        if (!isHaveOffer)
            //开启定时
            TimerUtil.instance.registRepeatFunc(calcTimeToRefresh, 1f, -1);
        else
            TimerUtil.instance.unregistRepeatFunc(calcTimeToRefresh);
        _refreshPage.SetActive(!isHaveOffer);
        // Fast finish is shown exactly when the refresh page just set above is hidden, so only one
        // of the two is visible.
        _fastFinishBtn.gameObject.SetActive(!_refreshPage.activeSelf);
    }

    /// <summary>
    /// Handles a rejected accept. After the message, rebuilding from the stored offerData replaces
    /// the row whose buttons acceptHandler had already switched.
    /// </summary>
    private void acceptRrror(EventBase e)
    {
        ToolTipManager.instance.showNormalMes("请先通关副本");
        initOfferData(e);
    }

    /// <summary>
    /// Only touches rows whose daily task has reached state 2. Each such row gets
    /// UpdateByDailyTaskData with offer state 1, which shows its claim button and hides its go
    /// button. Rows in other states keep their current buttons.
    /// </summary>
    private void TaskInfoHandler(EventBase e)
    {
        _offerConfig = GameData.instance.myPlayer.offerTask.offerData;
        PlayerDailyTaskData temp = null;
        //查出状态为接取的任务，目前只有一个状态更新
        for (int i = 0; i < _offerConfig.Length; i++)
        {
            temp = GameData.instance.myPlayer.dailyTask.getDailyTask(_offerConfig[i][0]);
            if (temp != null && temp.state == 2)
            {
                //全部任务的UI数值状态更新
                for (int j = 0; j < _offerData.Count; j++)
                {
                    if (_offerData[j].config.id == temp.config.id)
                    {
                        _offerData[j].UpdateByDailyTaskData(1, temp);
                        break;
                    }
                }
            }
        }

    }
    //计算距离刷新的时间

    private void calcTimeToRefresh()
    {
        // Counts down to offerRefreshTime + 3600, converted by DateUtil. A remaining span of 1 h 5
        // min 3 s shows as 01:05:03. Once that moment has passed, it sends request 634 (the same
        // message a paid refresh sends) and leaves the label unchanged.
        DateTime offerInfo = DateUtil.ConvertIntDateTime(GameData.instance.myPlayer.offerTask.offerRefreshTime + 3600);
        DateTime serverTime = GameData.instance.serverTime;
        TimeSpan cha = offerInfo - serverTime;
        if (offerInfo < serverTime)
        {
            NetManager.instance.sendProtoParams(634u);
        }
        else
        {
            DateTime hasTime = DateUtil.ConvertIntDateTime(GameData.instance.myPlayer.offerTask.offerRefreshTime);
            _refreshTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", cha.Hours, cha.Minutes, cha.Seconds);
        }
    }

    /// <summary>
    /// Clones the hidden template under the grid, names it after the task id and wraps it in an
    /// OfferIcon whose buttons match the given offer state.
    /// </summary>
    private void createData(DailyTaskConfig config, int state)
    {
        UnityEngine.GameObject item = NGUITools.AddChild(_offerGrid.gameObject, _offerItem);
        item.SetActive(true);
        item.name = config.id + string.Empty;
        OfferIcon icon = new OfferIcon(item.transform);
        icon.UpdateByState(state, config);
        _offerData.Add(icon);
    }
    /// <summary>
    /// Blocks the paid refresh when the diamond balance is 50 or less. Otherwise it asks for
    /// confirmation, and refreshResultHandler sends 634 only if result 0 is chosen.
    /// </summary>
    private void refreshHandler()
    {
        if (GameData.instance.myPlayer.diamond - 50 <= 0)
        {
            ToolTipManager.instance.showNormalMes("钻石不足");
            return;
        }
        MessageBoxManager.instance.addMes("刷新需要消耗50钻石", refreshResultHandler, null, new int[] { 0, 1 });
    }

    /// <summary>
    /// Works out the fast-finish price. First it counts entries with offer state 1; a count of zero
    /// means nothing is accepted, and the balance check uses that count times DIAMOND. It then
    /// recounts only accepted entries whose daily task is at state 1, so tasks already at state 2
    /// are not charged. For example, two accepted offers with one at daily state 1 show 20 in the
    /// prompt. Request 638 is sent only after confirmation.
    /// </summary>
    private void fastFinish()
    {
        int needDiamond = 0;
        for (int i = 0; i < _offerConfig.Length; i++)
        {
            if (_offerConfig[i][1] == 1)
            {
                needDiamond += 1;
            }
        }
        if (needDiamond <= 0)
        {
            ToolTipManager.instance.showNormalMes("请先接任务");
            return;
        }
        if (GameData.instance.myPlayer.diamond - needDiamond * DIAMOND <= 0)
        {
            ToolTipManager.instance.showNormalMes("钻石不足");
            return;
        }
        if (isHaveOffer)
        {
            needDiamond = 0;
            for (int i = 0; i < _offerConfig.Length; i++)
            {
                if (_offerConfig[i][1] == 1)
                {
                    PlayerDailyTaskData temp = GameData.instance.myPlayer.dailyTask.getDailyTask(_offerConfig[i][0]);
                    if (temp != null && temp.state == 1)
                    {
                        needDiamond += 1;
                    }
                }
            }
            if (needDiamond <= 0)
            {
                ToolTipManager.instance.showNormalMes("没有可完成任务");
                return;
            }
        }

        MessageBoxManager.instance.addMes("快速完成消耗" + needDiamond * DIAMOND + "钻石", resultHandler, null, new int[] { 0, 1 });
    }

    /// <summary>
    /// Result 0 is the confirm choice in both message-box handlers; any other result does nothing.
    /// </summary>
    private void refreshResultHandler(int result, object param)
    {
        if (result == 0)
        {
            NetManager.instance.sendProtoParams(634u);
        }
    }
    private void resultHandler(int result, object param)
    {
        if (result == 0)
        {
            NetManager.instance.sendProtoParams(638u);
        }
    }
}
/// <summary>
/// Wraps one cloned row and keeps its buttons in line with the offer state. State 0 shows accept;
/// state 1 shows go until the reward can be claimed; a daily task at state 2 shows the claim
/// button; state 2 or more shows the finished overlay. It also fills the level sprites, description
/// and reward icons from a DailyTaskConfig, and sends the accept, dungeon and claim requests
/// itself.
/// </summary>
public class OfferIcon
{
    private UnityEngine.Transform _tf;
    private UILabel _desc;
    private UISprite _descBg;
    private UISprite _lv;
    private UISprite _lvBg;
    private UIGrid _rewards;

    private UIButton _getRewardBtn;
    private UIButton _goOfferBtn;
    private UIButton _acceptBtn;
    public UISprite _finishCollider;
    /// <summary>
    /// Set by UpdateByConfig. The handlers and OfferRewardUI.TaskInfoHandler match rows by its id,
    /// so it must be set before any button is pressed.
    /// </summary>
    public DailyTaskConfig config;

    private List<AwardsIcon> goodsIcon;
    public OfferIcon(UnityEngine.Transform tf)
    {
        _tf = tf;
        _desc = TransformUtil.tryGetCompoent<UILabel>(tf, "desc");
        _descBg = TransformUtil.tryGetCompoent<UISprite>(tf, "descBg");
        _lv = TransformUtil.tryGetCompoent<UISprite>(tf, "lv");
        _lvBg = TransformUtil.tryGetCompoent<UISprite>(tf, "lvBg");
        _rewards = TransformUtil.tryGetCompoent<UIGrid>(tf, "rewards");
        _getRewardBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "getRewardBtn");
        _acceptBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "acceptBtn");
        _goOfferBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "goOfferBtn");
        _finishCollider = TransformUtil.tryGetCompoent<UISprite>(tf, "finishCollider");
        // Reward slots are the children of the rewards grid found by the prefix goods. All start
        // hidden, and UpdateByConfig shows as many as the config has rewards.
        UnityEngine.Transform[] tmp = TransformUtil.getChildsByPreName(_rewards.transform, "goods", 1);
        if (tmp != null)
        {
            goodsIcon = new List<AwardsIcon>();
            for (int i = 0; i < tmp.Length; i++)
            {
                AwardsIcon ta = new AwardsIcon(tmp[i]);
                tmp[i].gameObject.SetActive(false);
                goodsIcon.Add(ta);
            }

        }
        if (_acceptBtn)
        {
            EventDelegate.Add(_acceptBtn.onClick, acceptHandler);
        }
        if (_goOfferBtn)
        {
            EventDelegate.Add(_goOfferBtn.onClick, joinDungeonHandler);
        }
        if (_getRewardBtn)
        {
            EventDelegate.Add(_getRewardBtn.onClick, getRewardHandler);
        }
        // The go and claim buttons start hidden until UpdateByState decides.
        _goOfferBtn.gameObject.SetActive(false);
        _getRewardBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// The finished overlay takes priority: at state 2 or more the claim button is hidden.
    /// Otherwise the claim button shows only if the player's daily task for this config is at state
    /// 2. The go button needs state 1 and a hidden claim button, so a claimable row never shows
    /// both.
    /// </summary>
    public void UpdateByState(int state, DailyTaskConfig config)
    {
        if (_finishCollider)
        {
            _finishCollider.gameObject.SetActive(state >= 2);
        }

        if (_finishCollider.gameObject.activeSelf)
        {
            _getRewardBtn.gameObject.SetActive(false);
        }
        else
        {
            PlayerDailyTaskData temp = GameData.instance.myPlayer.dailyTask.getDailyTask(config.id);
            if (temp != null)
            {
                if (_getRewardBtn)
                {
                    _getRewardBtn.gameObject.SetActive(temp.state == 2);
                }
            }
            else
            {
                if (_getRewardBtn)
                {
                    _getRewardBtn.gameObject.SetActive(false);
                }
            }

        }

        if (_acceptBtn)
        {
            _acceptBtn.gameObject.SetActive(state == 0);
        }
        if (_goOfferBtn)
        {
            _goOfferBtn.gameObject.SetActive(state == 1 && !_getRewardBtn.gameObject.activeSelf);
        }

        UpdateByConfig(config);
    }

    /// <summary>
    /// Works like UpdateByState but takes the daily task data directly, and does not reload the
    /// config or reward icons.
    /// </summary>
    public void UpdateByDailyTaskData(int state, PlayerDailyTaskData data)
    {
        if (data != null)
        {
            if (_getRewardBtn)
            {
                _getRewardBtn.gameObject.SetActive(data.state == 2);
            }
        }
        else
        {
            if (_getRewardBtn)
            {
                _getRewardBtn.gameObject.SetActive(false);
            }

        }
        if (_finishCollider)
        {
            _finishCollider.gameObject.SetActive(state >= 2);
        }
        if (_acceptBtn)
        {
            _acceptBtn.gameObject.SetActive(state == 0);
        }
        if (_goOfferBtn)
        {
            _goOfferBtn.gameObject.SetActive(state == 1 && !_getRewardBtn.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Stores config and builds sprite names from its lv; for example, lv 3 uses icon_dengji_3,
    /// bg_dengji_3 and bg_word_3. Rewards whose first field is 11 are shown as configured. Every
    /// other reward has its amount recomputed and written back into config.reward, so later readers
    /// of that array, such as the tips window in getRewardHandler, see the computed value.
    /// </summary>
    public void UpdateByConfig(DailyTaskConfig config)
    {
        this.config = config;
        if (_lv)
        {
            _lv.spriteName = "icon_dengji_" + config.lv;
        }
        if (_lvBg)
        {
            _lvBg.spriteName = "bg_dengji_" + config.lv;
        }
        if (_desc)
        {
            _desc.text = config.desc;
        }
        if (_descBg)
        {
            _descBg.spriteName = "bg_word_" + config.lv;
        }
        if (_rewards && goodsIcon != null)
        {
            for (int i = 0; i < goodsIcon.Count; i++)
            {
                if (i < config.reward.Length)
                {
                    goodsIcon[i].atransform.gameObject.SetActive(true);
                    if (config.reward[i][0] == 11)
                    {
                        goodsIcon[i].updateByConfig(config.reward[i]);
                    }
                    else
                    {
                        // Example with playerLevel 30 and lv 2: with offerNum up to 10, the amount
                        // is 30/10*1000*0.5*2*10 = 30000. With offerNum 20 it is
                        // 30/10*1000*(50/20)*0.5*2 = 7500, so in this branch the amount falls as
                        // offerNum grows.
                        if (GameData.instance.myPlayer.offerTask.offerNum <= 10)
                        {
                            config.reward[i][2] = Convert.ToInt32(GameData.instance.myPlayer.playerLevel / 10 * 1000f * 0.5f * config.lv * 10f);
                        }
                        else
                        {
                            config.reward[i][2] = Convert.ToInt32(GameData.instance.myPlayer.playerLevel / 10 * 1000f * (50f / GameData.instance.myPlayer.offerTask.offerNum) * 0.5f * config.lv);
                        }
                        goodsIcon[i].updateByConfig(config.reward[i]);
                    }
                }
                else
                {
                    goodsIcon[i].atransform.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Sends the accept request and switches to the go button at once. If the server raises
    /// offerAcceptError, OfferRewardUI rebuilds the rows.
    /// </summary>
    private void acceptHandler()
    {
        NetManager.instance.sendProtoParams(632u, config.id);
        _acceptBtn.gameObject.SetActive(false);
        _goOfferBtn.gameObject.SetActive(true);
    }


    /// <summary>
    /// target[1] is used as a dungeon id; joining is allowed when it does not exceed the last
    /// dungeon id the player may enter.
    /// </summary>
    private bool checkCanJoinDungeon()
    {
        if (config.target[1] > GameData.instance.myPlayer.getLastCanEnterDungeonID(false))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// goToByOffer is cleared first, so a blocked attempt leaves it false. It is set true only
    /// right before request 503, which carries the dungeon id, 0 and the current fight heroes. A
    /// blocked attempt names the chapter and dungeon when that config is found.
    /// </summary>
    private void joinDungeonHandler()
    {

        OfferRewardUI.goToByOffer = false;
        if (!checkCanJoinDungeon())
        {
            DungeonLevelConfig conf = GameData.instance.configData.getDungeonsByID(config.target[1]);
            if (conf != null)
            {
                ToolTipManager.instance.showNormalMes("请先通关第" + conf.chapter + "章 [" + conf.dName + "] 之前的关卡");
            }
            else
            {
                ToolTipManager.instance.showNormalMes("请先通关副本");
            }
            return;
        }
        OfferRewardUI.goToByOffer = true;
        NetManager.instance.sendProtoParams(503u, new Object[]{
            config.target[1],
            0,
            DungeonSceneMan.instance.fightHeroManager.getAllHeroProtoSendObj()});

    }

    /// <summary>
    /// Claims only when the daily task is at state 2: it puts GainItemManager in mode 3 and opens a
    /// goods tips window for config.reward. The claim button is hidden and the finished overlay
    /// shown in every case.
    /// </summary>
    private void getRewardHandler()
    {
        PlayerDailyTaskData data = GameData.instance.myPlayer.dailyTask.getDailyTask(config.id);
        if (data != null && data.state == 2)
        {
            GainItemManager.instance.mode = 3;
            NetManager.instance.sendProtoParams(624u, new Object[] { config.id });
            UIManager.instance.loadWindow("pre_ui_goods_tips", config.reward, null, null, true, true, 0.5f, 3);

        }

        _finishCollider.gameObject.SetActive(true);
        _getRewardBtn.gameObject.SetActive(false);
    }
}
