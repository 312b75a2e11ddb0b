/*
 * Drives the funnel window: a tabbed panel whose level-up, wash and split pages share a left-hand
 * list of the player's funnels and a centre preview, plus a book page that lists every configured
 * funnel. initComponent binds the scene children and event hooks once. updateByModle then rebuilds
 * the list with InitFunnel and switches a tab, whose toggle change reaches selectPage and one of
 * the open*UI methods. Clicking a list item sets _currIcon, which every page and button handler
 * reads as the current selection. Buttons check costs locally and send a request through
 * NetManager, and the server replies come back as funnel_*_ok events whose handlers refresh
 * labels, icons and effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class FunnelUI:WindowBase
{
    /// <summary>
    /// Page indices; they must match both the order of _tabs and the order in which pages are added
    /// to _page in initComponent.
    /// </summary>
    public const int UPLVPAGE = 0;
    public const int WASHPAGE = 1;
    public const int SPLITPAGE = 2;
    public const int BOOKPAGE = 3;

    private UIToggle[] _tabs;
    /// <summary>
    /// Index of the open page. comLeftItemClick uses it to redraw only the visible page, and the
    /// level-34 gate on wash turns this index's tab back on when it refuses.
    /// </summary>
    private int _currIndex;

    private GameObject _commonPage;

    private GameObject _upLvPage;
    private GameObject _washPage;
    private GameObject _splitPage;
    private GameObject _bookPage;
    /// <summary>
    /// Holds the four pages in UPLVPAGE to BOOKPAGE order, so _page[3] is the book page.
    /// </summary>
    private List<GameObject> _page;

    private UIScrollView _bookView;
    private UIGrid _bookGrid;
    private GameObject _bookItem;

    /// <summary>
    /// Centre preview shared by the first three pages, refreshed from _currIcon.
    /// </summary>
    private FunnelIcon _commIcon;
    /// <summary>
    /// Selected entry of the left list; set by InitFunnel and by item clicks, and read by every
    /// page and button handler.
    /// </summary>
    private FunnelIcon _currIcon;
    /// <summary>
    /// Left preview on the book page, filled from a config rather than from owned data.
    /// </summary>
    private FunnelIcon _currBookIcon;

    private GameObject _starUpTips;

    //升级页面
    private  UIGrid _lvAttrGrid;

    private UILabel _lvMyGold;
    private UILabel _lvNeedGold;
    private UILabel _lvUpAtt;
    private UILabel _lvUpDef;
    private UILabel _lvUpHp;

    private UIButton _lvUpBtn;
    private UIButton _lvUpFireBtn;
    private UIButton _lvUpStayBtn;

    private UIScrollView _comleftView;
    private UIGrid _comleftGrid;
    private GameObject _comItem;

    private UILabel[] _lvUpAttrInfo;

    //洗炼
    private UIGrid _washAttrGrid;
    private UIButton _washBtn;
    private UIButton _washFireBtn;
    private UIButton _washStayBtn;
    private UILabel _washMyStone;
    private UILabel _washNeedStone;

    private UILabel[] _washAttrInfo;

    //分解
    private UIGrid _splitAttrGrid;
    private UILabel _splitMyGold;
    private UILabel _splitNeedGold;
    private UILabel _splitAtt;
    private UILabel _splitDef;
    private UILabel _splitHp;
    private UIButton _splitBtn;

    private UILabel[] _splitAttrInfo;

    private GameObject _funnelUpEffect;
    private GameObject _funnelEffect2;

    private GameObject _nullFunnel;

    /// <summary>
    /// Selection highlight that is moved under whichever book item was clicked.
    /// </summary>
    private GameObject _selectPaoItem;

    /// <summary>
    /// Icons of the left list, in the same order as the role's funnel data; rebuilt by InitFunnel.
    /// </summary>
    private List<FunnelIcon> _myFunnel;

    public FunnelUI()
    {

    }

    /// <summary>
    /// Runs once to cache the scene children; the template items and effects are hidden so that
    /// only their clones appear.
    /// </summary>
    public override void initComponent()
    {
        base.initComponent();
        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("top"), "tab", 0);
        _funnelUpEffect = _transform.Find("effect").gameObject;
        _funnelUpEffect.SetActive(false);

        _funnelEffect2 = _transform.Find("effect2").gameObject;
        _funnelEffect2.SetActive(false);

        _selectPaoItem = _transform.Find("selectPaoItem").gameObject;
        _selectPaoItem.SetActive(false);

        _commonPage = _transform.Find("commonPage").gameObject;
        _comleftView = _commonPage.transform.Find("leftView").GetComponent<UIScrollView>();
        _comleftGrid = _commonPage.transform.Find("leftView/paoGrid").GetComponent<UIGrid>();
        _comItem = _commonPage.transform.Find("paoItem").gameObject;
        _comItem.SetActive(false);

        

        _commIcon = new FunnelIcon(_commonPage.transform.Find("center"));

        _nullFunnel = _transform.Find("nullFunnel").gameObject;

        _page = new List<GameObject>();
        _page.Add(_transform.Find("upLvPage").gameObject);
        _page.Add(_transform.Find("washPage").gameObject);
        _page.Add(_transform.Find("splitPage").gameObject);
        _page.Add(_transform.Find("bookPage").gameObject);

        _currBookIcon = new FunnelIcon(_page[3].transform.Find("left"));
        _bookView = _page[3].transform.Find("right/view").GetComponent<UIScrollView>();
        _bookGrid = _page[3].transform.Find("right/view/grid").GetComponent<UIGrid>();
        _bookItem = _page[3].transform.Find("right/bookItem").gameObject;
        _bookItem.SetActive(false);
        
        _lvUpHp = _page[0].transform.Find("baseHp").GetComponent<UILabel>();
        _lvUpDef = _page[0].transform.Find("basedef").GetComponent<UILabel>();
        _lvUpAtt = _page[0].transform.Find("baseatt").GetComponent<UILabel>();
        _lvMyGold = _page[0].transform.Find("myGold").GetComponent<UILabel>();
        _lvNeedGold = _page[0].transform.Find("needGold").GetComponent<UILabel>();

        _lvUpBtn = _page[0].transform.Find("lvUpBtn").GetComponent<UIButton>();
        _lvUpFireBtn = _page[0].transform.Find("onFireBtn").GetComponent<UIButton>();
        _lvUpStayBtn = _page[0].transform.Find("stayBtn").GetComponent<UIButton>();

       

        _lvAttrGrid = _page[0].transform.Find("attrInfo").GetComponent<UIGrid>();
        // Index i of this array shows attribute type i + 1 in the openUpLvUI loop; the wash and
        // split arrays follow the same mapping.
        _lvUpAttrInfo = TransformUtil.getChildComponentByPreName<UILabel>(_lvAttrGrid.transform, "attrInfo", 1);

        _starUpTips = _transform.Find("starUpTips").gameObject; 

        //洗练
        _washBtn = _page[1].transform.Find("washBtn").GetComponent<UIButton>();
        _washFireBtn = _page[1].transform.Find("onFireBtn").GetComponent<UIButton>();
        _washStayBtn = _page[1].transform.Find("stayBtn").GetComponent<UIButton>();
        _washMyStone = _page[1].transform.Find("myStone").GetComponent<UILabel>();
        _washNeedStone = _page[1].transform.Find("needStone").GetComponent<UILabel>();
        
        _washAttrGrid = _page[1].transform.Find("attrInfo").GetComponent<UIGrid>();
        _washAttrInfo = TransformUtil.getChildComponentByPreName<UILabel>(_washAttrGrid.transform, "attrInfo", 1);
        
        //分解
        _splitHp = _page[2].transform.Find("baseHp").GetComponent<UILabel>();
        _splitDef = _page[2].transform.Find("basedef").GetComponent<UILabel>();
        _splitAtt = _page[2].transform.Find("baseatt").GetComponent<UILabel>();
        _splitMyGold = _page[2].transform.Find("myGold").GetComponent<UILabel>();
        _splitNeedGold = _page[2].transform.Find("needGold").GetComponent<UILabel>();
        _splitBtn = _page[2].transform.Find("splitBtn").GetComponent<UIButton>();
        _splitAttrGrid = _page[2].transform.Find("attrInfo").GetComponent<UIGrid>();
        _splitAttrInfo = TransformUtil.getChildComponentByPreName<UILabel>(_splitAttrGrid.transform, "attrInfo", 1);

        // Each tab toggle reports both turning on and turning off to changeChatPage, which keeps
        // only the on event.
        for (int i = 0; i < _tabs.Length; i++)
        {
            EventDelegate.Add(_tabs[i].onChange, new EventDelegate(changeChatPage));
        }
        
        // With the first tab cleared, updateByModle's assignment of true to it can raise the
        // change that opens the level-up page.
        _tabs[0].value = false;

        EventDelegate.Add(_lvUpBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_lvUpFireBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_lvUpStayBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_splitBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_washBtn.onClick, ButtonClickHandler);

        EventDelegate.Add(_washFireBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_washStayBtn.onClick, ButtonClickHandler);
        

        // Server replies arrive as these named events; each handler redraws from the data the
        // event carries or from the role.
        addUpdateEvent("funnel_grow_ok", funnelGrowUpHandler);
        addUpdateEvent("funnel_equip_ok", funnelEquipHandler);
        addUpdateEvent("funnel_split_ok", funnelSplitHandler);
        addUpdateEvent("funnel_active_ok", funnelActiveHandler);
        addUpdateEvent("funnel_wash_ok", funnelWashHandler);

        _myFunnel = new List<FunnelIcon>();
    }

    /// <summary>
    /// The default tab is level-up when the player owns funnels and the book page when not. An int
    /// passed as initData overrides it, e.g. 1 opens the wash page, which is still subject to the
    /// level gate in selectPage.
    /// </summary>
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        InitFunnel();

        _funnelUpEffect.SetActive(false);
        _funnelEffect2.SetActive(false);

        if (GameData.instance.myPlayer.role.getAllFunnelData().Count > 0)
        {
            _currIndex = 0;
        }
        else
        {
            _currIndex = 3;
        }

        if (initData != null && initData is int)
        {
            _currIndex = (int)initData;
        }


        // Setting an off toggle to true fires changeChatPage, which opens the page. An already-on
        // toggle raises no change, so selectPage is called directly instead.
        if (_tabs[_currIndex].value != true)
        {
            _tabs[_currIndex].value = true;
        }
        else
        {
            selectPage(_currIndex);
        }

    }


    private void SucceedPlayUpEffect()
    {
        TransformUtil.playParticle(_funnelUpEffect, 1f, null);
    }

    private void SucceedPlayEffect()
    {
       TransformUtil.playParticle(_funnelEffect2, 1f, null);
    }
    

    /// <summary>
    /// Rebuilds the left list from the role's funnels and picks _currIcon: the equipped funnel if
    /// present, otherwise the first. With an empty list, _currIcon keeps its earlier value.
    /// </summary>
    private void InitFunnel()
    {
        List<FunnelData> fdata = GameData.instance.myPlayer.role.getAllFunnelData();
        TransformUtil.destroyAllChild(_comleftGrid.transform);
        _myFunnel.Clear();

        GameObject go = null;
        for (int i = 0; i < fdata.Count; i++)
        {
            go = NGUITools.AddChild(_comleftGrid.gameObject, _comItem);
            go.SetActive(true);
            FunnelIcon fc = new FunnelIcon(go.transform);
            fc.updateByData(fdata[i]);

            fc.onClick = comLeftItemClick;

            if (GameData.instance.myPlayer.role.curFunnelServerId == fdata[i].serverId)
            {
                // Zero-padded names keep text order equal to numeric order, e.g. 001, 002 … 010.
                // The equipped funnel takes 000 so that it sorts ahead of the rest.
                go.name = string.Format("{0:D3}", 0);
                _currIcon = fc;
            }
            else
            {
                go.name = string.Format("{0:D3}", i + 1);
                // The first item is only a fallback; an equipped item later in the loop replaces
                // it.
                if (i == 0)
                {
                    _currIcon = fc;
                }
            }


            _myFunnel.Add(fc);
        }

        // Repositioning the grid and resetting the scroll view put the new clones in place and
        // scroll back to the start.
        _comleftGrid.repositionNow = true;
        _comleftView.ResetPosition();
        checkTipsShow();
    }

    /// <summary>
    /// Shows the star-up hint when at least one owned funnel's icon reports a tip.
    /// </summary>
    private void checkTipsShow()
    {
        int has = 0;

        for (int i = 0; i < _myFunnel.Count; i++)
        {
            if (_myFunnel[i].checkTipShow())
            {
                has++;
            }
        }

        _starUpTips.SetActive(has > 0);
    }

    /// <summary>
    /// Switches the selection, highlights it by serverId and redraws the open page. The book page,
    /// index 3, is left alone because it shows configs.
    /// </summary>
    private void comLeftItemClick(FunnelIcon icon)
    {
        _currIcon = icon;
        setIconSelect(icon.fData.serverId);

        _commIcon.updateByData(icon.fData);
        //跟新条件
        switch (_currIndex)
        {
            case 0:
                openUpLvUI(icon);
                break;
            case 1:
                openWashUI(icon);
                break;
            case 2:
                openSplitUI(icon);
                break;
        }
    }

    private void setIconSelect(int dataId)
    {
        for (int i = 0; i < _myFunnel.Count; i++)
        {
            _myFunnel[i].selectedIcon(_myFunnel[i].fData.serverId == dataId);
        }
    }


    /// <summary>
    /// Turning one tab on turns another off, and both raise onChange; the early return drops the
    /// off event so selectPage runs once per switch.
    /// </summary>
    private void changeChatPage()
    {
        if (UIToggle.current != null && !UIToggle.current.value)
            return;
        int index = CollectionUtil.getIndexOfInArray(_tabs, UIToggle.current);
        selectPage(index);
    }

    private void selectPage(int index)
    {
        // Below player level 34 the wash tab is refused: the previous tab is set back on and
        // _currIndex is left unchanged.
        if (index == 1 && GameData.instance.myPlayer.playerLevel < 34)
        {
            _tabs[_currIndex].value = true;
            ToolTipManager.instance.showNormalMes("主角达34级时开放洗练功能");
            return;
        }


        _currIndex = index;

        // The shared list and centre preview belong to the three funnel pages only. For those
        // pages, an empty funnel list stops here, leaving the placeholder that checkHaveFunnel
        // shows.
        _commonPage.SetActive(index != BOOKPAGE);
        if (index != BOOKPAGE)
        {
            if (checkHaveFunnel())
            {
                return;
            }
        }

        _nullFunnel.SetActive(false);
        for (int i = 0; i < _page.Count; i++)
        {
            _page[i].SetActive(i == index);
        }


        // Each page reads _currIcon, which can be null when no list was ever built; the open*
        // methods return early in that case.
        switch (index)
        {
            case UPLVPAGE:
                openUpLvUI(_currIcon);
                break;
            case WASHPAGE:
                openWashUI(_currIcon);
                break;
            case SPLITPAGE:
                openSplitUI(_currIcon);
                break;
            default:
                openBookUI();
                break;
        }

        if (_currIcon != null)
        {
            _commIcon.updateByData(_currIcon.fData);
        }
    }

    /// <summary>
    /// Returns false when the role owns funnels, after showing the shared page. Returns true after
    /// hiding all pages and showing the empty placeholder.
    /// </summary>
    private bool checkHaveFunnel()
    {
        if (GameData.instance.myPlayer.role.getAllFunnelData().Count>0)
        {
            _nullFunnel.SetActive(false);
            _commonPage.SetActive(true);
            return false;
        }

        for (int i = 0; i < _page.Count; i++)
        {
            _page[i].SetActive(false);
        }

        _commonPage.SetActive(false);
        _nullFunnel.SetActive(true);

        return true;
    }
    

    /// <summary>
    /// Fills the level-up page from the icon's data. The needed gold is the third entry of the
    /// first material row in the grow config for the current level, the same value
    /// ButtonClickHandler checks.
    /// </summary>
    private void openUpLvUI(FunnelIcon icon)
    {
        if (icon == null||icon.fData==null) return;
        _lvUpHp.text = icon.fData.baseHp+"";
        _lvUpDef.text = icon.fData.baseDef + "";
        _lvUpAtt.text = icon.fData.baseAtt + "";
        
        _lvMyGold.text = GameData.instance.myPlayer.gold+"";
        
        var cfg= GameData.instance.configData.getFunnelGrowByLv(icon.fData.lv);

        if (cfg != null)
        {
            _lvNeedGold.text = cfg.material[0][2] + "";
        }
        // Only attribute types the funnel has are shown, each coloured by how close its value is
        // to the cap from getMaxAttrValue; labels for absent types are hidden before the grid
        // repositions.
        for (int i = 0; i < _lvUpAttrInfo.Length; i++)
        {
            if (icon.fData.attrDic.ContainsKey(i + 1))
            {
                _lvUpAttrInfo[i].gameObject.SetActive(true);
                var att= GameData.instance.configData.getFunnelAttrByType(i + 1);
                float max= getMaxAttrValue(att.baseValue, icon.fData.lv);
                _lvUpAttrInfo[i].text = getAttrColor(max,icon.fData.attrDic[i + 1])+att.desc + "：" + icon.fData.attrDic[i + 1]+" 最高(" + max + ")[-]";
            }
            else
            {
                _lvUpAttrInfo[i].gameObject.SetActive(false);
            }
        }
        _lvAttrGrid.repositionNow = true;
        ChangedLvUpBtnState();
    }

    private void openWashUI(FunnelIcon icon)
    {
        if (icon == null || icon.fData == null) return;

        _washMyStone.text =
            GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40005) + "";

        // The needed count equals the number of attributes, with a minimum of 1: three attributes
        // need 3 and none need 1. ButtonClickHandler applies the same rule against
        // getWashStoneCount.
        _washNeedStone.text = _currIcon.fData.attrDic.Count == 0 ? "1" : _currIcon.fData.attrDic.Count + "";
       
        for (int i = 0; i < _washAttrInfo.Length; i++)
        {
            if (icon.fData.attrDic.ContainsKey(i + 1))
            {
                _washAttrInfo[i].gameObject.SetActive(true);
                var att = GameData.instance.configData.getFunnelAttrByType(i + 1);
                float max = getMaxAttrValue(att.baseValue, icon.fData.lv);
                _washAttrInfo[i].text = getAttrColor(max, icon.fData.attrDic[i + 1])+ att.desc + "：" + icon.fData.attrDic[i + 1] + " 最高("+max+")[-]";
            }
            else
            {
                _washAttrInfo[i].gameObject.SetActive(false);
            }

        }
        _washAttrGrid.repositionNow = true;
        ChangedWashBtnState();
    }

    /// <summary>
    /// Split page: base stats, the config's recycle value and the same coloured attribute rows as
    /// the other pages.
    /// </summary>
    private void openSplitUI(FunnelIcon icon)
    {
        if (icon == null || icon.fData == null) return;
        _splitHp.text = icon.fData.baseHp + "";
        _splitDef.text = icon.fData.baseDef + "";
        _splitAtt.text = icon.fData.baseAtt + "";

        _splitMyGold.text = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40005) + "";

        _splitNeedGold.text = icon.fConfig.recycle + "";

        for (int i = 0; i < _splitAttrInfo.Length; i++)
        {
            if (icon.fData.attrDic.ContainsKey(i + 1))
            {
                _splitAttrInfo[i].gameObject.SetActive(true);
                var att = GameData.instance.configData.getFunnelAttrByType(i + 1);
                if (att == null) continue;
                float max = getMaxAttrValue(att.baseValue, icon.fData.lv);
                _splitAttrInfo[i].text = getAttrColor(max, icon.fData.attrDic[i + 1]) + att.desc + "：" + icon.fData.attrDic[i + 1] + " 最高(" + max + ")[-]";
            }
            else
            {
                _splitAttrInfo[i].gameObject.SetActive(false);
            }
        }
        _splitAttrGrid.repositionNow = true;
    }


    /// <summary>
    /// Returns an NGUI colour tag based on the value's share of the cap, checked from the highest
    /// tier down. With normal 150: 140 reaches 135 (90%) and gets orange, 125 reaches 120 (80%) and
    /// gets purple, 110 reaches 105 (70%) and gets blue, and 100 falls through to green. Callers
    /// close the tag with [-].
    /// </summary>
    public static string getAttrColor(float normal, int nowVal)
    {

        if (normal * 0.9f <= nowVal)
        {
            //orange
            return "[ff6600]";
        }

        if (normal * 0.8f <= nowVal)
        {
            //purple
            return "[eb33fc]";
        }

        if (normal * 0.7f <= nowVal)
        {
            //blue
            return "[00d2ff]";
        }

        return "[5aff00]";

    }

    /// <summary>
    /// The cap grows by one base step every ten levels through integer division. Base 50 at level
    /// 25 gives 50 * (2 + 1) = 150, while levels 0 to 9 give the base alone. The product is an int
    /// before it becomes a float.
    /// </summary>
    public static float getMaxAttrValue( int baseValue,  int lv)
    {
        return baseValue*(lv/10+1);
    }

    /// <summary>
    /// The highlight is first moved back under the window root and hidden, so destroying the old
    /// book items does not destroy it with them. Items are named by config id, and the first config
    /// fills the left preview.
    /// </summary>
    private void openBookUI()
    {
        selectPaoItem(_transform, false);
        List<FunnelConfig> fdata = GameData.instance.configData.getAllFunnelConfig();
        TransformUtil.destroyAllChild(_bookGrid.transform);

        GameObject go = null;
        for (int i = 0; i < fdata.Count; i++)
        {
            go = NGUITools.AddChild(_bookGrid.gameObject, _bookItem);
            go.name = fdata[i].id + "";
            go.SetActive(true);
            FunnelIcon fc = new FunnelIcon(go.transform);
            fc.updateByCofing(fdata[i]);
            fc.onClick = bookItemClick;
            if (i == 0)
            {
                _currBookIcon.updateByCofing(fdata[i]);
            }
        }

        _bookGrid.repositionNow = true;
        _bookView.ResetPosition();
    }

    /// <summary>
    /// Only config-backed icons respond; a click updates the left preview and moves the highlight
    /// onto the item.
    /// </summary>
    private void bookItemClick(FunnelIcon icon)
    {
        if (icon.fConfig != null)
        {
            _currBookIcon.updateByCofing(icon.fConfig);
            selectPaoItem(icon.tform, true);
        }
    }


    /// <summary>
    /// Reparenting, then zeroing the local position and setting unit scale, makes the highlight sit
    /// exactly over its new parent.
    /// </summary>
    private void selectPaoItem(Transform form, bool state)
    {
        _selectPaoItem.SetActive(state);
        _selectPaoItem.transform.parent = form;
        _selectPaoItem.transform.localPosition = UnityEngine.Vector3.zero;
        _selectPaoItem.transform.localScale = UnityEngine.Vector3.one;
    }

    public override void close()
    {
        base.close();
    }

    /// <summary>
    /// Tells buttons apart by UIButton.current and sends a request keyed by the selected funnel's
    /// serverId. Results come back through the events registered in initComponent.
    /// </summary>
    private void ButtonClickHandler()
    {
        if (UIButton.current == _lvUpBtn)
        {
            FunnelGrowConfig cfg= GameData.instance.configData.getFunnelGrowByLv(_currIcon.fData.lv);
            if (cfg == null) return;
            // The gold check applies only when the first material row's first entry is 1; its
            // third entry is the amount, compared with the player's gold.
            if (cfg.material[0][0] == 1 && cfg.material[0][2] > GameData.instance.myPlayer.gold)
            {
                ToolTipManager.instance.showNormalMes("金币不足!");
                return;
            }

            // A funnel cannot pass the player's level: a level-20 funnel needs a player of at
            // least level 21.
            if (GameData.instance.myPlayer.playerLevel < _currIcon.fData.lv+1)
            {
                ToolTipManager.instance.showNormalMes("主角升到" + (_currIcon.fData.lv + 1) + "级才能继续升级哦");
                
                return;
            }
            NetManager.instance.sendProtoParams(1282u, _currIcon.fData.serverId);
        }
        else if (UIButton.current == _lvUpStayBtn)
        {
            // Both stay buttons send request 1273 with 0, while both fire buttons send it with the
            // selected serverId.
            NetManager.instance.sendProtoParams(1273u, 0);
        }
        else if (UIButton.current == _lvUpFireBtn)
        {
            NetManager.instance.sendProtoParams(1273u, _currIcon.fData.serverId);
        }
        else if (UIButton.current == _splitBtn)
        {
            // The equipped funnel cannot be split.
            if (_currIcon.fData.serverId == GameData.instance.myPlayer.role.curFunnelServerId)
            {
                ToolTipManager.instance.showNormalMes("出战浮游炮无法拆解！");
                return;
            }
            NetManager.instance.sendProtoParams(1279u, _currIcon.fData.serverId);
        }
        else if (UIButton.current == _washBtn)
        {
            if (getWashStoneCount() < (_currIcon.fData.attrDic.Count == 0?1: _currIcon.fData.attrDic.Count))
            {
                ToolTipManager.instance.showNormalMes("洗练石不足");
                return;
            }
            NetManager.instance.sendProtoParams(1276u, _currIcon.fData.serverId);
        }
        else if (UIButton.current == _washFireBtn)
        {
            NetManager.instance.sendProtoParams(1273u, _currIcon.fData.serverId);
        }
        else if (UIButton.current == _washStayBtn)
        {
            NetManager.instance.sendProtoParams(1273u, 0);
        }
    }

    private int getWashStoneCount()
    {
        return GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40005);
    }


    /// <summary>
    /// Shows the stay button when the selected funnel is the equipped one and the fire button
    /// otherwise, then refreshes every list item's on-fire marker.
    /// </summary>
    private void ChangedLvUpBtnState()
    {
        bool state = GameData.instance.myPlayer.role.curFunnelServerId == _currIcon.fData.serverId;

        _currIcon.updateByData(_currIcon.fData);
        _lvUpStayBtn.gameObject.SetActive(state);
        _lvUpFireBtn.gameObject.SetActive(!state);

        resetleftIcon();
    }

    private void ChangedWashBtnState()
    {
        bool state = GameData.instance.myPlayer.role.curFunnelServerId == _currIcon.fData.serverId;
        _currIcon.updateByData(_currIcon.fData);
        _washStayBtn.gameObject.SetActive(state);
        _washFireBtn.gameObject.SetActive(!state);

        resetleftIcon();
    }

    private void resetleftIcon()
    {
        for (int i = 0; i < _myFunnel.Count; i++)
        {
            _myFunnel[i].updateOnfireState();
        }
    }

    /// <summary>
    /// Updates the matching list item's level by serverId, then redraws the selection, the centre
    /// preview and the level-up page from the new data. The effect plays even when the event
    /// carries no FunnelData.
    /// </summary>
    private void funnelGrowUpHandler(EventBase e)
    {
        checkTipsShow();
        object obj = (e as EventSimpleParam).objParams;
        if (obj != null&&obj is FunnelData)
        {
            FunnelData data = obj as FunnelData;
            if (data != null)
            {
                for (int i = 0; i < _myFunnel.Count; i++)
                {
                    if (_myFunnel[i].fData.serverId == data.serverId)
                    {
                        _myFunnel[i].updateLvState(data);
                        break;
                    }
                }

                _currIcon.updateByData(data);
                _commIcon.updateByData(data);
                openUpLvUI(_currIcon);
            }
        }

        SucceedPlayUpEffect();
    }

    /// <summary>
    /// After an equip or unequip, the main player's gun2 is set to the equipped funnel's config id,
    /// or to 0 when curFunnelServerId is 0 or less. Both pages' button pairs and the list markers
    /// are then refreshed.
    /// </summary>
    private void funnelEquipHandler(EventBase e)
    {
        if (GameData.instance.myPlayer.role.curFunnelServerId > 0)
        {
            ToolTipManager.instance.showNormalMes("浮游炮出战成功！");
            MainMapControl.instance.mainPlayer.gun2 = GameData.instance.myPlayer.role.curFunnel.config.id;
        }
        else
        {
            ToolTipManager.instance.showNormalMes("浮游炮卸下！");
            MainMapControl.instance.mainPlayer.gun2 = 0;
        }
        resetleftIcon();
        ChangedLvUpBtnState();
        ChangedWashBtnState();
        checkTipsShow();
    }

    /// <summary>
    /// Replaces the selection's data with the washed result and redraws the wash page; no effect
    /// plays when the payload is not FunnelData.
    /// </summary>
    private void funnelWashHandler(EventBase e)
    {
       
        FunnelData data = (e as EventSimpleParam).objParams as FunnelData;
        if (data != null)
        {
            _currIcon.fData = data;
            openWashUI(_currIcon);
            SucceedPlayEffect();
        }
    }

    /// <summary>
    /// A newly activated funnel means the left list must be rebuilt.
    /// </summary>
    private void funnelActiveHandler(EventBase e)
    {
        InitFunnel();
        checkTipsShow();
    }

    /// <summary>
    /// After a split the list is rebuilt, which reselects the equipped or first funnel, and then
    /// the current page is reopened. With no funnels left, selectPage shows the empty placeholder
    /// instead. The two count labels are refreshed from the bag.
    /// </summary>
    private void funnelSplitHandler(EventBase e)
    {
        InitFunnel();
        if (checkHaveFunnel())
        {

        }
        else if(GameData.instance.myPlayer.role.getAllFunnelData().Count>0)
        {
            _currIcon.updateByData(_currIcon.fData);
        }

        selectPage(_currIndex);
        _washMyStone.text =
            GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40005) + "";
        _splitMyGold.text =
            GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40005) + "";
        SucceedPlayEffect();
    }
}
