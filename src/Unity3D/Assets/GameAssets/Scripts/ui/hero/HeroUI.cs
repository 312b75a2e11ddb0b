/*
 * Builds a scrollable list of the player's heroes and shows one selected hero in three detail
 * panels. The list is sorted with the fighting hero first, then by star level, then by strengthen
 * level. Icon clicks and the registered data events all pass through updateCurHeroData, which
 * stores the hero and enables or disables the star-up and military buttons. Star-up and advance
 * requests go to the server as protocol 204 and 207 messages. When an event reports a higher star
 * or military level, a particle effect plays and its callback opens a result window with the old
 * and new data held in _tmpUIObj.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroUI : WindowBase
{
    public GameObject gridPre;
    private UIScrollView _heroView;
    private UIGrid _grid;

    private UIButton _leftBtn;
    private UIButton _rightBtn;
    private float _curScrollValue;
    private List<HeroIcon> _heroIcons;
    private List<GameObject> _fightObjs = new List<GameObject>();
    /// <summary>
    /// All three panels show the same selected hero; btnHandler switches between panels 1 and 2 so
    /// only one of them is visible, and panel 3 is used for the military slots.
    /// </summary>
    private HeroIcon _curHeroIcon1;
    private HeroIcon _curHeroIcon2;
    private HeroIcon _curHeroIcon3;
    private UIButton _showHero1;
    private UIButton _showHero2;
    private UIButton _upStarBtn;
    private UIButton _militaryBtn;
    private UIButton _wpStrengBtn;
    private ButtonWithTips _wpStrengBtnTips;
    /// <summary>
    /// Set only by updateCurHeroData; the event handlers that read _data.config.heroID rely on
    /// updateByModle having selected a hero first.
    /// </summary>
    private HeroData _data;
    private GameObject _upStarBtnEffect;
    private GameObject _upEffect;
    private GameObject _equipEffect;

	/// <summary>
	/// Read by equipSucceedPlay to place the equip effect; nothing in this class assigns it.
	/// </summary>
	public static Vector3 effcetPoint;
	private float _equipEffTime;

    /// <summary>
    /// Holds the [oldData, newData] pair from the moment an effect starts until its callback opens
    /// the result window, which then clears it.
    /// </summary>
    private object _tmpUIObj;

    public override void initComponent()
    {
        base.initComponent();
        _heroIcons = new List<HeroIcon>();
        _leftBtn = _transform.Find("leftBtn").GetComponent<UIButton>();
        _rightBtn = _transform.Find("rightBtn").GetComponent<UIButton>();
        _heroView = _transform.Find("heroView").GetComponent<UIScrollView>();
        _grid = _transform.Find("heroView/grid").GetComponent<UIGrid>();
        _curHeroIcon1 = new HeroIcon(_transform.Find("curHeroIcon1"));
        _curHeroIcon2 = new HeroIcon(_transform.Find("curHeroIcon2"));
        _curHeroIcon3 = new HeroIcon(_transform.Find("curHeroIcon3"));

        _showHero1 = _transform.Find("curHeroIcon1/showHero1").GetComponent<UIButton>();
        _showHero2 = _transform.Find("curHeroIcon2/showHero2").GetComponent<UIButton>();

        _upStarBtn = _transform.Find("upStarBtn").GetComponent<UIButton>();
        _militaryBtn = _transform.Find("military").GetComponent<UIButton>();
        _wpStrengBtn = _transform.Find("wpStreng").GetComponent<UIButton>();
        _wpStrengBtnTips = new ButtonWithTips(_wpStrengBtn);

        _upStarBtnEffect = _transform.Find("upStarBtnEffect").gameObject;
        _upEffect = _transform.Find("upEffect").gameObject;
		_equipEffect = _transform.Find("equipEffect").gameObject;

		// Read before the effect is deactivated below, because GetComponentInChildren without
		// includeInactive skips inactive objects.
		_equipEffTime = _equipEffect.GetComponentInChildren<ParticleSystem>().duration;
        _upEffect.SetActive(false);
		_equipEffect.SetActive(false);

        // The template icon sits inside the grid in the prefab. Moving it to the window root and
        // hiding it keeps it out of the grid's children, which updateByModle and close destroy,
        // and out of the grid layout.
        gridPre = _transform.Find("heroView/grid/pre_ui_hero_ui_grid").gameObject;

        EventDelegate.Add(_leftBtn.onClick, leftHandler);
        EventDelegate.Add(_rightBtn.onClick, rightHandler);
        EventDelegate.Add(_showHero1.onClick, btnHandler);
        EventDelegate.Add(_showHero2.onClick, btnHandler);
        EventDelegate.Add(_upStarBtn.onClick, btnHandler);
        EventDelegate.Add(_militaryBtn.onClick, btnHandler);
        EventDelegate.Add(_wpStrengBtn.onClick, btnHandler);
        gridPre.transform.parent = _transform;
        NGUITools.SetActive(gridPre, false);

        // Each event name is routed to its handler; the handlers refresh the selected hero and the
        // matching list icons.
        addUpdateEvent("hero_data_change", heroChangeHandler);
        addUpdateEvent("hero_Equip_change", heroEquipHandler);
        addUpdateEvent("weapon_data_change", WeaponChnage);
        addUpdateEvent("hero_step_up", heroStepUp);
        addUpdateEvent("synthetic_info", compaseHandler);
    }

    public override void updateByModle(object initData)
    {
        // Each refresh rebuilds the list from scratch, so icons left over from an earlier open are
        // destroyed first.
        TransformUtil.destroyAllChild(_grid.transform);
        _heroIcons.Clear();
        _upEffect.SetActive(false);
		_equipEffect.SetActive(false);
        List<HeroData> datas = GameData.instance.myPlayer.getHerosByType(-1);
        CollectionUtil.PaoSort(datas, heroDataSortCampare);
        for (int i = 0; i < datas.Count; i++)
        {
            HeroIcon icon = addHeroIcon(datas[i]);
            // Icons are named hic0, hic1, and so on, in sorted order.
            icon.transform.name = "hic" + i.ToString();
        }
        resetView();
        NGUITools.SetActive(_curHeroIcon1.transform.gameObject, true);
        NGUITools.SetActive(_curHeroIcon2.transform.gameObject, false);
        if (datas.Count > 0)
        {
            // A HeroData passed in as initData selects that hero. Otherwise the first sorted entry
            // is selected, which is the fighting hero if the player owns it.
            updateCurHeroData((initData as HeroData ?? datas[0]).clone());
        }
        updateStrengthenWeaponButtonTips();
    }

    /// <summary>
    /// A negative result puts d1 first. For example, with neither hero fighting and stars 4 and 3,
    /// the result is 3 - 4 = -1, so the 4-star hero comes first. Equal stars fall back to
    /// strengthen level, also highest first.
    /// </summary>
    private int heroDataSortCampare(HeroData d1, HeroData d2)
    {
        int fightID = GameData.instance.myPlayer.curFightHeroID;
        if (d1.id == fightID || d2.id == fightID)
        {
            if (d2.id == fightID)
                return 1;
            return -1;
        }
        if (d2.starLevel != d1.starLevel)
        {
            return d2.starLevel - d1.starLevel;
        }
        return d2.strengthenLevel - d1.strengthenLevel;
    }

    private void compaseHandler(EventBase evt)
    {
        EventSimpleParam p = evt as EventSimpleParam;
        // The hero is looked up by heroID only when the event carries an object; events without a
        // payload are ignored.
        if (p.objParams != null)
        {
            HeroData hd = GameData.instance.myPlayer.getHeroByHeroID(_data.config.heroID);
            updateCurHeroData(hd.clone());
        }
    }

    private void heroStepUp(EventBase evt)
    {
        EventSimpleParam p = evt as EventSimpleParam;
        DynamicObj obj = p.dObjParams;
        HeroData oldData = obj["oldData"] as HeroData;
        HeroData newData = obj["newData"] as HeroData;
        // Only a rise in military level triggers the effect, the list refresh and the advance
        // window.
        if (oldData.militaryConfig.lv < newData.militaryConfig.lv)
        {
            _tmpUIObj = new object[] { oldData, newData };
            // loadStepUpUI is passed as the effect's callback and opens the advance window with
            // the stashed pair.
            TransformUtil.playParticle(_upEffect, 1.0f, loadStepUpUI);
            for (int i = 0; i < _heroIcons.Count; i++)
            {
                if (_heroIcons[i].data.config.heroID == newData.config.heroID)
                {
                    _heroIcons[i].updateByData(newData.clone());
                }
            }
            updateCurHeroData(newData.clone());
        }
    }

    private void heroEquipHandler(EventBase evt)
    {
        EventSimpleParam p = evt as EventSimpleParam;
        object objParam = p.objParams;
        // A HeroData payload refreshes the panels and plays the equip effect and sound. A payload
        // of any other type does nothing. No payload means the equip was changed elsewhere, so the
        // hero is re-read from the player and its list icon is refreshed.
        if (objParam != null)
        {
            HeroData hd = objParam as HeroData;
            if (hd != null)
            {
                updateCurHeroData(hd.clone());
                equipSucceedPlay();
                SoundController.instance.playUI("sound_wear");
            }
        }
        else
        {
			//如果当前界面是通过装备对话框操作的装备则更新一下
            HeroData hd = GameData.instance.myPlayer.getHeroByHeroID(_data.config.heroID);
            updateCurHeroData(hd.clone());
            for (int i = 0; i < _heroIcons.Count; i++)
            {
                if (_heroIcons[i].data.config.heroID == hd.config.heroID)
                {
                    _heroIcons[i].updateByData(hd.clone());
                }
            }
        }
    }

    private void WeaponChnage(EventBase evt)
    {
        //如果当前界面是通过装备对话框操作的装备则更新一下
        HeroData hd = GameData.instance.myPlayer.getHeroByHeroID(_data.config.heroID);
        updateCurHeroData(hd.clone());
        updateStrengthenWeaponButtonTips();
    }

    private void heroChangeHandler(EventBase e)
    {
        // Any hero change resets the view to panel 1. List icons are matched by id here, not by
        // config heroID, and they receive newData itself.
        DynamicObj obj = (e as EventSimpleParam).dObjParams;
        NGUITools.SetActive(_curHeroIcon1.transform.gameObject, true);
        NGUITools.SetActive(_curHeroIcon2.transform.gameObject, false);
        HeroData oldData = obj["oldData"] as HeroData;
        HeroData newData = obj["newData"] as HeroData;
        foreach (HeroIcon icon in _heroIcons)
        {
            if (icon.data.id == newData.id)
            {
                icon.updateByData(newData);
            }
        }

        // A star rise plays the effect, which then opens the up-star result window, and also shows
        // the new data in the panels.
        if (newData.starLevel > oldData.starLevel)
        {
            NGUITools.SetActive(_curHeroIcon1.transform.gameObject, true);
            NGUITools.SetActive(_curHeroIcon2.transform.gameObject, false);
            _tmpUIObj = new object[2] { oldData, newData };
            TransformUtil.playParticle(_upEffect, 1.0f, loadUpStarUI);
            updateCurHeroData(newData);
        }
        //英雄的装备或饰品发生了变化
        if (_curHeroIcon1.data != null && _curHeroIcon1.data.id == newData.id)
        {
            updateCurHeroData(newData);
        }
    }

    private void loadStepUpUI()
    {
        UIManager.instance.loadWindow("pre_ui_hero_Advance", _tmpUIObj);
        _tmpUIObj = null;
    }

    private void loadUpStarUI()
    {
        UIManager.instance.loadWindow("pre_ui_hero_up_star_result", _tmpUIObj);
        _tmpUIObj = null;
    }

    private void updateCurHeroData(HeroData data)
    {
        _data = data;
        _curHeroIcon1.updateByData(data);
        _curHeroIcon2.updateByData(data);
        _curHeroIcon3.updateByData(data);
        _curHeroIcon3.updateAssistWeaponButtonTipsState();
        int curNum = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(data.config.fragmentId);
        // For example, with nextStarExp 30 the button is enabled at 30 or more fragments. A
        // nextStarExp of 0 always disables it.
        bool isEnable = data.nextStarExp != 0 && curNum >= data.nextStarExp;
        _upStarBtn.isEnabled = isEnable;
        NGUITools.SetActive(_upStarBtnEffect.gameObject, isEnable);

        bool enable = true;
        // The military button needs an item in each of parts 1 to 6.
        for (int i = 0; i < 6; i++)
        {
            GoodsConfig g = data.getMilitaryByPart(i + 1);
            if (g == null)
            {
                enable = false;
                break;
            }
        }
        _militaryBtn.isEnabled = enable;
    }

    private void btnHandler()
    {
        // One handler serves every button and branches on UIButton.current, the button that raised
        // the click.
        if (UIButton.current == _showHero1)
        {
            NGUITools.SetActive(_curHeroIcon1.transform.gameObject, false);
            NGUITools.SetActive(_curHeroIcon2.transform.gameObject, true);
        }
        else if (UIButton.current == _showHero2)
        {
            NGUITools.SetActive(_curHeroIcon1.transform.gameObject, true);
            NGUITools.SetActive(_curHeroIcon2.transform.gameObject, false);
        }
        else if (UIButton.current == _upStarBtn)
        {
            // Five stars is the cap.
            if (_data.starLevel >= 5)
            {
                MessageBoxManager.instance.addMes("星级已满", null);
                return;
            }
            int starNum = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(_data.config.fragmentId);
            if (starNum < _data.nextStarExp - _data.starExp)
            {
                MessageBoxManager.instance.addMes("碎片不足", null);
                return;
            }
            // The cost is the fragments still needed times 500 gold. For example, nextStarExp 20
            // and starExp 8 give 12 fragments and a cost of 6000 gold.
            starNum = _data.nextStarExp - _data.starExp;
			int needGold = starNum * 500;
			if(GameData.instance.myPlayer.gold < needGold)
			{
				MessageBoxManager.instance.addMes("金钱不足", null);
				return;
			}
            // starClickHandler receives the dialog result.
            MessageBoxManager.instance.addMes("确认花费" + needGold + "金币进行升星？", starClickHandler, null, new int[] { 0, 1 });
        }
        else if (UIButton.current == _militaryBtn)
        {
            bool isMilitaryFull = true;
            // The part count comes from panel 3's military slots, not a fixed six as in
            // updateCurHeroData.
            for (int i = 0; i < _curHeroIcon3.military.Length; i++)
            {
                if (_data.getMilitaryByPart(i + 1) == null)
                {
                    isMilitaryFull = false;
                    break;
                }
            }
            if (isMilitaryFull)
            {
                // Sends the advance request. A successful advance comes back through heroStepUp.
                NetManager.instance.sendProtoParams(204u, _data.config.id);
            }
            else
            {
                MessageBoxManager.instance.addMes("装备齐了才能进阶哦！", null);
            }
        }
        else if (UIButton.current == _wpStrengBtn)
        {
        }
    }

    private void starClickHandler(int result, object p1)
    {
        // Result 0 means the player confirmed, so the star-up request is sent.
        if (result == 0)
        {
            NetManager.instance.sendProtoParams(207u, _data.config.id);
        }
    }

    private void equipSucceedPlay()
    {
        // The effect is moved to effcetPoint and played for the duration read in initComponent.
        _equipEffect.transform.position = effcetPoint;
		TransformUtil.playParticle(_equipEffect, _equipEffTime);
    }

    private void resetView()
    {
        // Lays out the new icons and scrolls back to the start, so the scroll value is reset to
        // match.
        _grid.Reposition();
        _heroView.ResetPosition();
        _curScrollValue = 0;
    }

    /// <summary>
    /// Reapplies each list icon's own data to redraw it, without fetching from the player.
    /// </summary>
    public void updateList()
    {
        foreach (HeroIcon icon in _heroIcons)
        {
            icon.updateByData(icon.data);
        }
    }

    private void leftHandler()
    {
        // The scroll value stays within 0 to 1, and nothing happens when getScrollAddValue is not
        // positive.
        float addValue = getScrollAddValue();
        if (addValue > 0)
        {
            _curScrollValue = Mathf.Clamp01(_curScrollValue - addValue);
            _heroView.SetDragAmount(_curScrollValue, 0, false);
        }
    }

    private void rightHandler()
    {
        float addValue = getScrollAddValue();
        if (addValue > 0)
        {
            _curScrollValue = Mathf.Clamp01(_curScrollValue + addValue);
            _heroView.SetDragAmount(_curScrollValue, 0, false);
        }
    }

    private float getScrollAddValue()
    {
        // Assumes five icons fit in view. The step per click is 1/(count - 5); for example, 9
        // heroes give 0.25, so four clicks cover the list. With 5 heroes the result is -1, and
        // with fewer it is negative, so arrow clicks do nothing.
        if (_heroIcons.Count == 5)
        {
            return -1;
        }
        return 1.0f / (_heroIcons.Count - 5);
    }

    private HeroIcon addHeroIcon(HeroData data)
    {
        // The template is cloned under the grid and activated, because the template itself is
        // hidden.
        GameObject heroIconObj = NGUITools.AddChild(_grid.gameObject, gridPre);
        NGUITools.SetActive(heroIconObj, true);
        HeroIcon icon = new HeroIcon(heroIconObj.transform);
        icon.updateByData(data);
        _heroIcons.Add(icon);
        // The click is taken from the icon's UIEventListener, and iconClickHandler maps the object
        // back to its HeroIcon.
        heroIconObj.GetComponent<UIEventListener>().onClick = iconClickHandler;
        return icon;
    }

    private void iconClickHandler(GameObject obj)
    {
        // A linear search over the list icons. The icon's data is passed on as is, so _data then
        // refers to the list icon's data.
        HeroIcon icon = getIconByObj(obj);
        updateCurHeroData(icon.data);
    }

    private HeroIcon getIconByObj(GameObject obj)
    {
        foreach (HeroIcon icon in _heroIcons)
        {
            if (icon.transform.gameObject == obj)
            {
                return icon;
            }
        }
        return null;
    }

    public override void topOrBottomUI(bool isTop)
    {
        // Only panel 1 needs its camera reset when the window moves to the top or bottom of the
        // stack.
        _curHeroIcon1.resetCamera(isTop);
    }

    public override void close()
    {
        base.close();
        // Clears the list the same way updateByModle does, so the next open starts empty.
        TransformUtil.destroyAllChild(_grid.transform);
        _heroIcons.Clear();
    }

    private void updateStrengthenWeaponButtonTips()
    {
        _wpStrengBtnTips.setShowState(weaponCanStrengthen());
    }

    /// <summary>
    /// 武器可以强化
    /// </summary>
    private bool weaponCanStrengthen()
    {
        // Returns false when no hero is selected or it has no main weapon. A weapon can be
        // strengthened while its strengthen level is below the player level and the gold covers
        // that level's configured cost; a level with no config counts as affordable. With an
        // assistant weapon, either weapon qualifying is enough.
        int playerLevel = GameData.instance.myPlayer.playerLevel;
        if (_data != null && _data.getMainWeaponData() != null)
        {
            WeaponSuccessConfig config = GameData.instance.configData.getWeaponSuccess(_data.getMainWeaponData().strengthenLevel);
            bool mainCanCost = true;

            if (_data.getAssistantWeaponData() != null)
            {
                if(config != null)
                    mainCanCost = GameData.instance.myPlayer.gold - config.cost >= 0;

                bool assCanCost = true;
                WeaponSuccessConfig assConfig = GameData.instance.configData.getWeaponSuccess(_data.getAssistantWeaponData().strengthenLevel);
                if (assConfig != null)
                    assCanCost = GameData.instance.myPlayer.gold - assConfig.cost >= 0;

                return (_data.getAssistantWeaponData().strengthenLevel < playerLevel && assCanCost) ||
                    (_data.getMainWeaponData().strengthenLevel < playerLevel && mainCanCost);
            }
            else
            {
                if (config != null)
                    mainCanCost = GameData.instance.myPlayer.gold - config.cost >= 0;
                return _data.getMainWeaponData().strengthenLevel < playerLevel && mainCanCost;
            }
        }
        return false;
    }
}
