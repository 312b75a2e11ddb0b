/*
 * Weapon catalogue window with two pages chosen by tab. Page 0 lists weapon configs the player
 * does not own, and page 1 shows owned weapons in one grid and unowned ones in another inside a
 * table. _allWeapons holds the unowned list; it is built on each open by setAllWeaponsData and is
 * read by both pages. Clicking any icon runs clickhandler, which slides in the left details panel,
 * fills _details and moves the shared selection box onto the icon. The exchange button opens a
 * confirmation tip, and confirming sends a request; guns_active_succeed then drops that weapon
 * from the list and rebuilds page 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 武器图鉴
/// </summary>
public class WeaponMapUI : WindowBase
{
    private TweenPosition _left;
    private TweenPosition _right;
    private GameObject _tips;
    private UISprite _selectBox;

    private UIButton _getBtn;
    private UIButton _cancelBtn;
    private UISprite _exchangeIcon;
    private UILabel _tprice;
    private UILabel _tname;

    private UILabel _gChip1;
    private UILabel _gChip2;
    private UILabel _gChip3;

    private WeaponIcon _details;

    private GameObject _content1;
    private UIScrollView _weaponsGet;
    private UIGrid _items;
    private GameObject _goodsguns;
    private UIButton _exchangeBtn;

    private GameObject _content2;
    private UIScrollView _weaponsAll;
    private UITable _table;
    private UIGrid _have;
    private UIGrid _unhave;
    private GameObject _haveguns;
    private GameObject _unhaveguns;

    private UIToggle[] _tabs;
    private List<WeaponData> _allWeapons;

    public const int STARTLV = 1;

    private bool isStart = true;

    public WeaponMapUI() { }

    public override void initComponent()
    {
        base.initComponent();
        _left = _transform.Find("left").GetComponent<TweenPosition>();
        _right = _transform.Find("right").GetComponent<TweenPosition>();
        _tips = _transform.Find("tips").gameObject;
        _selectBox = _transform.Find("selectBox").GetComponent<UISprite>();

        _getBtn = _tips.transform.Find("getBtn").GetComponent<UIButton>();
        _cancelBtn = _tips.transform.Find("cancelBtn").GetComponent<UIButton>();
        _exchangeIcon = _tips.transform.Find("exchangeIcon").GetComponent<UISprite>();
        _tprice = _tips.transform.Find("price").GetComponent<UILabel>();
        _tname = _tips.transform.Find("name").GetComponent<UILabel>();

        _content1 = _right.transform.Find("content1").gameObject;
        _weaponsGet = _content1.transform.Find("weaponsGet").GetComponent<UIScrollView>();
        _items = _content1.transform.Find("weaponsGet/items").GetComponent<UIGrid>();
        _goodsguns = _content1.transform.Find("weaponsGet/items/goods").gameObject;
        _exchangeBtn = _content1.transform.Find("exchangeBtn").GetComponent<UIButton>();
        _gChip1 = _content1.transform.Find("gold1/chip").GetComponent<UILabel>();
        _gChip2 = _content1.transform.Find("gold2/chip").GetComponent<UILabel>();
        _gChip3 = _content1.transform.Find("gold3/chip").GetComponent<UILabel>();

        _content2 = _right.transform.Find("content2").gameObject;
        _weaponsAll = _content2.transform.Find("weaponsAll").GetComponent<UIScrollView>();
        _table = _content2.transform.Find("weaponsAll/table").GetComponent<UITable>();
        _have = _content2.transform.Find("weaponsAll/table/have").GetComponent<UIGrid>();
        _haveguns = _content2.transform.Find("weaponsAll/table/have/haveguns").gameObject;
        _unhave = _content2.transform.Find("weaponsAll/table/unhave").GetComponent<UIGrid>();
        _unhaveguns = _content2.transform.Find("weaponsAll/table/unhave/unhaveguns").gameObject;
        _details = new WeaponIcon(_left.transform.Find("details").transform);

        // The three icon templates are moved out of their grids and hidden, so rebuilding a grid
        // never removes them and only their clones are shown.
        _goodsguns.transform.parent = _transform;
        _goodsguns.SetActive(false);
        _haveguns.transform.parent = _transform;
        _haveguns.SetActive(false);
        _unhaveguns.transform.parent = _transform;
        _unhaveguns.SetActive(false);
        _tips.SetActive(false);
        _selectBox.gameObject.SetActive(false);

        _allWeapons = new List<WeaponData>();

        // The order of the toggles in this array is the page index that tabChangeHandler passes to
        // selectPage.
        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("right/tabs"), "tab", 0);

        foreach (UIToggle tog in _tabs)
        {
            EventDelegate.Add(tog.onChange, tabChangeHandler);
        }
        EventDelegate.Add(_getBtn.onClick, exchangeHandler);
        EventDelegate.Add(_cancelBtn.onClick, exchangeHandler);
        EventDelegate.Add(_exchangeBtn.onClick, exchangeHandler);

        addUpdateEvent("guns_active_succeed", gunsActive);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // Order matters here. The unowned list must exist before selectPage builds page 0 from it,
        // and the position reset keeps the details panel hidden until the first selection.
        setAllWeaponsData(false);
        setWindowsPosition();
        selectPage(0);
        setChipNumber();
    }

    private void setChipNumber()
    {
        // Shows the bag counts of three fixed goods config IDs.
        _gChip1.text = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40001).ToString();
        _gChip2.text = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40002).ToString();
        _gChip3.text = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(40003).ToString();
    }

    private void gunsActive(EventBase e)
    {
        // Removes the weapon now shown in the details. When it was picked on page 0, this is the
        // same object held in _allWeapons. Page 0 is then rebuilt and the chip counts are
        // refreshed.
        _allWeapons.Remove(_details.data);
        selected(_weaponsGet.transform, false);
        StartCoroutine(showSaleGuns());
        setChipNumber();
    }

    private void setWindowsPosition()
    {
        // Snaps the right panel to its tween start without playing the tween, and hides the
        // details panel.
        _right.transform.localPosition = _right.from;
        setLeftUIEnable(false);
    }

    private void setLeftUIEnable(bool state)
    {
        // The slide tweens replay only when the details panel goes from hidden to shown; clicks
        // while it is already visible do not re-animate.
        if (state && !_left.gameObject.activeSelf)
        {
            setTweenPosition(_left);
            setTweenPosition(_right);
        }
        _left.gameObject.SetActive(state);
    }

    private void setTweenPosition(TweenPosition obj)
    {
        obj.ResetToBeginning();
        obj.Play();
    }
    private void exchangeHandler()
    {
        if (UIButton.current == _exchangeBtn)
        {
            if (!_left.gameObject.activeSelf) return;   //未选枪
            // The tip shows the name of the weapon currently in the details panel.
            _tips.SetActive(true);
            _tname.text = _details.config.name;
        }
        else if (UIButton.current == _getBtn)
        {
            // Requests the weapon by the config id shown in the details. The list update happens
            // in gunsActive when guns_active_succeed arrives.
            NetManager.instance.sendProtoParams(315u, _details.config.id);
            _tips.SetActive(false);
        }
        else if (UIButton.current == _cancelBtn)
        {
            _tips.SetActive(false);
        }
    }

    private void tabChangeHandler()
    {
        // Only a toggle turning on changes the page. The very first change event after
        // initComponent is swallowed; isStart is never set back, so later opens do not skip one.
        if ((UIToggle.current != null && !UIToggle.current.value) || isStart)
        {
            isStart = false;
            return;
        }

        int index = CollectionUtil.getIndexOfInArray(_tabs, UIToggle.current);
        
        selectPage(index);
    }

    /// <summary>
    /// Index 0 shows the unowned exchange list and index 1 the full map; any other index does
    /// nothing. Both first hide the selection box inside the page's scroll view.
    /// </summary>
    private void selectPage(int pageIndex)
    {
        switch (pageIndex)
        {
            case 0: //已获得
                _tabs[pageIndex].value = true;
                _content1.SetActive(true);
                _content2.SetActive(false);
                selected(_weaponsGet.transform, false);
                StartCoroutine(showSaleGuns());
                break;
            case 1: //总共
                _tabs[pageIndex].value = true;
                _content1.SetActive(false);
                _content2.SetActive(true);
                selected(_weaponsAll.transform, false);
                StartCoroutine(showWeaponsMap());
                break;
        }
    }

    private IEnumerator showSaleGuns()
    {
        TransformUtil.destroyAllChild(_items.transform);
        WeaponIcon icon = null;

        // The first unowned icon is auto-selected to fill the details. With none left, the window
        // returns to its start position with the details hidden.
        if (_allWeapons.Count > 0)
        {
            for (int i = 0; i < _allWeapons.Count; i++)
            {
                icon = AddGuns(_allWeapons[i], _items, _goodsguns);
                if (i == 0 && icon != null)
                {
                    StartCoroutine(clickhandler(icon));
                }
            }
        }
        else
        {
            setWindowsPosition();
        }
        // Layout waits a frame for the new icons, then waits another frame before the scroll view
        // is reset against the laid-out grid.
        yield return 0;
        _items.repositionNow = true;
        yield return 0;
        _weaponsGet.ResetPosition();
    }

    private IEnumerator showWeaponsMap()
    {
        TransformUtil.destroyAllChild(_have.transform);
        TransformUtil.destroyAllChild(_unhave.transform);
        WeaponIcon icon = null;
        // Owned weapons go into the have grid with the first one auto-selected. Unowned entries
        // from _allWeapons go into the unhave grid with no selection.
        WeaponData[] tempData = GameData.instance.myPlayer.getAllWeapon();
        for (int i = 0; i < tempData.Length; i++)
        {
            icon = AddGuns(tempData[i], _have, _haveguns);
            if (i == 0 && icon != null)
            {
                StartCoroutine(clickhandler(icon));
            }
        }

		for (int i = 0; i < _allWeapons.Count; i++) 
        {
            AddGuns(_allWeapons[i], _unhave, _unhaveguns);
		}
        yield return 0;
        _table.repositionNow = true;
        yield return 0;
        _weaponsAll.ResetPosition();
    }

    private WeaponIcon AddGuns(WeaponData data, UIGrid parent, GameObject child)
    {
        // Clones the hidden template under the grid, shows it, binds the data and sends clicks to
        // weaponClickHandler.
        GameObject go = NGUITools.AddChild(parent.gameObject, child);
        go.SetActive(true);
        WeaponIcon icon = new WeaponIcon(go.transform);
        icon.updateByData(data);
        icon.onClick = weaponClickHandler;
        parent.repositionNow = true;
        return icon;
    }

    private void weaponClickHandler(WeaponIcon icon)
    {
        StartCoroutine(clickhandler(icon));
    }

    private IEnumerator clickhandler(WeaponIcon icon)
    {
        // The frame waits let the details panel become active before it is filled, and let the
        // icon settle before the selection box is placed on it. The power label is then set to the
        // raw powFactor plus %, replacing the value updateByConfig wrote.
        setLeftUIEnable(true);
        yield return 0;
        _details.updateByData(icon.data);
        _details.power.text = icon.data.config.powFactor + "%";
        yield return 0;
        selected(icon.transform, true);
    }

    private void setAllWeaponsData(bool isSale)
    {
        _allWeapons.Clear();
        WeaponConfig[] configs = GameData.instance.configData.getWeaponConfigByTypeAndStar(GunType.All);
        WeaponData[] myWeapons = GameData.instance.myPlayer.getAllWeapon();
        bool isGot = false;
        // isSale true skips every config and leaves the list empty. Otherwise a config is kept
        // when no owned weapon has its id. With configs A and B and owned weapons [A], A sets
        // isGot and B ends false, giving [B]. With no owned weapons the inner loop never runs and
        // isGot stays false, so every config is kept.
        for (int i = 0; i < configs.Length; i++)
        {
            if (isSale)
            {
                continue;
            }
            for (int j = 0; j < myWeapons.Length; j++)
            {
                if (configs[i].id == myWeapons[j].config.id)
                {
                    isGot = true;
                    break;
                }
                else
                {
                    isGot = false;
                }
            }
            // Unowned entries are new WeaponData objects built from the config, not the player's
            // own weapons.
            if (!isGot) _allWeapons.Add(new WeaponData(configs[i].id, 0, configs[i], 0));
        }
    }

    private void selected(Transform obj, bool isShow)
    {
        // The box is reparented and centred even when it is being hidden.
        if (_selectBox != null)
        {
            _selectBox.gameObject.SetActive(isShow);
            _selectBox.transform.parent = obj;
            _selectBox.transform.localPosition = Vector3.zero;
        }
    }
}
