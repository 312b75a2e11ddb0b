/*
 * Weapon list window. Each tab maps by index through tabToType to a gun type, and turning a tab on
 * rebuilds the grid of icons for that type. Clicking an icon selects it and, on the first pick,
 * slides in the left panel holding the strengthen and up-star buttons. While the window is open,
 * weapon_data_change refreshes the matching icons and the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponUI : WindowBase {
	
	public GameObject preGrid;
	/// <summary>
	/// Needs an entry for each tab, in the order getChildComponentByPreName returns them.
	/// </summary>
	public GunType[] tabToType;

	private List<WeaponIcon> _icons;

	private TweenPosition _leftTween;

	private WeaponIcon _weaponIcon;

	private WeaponData _weaponData;

	private UIToggle[]  _tabs;
	private UIGrid _grid;
	private UIScrollView _view;

	private UIButton _strengBtn;
	private UIButton _starBtn;

	public WeaponUI(){
	}
	
	public override void initComponent(){
		base.initComponent();
		_tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform,"tab");
		_grid = _transform.Find("view/Grid").GetComponent<UIGrid>();
		_view = _transform.Find("view").GetComponent<UIScrollView>();

		_leftTween = _transform.Find("left").GetComponent<TweenPosition>();
		_leftTween.SetStartToCurrentValue();
		_weaponIcon = new WeaponIcon(_transform.Find("left/weaponIcon"));
		_strengBtn = _transform.Find("left/strengBtn").GetComponent<UIButton>();
		_starBtn = _transform.Find("left/starBtn").GetComponent<UIButton>();

		_icons = new List<WeaponIcon>();

		// Starts tab 0 off so that setting it true in updateByModle fires onChange.
		_tabs[0].value = false;
		foreach(UIToggle tab in _tabs){
			EventDelegate.Add(tab.onChange,changeHandler);
		}
		EventDelegate.Add(_strengBtn.onClick,strengHandler);
		EventDelegate.Add(_starBtn.onClick,starHandler);

		addUpdateEvent("weapon_data_change",weaponChangeHandler);
	}
	
	public override void updateByModle(object initData){
		// Puts the left panel back at its start and clears the selection, so the next icon click
		// plays the slide-in again.
		_leftTween.ResetToBeginning();
		_leftTween.value = _leftTween.from;
		_weaponData = null;
		if(_tabs[0].value){
			// Setting a toggle that is already on fires no change, so the handler is called
			// directly, with UIToggle.current set because the handler reads it.
			UIToggle.current = _tabs[0];
			changeHandler();
			UIToggle.current = null;
		}else{
			_tabs[0].value = true;
		}
	}

	private void changeHandler(){
		// onChange also fires for the tab turning off; only the tab turning on rebuilds the grid.
		if(UIToggle.current.value){
			TransformUtil.destroyAllChild(_grid.transform);
			_icons.Clear();
			int idx = CollectionUtil.getIndexOfInArray<UIToggle>(_tabs,UIToggle.current);
			List<WeaponData> weapons = GameData.instance.myPlayer.getWeaponDataByType(-1,tabToType[idx]);
			foreach(WeaponData weapon in weapons){
				GameObject go = NGUITools.AddChild(_grid.gameObject,preGrid);
				WeaponIcon icon = new WeaponIcon(go.transform);
				icon.updateByData(weapon,0);
				icon.onClick =new WeaponIcon.IconClick(iconClick);
				_icons.Add(icon);
			}
			_grid.repositionNow = true;
			_grid.Reposition();
			_view.ResetPosition();
		}
	}
	
	private void weaponChangeHandler(EventBase e){
		DynamicObj dObjParams = (e as EventSimpleParam).dObjParams;
		WeaponData oldData = dObjParams["oldData"] as WeaponData;
		WeaponData newData = dObjParams["newData"] as WeaponData;
		foreach(WeaponIcon iconTmp in _icons){
			if(iconTmp.data.serverID==newData.serverID){
				iconTmp.updateByData(newData,0);
			}
		}
		// Whichever weapon changed becomes the selection, even if none was picked before.
		_weaponData = newData;
		_weaponIcon.updateByData(newData,0);
	}

	private void iconClick(WeaponIcon icon){
		if(_weaponData == null){
			_leftTween.ResetToBeginning();
			_leftTween.Play();
		}
		_weaponData = icon.data;
		_weaponIcon.updateByData(_weaponData,0);
	}

	private void strengHandler(){

	}

	private void starHandler(){
		UIManager.instance.loadWindow("pre_ui_weapon_up_star",_weaponData,null,null,true,true);
	}

	public override void close(){
		base.close();
		// Icons are rebuilt on each tab change, so nothing is kept after closing.
		TransformUtil.destroyAllChild(_grid.transform);
		_icons.Clear();
	}
}
