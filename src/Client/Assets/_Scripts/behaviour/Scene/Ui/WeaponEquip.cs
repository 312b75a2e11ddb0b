/*
 * Shows the player's weapons of one slot kind as clickable icons and equips the clicked one on a
 * hero. initComponent must run first, because it detaches the icon template and the selection
 * marker so that grid rebuilds leave them intact. updateByModle stores the hero and starts
 * InitialMyGuns, which clones one WeaponIcon per weapon and sends its clicks to OnClickHandler;
 * that sets _selectWeapon and moves a single shared marker. The equip button writes the selection
 * into the HeroData, broadcasts hero_data_change and closes, and the sale button opens a prompt
 * priced by calcSellGold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponEquip : WindowBase
{
    private UIButton _equipBtn;
    private UIButton _unEquipBtn;
    private UIButton _saleBtn;

    private UIGrid _myGuns;
    private GameObject _weaponIcon;
    private GameObject _selectedIcon;
    private GameObject _curSelected;

    private HeroData _data;
    private WeaponIcon _selectWeapon;
    public WeaponEquip() { }

    public override void initComponent()
    {
        base.initComponent();
        _equipBtn = _transform.Find("equipBtn").GetComponent<UIButton>();
        _unEquipBtn = _transform.Find("unEquipBtn").GetComponent<UIButton>();
        _saleBtn = _transform.Find("saleBtn").GetComponent<UIButton>();
        _selectedIcon = _transform.Find("selectFlag").gameObject;
        _myGuns = _transform.Find("weaponPanel/myGuns").GetComponent<UIGrid>();
        // Moved out of the grid so that clearing the grid's children keeps the template, and
        // hidden so that only its clones are seen.
        _weaponIcon = _myGuns.transform.Find("weaponIcon").gameObject;
        _weaponIcon.transform.parent = _transform;   //设为此窗口的子物体
        _weaponIcon.SetActive(false);
        _selectedIcon.SetActive(false);

        EventDelegate.Add(_equipBtn.onClick, buttonHandler);
        EventDelegate.Add(_unEquipBtn.onClick, buttonHandler);
        EventDelegate.Add(_saleBtn.onClick, buttonHandler);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);

        // initData must be an object[] holding the slot type (int), the HeroData and a bool; any
        // other shape fails on the indexing or casts below.
        object[] objs = initData as object[];
        _data = objs[1] as HeroData;
        //type=1是主枪，2是副枪
        int type = (int)objs[0];
        // Cleared on every refresh, so pressing equip before any click only closes the window.
        _selectWeapon = null;

        // With the flag set, the slot kind comes from the wMain of the weapon the hero already has
        // in that slot, and the buttons keep their current state. Otherwise the type is used
        // directly and the equip button is shown. A type other than 1 or 2 starts no rebuild.
        if ((bool)objs[2]) //是否显示右上角的出售按钮
        {
            switch (type)
            {
                case 1:
                    StartCoroutine(InitialMyGuns(_data.getMainWeaponData().config.wMain));
                    break;
                case 2:
                    StartCoroutine(InitialMyGuns(_data.getAssistantWeaponData().config.wMain));
                    break;
            }
        }
        else
        {
            switch (type)
            {
                case 1:
                    StartCoroutine(InitialMyGuns(1));
                    break;
                case 2:
                    StartCoroutine(InitialMyGuns(2));
                    break;
            }
            equipBtnChange(true);
        }        
    }

    //主按钮状态
    private void buttonHandler()
    {

        if (UIButton.current == _equipBtn)
        {
            WeaponIcon icon = _selectWeapon;
            if ( icon != null )
            {
                // The slot written is the selected weapon's own wMain, not the type the window was
                // opened with. The same HeroData is sent as both the old and the new data.
                _data.setEqipID(icon.config.wMain, icon.data.serverID);   //英雄的枪（如 WeaponEquipSelect、WeaponMenu）；307 是主角的枪
                MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_data_change", new string[] { "oldData", "newData" }, new object[] { _data, _data }));
            }
            // Closes whether or not a weapon was selected.
            closeWin();
        }
        else if (UIButton.current == _unEquipBtn)
        {
            
        }
        else if (UIButton.current == _saleBtn)
        {

            if ( _selectWeapon != null )
            {
                MessageBoxManager.instance.addMes(
                    string.Format("出售将得到{0}金币", calcSellGold(_selectWeapon.data)),
                    refreshClick,
                    null,
                    new[] { 0, 1 });
            }
        }      
    }

    private void refreshClick(int resule,object p1)
    {
        if(resule ==0)
        {
        }
    }
    //计算武器可以获得的金币
    private int calcSellGold(WeaponData data)
    {
        // Price is the quality's base sell price plus, for each strengthen level i from 0 to
        // strengthenLevel - 1, that level's success cost times the quality's rate, truncated at
        // each step. Example: base 100, rate 0.5 and strengthenLevel 2 with costs 31 and 50 give
        // 100 + 15 + 25 = 140. strengthenLevel 0 returns just the base.
        float starPriceRate = GameData.instance.configData.getWeaponStrengPriceRate(data.config.quality);
		int price = GameData.instance.configData.getWeaponSellBasePrice(data.config.quality);
		WeaponSuccessConfig wsConfig = null;
		for (int i = 0; i < data.strengthenLevel; i++)
		{
			wsConfig = GameData.instance.configData.getWeaponSuccess(i);
            price += (int)(wsConfig.cost * starPriceRate);
		}
		return price;
    }
    private void SellHandler(EventBase e)
    {
        StartCoroutine(InitialMyGuns(_selectWeapon.config.wMain));
    }
    //显示按钮状态
    public void equipBtnChange(bool state)
    {
        _equipBtn.gameObject.SetActive(state);
        _unEquipBtn.gameObject.SetActive(!state);
    }
    //主界面武器图标
    public IEnumerator InitialMyGuns(int gun)
    {
        // Rebuilds from scratch: old icons are removed, then each weapon of the given kind gets a
        // template clone wrapped in a WeaponIcon.
        TransformUtil.destroyAllChild(_myGuns.transform);
        List<WeaponData> tempWeapon = GameData.instance.myPlayer.getWeaponDataByType(gun);
        GameObject obj = null;
        for (int i = 0; i < tempWeapon.Count; i++)
        {
            obj = NGUITools.AddChild(_myGuns.gameObject, _weaponIcon);
            obj.SetActive(true);
            WeaponIcon icon = new WeaponIcon(obj.transform);
            icon.updateByData(tempWeapon[i]);
            icon.onClick = OnClickHandler;
        }
        // The grid is laid out one frame later, after this frame's child changes.
        yield return 0;
        _myGuns.repositionNow = true;

    }

    public override void close()
    {
        base.close();
        // Only the reference is dropped, so the next click creates a fresh marker.
        _curSelected = null;
    }

    public void OnClickHandler(WeaponIcon icon)
    {
        _selectWeapon = icon;
        CheckSelectObj(icon.transform);
    }

    //查看是否有选择武器
    public void CheckSelectObj(Transform parent)
    {
        // The marker is cloned lazily under the first clicked icon. After that it is moved onto
        // each clicked icon and centred there.
        if (_curSelected == null)
        {
            _curSelected = NGUITools.AddChild(parent.gameObject, _selectedIcon);
        }
        _curSelected.transform.parent = parent;
        _curSelected.transform.localPosition = Vector3.zero;
        _curSelected.SetActive(true);
    }
}
