/*
 * Drives the guild window: a home page with guild info and the member list, plus pop-up pages for
 * acting on a member, handling join applications, editing the guild notice and assigning ranks.
 * initComponent must run first, because it finds every widget and sends all buttons to two
 * dispatchers that branch on UIButton.current. updateByModle resets the window and sends request
 * 1450. Server replies arrive through the named update events: member lists fill _memberData,
 * application lists fill _requestdata, and guildApplyOk applies each action result to both lists
 * before rebuilding the grids. The clicked row (_currPlayerData), isMaster and _jobType carry
 * state between clicks, confirmations and replies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnionMainUI : WindowBase
{

    /// <summary>
    /// Tab toggles found under "tab" by name prefix; a toggle's position in this array is the page
    /// index that selectPage receives.
    /// </summary>
    UIToggle[] _tabs;
    /// <summary>
    /// Index of the tab now shown; selectPage uses it to re-check the previous tab when the
    /// unavailable tab 1 is clicked.
    /// </summary>
    int _currIndex;

    /// <summary>
    /// Hidden until getMemberInfo finds the local player's own row with Type 5.
    /// </summary>
    UIButton _requestListBtn;
    UIButton _getOutBtn;

    #region 主页全局数据
	//home
	GameObject _basePage;
	UnionIcon _baseInfo;
    GameObject _baseNoticeLbl;
    UIButton _baseNoticeBtn;
	UIScrollView _baseView;
	UIGrid _baseGrid;
	GameObject _baseItem;
    /// <summary>
    /// Highlight marker that selectedItem reparents under the clicked member row.
    /// </summary>
    GameObject _baseSelected;
    #endregion

    #region 会员信息
    /// <summary>
    /// 成员列表
    /// </summary>
    List<GuildPlayerData> _memberData;
    /// <summary>
    /// 当前选中的成员数据
    /// </summary>
    UnionIcon _currPlayerData;
    #endregion

    #region 成员操作
    /// <summary>
    /// 成员操作页面
    /// </summary>
    GameObject _operatePage;
    /// <summary>
    /// 密聊
    /// </summary>
    UIButton _operSecretBtn;
    /// <summary>
    /// 添加好友
    /// </summary>
    UIButton _operFriendBtn;
    /// <summary>
    /// 踢出
    /// </summary>
    UIButton _operKillBtn;
    /// <summary>
    /// 官职
    /// </summary>
    UIButton _operJobBtn;
    /// <summary>
    /// 关闭
    /// </summary>
    UIButton _operCloseBtn;
    /// <summary>
    /// 操作图标
    /// </summary>
    UnionIcon _operGameObj;
    #endregion

    #region 请求列表
    /// <summary>
    /// 申请列表页面
    /// </summary>
    GameObject _requestPage;
    /// <summary>
    /// 全部拒绝
    /// </summary>
    UIButton _allDelBtn;
    /// <summary>
    /// 全部同意
    /// </summary>
    UIButton _allOkBtn;
    /// <summary>
    /// 关闭
    /// </summary>
    UIButton _requestClose;
    /// <summary>
    /// Hidden template row; getAplyList clones it once per applicant.
    /// </summary>
    GameObject _requestItem;
    UIScrollView _requestView;
    UIGrid _requestGrid;
    /// <summary>
    /// Set only by guildApplyHandler; guildApplyOk removes entries from it by ServerId.
    /// </summary>
    List<GuildPlayerData> _requestdata;
    #endregion

    #region 公会宣言
    GameObject _noticePage;
    UIInput _noticeInput;
    UIButton _noticeOkBtn;
    UIButton _noticeCancelBtn;
    UIButton _noticeCloseBtn;
    #endregion

    #region 官职
    GameObject _jobPage;
    /// <summary>
    /// Children of the job page whose names start with "job"; setJobTypeByIdx maps an index here to
    /// a rank type (0 to 5, 1 to 4, any other to 0).
    /// </summary>
    Transform[] jobItems;
    /// <summary>
    /// 官职选中对象
    /// </summary>
    GameObject _selectedJob;
    UIButton _jobCloseBtn;
    UIButton _jobOkBtn;
    /// <summary>
    /// 官职类型
    /// </summary>
    int _jobType;
    #endregion

    /// <summary>
    /// True when the local player's own member entry has Type 5; it controls the request list
    /// button, the kick and rank buttons, and the leave restriction.
    /// </summary>
    bool isMaster;
    /// <summary>
    /// The local player's own row icon, kept only while isMaster; a rank-change result uses it to
    /// show the local player as an ordinary member again.
    /// </summary>
    UnionIcon _masterIcon;
    /// <summary>
    /// Widgets are found by fixed child paths, so renaming a prefab child breaks the lookup here;
    /// templates and sub-pages start hidden, and the event names at the end connect server replies
    /// to the handlers.
    /// </summary>
    public override void initComponent()
    {
        base.initComponent();

        _requestListBtn = _transform.Find("requestListBtn").GetComponent<UIButton>();
        // Stays hidden until the member list shows that the local player has Type 5.
        _requestListBtn.gameObject.SetActive(false);
        _getOutBtn = _transform.Find("getOutBtn").GetComponent<UIButton>();
        #region  主页初始化
        _basePage = _transform.Find("Pages/basePage").gameObject;
		_baseInfo = new UnionIcon (_basePage.transform.Find ("GuildInfo"));
        _baseNoticeLbl = _basePage.transform.Find("noticeLabel").gameObject;
        _baseNoticeBtn = _basePage.transform.Find("noticeBtn").GetComponent<UIButton>();
        _baseView = _basePage.transform.Find("view").GetComponent<UIScrollView>();
        _baseGrid = _basePage.transform.Find("view/grid").GetComponent<UIGrid>();
        _baseItem = _basePage.transform.Find("unionItem").gameObject;

        _baseItem.SetActive(false);
		_baseSelected = _basePage.transform.Find ("selectedItem").gameObject;
		_baseSelected.SetActive (false);
        #endregion

        #region 操作页面初始化
        _operatePage = _transform.Find("Pages/operatePage").gameObject;
        _operatePage.SetActive(false);
        _operSecretBtn = _operatePage.transform.Find("secretBtn").GetComponent<UIButton>();
        _operFriendBtn = _operatePage.transform.Find("friendBtn").GetComponent<UIButton>();
        _operKillBtn = _operatePage.transform.Find("killBtn").GetComponent<UIButton>();
        _operJobBtn = _operatePage.transform.Find("jobBtn").GetComponent<UIButton>();
        _operCloseBtn = _operatePage.transform.Find("closeBtn").GetComponent<UIButton>();
        _operGameObj = new UnionIcon(_operatePage.transform);
        #endregion

        #region 申请页面初始化
        _requestPage = _transform.Find("Pages/requestPage").gameObject;
        _allDelBtn = _requestPage.transform.Find("AllDelBtn").GetComponent<UIButton>();
		_allOkBtn = _requestPage.transform.Find ("AllOkBtn").GetComponent<UIButton> ();
        _requestClose = _requestPage.transform.Find("closeBtn").GetComponent<UIButton>();
        _requestView = _requestPage.transform.Find("view").GetComponent<UIScrollView>();
        _requestGrid = _requestPage.transform.Find("view/grid").GetComponent<UIGrid>();
        _requestItem = _requestPage.transform.Find("requestItem").gameObject;

        _requestItem.SetActive(false);
        #endregion

        #region 宣言界面
        _noticePage = _transform.Find("Pages/noticePage").gameObject;
        _noticeOkBtn = _noticePage.transform.Find("okBtn").GetComponent<UIButton>();
        _noticeCancelBtn = _noticePage.transform.Find("cancelBtn").GetComponent<UIButton>();
        _noticeCloseBtn = _noticePage.transform.Find("closeBtn").GetComponent<UIButton>();
        _noticeInput = _noticePage.transform.Find("noticeInput").GetComponent<UIInput>();
        #endregion

        #region 官职
        _jobPage = _transform.Find("Pages/jobPage").gameObject;
        // Each rank item reports its clicks through its UIEventListener to jobClickHandler, which
        // picks the rank type from the item's index.
        jobItems = TransformUtil.getChildsByPreName(_jobPage.transform, "job", 1);
        for (int i = 0; i < jobItems.Length; i++)
        {
            jobItems[i].GetComponent<UIEventListener>().onClick = jobClickHandler;
        }
        _jobCloseBtn = _jobPage.transform.Find("closeBtn").GetComponent<UIButton>();
        _jobOkBtn = _jobPage.transform.Find("okBtn").GetComponent<UIButton>();
        _selectedJob = _jobPage.transform.Find("selectedJob").gameObject;
        #endregion
        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("tab").transform, "tab", 0);
        // Tab 0 starts unchecked, so on the first open updateByModle's "value = true" raises
        // onChange and the page opens through tabChangeHandler.
        _tabs[0].value = false;
        foreach (UIToggle item in _tabs)
        {
            EventDelegate.Add(item.onChange, tabChangeHandler);
        }

        EventDelegate.Add(_baseNoticeBtn.onClick, btnHandler);
        EventDelegate.Add(_requestListBtn.onClick, btnHandler);
        EventDelegate.Add(_getOutBtn.onClick, btnHandler);
        EventDelegate.Add(_operSecretBtn.onClick, btnHandler);
        EventDelegate.Add(_operFriendBtn.onClick, btnHandler);
        EventDelegate.Add(_operKillBtn.onClick, btnHandler);
        EventDelegate.Add(_operJobBtn.onClick, btnHandler);
        EventDelegate.Add(_operCloseBtn.onClick, btnHandler);
        EventDelegate.Add(_noticeOkBtn.onClick, btnHandler);
        EventDelegate.Add(_noticeCancelBtn.onClick, btnHandler);
        EventDelegate.Add(_noticeCloseBtn.onClick, btnHandler);
        EventDelegate.Add(_jobCloseBtn.onClick, btnHandler);
        EventDelegate.Add(_jobOkBtn.onClick, btnHandler);

        EventDelegate.Add(_allDelBtn.onClick, requestBtnHandler);
        EventDelegate.Add(_allOkBtn.onClick, requestBtnHandler);
        EventDelegate.Add(_requestClose.onClick, requestBtnHandler);

        addUpdateEvent("guild_base_info", baseInfoHandler);
        addUpdateEvent("guild_member_info", memberInfoHandler);
        addUpdateEvent("guild_apply_list", guildApplyHandler);
        addUpdateEvent("guild_apply_ok", guildApplyOk);
        addUpdateEvent("notice_edit_ok", noticeEditOk);
    }

    /// <summary>
    /// Sub-pages close and tab 0 is selected again. If tab 0 is already checked, setting it true
    /// would not raise onChange, so selectPage is called directly in that case.
    /// </summary>
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        _operatePage.SetActive(false);
        _requestPage.SetActive(false);
        _noticePage.SetActive(false);
        _jobType = 0;
        _currIndex = 0;
        if (_tabs[_currIndex].value)
        {
            selectPage(_currIndex);
        }
        else
        {
            _tabs[_currIndex].value = true;
        }
        // Sends request 1450 without parameters each time the window is updated.
        NetManager.instance.sendProtoParams(1450);
    }

    /// <summary>
    /// onChange fires on the toggle being turned off as well as on; only the toggle turning on is
    /// handled, so each switch runs selectPage once.
    /// </summary>
    void tabChangeHandler() 
    {
        if (!UIToggle.current.value)
        {
            return;
        }
        int idx = CollectionUtil.getIndexOfInArray<UIToggle>(_tabs, UIToggle.current);
        selectPage(idx);
    }

    /// <summary>
    /// 打开不同页面
    /// </summary>
    /// <param name="idx"></param>
    void selectPage(int idx) 
    {
        // Tab 1 is not open yet: the previous tab is re-checked, a message shows, and _currIndex
        // is left unchanged.
        if (idx == 1)
        {
            //绝学未开启
            _tabs[_currIndex].value = true;
            ToolTipManager.instance.showNormalMes("敬请期待");
            return;
        }
        _currIndex = idx;
        // Only page 0 has content; for any other index the home page is hidden.
        _basePage.SetActive(idx == 0);

        switch (idx)
        {
            case 0:
                
                InitGuildInfo();
                break;

            case 1:
                break;
        }
    }

    /// <summary>
    /// 初始化公会信息
    /// </summary>
    void InitGuildInfo() 
    {
        // Without current guild data, the info panel keeps whatever it showed before.
        if (GameData.instance.myPlayer.role.curGuildData == null)
        {
            return;
        }
        _baseInfo.UpdateByData(GameData.instance.myPlayer.role.curGuildData);
    }

    void baseInfoHandler(EventBase e) 
    {
        InitGuildInfo();
    }

    /// <summary>
    /// Only a List&lt;GuildPlayerData&gt; payload replaces the member list, but request 1447 is
    /// sent after every member event, whatever the payload.
    /// </summary>
    void memberInfoHandler(EventBase e) 
    {

		object obj = (e as EventSimpleParam).objParams;
		if(obj is List<GuildPlayerData>)
		{
			_memberData = obj as List<GuildPlayerData>;
			getMemberInfo(_memberData);
		}
        NetManager.instance.sendProtoParams(1447);
    }

    /// <summary>
    /// Rebuilds the whole member grid from data. Each call destroys the old rows and creates new
    /// UnionIcons, whose clicks go to memberClick.
    /// </summary>
    void getMemberInfo(List<GuildPlayerData> data)
    {
        // The highlight marker may be a child of a grid row, so it is moved back to the page
        // before the rows are destroyed, or it would be destroyed along with them.
        _baseSelected.transform.parent = _basePage.transform;
        _baseSelected.transform.localPosition = Vector3.zero;
        _baseSelected.SetActive(false);
        TransformUtil.destroyAllChild(_baseGrid.transform);
        GameObject go = null;
        for (int i = 0; i < data.Count; i++)
        {
            go = NGUITools.AddChild(_baseGrid.gameObject, _baseItem);
            go.name = string.Empty + data[i].FaceId;
            go.SetActive(true);
            UnionIcon icon = new UnionIcon(go.transform);
            icon.UpdateByPlayerData(data[i]);
            icon.myClick = memberClick;
            // The row whose ServerId equals the local player's id decides the home-page controls.
            // Type 0 shows the notice label, Type 5 shows the edit button, and isMaster follows
            // the button. For example, Type 4 hides both, and isMaster becomes false.
            if (data[i].ServerId == GameData.instance.myPlayer.id)
            {
                _baseNoticeLbl.SetActive(data[i].Type == 0);
                _baseNoticeBtn.gameObject.SetActive(data[i].Type == 5);
                isMaster = _baseNoticeBtn.gameObject.activeSelf;
                _requestListBtn.gameObject.SetActive(isMaster);
                if (isMaster)
                {
                    _masterIcon = icon;
                }
            }
        }
        // Asks the grid to lay out the new rows, and scrolls the view back to its start.
        _baseGrid.repositionNow = true;
        _baseView.ResetPosition();
    }

    /// <summary>
    /// The new notice is read back from _noticeInput, which the OK button leaves filled after
    /// sending; only cancel or close clears it.
    /// </summary>
    void noticeEditOk(EventBase e) 
    {
		ToolTipManager.instance.showNormalMes ("修改成功");
        _baseInfo.guildData.setNoticeValue(_noticeInput.value);
        _baseInfo.UpdateByData(_baseInfo.guildData);
    }

    /// <summary>
    /// param[0] is the action type and param[1] a player id. Type 0 moves an applicant into the
    /// members, 1 drops the clicked member, 2 changes a rank using param[2], 3 means the local
    /// player left, 5 closes the window, and 6 drops an applicant. Types 0, 1 and 6 rebuild the
    /// member grid. Type 2 returns early, updating only the clicked row.
    /// </summary>
    void guildApplyOk(EventBase e)
    {
		object obj = (e as EventSimpleParam).objParams;
        if (obj != null && obj is object[])
        {
            object[] param = obj as object[];
            int type = Convert.ToInt32(param[0]);
            int id = Convert.ToInt32(param[1]);
            if (type == 0)
            {
                int index = -1;
				for (int i = 0; i < _requestdata.Count; i++)
				{
					if (_requestdata[i].ServerId == id)
                    {
						index = i;
                        // An accepted applicant joins _memberData only if no member already has
                        // that ServerId, so a repeated result does not add a duplicate row.
                        if (!checkMemberDataContains(_requestdata[i].ServerId))
                        {
                            _memberData.Add(_requestdata[i]);
                        }
						break;
					}
				}
                _requestdata.RemoveAt(index);
                getAplyList(_requestdata);
            }
            else if (type == 1)
            {
                // The kicked member is removed by reference to the clicked row's data; the id in
                // the result is not used here.
                if (_memberData.Contains(_currPlayerData.playerData))
                {
                    _memberData.Remove(_currPlayerData.playerData);
                }
				ToolTipManager.instance.showNormalMes ("已踢出");
			}
			else if(type == 2)
			{
                for (int j = 0; j < _memberData.Count; j++)
                {
                    // A rank change needs a third parameter holding the new type; a shorter result
                    // changes nothing.
                    if (id == _memberData[j].ServerId && param.Length >= 3)
                    {
                        _memberData[j].Type = Convert.ToInt32(param[2]);
                        // When another member becomes Type 5, leadership has passed. The local
                        // player's row is shown as Type 0, and every leader-only control is
                        // hidden.
                        if (_masterIcon != null && _memberData[j].Type == 5)
                        {
                            isMaster = false;
                            _masterIcon.playerData.Type = 0;
                            _masterIcon.UpdateByPlayerData(_masterIcon.playerData);

                            _requestListBtn.gameObject.SetActive(false);
                            _operatePage.SetActive(false);
                            _baseNoticeLbl.SetActive(true);
                            _baseNoticeBtn.gameObject.SetActive(false);
                        }
                        _currPlayerData.UpdateByPlayerData(_memberData[j]);
                        ToolTipManager.instance.showNormalMes("设置成功");
                        _jobPage.SetActive(false);
                        break;
                    }
                }
                return ;
			}
            else if (type == 3)
            {
                ToolTipManager.instance.showNormalMes("退出成功");
                // Clearing the guild id and guild data marks the player as no longer in a guild
                // before the window closes.
                GameData.instance.myPlayer.role.GuildId = 0;
                GameData.instance.myPlayer.role.curGuildData = null;
                closeWin();
                return;
            }
            else if (type == 5)
            {
                closeWin();
                return;
            }
            else if (type == 6)
            {
                int index = -1;
                for (int i = 0; i < _requestdata.Count; i++)
                {
                    if (_requestdata[i].ServerId == id)
                    {
                        index = i;
                        break;
                    }
                }
                _requestdata.RemoveAt(index);
                getAplyList(_requestdata);
            }

            // The member grid is rebuilt because the membership may have changed; this also moves
            // the highlight back off the rows.
            getMemberInfo(_memberData);
		}
        // Runs even when the payload is not an array, re-rendering the info panel from its stored
        // guild data.
        if (_baseInfo != null)
        {
            _baseInfo.UpdateByData(_baseInfo.guildData);
        }
    }

    /// <summary>
    /// Linear scan that matches members by ServerId.
    /// </summary>
    bool checkMemberDataContains(int id) 
    {
        bool state = false;
        for (int i = 0; i < _memberData.Count; i++)
        {
            if (_memberData[i].ServerId == id)
            {
                return true;

            }
        }
        
        return state;
    }

    void guildApplyHandler(EventBase e) 
    {
        object obj = (e as EventSimpleParam).objParams;

        if (obj is List<GuildPlayerData>)
        {
            _requestdata = obj as List<GuildPlayerData>;
            getAplyList(_requestdata);
        }
    }

    /// <summary>
    /// Rebuilds the applicant grid in the same way as the member grid. Rows get no click handler;
    /// each row's own ok and delete buttons send their requests through UnionIcon.
    /// </summary>
    void getAplyList(List<GuildPlayerData> data) 
    {
        GameObject go = null;
        TransformUtil.destroyAllChild(_requestGrid.transform);
        for (int i = 0; i < data.Count; i++)
        {
            go = NGUITools.AddChild(_requestGrid.gameObject, _requestItem);
            go.name = string.Empty + data[i].FaceId;
            go.SetActive(true);
            UnionIcon icon = new UnionIcon(go.transform);
            icon.UpdateByPlayerData(data[i]);
        }
        _requestGrid.repositionNow = true;
        _requestView.ResetPosition();
    }

    /// <summary>
    /// A single handler serves every page's buttons and branches on which UIButton raised the
    /// click.
    /// </summary>
    void btnHandler() 
    {
        if (UIButton.current == _baseNoticeBtn)
        {
            _noticePage.SetActive(true);
        }
        else if (UIButton.current == _requestListBtn)
        {
            // A full guild does not open the list: the check is limit < members + 1. For example,
            // with limit 20, 20 members gives 20 < 21, so it is full; 19 members gives 20 < 20,
            // false, so the page opens with request 1455. The check is skipped when no config is
            // loaded.
            if (_baseInfo.guildConfig != null && _baseInfo.guildConfig.limit < _memberData.Count + 1)
            {
                ToolTipManager.instance.showNormalMes("公会人数已满");
                return ;
            }
	        _requestPage.SetActive(true);
            NetManager.instance.sendProtoParams(1455);
        }
        else if (UIButton.current == _operCloseBtn)
        {
            _operatePage.SetActive(false);
        }
        else if (UIButton.current == _operSecretBtn)//密聊
        {
            if(_currPlayerData == null)
            {
                return;
            }
            // The target is stored in ChatUI's static secretUser before the chat window loads, and
            // then this window closes.
            ChatUI.secretUser = new PlayerChatData(_currPlayerData.playerData.ServerId, _currPlayerData.playerData.Name);
            UIManager.instance.loadWindow("pre_ui_chat",2, null, null, true, true, 0.5f,3);
            closeWin();
        }
        else if (UIButton.current == _operFriendBtn)
        {

            if(GameData.instance.myPlayer.id == _currPlayerData.playerData.ServerId)
            {
                ToolTipManager.instance.showNormalMes("无法添加自己为好友！");
                return ;
            }
            NetManager.instance.sendProtoParams(683, _currPlayerData.playerData.ServerId);
        }
        else if (UIButton.current == _operKillBtn)
        {
			// The kick is sent only after confirmation, through delResultHandler.
			MessageBoxManager.instance.addMes("确定要将他踢出公会吗？",delResultHandler,null,new int[]{0,1});
        }
        else if (UIButton.current == _operJobBtn)
        {
            _jobPage.SetActive(true);
            // _jobType starts at the member's current type, and the marker goes onto the matching
            // item: 5 on item 0, 4 on item 1, 0 on item 2. For any other type the marker stays
            // where it was.
            _jobType = _currPlayerData.playerData.Type;
            if (_jobType == 5)
            {
                selectJobByObj(jobItems[0].gameObject);
            }
            else if (_jobType == 4)
            {
                selectJobByObj(jobItems[1].gameObject);
            }
            else if (_jobType == 0)
            {
                selectJobByObj(jobItems[2].gameObject);
            }
        }
        else if (UIButton.current == _jobCloseBtn)
        {
            _jobPage.SetActive(false);
        }
        else if (UIButton.current == _jobOkBtn)
        {
            if (_currPlayerData != null && _currPlayerData.playerData != null)
            {
				// Sends request 1457 with the target and _jobType; the rank page closes only when
				// the type 2 result arrives.
				NetManager.instance.sendProtoParams(1457, _currPlayerData.playerData.ServerId, _jobType);
            }
        }
        else if (UIButton.current == _noticeOkBtn)
        {
            if (string.IsNullOrEmpty(_noticeInput.value))
            {
                ToolTipManager.instance.showNormalMes("请输入宣言");
                return;
            }
            // The page closes, but the input keeps its text for noticeEditOk to apply when the
            // reply comes.
            NetManager.instance.sendProtoParams(1472, _noticeInput.value);
            _noticePage.SetActive(false);
        }
        else if (UIButton.current == _noticeCloseBtn || UIButton.current == _noticeCancelBtn)
        {
            _noticeInput.value = string.Empty;
            _noticePage.SetActive(false);
        }
        else if (UIButton.current == _getOutBtn)
        {
            // A leader may leave only as the last member. For example, a leader in a 2-member
            // guild is refused, while a sole leader gets the confirmation dialog.
            if (isMaster && _memberData.Count > 1)
            {
                ToolTipManager.instance.showNormalMes("踢除所有成员才可以退出公会");
                return;
            }
            MessageBoxManager.instance.addMes("确定要离开公会吗？", outGulidHandler, null, new int[] { 0, 1});
        }
    }

    /// <summary>
    /// Handles the application page's buttons: refuse all, accept all, and close.
    /// </summary>
    void requestBtnHandler() 
    {
        if (UIButton.current == _allDelBtn)
        {
            // Sends request 1456 for each applicant, the same request a row's delete button sends.
            for (int i = 0; i < _requestdata.Count; i++)
            {
                NetManager.instance.sendProtoParams(1456, _requestdata[i].ServerId);
            }
        }
		else if (UIButton.current == _allOkBtn)
        {
			// Fills the remaining places in list order. currNum grows by one per applicant, and
			// once it passes the limit the rest are refused. For example, with limit 20, 18
			// members and 3 applicants, the first two get request 1452 and the third gets 1456.
			int currNum = _memberData.Count;
			for (int i = 0 ; i <_requestdata.Count; i++)
			{
				if (_baseInfo.guildConfig.limit< ++currNum)
				{
	                NetManager.instance.sendProtoParams(1456, _requestdata[i].ServerId);
				}else{
					NetManager.instance.sendProtoParams(1452, _requestdata[i].ServerId);
				}
			}
        }
        else if (UIButton.current == _requestClose)
        {
            _requestPage.SetActive(false);
        }
    }

    /// <summary>
    /// Sends the leave request 1469 only when the dialog returns 0.
    /// </summary>
    void outGulidHandler(int result, object param) 
    {
        if (result == 0)
        {
            NetManager.instance.sendProtoParams(1469);
        }
    }

    /// <summary>
    /// On result 0, sends kick request 1460 for the clicked member. The list changes only when
    /// guildApplyOk receives type 1.
    /// </summary>
    void delResultHandler(int result, object param)
    {
        if (result == 0)
        {
            if (_currPlayerData != null && _currPlayerData.playerData != null)
            {
                NetManager.instance.sendProtoParams(1460, _currPlayerData.playerData.ServerId);
            }
            _operatePage.SetActive(false);
        }
    }


    /// <summary>
    /// Moves the marker onto the clicked item and sets _jobType from its index; the OK button sends
    /// that type.
    /// </summary>
    void jobClickHandler(GameObject obj)
    {
        selectJobByObj(obj);
        for (int i = 0; i < jobItems.Length; i++)
        {
            if (jobItems[i].gameObject == obj)
            {
                _jobType = setJobTypeByIdx(i);
                break;
            }
        }
    }

    /// <summary>
    /// Maps a rank item index to a type: 0 gives 5, 1 gives 4, and any other index gives 0.
    /// </summary>
    int setJobTypeByIdx(int idx) 
    {
        if (idx == 0)
        {
            return 5;
        }
        else if (idx == 1)
        {
            return 4;
        }
        return 0;

    }

    void selectJobByObj(GameObject obj) 
    {
		// Reparenting puts the marker under the chosen item; resetting the local position and
		// scale centres it there at its own size.
		_selectedJob.transform.parent = obj.transform;
		_selectedJob.transform.localPosition = Vector3.zero;
		_selectedJob.transform.localScale = Vector3.one;
        _selectedJob.SetActive(true);
    }


    void selectedItem(UnionIcon icon) 
    {
        // Reparents the highlight onto the row; unlike the rank marker, its scale is left as it
        // is.
        _baseSelected.transform.parent = icon.tform;
        _baseSelected.transform.localPosition = Vector3.zero;
        _baseSelected.SetActive(true);
    }

    /// <summary>
    /// 点击成员图标
    /// </summary>
    /// <param name="icon"></param>
    void memberClick(UnionIcon icon) 
    {
        if (icon != null && icon.playerData != null)
        {
            _currPlayerData = icon;
            selectedItem(icon);
            // Clicking one's own row only highlights it. For others the operation page opens, with
            // kick and rank buttons shown only to a Type 5 player.
            if (GameData.instance.myPlayer.id != icon.playerData.ServerId)
            {
                _operatePage.SetActive(true);
                _operKillBtn.gameObject.SetActive(isMaster);
                _operJobBtn.gameObject.SetActive(isMaster);
                _operGameObj.UpdateByPlayerData(icon.playerData);
            }
        }
    }

}
