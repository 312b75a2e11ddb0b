/*
 * Drives the friends window with three tabs: the friend list, incoming applications and a
 * search/recommend page. Switching tabs resizes the scroll view and sends a request to the server.
 * Results come back through the "friend_info" event, whose string parameter picks a branch in
 * optionFriend: rebuild the grid from the matching friendMan list, or remove the row the user just
 * acted on. Row clicks remember the affected FriendIcon in _currentIcon or _delFriendIcon so that
 * the later event branch can destroy that row. The rows are clones of three template objects,
 * which are moved out of the grid so that clearing the grid never destroys them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 好友界面
/// </summary>
public class FriendUI : WindowBase {
    public const int friendIndex = 0;//好友
    public const int applyIndex = 1;//申请
    public const int addFriendIndex = 2;//查找
    public float searchViewHeight = 398f;
    private UIToggle[] _tabs;
    private UILabel _friendNum;
    private UILabel _recieveNum;

    private UISprite _applyTips;

    private UIScrollView _view;
    private UIGrid _grid;


    private List<FriendIcon> _icons;

    private GameObject _searchObj;
    private UIInput _searchInput;
    private UIButton _searchBtn;

    private GameObject _friendCount;
    private GameObject _applyCount;
    private UILabel _applyNum;

    private GameObject _friendPre;
    private GameObject _friendApplyPre;
    private GameObject _friendAddPre;

    private float _viewHeight;

    private FriendIcon _currentIcon;

    private FriendIcon _delFriendIcon;
    /// <summary>
    /// Index of the tab now shown; -1 means none, so the next setShowIdx call for any tab is never
    /// skipped.
    /// </summary>
    public int _curIdx = -1;

    /// <summary>
    /// True from opening until the first application count arrives. While set, a friend-list reply
    /// also requests the application list, and that reply only refreshes the count instead of
    /// drawing application rows.
    /// </summary>
    private bool isStart;

    private GameObject _friendOperate;
    private UIButton _fdelFriendBtn;
    private UIButton _fsecretBtn;
    private UIButton _foutBtn;
    private UIButton _recommendButton;
    private GameObject _isNull;

    public override void initComponent() {
        base.initComponent();
        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("tab").transform, "tab", 0);
        // Starting the first tab off means that setting it to true in updateByModle is a real
        // change, so its onChange fires.
        _tabs[0].value = false;
        foreach (UIToggle tab in _tabs) {
            EventDelegate.Add(tab.onChange, tabChangeHandler);
        }

        _recommendButton = _transform.Find("recommend").GetComponent<UIButton>();
        _isNull = _transform.Find("isNull").gameObject;
        _recieveNum = _transform.Find("recieveNum").GetComponent<UILabel>();
        _applyTips = _transform.Find("applyTips").GetComponent<UISprite>();
        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _friendPre = _transform.Find("view/grid/friendPre").gameObject;
        _friendApplyPre = _transform.Find("view/grid/friendApplyPre").gameObject;
        _friendAddPre = _transform.Find("view/grid/friendAddPre").gameObject;
        _searchObj = _transform.Find("searchObj").gameObject;
        _searchBtn = _transform.Find("searchObj/searchBtn").GetComponent<UIButton>();
        _searchInput = _transform.Find("searchObj/searchInput").GetComponent<UIInput>();
        _friendCount = _transform.Find("friendCount").gameObject;
        _friendCount.SetActive(false);
        _applyCount = _transform.Find("applyCount").gameObject;
        _applyCount.SetActive(false);
        _friendNum = _transform.Find("friendCount/friendNum").GetComponent<UILabel>();
        _applyNum = _transform.Find("applyCount/applyNum").GetComponent<UILabel>();
        _friendOperate = this._transform.Find("friendOperate").gameObject;
        _fdelFriendBtn = _friendOperate.transform.Find("delFriendBtn").GetComponent<UIButton>();
        _fsecretBtn = _friendOperate.transform.Find("secretBtn").GetComponent<UIButton>();
        _foutBtn = _friendOperate.transform.Find("outBtn").GetComponent<UIButton>();
        // Records the designed clip height (w of the clip region) so that setShowIdx can restore
        // it after the search tab has shrunk it.
        _viewHeight = _view.GetComponent<UIPanel>().baseClipRegion.w;
        _icons = new List<FriendIcon>();

        // Reparenting the templates out of the grid keeps them alive when destroyAllChild(_grid)
        // runs, and keeps them out of the grid layout.
        _friendPre.transform.parent = _transform;
        _friendApplyPre.transform.parent = _transform;
        _friendAddPre.transform.parent = _transform;

        NGUITools.SetActive(_friendPre, false);
        NGUITools.SetActive(_friendApplyPre, false);
        NGUITools.SetActive(_friendAddPre, false);

        EventDelegate.Add(_searchBtn.onClick, searchHandler);
        EventDelegate.Add(_fsecretBtn.onClick, operateClickHandler);
        EventDelegate.Add(_fdelFriendBtn.onClick, operateClickHandler);
        EventDelegate.Add(_foutBtn.onClick, operateClickHandler);
        EventDelegate.Add(_recommendButton.onClick, recommendHandler);
        MvcEventDispatcher.instance.addEventListener("friend_info", optionFriend);
    }

    public override void updateByModle(object initData) {
        base.updateByModle(initData);
        // Resetting _curIdx stops setShowIdx from treating tab 0 as already shown when the window
        // is reopened.
        _curIdx = -1;
        // If tab 0 is already on, setting it again fires no onChange, so the page is shown
        // directly; otherwise the toggle change reaches setShowIdx through tabChangeHandler.
        if (_tabs[0].value)
            setShowIdx(0);
        else
            _tabs[0].value = true;
        Initial();
    }



    private void tabChangeHandler() {
        // onChange fires both for the toggle turning off and for the one turning on; only the one
        // turning on is handled.
        if (!UIToggle.current.value)
            return;
        int idx = CollectionUtil.getIndexOfInArray(_tabs, UIToggle.current);
        setShowIdx(idx);
    }


    private void Initial() {
        isStart = true;
        updateNum();
    }

    /// <summary>
    /// The parameter is compared as a string, so a boxed int 3 and the string "3" both match the
    /// "3" branch.
    /// </summary>
    private void optionFriend(EventBase e) {
        object param = (e as EventSimpleParam).objParams;
        if (param != null) {
            string index = param.ToString();
            if (index == "0") {
                // Rows are built from the friend template, and the count label is set in
                // showFriends only while the friend tab is current.
                showFriends(GameData.instance.myPlayer.friendMan.getfriends(), _friendPre);
                if (isStart)
                    showApply();
            }
            else if (index == "1") {
                // Only the row is destroyed here; friendMan is not changed in this branch.
                removeIcon(_currentIcon);
            }
            else if (index == "2") {
                // Branches "2" and "3" do the same work: drop the application from friendMan by
                // the remembered row's id, destroy that row, then refresh the badge and label.
                GameData.instance.myPlayer.friendMan.removeApply(_currentIcon.data.id);
                removeIcon(_currentIcon);
                updateNum();
            }
            else if (index == "3") {
                GameData.instance.myPlayer.friendMan.removeApply(_currentIcon.data.id);
                removeIcon(_currentIcon);
                updateNum();
            }
            else if (index == "4") {
                // _delFriendIcon was set by delFriend when the row's delete button opened the
                // operate panel, so the row removed is the one the user confirmed.
                GameData.instance.myPlayer.friendMan.removeFriend(_delFriendIcon.data.id);
                removeIcon(_delFriendIcon);
                _friendNum.text = GameData.instance.myPlayer.friendMan.getfriends().Count + string.Empty;
            }
            else if (index == "5") {
                // On the first application reply after opening, only the badge and count are
                // refreshed; later replies rebuild the grid with application rows.
                if (isStart) {
                    updateNum();
                    isStart = false;
                    return;
                }
                showFriends(GameData.instance.myPlayer.friendMan.getApplys(), _friendApplyPre);
            }
            else if (index == "6") {
                showFriends(GameData.instance.myPlayer.friendMan.getFinds(), _friendAddPre);
            }
            else if (index == "7") {
                updateNum();
                isStart = false;
            }
        }
    }

    public override void close() {
        base.close();
        // Destroys every row and forgets the icons so the next opening starts from an empty grid.
        TransformUtil.destroyAllChild(_grid.transform);
        _icons.Clear();
        UIUtil.closeRightWin();
    }

    private void updateNum() {
        int applyNum = GameData.instance.myPlayer.friendMan.getApplysCount();
        // The red tip sprite shows only when at least one application is pending; with 0 it is
        // hidden and the label reads "0".
        NGUITools.SetActive(_applyTips.gameObject, applyNum > 0);
        _applyNum.text = applyNum + string.Empty;
    }

    private void setShowIdx(int idx) {
        // Choosing the tab that is already current does nothing, so no repeat request is sent.
        if (idx == _curIdx)
            return;
        _curIdx = idx;
        NGUITools.SetActive(_searchObj, false);
        Vector4 viewPanelRegion = _view.GetComponent<UIPanel>().baseClipRegion;
        // Every tab starts from the recorded height, and only the add-friend tab uses
        // searchViewHeight.
        viewPanelRegion.w = _viewHeight;
        if (idx == addFriendIndex) {
            viewPanelRegion.w = searchViewHeight;
        }
        // Placing the center at half the height makes the region span local y 0 to w; for example
        // w = 398 gives y = 199, covering 0 to 398.
        viewPanelRegion.y = viewPanelRegion.w / 2;
        _view.GetComponent<UIPanel>().baseClipRegion = viewPanelRegion;
        if (idx == friendIndex) {
            showFriends();
        }
        else if (idx == applyIndex) {
            showApply();
        }
        else if (idx == addFriendIndex) {
            showAdd();
        }
        _friendCount.SetActive(_curIdx == friendIndex);
        _applyCount.SetActive(_curIdx == applyIndex);
        _recommendButton.gameObject.SetActive(_curIdx == addFriendIndex);
        // Old rows are cleared right after the request is sent; new rows appear only when the
        // matching "friend_info" event is handled.
        clearIcon();
    }

    private void showAdd() {
        NGUITools.SetActive(_searchObj, true);
        _searchInput.value = string.Empty;
        // The search page starts empty until a search or recommendation reply arrives through
        // branch "6".
        TransformUtil.destroyAllChild(_grid.transform);
    }

    private void searchHandler() {
        if (!string.IsNullOrEmpty(_searchInput.value))
            NetManager.instance.sendProtoParams(692u, _searchInput.value);
    }

    /// <summary>
    /// 推荐好友
    /// </summary>
    private void recommendHandler() {
        NetManager.instance.sendProtoParams(698u);
    }

    private void operateClickHandler() {
        // All three buttons belong to the operate panel that delFriend opens, and each of them
        // hides it.
        if (UIButton.current == _foutBtn) {
            _friendOperate.SetActive(false);
        }
        else if (UIButton.current == _fdelFriendBtn) {
            _friendOperate.SetActive(false);
            // The removal itself happens in two later steps: delResultHandler sends the request,
            // then branch "4" of optionFriend updates friendMan and the grid.
            MessageBoxManager.instance.addMes("确定要解除好友吗？", delResultHandler, null, new int[] { 0, 1 });
        }
        else if (UIButton.current == _fsecretBtn) {
            _friendOperate.SetActive(false);
            // The chat target is the row that opened the operate panel. This window closes before
            // the chat window loads.
            ChatUI.secretUser = new PlayerChatData(_delFriendIcon.data.id, _delFriendIcon.data.name);
            closeWin();
            UIManager.instance.loadWindow("pre_ui_chat", 2, null, null, true, true, 0.5f, UIOpenAnim.SCALE_CENTER);
        }
    }

    private void showFriends(List<PlayerFriend> friends, GameObject place) {
        if (friends != null && friends.Count > 0) {
            _isNull.SetActive(false);
            // The count label follows the current tab, not the list passed in; on the add-friend
            // tab no count is written.
            if (_curIdx == friendIndex) {
                _friendNum.text = friends.Count + string.Empty;
            }
            else if (_curIdx == applyIndex) {
                _applyNum.text = friends.Count + string.Empty;
            }
            initIcons(friends, place);
        }
        else if(friends.Count <= 0) {
            _isNull.SetActive(true);
        }
    }

    /// <summary>
    /// 收到申请列表
    /// </summary>
    private void showApply() {
        NetManager.instance.sendProtoParams(690u);
    }

    /// <summary>
    /// 请求查看好友
    /// </summary>
    private void showFriends() {
        NetManager.instance.sendProtoParams(681u);
    }

    private void initIcons(List<PlayerFriend> datas, GameObject pre) {
        clearIcon();

        for (int i = 0; i < datas.Count; i++) {
            PlayerFriend data = datas[i];
            // Each clone starts inactive because the template was deactivated in initComponent, so
            // it must be switched on.
            GameObject obj = NGUITools.AddChild(_grid.gameObject, pre);
            NGUITools.SetActive(obj, true);
            FriendIcon icon = new FriendIcon(obj.transform);
            icon.onClick = iconClick;
            icon.updateByData(data);
            _icons.Add(icon);
        }
        // Asks the grid to lay out the new children again, then scrolls the view back to its
        // start.
        _grid.repositionNow = true;
        _view.ResetPosition();
    }

    private void iconClick(FriendIcon icon, UIButton btn) {
        if (btn == icon.applyBtn) {
            // Accept, refuse and add remember the row so that the reply branch of optionFriend can
            // remove it.
            _currentIcon = icon;
            NetManager.instance.sendProtoParams(684u, icon.data.id);
        }
        else if (btn == icon.secretBtn) {
        }
        else if (btn == icon.refuseBtn) {
            _currentIcon = icon;
            NetManager.instance.sendProtoParams(685u, icon.data.id);
            NetManager.instance.sendProtoParamsByLoading(690u, false);
        }
        else if (btn == icon.addBtn) {
            _currentIcon = icon;
            // Adding yourself is caught here and no request is sent.
            if (_currentIcon.data.id == GameData.instance.myPlayer.id) {
                MessageBoxManager.instance.addMes("无法添加自己为好友！");
                return;
            }
            NetManager.instance.sendProtoParams(683u, icon.data.id);
            NetManager.instance.sendProtoParamsByLoading(690u, false);
        }
        else if (btn == icon.delBtn) {
            delFriend(icon);
        }
    }

    /// <summary>
    /// 解除好友
    /// </summary>
    /// <param name="icon"></param>
    private void delFriend(FriendIcon icon) {
        // The row is only remembered here; the actual removal waits for the operate panel and the
        // confirmation box.
        _delFriendIcon = icon;
        _friendOperate.SetActive(true);
    }

    /// <summary>
    /// 确认解除好友
    /// </summary>
    /// <param name="result"></param>
    /// <param name="param"></param>
    private void delResultHandler(int result, object param) {
        if (result == 0) {
            // Result 0 sends the removal with the remembered friend's id, and result 1 just hides
            // the panel.
            NetManager.instance.sendProtoParams(696u, _delFriendIcon.data.id);
        }
        else if (result == 1) {
            _friendOperate.SetActive(false);
        }
    }

    /// <summary>
    /// 移除列表
    /// </summary>
    /// <param name="icon"></param>
    private void removeIcon(FriendIcon icon) {
        if (icon == null)
            return;
        // Destroy takes effect at the end of the frame, so the row is detached first to keep it
        // out of the grid's reposition.
        icon.transform.parent = null;
        UnityEngine.Object.Destroy(icon.transform.gameObject);
        _grid.repositionNow = true;
    }

    /// <summary>
    /// 清空所有的
    /// </summary>
    private void clearIcon() {
        // Destroys all rows under the grid and empties _icons; the templates survive because they
        // were moved out of the grid.
        TransformUtil.destroyAllChild(_grid.transform);
        _icons.Clear();
    }


}
