/*
 * Weapon catalogue window. Selecting a gun-type tab fetches the configs for that type, rebuilds
 * the item grid as WeaponIcon entries ordered by Compare, and shows the first entry in the detail
 * icon. Clicking an entry shows it in the detail icon, and the compose button sends the detail
 * config's id to the server. A weapon_data_add event redraws every listed icon and the detail.
 * _weapons mirrors the grid's children and is cleared each time they are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponBookUI : WindowBase
{
    public GameObject itemGridPre;
    public GameObject acquisitionGridPre;
    private UIGrid _itemGrid;
    private UIScrollView _itemView;
    private UIToggle[] _tabs;
    private UIButton _composeBtn;

    private WeaponIcon _detail;
    private UIGrid _detailGrid;
    private WeaponConfig[] _configs;
    private List<WeaponIcon> _weapons = new List<WeaponIcon>();
    /// <summary>
    /// Maps a tab's position in _tabs to a gun type; initComponent fills positions 0 to 3.
    /// </summary>
    private Dictionary<int, GunType> _tab2type = new Dictionary<int, GunType>();
    public WeaponBookUI()
    {

    }
    public override void initComponent()
    {
        base.initComponent();
        _itemGrid = _transform.Find("itemView/Grid").GetComponent<UIGrid>();
        _itemView = _transform.Find("itemView").GetComponent<UIScrollView>();
        // Tab positions in this array are the keys that tabChangeHandler looks up in _tab2type.
        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("tabs"), "tab", 0);
        _composeBtn = _transform.Find("detail/composeBtn").GetComponent<UIButton>();
        _detail = new WeaponIcon(_transform.Find("detail/weaponIcon"));

        _detailGrid = _transform.Find("detail/AcquisitionView/AcquisitionGrid").GetComponent<UIGrid>();

        _tab2type[0] = GunType.All;
        _tab2type[1] = GunType.OneHand;
        _tab2type[2] = GunType.TwoHand;
        _tab2type[3] = GunType.DoubleGun;
        foreach (var item in _tabs)
        {
            EventDelegate.Add(item.onChange, tabChangeHandler);
        }
        addUpdateEvent("weapon_data_add", weaponAddHandler);
        EventDelegate.Add(_composeBtn.onClick, composeHandler);
    }
    //合成（激活）详情里的枪：315，回 303 或 316
    private void composeHandler()
    {
        // Uses whatever config the detail icon currently shows.
        NetManager.instance.sendProtoParams(315u, _detail.config.id);
    }
    private void tabChangeHandler()
    {
        // onChange fires for the toggle being unchecked as well, so only the newly checked tab
        // rebuilds the list.
        if (!UIToggle.current.value)
        {
            return;
        }
        // The toggle's array position is the lookup key, so a tab beyond position 3 would throw
        // KeyNotFoundException.
        int type = CollectionUtil.getIndexOfInArray(_tabs, UIToggle.current);
        GunType gunType = _tab2type[type];
        _configs = GameData.instance.configData.getWeaponConfigByTypeAndStar(gunType);
        AddItemByDatas(_configs);
    }
    void weaponAddHandler(EventBase ep)
    {
        WeaponData data = (ep as EventSimpleParam).objParams as WeaponData;
        for (int i = 0, len = _weapons.Count; i < len; i++)
        {
            // Each icon is redrawn with its own config so that changed ownership counts show up.
            _weapons[i].updateByConfig(_weapons[i].config, 0);
        }
        _detail.updateByConfig(_detail.config, 0);
    }
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);

        // Checking the first tab normally rebuilds the list through tabChangeHandler; the cached
        // configs are then rebuilt again so the list also appears when that toggle does not fire a
        // change.
        _tabs[0].value = true;
        if (_configs != null)
        {
            AddItemByDatas(_configs);
        }
    }
    private void AddItemByDatas(WeaponConfig[] datas)
    {
        TransformUtil.destroyAllChild(_itemGrid.transform);
        _weapons.Clear();
        // Sorting runs on a new list, so _configs keeps the order in which it was fetched.
        List<WeaponConfig> configList = new List<WeaponConfig>(datas);
        CollectionUtil.PaoSort(configList, Compare);
        foreach (var config in configList)
        {
            GameObject temp = NGUITools.AddChild(_itemGrid.gameObject, itemGridPre);
            WeaponIcon icon = new WeaponIcon(temp.transform);
            // Replaces the icon's click handler so that entries feed the detail view.
            icon.listener.onClick = itemClickHandler;
            icon.updateByConfig(config, 0);

            _weapons.Add(icon);
        }
        // The first sorted entry is shown in detail straight away, so the detail never shows a
        // weapon from another tab.
        if (_weapons.Count > 0)
        {
            itemClickHandler(_weapons[0].transform.gameObject);
        }
        _itemGrid.repositionNow = true;
        _itemView.ResetPosition();
    }

    private void itemClickHandler(GameObject obj)
    {
        // Finds the entry by comparing root transforms, a linear search over _weapons.
        WeaponIcon icon = getTargetInWeaponIcons(obj);
        _detail.updateByConfig(icon.config, 0);
    }
    private WeaponIcon getTargetInWeaponIcons(GameObject obj)
    {
        foreach (var item in _weapons)
        {
            if (item.transform == obj.transform)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Layered ordering: the ready check decides first, then owned weapons come before unowned
    /// ones, then ascending id. Example: owned id 5 sorts before unowned id 2, and owned ids 3 and
    /// 7 keep the order 3, 7.
    /// </summary>
    public static int Compare(WeaponConfig icon1, WeaponConfig icon2)
    {
        if (checkNewWeaponIsReady(icon1) && !checkNewWeaponIsReady(icon2))
        {
            return -1;
        }
        if (!checkNewWeaponIsReady(icon1) && checkNewWeaponIsReady(icon2))
        {
            return 1;
        }
        return compareByIfOwned(icon1, icon2);
    }
    private static int compareByIfOwned(WeaponConfig icon1, WeaponConfig icon2)
    {
        // Ownership is a count above zero from the player's weapon inventory.
        int c1 = GameData.instance.myPlayer.getWeaponNumByConfigID(icon1.id);
        int c2 = GameData.instance.myPlayer.getWeaponNumByConfigID(icon2.id);
        if (c1 > 0 && c2 == 0)
        {
            return -1;
        }
        if (c2 > 0 && c1 == 0)
        {
            return 1;
        }
        return compareByIndex(icon1, icon2);
    }
    private static int compareByIndex(WeaponConfig icon1, WeaponConfig icon2)
    {
        return icon1.id > icon2.id ? 1 : -1;
    }
    public static bool checkNewWeaponIsReady(WeaponConfig config)
    {
        //是否未获得
        if (GameData.instance.myPlayer.getWeaponNumByConfigID(config.id) > 0)
        {
            return false;
        }
        return false;
    }
    public override void close()
    {
        base.close();
        // Destroying the rows and clearing _weapons together keeps the list and the grid
        // consistent for the next open.
        TransformUtil.destroyAllChild(_itemGrid.transform);
        _weapons.Clear();
    }
}
