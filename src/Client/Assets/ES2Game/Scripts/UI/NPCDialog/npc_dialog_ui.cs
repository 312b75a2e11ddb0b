/*
 * Runs an NPC dialog window that steps through rows of strings, each holding an icon id, a speaker
 * name and a message, and moves one row forward on each click of the panel. On the last row it can
 * show one of three bottom buttons, picked by the caller's type value; these buttons send network
 * messages and change flags on the current quest. When the window is opened with an int, it loads
 * that NPC's config and fills a grid with QuestIcon entries. The static isShowBtn flag links the
 * menu and the buttons across opens: building the menu clears it, and close sets it back.
 */
using UnityEngine;
using System;

/// <summary>
/// A window whose rows come from updateByModle and are then advanced by showNext. Clicks and
/// buttons either move to the next row, record the quest step or close the window.
/// </summary>
public class NpcDialogUI : WindowBase {

    /// <summary>
    /// Gets the third string of the current row.
    /// </summary>
    private UILabel _mes;

    private UILabel _pName;
    private UISprite _icon;
    /// <summary>
    /// Reset and replayed together with _iconParent each time the speaker icon changes.
    /// </summary>
    private UITweener _iconTween;
    // icon在面板上的位置偏移动画
    private UITweener _iconParent;
    //右边icon和名字的偏移动画，用来播放icon的过渡动画前的位置偏移动作

    /// <summary>
    /// 底部的按钮容器 按钮有开始接受任务按钮，完成任务按钮
    /// </summary>
    private GameObject _btnObj; // bottom button container

    /// <summary>
    /// Panel-wide click area, wired to clickHandler.
    /// </summary>
    private UIEventListener _area;

    //接下来是显示下一段带有文字的信息，带有动画什么的效果，CurIndex是当前完成的dialog的下标
    private int _curIdx;//cur show dialog idx

    /// <summary>
    /// Each row is [icon id, name, message]; Convert.ToInt32 must be able to parse the first entry.
    /// </summary>
    private string[][] _datas;

    /// <summary>
    /// 用于检查是不是只需要显示任务完成框，
    /// </summary>
    private int type;// only get reward or got award 

    /// <summary>
    /// Reset to 0 on every open, so a first row whose icon id is 0 plays no icon animation, and any
    /// other id does.
    /// </summary>
    private int _lastIcon;// The icon last took. If it not equ current icon, play icon's chang Over animation

    /// <summary>
    /// Hidden on every init and every update.
    /// </summary>
    public static GameObject fingerObj;

    /// <summary>
    /// Built menu sets it to false, which hides both the last-row button and the menu toggle logic;
    /// close() restores true.
    /// </summary>
    public static bool isShowBtn = true;

    /// <summary>
    /// showNext indexes this array with type, so type must be 0, 1 or 2.
    /// </summary>
    private UIButton[] _btn; // 0 start 1 continue 2 get reward

    public static GameObject fingerTip;

    private UIGrid _uiMenu;

    /// <summary>
    /// Template for menu entries, cloned once for each entry.
    /// </summary>
    private GameObject _menuObj;

    public override void initComponent() {
        base.initComponent();

        _uiMenu = _transform.Find("menu").GetComponent<UIGrid>();
        _menuObj = _transform.Find("menu/item").gameObject;
        // Moving the template out of the grid keeps destroyAllChild in initNpcMenu from deleting
        // it and keeps the grid from laying it out.
        _menuObj.transform.parent = _transform;
        _menuObj.SetActive(false);

        _area = _transform.Find("area").GetComponent<UIEventListener>();
        _btnObj = _transform.Find("con/btn").gameObject;
        _btn = new UIButton[3];
        _btn[0] = _transform.Find("con/btn/okBtn").GetComponent<UIButton>();
        _btn[1] = _transform.Find("con/btn/continueBtn").GetComponent<UIButton>();
        _btn[2] = _transform.Find("con/btn/getRewardBtn").GetComponent<UIButton>();
        _btnObj.SetActive(false);

        fingerObj = _transform.Find("fingerObj").gameObject;
        fingerObj.SetActive(false);
        
        _icon = _transform.Find("con/icon").GetComponent<UISprite>();

        if (_icon != null) {
            _iconTween = _icon.GetComponent<UITweener>();
            _iconParent = _icon.transform.parent.GetComponent<UITweener>();
        }

        _mes = _transform.Find("con/mes").GetComponent<UILabel>();
        _pName = _transform.Find("con/pName").GetComponent<UILabel>();
       
        _area.onClick = clickHandler;
        // init btn
        EventDelegate.Add(_btn[0].onClick, StartBtnClick);
        EventDelegate.Add(_btn[1].onClick, ProceedBtnClick);
        EventDelegate.Add(_btn[2].onClick, OverBtnClick);
    }
    
    //初始化
    public override void updateByModle(object initData) {
        // The window is activated first, then closed again at once if the game mode is not 3.
        base.updateByModle(initData);
        gameObject.SetActive(true);
        // 地图编辑状态 或者 战斗状态 直接返回
        if (GameModeController.curState != 3) {
            closeWin();
            return;
        }
        _btnObj.SetActive(false);
        fingerObj.SetActive(false);
        // All buttons start hidden; showNext turns on at most one of them, on the last row.
        for (int i = 0; i < _btn.Length; i++) {
            _btn[i].gameObject.SetActive(false);
        }

        /// <summary>
        /// initdata 分为两种情况
        /// 一种是object[]，一种是数字
        /// initData 为整数的时候是接受任务第一个界面
        /// </summary>
        if (initData is int) {
            // Int path: the value is an NPC id, and its config gives both the rows and the menu.
            NPCQuestInfoConfig config = GameData.instance.configData.getQuestInfoByNpcId((int)initData);

            if (config == null) {
                SimpleDebug.Log("NpcQuestInfoConfig is null, not find id : " + ((int)initData), SimpleDebug.LogType.Default);
                closeWin();
                return;
            }
            _datas = config.message;
            initNpcMenu(config);

        } else {
            // The menu stays visible here only while isShowBtn is still false from an earlier int
            // open that was not closed.
            _uiMenu.gameObject.SetActive(!isShowBtn);
            object[] initDatas = initData as object[];
            if (initDatas == null) {
                return;
            }
            // Slot 0 picks the button; if slot 1 is not string[][], _datas keeps whatever rows it
            // held before.
            type = Convert.ToInt32(initDatas[0]);
            if (initDatas[1] is string[][]) {
                _datas = initDatas[1] as string[][];
            }

            if (_datas == null) {
                return;
            }
        }
        // Starts at -1 so that the increment in showNext lands on row 0.
        _curIdx = -1;
        _lastIcon = 0;
        showNext();
    }

    public override void close() {
        base.close();
        NpcDialogUI.isShowBtn = true;
    }
    /// <summary>
    /// showNext用来播放下一段带有动画什么的效果
    /// </summary>
    private void showNext() {
        /// 加这个if是为了判断当前是不是再编辑状态，如果是剧情编辑状态的话，
        /// 并关闭NPC对话窗口，如果不是剧情编辑的话，就说明现在是游戏状态，
        /// 此时继续将NPC对话窗口显示
        if (GameModeController.curState != 3) {
            closeWin(); return;
        }

        if (this._datas == null) {
            closeWin();
            return;
        }
        // Increments before the checks. Example with 3 rows: index 2 shows the button, and the
        // next click makes it 3 and closes.
        _curIdx++;

        // 是最后一段dialog
        if (_curIdx == _datas.Length - 1) {
            _btnObj.SetActive(isShowBtn);
            _btn[type].gameObject.SetActive(isShowBtn);
        }

        // 播放完之后直接关闭NPC对话窗口
        if (_curIdx >= _datas.Length) {
            closeWin();
            return; // finished
        }

        string[] msgs = _datas[_curIdx];
        // Sprite name is "npc_" followed by the row's icon id.
        _icon.spriteName = "npc_" + msgs[0];
        _icon.MakePixelPerfect();

        // If new icon different old, play icon anim
        if (_lastIcon != Convert.ToInt32((msgs[0]))) {
            _iconTween.ResetToBeginning();
            _iconTween.Play();

            _iconParent.ResetToBeginning();
            _iconParent.Play();

            // Positions are forced to each TweenPosition's start so the change begins from there,
            // not from where the last tween left off.
            _iconParent.transform.localPosition = _iconParent.gameObject.GetComponent<TweenPosition>().from;
            _icon.transform.localPosition = _icon.transform.GetComponent<TweenPosition>().from;
        }

        // Plays only if hitInRandom passes and no NPC sound was started in the last 3 seconds.
        if (CollectionUtil.hitInRandom(50, 100) && Time.time >= _soundEnd) {
            SoundController.instance.playUI("sound_npc" + msgs[0]);
            _soundEnd = Time.time + 3f;
        }

        _lastIcon = Convert.ToInt32((msgs[0]));
        _pName.text = msgs[1].ToString();
        _mes.text = msgs[2].ToString();
    }

    /// <summary>
    /// 点击NPC对话面板
    /// </summary>
    /// <param name="go"></param>
    private float _soundEnd;
    /// <summary>
    /// While the quest is in guide mode, a click ends the chat through ProceedBtnClick instead of
    /// showing the next row.
    /// </summary>
    private void clickHandler(GameObject go) {
        if (GameData.instance.myPlayer.currQuestData.isGuid) {
            ProceedBtnClick();
        } else {
            showNext();
        }
    }

    /// <summary>
    /// 接受任务按钮事件
    /// </summary>
    private void StartBtnClick() {
        // don't has accept this task
        if (GameData.instance.myPlayer.currQuestData.isStartQuest) {
            // 发送接任务消息
            NetManager.instance.sendProtoParams(637, new object[] { GameData.instance.myPlayer.currQuestData.config.id });
            // When the quest type is 4 or it has a guide id: any guide id other than 5 sends
            // message 624, and also sends 7 with the id and sets isGuid unless guides are skipped.
            // Guide id 5 only sets isGuid.
            int guidId = GameData.instance.myPlayer.currQuestData.config.guidid;
            if (GameData.instance.myPlayer.currQuestData.config.type == 4 || guidId > 0) {
                
                    if (guidId != 5) {
                        NetManager.instance.sendProtoParams(624, new object[] { GameData.instance.myPlayer.currQuestData.config.id });

                        if (guidId > 0 && GameSetting.instance.skipAllGuid == false) {
                            GameData.instance.myPlayer.currQuestData.isGuid = true;
                            NetManager.instance.sendProtoParams(7, new object[] { guidId });
                        }
                    }
                    // 任务ID为5 的只是说话任务，因此并不需要
                    else if (guidId == 5) {
                        GameData.instance.myPlayer.currQuestData.isGuid = true;
                    }
            }
            // Marks the quest as in progress with chat not finished, then lets MainQuestControl
            // work out the next step.
            GameData.instance.myPlayer.currQuestData.isProceedQuest = true;
            GameData.instance.myPlayer.currQuestData.isFinishChat = false;
            ToolTipManager.instance.showNormalMes("接受任务！");
            SoundController.instance.playUI("sound_taskaccept");
            MainQuestControl.instance.CheckQuestStep(GameData.instance.myPlayer.currQuestData.currQuestId);
            // Hides the object directly instead of calling closeWin.
            gameObject.SetActive(false);
        }       
    }

    /// <summary>
    /// 继续按钮
    /// </summary>
    private void ProceedBtnClick() {
        // Clears the guide flag that StartBtnClick sets for guide id 5.
        if (GameData.instance.myPlayer.currQuestData.config.guidid == 5) {
            GameData.instance.myPlayer.currQuestData.isGuid = false;
        }
        GameData.instance.myPlayer.currQuestData.isFinishChat = true;
        MainQuestControl.instance.CheckQuestStep(GameData.instance.myPlayer.currQuestData.currQuestId);
        closeWin();
        GuidControl.instance.checkGuid();
    }


    /// <summary>
    /// Reward button: closes if the awards were already taken; otherwise sends 624, clears guide 5,
    /// and tries to grant the reward.
    /// </summary>
    private void OverBtnClick() {
        // even cancel this button. but when click Ta's icon, can get reward what you want
        if (GameData.instance.myPlayer.currQuestData.isGotAwards) {
            closeWin();
            return;
        }
        ToolTipManager.instance.showNormalMes("完成任务！");
        SoundController.instance.playUI("sound_taskfinish");
        GainItemManager.instance.mode = 3;
        // 发送完成任务消息
        NetManager.instance.sendProtoParams(624, new object[] { GameData.instance.myPlayer.currQuestData.config.id });
        if (GameData.instance.myPlayer.currQuestData.config != null && GameData.instance.myPlayer.currQuestData.config.guidid == 5) {
            GameData.instance.myPlayer.currQuestData.isGuid = false;
        }
        getRewardHandler(null);

    }


    /// <summary>
    /// Returns without effect when the awards are already taken, the quest is not finished, or
    /// guide mode is on. isGotAwards is set before the tips window opens, so a second call does
    /// nothing.
    /// </summary>
    private void getRewardHandler(EventBase e) {
        // if got award, return and do nothing
        if (GameData.instance.myPlayer.currQuestData.isGotAwards) {
            return;
        }

        if (!GameData.instance.myPlayer.currQuestData.isQuestFinish) {
            return;
        }


        if (GameData.instance.myPlayer.currQuestData.isGuid) {
            return;
        }
        GameData.instance.myPlayer.currQuestData.isGotAwards = true;
        // Rewards from the current task are preferred, and the quest config's awards are used
        // otherwise.
        if (MainQuestControl.instance.currTaskData != null) {
            UIManager.instance.loadWindow("pre_ui_goods_tips",
                MainQuestControl.instance.currTaskData.config.reward, null, null, true, true, 0.5f, 3);
        } else {
            if (GameData.instance.myPlayer.currQuestData.config != null) {
                UIManager.instance.loadWindow("pre_ui_goods_tips",
               GameData.instance.myPlayer.currQuestData.config.awards, null, null,  true, true, 0.5f, 3);
            }
        }


        // Only quest type 4 checks for the next guide after closing.
        if (GameData.instance.myPlayer.currQuestData.config.type == 4) {
            closeWin();
            GuidControl.instance.checkGuid();
        } else {
            closeWin();
        }
    }


    /// <summary>
    /// Clears isShowBtn, which shows the menu and keeps showNext from showing a button. It then
    /// rebuilds the grid: first a daily-task entry if that task belongs to this NPC, then one entry
    /// for each menu row.
    /// </summary>
    private void initNpcMenu(NPCQuestInfoConfig npc) {
        NpcDialogUI.isShowBtn = false;
        _uiMenu.gameObject.SetActive(!isShowBtn);
        GameObject go = null;
        TransformUtil.destroyAllChild(_uiMenu.transform);

        PlayerDailyTaskData pddt = GameData.instance.myPlayer.dailyTask.getMainTackByType(3);

        if (pddt != null && (pddt.config.npcid == npc.id)) {
            go = NGUITools.AddChild(_uiMenu.gameObject, _menuObj);
            go.SetActive(true);
            QuestIcon icon = new QuestIcon(go.transform);
            icon.taskData = pddt;
            icon.UpdateByDataSource(null, -1);
            // Task name followed by a colored status tag from getQuestStr.
            icon.menuName.text = pddt.config.dName + getQuestStr(pddt.config.limitlv, pddt.state);
            icon.myClick = NextQuestHandler;
        }

        for (int i = 0; i < npc.menu.Length; i++) {
            go = NGUITools.AddChild(_uiMenu.gameObject, _menuObj);
            go.SetActive(true);
            // Each menu clone is named after the NPC id.
            go.name = npc.id + string.Empty;
            QuestIcon icon = new QuestIcon(go.transform);
            icon.UpdateByDataSource(npc, i);
            icon.myClick = MenuClickHandler;
        }
        // Makes the grid lay out the new children.
        _uiMenu.repositionNow = true;
    }

    /// <summary>
    /// gotoUiID comes from the second column of the clicked menu row.
    /// </summary>
    private void MenuClickHandler(QuestIcon icon) {
        GoodsGainWayConfig gc = GameData.instance.configData.getGoodsGainWayById(icon.gotoUiID);
        if (gc != null) {
            GainWayIcon.gotoUIByConfig(gc, "pre_ui_npc_dialog_ui");
        }
    }

    /// <summary>
    /// Starts the clicked daily task, checks quest completion and step, and closes.
    /// </summary>
    private void NextQuestHandler(QuestIcon Icon) {
        GameData.instance.myPlayer.currQuestData.isStartQuest = true;
        MainQuestControl.instance.checkQuestShouldFinish();
        MainQuestControl.instance.CheckQuestStep(Icon.taskData.config.id);
        closeWin();
    }

    /// <summary>
    /// Returns an NGUI color-tagged suffix for each state: 0 (acceptable) only when the player's
    /// level reaches limitLv, 1 in progress, 2 completed, and empty for anything else. Example:
    /// limitLv 10 at level 8 gives an empty string.
    /// </summary>
    private string getQuestStr(int limitLv, int state) {
        switch (state) {
            case 0:
                if (limitLv > GameData.instance.myPlayer.playerLevel) return string.Empty;
                return " [5aff00]<可接受>[-]";
            case 1: 
                return " [ff1200]<进行中>[-]";
            case 2: 
                return " [fff8a8]<已完成>[-]";
        }
        return string.Empty;
    }
}


/// <summary>
/// Quest icon
/// </summary>
public class QuestIcon {

    /// <summary>
    /// Root of a menu or quest item; UpdateQuestByData shows or hides it.
    /// </summary>
    public Transform qTransform;
    /// <summary>
    /// 悬浮字
    /// </summary>
    private UILabel _menuName;
    /// <summary>
    /// 小图标
    /// </summary>
    private UISprite _questStyle;

    private UIEventListener listener;

    // goto button 
    private UIButton _button;

    // main quest
    private UILabel _questName;

    
    private UILabel _questDesc;

    public int mainType;

    /// <summary>
    /// A click on the item root and a click on its go button both call myClick.
    /// </summary>
    public delegate void QusetClick(QuestIcon icon);

    public QusetClick myClick;

    public NPCQuestInfoConfig npcConfig;

    public PlayerDailyTaskData taskData;

    public MainQuestConfig mainConfig;

    /// <summary>
    /// Filled only by UpdateByDataSource with a config and an index of 0 or more.
    /// </summary>
    public int gotoUiID;

    /// <summary>
    /// Looks up optional children by name and wires clicks on the root and on the go button to the
    /// handlers.
    /// </summary>
    public QuestIcon(Transform tform) {
        qTransform = tform;
        _menuName   = TransformUtil.tryGetCompoent<UILabel>(tform, "QuestName");
        _questStyle = TransformUtil.tryGetCompoent<UISprite>(tform, "QuestStyle");

        _questName = TransformUtil.tryGetCompoent<UILabel>(tform, "name");
        _questDesc = TransformUtil.tryGetCompoent<UILabel>(tform, "desc");
        _button = TransformUtil.tryGetCompoent<UIButton>(tform, "go");
        listener = tform.GetComponent<UIEventListener>();
        if (listener != null) {
            listener.onClick = QuestClickHandler;
        }

        if (_button != null) {
            EventDelegate.Add(_button.onClick, ClickHandler);
        }
    }

    public UILabel menuName {
        get { return _menuName; }
        set { _menuName = value; }
    }

    /// <summary>
    /// A null task hides the item. Otherwise mainType 0 is labeled main and any other value side,
    /// and the description is chosen by task.state, so message needs more entries than the highest
    /// state.
    /// </summary>
    public void UpdateQuestByData(PlayerDailyTaskData task = null) {
        taskData = task;
        qTransform.gameObject.SetActive(task != null);
        mainType = 0;
        if (task != null) {
            mainConfig = GameData.instance.configData.getMainQuestById(task.config.id);
            if (mainConfig != null) {
                mainType = mainConfig.maintype;
                if (_questName) {
                    _questName.text = (mainType == 0 ? "[主线]" : "[支线]") + mainConfig.name;
                }
                if (_questDesc) {
                    _questDesc.text = mainConfig.message[task.state];
                }
            }
        }
    }

    /// <summary>
    /// 更新界面
    /// </summary>
    /// <param name="config"></param>
    /// <param name="index"></param>
    public void UpdateByDataSource(NPCQuestInfoConfig config, int index) {
        // A null config, as for the daily-task entry, gives the "renwu" icon and any config gives
        // "gongneng". An index below 0 leaves the label and gotoUiID untouched; int.Parse throws
        // if the row's second column is not numeric.
        if (config != null) {
            npcConfig = config;
            if (_menuName && index >= 0) {
                _menuName.text = config.menu[index][0];
                gotoUiID = int.Parse(config.menu[index][1]);
            }
        }
        _questStyle.spriteName = "icon_small_" + (config == null ? "renwu" : "gongneng");
    }

    /// <summary>
    /// Does nothing when no myClick delegate is set.
    /// </summary>
    private void QuestClickHandler(GameObject obj) {
        if (myClick != null) {
            myClick(this);
        }
    }

    private void ClickHandler() {
        if (myClick != null) {
            myClick(this);
        }
    }
}
