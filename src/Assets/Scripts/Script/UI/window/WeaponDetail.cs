/*
 * Runs a tabbed weapon window with three pages: a weapon list grouped by unlock level, a
 * strengthen page for the equipped main gun, and a promote page that rolls crit, add and absorb
 * bonuses. initComponent looks up every widget once and routes the buttons to BtnClickHandler,
 * updateByModle picks the opening tab, and each tab change goes through SelectPage, which shows
 * one page and rebuilds it. Player actions send numbered protocol messages through NetManager, and
 * the results come back as update events whose handlers refresh the pages. The shared state is
 * _currGun, selectResearch and the static hurt values, which the research handlers read.
 * GunResearchIcon shows the three research stats for one before or after panel.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponDetail : WindowBase
{
    /// <summary>
    /// Page indices, also used as indices into _tabs, so the tab children must be ordered weapon,
    /// strengthen, promote for tabChangeHandler to open the matching page.
    /// </summary>
    public const int WEAPON = 0;
    public const int STRENG = 1;
    public const int PROMOTE = 2;
    /// <summary>
    /// Title text put on the strengthen page, and on the promote page for the main gun.
    /// </summary>
    public const string mainStr = "全部主武器";
    public const string AssistStr = "全部浮游炮";
    private UIToggle[] _tabs;
    private GameObject _promoteSelected;
    
    private GameObject _gunItem;
    private GameObject _proMessageBox;
    private UIButton _proOkBtn;
    private UIButton _proCloseBtn;

    private GameObject _promotePage;
    private WeaponIcon _promoteIcon;
    private UILabel _promoteTitle;
    private GunResearchIcon _afterPro;
    private GunResearchIcon _beforePro;
    private UIButton _normalBtn;
    private UIButton _platinaBtn;
    private UIButton _extremeBtn;
    private UIButton _promoteBtn;
    private GameObject _promoteObj;
    private UILabel _needGold;
    private UILabel _haveGold;
    private UIEventListener _addBtn;
    private UIEventListener _subBtn;
    private UIEventListener _critBtn;
    private UILabel _lower;
    private UILabel _higher;
    private UILabel _medium;
    /// <summary>
    /// Research results: GunsResearchOk subtracts the role's stored gun1 values from these to show
    /// the change, and RequestGunsResearch copies them into the role when the player confirms.
    /// </summary>
    public static int critHurt;
    public static int addHurt = 0;
    public static int absorbHurt;

    private GameObject _strengPage;
    private WeaponIcon _strengBefore;
    private WeaponIcon _strengAfter;
    private UIButton _strengBtn;
    private UIButton _returnBtn;
    private UILabel _strengMoney;
    /// <summary>
    /// Rounded strengthen cost computed by InitialStreng; BtnClickHandler checks gold against it
    /// before sending the request.
    /// </summary>
    private int _strengMoneyValue;
    private UILabel _strengTitle;
    private UILabel _strengMyGold;

    private GameObject _weaponPage;
    private UIButton _equipBtn;
    private UIButton _wbuyBtn;
    private UIScrollView _gunsView;
    private UIGrid _lockGrid;
    private GameObject _weaponLockItem;
    private UIScrollBar _viewBar;

    private GameObject _detailPage;
    private WeaponIcon _detailMes;
    private UIButton _dequipBtn;
    private UIButton _dreturnBtn;
    private UIButton _dbuyBtn;

    private GameObject _comparePage;
    private WeaponIcon _one;
    private WeaponIcon _two;
    private UIButton _compareClose;
    /// <summary>
    /// Icon last picked by selectGuns, or defaulted by InitialLockItem to the bought or equipped
    /// gun; the equip and buy actions read its config id.
    /// </summary>
    private WeaponIcon _currGun;
    private List<WeaponIcon> _allGuns;
    private int _selectPage = 0;
    /// <summary>
    /// One-based gun type, used as weapons[isMainGun - 1]; updateByModle resets it to 1, the main
    /// gun.
    /// </summary>
    private int isMainGun = 1;
    /// <summary>
    /// Chosen research tier: 0 none, 1 normal paid in gold, 2 platina and 3 extreme paid in
    /// diamonds.
    /// </summary>
    private int selectResearch;

    /// <summary>
    /// Lock row that holds the default gun; InitialGuns scrolls the list to it after a rebuild.
    /// </summary>
    private GameObject defaultObj;
    private GameObject _weaponEffect;
    private GameObject _changedGunTip;

    //升级界面的数据
    private WeaponSpecialtyConfig _weaponSpecialty;
    private float moveSplit = 0.178f;
    /// <summary>
    /// Set by GunsActiveSucceed so the next list rebuild focuses the gun just bought instead of the
    /// equipped one.
    /// </summary>
    private bool isBuyGunSucceed;

    /// <summary>
    /// Finds widgets by fixed child paths; if a child is renamed, Find returns null and the access
    /// that follows throws, so the prefab layout and these paths must change together.
    /// </summary>
    public override void initComponent()
    {
        base.initComponent();

        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("tabs").transform, "tab");
        
        _weaponLockItem = _transform.Find("weapon").gameObject;
        _weaponEffect = _transform.Find("weaponEffect").gameObject;
        _weaponEffect.SetActive(false);
        _changedGunTip = _transform.Find("changedGunTip").gameObject;
        _changedGunTip.SetActive(false);


        _proMessageBox = _transform.Find("proMessageBox").gameObject;
        _proMessageBox.SetActive(false);
        _proOkBtn = _transform.Find("proMessageBox/okBtn").GetComponent<UIButton>();
        _proCloseBtn = _transform.Find("proMessageBox/closeBtn").GetComponent<UIButton>();
        _promoteSelected = _transform.Find("promoteSelect").gameObject;
        _gunItem = _transform.Find("gunItem").gameObject;
        _gunItem.SetActive(false);

        //武器界面
        _weaponPage = _transform.Find("page/weaponPage").gameObject;

        _equipBtn = _weaponPage.transform.Find("equipBtn").GetComponent<UIButton>();
        _wbuyBtn = _weaponPage.transform.Find("buyBtn").GetComponent<UIButton>();
        _gunsView = _weaponPage.transform.Find("view").GetComponent<UIScrollView>();
        _viewBar = _weaponPage.transform.Find("viewBar").GetComponent<UIScrollBar>();
        _lockGrid = _weaponPage.transform.Find("view/lockGrid").GetComponent<UIGrid>();


        //强化界面
        _strengPage = _transform.Find("page/strengPage").gameObject;
        _strengBefore = new WeaponIcon(_strengPage.transform.Find("before"));
        _strengBefore.isShowLv = true;
        _strengAfter = new WeaponIcon(_strengPage.transform.Find("after"));
        _strengAfter.isShowLv = true;
        _strengBtn = _strengPage.transform.Find("strengBtn").GetComponent<UIButton>();
        _returnBtn = _strengPage.transform.Find("returnBtn").GetComponent<UIButton>();
        _strengMoney = _strengPage.transform.Find("after/strengMoney").GetComponent<UILabel>();
        _strengTitle = _strengPage.transform.Find("title").GetComponent<UILabel>();
        _strengMyGold = _strengPage.transform.Find("myGold").GetComponent<UILabel>();

        //升级界面
        _promotePage = _transform.Find("page/promotePage").gameObject;
        _beforePro = new GunResearchIcon(_promotePage.transform.Find("before"));
        _afterPro = new GunResearchIcon(_promotePage.transform.Find("after"));
        _normalBtn = _promotePage.transform.Find("normalBtn").GetComponent<UIButton>();
        _platinaBtn = _promotePage.transform.Find("platinaBtn").GetComponent<UIButton>();
        _extremeBtn = _promotePage.transform.Find("extremeBtn").GetComponent<UIButton>();
        _promoteBtn = _promotePage.transform.Find("promoteBtn").GetComponent<UIButton>();
        _promoteObj = _promotePage.transform.Find("promoteObj").gameObject;
        _needGold = _promoteObj.transform.Find("needLabel").GetComponent<UILabel>();
        _haveGold = _promoteObj.transform.Find("haveLabel").GetComponent<UILabel>();

        _promoteIcon = new WeaponIcon(_promotePage.transform.Find("promote"));
        _addBtn = _promotePage.transform.Find("promote/addBtn").GetComponent<UIEventListener>();
        _subBtn = _promotePage.transform.Find("promote/subBtn").GetComponent<UIEventListener>();
        _critBtn = _promotePage.transform.Find("promote/critBtn").GetComponent<UIEventListener>();
        _lower = _promotePage.transform.Find("lowerSpecialty").GetComponent<UILabel>();
        _higher = _promotePage.transform.Find("higherSpecialty").GetComponent<UILabel>();
        _medium = _promotePage.transform.Find("mediumSpecialty").GetComponent<UILabel>();
        _promoteTitle = _promotePage.transform.Find("promote/title").GetComponent<UILabel>();

        //详情界面
        _detailPage = _transform.Find("page/detailPage").gameObject;
        _detailMes = new WeaponIcon(_detailPage.transform.Find("gunMes"));
        _dreturnBtn = _detailPage.transform.Find("returnBtn").GetComponent<UIButton>();


        //对比界面
        _comparePage = _transform.Find("comparePage").gameObject;
        _dequipBtn = _comparePage.transform.Find("two/equipBtn").GetComponent<UIButton>();
        _dbuyBtn = _comparePage.transform.Find("two/buyBtn").GetComponent<UIButton>();
        _one = new WeaponIcon(_comparePage.transform.Find("one"));
        _two = new WeaponIcon(_comparePage.transform.Find("two"));
        _compareClose = _comparePage.transform.Find("closeBtn").GetComponent<UIButton>();

        _allGuns = new List<WeaponIcon>();
        // Clearing the first tab before the handlers are attached means that when updateByModle
        // later turns a tab on, the change fires onChange and opens the page.
        _tabs[0].value = false;
        foreach (UIToggle toggle in _tabs)
        {
            // Every tab shares one handler, which uses UIToggle.current to tell which tab changed.
            EventDelegate.Add(toggle.onChange, new EventDelegate(tabChangeHandler));
        }
        EventDelegate.Add(_equipBtn.onClick, BtnClickHandler);
        EventDelegate.Add(_strengBtn.onClick, BtnClickHandler);
        EventDelegate.Add(_returnBtn.onClick, BtnClickHandler);
        
        EventDelegate.Add(_dequipBtn.onClick, BtnClickHandler);
        EventDelegate.Add(_dreturnBtn.onClick, BtnClickHandler);
        EventDelegate.Add(_dbuyBtn.onClick, BtnClickHandler);

        EventDelegate.Add(_wbuyBtn.onClick, BtnClickHandler);
        EventDelegate.Add(_compareClose.onClick, BtnClickHandler);
        EventDelegate.Add(_normalBtn.onClick, BtnClickHandler);
        EventDelegate.Add(_platinaBtn.onClick, BtnClickHandler);
        EventDelegate.Add(_extremeBtn.onClick, BtnClickHandler);
        EventDelegate.Add(_promoteBtn.onClick, BtnClickHandler);
        // The confirm and close buttons of the research box share RequestGunsResearch, which tells
        // them apart by UIButton.current.
        EventDelegate.Add(_proOkBtn.onClick, RequestGunsResearch);
        EventDelegate.Add(_proCloseBtn.onClick, RequestGunsResearch);
        // Server results arrive as these events: strengthen done, equip done, purchase done and
        // research rolled.
        addUpdateEvent("weapon_data_change", weaponChangeHandler);
        addUpdateEvent("weapon_equip_change", weaponEquipHandler);
        addUpdateEvent("guns_active_succeed", GunsActiveSucceed);
        addUpdateEvent("guns_research_ok", GunsResearchOk);
    }

    /// <summary>
    /// initData, when not null, must be a boxed int page index from 0 to 2, or the cast throws. An
    /// already-on toggle raises no onChange, so in that case SelectPage is called directly;
    /// otherwise turning the tab on runs tabChangeHandler. Example: initData 1 with tab 1 off sets
    /// it on, then tabChangeHandler calls SelectPage(1).
    /// </summary>
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        isBuyGunSucceed = false;

        _weaponEffect.SetActive(false);

        gunActiveButtonTips();

        _selectPage = 0;
        isMainGun = 1;
        if (initData != null)
        {
            _selectPage = (int)initData;
        }
        if (_tabs[_selectPage].value)
        {
            SelectPage(_selectPage);   
        }
        else
        {
            _tabs[_selectPage].value = true;
        }
    }

    protected override void closeWin()
    {
        base.closeWin();
    }

    private void SucceedPlayEffect()
    {
        TransformUtil.playParticle(_weaponEffect, 1.0f, null);
    }

    /// <summary>
    /// Dispatches by comparing UIButton.current to each button field; initComponent registers each
    /// of these buttons once.
    /// </summary>
    private void BtnClickHandler()
    {
        if (UIButton.current == _equipBtn)
        {//装备
            if (_currGun == null)
                return;
            NetManager.instance.sendProtoParams(307u, _currGun.config.id);
        }
        else if (UIButton.current == _strengBtn)
        {
            // Example: 500 gold with a cost of 600 gives -100, so a tip shows and nothing is sent.
            if (GameData.instance.myPlayer.gold - _strengMoneyValue < 0)
            {
                ToolTipManager.instance.showNormalMes("金币不足");
                return;
            }
            WeaponSuccessConfig config = GameData.instance.configData.getWeaponSuccess(GameData.instance.myPlayer.role.gun1Lv);
            // A cost of zero or less in the config for the current level marks the strengthen cap.
            if (config != null && config.cost <= 0)
            {
                ToolTipManager.instance.showNormalMes("强化等级到达上限！");
                return;
            }
            // The next level, gun1Lv + 1, may not exceed the player level: with player level 10
            // and gun1Lv 10, 10 < 11 blocks the request.
            if (GameData.instance.myPlayer.playerLevel < GameData.instance.myPlayer.role.gun1Lv+1)
            {
                ToolTipManager.instance.showNormalMes("强化等级不能高于角色等级");
                return;
            }
			// The request carries no argument; success comes back as weapon_data_change.
			NetManager.instance.sendProtoParams(304u);
        }
        else if (UIButton.current == _returnBtn)
        {
            SelectPage(WEAPON);
        }
        else if (UIButton.current == _dequipBtn)
        {
            if (_currGun == null)
                return;
            NetManager.instance.sendProtoParams(307u, _currGun.config.id);
        }
        else if (UIButton.current == _dreturnBtn)
        {
            _detailPage.SetActive(false);
            _weaponPage.SetActive(true);
        }
        else if (UIButton.current == _dbuyBtn)
        {
            BuyGunHandler();
        }
        else if (UIButton.current == _wbuyBtn)
        {
            BuyGunHandler();
        }
        else if (UIButton.current == _compareClose)
        {
            _comparePage.SetActive(false);
            _weaponPage.SetActive(true);
        }
        else if (UIButton.current == _promoteBtn)
        {
            // Ignores the click until a tier is chosen and InitialReSearch has loaded a specialty
            // config.
            if (selectResearch <= 0)
                return;
            if (_weaponSpecialty == null)
                return;
           
            if (selectResearch == 1)
            {
                if (GameData.instance.myPlayer.gold - _weaponSpecialty.lowerSpecialty < 0)
                {
                    ToolTipManager.instance.showNormalMes("金币不足");
                    return;
                }
            }
            else if (selectResearch == 2)
            {
                // Tiers 2 and 3 are checked against diamond alone, using the medium and higher
                // prices.
                if (GameData.instance.myPlayer.diamond - _weaponSpecialty.mediumSpecialty < 0)
                {
                    ToolTipManager.instance.showNormalMes("钻石不足");
                    return;
                }
            }
            else if (selectResearch == 3)
            {
                if (GameData.instance.myPlayer.diamond - _weaponSpecialty.higherSpecialty < 0)
                {
                    ToolTipManager.instance.showNormalMes("钻石不足");
                    return;
                }
            }
            // Sends the tier number; the rolled result comes back as guns_research_ok.
            NetManager.instance.sendProtoParams(310u, selectResearch);
        }
        else if (UIButton.current == _normalBtn)
        {
            selectResearch = 1;
            selectedThePromote(_normalBtn.gameObject);
        }
        else if (UIButton.current == _platinaBtn)
        {
            // selectedThePromote resets selectResearch to 1, so tiers 2 and 3 must be assigned
            // after the call or they would be overwritten.
            selectedThePromote(_platinaBtn.gameObject);
            selectResearch = 2;
        }
        else if (UIButton.current == _extremeBtn)
        {
            selectedThePromote(_extremeBtn.gameObject);
            selectResearch = 3;
        }
    }

    /// <summary>
    /// The left panel shows the equipped main gun, or the selected gun itself when nothing is
    /// equipped. The right panel shows the selected gun as fresh level-0 data, and its icon flags
    /// decide which of the buy and equip buttons appear.
    /// </summary>
    private void initialCompare()
    {
        if (_currGun == null)
            return;
        WeaponData mainWeapon = GameData.instance.myPlayer.role.weapons[0];
        WeaponData assistWeapon = new WeaponData(_currGun.config.id, 0, _currGun.config, 0);
        _one.updateByData((mainWeapon == null ? assistWeapon : mainWeapon), 0);
        _two.updateByData(assistWeapon, 0);
        _comparePage.SetActive(true);
        setMainBtnState(_two);

    }
    /// <summary>
    /// onChange fires for the tab turning off as well as for the one turning on; the first check
    /// drops the turn-off call so each click opens only one page.
    /// </summary>
    private void tabChangeHandler()
    {
        if (!UIToggle.current.value)
            return;
        int index = CollectionUtil.getIndexOfInArray<UIToggle>(_tabs, UIToggle.current);
		// Until a main gun is equipped, only the weapon list tab can open.
		if (GameData.instance.myPlayer.role.weapons[0] == null && index != 0) 
		{
			ToolTipManager.instance.showNormalMes("请装备主武器");
			return;
		}
        SelectPage(index);
    }

    /// <summary>
    /// Each price row is read as [kind, item id, amount]. Kind 1 is compared against gold; any
    /// other kind is compared against the bag count of the item id. Example: a row {1, x, 300} with
    /// 200 gold gives -100, so "金币不足" shows. Every row must pass before message 315 is sent with
    /// the gun id.
    /// </summary>
    private void BuyGunHandler()
    {
        if (_currGun == null)
            return;
        for (int i = 0; i < _currGun.config.price.Length; i++)
        {
            if (_currGun.config.price[i][0] == 1)
            {//金币不足
                if (GameData.instance.myPlayer.gold - _currGun.config.price[i][2] < 0)
                {
                    ToolTipManager.instance.showNormalMes("金币不足");
                    return;
                }
            }
            else
            {//道具不足
                if (GameData.instance.myPlayer.bag.getGoodsNumByConfigID(_currGun.config.price[i][1]) - _currGun.config.price[i][2] < 0)
                {
                    GoodsConfig config = GameData.instance.configData.getGoodsConfigByID(_currGun.config.price[i][1]);
                    ToolTipManager.instance.showNormalMes(config.name + "不足");
                    return;
                }
            }
           
        }
        NetManager.instance.sendProtoParams(315u, _currGun.config.id);
    }

    /// <summary>
    /// checkLimitMsg(level, 25) is true below level 25: level 24 is refused and the previous tab is
    /// turned back on, while level 25 opens the promote page.
    /// </summary>
    private void SelectPage(int idx)
    {
        if (idx == PROMOTE && checkLimitMsg(GameData.instance.myPlayer.playerLevel, 25))
        {
            ToolTipManager.instance.showNormalMes("主角达到25级后开放");
            _tabs[_selectPage].value = true;
            return;
        }
        // The detail and compare overlays are hidden on every switch, so a page always opens in
        // its base view.
        _selectPage = idx;
        _strengPage.SetActive(STRENG == idx);
        _promotePage.SetActive(PROMOTE == idx);
        _weaponPage.SetActive(WEAPON == idx);
        _detailPage.SetActive(false);
        _comparePage.SetActive(false);
        switch (idx)
        {
            case WEAPON:
                // The weapon list is built over several frames, so it runs as a coroutine.
                StartCoroutine(InitialGuns(isMainGun));
                break;
            case STRENG:
                InitialStreng(isMainGun);
                break;
            case PROMOTE:
                InitialPromote(isMainGun);
                break;
        }
    }

    /// <summary>
    /// For each unlock config, fetches the guns of the given type at that lock level and skips
    /// levels with none. Each row is named with a zero-padded id, for example 42 becomes "00042",
    /// so names compare in numeric order. Old rows are destroyed and _allGuns is cleared first, so
    /// repeated calls do not stack icons.
    /// </summary>
    IEnumerator InitialGuns(int type)
    {
        ResetTheSelected();
        WeaponUnlockConfig[] unlock = GameData.instance.configData.getAllWeaponUnlock();
        GameObject gunObj = null;
        TransformUtil.destroyAllChild(_lockGrid.transform);
        _allGuns.Clear();
        int unlockIndex = 1;
        for (int i = 0; i < unlock.Length; i++)
        {
            List<WeaponConfig> configs = GameData.instance.configData.getGunsByWMainAndLockLv(type, unlock[i].id);
        
            if (configs.Count <= 0)
                continue;
            gunObj = NGUITools.AddChild(_lockGrid.gameObject, _weaponLockItem);
            gunObj.SetActive(true);
            gunObj.name = string.Format("{0:D5}", unlock[i].id);
            StartCoroutine(InitialLockItem(gunObj, unlock[i], configs, unlockIndex++));
            // Waits a frame per row before repositioning the grid, so the new child is in place.
            yield return 0;
            _lockGrid.repositionNow = true;
        }
        yield return 0;
        if (defaultObj != null)
        {
            _gunsView.ResetPosition();
            yield return 0;
            // Scrollbar value = the row's distance from the top / the full grid travel. Example:
            // cellHeight 200, five rows, row y = -400 gives 400 / (200 * 4) = 0.5.
            _viewBar.value = Math.Abs(defaultObj.transform.localPosition.y) / (_lockGrid.cellHeight * (_lockGrid.GetChildList().Count - 1));
        }

    }

    /// <summary>
    /// Marks the row unlocked when the player level reaches unlock.unlock, then adds one icon per
    /// gun at 0.7 scale. While adding icons it picks the default: right after a purchase, the icon
    /// whose id matches _currGun; otherwise the icon of the equipped gun of the current type.
    /// </summary>
    IEnumerator InitialLockItem(GameObject obj, WeaponUnlockConfig unlock, List<WeaponConfig> configs, int index)
    {
        UIGrid grid = obj.transform.Find("grid").GetComponent<UIGrid>();
        UILabel unlockLv = obj.transform.Find("unlocklv").GetComponent<UILabel>();
        UILabel unlockTxt = obj.transform.Find("unlockTxt").GetComponent<UILabel>();
        unlockLv.text = unlock.unlock + string.Empty;
        if (GameData.instance.myPlayer.playerLevel >= unlock.unlock)
        {
            unlockTxt.text = "已解锁";
            unlockTxt.color = Color.green;
        }
        else
        {
            unlockTxt.text = "未解锁";
            unlockTxt.color = Color.red;
        }


        GameObject childObj = null;
        WeaponIcon icon = null;
        for (int i = 0; i < configs.Count; i++)
        {
            childObj = NGUITools.AddChild(grid.gameObject, _gunItem);
            childObj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            childObj.name = configs[i].id + string.Empty;
            childObj.SetActive(true);
            icon = new WeaponIcon(childObj.transform);
            
            icon.updateByData(new WeaponData(configs[i].id, 0, configs[i],0), 0);
            icon.onClick = selectGuns;
            if (isBuyGunSucceed && _currGun != null && _currGun.config.id == configs[i].id)
            {
                // Cleared on the first match so the purchase focus is used only once.
                isBuyGunSucceed = false;
                defaultObj = grid.transform.parent.gameObject;
                _currGun = icon;
            }
            else if (!isBuyGunSucceed && GameData.instance.myPlayer.role.weapons[isMainGun - 1] != null && GameData.instance.myPlayer.role.weapons[isMainGun - 1].config.id == configs[i].id)
            {
                defaultObj = grid.transform.parent.gameObject;
                _currGun = icon;
            }
            _allGuns.Add(icon);
        }
        // Repositions a frame later so the icons added above are laid out.
        yield return 0 ;
        grid.repositionNow = true;
    }

    /// <summary>
    /// Always shows the main gun, weapons[0], whatever the type, and writes role.gun1Lv into its
    /// strengthenLevel. Cost = config cost * quality rate, for example 1000 * 1.5 = 1500. The
    /// stored value is rounded by Convert.ToInt32, so halves go to the nearest even number.
    /// </summary>
    private void InitialStreng(int type)
    {
        WeaponData data = GameData.instance.myPlayer.role.weapons[0];
        data.strengthenLevel = GameData.instance.myPlayer.role.gun1Lv;
        _strengTitle.text = mainStr;
        _strengMyGold.text = string.Empty + GameData.instance.myPlayer.gold;
        WeaponSuccessConfig config = GameData.instance.configData.getWeaponSuccess(GameData.instance.myPlayer.role.gun1Lv);
        
        _strengBefore.updateByData(data, 0);
        if (GameData.instance.myPlayer.role.gun1Lv < GameData.instance.configData.getWeaponSuccessMax())
        {
            float rate = GameData.instance.configData.getWeaponStrengPriceRate(data.config.quality);
            _strengMoney.text = string.Empty + config.cost*rate;

            _strengMoneyValue =System.Convert.ToInt32(config.cost*rate);
            _strengAfter.transform.gameObject.SetActive(true);
            _strengAfter.updateByData(data.clone(), 1);
        }
        else
        {
            _strengAfter.transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loads the gun of the given type, selects the normal tier by default, then refreshes the
    /// stats and the currency labels.
    /// </summary>
    private void InitialPromote(int type)
    {
        WeaponData data = GameData.instance.myPlayer.role.weapons[type-1];
        selectedThePromote(_normalBtn.gameObject);
        _promoteIcon.updateByData(data,0);
        if (type == 1)
        {
            _promoteTitle.text = mainStr;
        }
        InitialReSearch(type);
        updatePromoteValue();
    }

    private void updatePromoteValue()
    {
        // _needGold shows the gold held, and _haveGold shows diamond plus pinkDiamond.
        _needGold.text = "持有金币：" + GameData.instance.myPlayer.gold;
        _haveGold.text = "持有钻石：" + (GameData.instance.myPlayer.diamond + GameData.instance.myPlayer.pinkDiamond);
    }

    /// <summary>
    /// The sum of the three stored research stats picks the specialty price row. Example: crit 5 +
    /// add 3 + absorb 2 = 10. For a type other than 1 the sum stays 0.
    /// </summary>
    private void InitialReSearch(int type)
    {
        _beforePro.UpdateData(type);
        int value = 0;
        if (type == 1)
        {
            value = GameData.instance.myPlayer.role.gun1CritHurt
                + GameData.instance.myPlayer.role.gun1AddHurt
                + GameData.instance.myPlayer.role.gun1Absorb;
        }

        _weaponSpecialty = GameData.instance.configData.getSpecialtyConfigByRange(value);
        _higher.text = string.Empty + _weaponSpecialty.higherSpecialty;
        _lower.text = string.Empty + _weaponSpecialty.lowerSpecialty;
        _medium.text = string.Empty + _weaponSpecialty.mediumSpecialty;
        //清空额外值
        _afterPro.ClearData();
    }

    /// <summary>
    /// After a strengthen succeeds, rebuilds that page, plays the effect and rechecks the
    /// strengthen tip.
    /// </summary>
    private void weaponChangeHandler(EventBase e)
    {
        object value = (e as EventSimpleParam).objParams;
        InitialStreng(isMainGun);
        SucceedPlayEffect();
        gunActiveButtonTips();
    }

    /// <summary>
    /// The payload is the equipped gun id; matching icons are refreshed, and then the weapon page
    /// is rebuilt through SelectPage.
    /// </summary>
    private void weaponEquipHandler(EventBase e)
    {
        object value = (e as EventSimpleParam).objParams;
        if (value != null)
        {
            int index = Convert.ToInt32(value);
            for (int i = 0; i < _allGuns.Count; i++)
            {
                if (_allGuns[i].config.id == index)
                {
                    _allGuns[i].updateByData(new WeaponData(index,0, index, 0), 0);
                }
            }
        }
        SelectPage(WEAPON);
        
    }

    /// <summary>
    /// The payload is read as WeaponData. Setting isBuyGunSucceed before the rebuild makes
    /// InitialLockItem focus the bought gun.
    /// </summary>
    private void GunsActiveSucceed(EventBase e)
    {
        object value = (e as EventSimpleParam).objParams;
        if (value != null)
        {
            isBuyGunSucceed = true;
            WeaponData data = value as WeaponData;
            _currGun.updateByData(data, 0);
            SelectPage(WEAPON);
        }
    }

    /// <summary>
    /// Shows each change as new value minus stored value, for example addHurt 12 against a stored
    /// 10 gives +2 in green. The promote controls are hidden and the confirm box is shown until
    /// RequestGunsResearch answers. For a type other than 1 every change stays 0.
    /// </summary>
    private void GunsResearchOk(EventBase e)
    {
        int addResult = 0;
        int critResult = 0;
        int absorbResult = 0; 
        if (isMainGun == 1)
        {
            addResult = addHurt - GameData.instance.myPlayer.role.gun1AddHurt;
            critResult = critHurt - GameData.instance.myPlayer.role.gun1CritHurt;
            absorbResult = absorbHurt - GameData.instance.myPlayer.role.gun1Absorb;
        }
        setColorOnLabelandValue(_afterPro.add, _afterPro.addSprite,addResult);
        setColorOnLabelandValue(_afterPro.crit, _afterPro.critSprite, critResult);
        setColorOnLabelandValue(_afterPro.sub, _afterPro.subSprite, absorbResult);
        _promoteBtn.gameObject.SetActive(false);
        _promoteObj.SetActive(false);
        _proMessageBox.SetActive(true);
        updatePromoteValue();
    }

    /// <summary>
    /// Picks text, colour and sprite by sign; a negative count already carries its minus sign, so
    /// no prefix is added.
    /// </summary>
    private void setColorOnLabelandValue(UILabel label, UISprite sprite, int count)
    {
        if (count > 0)
        {
            label.text = "+" + count;
            label.color = Color.green;
            sprite.spriteName = "icon_jia";
        }
        else if (count == 0)
        {
            label.text = "0";
            label.color = Color.white;
            sprite.spriteName = "icon_aaaaa";
        }
        else
        {
            label.text = string.Empty + count;
            label.color = Color.red;
            sprite.spriteName = "icon_jian";
        }
        sprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// On confirm, the role stats must be written before InitialReSearch, so the next price row
    /// comes from the new totals, and then 312 is sent. Close discards the preview and sends 313.
    /// Both paths restore the promote controls and hide the box.
    /// </summary>
    private void RequestGunsResearch()
    {
        if (UIButton.current == _proOkBtn)
        {
            GameData.instance.myPlayer.role.gun1CritHurt = critHurt;
            GameData.instance.myPlayer.role.gun1AddHurt = addHurt;
            GameData.instance.myPlayer.role.gun1Absorb = absorbHurt;
            UIUtil.showFightChange();
            InitialReSearch(isMainGun);
            SucceedPlayEffect();
            NetManager.instance.sendProtoParams(312u);
        }
        else if (UIButton.current == _proCloseBtn)
        {
            _afterPro.ClearData();
            NetManager.instance.sendProtoParams(313u);
        }
        _promoteBtn.gameObject.SetActive(true);
        _promoteObj.SetActive(true);
        _proMessageBox.SetActive(false);
    }

    /// <summary>
    /// Returns true when the first argument is below the second; SelectPage passes the player level
    /// and 25.
    /// </summary>
    private bool checkLimitMsg(int limit, int curr)
    {
        if (limit < curr)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clicking the equipped main gun (matched by serverID) opens the detail page; any other gun
    /// opens the compare page. The weapon page is hidden either way.
    /// </summary>
    private void selectGuns(WeaponIcon icon)
    {
        _currGun = icon;
        if (GameData.instance.myPlayer.role.weapons[0] != null && icon.data.serverID == GameData.instance.myPlayer.role.weapons[0].serverID)
        {
            InitialDetailPage(icon);
        } else
        {
            initialCompare();
        }
        _weaponPage.SetActive(false);
    }

    private void InitialDetailPage(WeaponIcon icon)
    {
        _detailPage.SetActive(true);
        _detailMes.updateByData(new WeaponData(icon.config.id, 0, icon.config,0), 0);
    }

    private void setMainBtnState(WeaponIcon icon)
    {
        _dbuyBtn.gameObject.SetActive(icon.isCanBuy);
        _dequipBtn.gameObject.SetActive(icon.isCanEquip);
    }

    /// <summary>
    /// Reparents the highlight under the button and zeroes its local position and scale, so it sits
    /// on that button. It also resets the tier to 1, which callers for tiers 2 and 3 must override
    /// afterwards.
    /// </summary>
    private void selectedThePromote(GameObject obj)
    {
        selectResearch = 1;
        _promoteSelected.transform.parent = obj.transform;
        _promoteSelected.transform.localPosition = Vector3.zero;
        _promoteSelected.transform.localScale = Vector3.one;
        _promoteSelected.SetActive(true);
    }

    public override void close()
    {
        base.close();
    }

    //重置被选中状态
    private void ResetTheSelected()
    {
        // Moves the highlight back under the window root before the list rebuild, so the highlight
        // is not left under a promote button.
        _promoteSelected.transform.parent = _transform;
        _promoteSelected.SetActive(false);
    }

    /// <summary>
    /// Shows the tip only when a strengthen could succeed: gun1Lv below the player level, a main
    /// gun equipped, enough gold for cost * rate, and a cost above 0. Example: gun1Lv 9, level 10,
    /// 2000 gold and a cost of 1500 show it.
    /// </summary>
    private void gunActiveButtonTips()
    {
        bool b1 = false;
        bool b2 = false;
        if (GameData.instance.myPlayer.role.gun1Lv < GameData.instance.myPlayer.playerLevel)
        {
            b1 = true;
        }

        WeaponData data = GameData.instance.myPlayer.role.weapons[0];
        if (data == null)
        {
            _changedGunTip.SetActive(false);
            return;
        }
        WeaponSuccessConfig config = GameData.instance.configData.getWeaponSuccess(GameData.instance.myPlayer.role.gun1Lv);
        float rate = GameData.instance.configData.getWeaponStrengPriceRate(data.config.quality);
        int num = System.Convert.ToInt32(config.cost * rate);

        if (GameData.instance.myPlayer.gold >= num)
        {
            b2 = true;
        }
        if (config.cost <= 0)
        {
            b2 = false;
        }
        _changedGunTip.SetActive(b1 && b2);
        
    }
}

/// <summary>
/// Wraps the three stat labels and their sign sprites for one research panel.
/// </summary>
public class GunResearchIcon
{
    public Transform transform;
    public UILabel crit;
    public UILabel add;
    public UILabel sub;
    public UISprite critSprite;
    public UISprite addSprite;
    public UISprite subSprite;


    /// <summary>
    /// Looks up optional children by name; UpdateData and the sprite steps of ClearData skip any
    /// that are missing.
    /// </summary>
    public GunResearchIcon(Transform tf)
    {
        transform = tf;
        crit = TransformUtil.tryGetCompoent<UILabel>(tf, "crit");
        add = TransformUtil.tryGetCompoent<UILabel>(tf, "add");
        sub = TransformUtil.tryGetCompoent<UILabel>(tf, "sub");
        critSprite = TransformUtil.tryGetCompoent<UISprite>(tf, "critSprite");
        addSprite = TransformUtil.tryGetCompoent<UISprite>(tf, "addSprite");
        subSprite = TransformUtil.tryGetCompoent<UISprite>(tf, "subSprite");
    }

    /// <summary>
    /// Shows each stat as current/cap with cap = gun1Lv * 10 + 10, for example gun1Lv 4 with crit
    /// 12 reads "12/50".
    /// </summary>
    public void UpdateData(int type)
    {
        string split = "/" + (GameData.instance.myPlayer.role.gun1Lv * 10 + 10);
        if (crit)
        {
            crit.text = GameData.instance.myPlayer.role.gun1CritHurt + split;
        }
        if (add)
        {
            add.text = GameData.instance.myPlayer.role.gun1AddHurt +  split;
        }
        if (sub)
        {
            sub.text = GameData.instance.myPlayer.role.gun1Absorb + split; ;
        }

    }

    /// <summary>
    /// Puts the panel back to zeros in white and hides the sign sprites until
    /// setColorOnLabelandValue shows them again.
    /// </summary>
    public void ClearData()
    {
        add.text = "0";
        crit.text = "0";
        sub.text = "0";
        add.color = Color.white;
        crit.color = Color.white;
        sub.color = Color.white;

        if (critSprite)
            critSprite.gameObject.SetActive(false);
        if (addSprite)
            addSprite.gameObject.SetActive(false);
        if (subSprite)
            subSprite.gameObject.SetActive(false);
    }
}
