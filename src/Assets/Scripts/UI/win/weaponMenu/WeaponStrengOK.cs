/*
 * Result box showing a weapon before and after strengthening; the OK button only closes it.
 */
using UnityEngine;

public class WeaponStrengOK : WindowBase {
	private WeaponIcon _oldWeapon;
	private WeaponIcon _newWeapon;
	private UIButton _okBtn;

	public WeaponStrengOK(){
		
	}

	public override void initComponent(){
		base.initComponent();
		if(_transform.Find("oldWeapon")!=null){
			_oldWeapon = new WeaponIcon(_transform.Find("oldWeapon"));
		}
		if(_transform.Find("newWeapon")!=null){
			_newWeapon = new WeaponIcon(_transform.Find("newWeapon"));
		}
		_okBtn = _transform.Find("okBtn").GetComponent<UIButton>();
		EventDelegate.Add(_okBtn.onClick, closeWin);
	}
	
	public override void updateByModle(object initData){
		base.updateByModle (initData);
		
		// Index 0 is not read. Index 1 is the old weapon and index 2 the new one, and either icon
		// is skipped when its child object is missing.
		object[] datas = initData as object[];

		if(_oldWeapon!=null){
			_oldWeapon.updateByData(datas[1] as WeaponData,0);
		}
		if(_newWeapon!=null){
			_newWeapon.updateByData(datas[2] as WeaponData,0);
		}
	}
}
