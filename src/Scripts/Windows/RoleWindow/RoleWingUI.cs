/*
 * Drives a two-tab wing window: the first tab lists every wing with the hero model and lets the
 * player activate or star up the selected wing, and the second tab shows imprint slots per stage
 * and lets the player imprint or re-imprint one slot. initComponent binds the child objects once,
 * hooks the toggles and buttons, and registers server result events. updateByModle picks a tab,
 * and a checked toggle leads to selectPage, which rebuilds either the wing grid or the current
 * imprint stage. Button handlers check costs locally and send network requests, and the matching
 * result events update player data, labels, progress tweens and particle effects. Page one's state
 * centres on _curricon, while page two's centres on _currImprintIcon, _currStageData and _isShow,
 * so an imprint result assumes a slot was selected before its request was sent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RoleWingUI : WindowBase
{
    /// <summary>
    /// Attribute names indexed from zero, while imprint attribute types count from one, so attrType
    /// 3 reads entry 2.
    /// </summary>
    string[] _attrStr = new string[] { "生命值", "攻击值", "防御值", "暴击值", "暴伤值", "增伤值", "减伤值" };

    private UIToggle[] _tabs;
    private UIToggle[] _stageTabs;

    /// <summary>
    /// _selected is reparented under the chosen wing icon and _selected2 under the chosen imprint
    /// slot, so each frame follows its current selection.
    /// </summary>
    private GameObject _wingItem, _selected, _selected2;
    private UIScrollView _view;
    private UIGrid _grid;

    //model
    private GameObject _modelPos;
    private UILabel _wingName;

    //wingside
    private GameObject _Page1, _wingPage;
    private UIButton _activeBtn, _changedBtn; //上阵按钮,替换
    private UILabel _progressValue; //进度条 value
    private UISprite _progressBar; //进度条
    /// <summary>
    /// _needCount and _haveMaterial are cached by initActivePage and compared by btnClickHandler
    /// before an activation request is sent.
    /// </summary>
    private int _needCount; //需要的材料
    private float _haveMaterial; //拥有的材料
    //up star
    private GameObject _upStarPage;
    private UIButton _upBtn, _upTenBtn;
    private UISprite[] _stars;
    private UILabel _starProValue; //进度条 value
    private TweenProgressBar _starProBar;//进度条自动效果
    private UILabel _needMaterial; //显示文本
    private GameObject _showTips; //翅膀红点
    //page2 
    private GameObject _Page2;
    private UILabel _fightPower; //战斗力
    private UILabel _attrValue, _costLbl; //当前属性文本,
    private UIButton _makeBtn, _remakeBtn;//刻印,重新刻印
    /// <summary>
    /// Built once in initComponent from the "make" children; the list index doubles as the slot
    /// position that selectStage uses for config lookups, and the same icons are refilled for every
    /// stage.
    /// </summary>
    private List<WingIcon> _stageMake; //十大刻印品质框
    /// <summary>
    /// Imprint records of the stage being shown; imprintMakeOk appends to it, and its Count is the
    /// order check for the make button.
    /// </summary>
    private List<WingImprintData> _currStageData; //当前阶段的刻印数据
    private UILabel[] _attrLabels;//右边属性文本
    private UISprite[] _limitObj; //遮罩
    //刻印结果通知
    private GameObject _succeedTip, _succeedOk; //成功界面
    private UILabel _sAttrValue; //成功界面属性值,信息
    private UIButton _succeedOkBtn;
    private GameObject _succeedResult; //结果界面
    private UILabel _sOldValue, _sNewValue, _sMaxValue; //刻印属性
    private UIButton _sImprintBtn, _sCancelBtn;
    private GameObject _showExp; //浮动的提示
    private GameObject _showPos; //浮动的提示控件
    private GameObject _upEffect, _imprintEffect;//特效
    
    private GameObject _model; //当前显示的翅膀
    private WingIcon _curricon; //当前点击的图标
    private List<WingIcon> _allWingIcons; //现有的翅膀

    /// <summary>
    /// Index of the top tab: 0 is the wing page and 1 the imprint page.
    /// </summary>
    private int _curIndex;
    /// <summary>
    /// Zero-based imprint stage being shown; InitPageTwo sets it to -1 so that selectStage does not
    /// return early.
    /// </summary>
    private int _curImprintIndex;
    private WingIcon _currImprintIcon; //当前操作的刻印
    /// <summary>
    /// Carries the flag from imprintEffectPlay to ShowMessageBox, because the particle callback
    /// takes no arguments.
    /// </summary>
    private bool _tempState;
    /// <summary>
    /// True after a first imprint request and false after a re-imprint; the result handlers use it
    /// to pick the success panel or the compare panel.
    /// </summary>
    private bool _isShow;


    public bool isShowTips
    {
        set { _showTips.SetActive(value); }
    }

    //选中的icon
    public WingIcon currIcon
    {
        // A non-null icon gets the selection frame parented to its transform at zero local offset;
        // a null value clears _curricon but leaves the frame where it was.
        set { 
            if (value != null) {
                _selected.transform.parent = value._tform;
                _selected.transform.localPosition = Vector3.zero;
                _selected.SetActive(true);
            }
            _curricon = value; }
    }

    /// <summary>
    /// Looks up each child by path and wires the callbacks; every later method relies on these
    /// fields, so it must run before updateByModle.
    /// </summary>
    public override void initComponent()
    {
        base.initComponent();
        _upEffect = _transform.Find("effect1").gameObject;
        _upEffect.SetActive(false);
        _imprintEffect = _transform.Find("effect2").gameObject;
        _imprintEffect.SetActive(false);
        _showTips = _transform.Find("showTips").gameObject;
        _showTips.SetActive(false);

        //top
        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("top").transform, "tab");
        for (int i = 0; i < _tabs.Length; i++)
        {
            EventDelegate.Add(_tabs[i].onChange, new EventDelegate(changeWingPage));
        }
        // With the first tab starting unchecked, updateByModle's later "value = true" counts as a
        // change and raises onChange, which routes to selectPage.
        _tabs[0].value = false;

        //初始化界面1
        _Page1 = _transform.Find("Page").gameObject;
        _view = _transform.Find("Page/view").GetComponent<UIScrollView>();
        _grid = _transform.Find("Page/view/grid").GetComponent<UIGrid>();
        _wingItem = _transform.Find("Page/wingItem").gameObject;
        _wingItem.SetActive(false);

        _selected = _transform.Find("selected").gameObject;
        _selected.SetActive(false);
        _selected2 = _transform.Find("selected2").gameObject;
        _selected2.SetActive(false);

        _wingPage = _transform.Find("Page/getWingPage").gameObject;
        _changedBtn = _wingPage.transform.Find("changedBtn").GetComponent<UIButton>();
        _progressValue = _wingPage.transform.Find("progressValue").GetComponent<UILabel>();
        _progressBar = _wingPage.transform.Find("progressBar").GetComponent<UISprite>();
        _activeBtn = _wingPage.transform.Find("activeWingBtn").GetComponent<UIButton>();
        _needMaterial = _transform.Find("Page/needMaterial").GetComponent<UILabel>();

        _modelPos = _transform.Find("Page/wingObj/modelPos").gameObject;
        _allWingIcons = new List<WingIcon>();

        _upStarPage = _transform.Find("Page/upStarPage").gameObject;
        _upBtn = _upStarPage.transform.Find("upBtn").GetComponent<UIButton>();
        _upTenBtn = _upStarPage.transform.Find("upTenBtn").GetComponent<UIButton>();
        _stars = TransformUtil.getChildComponentByPreName<UISprite>(_upStarPage.transform.Find("stars"), "star");
        _starProValue = _upStarPage.transform.Find("progressValue").GetComponent<UILabel>();
        _starProBar = _upStarPage.transform.Find("progressBar").GetComponent<TweenProgressBar>();

        //2 页面2刻印部分
        _Page2 = _transform.Find("Page2").gameObject;
        _Page2.SetActive(false);
        _fightPower = _Page2.transform.Find("fightPower").GetComponent<UILabel>();

        _attrValue = _Page2.transform.Find("make/attrValue").GetComponent<UILabel>();
        _costLbl = _Page2.transform.Find("make/cost").GetComponent<UILabel>();
        _makeBtn = _Page2.transform.Find("make/makeBtn").GetComponent<UIButton>();
        _remakeBtn = _Page2.transform.Find("make/remakeBtn").GetComponent<UIButton>();

        _succeedTip = _transform.Find("succeedTip").gameObject;
        _succeedOk = _succeedTip.transform.Find("okTip").gameObject;
        _sAttrValue = _succeedTip.transform.Find("okTip/attrValue").GetComponent<UILabel>();
        _succeedOkBtn = _succeedTip.transform.Find("okTip/okBtn").GetComponent<UIButton>();
        _succeedResult = _succeedTip.transform.Find("resultTip").gameObject;
        _sOldValue = _succeedTip.transform.Find("resultTip/oldValue").GetComponent<UILabel>();
        _sNewValue = _succeedTip.transform.Find("resultTip/newValue").GetComponent<UILabel>();
        _sMaxValue = _succeedTip.transform.Find("resultTip/maxValue").GetComponent<UILabel>();
        _sImprintBtn = _succeedTip.transform.Find("resultTip/okBtn").GetComponent<UIButton>();
        _sCancelBtn = _succeedTip.transform.Find("resultTip/cancelBtn").GetComponent<UIButton>();

        _showExp = _transform.Find("showExp").gameObject;
        _showExp.SetActive(false);
        _showPos = _transform.Find("showPos").gameObject;

        _stageTabs = TransformUtil.getChildComponentByPreName<UIToggle>(_Page2.transform.Find("tabs").transform, "tab");
        for (int i = 0; i < _stageTabs.Length; i++)
        {
            // Each stage toggle is cleared after its delegate is added; the handler ignores
            // unchecked events, so this raises no stage rebuild.
            EventDelegate.Add(_stageTabs[i].onChange, new EventDelegate(chageWingStagePage));
            _stageTabs[i].value = false;
        }
        _limitObj = TransformUtil.getChildComponentByPreName<UISprite>(_Page2.transform.Find("limitObj").transform, "tab");
        _attrLabels = TransformUtil.getChildComponentByPreName<UILabel>(_Page2.transform.Find("attrInfo").transform, "attr", 1);
        UIEventListener[] items = TransformUtil.getChildComponentByPreName<UIEventListener>(_Page2.transform.Find("makeItems").transform, "make", 1);
        _stageMake = new List<WingIcon>();
        // Each slot is wrapped in a WingIcon whose click routes to imprintClickHandler, which
        // makes it the current imprint target.
        for (int i = 0; i < items.Length; i++)
        {
            _stageMake.Add(new WingIcon(items[i].transform));
            _stageMake[i].onClick = imprintClickHandler;
        }
        _currStageData = new List<WingImprintData>();

        // Six buttons share btnClickHandler, which tells them apart through UIButton.current; the
        // three popup buttons share TipBtnClickHandler.
        EventDelegate.Add(_activeBtn.onClick, btnClickHandler);
        EventDelegate.Add(_changedBtn.onClick, btnClickHandler);
        EventDelegate.Add(_upBtn.onClick, btnClickHandler); //升星
        EventDelegate.Add(_upTenBtn.onClick, btnClickHandler); //升10级
        EventDelegate.Add(_makeBtn.onClick, btnClickHandler); //刻印按钮
        EventDelegate.Add(_remakeBtn.onClick, btnClickHandler); //重新刻印按钮
        EventDelegate.Add(_succeedOkBtn.onClick, TipBtnClickHandler); //确认
        EventDelegate.Add(_sImprintBtn.onClick, TipBtnClickHandler);
        EventDelegate.Add(_sCancelBtn.onClick, TipBtnClickHandler);

        // Server results come back as named update events, and each one is mapped to the handler
        // that applies it to the data and the view.
        addUpdateEvent("wing_star_up_ok", starUpEvent);
        addUpdateEvent("wing_active_ok", activeEvent);
        addUpdateEvent("wing_equip_ok", equipEvent);
        addUpdateEvent("wing_imprit_ok", imprintMakeOk);
        addUpdateEvent("wing_imprit_result", imprintResult);
        addUpdateEvent("gain_item_finish", showRoleModel);
    }


    /// <summary>
    /// An int argument picks the tab and anything else falls back to 0; for example, passing 1
    /// opens the imprint tab, subject to selectPage's level check.
    /// </summary>
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);

        _curIndex = 0;
        if (initData is int)
        {
            _curIndex = Convert.ToInt32(initData);
        }
        _upEffect.SetActive(false);
        _imprintEffect.SetActive(false);
        // Stage tab visibility is refreshed before the tab is selected, so the toggle that
        // InitPageTwo checks is active.
        UpdateStageDisplay();
        // An already checked toggle raises no onChange, so the page is built directly; otherwise
        // checking it raises changeWingPage.
        if (_tabs[_curIndex].value)
        {
            selectPage(_curIndex);
        }
        else
        {
            _tabs[_curIndex].value = true;
        }

        // -1 refreshes all seven imprint attribute labels and the fight power total.
        updateFightPower(-1);
    }

    /// <summary>
    /// 翅膀升星成功,粒子特效播放
    /// </summary>
    /// <param name="parent"></param>
    private void upStarEffectPlay(Transform parent)
    {
        // The effect is placed at the world position of the newly lit star.
        _upEffect.transform.position = parent.position;
        TransformUtil.playParticle(_upEffect, 2, null);
    }

    //刻印成功后的特效
    private void imprintEffectPlay(Transform parent,bool state)
    {
        // The flag is stored in a field because the playParticle callback gets no parameters;
        // ShowMessageBox reads it when the particle ends.
        _tempState = state;
        _imprintEffect.transform.position = parent.position;
        TransformUtil.playParticle(_imprintEffect, 1, new SimpleDelegate.VoidDelegate(ShowMessageBox));
    }

    private void ShowMessageBox()
    {
        // The result popup opens only when the stored flag is true, and the flag is then cleared.
        _succeedTip.SetActive(_tempState);
        _tempState = false;
    }

    /// <summary>
    /// A negative index rewrites every label, and otherwise only the label at index is rewritten;
    /// label i always shows type i+1, so index 2 shows type 3. The total is recomputed in both
    /// cases.
    /// </summary>
    private void updateFightPower(int index)
    {
        if (index < 0)
        {
            for (int i = 0; i < _attrLabels.Length; i++)
            {
                _attrLabels[i].text = "+" + GameData.instance.myPlayer.role.getImprintFightByType(i+1);
            }
        }
        else
        {
            _attrLabels[index].text = "+" + GameData.instance.myPlayer.role.getImprintFightByType(index+1);
        }
        calcFight();
    }

    private void calcFight()
    {
        // The seven typed imprint values are passed in the order 2, 1, 3, 4, 5, 6, 7, so type 2 is
        // the first argument.
        _fightPower.text = string.Empty + PlayerRoleData.calFightPow(GameData.instance.myPlayer.role.getImprintFightByType(2),
            GameData.instance.myPlayer.role.getImprintFightByType(1),
            GameData.instance.myPlayer.role.getImprintFightByType(3),
            GameData.instance.myPlayer.role.getImprintFightByType(4),
            GameData.instance.myPlayer.role.getImprintFightByType(5),
            GameData.instance.myPlayer.role.getImprintFightByType(6),
            GameData.instance.myPlayer.role.getImprintFightByType(7));
    }
   

    private void changeWingPage()
    {
        // UIToggle raises onChange for both the newly checked and the newly unchecked toggle; the
        // unchecked one is ignored so that each switch is handled once.
        if (UIToggle.current != null && UIToggle.current.value ==false)
        {
            return;
        }
        int index = CollectionUtil.getIndexOfInArray(_tabs, UIToggle.current);
        selectPage(index);
    }

    private void chageWingStagePage()
    {
        // Same filter as changeWingPage, applied to the stage toggles.
        if (UIToggle.current != null && UIToggle.current.value == false)
        {
            return;
        }
        int index = CollectionUtil.getIndexOfInArray(_stageTabs, UIToggle.current);
        selectStage(index);
    }

    //选择界面刻印
    private void selectPage(int index)
    {
        // The imprint tab needs player level 39; below that, the first tab is checked instead,
        // which rebuilds page one through changeWingPage, and a message is shown.
        if (index == 1 && GameData.instance.myPlayer.playerLevel < 39)
        {
            _tabs[0].value = true;
            ToolTipManager.instance.showNormalMes("主角达39级时开放刻印功能");
            return;
        }
        _curIndex = index;
        // Only the page for the chosen index stays visible; an index other than 0 or 1 hides both
        // pages.
        _Page1.SetActive(index == 0);
        _Page2.SetActive(index == 1);
        switch (index)
        {
            case 0:
                InitWingData();
                break;
            case 1:
                InitPageTwo();
                break;
            default:
                break;
        }


    }

    //各个阶段翅膀的刻印
    private void selectStage(int index)
    {
        // Re-selecting the shown stage does nothing; InitPageTwo resets the index to -1 to force a
        // rebuild.
        if (_curImprintIndex == index)
        {
            return;
        }
        _curImprintIndex = index; //当前刻印阶段
        _currImprintIcon = null; //当前刻印图标
        WingImprintConfig item = null;
        // First pass: each slot's data is cleared and its config is loaded for the one-based stage
        // and slot position; a missing config is logged and still passed on.
        for (int i = 0; i < _stageMake.Count; i++)
        {
            _stageMake[i].imprintData = null;
            item = GameData.instance.configData.getWingImprintConfigByStageAndPos(index + 1, i);
            if (item == null)
            {
                SimpleDebug.Log("imprintConfig is null , stage = " + (index + 1) + ", pos =" + i, SimpleDebug.LogType.Default);
            }
            _stageMake[i].updateStageByConfig(item);
        }
        //获取当前阶段的
        _currStageData = GameData.instance.myPlayer.role.getImprintDataByStage(index+1);
        bool isExists = false;
        //绑定图标
        for (int i = 0; i < _stageMake.Count; i++)
        {
            for (int j = 0; j < _currStageData.Count; j++)
            {
                if (_currStageData[j].iConfig.position == i)
                {
                    isExists = true;
                    _stageMake[i].updateStageByData(_currStageData[j].clone());
                    if (i == 0)
                    {
                        selected2Update(_stageMake[i]);
                    }
                    break;
                }
            }
            if (!isExists)
            {
                _stageMake[i].updateStageByConfig(_stageMake[i].imprintConfig);
            }
            isExists = false;
        }
    }


    public override void close()
    {
        base.close();
        // The frame goes back under the window root so it is not left under a grid item that
        // InitWingData destroys later.
        _selected.transform.parent = _transform;
        _selected.SetActive(false);
    }

    //--------------页面一部分
    private bool checkTipsShow()
    {
        bool isCan = false;
        for (int i = 0; i < _allWingIcons.Count; i++)
        {
            //当前已装备翅膀可以升星,其他不可以.
            if (_allWingIcons[i].wData!=null && GameData.instance.myPlayer.role.currWingId == _allWingIcons[i].wData.serverId)
            {
                isCan = _allWingIcons[i].checkTipsShow();
            }
        }
        return isCan;
    }


    private void InitWingData()
    {
        // The hero model loads asynchronously; loadedModle replaces whatever sits at _modelPos
        // when it arrives.
        ResManager.instance.load("model_hero_" + GameData.instance.myPlayer.role.roleConfig.model, loadedModle, GameData.instance.myPlayer.role.roleConfig.id);

        WingConfig[] list = GameData.instance.configData.getAllWingConfig();
        GameObject star = null;
        WingData data = null;
        // The frame is detached before destroyAllChild, otherwise it would be destroyed along with
        // the old grid items.
        _selected.transform.parent = _transform;
        _selected.SetActive(false);

        TransformUtil.destroyAllChild(_grid.transform);
        _allWingIcons.Clear();
        // One icon per wing config, in config order; owned wings are drawn from their data and the
        // rest from config.
        for (int i = 0; i < list.Length; i++)
        {
            data = GameData.instance.myPlayer.role.getWingDataById(list[i].id);
            star = NGUITools.AddChild(_grid.gameObject, _wingItem);
            star.SetActive(true);
            star.name = list[i].id + string.Empty;
            WingIcon icon = new WingIcon(star.transform);
            if (data != null)
            {
            	// The equipped wing becomes the selection; when nothing is equipped (id of 0 or
            	// less), the first icon is selected whether owned or not.
            	if(GameData.instance.myPlayer.role.currWingId == data.serverId){
            		currIcon = icon;         		
            	}
            	if(GameData.instance.myPlayer.role.currWingId <= 0  && i <=0){
            		currIcon = icon;         		
            	}
            	icon.updateByData(data);
            }
            else
            {
                if (i == 0 && GameData.instance.myPlayer.role.currWingId <= 0)
                {
                    currIcon = icon;
                }
            	icon.updateByConfig(list[i]);
            }
            icon.onClick = WingClickHandler;
            _allWingIcons.Add(icon);
        }
        // repositionNow lays out the grid on its next update, and ResetPosition scrolls the view
        // back to its start.
        _grid.repositionNow = true;
        _view.ResetPosition();
        // Fills the right side for the selected icon; StartWindow returns when none was chosen.
        StartWindow(_curricon);
       
        isShowTips = checkTipsShow();
    }

    //界面2 刻印
    private void InitPageTwo()
    {
        // ImprintStage is one-based, so stage 1 checks tab 0. If checking the toggle already ran
        // selectStage, the direct call returns at its same-stage check; if the toggle was already
        // checked, the direct call does the rebuild.
        _curImprintIndex = -1;
        int stageindex = GameData.instance.myPlayer.role.ImprintStage-1;
         _stageTabs[stageindex].value = true;
         selectStage(stageindex);
    }

    //点击了翅膀
    private void WingClickHandler(WingIcon icon)
    {
        currIcon = icon;
        // The frame is moved first, then the right side is refreshed for the clicked wing.
        StartWindow(icon);
    }

    /// <summary>
    /// 更新选中右边数据
    /// </summary>
    /// <param name="icon"></param>
    private void StartWindow(WingIcon icon)
    {
        if (icon == null)
        {
            return;
        }
        // An icon without wing data is unowned and gets the activation panel; an owned icon gets
        // the star-up panel.
        _wingPage.SetActive(icon.wData == null);
        changeWing();
        if (_wingPage.activeSelf)
        {
            initActivePage(icon.wconfig);
        }
        else
        {
            initStarUpPage(icon);
        }
    }

    //初始化激活界面
    private void initActivePage(WingConfig wconfig)
    {
        if (wconfig == null)
        {
            return;
        }
        // The first material row holds the item id at [1] and the required count at [2]. With 30
        // owned and 50 needed, the label reads "30/50" and the fill is 0.6; havecount is a float,
        // so the division keeps the fraction.
        float havecount = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(wconfig.material[0][1]);
        GoodsConfig goconfig = GameData.instance.configData.getGoodsConfigByID(wconfig.material[0][1]);
        _progressValue.text = havecount + "/" + wconfig.material[0][2];
        _progressBar.fillAmount = (float)havecount / wconfig.material[0][2];
        _needMaterial.text = goconfig.name + " X " + wconfig.material[0][2];
        _needCount = wconfig.material[0][2];
        _haveMaterial = havecount;
        // The star-up panel is hidden because this is the activation view.
        _upStarPage.SetActive(false);
    }

    //进度条初始化,刻印,升星阶段
    private void starProgressBarReset(float from, float to)
    {
        // Restarts the tween from its beginning so every update animates from "from" to "to".
        _starProBar.from = from;
        _starProBar.to = to;
        _starProBar.ResetToBeginning();
        _starProBar.Play();
    }

    //初始化升星界面
    private void initStarUpPage(WingIcon icon)
    {
        _upStarPage.SetActive(true);
        updateStarDisplay(icon.wData);
    }

    /// <summary>
    /// 翅膀阶段显示
    /// </summary>
    private void UpdateStageDisplay()
    {
        // Stage tabs up to ImprintStage are shown, and masks cover the rest; with ImprintStage 2,
        // tabs 0 and 1 show and masks from index 2 on show. _limitObj needs at least as many
        // entries as _stageTabs.
        for (int i = 0; i < _stageTabs.Length; i++)
        {
            _stageTabs[i].gameObject.SetActive(GameData.instance.myPlayer.role.ImprintStage >= (i + 1));
            _limitObj[i].gameObject.SetActive(GameData.instance.myPlayer.role.ImprintStage < (i + 1));
        }
    }

    //升星后更新界面显示
    private void updateStarDisplay(WingData newData, WingData oldData = null)
    {
        //星星亮灭
        for (int i = 0; i < _stars.Length; i++)
        {
            // Lit star count equals starLv; at level 3, stars 0 to 2 use the lit sprite.
            if (i + 1 <= newData.starLv)
            {
                _stars[i].spriteName = "icon_star01";
            }
            else
            {
                _stars[i].spriteName = "icon_star02";
            }
        }
        //进度条
        WingUpStarConfig wsconfig = GameData.instance.configData.getWingUpStarByLv(newData.starLv + 1);
        // Past level 1 with no next-level config, the bar shows full with "MAX" and the material
        // label keeps its previous text.
        if (wsconfig == null && newData.starLv > 1)
        {
            _starProValue.text = "MAX";
            starProgressBarReset(0, 1);
            return;
        }
        if (oldData != null)
        {
            // On a level-up, the effect plays on the newly lit star and the bar fills from 0.
            // Within the same level it moves from the old ratio to the new one; with old exp 20,
            // new exp 40 and a cost of 100, it goes from 0.2 to 0.4.
            if (newData.starLv > oldData.starLv)
            {
                if (newData.starLv > 0 && newData.starLv <= _stars.Length)
                {
                    upStarEffectPlay(_stars[newData.starLv - 1].transform);
                }
                starProgressBarReset(0, (float)newData.exp / wsconfig.exp);
            }
            else
            {
                starProgressBarReset((float)oldData.exp / wsconfig.exp, (float)newData.exp / wsconfig.exp);
            }
        }
        else
        {
            starProgressBarReset(0, (float)newData.exp / wsconfig.exp);
        }
        _starProValue.text = newData.exp + "/" + wsconfig.exp;

        GoodsConfig goods = GameData.instance.configData.getGoodsConfigByID(wsconfig.material[0][1]);
        // The material line always asks for one item, with fixed text when the goods config is
        // missing.
        _needMaterial.text = goods != null ? (goods.name + " X " + 1) : ("翅膀升星石 X " + 1);
    }
    
    private void loadedModle(object res, object configID)
    {
        // Any previous model is destroyed before the new one is added.
        TransformUtil.destroyAllChild(_modelPos.transform);
        GameObject go = NGUITools.AddChild(_modelPos.gameObject, res as GameObject);
        go.transform.localPosition = Vector3.zero;
        // The model is scaled up to UI size, turned 180 degrees around Y and moved to the UI3D
        // layer so it renders in the window.
        go.transform.localScale = new Vector3(360, 360, 360);
        go.transform.eulerAngles = new Vector3(0, 180, 0);
        // _model is set before the weapon loads are requested, because their callbacks attach to
        // it.
        _model = go;
        NGUITools.SetLayer(go, LayerMask.NameToLayer("UI3D"));
        PlayerRoleData data = GameData.instance.myPlayer.role;
        if (data.weapons[0] != null)
        {
            WeaponConfig config = data.weapons[0].config;
            WeaponModel wmodel = GameData.instance.configData.getWeaponModelConfig(config.model);
            ResManager.instance.load("Weapon" + wmodel.modleID, loadedWeaponRes);
        }
        if (data.weapons[1] != null)
        {
            WeaponConfig config = data.weapons[1].config;
            WeaponModel wmodel = GameData.instance.configData.getWeaponModelConfig(config.model);
            ResManager.instance.load("Weapon" + wmodel.modleID, loadedAssWeaponRes);
        }
        Animator animator = _model.GetComponent<Animator>();
        if (animator != null && data.weapons[0] != null)
        {
            // The main weapon's type drives the animator's guntype parameter.
            animator.SetInteger("guntype", data.weapons[0].config.type);
        }
    }

    private void loadedWeaponRes(object res, object p1)
    {
        if (_model == null)
        {
            return;
        }
        // Two naming schemes are tried for the hand bones, Bip01 first and then Bip001.
        Transform trans = TransformUtil.GetTransform(_model.transform, "Bip01 R Hand");
        Transform transleft = TransformUtil.GetTransform(_model.transform, "Bip01 L Hand");
        if (trans == null)
        {
            trans = TransformUtil.GetTransform(_model.transform, "Bip001 R Hand");
        }
        if (transleft == null)
        {
            transleft = TransformUtil.GetTransform(_model.transform, "Bip001 L Hand");
        }
        GameObject go = GameObject.Instantiate(res as GameObject, trans.position, trans.rotation) as GameObject;
        NGUITools.SetLayer(go, LayerMask.NameToLayer("UI3D"));
        go.transform.parent = trans;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = new Vector3(-9, -90, -90);
        PlayerRoleData data = GameData.instance.myPlayer.role;
        if (data.weapons[0] != null)
        {
            WeaponConfig wconfig = data.weapons[0].config;
            // Main weapons with a type above 10 also get a copy in the left hand with its own
            // local rotation.
            if (wconfig.type > 10)
            {
                GameObject go1 = GameObject.Instantiate(res as GameObject, transleft.position, transleft.rotation) as GameObject;
                NGUITools.SetLayer(go1, LayerMask.NameToLayer("UI3D"));
                go1.transform.parent = transleft;
                go1.transform.localScale = Vector3.one;
                go1.transform.localPosition = Vector3.zero;
                go1.transform.localEulerAngles = new Vector3(0, -90, 90);
            }
        }
    }

    /// <summary>
    /// Attaches the secondary weapon to the model body rather than to a hand, sized by the weapon
    /// model config.
    /// </summary>
    private void loadedAssWeaponRes(object res, object p1)
    {
        if (_model == null)
        {
            return;
        }
        GameObject go = res as GameObject;
        PlayerRoleData data = GameData.instance.myPlayer.role;
        WeaponConfig c1 = data.weapons[1].config;
        WeaponModel wmodel = GameData.instance.configData.getWeaponModelConfig(c1.model);
        GameObject pointerModel = GameObject.Instantiate(go, _model.transform.position, _model.transform.rotation) as GameObject;
        pointerModel.transform.localScale = new Vector3(wmodel.modleScale, wmodel.modleScale, wmodel.modleScale);
        pointerModel.transform.parent = _model.transform;
        // Translate works in the object's local space by default, so the offset follows the
        // model's rotation.
        pointerModel.transform.Translate(-0.6f, 1.2f, 0.5f);
        WeaponAction.addAssitTween(pointerModel.gameObject);
        NGUITools.SetLayer(pointerModel, LayerMask.NameToLayer("UI3D"));
    }
    //--------------页面二部分
    private void TipBtnClickHandler()
    {
        if (_sImprintBtn == UIButton.current)
        {
            NetManager.instance.sendProtoParams(1368u, new object[] { 1 });
        }
        else if (_sCancelBtn == UIButton.current)
        {
            NetManager.instance.sendProtoParams(1368u, new object[] { 0 });
        }
        _succeedTip.SetActive(false);
    }

    //界面1 page2部分 按钮点击处理
    private void btnClickHandler()
    {
        // With no selected wing icon, every button here does nothing, the imprint buttons
        // included.
        if (_curricon == null)
        {
            return;
        }
        if (UIButton.current == _activeBtn)
        {
            if (_needCount > _haveMaterial)
            {
                ToolTipManager.instance.showNormalMes("激活材料不足");
                return;
            }
            NetManager.instance.sendProtoParams((uint)MsgId.WINGACTIVE_MSG_ID, new object[] { _curricon.wconfig.id });
        }
        else if (UIButton.current == _upBtn)
        {
            // The star cap is 10; at starLv 10 the check sees 11 and stops. A single attempt needs
            // at least one stone, and the ten-attempt button below needs ten.
            if ((_curricon.wData.starLv + 1) > 10)
            {
                ToolTipManager.instance.showNormalMes("升星等级已满");
                return;
            }
            if (GameData.instance.myPlayer.bag.getGoodsNumByConfigID(90000) <= 0)
            {
                ToolTipManager.instance.showNormalMes("升星石不足哦");
                return;
            }
            NetManager.instance.sendProtoParams((uint)MsgId.WINGSTARUP_MSG_ID, new object[] { _curricon.wconfig.id,1 });
        }
        else if (UIButton.current == _upTenBtn)
        {
            if ((_curricon.wData.starLv + 1) > 10)
            {
                ToolTipManager.instance.showNormalMes("升星等级已满");
                return;
            }
            if (GameData.instance.myPlayer.bag.getGoodsNumByConfigID(90000) < 10)
            {
                ToolTipManager.instance.showNormalMes("升星石不足哦");
                return;
            }
            NetManager.instance.sendProtoParams((uint)MsgId.WINGSTARUP_MSG_ID, new object[] { _curricon.wconfig.id,10 });
        }
        else if (UIButton.current == _changedBtn)
        {
            // Opens another window and closes this one.
            UIManager.instance.loadWindow("pre_ui_vip_shop_ui", null, null, null, true, true, 0.5f, 3);
            closeWin();
        }
        else if (UIButton.current == _makeBtn)
        {
			if(_currImprintIcon == null){
				return ;
			}
			// The imprint cost is ten times the role's imprint count, compared with pink plus
			// normal diamonds; with a count of 3 it needs 30.
			if (GameData.instance.myPlayer.role.getWingImprintCount() * 10 > GameData.instance.myPlayer.pinkDiamond +
                GameData.instance.myPlayer.diamond)
			{

                ToolTipManager.instance.showNormalMes("钻石不足哦！");
				return;
			}
            // Slots must be imprinted in order; a slot with attrType 4 needs at least 3 records in
            // the current stage.
            if (_currStageData.Count < _currImprintIcon.imprintConfig.attrType - 1)
            {
                ToolTipManager.instance.showNormalMes("按顺序刻印哦！");
                return;
            }
            // Marks a first imprint so the result handlers show the success panel.
            _isShow = true;
            NetManager.instance.sendProtoParams((uint)MsgId.WING_IMPRIT_MSG_ID, new object[] { _currImprintIcon.imprintConfig.id });
        }
        else if (UIButton.current == _remakeBtn)
        {
			if(_currImprintIcon == null){
				return ;
			}
			// Re-imprinting has a fixed cost of 10 and sends the record's serverId instead of the
			// config id.
			if (10 > GameData.instance.myPlayer.pinkDiamond +
                GameData.instance.myPlayer.diamond)
			{
                ToolTipManager.instance.showNormalMes("钻石不足哦");
				return;
			}
             _isShow = false;
            NetManager.instance.sendProtoParams((uint)MsgId.WING_IMPRIT_MSG_ID, new object[] { _currImprintIcon.imprintData.serverId });
        }
    }

    //刻印的点击事件
    private void imprintClickHandler(WingIcon icon)
    {
        selected2Update(icon);
    }

    /// <summary>
    /// Moves the slot frame, makes the icon the current imprint target and refreshes the cost,
    /// value and buttons.
    /// </summary>
    private void selected2Update(WingIcon icon)
    {
        _selected2.SetActive(true);
        _selected2.transform.parent = icon._tform;
        _selected2.transform.localPosition = Vector3.zero;
        _selected2.transform.localScale = Vector3.one;
        _currImprintIcon = icon;//更新当前刻印图标
        updateSelectedIconValue(icon);
    }

    private void updateSelectedIconValue(WingIcon icon)
    {
        // The same formula as the make button's diamond check.
        _costLbl.text = string.Empty + 10 * GameData.instance.myPlayer.role.getWingImprintCount();
        int max = icon.imprintConfig.attrValue[1];
        if (icon.imprintData == null) {
            // An empty slot shows +0 with the config's maximum, which comes from attrValue[1].
            _attrValue.text = _attrStr[icon.imprintConfig.attrType - 1] + " +0(最高" + max + ")";
        } else {
            _attrValue.text = _attrStr[icon.imprintConfig.attrType - 1] + makeColorByValue(icon.imprintData.attrValue, max) + "(最高" + max + ")";
        }
        // The make button shows for an empty slot and the remake button for a filled one.
        _makeBtn.gameObject.SetActive(icon.imprintData == null);
        _remakeBtn.gameObject.SetActive(! _makeBtn.gameObject.activeSelf); //按钮显示
    }


    /// <summary>
    /// Colours a value with NGUI [rrggbb]...[-] tags by its ratio to max, in bands of 0.6, 0.7,
    /// 0.8, 0.9 and 1. For example, 45 of 60 gives 0.75, the 0.7 to 0.8 band. A max of 0 with a
    /// positive value gives infinity and the top band, and 0 of 0 gives NaN, which falls through to
    /// " +0".
    /// </summary>
    private string makeColorByValue(float value, float max)
    {
        float rate = value / max;
        if (rate < 0.6)
        {
            return " +" + value;
        }
        else if (rate >= 0.6 && rate < 0.7)
        {
            return "[5aff00] +" + value + "[-]";
        }
        else if (rate >= 0.7 && rate < 0.8)
        {
            return "[00d2ff] +" + value + "[-]";
        }
        else if (rate >= 0.8 && rate < 0.9)
        {
            return "[eb33fc] +" + value + "[-]";
        }
        else if (rate >= 0.9 && rate < 1)
        {
            return "[ff1200] +" + value + "[-]";
        }
        else if (rate >= 1)
        {
            return "[ff6600] +" + value + "[-]";
        }
        return " +0";
    }

    //升星成功事件
    private void starUpEvent(EventBase e)
    {
        ToolTipManager.instance.showNormalMes("升星成功！");
        isShowTips = checkTipsShow(); //更新翅膀界面图标红点
        // The payload carries the wing id and one log per attempt in "count", each with star,
        // star_exp and is_crit.
        DynamicObj obj = (e as EventSimpleParam).dObjParams;
        if (obj != null)
        {
            int id = Convert.ToInt32(obj["id"]);
            DynamicObj[] logs = obj["count"] as DynamicObj[];
            WingData wdata = GameData.instance.myPlayer.role.getWingDataById(id);
            // A copy taken before the logs are applied gives updateStarDisplay the starting point
            // of the animation.
            WingData olddata = wdata.clone();
            for (int i = 0; i < logs.Length; i++)
            {
                int star = Convert.ToInt32(logs[i]["star"]);
                int exp_add = Convert.ToInt32(logs[i]["star_exp"]);
                if (wdata != null)
                {
                    // A log whose star is above the current level raises it by one; fight change
                    // feedback shows only for the equipped wing.
                    if (wdata.starLv < star)
                    {
                        wdata.setStarLvUp();
                        ToolTipManager.instance.showNormalMes("星级+1！");
                        if (GameData.instance.myPlayer.role.currWingId == id)
                        {
                            UIUtil.showFightChange();
                        }
                    }
                    wdata.setExp(exp_add);
                }
                // Each attempt gets its own floating text, and ten attempts give ten texts
                // staggered in time.
                createShowImprint(Convert.ToBoolean(logs[i]["is_crit"]), i);
            }
            _curricon.updateByData(wdata);
            updateStarDisplay(wdata, olddata);
        }
    }

    private void createShowImprint(bool iscrit, int idx)
    {
        // The float starts 0.15 s later per index, so a crit at index 2 shows "+20" after 0.3 s
        // and is destroyed at 0.8 s.
        GameObject go = NGUITools.AddChild(_showPos, _showExp);
        TweenPosition tp = go.GetComponent<TweenPosition>();
        tp.delay = idx * 0.15f;
        tp.ResetToBeginning();
        tp.Play();
        go.transform.Find("value").GetComponent<UILabel>().text = "培养值" + (iscrit == true ? "暴击" : string.Empty) + (iscrit == true ? " +20" : " +10");
        go.SetActive(true);
        GameObject.Destroy(go, 0.5f + idx * 0.15f);

    }

    //激活或替换翅膀皮肤时更新皮肤数据
    private void activeEvent(EventBase e)
    {
        // The red dot is refreshed, then the activated wing's data moves the view from the
        // activation panel to the star-up panel.
        isShowTips = checkTipsShow();
        WingData data = (e as EventSimpleParam).objParams as WingData;
        if (data == null)
        {
            return;
        }
        _wingPage.SetActive(false);
        _curricon.updateByData(data);
        initStarUpPage(_curricon);
        // The gain notice is queued only when no hero, weapon or funnel gain is active.
        if (!GainItemManager.instance.isActiveHero && !GainItemManager.instance.isActiveWeapon && !GainItemManager.instance.isActiveFunnel)
        {
            GainItemManager.instance.addMes(data);
        }
        // The model stays hidden until "gain_item_finish" fires showRoleModel.
        _modelPos.SetActive(false); //未显示完全时隐藏,待item消失后显示
    }

    private void showRoleModel(EventBase e)
    {
        _modelPos.SetActive(true);
    }

    private void equipEvent(EventBase e)
    {
        // The main map player takes the new equipped wing id, and every icon's button state is
        // refreshed.
        MainMapControl.instance.mainPlayer.wingId = GameData.instance.myPlayer.role.currWingId;
        isShowTips = checkTipsShow();
        if (_allWingIcons != null)
        {
            for (int i = 0; i < _allWingIcons.Count; i++)
            {
                if (_allWingIcons[i].wconfig == null)
                {
                    continue;
                }
                _allWingIcons[i].UpdateBtnState(_allWingIcons[i].wconfig.id);
            }
        }
    }


    //刻印成功后处理
    private void imprintMakeOk(EventBase e)
    {
        // The payload gives the record id and the imprinted value.
        DynamicObj obj = (e as EventSimpleParam).dObjParams;
        if (obj != null)
        {
            int id = Convert.ToInt32(obj["id"]);
            int value = Convert.ToInt32(obj["value"]);
            // A first imprint on an empty slot creates the record and adds it to the stage list,
            // so later order checks count it; a filled slot only has its value replaced.
            if (_currImprintIcon.imprintData == null)
            {
                _currImprintIcon.imprintData = new WingImprintData(id, value, id);
                _currStageData.Add(_currImprintIcon.imprintData);//记录上
            }
            else
            {
                _currImprintIcon.imprintData.setValue(value);
            }
            _currImprintIcon.updateStageByData(_currImprintIcon.imprintData);
            // Slot position doubles as the attribute label index here.
            updateFightPower(_currImprintIcon.imprintConfig.position);//更新属性
            updateSelectedIconValue(_currImprintIcon);
        }
        // After a first imprint the success panel is filled and the effect plays, and the popup
        // opens when the particle ends.
        if (_isShow)
        {
            int value2 = _currImprintIcon.imprintConfig.attrValue[1];
            _sAttrValue.text = _attrStr[_currImprintIcon.imprintConfig.position] + makeColorByValue(_currImprintIcon.imprintData.attrValue, value2) + " (最高" + value2 + ")";
            imprintEffectPlay(_currImprintIcon._tform, _isShow);
            _succeedOk.SetActive(_isShow);
            _succeedResult.SetActive(!_isShow);
            // Imprinting position 6 raises the role's stage to this stage plus one and reveals the
            // next stage tab.
            if (_currImprintIcon.imprintConfig.position == 6)
            {
                GameData.instance.myPlayer.role.ImprintStage = (_currImprintIcon.imprintConfig.stage + 1);
                UpdateStageDisplay();
            }
        }
    }

    /// <summary>
    /// Shows the old value against the proposed one; with max 60, old 30 and new 50, the old value
    /// is plain and the new one falls in the 0.8 band.
    /// </summary>
    private void imprintResult(EventBase e)
    {
        DynamicObj obj = (e as EventSimpleParam).dObjParams;
        if (obj != null)
        {
            int id = Convert.ToInt32(obj["id"]);
            int value = Convert.ToInt32(obj["value"]);
            int max = _currImprintIcon.imprintConfig.attrValue[1];
            _sOldValue.text = _attrStr[_currImprintIcon.imprintConfig.position] + makeColorByValue(_currImprintIcon.imprintData.attrValue, max);
            _sNewValue.text = makeColorByValue(value, max);
            _sMaxValue.text = "(最高" + max + ")";
        }
        _succeedOk.SetActive(_isShow);
        _succeedResult.SetActive(!_isShow);
        // The flag is inverted, so the popup opens after the effect only when the request was a
        // re-imprint.
        imprintEffectPlay(_currImprintIcon._tform, !_isShow);
        ToolTipManager.instance.showNormalMes("刻印成功！");
    }

    private void changeWing()
    {
        // Nothing happens until the model is loaded; owned wings use their serverId and star
        // level, and unowned ones use the config id at star 1.
        if (_model != null && _curricon.wconfig != null)
        {
            if (_curricon.wData != null)
            {
                MoveAction.setBackEffect(_curricon.wData.serverId, _curricon.wData.starLv, _model.transform);
            }
            else
            {
                MoveAction.setBackEffect(_curricon.wconfig.id,1, _model.transform);
            }
        }
    }

    //根据星级取得翅膀模型
    private int getWingModelId(WingIcon icon, int starlv)
    {
        // Each model row is [minimum star, model id], scanned from the last row. With rows [1,101]
        // and [5,102], star 6 gives 102, star 3 gives 101, and star 0 gives 0.
        for (int i = icon.wconfig.model.Length - 1; i >= 0; i--)
        {
            if (icon.wconfig.model[i][0] <= starlv)
            {
                return icon.wconfig.model[i][1];
            }
        }
        return 0;
    }
}
