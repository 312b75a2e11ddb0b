/*
 * Runs the team room window. TeamDetail builds the view from
 * GameData.instance.myPlayer.teamData.curTeam each time updateByModle runs: four member slots, the
 * dungeon target, reward icons and buttons that depend on whether the local player leads the team.
 * Team events raised through addUpdateEvent rerun that full refresh, so button handlers only send
 * requests and the redraw comes from the event. Each slot is a TeamPlayerIcon that draws a player
 * or a hero and gives the leader a menu of per-player requests. TeamFriend lists the player's
 * friends and sends each one the same invite text that TeamDetail's call button posts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Team room window. initComponent finds and wires the widgets once, and updateByModle fills them
/// from the current team.
/// </summary>
public class TeamDetail : WindowBase
{
    private UIButton _callBtn;
    private readonly int[] ADDITION = { 0, 0, 2, 5 };
    private UILabel _dungeonName;
    private UIButton _quitBtn;
    private UIButton _chatBtn;
    private UILabel _teamNum;
    private UIButton _friendBtn;
    private UIScrollView _view;
    private UIGrid _grid;
    private GameObject _icon0;
    private GameObject _icon1;
    private GameObject _icon2;
    private GameObject _icon3;
    private UIButton _starBtn;
    private UIButton _readyBtn;
    private UIButton _unReadyBtn;
    private UILabel _rewardTime;
    private UILabel _recommendLevel;
    private UILabel _addition;
    private UIPopupList _targetList;
    private string[] _targetStrings;
    private GameObject[] _iconObjs;
    private TeamPlayerIcon[] _icons;
    private Transform[] _goodsSprites;
    /// <summary>
    /// Time.time before which another call invite is refused. updateByModle sets it back to 0, so a
    /// refresh allows an immediate invite.
    /// </summary>
    private float _sendEndTime;
    private UILabel _teamName;
    TweenAlpha _tweenAlpha;
    List<GoodsIcon> _goodsIcons = new List<GoodsIcon>();
    UIInput _nameText;
    /// <summary>
    /// Looks up every child by its fixed path. A missing child makes GetComponent fail here, before
    /// any refresh runs.
    /// </summary>
    public override void initComponent()
    {
        base.initComponent();
        _teamName = _transform.Find("teamName").GetComponent<UILabel>();
        _callBtn = _transform.Find("callBtn").GetComponent<UIButton>();
        _dungeonName = _transform.Find("dungeonName").GetComponent<UILabel>();
        _quitBtn = _transform.Find("quitBtn").GetComponent<UIButton>();
        _chatBtn = _transform.Find("chatBtn").GetComponent<UIButton>();
        _tweenAlpha = _chatBtn.GetComponent<TweenAlpha>();
        _tweenAlpha.enabled = false;
        _teamNum = _transform.Find("teamNum").GetComponent<UILabel>();
        _nameText = _teamName.GetComponent<UIInput>();
        EventDelegate.Add(_nameText.onSubmit, submitName);
        _friendBtn = _transform.Find("friendBtn").GetComponent<UIButton>();
        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _icon0 = _transform.Find("view/grid/icon0").gameObject;
        _icon1 = _transform.Find("view/grid/icon1").gameObject;
        _icon2 = _transform.Find("view/grid/icon2").gameObject;
        _icon3 = _transform.Find("view/grid/icon3").gameObject;

        _starBtn = _transform.Find("starBtn").GetComponent<UIButton>();
        _readyBtn = _transform.Find("readyBtn").GetComponent<UIButton>();
        _unReadyBtn = _transform.Find("unReadyBtn").GetComponent<UIButton>();
        _targetList = _transform.Find("dunList").GetComponent<UIPopupList>();
        
        EventDelegate.Add(_callBtn.onClick, btnClickHandler);
        EventDelegate.Add(_quitBtn.onClick, btnClickHandler);
        EventDelegate.Add(_chatBtn.onClick, btnClickHandler);
        EventDelegate.Add(_friendBtn.onClick, btnClickHandler);


        EventDelegate.Add(_starBtn.onClick, btnClickHandler);
        EventDelegate.Add(_readyBtn.onClick, btnClickHandler);
        EventDelegate.Add(_unReadyBtn.onClick, btnClickHandler);
        EventDelegate.Add(_targetList.onChange, changeTargetHandler);


        _recommendLevel = _transform.Find("recommendLevel").GetComponent<UILabel>();
        _rewardTime = _transform.Find("rewardTime").GetComponent<UILabel>();
        _addition = _transform.Find("addition").GetComponent<UILabel>();

        // Exactly four slots. updateByModle reads roleOrHero[i] and readyState[i] for i 0 to 3, so
        // the team arrays must hold at least four entries.
        _iconObjs = new GameObject[4] { _icon0, _icon1, _icon2, _icon3 };
        _icons = new TeamPlayerIcon[4];
        for (int i = 0; i < _iconObjs.Length; i++)
        {
            _icons[i] = new TeamPlayerIcon(_iconObjs[i].transform);
            _icons[i].onClick = clickIcon;
        }
        _iconObjs = new GameObject[4] { _icon0, _icon1, _icon2, _icon3 };

        // A player change and a target change both lead to the same full redraw through
        // playerFresh.
        addUpdateEvent("team_player_fresh", playerFresh);
        addUpdateEvent("team_target_changed", playerFresh);
        addUpdateEvent("team_chat_change", chatHandler);
        addUpdateEvent("team_name_change", teamNameChangedHandler);
        // Children of "goods" whose names start with "gic" become reward icons. Their count caps
        // how many rewards can be shown.
        _goodsSprites = TransformUtil.getChildsByPreName(base.transform.Find("goods"), "gic");
        for (int i = 0; i < _goodsSprites.Length; i++)
        {
            _goodsIcons.Add(new GoodsIcon(_goodsSprites[i].transform));
        }
    }

    void teamNameChangedHandler(EventBase e)
    {

    }

    /// <summary>
    /// Sends the edited name only. The label is rewritten from curTeam.hName in updateGoodsIcon on
    /// the next refresh.
    /// </summary>
    void submitName()
    {
        NetManager.instance.sendProtoParams(1132u, _nameText.value);
    }

    //刷新奖励
    void updateGoodsIcon()
    {
        // Builds the reward list as int arrays, where index 0 is cast to RewardType and index 1 is
        // the item id. It fills only for dungeon types 11 and 14, then maps the list onto the
        // fixed icon slots.
        List<int[]> goodsData = null;
        PlayerTeam curTeam = GameData.instance.myPlayer.teamData.curTeam;
        if (curTeam.dungeonType == 11)
        {
            //根据难度和等级获取DefDungeonsConfig以及试炼奖励
            DefDungeonConfig cfg = GameData.instance.configData.getDefDungeonConfigByDegreeAndLv(curTeam.difficulty, 5);
            // Copies the config rewards into a new list, so the AddRange below does not change
            // cfg.reward.
            goodsData = new List<int[]>(cfg.reward);
            //根据难度获取副本列表
            List<DefDungeonConfig> cfgs = GameData.instance.configData.getDefDungeonConfigByDiff(curTeam.difficulty);
            List<int[]> sps = new List<int[]>();
            // Adds one special reward per distinct rewardSp id across this difficulty's configs.
            // For example, rewardSp values 7, 7 and 0 add a single {5, 7, 1}.
            for (int i = 0; i < cfgs.Count; i++)
            {
                int spId = cfgs[i].rewardSp;
                if (spId > 0 && !hasTheSameID(spId, sps))
                {
                    sps.Add(new int[] { 5, spId, 1 });
                }
            }
            goodsData.AddRange(sps);
            _recommendLevel.text = "Lv" + DefDungeonController.DEF_LEVELS[curTeam.difficulty - 1];
            // The bonus comes from a table indexed by member count minus one. With three members,
            // ADDITION[2] is shown.
            _addition.text = DefDungeonController.ADDITION[GameData.instance.myPlayer.teamData.curTeam.trueCurNum() - 1] + "%";
        }

        if (curTeam.dungeonType == 14)
        {
            goodsData = new List<int[]>(GameData.instance.configData.getTeamDungeonConfigByDifficulty(curTeam.difficulty).reward);
            _recommendLevel.text = "Lv" + GameData.instance.configData.getTeamDungeonConfigByDifficulty(curTeam.difficulty).enterLv;
            // A linear bonus: rewardAddRate times the number of extra members. With a rate of 5
            // and three members, this shows "10%".
            _addition.text = GameData.instance.configData.getTeamDungeonConfigByDifficulty(curTeam.difficulty).rewardAddRate * (GameData.instance.myPlayer.teamData.curTeam.trueCurNum() - 1) + "%";
        }
        for (int i = 0; i < _goodsIcons.Count; i++)
        {
            // Slots past the end of the reward list are flagged empty. An entry whose type is 0 is
            // skipped and its icon keeps whatever it showed before.
            _goodsIcons[i].isNull = i >= goodsData.Count;
            if (i < goodsData.Count)
            {
                Debug.Log("reward[i][1] " + goodsData[i][1]);
                if (goodsData[i][0] == 0)
                {
                    continue;
                }
                RewardType type = (RewardType)goodsData[i][0];
                RewardUtil.updateIconByIDAndType(_goodsIcons[i], goodsData[i][1], type);
                if (type == RewardType.Gold)
                {
                    ToolTipManager.instance.addTip(_goodsIcons[i].transform.gameObject, "金币");
                }
            }
        }
        _teamName.text = GameData.instance.myPlayer.teamData.curTeam.hName;
        _nameText.value = _teamName.text;
    }

    /// <summary>
    /// Linear search comparing each entry's id at index 1 with goodsId. It is used to keep special
    /// rewards unique.
    /// </summary>
    bool hasTheSameID(int goodsId, List<int[]> data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            if(data[i][1]==goodsId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Passes _lastTarget + 1 because updateByModle subtracts one again. This keeps the chosen
    /// target across refreshes.
    /// </summary>
    void playerFresh(EventBase e)
    {
        updateByModle(_lastTarget + 1);
    }

    void chatHandler(EventBase e)
    {
        _tweenAlpha.enabled = true;
        _tweenAlpha.ResetToBeginning();
        _tweenAlpha.Play();
    }

    void stopChatBtnAni()
    {
        _tweenAlpha.enabled = false;
        _chatBtn.GetComponent<UISprite>().alpha = 1f;
    }

    /// <summary>
    /// Zero-based index of the selected entry in _targetList.items.
    /// </summary>
    int _lastTarget;

    /// <summary>
    /// Sends a target change only when the index really differs. When updateTarget sets value to
    /// items[_lastTarget], any onChange it raises finds idx equal to _lastTarget and sends nothing.
    /// </summary>
    void changeTargetHandler()
    {
        int idx = _targetList.items.IndexOf(_targetList.value);
        if (_lastTarget != idx)
        {
            _lastTarget = idx;
            NetManager.instance.sendProtoParams(1124u, (int)curType, _lastTarget + 1);
        }
    }

    /// <summary>
    /// initData is a one-based target number. The slots are drawn first, then the leader buttons,
    /// then the target list, then the rewards.
    /// </summary>
    public override void updateByModle(object initData)
    {
        _lastTarget = ConvertTry.toInt32(initData) - 1;
        base.updateByModle(initData);
        _sendEndTime = 0;
        PlayerTeam team = GameData.instance.myPlayer.teamData.curTeam;
        // tlm is true when the local player owns the team. The local player's own readiness is
        // taken from the slot whose rid matches their id.
        bool tlm = (team.ownid == GameData.instance.myPlayer.id);
        bool ready = false;
        for (int i = 0; i < _icons.Length; i++)
        {
            _icons[i].updateByData(team.roleOrHero[i], team.readyState[i], team.ownid);
            if (team.roleOrHero[i] is PlayerRoleData && (team.roleOrHero[i] as PlayerRoleData).rid == GameData.instance.myPlayer.id)
                ready = team.readyState[i];
        }
        if (team.isPassword == 1)
        {
            _teamNum.gameObject.SetActive(true);
            _teamNum.text = team.password;
        }
        else
        {
            _teamNum.gameObject.SetActive(false);
        }
        // The leader sees only the start button. Other members see either ready or unready,
        // depending on their own readyState.
        _starBtn.gameObject.SetActive(tlm);
        _readyBtn.gameObject.SetActive(!tlm && !ready);
        _unReadyBtn.gameObject.SetActive(!tlm && ready);
        updateTarget();
        updateGoodsIcon();
        _rewardTime.text = GameData.instance.myPlayer.vipData.getTotalTime(7) + string.Empty;
    }

    /// <summary>
    /// Sends the slot's rid for player slots. Hero slots have no rid and are ignored.
    /// </summary>
    void clickIcon(TeamPlayerIcon icon)
    {
        if (icon.data is PlayerRoleData)
        {
            NetManager.instance.sendProtoParams(1117u, (icon.data as PlayerRoleData).rid);
        }
    }
    /// <summary>
    /// One handler for every button in the window, dispatched on UIButton.current.
    /// </summary>
    void btnClickHandler()
    {
        if (UIButton.current == _callBtn)
        {
            // Allows one invite per 6 seconds. A click inside the window only shows a tooltip.
            if (Time.time > _sendEndTime)
            {
                int teamID = GameData.instance.myPlayer.teamData.curTeam.teamID;
                string levelName = string.Empty;
                int difficulty = GameData.instance.myPlayer.teamData.curTeam.difficulty;
                // levelName is "tab name.level name". DefDungeon reads DEF_LEVELS_NAME at
                // difficulty - 1, so difficulty is one-based here.
                if (curType == DungeonType.DefDungeon)
                {
                    levelName = TeamHallTabAndSubTab.MAIN_TAB_NAMES[1] + "." + DefDungeonController.DEF_LEVELS_NAME[difficulty - 1];
                }
                if (curType == DungeonType.TeamBattle)
                {
                    levelName = TeamHallTabAndSubTab.MAIN_TAB_NAMES[0] + "." + GameData.instance.configData.getTeamDungeonConfigByDifficulty(difficulty).difficultyName;
                }

                // The invite ends with the numeric dungeon type and the teamID, separated by
                // spaces after the link markup. TeamFriend builds the same layout.
                NetManager.instance.sendProtoParamsByLoading(641u, false, ChatUI.sendFriendRequest + "邀请您参加" + levelName + "[87CEFA][点击进入][-] " + (int)curType + " " + teamID);
                _sendEndTime = Time.time + 6;
            }
            else
            {
                ToolTipManager.instance.showNormalMes("不要频繁邀请哦！");
            }
        }
        else if (UIButton.current == _quitBtn)
        {
            NetManager.instance.sendProtoParams(1108u, GameData.instance.myPlayer.teamData.curTeam.teamID);//发送离开队伍请求
        }
        else if (UIButton.current == _chatBtn)
        {
            UIManager.instance.loadWindow("pre_ui_chat", 3, null, null, true, true, 0.5f, 3);
            stopChatBtnAni();
        }
        else if (UIButton.current == _friendBtn)
        {
            UIManager.instance.loadWindow("pre_ui_team_friend", null, null, null, true, true, 0.5f, 3);
        }
        else if (UIButton.current == _starBtn)
        {
            // teamNum counts filled slots, heroes included. readyNum counts players other than the
            // owner who are not ready. For example, the leader plus one hero gives teamNum 2 and
            // readyNum 0, so the start is sent.
            int teamNum = 0;
            int readyNum = 0;
            PlayerTeam curTeam = GameData.instance.myPlayer.teamData.curTeam;
            for (int i = 0; i < curTeam.roleOrHero.Length; i++)
            {
                if (curTeam.roleOrHero[i] == null)
                    continue;
                teamNum++;
                if (curTeam.roleOrHero[i] is PlayerRoleData)
                {
                    PlayerRoleData data = curTeam.roleOrHero[i] as PlayerRoleData;
                    if (data.rid != curTeam.ownid && !curTeam.readyState[i])
                        readyNum++;
                }
            }
            if (teamNum < 2)
            {
                ToolTipManager.instance.showNormalMes("人数不足");
            }
            else if (readyNum > 0)
            {
                ToolTipManager.instance.showNormalMes("玩家未准备");
            }
            else
            {
                NetManager.instance.sendProtoParams(1115u);

                // Clears TeamDungeonController's protoQueue right after the start request.
                TeamDungeonController.instance.protoQueue.reset();
            }
        }
        else if (UIButton.current == _readyBtn)
        {
            NetManager.instance.sendProtoParams(1112u, 1);
        }
        else if (UIButton.current == _unReadyBtn)
        {
            NetManager.instance.sendProtoParams(1112u, 0);
        }
    }

    /// <summary>
    /// The leader gets a popup of selectable targets and the dungeon label is hidden. Other members
    /// see only a label built from the team's difficulty.
    /// </summary>
    void updateTarget()
    {
        _targetList.items.Clear();
        if (isTeamLeaderMe())
        {
            if (curType == DungeonType.TeamBattle)
            {
                // For TeamBattle, getSelectableTarget returns a List<TeamDungeonConfig>, and each
                // config adds one popup entry in list order.
                List<TeamDungeonConfig> cfgs = getSelectableTarget() as List<TeamDungeonConfig>;
                for (int i = 0; i < cfgs.Count; i++)
                {
                    _targetList.items.Add("组队副本:" + cfgs[i].difficultyName);
                }
            }
            if (curType == DungeonType.DefDungeon)
            {
                // For DefDungeon, the array {1, 2} only sets the count. The entries use
                // DEF_LEVELS_NAME[0] and [1], so popup index i matches difficulty i + 1.
                int[] all = getSelectableTarget() as int[];
                for (int i = 0; i < all.Length; i++)
                {
                    _targetList.items.Add("守卫水晶:" + DefDungeonController.DEF_LEVELS_NAME[i]);
                }
            }
            _targetList.gameObject.SetActive(true);
            //set value
            if (_lastTarget == 0)
            {
                _targetList.value = _targetList.items[0];
            }
            else
            {
                // _lastTarget must be a valid index into the items just built, or this indexer
                // throws.
                _targetList.value = _targetList.items[_lastTarget];
            }
            _dungeonName.gameObject.SetActive(false);
        }
        else
        {
            _targetList.gameObject.SetActive(false);
            _dungeonName.gameObject.SetActive(true);
            PlayerTeam tam = GameData.instance.myPlayer.teamData.curTeam;
            // TeamRoomUI supplies the type prefix, and getNameByDiff supplies the level name for
            // the team's current difficulty.
            _dungeonName.text = TeamRoomUI.getDungeonTypeName(curType) + ":" +
                getNameByDiff(tam.difficulty);
        }
    }

    /// <summary>
    /// TeamBattle reads the name from config. DefDungeon treats diff as one-based, so 1 gives
    /// DEF_LEVELS_NAME[0]. Any other type returns an empty string.
    /// </summary>
    public string getNameByDiff(int diff)
    {
        if (curType == DungeonType.TeamBattle)
        {
            return GameData.instance.configData.getTeamDungeonConfigByDifficulty(diff).difficultyName;
        }
        else if (curType == DungeonType.DefDungeon)
        {
            return DefDungeonController.DEF_LEVELS_NAME[diff - 1];
        }
        return string.Empty;
    }

    /// <summary>
    /// Cast from the current team's numeric dungeonType on every read, so it always follows the
    /// latest team data.
    /// </summary>
    public DungeonType curType
    {
        get
        {
            return (DungeonType)GameData.instance.myPlayer.teamData.curTeam.dungeonType;
        }
    }

    /// <summary>
    /// The return type depends on curType: an int[] for DefDungeon, a config list for TeamBattle,
    /// and null otherwise. Callers cast it with as to match.
    /// </summary>
    public object getSelectableTarget()
    {
        if (curType == DungeonType.DefDungeon)
        {
            return new int[] { 1, 2 };
        }
        if (curType == DungeonType.TeamBattle)
        {
            return GameData.instance.configData.getTeamDungeonsByDiff(0, 1000);
        }
        return null;
    }
    /// <summary>
    /// Takes the lowest level over the player and hero slots, starting from 1000. An empty team
    /// returns 1000.
    /// </summary>
    private int getTeamMinLv()
    {
        int lv = 1000;
        object[] team = GameData.instance.myPlayer.teamData.curTeam.roleOrHero;
        for (int i = 0; i < team.Length; i++)
        {
            if (team[i] is PlayerRoleData)
            {
                PlayerRoleData prd = team[i] as PlayerRoleData;
                if (prd.lv < lv)
                {
                    lv = prd.lv;
                }
            }
            if(team[i] is HeroData)
            {
                HeroData hd = team[i] as HeroData;
                if(hd.level < lv)
                {
                    lv = hd.level;
                }
            }
        }
        return lv;
    }
    /// <summary>
    /// Static, so other code can check team leadership without holding this window.
    /// </summary>
    public static bool isTeamLeaderMe()
    {
        return GameData.instance.myPlayer.teamData.curTeam.ownid == GameData.instance.myPlayer.id;
    }
}

/// <summary>
/// Binds one slot prefab. Every child is optional, and each is checked before use.
/// </summary>
public class TeamPlayerIcon
{
    public const string FIGHT_PRE_STR = "战斗力 ";
    public SimpleDelegate.TDelegate<TeamPlayerIcon> onClick;
    public GameObject _ownIcon;
    public GameObject _ready;
    public UILabel _wait;
    public UILabel _lv;
    public UIButton _operateBtn;
    public UILabel _rName;
    public UILabel _pFight;
    public UISprite _pbg;
    public UISprite _pIcon;
    public GameObject _modelObj;

    Transform _menuTf;
    UIButton _kickBtn;
    UIButton _giveBtn;
    UIButton _addBtn;
    UIButton _chatBtn;
    UISprite _addDisable;
    UIEventListener _closeMenuListener;
    public Transform _transform;
    /// <summary>
    /// The menu buttons are looked up only when a "menu" child exists. The menu starts hidden, and
    /// clicking its background closes it through _closeMenuListener.
    /// </summary>
    public TeamPlayerIcon(Transform tf)
    {
        _transform = tf;
        
        _menuTf = tf.Find("menu");
        if (_menuTf != null)
        {
            _kickBtn = _menuTf.Find("kickBtn").GetComponent<UIButton>();
            _giveBtn = _menuTf.Find("giveBtn").GetComponent<UIButton>();
            _addBtn = _menuTf.Find("addBtn").GetComponent<UIButton>();
            _chatBtn = _menuTf.Find("chatBtn").GetComponent<UIButton>();
            _addDisable = _menuTf.Find("addBtnDisable").GetComponent<UISprite>();
            _closeMenuListener = _menuTf.GetComponent<UIEventListener>();
            _closeMenuListener.onClick = closeMenu;
            _menuTf.gameObject.SetActive(false);
        }
        _ownIcon = TransformUtil.tryGetCompoent(_transform, "ownIcon");
        _ready = TransformUtil.tryGetCompoent(_transform, "ready");
        _modelObj = TransformUtil.tryGetCompoent(_transform, "modelObj");
        _wait = TransformUtil.tryGetCompoent<UILabel>(_transform, "wait");
        _lv = TransformUtil.tryGetCompoent<UILabel>(_transform, "lv");
        _operateBtn = TransformUtil.tryGetCompoent<UIButton>(_transform, "opBtn");
        _rName = TransformUtil.tryGetCompoent<UILabel>(_transform, "rName");
        _pFight = TransformUtil.tryGetCompoent<UILabel>(_transform, "pFight");
        _pbg = TransformUtil.tryGetCompoent<UISprite>(_transform, "pbg");
        _pIcon = TransformUtil.tryGetCompoent<UISprite>(_transform, "pIcon");
        // Handlers are wired only when both the operate button and the menu exist, so slots
        // without them take no clicks.
        if (_operateBtn != null && _menuTf != null)
        {
            EventDelegate.Add(_operateBtn.onClick, clickHandler);
            EventDelegate.Add(_kickBtn.onClick, clickHandler);
            EventDelegate.Add(_addBtn.onClick, clickHandler);
            EventDelegate.Add(_chatBtn.onClick, clickHandler);
            EventDelegate.Add(_giveBtn.onClick, clickHandler);
        }
    }

    /// <summary>
    /// The operate button opens the menu. Kick, give and add send the slot's rid when it holds a
    /// player and then close the menu. Chat opens a private chat with that player.
    /// </summary>
    void clickHandler()
    {
        if (UIButton.current == _operateBtn)
        {
            if (_menuTf != null)
            {
                _menuTf.gameObject.SetActive(true);
            }
        }
        else if (UIButton.current == _kickBtn)
        {
            if (data is PlayerRoleData)
            {
                NetManager.instance.sendProtoParams(1117u, (data as PlayerRoleData).rid);
            }
            closeMenu();
        }
        else if (UIButton.current == _giveBtn)
        {
            if (data is PlayerRoleData)
            {
                NetManager.instance.sendProtoParamsByLoading(1135u, false, (data as PlayerRoleData).rid);
            }
            closeMenu();
        }
        else if (UIButton.current == _addBtn)
        {
            if (data is PlayerRoleData)
            {
                NetManager.instance.sendProtoParamsByLoading(683u, false, (data as PlayerRoleData).rid);
            }
            closeMenu();
        }
        else if (UIButton.current == _chatBtn)
        {
            if (data is PlayerRoleData)
            {
                int friendId = (data as PlayerRoleData).rid;
                string name = (data as PlayerRoleData).rName;
                ChatUI.secretUser = new PlayerChatData(friendId, name);
                UIManager.instance.loadWindow("pre_ui_chat", 2, null, null, true, true, 0.5f, 3);
            }
        }
    }

    /// <summary>
    /// The optional GameObject parameter lets the same method serve as the UIEventListener click
    /// delegate and as a direct call.
    /// </summary>
    void closeMenu(GameObject obj = null)
    {
        if (_menuTf != null)
        {
            _menuTf.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True only for a player slot whose rid is in the local friend list.
    /// </summary>
    bool isFriend()
    {
        return data is PlayerRoleData && (GameData.instance.myPlayer.friendMan.getFriendByID((data as PlayerRoleData).rid) != null);
    }
    public object data;
    /// <summary>
    /// Stores roleOrHero as data, which the menu handlers read later. A null entry hides the slot.
    /// Players and heroes fill the shared widgets in different ways.
    /// </summary>
    public void updateByData(object roleOrHero, bool ready, int ownid)
    {
        data = roleOrHero;
        bool tlm = false;
        // UnityEngine.Object converts to bool, so these checks skip both children that were never
        // found and destroyed ones.
        if(_ready)
            _ready.gameObject.SetActive(ready);
        if(_wait)
            _wait.gameObject.SetActive(!ready);
        if(_operateBtn)
            _operateBtn.gameObject.SetActive(false);
        if (roleOrHero == null)
        {
            _transform.gameObject.SetActive(false);
        }
        else if (roleOrHero is PlayerRoleData)
        {
            
            PlayerRoleData rd = data as PlayerRoleData;
            _transform.gameObject.SetActive(true);
            if (_lv)
                _lv.text = rd.lv.ToString();
            if (_operateBtn)
                _operateBtn.gameObject.SetActive(tlm);
            if (_rName)
                _rName.text = rd.rName;
            // Prefers the server-sent fight power whenever it is positive, and falls back to the
            // locally computed value.
            int data_fightPower = rd.otherFightPowFromSvr > 0 ? rd.otherFightPowFromSvr : rd.fightPow;
            if (_pFight)
                _pFight.text = FIGHT_PRE_STR + data_fightPower.ToString();
            if (_pIcon)
                IconMananger.instance.updatePlayerFaceIconWithFrame(_pIcon, rd.roleConfig.id);
            // tlm marks the slot owner. The operate button appears only when the local player
            // leads the team and this slot is someone else.
            tlm = (rd.rid == ownid);
            if (_operateBtn)
                _operateBtn.gameObject.SetActive(ownid == GameData.instance.myPlayer.id && !tlm);
            // The leader's slot always shows as ready, whatever readyState says.
            if (tlm)
            {
                ready = true;
                if(_ready)
                    _ready.gameObject.SetActive(ready);
                if(_wait)
                    _wait.gameObject.SetActive(!ready);
            }
                
            if (_modelObj)
            {
                // Clears the old model before loading, so repeated refreshes do not stack models.
                // It uses weapons[0], so the array must not be empty.
                TransformUtil.destroyAllChild(_modelObj.transform);
                HeroIcon.loadHeroModel(_modelObj.transform, "model_hero_" + rd.roleConfig.id, rd.weapons[0], rd.curFunnel, null, rd.curWingData, string.Empty);
            }
        }
        else if (roleOrHero is HeroData)
        {
            // Hero slots show neither ready nor wait and have no operate button. The fight power
            // fallback works the same way as for players.
            HeroData hd = data as HeroData;
            _transform.gameObject.SetActive(true);
            if (_ready)
                _ready.gameObject.SetActive(false);
            if (_wait)
                _wait.gameObject.SetActive(false);
            if(_lv)
                _lv.text = hd.level.ToString();
            if (_operateBtn)
                _operateBtn.gameObject.SetActive(false);
            if (_rName)
                _rName.text = hd.config.name;
            int data_fightPower = hd.serverFightPower > 0 ? hd.serverFightPower : hd.totalFightPower;
            if (_pFight)
                _pFight.text = FIGHT_PRE_STR + data_fightPower.ToString();
            if (_pIcon)
            {
                IconMananger.instance.updateHero(_pIcon, hd.config);
            }
            if (_pbg)
                IconMananger.instance.updateHerobg(_pbg, hd.militaryConfig);
        }
        // The owner marker shows only on the team owner's player slot. tlm stays false for heroes
        // and empty slots.
        if (_ownIcon)
            _ownIcon.gameObject.SetActive(tlm);
        // When addBtn exists, _addDisable is assumed to exist too. Friends see the disabled sprite
        // in place of the add button.
        if (_addBtn != null)
        {
            _addBtn.gameObject.SetActive(!isFriend());
            _addDisable.gameObject.SetActive(isFriend());
        }
    }
}


/// <summary>
/// Friend invite list. The grid is rebuilt from the friend list on each updateByModle and emptied
/// on close.
/// </summary>
public class TeamFriend : WindowBase
{
    private UIScrollView _view;
    private UIGrid _grid;
    private GameObject _icon;
    private List<FriendIcon> _hIcons;

    public override void initComponent()
    {
        base.initComponent();

        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _icon = _transform.Find("view/grid/icon").gameObject;
        // Moves the template out of the grid and hides it, so destroyAllChild on the grid never
        // destroys it.
        _icon.transform.parent = _transform;
        _icon.gameObject.SetActive(false);

        _hIcons = new List<FriendIcon>();
    }

    /// <summary>
    /// Clears the old rows, then clones one row per friend from the template. Each row is wired to
    /// iconClick before the grid is repositioned.
    /// </summary>
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);

        reset();

        List<PlayerFriend> list = GameData.instance.myPlayer.friendMan.getfriends();

        for (int i = 0; i < list.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(_grid.gameObject, _icon);
            obj.SetActive(true);
            FriendIcon icon = new FriendIcon(obj.transform);
            icon.onClick = iconClick;
            updateIcon(icon, list[i]);
            _hIcons.Add(icon);
        }

        resetView();
    }

    /// <summary>
    /// Destroys the rows on close, so the next open starts from an empty grid.
    /// </summary>
    public override void close()
    {
        base.close();
        reset();
    }

    void reset()
    {
        TransformUtil.destroyAllChild(_grid.transform);
        _hIcons.Clear();
    }

    private void resetView()
    {
        _grid.Reposition();
        _view.ResetPosition();
    }

    /// <summary>
    /// Redraws the existing rows from each row's stored friend, which also resets their called and
    /// enabled state.
    /// </summary>
    void updateList()
    {
        for (int i = 0; i < _hIcons.Count; i++)
        {
            updateIcon(_hIcons[i], _hIcons[i].data);
        }
    }

    /// <summary>
    /// Only the add button sends an invite. The text matches TeamDetail's call invite, addressed to
    /// hic.data.id.
    /// </summary>
    void iconClick(FriendIcon hic, UIButton btn)
    {
        if (UIButton.current == hic.addBtn)
        {
            PlayerTeam team = GameData.instance.myPlayer.teamData.curTeam;
            int teamID = team.teamID;
            DungeonType type = (DungeonType)team.dungeonType;
            string levelName = string.Empty;
            if (type == DungeonType.DefDungeon)
            {
                levelName = TeamHallTabAndSubTab.MAIN_TAB_NAMES[1] + "." + DefDungeonController.DEF_LEVELS_NAME[team.difficulty - 1];
            }
            if (type == DungeonType.TeamBattle)
            {
                levelName = TeamHallTabAndSubTab.MAIN_TAB_NAMES[0] + "." + GameData.instance.configData.getTeamDungeonConfigByDifficulty(team.difficulty).difficultyName;
            }
            NetManager.instance.sendProtoParams(643u, hic.data.id, ChatUI.sendFriendRequest + "邀请您参加" + levelName + "[87CEFA][点击进入][-] " + (int)type + " " + teamID);

            // Marks the row as invited and disables its button until updateIcon runs again.
            hic.called.gameObject.SetActive(true);
            hic.addBtn.isEnabled = false;
        }
    }

    /// <summary>
    /// Friends already in the team show the in-team marker in place of the add button. The called
    /// marker and the enabled state are reset on every call.
    /// </summary>
    private void updateIcon(FriendIcon hic, PlayerFriend hd)
    {
        hic.updateByData(hd);
        if (hic.InTeamTf)
            hic.InTeamTf.gameObject.SetActive(isInTeam(hd));
        if (hic.addBtn)
            hic.addBtn.gameObject.SetActive(!isInTeam(hd));
        hic.called.gameObject.SetActive(false);
        hic.addBtn.isEnabled = true;
    }

    /// <summary>
    /// Matches the friend id against each player slot's rid. With no current team it returns false,
    /// and hero slots never match.
    /// </summary>
    bool isInTeam(PlayerFriend datas)
    {
        PlayerTeam team = GameData.instance.myPlayer.teamData.curTeam;
        if (team == null)
            return false;
        for (int i = 0; i < team.roleOrHero.Length; i++)
        {
            int rid = -1;
            if (team.roleOrHero[i] is PlayerRoleData)
            {
                rid = (team.roleOrHero[i] as PlayerRoleData).rid;
                if (rid == datas.id)
                    return true;
            }
            
        }
        return false;
    }

    /// <summary>
    /// True when a hero slot in the current team has this id. With no team it returns false.
    /// </summary>
    bool isUpHero(int id)
    {
        if (GameData.instance.myPlayer.teamData.curTeam != null)
        {
            object[] teams = GameData.instance.myPlayer.teamData.curTeam.roleOrHero;
            for (int i = 0; i < teams.Length; i++)
            {
                if (teams[i] != null && teams[i] is HeroData && (teams[i] as HeroData).id == id)
                    return true;
            }
        }
        return false;
    }
}
