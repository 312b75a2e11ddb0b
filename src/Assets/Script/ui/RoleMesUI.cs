/*
 * Builds the player's role-information window with two tabs: a stats tab showing currencies,
 * level, combat attributes and a 3D hero model, and a title tab listing every configured role
 * title with equip and unequip buttons. initComponent caches the widgets and routes every button
 * to btnClickHandler, which branches on UIButton.current. updateByModle refreshes all labels from
 * GameData.instance.myPlayer, rebuilds the title list from a hidden template, then requests the
 * hero model; that load callback in turn requests the weapon and funnel models. TitleIcon wraps
 * one title widget, either a list row or the detail panel, and reports clicks back through its
 * click delegate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// 角色信息界面
/// </summary>
public class RoleMesUI : WindowBase
{
    /// <summary>
    /// Bag config ID looked up in the player's bag, both before the rename confirm box and again
    /// after it, to decide whether a rename card is held.
    /// </summary>
    public const int card = 60105;
    private GameObject _nObj;
    private UIInput _nNameInput;
    private UISprite _Background;
    private UIButton _cNameOKBtn;
    private UIButton _cNameClose;
    private UIButton _rNameBtn;
    private GameObject _tObj;
    private UIScrollView _gotView;
    private UIGrid _gotGrid;
    private GameObject _gotIcon;

    private UIButton _pBtn;
    private GameObject _pObj;
    private UILabel _uAtt;
    private UILabel _uCrit;
    private UILabel _uCritHit;
    private UILabel _uDef;
    private UILabel _uDiamand;
    private UILabel _uDiamandPin;
    private UILabel _honour;
    private UILabel _uExec;
    private UILabel _uExp;
    private UILabel _uGold;
    private UILabel _uHitAdd;
    private UILabel _uHitSub;
    private UILabel _uHp;
    private UILabel _uID;
    private UILabel _uLv;
    private UILabel _uName;
    private UIButton _uNameBtn;
    private UILabel _uTitle;
    private UILabel _uUnion;
    private UIButton _closeBtn;
    private UIButton _titleBtn;
    private GameObject _modelPos;
    private UISprite _titleIcon;
    private UIButton _onBtn;
    private UIButton _downBtn;
    /// <summary>
    /// Id of the equipped title, or -1 when none is equipped; updateSelectBtn highlights the list
    /// row whose id matches.
    /// </summary>
    private int _selectTitle;
    private int _showTitle;
    /// <summary>
    /// Wraps the detail panel under tObj; the title it holds is the one the on and down buttons act
    /// on.
    /// </summary>
    private TitleIcon _curTitleIcn;
    private List<TitleIcon> _gotList;
    private GameObject _model;
    /// <summary>
    /// Static so it can be set before the window exists; the title tab clears it on open and asks
    /// the main UI to redraw.
    /// </summary>
    public static bool showTitilePoint = false;
    public override void initComponent()
    {
        base.initComponent();
        _nObj = _transform.Find("nObj").gameObject;
        _nNameInput = _transform.Find("nObj/nameInput").GetComponent<UIInput>();
        _Background = _transform.Find("nObj/nameInput/Background").GetComponent<UISprite>();
        _cNameOKBtn = _transform.Find("nObj/cNameOKBtn").GetComponent<UIButton>();
        _cNameClose = _transform.Find("nObj/cNameClose").GetComponent<UIButton>();
        _rNameBtn = _transform.Find("nObj/rNameBtn").GetComponent<UIButton>();
        _tObj = _transform.Find("tObj").gameObject;
        _onBtn = _transform.Find("tObj/onBtn").GetComponent<UIButton>();
        _downBtn = _transform.Find("tObj/downBtn").GetComponent<UIButton>();
        _gotView = _transform.Find("tObj/gotView").GetComponent<UIScrollView>();
        _gotGrid = _transform.Find("tObj/gotView/gotGrid").GetComponent<UIGrid>();
        _gotIcon = _transform.Find("tObj/gotView/gotGrid/gotIcon").gameObject;
        _titleIcon = _transform.Find("tObj/titleIcon").GetComponent<UISprite>();

        _modelPos = _transform.Find("pObj/modelPos").gameObject;
        _pBtn = _transform.Find("p1/pBtn").GetComponent<UIButton>();
        _pObj = _transform.Find("pObj").gameObject;
        _uAtt = _transform.Find("pObj/uAtt").GetComponent<UILabel>();
        _uCrit = _transform.Find("pObj/uCrit").GetComponent<UILabel>();
        _uCritHit = _transform.Find("pObj/uCritHit").GetComponent<UILabel>();
        _uDef = _transform.Find("pObj/uDef").GetComponent<UILabel>();
        _uDiamand = _transform.Find("pObj/uDiamand").GetComponent<UILabel>();
        _uDiamandPin = _transform.Find("pObj/uDiamandPin").GetComponent<UILabel>();
        _honour = _transform.Find("pObj/honour").GetComponent<UILabel>();
        _uExec = _transform.Find("pObj/uExec").GetComponent<UILabel>();
        _uExp = _transform.Find("pObj/uExp").GetComponent<UILabel>();
        _uGold = _transform.Find("pObj/uGold").GetComponent<UILabel>();
        _uHitAdd = _transform.Find("pObj/uHitAdd").GetComponent<UILabel>();
        _uHitSub = _transform.Find("pObj/uHitSub").GetComponent<UILabel>();
        _uHp = _transform.Find("pObj/uHp").GetComponent<UILabel>();
        _uID = _transform.Find("pObj/uID").GetComponent<UILabel>();
        _uLv = _transform.Find("pObj/uLv").GetComponent<UILabel>();
        _uName = _transform.Find("pObj/uName").GetComponent<UILabel>();
        _uNameBtn = _transform.Find("pObj/uNameBtn").GetComponent<UIButton>();
        _uTitle = _transform.Find("pObj/uTitle").GetComponent<UILabel>();
        _uUnion = _transform.Find("pObj/uUnion").GetComponent<UILabel>();
        _closeBtn = _transform.Find("closeBtn").GetComponent<UIButton>();
        _titleBtn = _transform.Find("p1/titleBtn").GetComponent<UIButton>();
        EventDelegate.Add(_cNameOKBtn.onClick, btnClickHandler);
        EventDelegate.Add(_cNameClose.onClick, btnClickHandler);
        EventDelegate.Add(_rNameBtn.onClick, btnClickHandler);
        EventDelegate.Add(_pBtn.onClick, btnClickHandler);
        EventDelegate.Add(_uNameBtn.onClick, btnClickHandler);
        EventDelegate.Add(_closeBtn.onClick, btnClickHandler);
        EventDelegate.Add(_titleBtn.onClick, btnClickHandler);
        EventDelegate.Add(_onBtn.onClick, btnClickHandler);
        EventDelegate.Add(_downBtn.onClick, btnClickHandler);
        // The template is hidden and moved out of the grid because updateByModle clears the grid
        // with destroyAllChild before each rebuild, which would otherwise destroy it; each clone
        // is activated on its own.
        _gotIcon.SetActive(false);
        _gotIcon.transform.parent = _transform;


    }
    /// <summary>
    /// The rename panel and the 3D model are shown exclusively, so opening the panel hides the
    /// model and closing it brings the model back; the name label is reset from player data either
    /// way.
    /// </summary>
    public void setCNameShow(bool state)
    {
        _nObj.SetActive(state);
        _modelPos.SetActive(!state);
        _uName.text = GameData.instance.myPlayer.name.ToString();
    }

    /// <summary>
    /// Ties the 3D model's visibility to whether this window is on top, so it is hidden while
    /// another window covers it.
    /// </summary>
    public override void topOrBottomUI(bool isTop)
    {
        _modelPos.SetActive(isTop);
    }
    #region 函数
    /// <summary>
    /// Each call starts on the stats tab with the rename panel closed, refreshes every label,
    /// rebuilds the title list from scratch, and reloads the hero model.
    /// </summary>
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        setShow(0);
        _nObj.SetActive(false);
        _modelPos.SetActive(true);
        _uGold.text = GameData.instance.myPlayer.gold.ToString();
        _uDiamand.text = GameData.instance.myPlayer.diamond.ToString();
        _uDiamandPin.text = GameData.instance.myPlayer.pinkDiamond.ToString();
        // Uses the entry for the next level to get the exp needed; when that entry is missing,
        // config is null and the exp label keeps whatever text it held before.
        UserLvConfig config = GameData.instance.configData.getUserLv(GameData.instance.myPlayer.playerLevel + 1);
        if (config != null)
        { _uExp.text = GameData.instance.myPlayer.exp + "/" + config.upExp; }
        _uID.text = GameData.instance.myPlayer.id.ToString();
        _uName.text = GameData.instance.myPlayer.name.ToString();
         _uTitle.text = GameData.instance.myPlayer.role.roleTitle != null ? GameData.instance.myPlayer.role.roleTitle.name : string.Empty;
        _uLv.text = GameData.instance.myPlayer.playerLevel.ToString();
        _uHp.text = GameData.instance.myPlayer.role.hp.ToString();
        _uAtt.text = GameData.instance.myPlayer.role.att.ToString();
        _uDef.text = GameData.instance.myPlayer.role.def.ToString();
        _uCrit.text = GameData.instance.myPlayer.role.crit.ToString();
        _uCritHit.text = GameData.instance.myPlayer.role.critHit.ToString();
        _uHitAdd.text = GameData.instance.myPlayer.role.hitAdd.ToString();
        _uHitSub.text = GameData.instance.myPlayer.role.hitSub.ToString();
        _uExec.text = GameData.instance.myPlayer.lilian.ToString();
        _honour.text = GameData.instance.myPlayer.sumHonor + "";
        _uUnion.text = GameData.instance.myPlayer.role.curGuildData != null? GameData.instance.myPlayer.role.curGuildData.Name : "暂无公会";
        var fightp = GameData.instance.myPlayer.role.fightPow;
        if (GameData.instance.myPlayer.role.roleTitle != null)
        {
            _selectTitle = GameData.instance.myPlayer.role.roleTitle.id;
        }
        else
        {
            _selectTitle = -1;
        }
        // A new wrapper is made on each refresh, so the detail panel starts with no title until
        // one of the update calls below sets it.
        _curTitleIcn = new TitleIcon(_tObj.transform);
        RoleTitleConfig[] sd = GameData.instance.configData.getAllToleTitle();
        List<RoleTitleConfig> soi= new List<RoleTitleConfig>(sd);
        // Owned titles are sorted before unowned ones. List.Sort is not stable, so titles within
        // the same group can come out in any order.
        soi.Sort(roleTitleSort);
        TransformUtil.destroyAllChild(_gotGrid.transform);
        _gotList = new List<TitleIcon>();
        for (int i = 0; i < soi.Count;i++)
        {
            var gameobject = NGUITools.AddChild(_gotGrid.gameObject, _gotIcon);
            gameobject.SetActive(true);
            TitleIcon t = new TitleIcon(gameobject.transform);
            t.update(soi[i]);
            t.click = iconClick;
            _gotList.Add(t);
        }
        // repositionNow lays out the new rows on the grid's next update, and ResetPosition scrolls
        // the view back to its start.
        _gotGrid.repositionNow = true;
        _gotView.ResetPosition();
        // The detail panel shows the equipped title, or else the first row, which is an owned
        // title if any exist. With no titles at all it keeps a null title, and updateCurShow then
        // changes nothing.
        if(GameData.instance.myPlayer.role.roleTitle!=null)
        {
            _curTitleIcn.update(GameData.instance.myPlayer.role.roleTitle);
        }
        else if(_gotList.Count>0)
        {
            _curTitleIcn.update(_gotList[0].title);
        }
        // updateSelectBtn highlights the equipped row, and updateCurShow then re-highlights based
        // on the detail panel's title. With nothing equipped, the first row ends up highlighted.
        updateSelectBtn();
        updateCurShow();
        // The role config id is passed through as the callback's user parameter; loadedModle
        // receives it as configID but does not read it.
        ResManager.instance.load("model_hero_" + GameData.instance.myPlayer.role.roleConfig.model, loadedModle, GameData.instance.myPlayer.role.roleConfig.id);
    }
    /// <summary>
    /// Comparison that puts owned titles first by scoring each as 10 if the player owns it and 0 if
    /// not, then returning the second score minus the first. Example: d1 owned, d2 not gives 0 - 10
    /// = -10, so d1 sorts before d2. Two titles that are both owned or both unowned give 0.
    /// </summary>
    private int roleTitleSort(RoleTitleConfig d1, RoleTitleConfig d2)
    {
        int index = GameData.instance.myPlayer.role.getTitle(d1.id) == null?0:10;
        int idx2 = GameData.instance.myPlayer.role.getTitle(d2.id) == null ? 0 : 10;
        return idx2 - index;
    }
    /// <summary>
    /// Highlights only the row matching the detail title. The on button appears when that title is
    /// owned but not equipped, and the down button when it is owned and equipped. An unowned title
    /// hides both buttons.
    /// </summary>
    private void updateCurShow()
    {
        if(_curTitleIcn.title !=null)
        {
            for (int i = 0; i < _gotList.Count;i++)
            {
                _gotList[i].selectBg.gameObject.SetActive(_curTitleIcn.title.id == _gotList[i].title.id);
            }
            RoleTitle rt = GameData.instance.myPlayer.role.getTitle(_curTitleIcn.title.id);
            bool isSelect = GameData.instance.myPlayer.role.roleTitle!=null&&rt != null && rt.title.id == GameData.instance.myPlayer.role.roleTitle.id;
            _onBtn.gameObject.SetActive(rt!= null && !isSelect);
            _downBtn.gameObject.SetActive(rt != null && isSelect);
        }
    }
    /// <summary>
    /// A list row click only changes which title the detail panel shows; equipping happens through
    /// the on button.
    /// </summary>
    private void iconClick(TitleIcon icon)
    {
        _curTitleIcn.update(icon.title);
        updateCurShow();
    }
    /// <summary>
    /// Highlights rows by the equipped title id, so with _selectTitle at -1 no row is highlighted.
    /// </summary>
    private void updateSelectBtn()
    {
        for (int i = 0; i < _gotList.Count; i++)
        {
            _gotList[i].selectBg.gameObject.SetActive(_selectTitle == _gotList[i].title.id);
           
        }
    }

    #endregion

    #region 事件
    /// <summary>
    /// All buttons share this handler, and UIButton.current tells them apart.
    /// </summary>
    private void btnClickHandler()
    {

        if (UIButton.current == _cNameOKBtn)
        {
            // The input's default placeholder text counts as empty, so the player cannot submit it
            // as a name.
            if (String.IsNullOrEmpty(_nNameInput.value) || _nNameInput.value == _nNameInput.defaultText)
            {
                ToolTipManager.instance.showNormalMes("请输入新名字！");
            }
            else if (_nNameInput.value.Length > 6)
            {
                // Length counts characters, so a 7-character name is rejected and a 6-character
                // one passes.
                ToolTipManager.instance.showNormalMes("输入名字超长！");
            }
            else if (TeamMesUI.isResetName)
            {
                // While TeamMesUI.isResetName is set, the name request 104 is sent at once, with
                // no rename card needed and no confirm box.
                NetManager.instance.sendProtoParams(104, _nNameInput.value);
            }
            else if (GameData.instance.myPlayer.bag.getGoodsDatasByConfigID(card).Length > 0)
            {
                // cgNameClick receives the chosen button as result, and only result 0 goes ahead
                // with the rename.
                MessageBoxManager.instance.addMes("修改名字需要消耗改名道具，确定吗？", cgNameClick, null, new int[] { 0, 1 });
            }
            else
            {
                ToolTipManager.instance.showNormalMes("你没有改名卡哦！");
            }
          } else if (UIButton.current == _cNameClose)
        {
            setCNameShow(false);
        }else if(UIButton.current == _rNameBtn)
        {
            _nNameInput.value = TeamMesUI.getRandomName();
        }else if(UIButton.current == _pBtn)
        {
            setShow(0);
        }else if(UIButton.current == _uNameBtn)
        {
            setCNameShow(true);
        }else if(UIButton.current == _titleBtn)
        {
            // Opening the title tab clears showTitilePoint once, then refreshes the main UI if one
            // exists.
            setShow(1);
            if(showTitilePoint)
            {
                showTitilePoint = false;
                if(UIManager.instance.mainUI)
                {
                    UIManager.instance.mainUI.updateUI();
                }
            }
        }else if(UIButton.current == _onBtn)
        {
            if(_curTitleIcn !=null)
            {
                // Equipping is only requested for a title the player owns. The buttons are flipped
                // right away, without waiting on request 903.
                RoleTitle rt = GameData.instance.myPlayer.role.getTitle(_curTitleIcn.title.id);
                if(rt!=null)
                {
                    NetManager.instance.sendProtoParams(903,_curTitleIcn.title.id);
                    _onBtn.gameObject.SetActive(false);
                    _downBtn.gameObject.SetActive(true);
                }
                
            }
        }else if(UIButton.current == _downBtn)
        {
            if (_curTitleIcn != null)
            {
                {
                    // Sending 903 with 0 in place of a title id is the unequip request; the
                    // buttons are flipped at once as for equipping.
                    NetManager.instance.sendProtoParams(903,0);
                    _onBtn.gameObject.SetActive(true);
                    _downBtn.gameObject.SetActive(false);
                }

            }
        }
        
    }

    /// <summary>
    /// The card is checked again at confirm time because the bag can change while the box is open.
    /// On success the rename panel closes right after the request is sent.
    /// </summary>
    private void cgNameClick(int result, object p1)
    {
        if (result == 0)
        {
            if (GameData.instance.myPlayer.bag.getGoodsDatasByConfigID(card).Length > 0)
            {
                NetManager.instance.sendProtoParams(104, _nNameInput.value);
                setCNameShow(false);
            }
            else
            {
                // click2 closes the rename panel whichever button is pressed.
                MessageBoxManager.instance.addMes("你没有改名卡哦！", click2, null);
            }
        }
    }
    private void click2(int result, object p1)
    {
        setCNameShow(false);
    }
    /// <summary>
    /// Index 0 is the stats tab and 1 is the title tab. The active tab's button is disabled and
    /// given a yellow label, while the other stays enabled with a blue one. Other indices hide both
    /// panels and leave both buttons enabled.
    /// </summary>
    private void setShow(int idx)
    {
        _pObj.SetActive(idx == 0);
        _tObj.SetActive(idx == 1);
        _pBtn.isEnabled = !(idx == 0);
        if (!_pBtn.isEnabled)
        {
            UIUtil.btnYellowLbl(_pBtn.GetComponentInChildren<UILabel>());
        }
        else
        {
            UIUtil.btnBlueLbl(_pBtn.GetComponentInChildren<UILabel>());
        }
        _titleBtn.isEnabled = !(idx == 1);
        if(!_titleBtn.isEnabled)
        {
            UIUtil.btnYellowLbl(_titleBtn.GetComponentInChildren<UILabel>());
        }else
        {
            UIUtil.btnBlueLbl(_titleBtn.GetComponentInChildren<UILabel>());
        }
    }
    #endregion
    #region  3D模型显示
    /// <summary>
    /// Replaces any earlier model under _modelPos. The wing effect and skin are applied to the new
    /// model, which is then put on the UI3D layer, and the weapon and funnel models are requested;
    /// those callbacks attach to _model.
    /// </summary>
    private void loadedModle(System.Object res, System.Object configID)
    {
        TransformUtil.destroyAllChild(_modelPos.transform);
        GameObject obj = NGUITools.AddChild(_modelPos.gameObject, res as GameObject);
        obj.transform.localPosition = Vector3.zero;
        // NGUI parents are in UI units, so the model is scaled up 360 times and turned 180 degrees
        // about Y to face the camera.
        obj.transform.localScale = new Vector3(360, 360, 360);
        obj.transform.eulerAngles = new Vector3(0, 180, 0);
        _model = obj;
        if (_model != null)
        {
            WingData wingData = GameData.instance.myPlayer.role.curWingData;
            if (wingData != null)
                MoveAction.setBackEffect(wingData.serverId, wingData.starLv, _model.transform);

            MoveAction.setRoleSkin(GameData.instance.myPlayer.faceStr, _model.transform);

        }
        NGUITools.SetLayer(obj, LayerMask.NameToLayer("UI3D"));
        PlayerRoleData role = GameData.instance.myPlayer.role;
        // Only the first weapon slot is shown; its model config gives the resource name to load.
        if (role.weapons[0] != null)
        {
            WeaponConfig weaponConfig = role.weapons[0].config;
            WeaponModel weaponModelConfig = GameData.instance.configData.getWeaponModelConfig(weaponConfig.model);
            ResManager.instance.load("Weapon" + weaponModelConfig.modleID, loadedWeaponRes);
        }
        // A funnel is loaded only when its server id is positive; its resource name uses the same
        // "Weapon" prefix as the main weapon.
        if (GameData.instance.myPlayer.role.curFunnelServerId > 0)
        {
            FunnelData funnelData = GameData.instance.myPlayer.role.curFunnel;
        
            ResManager.instance.load("Weapon"+funnelData.config.model, loadedAssWeaponRes);
        }
        // Sets the animator's guntype from the first weapon's type so the pose matches the weapon;
        // loadedWeaponRes sets it again for types above 10.
        Animator animator = _model.GetComponent<Animator>();
        if (animator != null && role.weapons[0] != null)
            animator.SetInteger("guntype", role.weapons[0].config.type);
        _modelPos.SetActive(true);
        _nObj.SetActive(false);
    }
    /// <summary>
    /// Places the funnel at the model's position and rotation, parents it to the model, and gives
    /// it a tween and the UI3D layer so the UI camera renders it.
    /// </summary>
    private void loadedAssWeaponRes(System.Object res, System.Object p1)
    {
        if (_model == null) return;
        GameObject obj = res as GameObject;
        GameObject addChild = (GameObject)GameObject.Instantiate(obj, _model.transform.position, _model.transform.rotation);
        addChild.transform.parent = _model.transform;
        // Translate defaults to self space, so the offset follows the model's rotation rather than
        // world axes.
        addChild.transform.Translate(-0.6f, 1.2f, 0.5f);
        WeaponAction.addAssitTween(addChild.gameObject);
        NGUITools.SetLayer(addChild, LayerMask.NameToLayer("UI3D"));
    }
    /// <summary>
    /// Attaches the loaded weapon to the model's right hand at local zero with unit scale. Weapon
    /// types above 10 get a second copy in the left hand.
    /// </summary>
    private void loadedWeaponRes(System.Object res, System.Object p1)
    {
        if (_model == null) return;
        // Hand bones are searched under the "Bip01" naming first, then under "Bip001", so models
        // rigged either way work.
        Transform player_R_hand = TransformUtil.GetTransform(_model.transform, "Bip01 R Hand");
        Transform player_L_hand = TransformUtil.GetTransform(_model.transform, "Bip01 L Hand");
        if (player_R_hand == null)
        {
            player_R_hand = TransformUtil.GetTransform(_model.transform, "Bip001 R Hand");
        }
        if (player_L_hand == null)
        {
            player_L_hand = TransformUtil.GetTransform(_model.transform, "Bip001 L Hand");
        }
        GameObject obj = res as GameObject;

        GameObject addChild = (GameObject)GameObject.Instantiate(obj, player_R_hand.position, player_R_hand.rotation);

        NGUITools.SetLayer(addChild, LayerMask.NameToLayer("UI3D"));
        addChild.transform.parent = player_R_hand.transform;
        addChild.transform.localScale = Vector3.one;
        addChild.transform.localPosition = Vector3.zero;
        addChild.transform.localEulerAngles = new Vector3(-9f, -90f, -90f);

        PlayerRoleData role = GameData.instance.myPlayer.role;
        if (role.weapons[0] != null)
        {
            WeaponConfig weaponConfig = role.weapons[0].config;
            // The same prefab is cloned into the left hand using a different local rotation.
            if (weaponConfig.type > 10)
            {
                GameObject addChild1 = (GameObject)GameObject.Instantiate(obj, player_L_hand.position, player_L_hand.rotation);
                NGUITools.SetLayer(addChild1, LayerMask.NameToLayer("UI3D"));
                addChild1.transform.parent = player_L_hand.transform;
                addChild1.transform.localScale = Vector3.one;
                addChild1.transform.localPosition = Vector3.zero;
                addChild1.transform.localEulerAngles = new Vector3(0f, -90f, 90f);
                _model.GetComponent<Animator>().SetInteger("guntype", weaponConfig.type);
            }
        }
    }
    #endregion
}
/// <summary>
/// Works for both a list row and the detail panel: every child is looked up with tryGetCompoent and
/// every use is guarded, so a widget lacking some children still works.
/// </summary>
public class TitleIcon {
    public delegate void ClickIcon(TitleIcon icon);

    public Transform[] addMes;
    public UILabel gotMes;
    public UILabel tName;
    public UISprite tBg;
    
    
    public UIButton selectIcon;
    public UIButton selectBtn;
    public Transform tf;
    public RoleTitleConfig title;
    public ClickIcon click;
    public UISprite titleIcon;
    public UIGrid mesObj;
    public UISprite selectBg;
    public GameObject own;
    /// <summary>
    /// Finds the optional children under tt and wires selectBtn, selectIcon and the "contain"
    /// listener to raise click with this icon.
    /// </summary>
    public TitleIcon(Transform tt)
    {
        tf = tt;
        mesObj = TransformUtil.tryGetCompoent<UIGrid>(tt, "mesObj");
        if(mesObj)
        {
          addMes =TransformUtil.getChildsByPreName(mesObj.transform,"addMes");
        }
        gotMes = TransformUtil.tryGetCompoent<UILabel>(tt, "gotMes");
        tName = TransformUtil.tryGetCompoent<UILabel>(tt, "tName");
        tBg = TransformUtil.tryGetCompoent<UISprite>(tt, "tBg");
        titleIcon = TransformUtil.tryGetCompoent<UISprite>(tt, "titleIcon");
        selectBg = TransformUtil.tryGetCompoent<UISprite>(tt, "selectBg");
        selectIcon = TransformUtil.tryGetCompoent<UIButton>(tt, "selectIcon");
        selectBtn = TransformUtil.tryGetCompoent<UIButton>(tt, "selectBtn");
        own = TransformUtil.tryGetCompoent(tt, "own");
        if(selectBtn)
        {
            EventDelegate.Add(selectBtn.onClick, btnHandler);
        }
        if(selectIcon)
        {
            EventDelegate.Add(selectIcon.onClick, btnHandler);
        }
        UIEventListener bgBtn = TransformUtil.tryGetCompoent<UIEventListener>(tt,"contain");
        if(bgBtn !=null)
        {
            bgBtn.onClick = bgClick;
        }
    }
    /// <summary>
    /// Does nothing until the owner assigns click.
    /// </summary>
    private void btnHandler()
    {
        if(click!=null)
        {
            click(this);
        }
    }
    private void bgClick(GameObject go)
    {
        if (click != null)
        {
            click(this);
        }
    }
    /// <summary>
    /// Stores the config in title and fills only the widgets that were found. Bonus rows are shown
    /// for positive values and hidden otherwise. The "own" marker is shown when the player owns the
    /// title.
    /// </summary>
    public void update(RoleTitleConfig data)
    {
        title = data;
        if(tName)
        {
            tName.text = data.name;
        }
        if (addMes != null)
        {
            
            // Bonus values pair with addMes children by index in this order: att, hp, def, crit,
            // critHit, hitAdd, hitSub. Values past the number of addMes children are skipped.
            // Example: att 50 and hp 0 show addMes[0] as " +50" and hide addMes[1].
            int[] props = new int[]{ data.att,data.hp,data.def,data.crit,data.critHit,data.hitAdd,data.hitSub};
            for (int i = 0; i < props.Length;i++)
            {
                if (i >= addMes.Length)
                    break;
                if (props[i] > 0)
                {
                    addMes[i].gameObject.SetActive(true);
                    addMes[i].Find("mes").GetComponent<UILabel>().text = " +" + props[i];
                }
                else
                {
                    addMes[i].gameObject.SetActive(false);
                }
            }
            // Repositioning packs the visible bonus rows together once the hidden ones are removed
            // from the layout.
            mesObj.Reposition();
        }
            
        if(gotMes)
        {
            gotMes.text = data.gotMes;
        }
            
        if(titleIcon)
        {
            IconMananger.instance.updateRoleTitle(titleIcon,title);
        }
        if(own)
        {
            // Ownership is checked through gotTitle here, while RoleMesUI tests getTitle for null.
            own.SetActive(GameData.instance.myPlayer.role.gotTitle(data.id));
        }
    }
}
