/*
 * Shows another player's role in a window with three tab pages: role and equipment, funnel, and
 * ready heroes. updateByModle takes a PlayerRoleData and selects tab 0, either directly or by
 * turning the toggle on so tabChangeHandler does it. MainSelectPage switches the visible page and
 * fills it. On the role page the model loads asynchronously; loadedModle then requests the weapon
 * and funnel models, and their callbacks attach them to _model. Pressing an equip slot shows a tip
 * for that equip in place of the model.
 */
using System.Collections.Generic;
using UnityEngine;

public class mainLookRoleUI : WindowBase
{
    /// <summary>
    /// The role model instantiated under _modelPos; the weapon and funnel callbacks attach to it
    /// and return early while it is null.
    /// </summary>
    private GameObject _model;
    private GameObject _modelPos;
    private UIToggle[] _mainTabs;
    private GameObject _playerObj;
    private RoleEquipIcon[] _equipPoint;
    private UILabel _playerName;
    private UILabel _playerLv;
    private UILabel _playerPower;
    private WeaponIcon _playerWeapon1;

    private RoleEquipIcon _equipTip;
    private UISprite[] _jewelIcon;
    private UIGrid _jewelGrid;

    private GameObject _funnelObj;
    private FunnelIcon _funnelIcon;
    private UILabel _funnelHp;
    private UILabel _funnelAtt;
    private UILabel[] _funnelAttrInfo;
    private UIGrid _funnelAttrGrid;

    private UIButton _addFriendBtn;

    private GameObject _heroObj;
    private List<HeroIcon> _heroIcon;

    private PlayerRoleData _roleData;
    /// <summary>
    /// Index of the page on show; -1 means none, so the next MainSelectPage call always redraws.
    /// </summary>
    private int _currIndex;
    /// <summary>
    /// Pages in the same order as the tabs (role, funnel, hero); showPageByIdx and MainSelectPage
    /// both rely on this order.
    /// </summary>
    private List<GameObject> _pageObj;


    public mainLookRoleUI()
    {

    }


    public override void initComponent()
    {
        base.initComponent();
        this._modelPos = _transform.Find("rolePage/modelPos").gameObject;
        this._playerObj = _transform.Find("rolePage").gameObject;
        this._addFriendBtn = _transform.Find("rolePage/addFriendBtn").GetComponent<UIButton>();
         _playerName = _playerObj.transform.Find("playerName").GetComponent<UILabel>();
        _playerLv = _playerObj.transform.Find("playerLv").GetComponent<UILabel>();
        _playerPower = _playerObj.transform.Find("uFight").GetComponent<UILabel>();
        

        _playerWeapon1 = new WeaponIcon(_playerObj.transform.Find("weapon1"));

        Transform[] equips = TransformUtil.getChildsByPreName(_playerObj.transform.Find("equip"), "equip", 1);
        _equipPoint = new RoleEquipIcon[equips.Length];
        for (int i = 0; i < equips.Length; ++i)
        {
            // Each slot is renamed to its 1-based position (the third becomes "3") and stays
            // hidden until createEquipment fills it.
            equips[i].name = string.Empty + (i + 1);
            _equipPoint[i] = new RoleEquipIcon(equips[i]);
            _equipPoint[i].onPress = this.EquipClickHandler;
            equips[i].gameObject.SetActive(false);
        }

        _equipTip = new RoleEquipIcon(_transform.Find("equipTip"));
        _equipTip.tf.gameObject.SetActive(false);
        _jewelGrid = _transform.Find("equipTip/jewel").GetComponent<UIGrid>();
        _jewelIcon = TransformUtil.getChildComponentByPreName<UISprite>(_jewelGrid.transform, "jewel", 0);

        _funnelObj = _transform.Find("funnelPage").gameObject;
        _funnelIcon = new FunnelIcon(_funnelObj.transform.Find("center"));
        _funnelHp = _funnelObj.transform.Find("baseHp").GetComponent<UILabel>();
        _funnelAtt = _funnelObj.transform.Find("baseatt").GetComponent<UILabel>();
        _funnelAttrInfo = TransformUtil.getChildComponentByPreName<UILabel>(_funnelObj.transform.Find("attrInfo"), "attrInfo", 1);
        _funnelAttrGrid = _funnelObj.transform.Find("attrInfo").GetComponent<UIGrid>();

        _mainTabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("top").transform, "tab", 0);
        // Cleared before the onChange handlers are added, so nothing fires here; the first
        // updateByModle then finds it off and turns it on, which triggers tabChangeHandler.
        _mainTabs[0].value = false;

        _heroObj = _transform.Find("heroPage").gameObject;
        Transform[] heroItem = TransformUtil.getChildsByPreName(_heroObj.transform, "heroReadyFight", 0);
        _heroIcon = new List<HeroIcon>();
        if(heroItem !=null)
        {
            for (int i = 0; i < heroItem.Length;i++)
            {
                _heroIcon.Add(new HeroIcon(heroItem[i]));
            }
        }

        foreach (UIToggle tab in _mainTabs)
        {
            EventDelegate.Add(tab.onChange, new EventDelegate(tabChangeHandler));
        }
        _pageObj = new List<GameObject>() {
           _playerObj,
           _funnelObj,
           _heroObj
        };
        EventDelegate.Add(_addFriendBtn.onClick, addFriendHandler);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);

        // Any other kind of data leaves _roleData null and the window as it was.
        _roleData = null;
        if (initData != null && initData is PlayerRoleData)
        {
            _roleData = initData as PlayerRoleData;
        }
        if (_roleData == null)
        {
            return;
        }
        // Reset so MainSelectPage(0) is not skipped when the role page was already showing for
        // earlier data.
        this._currIndex = -1;
        // If tab 0 is already on, the page is selected directly; otherwise turning it on leads to
        // tabChangeHandler.
        if (_mainTabs[0].value)
        {
            MainSelectPage(0);
        }
        else
        { 
            _mainTabs[0].value = true;
        }

        _addFriendBtn.gameObject.SetActive(true);
    }

    private void tabChangeHandler()
    {
        // onChange also runs for the toggle being turned off; only the toggle that became on
        // selects a page.
        if (!UIToggle.current.value)
        {
            return;
        }
        // The tab's position in _mainTabs is used as the page index.
        int index = CollectionUtil.getIndexOfInArray<UIToggle>(_mainTabs, UIToggle.current);
        MainSelectPage(index);
    }

    private void MainSelectPage(int idx)
    {
        if (_currIndex == idx)
        {
            return;
        }
        _currIndex = idx;
        this.showPageByIdx(idx);
        // Tab 0 maps to case 1 (role), tab 1 to case 2 (funnel), tab 2 to case 3 (heroes).
        switch (idx+1)
        {
            case 1:
                this.showRole();
                break;
            case 2:
                // With no funnel the window falls back to the role page; _currIndex goes back to
                // -1 so a later select of page 0 is not skipped.
                if (_roleData.curFunnel == null)
                {
                    ToolTipManager.instance.showNormalMes("对方没有装备浮游炮！");
                    _currIndex = -1;
                    _mainTabs[0].value = true;
                    showPageByIdx(0);
                    return;
                }
                this.showFunnel();
                break;
            case 3:
                this.showHero();
                break;
            default:
                break;
        }
    }

   

    private void showPageByIdx(int idx)
    {
        for (int i = 0; i < _pageObj.Count; ++i)
        {
            _pageObj[i].SetActive(i == idx);
        }
    }

    private void showRole()
    {
        // The model arrives later in loadedModle, with the role config id passed through as its
        // second argument.
        ResManager.instance.load("model_hero_" + _roleData.roleConfig.model, loadedModle,_roleData.roleConfig.id);
        _playerName.text = _roleData.rName;
        _playerLv.text = "Lv" + _roleData.lv;
        _playerPower.text = string.Empty + _roleData.fightPow;
        // Only the first weapon slot is shown.
        _playerWeapon1.updateByData(_roleData.weapons[0], 0);
        this.createEquipment(_roleData);
    }

    private void showFunnel()
    {
        FunnelData funnelData = _roleData.curFunnel;
        _funnelHp.text =  funnelData.hp + string.Empty;
        _funnelAtt.text =  funnelData.att + string.Empty;
        _funnelIcon.updateByData(funnelData);
        // Label i shows attribute type i+1; types missing from attrDic hide their label. For
        // example, keys 1 and 3 show labels 0 and 2 and hide label 1, and the grid repositions to
        // close the gap.
        for( int i= 0; i< _funnelAttrInfo.Length;i++)
        {
            if(funnelData.attrDic.ContainsKey(i+1))
            {
                _funnelAttrInfo[i].gameObject.SetActive(true);
                PaoAttrConfig pconfig = GameData.instance.configData.getFunnelAttrByType(i + 1);
                float maxValue = FunnelUI.getMaxAttrValue(pconfig.baseValue, funnelData.lv);
                // The colour comes from comparing the value with the maximum for the funnel's
                // level; "[-]" closes the NGUI colour tag.
                _funnelAttrInfo[i].text = FunnelUI.getAttrColor(maxValue, funnelData.attrDic[i + 1]) + pconfig.desc + "：" + funnelData.attrDic[i + 1] + "[-]";
            }
            else
            {
                _funnelAttrInfo[i].gameObject.SetActive(false);
            }
        }
        _funnelAttrGrid.repositionNow = true;
    }

    private void showHero()
    {
        
        if(_roleData.otherHeroLisFromSvr.Count == 0)
        {
            for(int i = 0;i< _heroIcon.Count;i++)
            {
               _heroIcon[i].transform.gameObject.SetActive(false) ;
            }
        }

        // Icons are filled in list order and the rest hidden: with 2 heroes and 4 icons, icons 0
        // and 1 show data and 2 and 3 are hidden.
        for(int i = 0;i< _heroIcon.Count;i++)
        {
            if(_roleData.otherHeroLisFromSvr.Count > i)
            {
                _heroIcon[i].transform.gameObject.SetActive(true);
                _heroIcon[i].updateByData(_roleData.otherHeroLisFromSvr[i]);
            }else
            {
                _heroIcon[i].transform.gameObject.SetActive(false);
            }
        }
    }

    private void createEquipment(PlayerRoleData data)
    {
        RoleEquip[] equips = data.equips;
        // Each equip goes into the slot of the same index, so data.equips must not have more
        // entries than there are slots.
        for (int i = 0; i < equips.Length; ++i)
        {
            _equipPoint[i].UpdateByData(equips[i], 0);
            _equipPoint[i].tf.gameObject.SetActive(true);
        }
    }

    private void OpenEquipTip(RoleEquip equip)
    {
        _equipTip.UpdateByData(equip, 0);
        GoodsConfig config = null;
        for (int i = 0; i < equip.socks.Length; ++i)
        {
            // If the socket count differs from the number of jewel icons, the loop stops before
            // touching any icon, so the icons keep their earlier state.
            if(equip.socks.Length != _jewelIcon.Length)
            {
                break;
            }

            // A socket value of 0 counts as empty and hides its icon.
            _jewelIcon[i].gameObject.SetActive(equip.socks[i] != 0);
            if (equip.socks[i] == 0)
            {
                continue;
            }
            config = GameData.instance.configData.getGoodsConfigByID(equip.socks[i]);
            IconMananger.instance.updateGoods(_jewelIcon[i], config);
        }
        _jewelGrid.repositionNow = true;
    }

    private void EquipClickHandler(RoleEquipIcon obj, bool state)
    {
        // A press (true) fills the tip with that equip, shows it and hides the model; a release
        // (false) hides the tip and shows the model again.
        if (state)
        {
            OpenEquipTip(obj.equip);
        }
        _equipTip.tf.gameObject.SetActive(state);
        _modelPos.SetActive(!state);
    }

    private void loadedModle(object res, object configID)
    {
        // Clears the earlier model so showing the role again does not stack models.
        TransformUtil.destroyAllChild(_modelPos.transform);

        GameObject obj = NGUITools.AddChild(_modelPos, res as GameObject);
        obj.transform.localPosition = Vector3.zero;
        // Scaled up by 360 and turned 180 degrees about Y.
        obj.transform.localScale = new Vector3(360, 360, 360);
        obj.transform.eulerAngles = new Vector3(0, 180, 0);

        this._model = obj;
        if (_model != null)
        {
            
            WingData wingData = _roleData.curWingData;
            if (wingData != null)
            {
                MoveAction.setBackEffect(_roleData.currWingId, wingData.starLv, _model.transform);
            }

            if (_roleData != null)
            {
                MoveAction.setRoleSkin(_roleData.faceName, _model.transform);
            }

        }
        // Applied after the wing effect and skin are attached, so they receive the UI3D layer too.
        NGUITools.SetLayer(obj, LayerMask.NameToLayer("UI3D"));

        PlayerRoleData roleData = _roleData;
        // The weapon model id is looked up from the first weapon's config; loadedWeaponRes
        // attaches the result.
        if (roleData.weapons[0] != null)
        {
            WeaponConfig wConfig = roleData.weapons[0].config;
            WeaponModel wm = GameData.instance.configData.getWeaponModelConfig(wConfig.model);
            ResManager.instance.load("Weapon" + wm.modleID, loadedWeaponRes);
        }

        // The funnel model is loaded only when the funnel server id is positive.
        if (_roleData.curFunnelServerId > 0)
        {
            FunnelData data = _roleData.curFunnel;
            ResManager.instance.load("Weapon" + data.config.model, loadedAssWeaponRes);
        }

        Animator animator = _model.GetComponent<Animator>();
        if (animator != null && roleData.weapons[0] != null)
        {
            // The animator's "guntype" parameter is set to the first weapon's config type.
            animator.SetInteger("guntype", roleData.weapons[0].config.type);
        }
    }

    private void loadedWeaponRes(object res, object p1)
    {
        if (_model == null)
        {
            return;
        }
        // Each hand bone is looked up under "Bip01" first, then under "Bip001".
        Transform rHand = TransformUtil.GetTransform(_model.transform, "Bip01 R Hand");
        Transform lHand = TransformUtil.GetTransform(_model.transform, "Bip01 L Hand");

        if (rHand == null)
        {
            rHand = TransformUtil.GetTransform(_model.transform, "Bip001 R Hand");
        }
        if (lHand == null)
        {
            lHand = TransformUtil.GetTransform(_model.transform, "Bip001 L Hand");
        }

        GameObject ppP = res as GameObject;

        GameObject r = GameObject.Instantiate(ppP, rHand.position, rHand.rotation) as GameObject;
        NGUITools.SetLayer(r, LayerMask.NameToLayer("UI3D"));
        r.transform.parent = rHand.transform;
        r.transform.localScale = Vector3.one;
        r.transform.localPosition = Vector3.zero;
        r.transform.localEulerAngles = new Vector3(-9, -90, -90);


        PlayerRoleData roleData = _roleData;
        if (roleData.weapons[0] != null)
        {
            WeaponConfig wConfig = roleData.weapons[0].config;
            // Weapon types above 10 also get a second copy in the left hand, with its own
            // rotation.
            if (wConfig.type > 10)
            {
                GameObject lp = GameObject.Instantiate(ppP, lHand.position, lHand.rotation) as GameObject;
                NGUITools.SetLayer(lp, LayerMask.NameToLayer("UI3D"));

                lp.transform.parent = lHand.transform;
                lp.transform.localScale = Vector3.one;
                lp.transform.localPosition = Vector3.zero;
                lp.transform.localEulerAngles = new Vector3(0, -90, 90);
            }
        }

    }

    #region funnel
    private void loadedAssWeaponRes(object res, object p1)
    {
        if (_model == null)
        {
            return;
        }

        GameObject ppP = res as GameObject;
        GameObject obj = GameObject.Instantiate(ppP, _model.transform.position, _model.transform.rotation) as GameObject;
        obj.transform.parent = _model.transform;
        // Translate defaults to the object's local space, so the offset follows the model's
        // orientation.
        obj.transform.Translate(-0.6f, 1.2f, 0.5f);

        WeaponAction.addAssitTween(obj.gameObject);

        NGUITools.SetLayer(obj, LayerMask.NameToLayer("UI3D"));
    }
    #endregion

    private void addFriendHandler()
    {

        // If the player is already a friend, a tip is shown and no request is sent.
        if(GameData.instance.myPlayer.friendMan.getFriendByID(_roleData.rid) != null)
        {
            ToolTipManager.instance.showNormalMes("已经是好友关系");
            return;
        }
        // The button stays hidden until the next updateByModle shows it again.
        _addFriendBtn.gameObject.SetActive(false);
        NetManager.instance.sendProtoParams(683u, _roleData.rid);
    }
}
