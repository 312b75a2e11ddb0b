/*
 * Strengthening window for one weapon. updateByData shows the success rate and cost for the
 * current level and sets the button state. btnHandler rolls the attempt, charges the player and
 * broadcasts the outcome. This window's own weapon_data_change and gold_change listeners then
 * refresh the view, so a successful attempt redraws at the next level.
 */
using UnityEngine;

public class WeaponStrengUI : WindowBase {
	private WeaponIcon _icon;
	private UILabel _successRate;
	private UILabel _cost;
	private UIButton _strengBtn;

	private WeaponData _weaponData;

	private UISprite _goldIcon;

	public WeaponStrengUI(){
		
	}
	
	public override void initComponent(){
		base.initComponent();
		_icon = new WeaponIcon(_transform.Find("weaponIcon"));
		_successRate = _transform.Find("successRate").GetComponent<UILabel>();
		_cost = _transform.Find("cost").GetComponent<UILabel>();
		_strengBtn = _transform.Find("strengBtn").GetComponent<UIButton>();
		_goldIcon = _transform.Find("goldIcon").GetComponent<UISprite>();

		EventDelegate.Add(_strengBtn.onClick, btnHandler);

		addUpdateEvent("weapon_data_change",weaponChangeHandler);
		addUpdateEvent("gold_change",goldChangeHandler);
		addUpdateEvent("weapon_data_streng_fail",strengFailHandler);
	}

	private void weaponChangeHandler(EventBase e){
		DynamicObj dObjParams = (e as EventSimpleParam).dObjParams;
		WeaponData oldData = dObjParams["oldData"] as WeaponData;
		WeaponData newData = dObjParams["newData"] as WeaponData;
		// Only the shown weapon triggers a redraw, and it redraws from _weaponData, which is the
		// object the event carries when this window raised it.
		if(newData.serverID== _weaponData.serverID){
			updateByData(_weaponData);
		}
	}

	private void strengFailHandler(EventBase e){
		MessageBoxManager.instance.addMes("强化失败",null,null,null);
	}
	
	private void goldChangeHandler(EventBase e){
		updateBtn();
	}

	
	public override void updateByModle(object initData){
		updateByData(initData as WeaponData);
	}
	
	public void updateByData(WeaponData data){
		_weaponData = data;
		_icon.updateByData(data,0);
		
		WeaponSuccessConfig config = GameData.instance.configData.getWeaponSuccess(data.strengthenLevel);
		// Integer division of a per-thousand value: a success of 755 shows as 75%.
		_successRate.text = (config.success/10).ToString()+"%";
		
		int costNum = 0;
		string costStr = null;
		// The display shows gold when the gold cost is positive and the diamond cost otherwise;
		// updateBtn and btnHandler still use both costs.
		if(config.cost>0){
			costNum = config.cost;
			costStr = "gold";
		}else{
			costNum = config.diamond;
			costStr = "diamand";
		}
		_cost.text = costNum.ToString();
		IconMananger.instance.updateCommon(_goldIcon,costStr);
		updateBtn();
	}
	
	private void updateBtn(){
		WeaponSuccessConfig config = GameData.instance.configData.getWeaponSuccess(_weaponData.strengthenLevel);
		int money = GameData.instance.myPlayer.gold;
		int diamond = GameData.instance.myPlayer.diamond;
		// Enabled only below the max level and when the player covers both the gold and the
		// diamond cost; for example, a cost of 100 with diamond 0 needs gold of at least 100.
		if(_weaponData.strengthenLevel < GameData.instance.configData.getWeaponMaxLv() && money >= config.cost && diamond >= config.diamond)
		{
			_strengBtn.isEnabled = true;
		}
		else
		{
			_strengBtn.isEnabled = false;
		}
	}
	
	private void btnHandler(){
		if(UIButton.current==_strengBtn){
			WeaponSuccessConfig config = GameData.instance.configData.getWeaponSuccess(_weaponData.strengthenLevel);
			// Draws against the same success value, out of 1000, that is shown as a percentage.
			bool isSuccess = CollectionUtil.hitInRandom(config.success,1000);
			// Both costs are taken whether or not the attempt succeeds.
			GameData.instance.myPlayer.gold -= config.cost;
			GameData.instance.myPlayer.diamond -= config.diamond;
			MvcEventDispatcher.instance.dispatch(new EventBase("gold_change"));
			if(isSuccess){
				_weaponData.strengthenLevel ++;
				MvcEventDispatcher.instance.dispatch(new EventSimpleParam("weapon_data_change",new string[]{"oldData","newData"},new object[]{_weaponData,_weaponData}));
			}else{
				MvcEventDispatcher.instance.dispatch(new EventBase("weapon_data_streng_fail"));
			}
		}
	}
}
