/*
 * Guild joining window: a scrolling guild list with a selection marker, join, contact and create
 * actions, and a create sub-page with two inputs. initComponent caches child nodes, routes all
 * seven buttons to btnHandler and subscribes to the all_guild_list and create_guild_ok events. The
 * list is rebuilt from the List<GuildData> that all_guild_list carries, and the first entry is
 * selected automatically. btnHandler then acts on the selection held in _currIcon.
 */
using UnityEngine;
using System.Collections.Generic;

public class JoinUnionUI : WindowBase
{
    private UIScrollView _view;
    private UIGrid _grid;

    private GameObject _unionItem;

    private UILabel _showLabel;

    /// <summary>
    /// Gold cost checked before creating a guild; a value of 0 or less falls back to 20000.
    /// </summary>
    public int needMoney;

    private UIButton _joinBtn;
    private UIButton _connectBtn;
    private UIButton _createBtn;
    private UIButton _allJoinBtn;
    private GameObject _selectedIcon;


    private GameObject _createPage;
    private UIButton _cCreateBtn;
    private UIButton _cCancelBtn;
    private UIButton _cCloseBtn;
    private UIInput _titleInput;
    private UIInput _orderInput;


    private UnionIcon _currIcon;

    public JoinUnionUI()
    {

    }

    public override void initComponent()
    {
        base.initComponent();

        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();

        _unionItem = _transform.Find("unionItem").gameObject;
        _unionItem.SetActive(false);

        _showLabel = _transform.Find("unionShow").GetComponent<UILabel>();

        _joinBtn = _transform.Find("buttonUI/joinBtn").GetComponent<UIButton>();
        _connectBtn = _transform.Find("buttonUI/connectBtn").GetComponent<UIButton>();
        _createBtn = _transform.Find("buttonUI/createBtn").GetComponent<UIButton>();
        _allJoinBtn = _transform.Find("buttonUI/allJoinBtn").GetComponent<UIButton>();

        _createPage = _transform.Find("pre_ui_create_union").gameObject;
        _createPage.SetActive(false);
        _cCreateBtn = _createPage.transform.Find("createUnionBtn").GetComponent<UIButton>();
        _cCancelBtn = _createPage.transform.Find("cancelBtn").GetComponent<UIButton>();
        _cCloseBtn = _createPage.transform.Find("closeBtn").GetComponent<UIButton>();
        _titleInput = _createPage.transform.Find("titleInput").GetComponent<UIInput>();
        _orderInput = _createPage.transform.Find("orderInput").GetComponent<UIInput>();

        _selectedIcon = _transform.Find("selectedIcon").gameObject;
        _selectedIcon.SetActive(false);

        //加监听
        EventDelegate.Add(_joinBtn.onClick, btnHandler);
        EventDelegate.Add(_connectBtn.onClick, btnHandler);
        EventDelegate.Add(_createBtn.onClick, btnHandler);
        EventDelegate.Add(_allJoinBtn.onClick, btnHandler);

        EventDelegate.Add(_cCreateBtn.onClick, btnHandler);
        EventDelegate.Add(_cCancelBtn.onClick, btnHandler);
        EventDelegate.Add(_cCloseBtn.onClick, btnHandler);

        addUpdateEvent("all_guild_list", allGuildInfo);
        addUpdateEvent("create_guild_ok", createOkHandler);
    }

    public override void updateByModle(object initData)
    {
        // Request 1441 is sent on every update, so each loadWindow of this window sends it again,
        // including when a hidden window is reopened.
        base.updateByModle(initData);

        //*********发送请求
        NetManager.instance.sendProtoParams(1441u);
    }

    public override void close()
    {
        base.close();
        // The marker may still sit under a list item; moving it back under the window root and
        // hiding it leaves no selection showing on reopen.
        _selectedIcon.transform.parent = _transform;
        _selectedIcon.SetActive(false);
    }



    //==============================================================
    #region addHandler

    private void allGuildInfo(EventBase e)
    {
        object data = (e as EventSimpleParam).objParams;
        // Events whose payload is not a List<GuildData> are ignored.
        if (data != null && data is List<GuildData>)
        {
            initAllUnion(data as List<GuildData>);
        }
    }

    private void createOkHandler(EventBase e)//创建公会成功
    {
        // A successful creation closes the whole window.
        closeWin();
    }

    private void selectItem(UnionIcon icon) 
    {
        _currIcon = icon;
        // A single marker is shared: it is reparented onto the chosen item and reset to the item's
        // origin and unit scale, and the guild's notice is shown.
        _selectedIcon.transform.parent = icon.tform;
        _selectedIcon.transform.localPosition = Vector3.zero;
        _selectedIcon.transform.localScale = Vector3.one;
        _selectedIcon.SetActive(true);

        _showLabel.text = icon.guildData.Notice;
    }

    private void initAllUnion(List<GuildData> mainData)
    {
        
        GameObject go = null;
        TransformUtil.destroyAllChild(_grid.transform);

        for (int i = 0; i < mainData.Count; i++)
        {
            go = NGUITools.AddChild(_grid.gameObject, _unionItem);
            // Zero-padded to five digits, e.g. Id 42 becomes 00042.
            go.name = string.Format("{0:D5}", mainData[i].Id);
            go.SetActive(true);
            UnionIcon icon = new UnionIcon(go.transform);
            icon.setBgActive(false);
            icon.UpdateByData(mainData[i]);
            icon.myClick = UnionClickHandler;

            // The first guild becomes the selection each time the list is rebuilt.
            if (i == 0)
            {
                _currIcon = icon;
                selectItem(icon);
            }
        }
        
        _grid.repositionNow = true;
        _view.ResetPosition();
    }

    private void UnionClickHandler(UnionIcon icon)
    {
        selectItem(icon);
    }

    private void btnHandler()
    {
        // All buttons share this handler; UIButton.current tells which one was clicked.
        if (UIButton.current == _joinBtn)
        {
            if(_currIcon != null)
            {
                // A pending application or a full guild stops the request with a tip. The config
                // is looked up at level minus one, and e.g. limit 30 with Num 30 counts as full.
                // Without a selection nothing happens.
                if(_currIcon.guildData.Applyed > 0)
                {
                    ToolTipManager.instance.showNormalMes("已提交入会申请");
                    return;
                }

                UnionConfig _config = GameData.instance.configData.getUnionConfigByLv(_currIcon.guildData.Lv - 1);

                if(null != _config && _config.limit <= _currIcon.guildData.Num)
                {
                    ToolTipManager.instance.showNormalMes("该公会人数已满");
                    return;
                }

                NetManager.instance.sendProtoParams(1443u, _currIcon.unionId);
            } 
            
        }
        else if (UIButton.current == _connectBtn)
        {
            if (_currIcon == null)
            {
                return;
            }
            // Targets the selected guild's chairman for chat, opens pre_ui_chat with update data
            // 2, then closes this window.
            ChatUI.secretUser = new PlayerChatData(_currIcon.chairmanId, _currIcon.chairmanName);
            UIManager.instance.loadWindow("pre_ui_chat", 2);

            closeWin();
        }
        else if (UIButton.current == _createBtn)
        {
            _createPage.SetActive(true);
        }
        else if (UIButton.current == _allJoinBtn)
        {
            ToolTipManager.instance.showNormalMes("申请所有公会");
        }
        else if (UIButton.current == _cCloseBtn)
        {
            resetCreatePage();
        }
        else if (UIButton.current == _cCreateBtn)
        {
            // Both inputs must be filled and gold must cover the cost; e.g. gold 15000 with
            // needMoney 0 is checked against 20000 and fails. On success the page hides and
            // request 1462 carries both input texts, which stay filled.
            if (string.IsNullOrEmpty(_titleInput.value) || string.IsNullOrEmpty(_orderInput.value))
            {
                ToolTipManager.instance.showNormalMes("请填写完整信息");
            }
            else if(GameData.instance.myPlayer.gold - (needMoney > 0 ? needMoney : 20000) < 0)
            {
                ToolTipManager.instance.showNormalMes("金币不够哦");
            }
            else
            {
                _createPage.SetActive(false);
                NetManager.instance.sendProtoParams(1462u, _titleInput.value, _orderInput.value);
            }
        }
        else if (UIButton.current == _cCancelBtn)
        {
            resetCreatePage();
        }
    }

    /// <summary>
    /// Clears both inputs and hides the page; the close and cancel buttons both use it.
    /// </summary>
    private void resetCreatePage()
    {
        _orderInput.value = string.Empty;
        _titleInput.value = string.Empty;

        _createPage.SetActive(false);
    }

    #endregion
    //==============================================================
}
