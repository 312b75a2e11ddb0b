/*
 * Drives the character equipment window with three tabs (strengthening, star upgrading and socket
 * inlay) plus a skin preview popup that shows a 3D hero model. initComponent binds every widget
 * once and subscribes handlers to named update events. updateByModle resets the selection and
 * sends a request; when the "role_equip_info" event arrives, a coroutine builds the slot list and
 * selects the first or requested slot. SelectPage is the central refresh: it swaps pages and
 * reinitialises the active one from _currIcon. Buttons send numbered requests through NetManager,
 * and the result handlers update the selected equipment before calling SelectPage and
 * UpdateEquipmentData again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoleEquipOption : WindowBase
{
    /// <summary>
    /// The three page codes are 1-based while tab indices and selectType are 0-based, so the code
    /// compares idx + 1 against them; the same codes key pointTips and are passed to
    /// checkCanShowTips.
    /// </summary>
    public const int STRENG = 1;
    public const int UPSTAR = 2;
    public const int INSET = 3;

    /// <summary>
    /// Offset between an equipment slot id and its goods config id. eID + EQUIPID looks up the item
    /// config, and a string argument minus EQUIPID gives the slot to open ("10003" gives 3). It is
    /// also the starting value when takeMinValue searches for the lowest slot id.
    /// </summary>
    public const int EQUIPID = 10000;

    private UIToggle[] _tabs;                       //切换按钮
    private UIEventListener[] _upStarBtns;               //升星材料按钮组

    private RoleEquipIcon[] _equipPoint;		//当前装备占位
    /// <summary>
    /// When positive, the strengthen button sends request 1003; when negative it sends 1018.
    /// oneClick sets it to -1, while allClick and initStreng set it to 1. EquipStreng copies the
    /// returned level into the local equipment only when it is negative.
    /// </summary>
    public int operate;                              //一键强化，强化，一键升级，升级

    private GameObject _upStageTip;                 //升星提示框
    private UIButton _tipClose;                     //提示框关闭按钮
    private UIButton _uRightBtn;                    //提示框右键按钮
    private UIButton _uLeftBtn;                     //提示框左键按钮
    private UIButton _uActiveBtn;                   //提示框激活按钮
    private UILabel _uSkinNameLbl;                  //提示框皮肤名称
    private UILabel _uSkinDescLbl;                  //提示框皮肤描述
    private GameObject _tipPos;                     //提示框模型挂点
    private GameObject _model;                      //提示框模型
    /// <summary>
    /// Third argument to TimerUtil.registRepeatFunc for the slow (0.3f interval) and fast (0.1f
    /// interval) phases of hold-to-feed star upgrading; upstarMethod switches from slow to fast
    /// once five materials have been spent in one press.
    /// </summary>
    public const int slowTime = 5;
    public const int fastTime = 999;


    /// <summary>
    /// Zero-based index of the shown tab; reset to 0 on each open unless an int argument names
    /// another tab.
    /// </summary>
    public int selectType;

    private GameObject _strengPage;              		//强化页面
    private UIButton _sSearchBtn;                   		//江湖皮肤
    private UIScrollView _sView;                 		//强化滚动层对象
    private UIGrid _sGrid;                      		//强化物理层级
    private RoleEquipIcon _sLeft;                       //强化左侧图片
    private RoleEquipIcon _sRight;                      //强化右侧图片
    private UIButton _strengBtn;                	//强化按钮
    private UIEventListener _soneLis;              //一键强化按钮
    private UIEventListener _sallLis;              //一键强化（多次）按钮
    private UILabel _sMyGold;			//自己的金币数量
    private UILabel _sNeedGold;		//强化需要的金币数量
    /// <summary>
    /// Set by initStreng when the first cost row exceeds the player's gold or when the level has no
    /// cost rows; ButtonClickHandler refuses to send a strengthen request while it is true.
    /// </summary>
    public bool isDontStreng;		//不能强化情况

    private GameObject _upStarPage;               //升星页面
    private TweenProgressBar _upStarExpBar;             //升星进度条
    private RoleEquipIcon _uLeft;                        //升星左侧图标
    private RoleEquipIcon _uRight;                        //升星右侧图标
    private List<GoodsIcon> _uMaterialIcon;               //升星材料图标组
    /// <summary>
    /// Bag entry of the material being held down; checkStarUp reads its config.addExp on every
    /// simulated use.
    /// </summary>
    private GoodsData _currGoodsData;
    private int _haveCount;                         //拥有材料数量
    private int _useCount;                          //已用材料数量
    private int _starLv;                            //星级
    private int _curStarExp;                        //当前经验

    private GameObject _insetPage;        			//镶嵌页面
    private UILabel _canInsetLabel;    			//可镶嵌的芯片提示
    private RoleEquipIcon[] _insetPoint;		//已镶嵌的芯片占位
    private GameObject _infomation;   			//提示信息
    private GameObject _detail;           			//详细镶嵌信息
    private RoleEquipIcon _detailObj;                    //详细镶嵌信息组件
    private GameObject _insetJewel;                 //镶嵌圆片显示
    private UIButton _setDownBtn;    			//卸下按钮
    private UIScrollView _jewelView;              		//镶嵌滚动层对象
    private UIGrid _jewelGrid;                   		//镶嵌容器
    private GameObject _selectJewel;              	//当前选择的芯片
    private GameObject _jewelBoxSelect;             //当前选择的镶嵌框
    private UIButton _insetBtn;              		//镶嵌按钮
    private bool _isShowNextSkin;                   //是否需要模拟下一级状态

    private GameObject _jewelItem, _stuffItem;              //芯片物品
    private UIScrollView _leftView;                    //左侧界面
    private UIScrollBar _viewBar;                   //左侧界面滚动条
    private UILabel _progressValue;			//进度条当前与最大经验值
    private UIGrid _leftGrid;                       //左侧界面表格
    private GameObject _selectEquip;               //选择装备
    private RoleEquipIcon _currIcon;                  //当前选择的装备
    private RoleEquipIcon _currJewelBox;               //当前选择的镶嵌框
    private GoodsIcon _curJewel;                     //当前选择的芯片
    /// <summary>
    /// Player levels at which sockets 0 to 3 open, in rising order; checkCanShowTips stops scanning
    /// at the first level the player has not reached.
    /// </summary>
    public static int[] limitLv = new int[4] { 30, 50, 60, 70 };        //开启镶嵌等级
    /// <summary>
    /// Material ids in the same order as _upStarBtns, so button i spends upstarMaterial[i] and is
    /// reported to the server as material i + 1.
    /// </summary>
    public static int[] upstarMaterial = new int[3] { 140001, 140002, 140003 };        //升星材料

    private equipmentStrengthenConfig _strengConfig;
    private equipmentStarConfig _starConfig;

    private GameObject _upEffect;                   //强化成功特效
    private GameObject _equipEffect;                //镶嵌特效

    private int _currMaterial;                      //当前选择材料


    /// <summary>
    /// Loaded on the first showUpStarTip and kept for later opens of the popup.
    /// </summary>
    private List<PlayerHeadConfig> roleSkins;           //皮肤ID列表
    private int currSkinId;                         //当前皮肤ID
    /// <summary>
    /// eID of the slot selected first when the list is built, taken from takeMinValue.
    /// </summary>
    private int openIdx = 1;                        //开放的装备下标
    /// <summary>
    /// Slot id requested by a string argument to updateByModle; -1 means none, and takeMinValue
    /// only honours values above 0.
    /// </summary>
    private int gotoRole = -1;                     //去强化装备

    /// <summary>
    /// Looks up every widget by path once, builds the icon wrappers and wires all handlers. It must
    /// run before any other method, since they use these fields directly.
    /// </summary>
    public override void initComponent()
    {
        base.initComponent();
        _jewelBoxSelect = _transform.Find("JewelBoxSelect").gameObject;
        _jewelBoxSelect.SetActive(false);
        _selectEquip = _transform.Find("selectEquip").gameObject;
        _selectEquip.SetActive(false);
        _stuffItem = _transform.Find("stuffItem").gameObject;
        _stuffItem.SetActive(false);
        _jewelItem = _transform.Find("jewelItem").gameObject;
        _jewelItem.SetActive(false);
        _selectJewel = _transform.Find("selected").gameObject;
        _upStageTip = _transform.Find("upStageTip").gameObject;        //升星提示框
        _upStageTip.SetActive(false);
        _tipClose = _upStageTip.transform.Find("closeBtn").GetComponent<UIButton>();
        _tipPos = _upStageTip.transform.Find("modelPos").gameObject;
        _uRightBtn = _upStageTip.transform.Find("rightBtn").GetComponent<UIButton>();
        _uLeftBtn = _upStageTip.transform.Find("leftBtn").GetComponent<UIButton>();
        _uActiveBtn = _upStageTip.transform.Find("okBtn").GetComponent<UIButton>();
        _uSkinNameLbl = _upStageTip.transform.Find("modelmsg").GetComponent<UILabel>();
        _uSkinDescLbl = _upStageTip.transform.Find("modeldesc").GetComponent<UILabel>();
        _upEffect = _transform.Find("upEffect").gameObject;
        _upEffect.SetActive(false);
        _equipEffect = _transform.Find("JewelBoxSelect/equipEffect").gameObject;
        _equipEffect.SetActive(false);
        _strengPage = _transform.Find("strengPage").gameObject;
        _sSearchBtn = _strengPage.transform.Find("searchBtn").GetComponent<UIButton>();
        _strengBtn = _strengPage.transform.Find("strengBtn").GetComponent<UIButton>();
        _sView = _strengPage.transform.Find("rightView").GetComponent<UIScrollView>();
        _sGrid = _strengPage.transform.Find("rightView/grid").GetComponent<UIGrid>();
        _sLeft = new RoleEquipIcon(_strengPage.transform.Find("left"));
        _sRight = new RoleEquipIcon(_strengPage.transform.Find("right"));
        _soneLis = TransformUtil.tryGetCompoent<UIEventListener>(_strengPage.transform, "one");
        _sallLis = TransformUtil.tryGetCompoent<UIEventListener>(_strengPage.transform, "all");
        _sMyGold = _strengPage.transform.Find("myGold").GetComponent<UILabel>();
        _sNeedGold = _strengPage.transform.Find("needGold").GetComponent<UILabel>();
        _insetPage = _transform.Find("insetPage").gameObject;
        _infomation = _insetPage.transform.Find("right/information").gameObject;
        _canInsetLabel = _insetPage.transform.Find("right/information/canInset").GetComponent<UILabel>();
        _detail = _insetPage.transform.Find("right/detail").gameObject;
        _detailObj = new RoleEquipIcon(_detail.transform);
        _setDownBtn = _insetPage.transform.Find("right/detail/setDownBtn").GetComponent<UIButton>();
        _insetJewel = _insetPage.transform.Find("right/insetJewel").gameObject;
        _jewelView = _insetPage.transform.Find("right/insetJewel/view").GetComponent<UIScrollView>();
        _jewelGrid = _insetPage.transform.Find("right/insetJewel/view/grid").GetComponent<UIGrid>();
        _insetBtn = _insetJewel.transform.Find("insetBtn").GetComponent<UIButton>();
        // Equipment slots are renamed 1..n here and hidden until createEquipment fills them.
        // createEquipment later renames each to its eID, and handlers parse that name minus one as
        // the slot's index in _equipPoint, so this expects slot ids to run 1..n in list order.
        Transform[] arr = TransformUtil.getChildsByPreName(_transform.Find("leftView/grid"), "equip");
        _equipPoint = new RoleEquipIcon[arr.Length];
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i].name = string.Empty + (i + 1);
            _equipPoint[i] = new RoleEquipIcon(arr[i]);
            _equipPoint[i].onClick = EquipClickHandler;
            arr[i].gameObject.SetActive(false);
        }
        // Socket icons are named 1..n in child order; ButtonClickHandler sends that name as the
        // socket number and EquipUnsetSucceed uses the name minus one as the socks index.
        arr = TransformUtil.getChildsByPreName(_insetPage.transform.Find("left"), "inset", false);
        _insetPoint = new RoleEquipIcon[arr.Length];
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i].name = string.Empty + (i + 1);
            _insetPoint[i] = new RoleEquipIcon(arr[i]);
            _insetPoint[i].onClick = JewelClickHandler;
        }
        _upStarPage = _transform.Find("upStarPage").gameObject;
        _upStarExpBar = _upStarPage.transform.Find("upStarExpBar").GetComponent<TweenProgressBar>();
        _progressValue = _upStarPage.transform.Find("progressValue").GetComponent<UILabel>();
        _uLeft = new RoleEquipIcon(_upStarPage.transform.Find("left"));
        _uRight = new RoleEquipIcon(_upStarPage.transform.Find("right"));
        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("tabs").transform, "tab", false);
        // Each up-star button gets a GoodsIcon for its count and an onPress handler, so pressing
        // and releasing both reach upstarHandler.
        _upStarBtns = TransformUtil.getChildComponentByPreName<UIEventListener>(_transform.Find("upStarPage").transform, "upStar", true);
        _uMaterialIcon = new List<GoodsIcon>();
        GoodsIcon icon = null;
        for (int i = 0; i < _upStarBtns.Length; i++)
        {
            icon = new GoodsIcon(_upStarBtns[i].transform);
            _uMaterialIcon.Add(icon);
            _upStarBtns[i].onPress = upstarHandler;
        }
        _leftView = _transform.Find("leftView").GetComponent<UIScrollView>();
        _viewBar = _transform.Find("viewBar").GetComponent<UIScrollBar>();
        _leftGrid = _transform.Find("leftView/grid").GetComponent<UIGrid>();

        _tabs[0].value = false;
        foreach (UIToggle toggle in _tabs)
        {
            // Every tab shares one handler, which ignores toggles turning off and looks up the
            // tab's index in _tabs.
            EventDelegate.Add(toggle.onChange, new EventDelegate(tabChangeHandler));
        }
        // All plain buttons share ButtonClickHandler, which tells them apart by UIButton.current.
        EventDelegate.Add(_strengBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_insetBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_setDownBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_tipClose.onClick, ButtonClickHandler);
        EventDelegate.Add(_sSearchBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_uRightBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_uLeftBtn.onClick, ButtonClickHandler);
        EventDelegate.Add(_uActiveBtn.onClick, ButtonClickHandler);
        // Results arrive as named update events; each handler below reads its payload from
        // EventSimpleParam.objParams.
        addUpdateEvent("role_equip_info", RoleEquipInfo);
        addUpdateEvent("role_equip_streng", EquipStreng);
        addUpdateEvent("role_equip_inset_ok", EquipInsetSucceed);
        addUpdateEvent("role_equip_unset_ok", EquipUnsetSucceed);
        addUpdateEvent("role_equip_star", EquipStar);
        addUpdateEvent("role_equip_star_change", StarChangeHandler);
        addUpdateEvent("player_icon_change", skinChangedSucceed);
        // The one/all listeners are fetched with tryGetCompoent and may be absent, hence the null
        // checks here.
        if (_soneLis != null) { _soneLis.onClick = oneClick; }
        if (_sallLis != null) { _sallLis.onClick = allClick; }
        _tempMaterial = new Dictionary<int, int>();
        // Tab notification dots keyed by page code 1..3, all hidden until initCanShowTips or
        // UpdateEquipmentData turns them on.
        pointTips = new Dictionary<int, GameObject>();
        pointTips.Add(1, _transform.Find("tabs/tipPoint/strengTip").gameObject);
        pointTips.Add(2, _transform.Find("tabs/tipPoint/upstarTip").gameObject);
        pointTips.Add(3, _transform.Find("tabs/tipPoint/insetTip").gameObject);
        for (int i = 1; i <= pointTips.Count; i++)
        {
            pointTips[i].SetActive(false);
        }
    }

    private Dictionary<int, GameObject> pointTips;
    /// <summary>
    /// Runs each time the window opens. It clears the selection and effects, then reads the
    /// argument: an int selects that tab, a string is an item id converted to a slot through
    /// EQUIPID, and null clears the target slot. It then sends request 1001; the list itself is
    /// built later in RoleEquipInfo.
    /// </summary>
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        _currIcon = null;
        _upEffect.SetActive(false);
        _equipEffect.SetActive(false);
        selectType = 0;
        skinIdx = 0;
        if (initData != null)
        {
            if (initData is int)
            {
                gotoRole = -1;
                selectType = (int)initData;
            }
            else if (initData is string)
            {
                // Example: "10003" parses to 10003, and subtracting EQUIPID gives slot 3;
                // int.Parse throws on a non-numeric string.
                gotoRole = int.Parse(initData.ToString()) - EQUIPID;
            }
        }
        else
        {
            gotoRole = -1;
        }
        _isShowNextSkin = false;
        NetManager.instance.sendProtoParams(1001u, new object[0]);
    }

    /// <summary>
    /// Star level and exp snapshot taken on the first local star change, cleared back to 0 by
    /// EquipStar.
    /// </summary>
    private int recordStarLv;
    private int recordStarExp;
    /// <summary>
    /// Index into roleSkins shown in the skin popup; set by getSkinsIdx and moved by the left and
    /// right buttons.
    /// </summary>
    private int skinIdx;
    #region 界面隐藏或显示
    /// <summary>
    /// Hold-to-feed entry point. A press finds which button was pressed, loads that material's bag
    /// entry and the current star state into the working fields, spends one at once and starts the
    /// repeating timer. A release stops the timer and sends 1015 with the slot id, the 1-based
    /// material number and the count spent, so a press produces one request however long it is
    /// held.
    /// </summary>
    private void upstarHandler(GameObject obj, bool state)
    {
        if (state)
        {
            // Working counters are reset per press, so a release after a refused press sends
            // nothing.
            _haveCount = 0;
            _useCount = 0;
            _starLv = 0;
            _curStarExp = 0;
            for (int i = 0; i < _upStarBtns.Length; i++)
            {
                if (_upStarBtns[i].gameObject == obj)
                {
                    _currGoodsData = GameData.instance.myPlayer.bag.getGoodsDataByID(upstarMaterial[i]);
                    // With no stock the method returns before the timer starts and _useCount stays
                    // 0, so the release sends nothing.
                    if (_currGoodsData == null || _currGoodsData.num <= 0)
                    {
                        ToolTipManager.instance.showNormalMes("材料不足哦！");
                        return;
                    }
                    _haveCount = _currGoodsData.num;
                    _starLv = _currIcon.equip.starLv;
                    _curStarExp = _currIcon.equip.starExp;
                    _currMaterial = i + 1;
                }
            }
            upstarMethod();
            TimerUtil.instance.registRepeatFunc(upstarMethod, 0.3f, slowTime);
        }
        else
        {
            TimerUtil.instance.unregistRepeatFunc(upstarMethod);
            // Nothing is sent when the press spent no material, for example when the star cap or
            // the level gate refused the first use.
            if (_useCount > 0 && _currIcon != null)
            {
                NetManager.instance.sendProtoParams(1015u, new object[] { _currIcon.equip.eID, _currMaterial, _useCount });
            }
        }
    }

    /// <summary>
    /// Performs one simulated use per timer tick. It checks the next star's config, the player
    /// level gate and the remaining stock in that order; when any check fails it shows a tip and
    /// spends nothing, and the timer keeps running until release.
    /// </summary>
    private void upstarMethod()
    {
        if (_currIcon == null)
            return;

        // After five uses in this press, the slow timer is replaced by the fast one; because the
        // test is ==, this happens only once per press.
        if (_useCount == 5)
        {
            TimerUtil.instance.unregistRepeatFunc(upstarMethod);
            TimerUtil.instance.registRepeatFunc(upstarMethod, 0.1f, fastTime);
        }

        _starConfig = GameData.instance.configData.getEquipStarByLv(_starLv + 1);
        // A missing config or a nextExp below 1 marks the top star level.
        if (_starConfig == null || _starConfig.nextExp < 1)
        {
            ToolTipManager.instance.showNormalMes("已达到最大星级");
            return;
        }
        if (_starConfig != null && GameData.instance.myPlayer.playerLevel < _starConfig.openLevel)
        {
            ToolTipManager.instance.showNormalMes("主角升到" + _starConfig.openLevel + "级才能继续升星");
            return;
        }
        if (_haveCount <= 0)
        {
            ToolTipManager.instance.showNormalMes("材料不足哦！");
            return;
        }

        // Only local counters change here; the server is told in one request when the button is
        // released.
        _haveCount--;
        _useCount++;
        checkStarUp();
    }

    /// <summary>
    /// Adds the material's exp locally and rolls over at most one star per use. Example: exp 80,
    /// addExp 30 and nextExp 100 give 110, which rolls to exp 10 at the next star, and the bar
    /// animates from 0 to 10 over the new level's nextExp. Without a rollover, the bar animates
    /// from the old fraction to the new fraction of the same nextExp.
    /// </summary>
    private void checkStarUp()
    {
        float tempExp = _curStarExp;
        bool isReset = false;
        _curStarExp += _currGoodsData.config.addExp;
        if (_curStarExp >= _starConfig.nextExp)
        {
            isReset = true;
            tempExp -= _starConfig.nextExp;
            _curStarExp -= _starConfig.nextExp;
            _starConfig = GameData.instance.configData.getEquipStarByLv(++_starLv + 1);
            // A rollover is raised under the same event name this window subscribes to, so
            // StarChangeHandler writes the new star level and exp into the selected equipment and
            // redraws the page.
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("role_equip_star_change", new object[] { 0, _starLv, _curStarExp }));
        }
        // After a rollover, a missing config or a nextExp of 1 or less is shown as a full bar
        // labelled Max.
        if (_starConfig != null && _starConfig.nextExp > 1)
        {
            if (isReset)
            {
                setProgressBarReset(0f, _curStarExp / 1.0f / _starConfig.nextExp);
            }
            else
            {
                setProgressBarReset(tempExp / _starConfig.nextExp, _curStarExp / 1.0f / _starConfig.nextExp);
            }
            _progressValue.text = _curStarExp + "/" + _starConfig.nextExp;
        }
        else
        {
            setProgressBarReset(0f, 1f);
            _progressValue.text = "Max";
        }
        // _currMaterial is 1-based, so the remaining count goes to icon _currMaterial - 1.
        _uMaterialIcon[_currMaterial - 1].updateItemNum(_haveCount);
    }

    /// <summary>
    /// Sets the tween range, rewinds it to its start and plays it, so each call replays the
    /// animation from 'from' to 'to'.
    /// </summary>
    private void setProgressBarReset(float from, float to)
    {
        _upStarExpBar.from = from;
        _upStarExpBar.to = to;
        _upStarExpBar.ResetToBeginning();
        _upStarExpBar.Play();
    }

    /// <summary>
    /// Fills one icon per equipment entry and picks the starting slot. Over the next frames it
    /// repositions the grid, opens the chosen tab and scrolls the left bar to the selected slot. It
    /// expects _equipPoint to hold at least as many icons as there are equipment entries.
    /// </summary>
    private IEnumerator createEquipment()
    {
        _selectEquip.SetActive(false);
        RoleEquip[] equips = GameData.instance.myPlayer.role.equips;
        openIdx = takeMinValue(equips);
        for (int i = 0; i < equips.Length; i++)
        {
            // The slot's transform is renamed to its eID, which later requests send as the slot
            // id.
            _equipPoint[i].tf.name = string.Empty + equips[i].eID;
            _equipPoint[i].tf.gameObject.SetActive(true);
            _equipPoint[i].UpdateByData(equips[i]);
            _equipPoint[i].OperateShow(selectType);
            // _currIcon is null after updateByModle, so the slot matching openIdx becomes the
            // selection; a slot with the same goods id as the current selection is reselected as
            // well.
            if (_currIcon == null && openIdx == equips[i].eID)
            {
                _currIcon = _equipPoint[i];
                selectEquip(_currIcon);
            }
            if (_currIcon != null && _currIcon.goodsConfig.goodsId == _equipPoint[i].goodsConfig.goodsId)
            {
                selectEquip(_equipPoint[i]);
            }
        }
        // Yielding a frame lets the newly activated icons exist before the grid is repositioned,
        // and another frame passes before the page opens.
        yield return 0;
        _leftGrid.repositionNow = true;
        yield return 0;
        // If the tab is already on, setting it again would not fire onChange, so SelectPage is
        // called directly. Otherwise, turning the tab on goes through tabChangeHandler, which
        // calls SelectPage.
        if (_tabs[selectType].value)
        {
            SelectPage(selectType);
        }
        else
        {
            _tabs[selectType].value = true;
        }
        yield return 0;
        // The scroll position is the selected slot's row divided by the last row index. Example: a
        // y of -240 with cellHeight 120 and five children gives row 2 of 4, so 0.5. Math.Max keeps
        // the divisor at least 1 when there is a single child.
        _viewBar.value = (Math.Abs(_currIcon.tf.localPosition.y) / _leftGrid.cellHeight) / Math.Max(1, _leftGrid.GetChildList().Count - 1);
        _progressValue.text = string.Empty;
    }

    /// <summary>
    /// Redraws one slot (by index) or all slots for the current tab. It then recomputes every
    /// slot's notification dot, and the current tab's dot is on when any slot's dot is on.
    /// </summary>
    private void UpdateEquipmentData(int index = -1)
    {
        if (index >= 0)
        {
            _equipPoint[index].OperateShow(selectType);
            _equipPoint[index].UpdateByData(_equipPoint[index].equip);
        }
        else
        {
            for (int i = 0; i < _equipPoint.Length; i++)
            {
                _equipPoint[i].OperateShow(selectType);
                _equipPoint[i].UpdateByData(_equipPoint[i].equip);
            }
            // Only a full redraw repositions the grid.
            _leftGrid.repositionNow = true;
        }

        bool hasShow = false;
        for (int i = 0; i < _equipPoint.Length; i++)
        {
            _equipPoint[i].tips.gameObject.SetActive(checkCanShowTips(selectType + 1, _equipPoint[i].equip));
            if (_equipPoint[i].tips.gameObject.activeSelf)
            {
                hasShow = true;
            }
        }
        // selectType is 0-based while the pointTips keys are page codes, hence the + 1.
        pointTips[selectType + 1].SetActive(hasShow);
    }

    /// <summary>
    /// Shows star progress toward level lv + 1. Example: curr 40 with nextExp 200 animates from 0
    /// to 0.2 and reads 40/200; with no config for the next level the bar is full and reads Max.
    /// </summary>
    private void updateUpStarExp(int curr, int lv)
    {
        equipmentStarConfig config = GameData.instance.configData.getEquipStarByLv(lv + 1);
        if (config == null)
        {
            setProgressBarReset(0f, 1f);
            _progressValue.text = "Max";
            return;
        }
        setProgressBarReset(0f, (curr == 0 ? 0f : (curr * 1.0f / config.nextExp)));
        _progressValue.text = curr + "/" + config.nextExp;
    }

    /// <summary>
    /// Sets each tab dot from all equipment. A dot is tested only while it is still off, so the
    /// first entry that qualifies turns it on and later entries cannot turn it off; a dot already
    /// showing is never cleared here.
    /// </summary>
    private void initCanShowTips()
    {
        for (int i = 0; i < GameData.instance.myPlayer.role.equips.Length; i++)
        {
            if (pointTips[1].activeSelf == false)
            {
                pointTips[1].SetActive(checkCanShowTips(1, GameData.instance.myPlayer.role.equips[i]));
            }
            if (pointTips[2].activeSelf == false)
            {
                pointTips[2].SetActive(checkCanShowTips(2, GameData.instance.myPlayer.role.equips[i]));
            }
            if (pointTips[3].activeSelf == false)
            {
                pointTips[3].SetActive(checkCanShowTips(3, GameData.instance.myPlayer.role.equips[i]));
            }
        }
    }

    /// <summary>
    /// Decides whether a slot deserves a dot on the given page code; the selectType parameter here
    /// is 1-based and shadows the field.
    /// </summary>
    private bool checkCanShowTips(int selectType, RoleEquip equip)
    {
        bool state = true;
        switch (selectType)
        {
            case 1:
                {
                    // Strengthening is blocked once the equipment level has reached the player
                    // level, matching the check in ButtonClickHandler.
                    if (GameData.instance.myPlayer.playerLevel <= equip.eLv)
                    {
                        state = false;
                    }
                    if (state)
                    {
                        // Cost rows come from the config for the current level, the same lookup
                        // initStreng uses.
                        equipmentStrengthenConfig config = GameData.instance.configData.getEquipStrengLv(equip.eLv);
                        state = CheckMaterialByConfig(config.material);
                    }
                }
                break;
            case 2:
                {
                    // A star dot needs a next-star config, a player at its openLevel, and at least
                    // one of the up-star materials in the bag.
                    equipmentStarConfig config = GameData.instance.configData.getEquipStarByLv(equip.starLv + 1);
                    if (config == null)
                    {
                        state = false;
                    }
                    if (config != null && GameData.instance.myPlayer.playerLevel < config.openLevel)
                    {
                        state = false;
                    }
                    if (state)
                    {
                        state = false;
                        for (int i = 0; i < upstarMaterial.Length; i++)
                        {
                            if (GameData.instance.myPlayer.bag.getGoodsNumByConfigID(upstarMaterial[i]) > 0)
                            {
                                state = true;
                                break;
                            }
                        }
                    }
                }
                break;
            case 3:
                {
                    // Inlay dot: sockets are scanned in unlock order, and the dot turns on for an
                    // unlocked empty socket while the bag holds a type-THREE item whose subType is
                    // in the item config's setJewel list. Example: at player level 55, sockets 0
                    // and 1 are checked and the scan stops at socket 2 (level 60).
                    state = false;
                    GoodsConfig config = GameData.instance.configData.getGoodsConfigByID(equip.eID + EQUIPID);
                    GoodsData[] datas = GameData.instance.myPlayer.bag.getDatasByType(ItemType.THREE);
                    for (int i = 0; i < limitLv.Length; i++)
                    {
                        if (GameData.instance.myPlayer.playerLevel >= limitLv[i])
                        {
                            if (equip.socks[i] <= 0)
                            {
                                for (int j = 0; j < config.setJewel.Length; j++)
                                {
                                    for (int k = 0; k < datas.Length; k++)
                                    {
                                        if (datas[k].config.subType == config.setJewel[j])
                                        {
                                            state = true;
                                            break;
                                        }
                                    }
                                    if (state)
                                    {
                                        break;
                                    }
                                }
                                if (state)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // limitLv is in rising order, so the first level not reached ends the
                            // scan.
                            break;
                        }
                    }
                }
                break;
        }
        return state;
    }

    /// <summary>
    /// Each row is [kind, id, amount]. Kind 5 compares the amount with the bag count of item id,
    /// kind 1 compares it with gold, and other kinds are ignored. Every row must pass, and an empty
    /// array returns true.
    /// </summary>
    private bool CheckMaterialByConfig(int[][] material)
    {
        bool state = true;
        for (int i = 0; i < material.Length; i++)
        {
            if (material[i][0] == 5 && material[i][2] > GameData.instance.myPlayer.bag.getGoodsNumByConfigID(material[i][1]))
            {
                state = false;
            }
            if (material[i][0] == 1 && GameData.instance.myPlayer.gold < material[i][2])
            {
                state = false;
            }
        }
        return state;
    }

    /// <summary>
    /// Returns the requested slot when gotoRole is above 0, otherwise the smallest eID below
    /// EQUIPID. Example: ids 3, 1 and 2 give 1; with no entries the result is EQUIPID itself, which
    /// matches no slot.
    /// </summary>
    private int takeMinValue(RoleEquip[] equips)
    {
        if (gotoRole > 0)
        {
            return gotoRole;
        }
        int eID = EQUIPID;
        for (int i = 0; i < equips.Length; i++)
        {
            if (equips[i].eID < eID)
            {
                eID = equips[i].eID;
            }
        }
        return eID;
    }

    /// <summary>
    /// onChange also fires for the tab being switched off; that call is ignored so only the newly
    /// selected tab drives SelectPage.
    /// </summary>
    private void tabChangeHandler()
    {
        if (!UIToggle.current.value)
            return;

        int type = CollectionUtil.getIndexOfInArray<UIToggle>(_tabs, UIToggle.current);
        SelectPage(type);
    }

    /// <summary>
    /// Central refresh for a tab. It enforces the level gates, stores the tab, redraws the slots,
    /// shows exactly one page and reinitialises it from _currIcon. Result handlers call it with the
    /// current tab to redraw after a change.
    /// </summary>
    private void SelectPage(int idx)
    {
        // The star page needs player level 20 and the inlay page needs 30. A refused tab puts the
        // toggle back on the previous tab and leaves selectType unchanged.
        if (idx + 1 == 2 && GameData.instance.myPlayer.playerLevel < 20)
        {
            _tabs[selectType].value = true;
            ToolTipManager.instance.showNormalMes("主角达到20级开启升星功能");
            return;
        }
        if (idx + 1 == 3 && GameData.instance.myPlayer.playerLevel < 30)
        {
            _tabs[selectType].value = true;
            ToolTipManager.instance.showNormalMes("主角达到30级开启镶嵌功能");
            return;
        }
        selectType = idx;
        UpdateEquipmentData();
        _strengPage.SetActive(idx + 1 == STRENG);
        _insetPage.SetActive(idx + 1 == INSET);
        _upStarPage.SetActive(idx + 1 == UPSTAR);
        switch (idx + 1)
        {
            case STRENG:
                initStreng(_currIcon);
                break;
            case UPSTAR:
                initStar(_currIcon);
                break;
            case INSET:
                // The inlay page always opens on the info panel with no socket marked; a socket
                // click then chooses the detail panel or the jewel list.
                _jewelBoxSelect.SetActive(false);
                _infomation.SetActive(true);
                _detail.SetActive(false);
                _insetJewel.SetActive(false);
                InitInset(_currIcon);
                break;
        }
    }

    /// <summary>
    /// Applies the same panel reset as the inlay branch of SelectPage, without touching the socket
    /// marker.
    /// </summary>
    private void OpenInsetPage()
    {
        _infomation.SetActive(true);
        _detail.SetActive(false);
        _insetJewel.SetActive(false);
    }
    #endregion

    #region 按钮响应事件
    /// <summary>
    /// Dispatches on UIButton.current. Each request branch checks its own preconditions and shows a
    /// tip on failure, otherwise it sends a numbered request through NetManager. The tip-close and
    /// skin arrow buttons act locally.
    /// </summary>
    private void ButtonClickHandler()
    {
        if (UIButton.current == _strengBtn)
        {
            if (_currIcon == null)
            {
                return;
            }
            // Level 59 is the strengthen cap; initStreng also holds its preview at 59.
            if (_currIcon.equip.eLv >= 59)
            {
                ToolTipManager.instance.showNormalMes("强化等级已到达上限！");
                return;
            }
            if (GameData.instance.myPlayer.playerLevel <= _currIcon.equip.eLv)
            {
                // The tip names the next player level, since equipment can only be strengthened
                // below the player's level.
                ToolTipManager.instance.showNormalMes("主角升到" + (GameData.instance.myPlayer.playerLevel + 1) + "级才能继续强化");
                return;
            }
            if (isDontStreng)
            {
                ToolTipManager.instance.showNormalMes("金币不足！");
                return;
            }
            if (operate > 0)
            {
                // The slot id sent is the transform name that createEquipment set to the eID.
                NetManager.instance.sendProtoParams(1003u, new object[] { _currIcon.tf.name });
            }
            else
            {
                NetManager.instance.sendProtoParams(1018u, new object[] { _currIcon.tf.name });
            }
        }
        else if (UIButton.current == _insetBtn)
        {
            if (_curJewel == null)
            {
                ToolTipManager.instance.showNormalMes("请选择要镶嵌的芯片");
                return;
            }
            // Sends the slot id, the socket number from the socket icon's name and the chosen
            // item's goods id. The inlay button sits in the jewel list panel, which only a socket
            // click or a removal makes visible, so _currJewelBox is set by then.
            NetManager.instance.sendProtoParams(1006u, new object[] { _currIcon.equip.eID, _currJewelBox.tf.name, _curJewel.itemData.config.goodsId });
        }
        else if (UIButton.current == _setDownBtn)
        {
            if (_currIcon == null || _currJewelBox == null)
            {
                return;
            }
            NetManager.instance.sendProtoParams(1009u, new object[] { _currIcon.equip.eID, _currJewelBox.tf.name });
        }
        else if (UIButton.current == _tipClose)
        {
            _upStageTip.gameObject.SetActive(false);
        }
        else if (UIButton.current == _sSearchBtn)
        {
            _isShowNextSkin = true;
            showUpStarTip();
        }
        else if (UIButton.current == _uLeftBtn)
        {
            //切换下级皮肤
            if ((--skinIdx) < 0)
            {
                // Clamps at the first skin: pressing left at index 0 decrements to -1, which is
                // put back to 0, so the same skin is applied again.
                skinIdx = 0;
            }
            changeRoleSkin(roleSkins[skinIdx]);
        }
        else if (UIButton.current == _uRightBtn)
        {
            //切换上级皮肤
            if ((++skinIdx) > roleSkins.Count - 1)
            {
                // Clamps at the last entry of roleSkins in the same way.
                skinIdx = roleSkins.Count - 1;
            }
            changeRoleSkin(roleSkins[skinIdx]);
        }
        else if (UIButton.current == _uActiveBtn)
        {
            //启动皮肤激活
            NetManager.instance.sendProtoParams(135u, new object[] { currSkinId > 0 ? currSkinId : GameData.instance.myPlayer.role.roleConfig.id });
        }
    }

    /// <summary>
    /// Marks the clicked socket and picks one of three right-hand panels from its flags. canSetDown
    /// shows the detail view for that socket, isInset without canSetDown rebuilds and shows the
    /// jewel list, and neither flag shows the info panel. The socket's name minus one is its index
    /// into socks.
    /// </summary>
    private void JewelClickHandler(RoleEquipIcon icon)
    {
        _currJewelBox = icon;
        selectJewelBox(icon);
        if (icon.canSetDown)
        {
            _detailObj.UpdateInsetItem(int.Parse(icon.tf.name) - 1, icon.equip);
        }
        else if (icon.isInset)
        {
            StartCoroutine(createJewelItems());
        }

        // These three expressions make at most one panel visible; with both flags set, none is.
        _infomation.SetActive(!icon.isInset && !icon.canSetDown);
        _detail.SetActive(!icon.isInset && icon.canSetDown);
        _insetJewel.SetActive(icon.isInset && !icon.canSetDown);

    }

    /// <summary>
    /// Clicking the selected slot does nothing. Clicking another slot clears the chosen jewel,
    /// moves the selection marker and redraws the current tab for that slot.
    /// </summary>
    private void EquipClickHandler(RoleEquipIcon icon)
    {
        if (_currIcon == icon)
        {
            return;
        }
        _curJewel = null;
        selectEquip(icon);
        SelectPage(selectType);
    }
    #endregion

    #region 界面初始化
    /// <summary>
    /// Fills the strengthen page. The left icon shows the equipment and the right shows a preview
    /// copy one level higher (held at 59 at the cap). The cost is the third value of the first cost
    /// row of the current level's config, compared with gold.
    /// </summary>
    private void initStreng(RoleEquipIcon icon)
    {
        if (icon != null)
        {
            _sLeft.UpdateByData(icon.equip);
            // The preview is a new RoleEquip with empty sockets, so the selected equipment's own
            // values stay as they are.
            RoleEquip eq = new RoleEquip(icon.equip.eID, icon.equip.eLv >= 59 ? icon.equip.eLv : icon.equip.eLv + 1, icon.equip.starLv, new int[4]);
            _sRight.UpdateByData(eq, 1);

            _strengConfig = GameData.instance.configData.getEquipStrengLv(_currIcon.equip.eLv);
            if (_strengConfig.material.Length >= 1)
            {
                isDontStreng = _strengConfig.material[0][2] > GameData.instance.myPlayer.gold;
                _sNeedGold.text = string.Empty + _strengConfig.material[0][2];
            }
            else
            {
                // A level with no cost rows is treated as not strengthenable and shows a cost of
                // 0.
                isDontStreng = true;
                _sNeedGold.text = "0";
            }
            _sMyGold.text = string.Empty + GameData.instance.myPlayer.gold;
            // Every refresh resets the mode to operate 1 and shows the "one" listener, so a mode
            // chosen with oneClick lasts only until the next SelectPage.
            operate = 1;
            _soneLis.gameObject.SetActive(true);
            _sallLis.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the star page. The left icon is the equipment and the right is a preview one star
    /// higher with empty sockets, and the bar shows the current exp toward the next star. Each
    /// material icon shows its bag stock; when the item is absent, a zero-count GoodsData built
    /// from config is shown instead.
    /// </summary>
    private void initStar(RoleEquipIcon icon)
    {
        if (icon != null)
        {
            _uLeft.UpdateByData(icon.equip);
            RoleEquip eq = new RoleEquip(icon.equip.eID, icon.equip.eLv, icon.equip.starLv + 1, new int[4]);
            _uRight.UpdateByData(eq, 2);
            updateUpStarExp(icon.equip.starExp, icon.equip.starLv);
            // Material icons are filled only when there is one icon per entry in upstarMaterial.
            if (_uMaterialIcon.Count == upstarMaterial.Length)
            {
                for (int i = 0; i < _uMaterialIcon.Count; i++)
                {
                    GoodsData data = GameData.instance.myPlayer.bag.getGoodsDataByID(upstarMaterial[i]);
                    if (data == null)
                    {
                        _uMaterialIcon[i].updateByData(new GoodsData(upstarMaterial[i], 0, GameData.instance.configData.getGoodsConfigByID(upstarMaterial[i])));
                    }
                    else
                    {
                        _uMaterialIcon[i].updateByData(data);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the inlay page for an equipment. It joins the pieces of insetTips split on commas into
    /// the label ("a,b" shows as "ab") and draws the first four sockets.
    /// </summary>
    private void InitInset(RoleEquipIcon icon)
    {
        if (icon == null)
        {
            return;
        }
        _canInsetLabel.text = string.Empty;
        if (icon.goodsConfig != null)
        {
            string[] str = icon.goodsConfig.insetTips.Split(',');
            if (str != null)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    _canInsetLabel.text += str[i];
                }
            }
        }
        for (int i = 0; i < icon.equip.socks.Length; i++)
        {
            // Only four socket icons are drawn, even if socks is longer.
            if (i < 4)
            {
                _insetPoint[i].UpdateInsetItem(i, icon.equip);
            }
        }
    }

    /// <summary>
    /// Rebuilds the jewel list for the selected equipment over several frames. It clears the old
    /// entries, collects bag items of type THREE whose subType is in the item config's setJewel
    /// list (grouped in setJewel order), and adds a clickable copy of the _jewelItem template for
    /// each.
    /// </summary>
    private IEnumerator createJewelItems()
    {
        if (_currIcon != null)
        {
            GoodsConfig config = GameData.instance.configData.getGoodsConfigByID(_currIcon.equip.eID + EQUIPID);
            if (config != null)
            {
                // The selection marker may be parented under an old list entry, so it is moved to
                // the window root before the entries are destroyed; otherwise it would be
                // destroyed with them.
                _selectJewel.transform.parent = _transform;
                _selectJewel.SetActive(false);
                yield return 0;
                TransformUtil.destroyAllChild(_jewelGrid.transform);
                yield return 0;
                GoodsData[] tempData = GameData.instance.myPlayer.bag.getDatasByType(ItemType.THREE);
                List<GoodsData> datas = new List<GoodsData>();
                for (int i = 0; i < config.setJewel.Length; i++)
                {
                    for (int j = 0; j < tempData.Length; j++)
                    {
                        if (tempData[j].config.subType == config.setJewel[i])
                        {
                            datas.Add(tempData[j]);
                        }
                    }
                }
                GameObject obj = null;
                for (int i = 0; i < datas.Count; i++)
                {
                    obj = NGUITools.AddChild(_jewelGrid.gameObject, _jewelItem);
                    obj.SetActive(true);
                    GoodsIcon icon = new GoodsIcon(obj.transform);
                    icon.updateByData(datas[i]);
                    icon.onClick = ClickJewelItem;
                }
                // The grid is repositioned a frame after the entries are added, and then the view
                // is scrolled back to its start.
                yield return 0;
                _jewelGrid.repositionNow = true;
                _jewelView.ResetPosition();
            }
        }
    }

    private void ClickJewelItem(GoodsIcon icon)
    {
        selectJewel(icon);
    }
    #endregion

    #region 消息处理
    /// <summary>
    /// When the equipment info event arrives with a non-null payload, starts building the slot list
    /// and sets the tab dots. The payload itself is not read; the data comes from GameData.
    /// </summary>
    private void RoleEquipInfo(EventBase e)
    {
        object info = (e as EventSimpleParam).objParams;
        if (info != null)
        {
            StartCoroutine(createEquipment());
            initCanShowTips();
        }
    }

    /// <summary>
    /// Handles a strengthen result. In the negative operate mode, the returned level (the second
    /// payload value) is copied into the selected equipment. Then the page is redrawn, the success
    /// effect is played with 1.5, and the slot is redrawn by its name-derived index.
    /// </summary>
    private void EquipStreng(EventBase e)
    {
        if (operate < 0)
        {
            object[] msg = (e as EventSimpleParam).objParams as object[];
            if (msg != null && msg.Length > 0)
            {
                _currIcon.equip.eLv = int.Parse(msg[1].ToString());
            }
        }
        SelectPage(selectType);
        TransformUtil.playParticle(_upEffect, 1.5f);
        UpdateEquipmentData(int.Parse(_currIcon.tf.name) - 1);
    }

    /// <summary>
    /// After an inlay succeeds, switches to the detail panel for the same socket, redraws all
    /// sockets and the slot, and plays the effect carried by the socket marker.
    /// </summary>
    private void EquipInsetSucceed(EventBase e)
    {
        _infomation.SetActive(false);
        _insetJewel.SetActive(false);
        _detail.SetActive(true);
        InitInset(_currIcon);
        _detailObj.UpdateInsetItem(int.Parse(_currJewelBox.tf.name) - 1, _currIcon.equip);
        TransformUtil.playParticle(_equipEffect, 1.5f);
        UpdateEquipmentData(int.Parse(_currIcon.tf.name) - 1);
    }

    /// <summary>
    /// Confirms a star upgrade: writes the payload's star level and exp (values 1 and 2) into the
    /// selected equipment and clears recordStarLv so the next local change takes a fresh snapshot.
    /// It does not redraw the page.
    /// </summary>
    private void EquipStar(EventBase e)
    {
        ToolTipManager.instance.showNormalMes("升星成功");
        object[] msg = (e as EventSimpleParam).objParams as object[];
        if (msg != null && msg.Length > 0)
        {
            _currIcon.equip.starLv = int.Parse(msg[1].ToString());
            _currIcon.equip.starExp = int.Parse(msg[2].ToString());
            recordStarLv = 0;
        }
    }

    /// <summary>
    /// Applies a star level change, raised locally by checkStarUp with payload [0, starLv, exp].
    /// Before the first change since the last EquipStar, it records the equipment's previous star
    /// level and exp. It then redraws the page, plays the effect and redraws the slot.
    /// </summary>
    private void StarChangeHandler(EventBase e)
    {
        object[] msg = (e as EventSimpleParam).objParams as object[];
        if (msg != null && msg.Length > 0)
        {
            if (recordStarLv <= 0)
            {
                recordStarLv = _currIcon.equip.starLv;
                recordStarExp = _currIcon.equip.starExp;
            }
            _currIcon.equip.starLv = int.Parse(msg[1].ToString());
            _currIcon.equip.starExp = int.Parse(msg[2].ToString());
        }
        SelectPage(selectType);
        TransformUtil.playParticle(_upEffect, 1.5f);
        UpdateEquipmentData(int.Parse(_currIcon.tf.name) - 1);
    }


    /// <summary>
    /// Confirms a skin change by hiding the activate button, matching changeRoleSkin, which hides
    /// it for the skin already worn.
    /// </summary>
    private void skinChangedSucceed(EventBase e)
    {
        ToolTipManager.instance.showNormalMes("换装成功！");
        _uActiveBtn.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Level counter advanced by checkCanStreng while the accumulated cost stays affordable.
    /// </summary>
    private int _canUpLv;
    /// <summary>
    /// Running cost totals by key for checkCanStreng: gold is stored under the kind code 1 and
    /// items under their ids.
    /// </summary>
    private Dictionary<int, int> _tempMaterial;
    private int _tempGold;
    /// <summary>
    /// After a removal, clears that socket locally (using the name minus one as the index) and
    /// switches to the jewel list so a replacement can be picked. It redraws the sockets and the
    /// list, then dispatches equip_changed before redrawing the slot.
    /// </summary>
    private void EquipUnsetSucceed(EventBase e)
    {
        int socketIdx = int.Parse(_currJewelBox.tf.name);
        _currIcon.equip.socks[socketIdx - 1] = 0;
        _insetJewel.SetActive(true);
        _infomation.SetActive(false);
        _detail.SetActive(false);
        InitInset(_currIcon);
        _currJewelBox.ResetIcon();
        StartCoroutine(createJewelItems());
        MvcEventDispatcher.instance.dispatch(new EventBase("equip_changed"));
        UpdateEquipmentData(int.Parse(_currIcon.tf.name) - 1);
    }

#region 选项方法

    public override void close()
    {
        base.close();
    }

    /// <summary>
    /// One shared marker object is reparented under the chosen icon at its origin, so only one slot
    /// shows as selected; a null icon leaves the selection as it is.
    /// </summary>
    private void selectEquip(RoleEquipIcon icon)
    {
        if (icon == null)
        {
            return;
        }
        _currIcon = icon;
        _selectEquip.transform.parent = icon.tf;
        _selectEquip.transform.localPosition = Vector3.zero;
        _selectEquip.SetActive(true);      
    }

    /// <summary>
    /// Uses the same marker approach for the jewel list; createJewelItems moves the marker out
    /// before destroying entries.
    /// </summary>
    private void selectJewel(GoodsIcon icon)
    {
        _curJewel = icon;
        _selectJewel.transform.parent = icon.transform;
        _selectJewel.transform.localPosition = Vector3.zero;
        _selectJewel.SetActive(true);
    }

    /// <summary>
    /// The socket marker is parented to the socket's icon child; it also carries _equipEffect,
    /// which therefore plays at the marked socket.
    /// </summary>
    private void selectJewelBox(RoleEquipIcon icon)
    {
        _jewelBoxSelect.transform.parent = icon.icon.transform;
        _jewelBoxSelect.transform.localPosition = Vector3.zero;
        _jewelBoxSelect.SetActive(true);
    }

    /// <summary>
    /// Switches to the operate -1 mode and swaps which of the two listeners is visible; allClick
    /// does the reverse with operate 1.
    /// </summary>
    private void oneClick(GameObject obj)
    {
        operate = -1;
        obj.SetActive(false);
        _sallLis.gameObject.SetActive(true);
    }

    private void allClick(GameObject obj)
    {
        operate = 1;
        obj.SetActive(false);
        _soneLis.gameObject.SetActive(true);
    }

    /// <summary>
    /// Counts how many further levels are affordable starting at lv. It adds that level's cost rows
    /// to _tempMaterial and, when gold or bag stock covers every running total, increments _canUpLv
    /// and recurses on the next level. Totals are cumulative, so _tempMaterial and _canUpLv must be
    /// set before the first call, and an empty total returns false. Example: 300 gold covers levels
    /// costing 100 and 150 (totals 100, 250); a third level costing 100 brings the total to 350 and
    /// stops.
    /// </summary>
    private bool checkCanStreng(int lv)
    {
        equipmentStrengthenConfig strengConfig = GameData.instance.configData.getEquipStrengLv(lv);
        for (int i = 0; i < strengConfig.material.Length; i++)
        {
            if (strengConfig.material[i][0] == 5)
            {
                if (_tempMaterial.ContainsKey(strengConfig.material[i][1]))
                {
                    _tempMaterial[strengConfig.material[i][1]] += strengConfig.material[i][2];
                }
                else
                {
                    _tempMaterial.Add(strengConfig.material[i][1], strengConfig.material[i][2]);
                }
            }
            else if (strengConfig.material[i][0] == 1)
            {
                // Gold rows are keyed by their kind code 1 rather than by an item id.
                if (_tempMaterial.ContainsKey(strengConfig.material[i][0]))
                {
                    _tempMaterial[strengConfig.material[i][0]] += strengConfig.material[i][2];
                }
                else
                {
                    _tempMaterial.Add(strengConfig.material[i][0], strengConfig.material[i][2]);
                }
            }
        }

        bool flag = false;
        foreach (int key in _tempMaterial.Keys)
        {
            if (key == 1)
            {
                flag = (GameData.instance.myPlayer.gold - _tempMaterial[key] >= 0);
            }
            else
            {
                flag = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(key) >= _tempMaterial[key];
            }
            if (!flag)
            {
                break;
            }
        }
        if (flag)
        {
            _canUpLv++;
            checkCanStreng(_canUpLv);
        }
        return flag;
    }
    #endregion

#region 军衔界面
    /// <summary>
    /// Opens the skin preview. It loads the role's skin list once, starts loading the hero model
    /// (placed by loadedModle when it arrives), shows the popup and selects the skin currently
    /// worn.
    /// </summary>
    private void showUpStarTip()
    {
        if (roleSkins == null)
        {
            roleSkins = GameData.instance.configData.getAllPlayerHeadById(GameData.instance.myPlayer.role.roleConfig.id);
        }
        ResManager.LoadFinish cb = loadedModle;
        ResManager.instance.load("model_hero_" + GameData.instance.myPlayer.role.roleConfig.model, cb, GameData.instance.myPlayer.role.roleConfig.id);
        _upStageTip.gameObject.SetActive(true);
        changeRoleSkin(getSkinsIdx());
    }

    /// <summary>
    /// Finds the worn skin by building the id followed by head as a string and comparing it with
    /// face. Example: id 101 and head 20 give "10120". On a match, skinIdx moves there; otherwise
    /// it returns null and skinIdx stays unchanged.
    /// </summary>
    private PlayerHeadConfig getSkinsIdx()
    {
        for (int i = 0; i < roleSkins.Count; i++)
        {
            if (string.Concat(roleSkins[i].id, string.Empty, roleSkins[i].head) == GameData.instance.myPlayer.face.ToString())
            {
                skinIdx = i;
                return roleSkins[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Shows one skin. A config with head above 9 is a level skin that needs every equipment at an
    /// eLv of at least head, and it uses id followed by head as its skin id; otherwise the base
    /// role id is used. The activate button shows only when the skin is allowed and not worn, and
    /// the requirement text shows only when the button is hidden and the skin is not worn.
    /// </summary>
    private void changeRoleSkin(PlayerHeadConfig config)
    {
        bool state = true;
        string skinID = null;
        if (config != null && config.head > 9)
        {
            RoleEquip[] equips = GameData.instance.myPlayer.role.equips;
            for (int i = 0; i < equips.Length; i++)
            {
                // Example: head 20 with one equipment at level 18 clears state, which hides the
                // activate button and shows the level-20 requirement.
                if (equips[i].eLv < config.head)
                {
                    state = false;
                    break;
                }
            }
            skinID = string.Concat(config.id, string.Empty, config.head);
            _uSkinNameLbl.text = config.desc;
        }
        else
        {
            skinID = string.Concat(GameData.instance.myPlayer.role.roleConfig.id, string.Empty);
            if (config != null)
            {
                _uSkinNameLbl.text = config.desc;
            }
            else
            {
                _uSkinNameLbl.text = "新星";
            }
        }

        // Convert.ToInt32 parses the concatenated id string; currSkinId is what the activate
        // button sends.
        currSkinId = Convert.ToInt32(skinID);
        _uActiveBtn.gameObject.SetActive(state && (currSkinId != GameData.instance.myPlayer.face));
        _uSkinDescLbl.text = "所有装备强化至" + (config == null ? "0" : (config.head + string.Empty)) + "级激活";
        _uSkinDescLbl.gameObject.SetActive(!_uActiveBtn.gameObject.activeSelf && !(currSkinId == GameData.instance.myPlayer.face));
        MoveAction.setRoleSkin(GameData.instance.configData.getSkinName(skinID), _model.transform);
    }

    /// <summary>
    /// Load callback for the hero model. It replaces whatever is under the mount, sets scale 360,
    /// turns the model 180 degrees about y, adds the wing effect and moves it to the UI3D layer. It
    /// then starts loading the main and assist weapons and sets the animator's guntype from the
    /// main weapon's type.
    /// </summary>
    private void loadedModle(object res, object configID)
    {
        TransformUtil.destroyAllChild(_tipPos.transform);
        GameObject obj = NGUITools.AddChild(_tipPos.gameObject, res as GameObject);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(360f, 360f, 360f);
        obj.transform.eulerAngles = new Vector3(0f, 180f, 0f);
        _model = obj;
        if (_model != null)
        {
            WingData wing = GameData.instance.myPlayer.role.curWingData;
            if (wing != null)
            {
                MoveAction.setBackEffect(GameData.instance.myPlayer.role.currWingId, wing.starLv, _model.transform);
            }
        }
        // The model's layer is set before the weapons load; loadedWeaponRes and loadedAssWeaponRes
        // set the layer of their own objects when they attach.
        NGUITools.SetLayer(obj, LayerMask.NameToLayer("UI3D"));
        PlayerRoleData data = GameData.instance.myPlayer.role;
        // Weapon slot 0 is used as the main weapon both for the model and for the animator
        // parameter.
        if (data.weapons[0] != null)
        {
            WeaponConfig config = data.weapons[0].config;
            WeaponModel wm = GameData.instance.configData.getWeaponModelConfig(config.model);
            ResManager.instance.load("Weapon" + wm.modleID, loadedWeaponRes);
        }
        // An assist weapon is loaded only when its server id is above 0.
        if (GameData.instance.myPlayer.role.curFunnelServerId > 0)
        {
            FunnelData fd = GameData.instance.myPlayer.role.curFunnel;
            ResManager.instance.load("Weapon" + fd.config.model, loadedAssWeaponRes);
        }
        Animator md = _model.GetComponent<Animator>();
        if (md != null && data.weapons[0] != null)
            md.SetInteger("guntype", data.weapons[0].config.type);
    }

    /// <summary>
    /// Attaches the main weapon to the model's right hand bone, trying the "Bip01" bone names first
    /// and then the "Bip001" ones. Weapon types above 10 also get a second copy in the left hand
    /// with a different rotation. It returns if no model has been placed.
    /// </summary>
    private void loadedWeaponRes(object res, object p1)
    {
        if (_model == null) return;
        Transform point1 = TransformUtil.GetTransform(_model.transform, "Bip01 R Hand");
        Transform point2 = TransformUtil.GetTransform(_model.transform, "Bip01 L Hand");
        if (point1 == null)
        {
            point1 = TransformUtil.GetTransform(_model.transform, "Bip001 R Hand");
        }
        if (point2 == null)
        {
            point2 = TransformUtil.GetTransform(_model.transform, "Bip001 L Hand");
        }
        GameObject weaponRes = res as GameObject;
        GameObject wp1 = GameObject.Instantiate(weaponRes, point1.position, point1.rotation) as GameObject;
        NGUITools.SetLayer(wp1, LayerMask.NameToLayer("UI3D"));
        wp1.transform.parent = point1.transform;
        wp1.transform.localScale = new Vector3(1f, 1f, 1f);
        wp1.transform.localPosition = Vector3.zero;
        wp1.transform.localEulerAngles = new Vector3(-9f, -90f, -90f);
        WeaponData curWD = GameData.instance.myPlayer.role.weapons[0];
        if (curWD != null)
        {
            WeaponConfig weaponConfig = curWD.config;
            if (weaponConfig.type > 10)
            {
                GameObject wp2 = GameObject.Instantiate(weaponRes, point2.position, point2.rotation) as GameObject;
                NGUITools.SetLayer(wp2, LayerMask.NameToLayer("UI3D"));
                wp2.transform.parent = point2.transform;
                wp2.transform.localScale = new Vector3(1f, 1f, 1f);
                wp2.transform.localPosition = Vector3.zero;
                wp2.transform.localEulerAngles = new Vector3(0f, -90f, 90f);
            }
        }
    }

    /// <summary>
    /// Spawns the assist weapon as a child of the model, shifts it by (-0.6, 1.2, 0.5) in the
    /// weapon's own space, starts its tween and moves it to the UI3D layer.
    /// </summary>
    private void loadedAssWeaponRes(object res, object p1)
    {
        if (_model == null) return;
        GameObject assWeaponRes = res as GameObject;
        GameObject weapon = GameObject.Instantiate(assWeaponRes, _model.transform.position, _model.transform.rotation) as GameObject;
        weapon.transform.parent = _model.transform;
        weapon.transform.Translate(-0.6f, 1.2f, 0.5f);
        WeaponAction.addAssitTween(weapon.gameObject);
        NGUITools.SetLayer(weapon, LayerMask.NameToLayer("UI3D"));
    }
    #endregion
}
