/*
 * Runs the main in-game HUD: Awake finds labels, buttons, tweens and task icons by fixed child
 * paths, collects every button named "btn<number>" into _btnList at that number, and sends all
 * their clicks to btnHandler, which picks a window or scene action by index. OnEnable subscribes
 * to player-data events that refresh currency, player info, quests and tip badges, and OnDisable
 * stops timers and removes listeners. Touches on the world area go either to a map click or to
 * SceneDirJoyStick, which shows a stick after a short press, moves the main player each frame and
 * reports position to the server while shown. Several methods read _btnList at fixed indices, so
 * the prefab must provide those buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/****
 *  主界面UI
 *  后续主界面上的所有btn都放在这里
 ***/
public class MainUI : MonoBehaviour
{
    private UILabel _diamand, _gold;
    private UIButton _diamandAdd;
    private UILabel _diamandPin;
    private UIButton _goldAdd;

    private UISprite _uIcon;
    private UILabel _uName, _uLevel;
    private UIProgressBar _expBar;
    private UILabel _uFight;
    private UIEventListener _worldClick;
    /// <summary>
    /// Hidden template labels under worldClick whose names start with "uName"; createNameLabel
    /// clones them, so the templates themselves stay inactive.
    /// </summary>
    private UILabel[] _uNames;
    /// <summary>
    /// updateQuest writes icon 0 and, for assist tasks, icons 1 and 2, so the taskObj prefab needs
    /// that many taskIcon children.
    /// </summary>
    private List<QuestIcon> _questIcon;
    private UIGrid _taskObj;

    private UILabel _uVip;

    /// <summary>
    /// Index 0 and 1 of the array built in showMenus; group 0 also decides whether button 15 or
    /// button 16 is visible.
    /// </summary>
    private TweenPosition _btnTween1, _btnTween2;

    private Transform _transform;
    /// <summary>
    /// Sparse list indexed by the number after "btn" in each button's name; indices with no such
    /// button hold null.
    /// </summary>
    public List<UIButton> _btnList;
    public ChatUI chatUI;
    public GameObject jiesuo;
    SceneDirJoyStick _joyStick;
    /// <summary>
    /// Passed as the window argument when energyChangeHandler opens the goods tips window.
    /// </summary>
    private int[][] _tiliReward;
    /// <summary>
    /// Starts true in Awake so that setUIMode(false) passes its equality guard and stores false.
    /// </summary>
    private bool _isUImode;

    private ButtonWithTips _xunbaoButtonTips;
    private ButtonWithTips _mailTips;
    private ButtonWithTips _dailySysButtonTips;
    private ButtonWithTips _giftButtonTips;
    /// <summary>
    /// Last bool received with the mail event, mirrored on the mail button badge.
    /// </summary>
    private bool _hasNewMail;

    private void Awake()
    {
        // Cached because Awake and addBtnList make many Find calls from this root.
        _transform = this.transform;
        _btnList = new List<UIButton>();

        _uIcon = _transform.Find("leftTop/uIcon").GetComponent<UISprite>();
        _uName = _transform.Find("leftTop/uName").GetComponent<UILabel>();
        _uFight = _transform.Find("leftTop/uFight").GetComponent<UILabel>();
        _uLevel = _transform.Find("leftTop/uLevel").GetComponent<UILabel>();
        _expBar = _transform.Find("leftTop/expBar").GetComponent<UIProgressBar>();
        _uVip = _transform.Find("leftTop/uVip").GetComponent<UILabel>();

        _diamand = _transform.Find("rightTop/diamand").GetComponent<UILabel>();
        _gold = _transform.Find("rightTop/gold").GetComponent<UILabel>();
        _diamandAdd = _transform.Find("rightTop/diamandAdd").GetComponent<UIButton>();
        _diamandPin = _transform.Find("rightTop/diamandPin").GetComponent<UILabel>();
        _goldAdd = _transform.Find("rightTop/goldAdd").GetComponent<UIButton>();

        _worldClick = _transform.Find("worldClick").GetComponent<UIEventListener>();

        _btnTween1 = _transform.Find("rightBottom/menuBtns2/menuBtnsObj2").GetComponent<TweenPosition>();
        _btnTween2 = _transform.Find("right/btnObjs2/btnTnObj").GetComponent<TweenPosition>();
        _taskObj = _transform.Find("left/taskObj").GetComponent<UIGrid>();
        // Asks the NGUI grid to lay out its children again on its next update.
        _taskObj.repositionNow = true;

        jiesuo = _transform.Find("jiesuo").gameObject;
        jiesuo.SetActive(false);

        _transform.Find("leftBottom").gameObject.SetActive(true);
        // The passed transform must itself carry a UIEventListener and hold a nested "joystick"
        // child with an EasyJoystick.
        _joyStick = new SceneDirJoyStick(_transform.Find("joystick"));

        // Hides every template name label; createNameLabel activates only the clones it makes.
        _uNames = TransformUtil.getChildComponentByPreName<UILabel>(_transform.Find("worldClick"), "uName");
        for (int i = 0; i < _uNames.Length; i++) {
            _uNames[i].gameObject.SetActive(false);
        }
        // Must run before initButtonTips and resetTween, which index _btnList directly and fail if
        // the indices they use are missing.
        this.addBtnList(_transform);

        _transform.Find("leftTop/mesClick").GetComponent<UIEventListener>().onClick = mesClickHandler;

        EventDelegate.Add(_goldAdd.onClick, goldAddBtnHandler);
        EventDelegate.Add(_diamandAdd.onClick, goldAddBtnHandler);

        UISortManager.instance.addPanelToLayer(this.GetComponent<UIPanel>(), 1, 0);

        _isUImode = true;
        // _questIcon is still null at this call, so only the flag changes and the quest effect
        // loop is skipped.
        setUIMode(false);
        initButtonTips();
        // A tap on the world goes to the map as a click, while press and release go to the
        // joystick, which shows after a hold.
        _worldClick.onClick = this.worldClickHandler;
        _worldClick.onPress = this._joyStick.onTouchDown;
        Transform[] ts = TransformUtil.getChildsByPreName(_transform.Find("left/taskObj"), "taskIcon", 1);
        _questIcon = new List<QuestIcon>();
        QuestIcon tempQ = null;
        for (int i = 0; i < ts.Length; i++)
        {
            // Each taskIcon child is wrapped and routed to mainQuestHandler when clicked.
            tempQ = new QuestIcon(ts[i]);
            tempQ = new QuestIcon(ts[i]);
            tempQ.myClick = mainQuestHandler;
            _questIcon.Add(tempQ);
        }
        // First fill of the quest icons from current player data, with no event.
        updateQuest(null);
        // Starts with both menu groups retracted.
        resetTween();
        
    }

    private void resetTween()
    {
        showMenus(-1, false);
    }

    /// <summary>
    /// Depth-first search: a child that is a UIButton named "btn..." is stored, and its own
    /// children are not searched; any other child is searched recursively. Example: "btn12" gives
    /// Substring(3) = "12", the list is padded with nulls to 13 entries and slot 12 is set. The
    /// suffix must parse as an integer or Convert.ToInt32 throws, and a repeated number overwrites
    /// the earlier slot.
    /// </summary>
    private void addBtnList(Transform tf)
    {

        for (int i = 0; i < tf.childCount; i++)
        {
            Transform ffc = tf.GetChild(i);
            UIButton uiBtn = ffc.gameObject.GetComponent<UIButton>();
            if (uiBtn != null && uiBtn.name.StartsWith("btn"))
            {
				int idx = System.Convert.ToInt32(uiBtn.gameObject.name.Substring(3));
                while (idx >= _btnList.Count)
                {
                    _btnList.Add(null);
                }
                _btnList[idx] = uiBtn;
                EventDelegate.Add(uiBtn.onClick, btnHandler);

            }
            else
            {
                this.addBtnList(ffc);
            }
        }
    }


    /// <summary>
    /// Forwards the joystick's movement to the main player every frame.
    /// </summary>
    private void Update()
    {
        _joyStick.update();
    }

    private void worldClickHandler(GameObject go)
    {
        if (UICamera.currentTouch != null)
        {
            // Passes the screen position of the current touch to the map, which resolves what was
            // clicked.
            MainMapControl.instance.updateClick(UICamera.currentTouch.pos);
        }
    }
    private void worldDragHandler(GameObject go, Vector2 dela)
    {

        if (MainMapControl.instance.mainCamera != null && MainMapControl.instance.mainPlayer != null && MainMapControl.instance.mainPlayer.moveAction!=null )
        {
            Transform center = MainMapControl.instance.mainPlayer.moveAction.transform;
            // Orbits the camera around the player's up axis at 0.1 degrees per pixel of horizontal
            // drag, so a 50 pixel drag turns it 5 degrees.
            MainMapControl.instance.mainCamera.transform.RotateAround(center.position, center.up, dela.x * 0.1f);
        }
    }

    private void worldPress(GameObject go, Boolean state)
    {
        // Listens for two-finger drags only while pressed; removing on release keeps repeated
        // presses from stacking duplicate handlers.
        if (state)
        {
            EasyTouch.On_Drag2Fingers += HandleOn_Drag2Fingers;
        }
        else
        {
            EasyTouch.On_Drag2Fingers -= HandleOn_Drag2Fingers;
        }
    }

    void HandleOn_Drag2Fingers(Gesture gesture)
    {
        Debug.Log("two fights, starPos:" + gesture.startPosition + " type:" + gesture.swipe + " len:" + gesture.swipeLength + " dir:" + gesture.swipeVector);
        if (MainMapControl.instance.mainCamera != null)
        {
            // Adds the swipe length to the camera distance and clamps it to 3..20; distance 18
            // with swipe 5 gives 23, stored as 20.
            float t = gesture.swipeLength + MainMapControl.instance.mainCamera.Distance;
            t = Mathf.Clamp(t, 3, 20);
            MainMapControl.instance.mainCamera.Distance = t;
        }
    }

    public void hideMenus()
    {

    }
    /// <summary>
    /// Returns null for an index outside the templates; otherwise clones the template under
    /// worldClick, activates it and hands the clone to the caller.
    /// </summary>
    public UILabel createNameLabel(int idx)
    {
        if (idx < 0 || idx >= _uNames.Length)
        {
            return null;
        }
        GameObject go = NGUITools.AddChild(_worldClick.gameObject, _uNames[idx].gameObject);
        go.SetActive(true);
        return go.GetComponent<UILabel>();
    }

    private void Start()
    {
        Debug.Log("main start");
    }

    private void OnEnable()
    {
        // Gold and energy changes both just redraw the currency labels.
        MvcEventDispatcher.instance.addEventListener("gold_change", goldChangeHandler);
        MvcEventDispatcher.instance.addEventListener("energy_change", goldChangeHandler);
        MvcEventDispatcher.instance.addEventListener("lv_change", teamsUpdate);
        MvcEventDispatcher.instance.addEventListener("name_change", updatePlayerMes);
        MvcEventDispatcher.instance.addEventListener("vip_change", updatePlayerMes);
        MvcEventDispatcher.instance.addEventListener("player_icon_change", updatePlayerIcon);
        MvcEventDispatcher.instance.addEventListener("daily_task_change", updateQuest);

        MvcEventDispatcher.instance.addEventListener("gold_change", updateAllTip);
        MvcEventDispatcher.instance.addEventListener("lv_change", updateAllTip);
        // Requests fresh tip data from the server as soon as the HUD becomes active.
        freshTipsState();
        // Polls the draw badge every 2 seconds; updateXunbaoButtonTips stops this timer itself
        // when no draw counts remain.
        TimerUtil.instance.registRepeatFunc(updateXunbaoButtonTips, 2f, -1);
    }

    private void OnDisable()
    {
        // Stops the repeating timers before the HUD goes inactive.
        TimerUtil.instance.unregistRepeatFunc(requestFriendInfo);
        TimerUtil.instance.unregistRepeatFunc(updateXunbaoButtonTips);
        MvcEventDispatcher.instance.removeEventListener("gold_change", goldChangeHandler);
        MvcEventDispatcher.instance.removeEventListener("energy_change", goldChangeHandler);
        MvcEventDispatcher.instance.removeEventListener("lv_change", teamsUpdate);
        MvcEventDispatcher.instance.removeEventListener("name_change", updatePlayerMes);
        MvcEventDispatcher.instance.removeEventListener("vip_change", updatePlayerMes);
        MvcEventDispatcher.instance.removeEventListener("player_icon_change", updatePlayerIcon);
        MvcEventDispatcher.instance.removeEventListener("gold_change", freshTipsState);
        MvcEventDispatcher.instance.removeEventListener("lv_change", freshTipsState);
    }

    private void requestFriendInfo()
    {
        // Sends request 690 only in game state 3 while logged in.
        if (GameModeController.curState == 3 && SysProtoHandler.isLogined)
        {
            NetManager.instance.sendProtoParamsByLoading(690, false);
        }
    }

    /// <summary>
    /// Public full refresh of currency, player info and button locks.
    /// </summary>
    public void updateUI()
    {
        updateGold();
        updatePlayerMes();
        udpateBtnLock();
    }

    private void goldChangeHandler(EventBase e)
    {
        updateGold();
    }

    private void updateGold()
    {
        // Gold goes through UIUtil.chNumStr for formatting, while the diamond and pink diamond
        // counts are shown as plain integers.
        _gold.text = UIUtil.chNumStr(GameData.instance.myPlayer.gold);
        _diamand.text = GameData.instance.myPlayer.diamond + "";
        _diamandPin.text = GameData.instance.myPlayer.pinkDiamond + "";
    }

    private void updatePlayerIcon(EventBase e)
    {
        if (GameData.instance.myPlayer.role.roleConfig != null)
        {
            IconMananger.instance.updatePlayerFaceIcon(_uIcon, GameData.instance.myPlayer.role.roleConfig.id); ;
        }
    }

    /// <summary>
    /// The optional parameter lets this serve as an event listener and as a direct call.
    /// </summary>
    private void updatePlayerMes(object p1 = null)
    {
        if (GameData.instance.myPlayer.role.roleConfig != null)
            IconMananger.instance.updatePlayerFaceIcon(_uIcon, GameData.instance.myPlayer.role.roleConfig.id);
      
        _uLevel.text = GameData.instance.myPlayer.playerLevel + "";
        _uName.text = GameData.instance.myPlayer.name;
        // Bar value is current exp over the next level's upExp: exp 300 with upExp 1200 gives
        // 0.25; with no config for the next level the bar shows full.
        UserLvConfig config = GameData.instance.configData.getUserLv(GameData.instance.myPlayer.playerLevel + 1);
        if (config != null)
            _expBar.value = (float)(GameData.instance.myPlayer.exp) / (float)config.upExp;
        else
            _expBar.value = 1;
        if (MainMapControl.instance.mainPlayer != null)
        {
            // Keeps the name shown above the map player in step with the HUD.
            MainMapControl.instance.mainPlayer.uName = GameData.instance.myPlayer.name;
        }
        _uFight.text = GameData.instance.myPlayer.role.fightPow + "";

        _uVip.text = "VIP " + GameData.instance.myPlayer.vipData.vipLv;
    }

    /// <summary>
    /// Asks GuidControl for each non-null slot by its index; the remaining time it returns is not
    /// used here.
    /// </summary>
    public void udpateBtnLock()
    {
        int remainTime;
        for (int i = 0; i < _btnList.Count; i++)
        {
            if (_btnList[i] == null)
                continue;
            bool st = GuidControl.instance.isLock(i, out remainTime);
            setBtnLock(i, st);
        }
    }

    /// <summary>
    /// Only buttons with a "lkObj" child are changed: locking hides the button and sets the lock
    /// object active.
    /// </summary>
    public void setBtnLock(int idx, bool isLock)
    {
        if (_btnList[idx] == null)
            return;

        Transform trans = _btnList[idx].transform.Find("lkObj");
        if (trans != null)
        {
            // Button 6 also controls the visibility of button 28, which is shown only while 6 is
            // unlocked.
            if (idx == 6)
            {
                    // 检查
                _btnList[28].gameObject.SetActive(!isLock);
                trans.gameObject.SetActive(isLock);
            }

            _btnList[idx].gameObject.SetActive(!isLock);
            trans.gameObject.SetActive(isLock);
        }
    }

    private void teamsUpdate(EventBase e) 
    {
        updatePlayerMes();
    }

    private void mesClickHandler(GameObject go)
    {
        UIManager.instance.loadWindow("pre_ui_role_mes");
    }

    private void returnBtnHandler()
    {
        UIManager.instance.returnWin();
    }

    private void updateQuest(EventBase e)
    {

        // Each icon is first updated with no data before the current tasks are written over it.
        for (int i = 0; i < _questIcon.Count; i++)
        {
            _questIcon[i].UpdateQuestByData();
        }
        // Main task of type 3 goes to icon 0.
        PlayerDailyTaskData td = GameData.instance.myPlayer.dailyTask.getMainTackByType(3);
        _questIcon[0].UpdateQuestByData(td);
        List<PlayerDailyTaskData> dailStep = GameData.instance.myPlayer.dailyTask.getAssistTask(3);
        if (dailStep.Count > 0)
        {
            for (int i = 0; i < dailStep.Count; i++)
            {
                // Only the first two assist tasks are shown, in icons 1 and 2; with three tasks
                // the third is ignored.
                if (i >= 2) { break; }
                updateQuestIcon(dailStep[i], i);
            }
        }
        // Icons may change size or visibility, so the grid lays itself out again.
        _taskObj.repositionNow = true;

    }

    private void updateQuestIcon(PlayerDailyTaskData task, int index)
    {
        // A task whose config id is 0 leaves its icon in the state set by the no-data update.
        if (task.config.id == 0)
            return;
        _questIcon[index + 1].UpdateQuestByData(task);
    }
    private void mainQuestHandler(QuestIcon icon)
    {
        // Icons without a main config do nothing when clicked.
        if (icon.mainConfig == null)
            return;

        if (icon.mainConfig.guidid > 0)
        {
            // Main quests with a positive guidid first ask MainQuestControl whether the quest
            // should finish, before stepping it.
            MainQuestControl.instance.checkQuestShouldFinish();
        }
        MainQuestControl.instance.CheckQuestStep(icon.mainConfig.id);
    }

    private void goldAddBtnHandler()
    {
        // Gold and diamond add buttons share this handler, so UIButton.current tells them apart;
        // gold opens the shop with argument 2 and diamond with 0.
        if (UIButton.current == _goldAdd) // 跳转页面currect为金币增加键 
        {
            UIManager.instance.loadWindow("pre_ui_vip_shop_ui", new object[] { 2 });
        }
        else // 跳转页面currect为钻石增加键 
        {
            UIManager.instance.loadWindow("pre_ui_vip_shop_ui", new object[] { 0 });
        }

    }

    private void btnHandler()
    {
        // IndexOf gives -1 for a button not in the list, which collapses the menus and matches no
        // branch.
        int idx = _btnList.IndexOf(UIButton.current);
        // 这些键需要收回按钮组 
        if ((idx != 5)
            && (idx != 8)
            && (idx != 15)
            && (idx != 16)
            && (idx != 11))
        {
            // Every index except 5, 8, 11, 15 and 16 collapses both menu groups first; 11, 15 and
            // 16 then set the menus themselves.
            showMenus(-1, false);
        }

        if (idx == 0) //武将招募 
        {
            UIUtil.openUI("pre_ui_hero_league");
        }
        else if (idx == 1) //礼包 
        {
            UIUtil.openUI("pre_ui_gift");
        }
        else if (idx == 2) //活动 
        {
            UIUtil.openUI("pre_ui_active");
        }
        else if (idx == 3) // 地下城 
        {
        }
        else if (idx == 4) // 挂机
        {
             // Moves the player only if the map has a dungeon point, with 0.3 as the last
             // argument.
             if (MainMapControl.instance.getDngPoint() != null)
                 MainMapControl.instance.movePlayerTo(MainMapControl.instance.getDngPoint().transform.position, null, null, 0.3f);
        }
        else if (idx == 5) //活跃 
        {
            UIManager.instance.loadWindow("pre_ui_daily_system");

        }
        else if (idx == 6) // 抽奖 
        {
            UIUtil.openUI("pre_ui_draw_ui");
        }
        else if (idx == 7) //充值 
        {
            UIUtil.openUI("pre_ui_vip_shop_ui");

        }
        else if (idx == 8) //设置 
        {
            UIUtil.openUI("pre_ui_setting");
        }
        else if (idx == 9) //背包 
        {
            UIUtil.openUI("pre_ui_bag");
        }
        else if (idx == 10) //翅膀 
        {
            UIUtil.openUI("pre_ui_role_wing");
        }
        else if (idx == 11) //export key 
        {
            // 带了其他按钮位置设置，点击后隐藏 
            showMenus(1, true);
        }
        else if (idx == 12) // 邮箱 
        {
            UIUtil.openUI("pre_ui_mail");
        }
        else if (idx == 13) // 好友 
        {
            UIUtil.openUI("pre_ui_friend_ui");
        }
        else if (idx == 14) // 系统 
        {
            UIUtil.openUI("pre_ui_setting");
        }
        else if (idx == 15) // 缩小键 
        {
            showMenus(0, false);
        }
        else if (idx == 16) // remove key 
        {
            showMenus(-1, false);
        }
        else if (idx == 17) //交易所 
        {
            UIUtil.openUI("pre_ui_deal_place");
        }
        else if (idx == 18) // 维护联盟信息 
        {
            // Players whose GuildId is 0 or less get the join window, the others the main window.
            if (GameData.instance.myPlayer.role.GuildId <= 0)
            {
                UIUtil.openUI("pre_ui_union_join");
            }
            else
            {
                UIUtil.openUI("pre_ui_union_main");
            }
        }
        else if (idx == 19) // 强化 
        {
            UIUtil.openUI("pre_ui_funnel_ui");
        }
        else if (idx == 20) // 神秘商店 
        {
            UIUtil.openUI("pre_ui_black_market");
        }
        else if (idx == 21) // 装备强化合成 
        {
            UIUtil.openUI("pre_ui_role_equip_options");
        }
        else if (idx == 22) // 铁匠铺 
        {
            ActivityFlowController.instance.prepareActivity(DungeonType.IronDungeon);
        }
        else if (idx == 23) // 信箱 
        {
            UIUtil.openUI("pre_ui_mail");
        }
        else if (idx == 24) // friend 
        {
            UIUtil.openUI("pre_ui_friend_ui");
            
        }
        else if (idx == 25) // 技能 
        {
            UIUtil.openUI("pre_ui_role_skill");
            
        }
        else if (idx == 26) // 排行榜 
        {
            UIUtil.openUI("pre_ui_top_list");            
            
        }
        else if (idx == 27) // 成就 
        {
            UIUtil.openUI("pre_ui_daily_achive_ui");
            
        }
        else if (idx == 28) // 武将列表 
        {
            UIUtil.openUI("pre_ui_hero_main");
            
        }
        else if (idx == 29) // 积分商城 
        {
            UIUtil.openUI("pre_ui_shop_ui");
            
        }
        else if (idx == 30) // 兵书页面 
        {
            UIUtil.openUI("pre_ui_weapon_detail");
            
        }
        else if (idx == 31) //充值
        {
            UIUtil.openUI("pre_ui_pay");
            
        }
        else if (idx == 32) //成长手册
        {
            UIUtil.openUI("pre_ui_grow_up_book");

        }

    }

    /// <summary>
    /// Overload that swaps the last character of the normal sprite name: "btn_a2" becomes "btn_a1"
    /// when state is true. The sprite name must be non-empty or Substring throws.
    /// </summary>
    private void setBtnLock(UIButton btn, Boolean state)
    {
        string str = btn.normalSprite.Substring(0, btn.normalSprite.Length - 1);
        str += state ? "1" : "2";
        btn.normalSprite = str;
    }

    private void energyChangeHandler(EventBase e)
    {
        // One-shot: removes itself before opening the window, so it runs once per registration.
        MvcEventDispatcher.instance.removeEventListener("energy_change", energyChangeHandler);
        UIManager.instance.loadWindow("pre_ui_goods_tips", _tiliReward);
    }

    /// <summary>
    /// idx -1 retracts both groups; idx 0 or 1 plays that group forward, or toggles it when istogle
    /// is true, and retracts the other. Example: button 15 calls showMenus(0, false), opening group
    /// 0, closing group 1, hiding button 15 and showing button 16; button 16 then calls
    /// showMenus(-1, false) and the reverse happens.
    /// </summary>
    public void showMenus(int idx, Boolean istogle)
    {
        TweenPosition[] tp = new TweenPosition[] { _btnTween1, _btnTween2 };
        for (int i = 0; i < tp.Length; i++)
        {
            if (i != idx)
            {
                tp[i].Play(false);
            }
            else
            {
                if (istogle == false)
                {
                    tp[i].Play(true);
                }
                else
                {
                    tp[i].Toggle();
                }
            }
            if (i == 0)
            {
                _btnList[15].gameObject.SetActive(!(idx == 0));
                _btnList[16].gameObject.SetActive(idx == 0);
            }
        }
    }

    private void getEnergy()
    {

    }

    public void setUIMode(bool isUI)
    {
        // Does nothing when the mode does not change.
        if (_isUImode == isUI)
            return ;
        _isUImode = isUI;
        if (_questIcon != null)
        {
            for (int i = 0; i < _questIcon.Count; i++)
            {
                // Quest icon "effect" children are shown only outside UI mode.
                if (_questIcon[i].qTransform.Find("effect"))
                    _questIcon[i].qTransform.Find("effect").gameObject.SetActive(!isUI);
            }
        }
    }

    private void initButtonTips()
    {
        // Needs _btnList to reach index 23 with buttons at 23, 1, 6 and 5, or the constructor call
        // fails.
        _mailTips = new ButtonWithTips(_btnList[23]);
        _giftButtonTips = new ButtonWithTips(_btnList[1]);
        _xunbaoButtonTips = new ButtonWithTips(_btnList[6]);
        _dailySysButtonTips = new ButtonWithTips(_btnList[5]);
        initTipsEvents();

    }

    private void freshTipsState(EventBase eb = null)
    {
        // Sends five server requests, then recomputes the badges that rest on data already held
        // locally.
        NetManager.instance.sendProtoParamsByLoading(663, false);
        NetManager.instance.sendProtoParamsByLoading(418, false);
        NetManager.instance.sendProtoParamsByLoading(1201, false);
        NetManager.instance.sendProtoParamsByLoading(701, false);
        NetManager.instance.sendProtoParamsByLoading(524, false);
        updateDailySysState();
        updateAllTip();
    }

    private void updateAllTip(EventBase eb = null)
    {
    }

    /// <summary>
    /// Called once from Awake through initButtonTips; the draw info event reuses the timer callback
    /// that also polls the draw badge.
    /// </summary>
    private void initTipsEvents()
    {
        MvcEventDispatcher.instance.addEventListener("MailUnreadOrAttachmentUnget", mailChangeHandler);
        MvcEventDispatcher.instance.addEventListener("draw_info_change", updateXunbaoButtonTips);
        MvcEventDispatcher.instance.addEventListener("sign_info_change", updateSignState);
        MvcEventDispatcher.instance.addEventListener("gift_info", updateSignState);
        MvcEventDispatcher.instance.addEventListener("gift_point_refresh", updateSignState);
        MvcEventDispatcher.instance.addEventListener("vip_num_change", updateDailySysState);
    }

    /// <summary>
    /// For each pair of gain-way id and power-time type (4 with 1, 24 with 2, 6 with 5, 3 with 4, 7
    /// with 3, 8 with 6, 9 with 7), a badge shows when the player's level meets that gain way's
    /// limitLv and the remaining time is above zero.
    /// </summary>
    private void updateDailySysState(EventBase e = null)
    {
        bool hasTips = false;
        int playerLevel = GameData.instance.myPlayer.playerLevel;
        int remainTime = 0;
        if (GameData.instance.configData.getGoodsGainWayById(4).limitLv <= playerLevel)
        {
            remainTime = GameData.instance.myPlayer.vipData.getPowerTime(1);
            if (remainTime > 0)
            {
                hasTips = true;
            }
        }

        if (GameData.instance.configData.getGoodsGainWayById(24).limitLv <= playerLevel)
        {
            remainTime = GameData.instance.myPlayer.vipData.getPowerTime(2);
            if (remainTime > 0)
            {
                hasTips = true;
            }
        }

        if (GameData.instance.configData.getGoodsGainWayById(6).limitLv <= playerLevel)
        {
            remainTime = GameData.instance.myPlayer.vipData.getPowerTime(5);
            if (remainTime > 0)
            {
                hasTips = true;
            }
        }

        if (GameData.instance.configData.getGoodsGainWayById(3).limitLv <= playerLevel)
        {
            remainTime = GameData.instance.myPlayer.vipData.getPowerTime(4);
            if (remainTime > 0)
            {
                hasTips = true;
            }
        }

        if (GameData.instance.configData.getGoodsGainWayById(7).limitLv <= playerLevel)
        {
            remainTime = GameData.instance.myPlayer.vipData.getPowerTime(3);
            if (remainTime > 0)
            {
                hasTips = true;
            }
        }

        if (GameData.instance.configData.getGoodsGainWayById(8).limitLv <= playerLevel)
        {
            remainTime = GameData.instance.myPlayer.vipData.getPowerTime(6);
            if (remainTime > 0)
            {
                hasTips = true;
            }
        }

        if (GameData.instance.configData.getGoodsGainWayById(9).limitLv <= playerLevel)
        {
            remainTime = GameData.instance.myPlayer.vipData.getPowerTime(7);
            if (remainTime > 0)
            {
                hasTips = true;
            }
        }            

        // Only when no timer set the badge and the player is level 11 or above are type-1 daily
        // tasks checked for state 2; a level-10 player with no remaining time gets no badge.
        if (hasTips == false && GameData.instance.myPlayer.playerLevel >= 11)
        {
            List<PlayerDailyTaskData> tasks = GameData.instance.myPlayer.dailyTask.getTackListByType(1);
            for (int i = 0; i < tasks.Count; i++)
            {
                if (tasks[i].state == 2)
                {
                    hasTips = true;
                    break;
                }
            }
        }
        _dailySysButtonTips.setShowState(hasTips);
    }


    private void updateSignState(EventBase e = null)
    {
        _giftButtonTips.setShowState(updateSignInState());
    }

    /// <summary>
    /// True when todayCheckFlag is 0 or some gift rewards are not yet taken.
    /// </summary>
    private bool updateSignInState()
    {
        if (GameData.instance.myPlayer.todayCheckFlag == 0)
            return true;

        if (GameData.instance.myPlayer.dailyTask.getGiftRewardsByNotGet())
        {
            return true;
        }
        return false;
    }

    private void mailChangeHandler(EventBase e)
    {
        // The event must be an EventSimpleParam whose objParams holds a bool.
        EventSimpleParam ep = e as EventSimpleParam;
        _hasNewMail = (bool)ep.objParams;
        _mailTips.setShowState(_hasNewMail);
    }

    private void updateXunbaoButtonTips(EventBase e = null)
    {
        // Below level 2 neither the badge nor the polling timer is touched.
        if (GameData.instance.myPlayer.playerLevel < 2)
            return;

        GoodsDrawCostConfig cConfig = GameData.instance.configData.getDrawCost(1);
        GoodsDrawCostConfig cConfig2 = GameData.instance.configData.getDrawCost(2);

        //删除tick计时器
        int remainTime = GameData.instance.myPlayer.drawData.getRetaintime(cConfig.id) + GameData.instance.myPlayer.drawData.getRetaintime(cConfig2.id);
        _xunbaoButtonTips.setShowState(hasFreeDraw());
        if (remainTime == 0)
        {
            TimerUtil.instance.unregistRepeatFunc(updateXunbaoButtonTips);
        }
        else if (TimerUtil.instance.getFuncRetainTime(updateXunbaoButtonTips) == 0)
        {

            TimerUtil.instance.registRepeatFunc(updateXunbaoButtonTips, 2f, -1);
        }

    }

    /// <summary>
    /// A draw is free when it has a remaining count and server time has passed its free end time:
    /// count 1, end 12:00, now 12:05 gives true.
    /// </summary>
    private bool hasFreeDraw()
    {
        GoodsDrawCostConfig cConfig = GameData.instance.configData.getDrawCost(1);
        GoodsDrawCostConfig cConfig2 = GameData.instance.configData.getDrawCost(2);

        DateTime curTime = GameData.instance.serverTime;
        DateTime endTime = GameData.instance.myPlayer.drawData.getFreeEndTime(cConfig.id);
        int remainTime = GameData.instance.myPlayer.drawData.getRetaintime(cConfig.id);

        if (remainTime > 0 && curTime > endTime)////功能还剩余次数
		{
            return true;
        }

        endTime = GameData.instance.myPlayer.drawData.getFreeEndTime(cConfig2.id);
        remainTime = GameData.instance.myPlayer.drawData.getRetaintime(cConfig2.id);
        if (remainTime > 0 && curTime > endTime)///功能还剩余次数
		{
	        return true;
        }

        return false;
    }

    /// <summary>
    /// Each of daily tasks 201 and 202 counts when the server hour is within [targetP2[0],
    /// targetP2[1]) and the player's task exists with its reward not taken; with {12, 14}, hour 13
    /// qualifies and hour 14 does not.
    /// </summary>
    private bool hasEnergyToGet()
    {
        DailyTaskConfig gTask = GameData.instance.configData.getDailyTask(201);

        DailyTaskConfig eTask = GameData.instance.configData.getDailyTask(202);


        if (GameData.instance.serverTime.Hour >= gTask.targetP2[0])
        {
            if (GameData.instance.serverTime.Hour < gTask.targetP2[1])
            {
                PlayerDailyTaskData pd = GameData.instance.myPlayer.dailyTask.getDailyTask(201);
                if (pd != null && pd.isGotReward == false)
                    return true;
            }
        }

        if (GameData.instance.serverTime.Hour >= eTask.targetP2[0])
        {
            if (GameData.instance.serverTime.Hour < eTask.targetP2[1])
            {
                PlayerDailyTaskData pd = GameData.instance.myPlayer.dailyTask.getDailyTask(202);
                if (pd != null && pd.isGotReward == false)
                    return true;
            }
        }
        return false;
    }
   

}

/// <summary>
/// Turns a hold on the world area into an on-screen stick: after SHOW_JOY_TIME it becomes visible
/// and enables movement, and while it is shown the player position is reported every half second.
/// Both this class's own listener and MainUI's worldClick press feed onTouchDown.
/// </summary>
public class SceneDirJoyStick
{
    /// <summary>
    /// Hold time in seconds before the stick appears.
    /// </summary>
    private const float SHOW_JOY_TIME = 0.2f;
    private EasyJoystick _joyStick;
    private UIEventListener _eventListner;

    private SceneActorMoveManager _moveManager;

    public SceneDirJoyStick(Transform tf)
    {
        _joyStick = tf.Find("joystick").GetComponent<EasyJoystick>();
        _eventListner = tf.GetComponent<UIEventListener>();
        _eventListner.onPress = onTouchDown;

        _moveManager = new SceneActorMoveManager(_joyStick);
        // Starts hidden with movement off.
        unactiveJoyStick();
    }

    public void onTouchDown(GameObject go, Boolean state)
    {
        if (state)
        {
            CommonConfig config11 = GameData.instance.configData.getCommonConfig(11);
            // Sets the static SPEED shared by every SceneActorMoveManager from common config 11's
            // p5 on each press.
            SceneActorMoveManager.SPEED = config11.p5;
            // One-shot activation after the hold time; a release before it unregisters the timer,
            // so a short tap never shows the stick.
            TimerUtil.instance.registRepeatFunc(activeJoyStick, SHOW_JOY_TIME, 1);
        }
        else
        {
            TimerUtil.instance.unregistRepeatFunc(activeJoyStick);
            unactiveJoyStick();
        }
    }

    private void activeJoyStick()
    {
        //开始网络同步位置 
        TimerUtil.instance.registRepeatFunc(updateServerPosition, 0.5f, -1);
        // Stick visibility is done through alpha only.
        _joyStick.areaColor.a = 1;
        _joyStick.touchColor.a = 1;
        _moveManager.setEnable(true);
    }

    private void unactiveJoyStick()
    {
        // Stops position sync and zeroes alpha, so the stick stays in place but cannot be seen.
        TimerUtil.instance.unregistRepeatFunc(updateServerPosition);
        _joyStick.areaColor.a = 0;
        _joyStick.touchColor.a = 0;
        _moveManager.setEnable(false);
    }

    public void update()
    {
        if (MainMapControl.instance.mainPlayer != null)
        {
            // Applies the manager's current movement, which is zero while disabled.
            MainMapControl.instance.mainPlayer.moveByXY(_moveManager.getMovement().x,
                _moveManager.getMovement().y);
        }
    }
    /// <summary>
    /// Position seen at the previous sync tick, updated each tick whether or not anything was sent.
    /// </summary>
    private Vector2 _lastXY = Vector2.zero;
    private void updateServerPosition()
    {
        Vector2 pos = MainMapControl.instance.mainPlayer.getXY();
        // Sends only when the player moved since the last tick, so a still player sends nothing.
        if (pos.x != _lastXY.x || pos.y != _lastXY.y)
        {
            // Map coordinates are converted to server integers before request 804 is sent.
            int sx = MapProtoHandler.changeToSvrPos(pos.x);
            int sy = MapProtoHandler.changeToSvrPos(pos.y);
            NetManager.instance.sendProtoParamsByLoading(804, false, sx, sy);
        }
        _lastXY = pos;
    }
}
