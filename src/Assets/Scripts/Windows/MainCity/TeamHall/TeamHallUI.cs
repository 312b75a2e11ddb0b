/*
 * Team hall window that lists joinable team rooms and sends join requests. The shared team list is
 * copied into _searchResult and narrowed by the search text. refreshDisplay then filters that
 * result by tab, where the main index picks the dungeon type and the sub index picks the
 * difficulty, and shows each match as a pooled entrance item. Clicking an item raises a "selected"
 * event that moves the selection box and records the team id, which enterHandler later looks up.
 * While the window is open, a repeating timer sends request 1103; close removes the timer, sends
 * 1131 and clears the shared team list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 组队大厅
/// </summary>
public class TeamHallUI : WindowBase
{

    private TeamHallTabAndSubTab _tabAndSubTab;
    public GameObject teamRoomEntrancePrefab;
    private UIGrid _teamListGrid;
    private UIButton _createBtn;
    private UIButton _quickBtn;
    private UIButton _enterBtn;
    private UIButton _searchBtn;
    private Transform _selectedBox;
    private UIInput _searchText;
    private TeamRoomEntranceItem _currentSelectedRoom;
    /// <summary>
    /// -1 means no room is selected; getIndexInRoomByID then finds no match unless a team actually
    /// has id -1.
    /// </summary>
    private int _currentSelectedRoomID = -1;

    /// <summary>
    /// Kept parallel to _teamRooms: entry i here is the pooled object wrapped by _teamRooms[i], and
    /// refreshDisplay recycles objects by that shared index.
    /// </summary>
    private List<GameObject> _teamRoomObjs = new List<GameObject>();
    private List<TeamRoomEntranceItem> _teamRooms = new List<TeamRoomEntranceItem>();
    /// <summary>
    /// Must exist before searchHandler runs with non-empty text, because that path calls Clear on
    /// it; updateByModle creates it.
    /// </summary>
    private List<PlayerTeam> _searchResult;

    /// <summary>
    /// -2 differs from every real index and from the -1 "no tab" value, so the first
    /// tabChangedHandler call after opening always refreshes. close sets it back to -2 for the same
    /// reason.
    /// </summary>
    private int _lastMainIndex = -2, _lastSubIndex = -1;
    private Transform _noTeamTips;

    public override void initComponent()
    {
        base.initComponent();
        _selectedBox = transform.Find("selected");
        _noTeamTips = transform.Find("noTeamTips");
        _selectedBox.gameObject.SetActive(false);
        _searchText = transform.Find("searchText").GetComponent<UIInput>();
        _createBtn = transform.Find("createBtn").GetComponent<UIButton>();
        _enterBtn = transform.Find("enterBtn").GetComponent<UIButton>();
        _quickBtn = transform.Find("quickEnter").GetComponent<UIButton>();
        _searchBtn = transform.Find("searchBtn").GetComponent<UIButton>();
        _teamListGrid = transform.Find("teamList").GetComponent<UIGrid>();
        _tabAndSubTab = transform.Find("view/table").GetComponent<TeamHallTabAndSubTab>();
        _tabAndSubTab.init();
        _tabAndSubTab.tabDelegate = tabChangedHandler;
        // Dispatched before this window registers its own listener for the same event just below.
        MvcEventDispatcher.instance.dispatch(new EventBase("team_lsit_fresh"));

        addUpdateEvent("team_lsit_fresh", refreshList);
        addUpdateEvent("team_dismiss", teamDismissHandler);
        addUpdateEvent("selected", selectHandler);
        EventDelegate.Add(_createBtn.onClick, createhandler);
        EventDelegate.Add(_quickBtn.onClick, quickEnterHandler);
        EventDelegate.Add(_enterBtn.onClick, enterHandler);
        EventDelegate.Add(_searchBtn.onClick, searchHandler);
    }

    private void createhandler()
    {
        UIManager.instance.loadWindow("pre_ui_create_team", new int[] { _tabAndSubTab.currentMainToogleIdx,
            _tabAndSubTab.currentSubToogleIdx });
    }
         

    /// <summary>
    /// 寻找可快速加入的队伍
    /// </summary>
    private void quickEnterHandler()
    {
        // Quick enter draws from the whole search result, not only the rooms shown under the
        // current tab.
        if (_searchResult == null || _searchResult.Count == 0)
        {
            ToolTipManager.instance.showNormalMes("暂未匹配到合适的队伍");
            return;
        }
        List<PlayerTeam> canEnterList = new List<PlayerTeam>();
        for (int i = 0; i < _searchResult.Count; i++)
        {
            if (enterable(_searchResult[i])) canEnterList.Add(_searchResult[i]);
        }
        if (canEnterList.Count==0)
        {
            ToolTipManager.instance.showNormalMes("暂未匹配到合适的队伍");
            return;
        }
        //随机选择一个队伍
       PlayerTeam roomData = canEnterList[UnityEngine.Random.Range(0, canEnterList.Count)];   

        // Only moves the selection box over the matching displayed item, matched by reference; it
        // neither shows the box nor changes _currentSelectedRoomID.
        selectTeamRoomByData(roomData);        

        NetManager.instance.sendProtoParams(1105u, new object[] { roomData.teamID });

    }

    /// <summary>
    /// 通过数据选择队伍
    /// </summary>
    private void selectTeamRoomByData(PlayerTeam team)
    {
        for (int i = 0; i < _teamRooms.Count; i++)
        {
            if (_teamRooms[i].data == team)
            {
                _selectedBox.transform.position = _teamRooms[i].tranform.position;
            }
        }
    }
    /// <summary>
    /// 判断队长当前下是否可以进入
    /// </summary>
    private bool enterable(PlayerTeam team)
    {
        // A team counts as enterable only if its leader level is strictly below the player's
        // level, it has no password, it is not full, and its state is 0. For example, a player at
        // level 30 qualifies for a leader at 29 but not one at 30.
        return team.hLv < GameData.instance.myPlayer.playerLevel && team.isPassword == 0 && team.curNum < team.totalNum && team.state == 0;
    }

    /// <summary>
    /// 获得指定ID所在队伍在队伍列表中的索引
    /// </summary>
    private int getIndexInRoomByID(int teamID)
    {
        for (int i = 0; i < _teamRooms.Count; i++)
        {
            if (_teamRooms[i].data.teamID == teamID) return i;
        }
        return -1;
    }

    private void enterHandler()
    {
       
        // Only rooms currently displayed are searched, so a selected team hidden by a tab change
        // gives -1 and the "select a team first" tip.
        int index = getIndexInRoomByID(_currentSelectedRoomID);
        
        if (index >= 0)
        {
            if(_teamRooms[index].data.hLv>GameData.instance.myPlayer.playerLevel)
            {
                ToolTipManager.instance.showNormalMes("等级不足，无法进入");
                return;
            }
            // Password rooms open the password window with the team data instead of sending the
            // join request here.
            if (_teamRooms[index].data.isPassword>0)
            {                
                UIManager.instance.loadWindow("pre_ui_team_psd", _teamRooms[index].data);
                return;
            }
            NetManager.instance.sendProtoParams(1105u, new object[] { _teamRooms[index].data.teamID });
        }
        else
        {
            ToolTipManager.instance.showNormalMes("请先选中队伍");
        }
    }

    private void selectHandler(EventBase e)
    {
        EventSimpleParam ep = e as EventSimpleParam;
        TeamRoomEntranceItem tri = ep.objParams as TeamRoomEntranceItem;
        // Matching is by reference, so an item that is not in the current list gives -1 and the
        // box is hidden. The box is still moved to that item's position.
        int index = _teamRooms.IndexOf(tri);
        _selectedBox.gameObject.SetActive(index >= 0);
        if (index>=0)
        {
            _currentSelectedRoomID = tri.data.teamID;
        }
        _selectedBox.transform.position = tri.tranform.position;
    }

    /// <summary>
    /// 搜索 队长账号
    /// </summary>
    private void searchHandler()
    {
        if (this._searchText.value == string.Empty)
        {
            // Empty search text resets the result to a fresh list holding every team in the shared
            // list.
            _searchResult = new List<PlayerTeam>(GameData.instance.myPlayer.teamData.teamList.ToArray());
            refreshDisplay();
            return;
        }
       List<PlayerTeam> result = new List<PlayerTeam>(GameData.instance.myPlayer.teamData.teamList.ToArray());
       // Non-empty text refills the existing list with teams whose hName contains the text, or
       // whose captain's role name does. String.Contains is an ordinal, case-sensitive match.
       _searchResult.Clear();
        for (int i = 0; i < result.Count; i++)
        {
            if (result[i].hName.Contains(this._searchText.value)
                || containTheCaptainsName(this._searchText.value, result[i]))
            {
                _searchResult.Add(result[i]);
            }
        }
        refreshDisplay();
    }

    private bool containTheCaptainsName(string name, PlayerTeam teamData)
    {
        if (teamData.roleOrHero == null || teamData.roleOrHero.Length == 0){
            return false;
        }
        // Only slot 0 is treated as the captain, and only a PlayerRoleData there can match.
        object captains = teamData.roleOrHero[0];
        if (captains is PlayerRoleData && (captains as PlayerRoleData).rName.Contains(name))
        {
            return true;
        }
        return false;
    }


    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // initData is expected as {mainIndex, subIndex}; anything else becomes {-1, -1}, which
        // makes refreshDisplay show the whole search result.
        int[] indexes = initData as int[];
        if (indexes == null) indexes = new int[] {-1, -1 };      
        _searchResult = new List<PlayerTeam>(GameData.instance.myPlayer.teamData.teamList.ToArray());
        // Registered here and removed in close.
        TimerUtil.instance.registRepeatFunc(sendP, 5, -1);
        // Calling the handler before setTabValue fills the list right away. If setTabValue then
        // fires the tab delegate with the same indices, the repeat check makes that call do
        // nothing.
        tabChangedHandler(indexes[0], indexes[1]);
        _tabAndSubTab.setTabValue(indexes[0], indexes[1]);
    }

    private void refreshList(EventBase e)
    {       
        searchHandler();        
    }

    private void teamDismissHandler(EventBase e)
    {
        EventSimpleParam ep = e as EventSimpleParam;
        int dedTeamID = ConvertTry.toInt32(ep.objParams);
        if (_currentSelectedRoomID == dedTeamID)
        {
            _selectedBox.gameObject.SetActive(false);
        }        
        refreshDisplay();
    }

    private void sendP()
    {
        NetManager.instance.sendProtoParamsByLoading(1103u, false);
    }

    public void tabChangedHandler(int mainTabIndex, int subTabIndex)
    {
        if (_lastMainIndex == mainTabIndex && _lastSubIndex == subTabIndex) return;
        _lastMainIndex = mainTabIndex;
        _lastSubIndex = subTabIndex;
        refreshDisplay();
        Debug.Log("mainTabIndex" + mainTabIndex + ".....subTabIndex" + subTabIndex);
    }

    private void refreshDisplay()
    {
        // Recycles the previous items first; both lists are emptied just after.
        for (int i = 0; i < _teamRooms.Count; i++)
        {
            PoolObjManager.recycleGameObj(_teamRoomObjs[i]);
        }
        _teamRooms.Clear();
        _teamRoomObjs.Clear();
        List<PlayerTeam> curTeams = null;

        if (_lastMainIndex == -1)
        {
            curTeams = _searchResult;
        }
        else
        {
            // Any main index other than 0 maps to DefDungeon. The sub index plus one gives the
            // difficulty, so main 1 with sub 2 asks for DefDungeon difficulty 3, and sub -1 gives
            // difficulty 0, which matches every difficulty.
            DungeonType dType = _lastMainIndex == 0 ? DungeonType.TeamBattle : DungeonType.DefDungeon;
            curTeams = getPlayerTeamsByDuntypeAndDifficultyInResult(dType, _lastSubIndex + 1, _searchResult);
        }
        // With no teams to show, the selection box is hidden too, since no item remains under it.
        if (curTeams == null || curTeams.Count == 0)
        {
            _noTeamTips.gameObject.SetActive(true);
            _selectedBox.gameObject.SetActive(false);
            return;
        }
        else
        {
            _noTeamTips.gameObject.SetActive(false);
            for (int i = 0; i < curTeams.Count; i++)
            {
                GameObject ri = PoolObjManager.getGameObj(teamRoomEntrancePrefab, _teamListGrid.gameObject);
                ri.name = "item" + i;
                ri.SetActive(true);
                _teamRoomObjs.Add(ri);
                TeamRoomEntranceItem rie = new TeamRoomEntranceItem(ri.transform);
                _teamRooms.Add(rie);
                rie.updateByPlayerTeam(curTeams[i]);
            }
            if (_teamListGrid != null)
            {
                // The pool reparents items under the grid, so the grid must re-lay them out after
                // each rebuild.
                _teamListGrid.repositionNow = true;
                _teamListGrid.Reposition();
            }
        }

    }
    public override void close()
    {
        _lastMainIndex = -2;
        _selectedBox.gameObject.SetActive(false);
        TimerUtil.instance.unregistRepeatFunc(sendP);
        NetManager.instance.sendProtoParamsByLoading(1131u, false);
        // Clears the shared team data, not only this window's copy.
        GameData.instance.myPlayer.teamData.teamList.Clear();
       
        base.close();
    }
    /// <summary>
    /// 根据子关卡难度对组队房间进行分类。
    /// 组队战役和防守战役的难度相同的分类存放。
    /// </summary>
    public List<PlayerTeam> getPlayerTeamsByDuntypeAndDifficultyInResult(DungeonType dType, int difficulty, List<PlayerTeam> result)
    {
        List<PlayerTeam> pts = new List<PlayerTeam>();
        for (int i = 0; i < result.Count; i++)
        {
            // A difficulty of 0 acts as a wildcard and keeps every difficulty of the requested
            // dungeon type.
            if (result[i].difficulty == difficulty||difficulty==0)
            {
                if (result[i].dungeonType == (int)dType)
                {
                    pts.Add(result[i]);
                }
            }
        }
        return pts;
    }



}
