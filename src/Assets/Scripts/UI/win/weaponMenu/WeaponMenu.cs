/*
 * Action menu for one weapon. updateByModle takes the weapon and the hero, and all four buttons
 * route through btnHandler, which tells them apart by UIButton.current and then closes the menu.
 */
using UnityEngine;

public class WeaponMenu : WindowBase {
	private WeaponIcon _icon;
	private UIButton _dropBtn;
	private UIButton _strengBtn;
	private UIButton _starBtn;
	private UIButton _decomBtn;

	private WeaponData _weaponData;
	private HeroData _heroData;
	
	public WeaponMenu(){
		
	}
	
	private void Start(){
	}
	
	public override void initComponent(){
		base.initComponent();
		_icon = new WeaponIcon(_transform.Find("weaponIcon"));
		_dropBtn = _transform.Find("dropBtn").GetComponent<UIButton>();
		_strengBtn = _transform.Find("strengBtn").GetComponent<UIButton>();
		_starBtn = _transform.Find("starBtn").GetComponent<UIButton>();
		_decomBtn = _transform.Find("decomBtn").GetComponent<UIButton>();
		EventDelegate.Add(_dropBtn.onClick, btnHandler);
		EventDelegate.Add(_strengBtn.onClick, btnHandler);
		EventDelegate.Add(_starBtn.onClick, btnHandler);
		EventDelegate.Add(_decomBtn.onClick, btnHandler);
	}
	
	public override void updateByModle(object initData){
		base.updateByModle (initData);

		// Expects an object array with WeaponData at index 0 and HeroData at index 1.
		object[] datas = initData as object[];
		_weaponData = datas[0] as WeaponData;
		_heroData = datas[1] as HeroData;

		_icon.updateByData(_weaponData,0);
		// Drop is disabled when config.wMain is 1.
		_dropBtn.isEnabled = _weaponData.config.wMain != 1;
	}
	
	private void btnHandler(){
		if(UIButton.current == _dropBtn){
			// Clears the hero slot named by wMain, then broadcasts hero_data_change with the same
			// hero object as both the old and the new data.
			_heroData.setEqipID(_weaponData.config.wMain,0);
			MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_data_change",new string[]{"oldData","newData"},new object[]{_heroData,_heroData}));
			closeWin();
		}else if(UIButton.current == _strengBtn){
			closeWin();
		}else if(UIButton.current == _starBtn){
			// Opens the up-star window for this weapon before closing the menu.
			UIManager.instance.loadWindow("pre_ui_weapon_up_star",_weaponData,null,null,true,true);
			closeWin();
		}else if(UIButton.current == _decomBtn){
			closeWin();
		}
	}
}
