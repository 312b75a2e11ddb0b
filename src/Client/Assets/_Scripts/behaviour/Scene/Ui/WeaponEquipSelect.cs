/*
 * Lists the player's weapons of one slot type that nobody has equipped. Clicking one equips it
 * straight into that slot on the given hero, broadcasts hero_data_change and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 副武器装备界面
/// </summary>
public class WeaponEquipSelect : WindowBase
{
    public GameObject gridPre;

    private UIScrollView _weaponView;
    private UIGrid _grid;
    private List<WeaponIcon> _icons;
    private HeroData _heroData;
    private int _mType;

    public WeaponEquipSelect() { }

    public override void initComponent()
    {
        base.initComponent();
        _icons = new List<WeaponIcon>();
        _weaponView = _transform.Find("weaponView").GetComponent<UIScrollView>();
        _grid = _transform.Find("weaponView/Grid").GetComponent<UIGrid>();
    }

    public override void updateByModle(object initData)
    {
        // initData must be an object[] with the slot type (int) first and the HeroData second.
        object[] objs = initData as object[];
        //type=1是主枪，2是副枪
        _mType = (int)objs[0];
        _heroData = objs[1] as HeroData;
        updateWeapons();
    }

    private void updateWeapons()
    {
        TransformUtil.destroyAllChild(_grid.transform);
        _icons.Clear();

        List<WeaponData> list = GameData.instance.myPlayer.getWeaponDataByType(_mType, GunType.All);
        foreach ( WeaponData wd in list )
        {
			// Weapons for which getWeaponEquiper returns an equipper are left out, so only free
			// weapons are offered.
			if(GameData.instance.myPlayer.getWeaponEquiper(wd.serverID) ==null)
			{
            GameObject child = NGUITools.AddChild(_grid.gameObject, gridPre);
            WeaponIcon icon = new WeaponIcon(child.transform);
            icon.onClick = iconClickHandler;
            icon.updateByData(wd);
            _icons.Add(icon);
			}
        }
        _grid.repositionNow = true;
        // After the grid is flagged for layout, the scroll view is reset to its start.
        _weaponView.ResetPosition();
    }

    private void iconClickHandler(WeaponIcon icon)
    {
        WeaponIcon weaponIcon = icon;
        // The slot written is the type the window was opened with.
        _heroData.setEqipID(_mType, weaponIcon.data.serverID);
        MvcEventDispatcher.instance.dispatch(
            new EventSimpleParam("hero_data_change",
                new string[] { "oldData", "newData" },
                new object[] { _heroData, _heroData }));
        closeWin();
    }

    public override void close()
    {
        base.close();
        // Icons are cleared on close, so a later open starts empty.
        TransformUtil.destroyAllChild(_grid.transform);
        _icons.Clear();
    }
}
