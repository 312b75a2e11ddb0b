/*
 * Confirmation box for raising a weapon's star level. It shows the old weapon on the left and, if
 * that child exists, the new one on the right; the OK button is optional and only closes the box.
 */
using UnityEngine;

public class WeaponUpstarOkBox : WindowBase {
	
	private WeaponIcon _leftIcon;
	private WeaponIcon _rightIcon;
	private UIButton _okBtn;

	public WeaponUpstarOkBox(){
		
	}

	public override void initComponent(){
		base.initComponent();
		_leftIcon = new WeaponIcon(_transform.Find("left"));
		if(_transform.Find("right")){
			_rightIcon = new WeaponIcon(_transform.Find("right"));
		}
		_okBtn = TransformUtil.tryGetCompoent<UIButton>(_transform,"okBtn");
		if(_okBtn){
			EventDelegate.Add(_okBtn.onClick, closeWin);
		}
	}
	
	public override void updateByModle(object initData){
		object[] datas = initData as object[];
		WeaponData oldData = datas[0] as WeaponData;
		// A one-element array leaves the right icon unchanged.
		WeaponData newData = datas.Length>=2?datas[1] as WeaponData : null;
		showByData(oldData,newData);
	}

	public void showByData(WeaponData oldData,WeaponData newData){
		if(_leftIcon!=null && oldData!=null){
			_leftIcon.updateByData(oldData,0);
		}
		if(_rightIcon!=null && newData!=null){
			_rightIcon.updateByData(newData,0);
		}
	}
}
