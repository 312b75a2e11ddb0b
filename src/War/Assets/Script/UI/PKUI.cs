/*
 * Runs a PK challenge window. initComponent binds named child objects once, and updateByModle
 * picks one of two player PK data sets from an integer, then redraws heroes, opponents, rank,
 * cooldown and reward rules from it. Every button goes through one handler, which toggles the
 * rule, rank and history panels, opens other windows or sends network requests. Server replies
 * return as named update events that re-run the matching refresh method. Between open and close, a
 * repeating timer re-runs updateCD so the countdown and challenge buttons follow server time. The
 * nested PKPlayerIcon draws one player entry and passes its clicks back through two delegates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PKUI : WindowBase {
    /// <summary>
    /// Hero slots are found by the child-name prefix "hero", and their count caps how many fight
    /// heroes updateHeros can show.
    /// </summary>
    private List<HeroIcon> _heros;

    private UILabel _teamFight;
    private UIButton _teamSetBtn;
    private UILabel _rank;
    private UIButton _ruleBtn, _rankBtn, _pkHistoryBtn, _exchangeBtn;
    private UILabel _retainTime;
    private UILabel _cd;
    private UIButton _changePKBtn;
    private UIButton _resetCDBtn;
    private UIButton _buyTimeBtn;

    /// <summary>
    /// A fixed set of opponent slots built from the "pkPlayer" children; each slot passes challenge
    /// clicks to challengClick and detail clicks to pkIconClick.
    /// </summary>
    private List<PKPlayerIcon> _pkPlayers;

    private GameObject _ruleObj;
	private UILabel _range1;
	private UILabel _range2;
    private UILabel _ruleDiamond, _ruleGold, _ruleReputation, _ruleRank;
    private UIButton _ruleCloseBtn;

    private GameObject _rankList;
    private GameObject _rlPre;
    private UIButton _rlCloseBtn;
    private UIScrollView _rlView;
    private UIGrid _rlGrid;

    private GameObject _historyList;
    private GameObject _hlPre;
    private UIButton _hlCloseBtn;
    private UIScrollView _hlView;
    private UIGrid _hlGrid;
    private GameObject _cdExpend;

    private GameObject _storeObj;

    /// <summary>
    /// Set in updateByModle, where 1 selects pkData1 and any other value selects pkData3. It is
    /// passed on in every network request and window load made from this screen.
    /// </summary>
    private int _type;
    private PlayerPKData _pkData;

    /// <summary>
    /// maxTime and buyDimand feed both the "tries/maxTime" counter text and the purchase
    /// confirmation message; resetDimand feeds only the reset confirmation and the balance check in
    /// resetCDClick.
    /// </summary>
    public int maxTime = 5;
    public int buyDimand = 50;
    private int resetDimand = 20;

    public override void initComponent()
    {
        base.initComponent();
        var heroTs = TransformUtil.getChildsByPreName(_transform, "hero");
        _heros = new List<HeroIcon>();
        foreach (Transform t in heroTs)
        {
            _heros.Add(new HeroIcon(t));
        }

        Transform[] pkTs = TransformUtil.getChildsByPreName(_transform, "pkPlayer");
        _pkPlayers = new List<PKPlayerIcon>();
        foreach (Transform t in pkTs)
        {
            PKPlayerIcon icon = new PKPlayerIcon(t);
            icon.btnClick = challengClick;
            icon.onClick = pkIconClick;
            _pkPlayers.Add(icon);
        }

        _teamFight = _transform.Find("teamFight").GetComponent<UILabel>();
        _teamSetBtn = _transform.Find("teamSetBtn").GetComponent<UIButton>();
        _rank = _transform.Find("rank").GetComponent<UILabel>();
        _ruleBtn = _transform.Find("ruleBtn").GetComponent<UIButton>();
        _rankBtn = _transform.Find("rankBtn").GetComponent<UIButton>();
        _pkHistoryBtn = _transform.Find("pkHistoryBtn").GetComponent<UIButton>();
        _exchangeBtn = _transform.Find("exchangeBtn").GetComponent<UIButton>();

        _retainTime = _transform.Find("retainTime").GetComponent<UILabel>();
        _changePKBtn = _transform.Find("changePKBtn").GetComponent<UIButton>();
        _buyTimeBtn = _transform.Find("buyTimeBtn").GetComponent<UIButton>();
        _resetCDBtn = _transform.Find("cdObj/resetCDBtn").GetComponent<UIButton>();
        _cd = _transform.Find("cdObj/cd").GetComponent<UILabel>();
        _cdExpend = _transform.Find("cdExpend").gameObject;

        _ruleObj = _transform.Find("ruleObj").gameObject;
        _ruleDiamond = _transform.Find("ruleObj/ruleDiamond").GetComponent<UILabel>();
        _ruleGold = _transform.Find("ruleObj/ruleGold").GetComponent<UILabel>();
        _ruleReputation = _transform.Find("ruleObj/ruleReputation").GetComponent<UILabel>();
        _ruleRank = _transform.Find("ruleObj/ruleRank").GetComponent<UILabel>();
	    _range1 = _transform.Find("ruleObj/range1").GetComponent<UILabel>();
		_range2 = _transform.Find("ruleObj/range2").GetComponent<UILabel>();
        _ruleCloseBtn = _transform.Find("ruleObj/ruleCloseBtn").GetComponent<UIButton>();

        _rankList = _transform.Find("rankList").gameObject;
        _rlPre = _transform.Find("rankList/rlView/rlGrid/rlPre").gameObject;
        // The row template is hidden and moved out of the grid to the window root. destroyAllChild
        // on the grid therefore never deletes it, and each NGUITools.AddChild in updateRankList
        // clones it as a fresh row.
        NGUITools.SetActive(_rlPre.gameObject, false);
        _rlPre.transform.parent = _transform;
        _rlCloseBtn = _transform.Find("rankList/rlCloseBtn").GetComponent<UIButton>();
        _rlView = _transform.Find("rankList/rlView").GetComponent<UIScrollView>();
        _rlGrid = _transform.Find("rankList/rlView/rlGrid").GetComponent<UIGrid>();

        _historyList = _transform.Find("historyList").gameObject;
        _hlPre = _transform.Find("historyList/hlView/hlGrid/hlPre").gameObject;
        // The history row template is handled the same way as the rank row template, so clearing
        // the history grid keeps it.
        NGUITools.SetActive(_hlPre.gameObject, false);
        _hlPre.transform.parent = _transform;
        _hlCloseBtn = _transform.Find("historyList/hlCloseBtn").GetComponent<UIButton>();
        _hlView = _transform.Find("historyList/hlView").GetComponent<UIScrollView>();
        _hlGrid = _transform.Find("historyList/hlView/hlGrid").GetComponent<UIGrid>();

        // All buttons share btnClickHandler, which tells them apart through UIButton.current.
        EventDelegate.Add(_teamSetBtn.onClick, btnClickHandler);
        EventDelegate.Add(_ruleBtn.onClick, btnClickHandler);
        EventDelegate.Add(_rankBtn.onClick, btnClickHandler);
        EventDelegate.Add(_pkHistoryBtn.onClick, btnClickHandler);
        EventDelegate.Add(_exchangeBtn.onClick, btnClickHandler);
        EventDelegate.Add(_changePKBtn.onClick, btnClickHandler);
        EventDelegate.Add(_buyTimeBtn.onClick, btnClickHandler);
        EventDelegate.Add(_resetCDBtn.onClick, btnClickHandler);
        EventDelegate.Add(_rlCloseBtn.onClick, btnClickHandler);
        EventDelegate.Add(_hlCloseBtn.onClick, btnClickHandler);
        EventDelegate.Add(_ruleCloseBtn.onClick, btnClickHandler);
        // Server-driven refreshes: each named event re-runs only the part of the window that its
        // data affects.
        addUpdateEvent("pk_player_list_change", pkPlayerChangeHandler);
        addUpdateEvent("pk_rank_list_change", pkRankChangeHandler);
        addUpdateEvent("pk_history_change", pkHistoryChangeHandler);
        addUpdateEvent("pk_fight_hero_change", pkFightHeroChange);
        addUpdateEvent("pk_cd_time_clear", pkUpdateCd);
    }

    private void pkUpdateCd(EventBase e)
    {
        updateCD();
    }

    private void pkFightHeroChange(EventBase e)
    {
        updateHeros();
    }

    private void pkPlayerChangeHandler(EventBase e)
    {
        updatePKPlayer();
        updateRank();
    }

    private void pkRankChangeHandler(EventBase e)
    {
        updateRankList();
    }

    private void pkHistoryChangeHandler(EventBase e)
    {
        updateHistoryList();
    }

    //init后才能获取scorllView，所以实现UpdateByModle，在Init后再调用
    public override void updateByModle(System.Object initData)
    {
        base.updateByModle(initData);
        var objs = initData as object[];
        // initData must be a boxed int here, or the cast throws; the array cast above is not used
        // afterwards.
        _type = (int)initData;
        if (_type == 1)
        {
            _pkData = GameData.instance.myPlayer.pkData1;
        }
        else
        {
            _pkData = GameData.instance.myPlayer.pkData3;
        }
        // The sub-panels are hidden each time a model is applied, so the main view is what shows
        // first.
        NGUITools.SetActive(_rankList, false);
        NGUITools.SetActive(_historyList, false);
        NGUITools.SetActive(_ruleObj, false);
        NGUITools.SetActive(_storeObj, false);
        updateHeros();
        updatePKPlayer();
        updateRank();
        updateCD();
        updateRule();
    }

    public override void open()
    {
        base.open();
        // Registered here and removed in close, so updateCD repeats only between open and close.
        TimerUtil.instance.registRepeatFunc(updateCD);
    }

    public override void close()
    {
        base.close();
        TimerUtil.instance.unregistRepeatFunc(updateCD);
		// Rank and history rows are discarded on close and are rebuilt from the next server reply
		// after their buttons are pressed.
		TransformUtil.destroyAllChild(_rlGrid.transform);
		TransformUtil.destroyAllChild(_hlGrid.transform);
    }

    /// <summary>
    /// Shows one hero slot for each non-null fightHero entry within the slot count and hides the
    /// rest. The team label gets the sum of totalFightPower over the shown heroes, so heroes of
    /// 1200 and 800 with a null third entry give "2000".
    /// </summary>
    private void updateHeros()
    {
        int heroF = 0;
        for (int i = 0; i < _heros.Count; i++)
        {
            if (i >= _pkData.fightHero.Length || _pkData.fightHero[i] == null)
            {
                NGUITools.SetActive(_heros[i].transform.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(_heros[i].transform.gameObject, true);
                _heros[i].updateByData(_pkData.fightHero[i]);
                heroF = heroF + _pkData.fightHero[i].totalFightPower;
            }
        }

        _teamFight.text = heroF.ToString();
    }

    /// <summary>
    /// Slot i is shown and filled only when list index i exists and is not null. Entries beyond the
    /// slot count are ignored.
    /// </summary>
    private void updatePKPlayer()
    {
        List<PlayerPKPlayer> pkPlayers = _pkData.pkPlayers;
        for (int i = 0; i < _pkPlayers.Count; i++)
        {
            if (i < pkPlayers.Count && pkPlayers[i] != null)
            {
                NGUITools.SetActive(_pkPlayers[i].transform.gameObject, true);
                _pkPlayers[i].updateByData(pkPlayers[i], _type);
            }
            else
            {
                NGUITools.SetActive(_pkPlayers[i].transform.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Picks one of three states from the remaining cooldown (cd minus server time) and the
    /// remaining tries. If the cooldown is running and tries are left, it shows the countdown and
    /// reset cost; with no tries left, only the buy button; otherwise, the change-opponent button.
    /// For example, cd 90 seconds ahead with 3 tries and maxTime 5 shows "3/5" and "01:30".
    /// </summary>
    private void updateCD()
    {
        TimeSpan time = _pkData.cd - GameData.instance.serverTime;
        var retainTime = _pkData.pkRetainTime;
        _retainTime.text = string.Concat(retainTime, "/", maxTime);
        if (time.TotalSeconds >= 0 && retainTime > 0)
        {
            NGUITools.SetActive(_cd.transform.parent.gameObject, true);
            NGUITools.SetActive(_changePKBtn.gameObject, false);
            NGUITools.SetActive(_buyTimeBtn.gameObject, false);
            _cd.text = string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
            _cdExpend.SetActive(true);
        }
        else if (retainTime <= 0)
        {
            _cdExpend.SetActive(false);
            NGUITools.SetActive(_cd.transform.parent.gameObject, false);
            NGUITools.SetActive(_changePKBtn.gameObject, false);
            NGUITools.SetActive(_buyTimeBtn.gameObject, true);
        }
        else
        {
            _cdExpend.SetActive(false);
            NGUITools.SetActive(_cd.transform.parent.gameObject, false);
            NGUITools.SetActive(_changePKBtn.gameObject, true);
            NGUITools.SetActive(_buyTimeBtn.gameObject, false);
        }

        // Challenge buttons on visible slots are enabled only once the cooldown has run out and at
        // least one try remains. Hidden slots are left untouched.
        foreach (PKPlayerIcon icon in _pkPlayers)
        {
            if (NGUITools.GetActive(icon.transform.gameObject))
            {
                if (time.TotalSeconds <= 0 && retainTime > 0)
                    icon.pkBtn.isEnabled = true;
                else
                    icon.pkBtn.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Opens the selection window with a payload ending in 2 plus the chosen opponent's data,
    /// whereas the team button sends 1 and no opponent.
    /// </summary>
    private void challengClick(PKPlayerIcon icon)
    {
        UIManager.instance.loadWindow("pre_ui_pk_select", new object[] { 0, _type, 2, icon.data });
    }

    private void pkIconClick(PKPlayerIcon icon)
    {
        // The detail window only receives _type, so the clicked player is passed through tmpDtaa
        // on the PK data, which has to be set before the window loads.
        _pkData.tmpDtaa = icon.data;
        UIManager.instance.loadWindow("pre_ui_pk_detail", new object[] { _type });
    }

    private void updateRank()
    {
        int rank = _pkData.rank;
        _rank.text = rank.ToString();
    }

    //PK规则界面 奖励规则
    private void updateRule()
    {
        // Fills the rule panel with the player's own rank and the reward band that contains it.
        int rank = _pkData.rank;
        _ruleRank.text = rank.ToString();

        // The result is read at indexes 0 and 1. Entry 1 supplies the rewards and the upper level
        // bound, and entry 0, when present, supplies the level just below the band. With lv 10 and
        // 20 the range reads 11 to 20, and a null entry 0 makes it start at 1. A null list zeroes
        // the rewards and leaves the range labels unchanged.
        List<PKRewardConfig> configList = GameData.instance.configData.getPKRewardRange(rank, _type);
        if (configList == null)
        {
            _ruleDiamond.text = "0";
            _ruleGold.text = "0";
            _ruleReputation.text = "0";
        }
        else
        {
            _ruleDiamond.text = configList[1].diamond.ToString();
            _ruleGold.text = configList[1].gold.ToString();
            _ruleReputation.text = configList[1].honor.ToString();
			_range1.text = configList[0] != null? (configList[0].lv+1).ToString() : "1";
			_range2.text = configList[1].lv.ToString();
        }
    }

    /// <summary>
    /// Rebuilds the rank panel from scratch. Old rows are destroyed, then one cloned row per ranked
    /// player is filled and wired only to pkIconClick. Finally the grid repositions and the scroll
    /// view returns to its start.
    /// </summary>
    private void updateRankList()
    {
        TransformUtil.destroyAllChild(_rlGrid.transform);
        List<PlayerPKPlayer> pkPlayers = GameData.instance.myPlayer.pkData1.rankPlayer;
        foreach (PlayerPKPlayer p in pkPlayers)
        {
            GameObject go = NGUITools.AddChild(_rlGrid.gameObject, _rlPre);
            NGUITools.SetActive(go, true);
            PKPlayerIcon icon = new PKPlayerIcon(go.transform);
            icon.onClick = pkIconClick;
            icon.updateByData(p, _type);
        }
        _rlGrid.repositionNow = true;
        _rlView.ResetPosition();
    }

    /// <summary>
    /// Works like updateRankList, but rows are filled through the history overload and get no click
    /// delegates.
    /// </summary>
    private void updateHistoryList()
    {
        TransformUtil.destroyAllChild(_hlGrid.transform);
        List<PlayerPKHistory> pkHistory = GameData.instance.myPlayer.pkData1.historyPlayer;
        foreach (PlayerPKHistory p in pkHistory)
        {
            GameObject go = NGUITools.AddChild(_hlGrid.gameObject, _hlPre);
            NGUITools.SetActive(go, true);
            PKPlayerIcon icon = new PKPlayerIcon(go.transform);
            icon.updateByData(p);
        }
        _hlGrid.repositionNow = true;
        _hlView.ResetPosition();
    }

    /// <summary>
    /// Branches on UIButton.current, so each button added in initComponent needs its own branch
    /// here to do anything.
    /// </summary>
    private void btnClickHandler()
    {
        if (UIButton.current == _teamSetBtn)
        {
            UIManager.instance.loadWindow("pre_ui_pk_select", new object[] { 0, _type, 1 });
        }
        else if (UIButton.current == _ruleBtn)
        {
            NGUITools.SetActive(_ruleObj, true);
        }
        else if (UIButton.current == _rankBtn)
        {
            // Opening the panel clears stale rows at once. Rows appear only when the server
            // answers and pk_rank_list_change triggers updateRankList.
            NGUITools.SetActive(_rankList, true);
            TransformUtil.destroyAllChild(_rlGrid.transform);
            NetManager.instance.sendProtoParams((uint)NetProto.CSPKGetRankList, _type);
        }
        else if (UIButton.current == _pkHistoryBtn)
        {
            NGUITools.SetActive(_historyList, true);
            TransformUtil.destroyAllChild(_hlGrid.transform);
            NetManager.instance.sendProtoParams((uint)NetProto.CSPKGetHistory, _type);
        }
        else if (UIButton.current == _exchangeBtn)
        {
            UIManager.instance.loadWindow("pre_ui_pk_store");
        }
        else if (UIButton.current == _changePKBtn)
        {
            NetManager.instance.sendProtoParams((uint) NetProto.CSPKChangePlayer, _type);
        }
        else if (UIButton.current == _rlCloseBtn)
        {
            NGUITools.SetActive(_rankList, false);
        }
        else if (UIButton.current == _hlCloseBtn)
        {
            NGUITools.SetActive(_historyList, false);
        }
        else if (UIButton.current == _ruleCloseBtn)
        {
            NGUITools.SetActive(_ruleObj, false);
        }
        else if (UIButton.current == _resetCDBtn)
        {
            // The confirm box calls back resetCDClick, and no request is sent until the player
            // answers.
            MessageBoxManager.instance.addMes("是否花费" + resetDimand + "钻石重置时间？", resetCDClick, null, new int[] { 0, 1 });
        }
        else if (UIButton.current == _buyTimeBtn)
        {
            MessageBoxManager.instance.addMes("是否花费" + buyDimand + "钻购买" + maxTime + "次挑战次数？", buyClick, null, new int[] { 0, 1 });
        }
    }

    /// <summary>
    /// A result of 0 counts as confirmation, and other results do nothing. The check adds diamond
    /// and pinkDiamond, so 30 plus 15 against a cost of 50 shows the shortage message and sends
    /// nothing.
    /// </summary>
    private void buyClick(int result, object info)
    {
        //钻石不足
        if (result == 0)
        {
            if(GameData.instance.myPlayer.diamond+GameData.instance.myPlayer.pinkDiamond < buyDimand)
            {
                MessageBoxManager.instance.addMes("钻石不足");
                return;
            }
            NetManager.instance.sendProtoParams((uint)NetProto.CSPKBuyTime, _type);
        }
    }

    private void resetCDClick(int result, object info)
    {
        if (result == 0)
        {
            // The same combined-balance check, written as a subtraction: 15 plus 5 minus 20 equals
            // 0, which passes and sends the reset request.
            if(GameData.instance.myPlayer.diamond + GameData.instance.myPlayer.pinkDiamond - resetDimand < 0)
            {
                MessageBoxManager.instance.addMes("钻石不够哦");
                return;
            }
            NetManager.instance.sendProtoParams((uint)NetProto.CSPKResetCD, _type);
        }
    }



    /// <summary>
    /// Replaces the pkData1 opponent list with an empty one and dispatches pk_player_list_change.
    /// An open window showing pkData1 then hides every opponent slot, because updatePKPlayer finds
    /// no entries.
    /// </summary>
    public static void changePKPlayer()
    {
        List<PlayerPKPlayer> arr = new List<PlayerPKPlayer>();
        GameData.instance.myPlayer.pkData1.pkPlayers = arr;
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_player_list_change"));
    }


    /// <summary>
    /// One player entry, reused for opponent slots, rank rows and history rows. Each child part is
    /// optional and looked up by name, and the null checks let one class serve layouts that lack
    /// some of those parts.
    /// </summary>
    public class PKPlayerIcon
    {
        public delegate void Click(PKPlayerIcon icon);

        private UISprite _pIcon;
        private UILabel _pLv;
        private UILabel _pName;
        private UILabel _pRank;
        private UILabel _pFight;
        public UIButton _pkBtn;
        public UIButton _showBtn;

        private UISprite _rankIcon;
        private UISprite _winIcon;
        private UISprite _failIcon;
        private UILabel _changeNum;
        private List<HeroIcon> _heros;
        public Transform transform;

        private PlayerPKPlayer _data;
        private PlayerPKHistory _historyData;
        private UIEventListener _mesClick;
        private UILabel _pReward1;
        private UILabel _pReward2;

        /// <summary>
        /// onClick fires from the mesClick listener and btnClick from either pkBtn or showBtn. A
        /// null delegate makes the click do nothing.
        /// </summary>
        public Click onClick;
        public Click btnClick;
        private int _type;

        public PKPlayerIcon(Transform tf)
        {
            transform = tf;
            _pIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "pIcon");
            _pLv = TransformUtil.tryGetCompoent<UILabel>(tf, "pLv");
            _pName = TransformUtil.tryGetCompoent<UILabel>(tf, "pName");
            _pRank = TransformUtil.tryGetCompoent<UILabel>(tf, "pRank");
            _pFight = TransformUtil.tryGetCompoent<UILabel>(tf, "pFight");
            _pkBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "pkBtn");
            _showBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "showBtn");

            _rankIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "rankIcon");
            _winIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "winIcon");
            _failIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "failIcon");
            _changeNum = TransformUtil.tryGetCompoent<UILabel>(tf, "changeNum");
            _pReward1 = TransformUtil.tryGetCompoent<UILabel>(tf, "pReward1");
            _pReward2 = TransformUtil.tryGetCompoent<UILabel>(tf, "pReward2");

            _mesClick = TransformUtil.tryGetCompoent<UIEventListener>(tf, "mesClick");


            Transform[] heroTs = TransformUtil.getChildsByPreName(tf, "hero");
            // _heros stays null when there are no "hero" children, and updateByData checks for
            // that before filling hero slots.
            if (heroTs.Length > 0)
            {
                _heros = new List<HeroIcon>();
                for (int i = 0; i < heroTs.Length; i++)
                {
                    _heros.Add(new HeroIcon(heroTs[i]));
                }
            }

            if (_pkBtn)
            {
                EventDelegate.Add(_pkBtn.onClick, clickHandler);
            }
            if (_showBtn)
            {
                EventDelegate.Add(_showBtn.onClick, clickHandler);
            }
            if (_mesClick)
            {
                _mesClick.onClick = mClickHandler;
            }
        }

        private void clickHandler()
        {
            if (btnClick != null)
            {
                btnClick(this);
            }
        }

        /// <summary>
        /// Stores the player and type first, because the history overload and the data property
        /// read them later, and then fills only the labels that exist.
        /// </summary>
        public void updateByData(PlayerPKPlayer pData, int type)
        {
            _data = pData;
            _type = type;
            if (_pIcon)
            {
                updateFaceIcon(_pIcon, pData.face);
            }
            if (_pLv)
            {
                _pLv.text = pData.lv.ToString();
            }
            if (_pName)
            {
                _pName.text = pData.name;
            }
            if (_pRank)
            {
                _pRank.text = pData.rank.ToString();
            }
            if (_pFight)
            {
                _pFight.text = pData.fightPower.ToString();
            }

            if (_rankIcon)
            {
                // Ranks up to 3 replace the number with a sprite named from the rank, so rank 2
                // uses "rc_2". Higher ranks show the number and hide the sprite.
                if (pData.rank <= 3)
                {
                    if (_pRank)
                    {
                        NGUITools.SetActive(_pRank.gameObject, false);
                    }
                    NGUITools.SetActive(_rankIcon.gameObject, true);
                    _rankIcon.spriteName = "rc_" + pData.rank;
                }
                else
                {
                    if (_pRank)
                    {
                        NGUITools.SetActive(_pRank.gameObject, true);
                    }
                    NGUITools.SetActive(_rankIcon.gameObject, false);
                }
            }
            if (_heros != null)
            {
                for (int i = 0; i < _heros.Count; i++)
                {
                    // Uses the same fill-or-hide rule as the window's own hero slots: a slot shows
                    // only for an existing, non-null hero at its index.
                    if (i < pData.heros.Length && pData.heros[i] != null)
                    {
                        NGUITools.SetActive(_heros[i].transform.gameObject, true);
                        _heros[i].updateByData(pData.heros[i]);
                    }
                    else
                    {
                        NGUITools.SetActive(_heros[i].transform.gameObject, false);
                    }
                }
            }

            // Rewards come from the config for this rank and type. Each label shows "X" plus
            // element 2 of reward entries 0 and 1, or "0" when no config matches.
            var config = GameData.instance.configData.getPKRewardByRank(pData.rank, type);
            if (config == null)
            {
                if (_pReward1)
                {
                    _pReward1.text = "0";
                }
                if (_pReward2)
                {
                    _pReward2.text = "0";
                }
            }
            else
            {
                if (_pReward1)
                {
                    _pReward1.text = "X" + config.reward[0][2];
                }
                if (_pReward2)
                {
                    _pReward2.text = "X" + config.reward[1][2];
                }
            }
        }

        public static void updateFaceIcon(UISprite sp, int face)
        {
            IconMananger.instance.updatePlayerFaceIconWithFrame(sp, face);
        }

        /// <summary>
        /// Draws the embedded player through the other overload, using the stored _type. It then
        /// shows the win or the fail marker from result, and shows the rank change only when it is
        /// positive, leaving the label blank otherwise.
        /// </summary>
        public void updateByData(PlayerPKHistory data)
        {
            _historyData = data;
            updateByData(data.player, _type);
            if (_winIcon)
            {
                NGUITools.SetActive(_winIcon.gameObject, data.result);
            }

            if (_failIcon)
            {
                NGUITools.SetActive(_failIcon.gameObject, !data.result);
            }

            if (_changeNum)
            {
                _changeNum.text = data.changetRank > 0 ? data.changetRank.ToString() : string.Empty;
            }
        }

        private void mClickHandler(GameObject go)
        {
            if (onClick != null)
            {
                onClick(this);
            }
        }

        /// <summary>
        /// Read by updateCD to enable or disable the challenge button of each visible slot.
        /// </summary>
        public UIButton pkBtn
        {
            get 
            {
                return _pkBtn;
            }
        }

        public PlayerPKPlayer data
        {
            get
            {
                return _data;
            }
        }
    }
}
