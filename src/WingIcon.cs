/*
 * Drives one wing entry in an NGUI wing panel. The constructor finds child widgets by name, then
 * wires the equip and unequip buttons and the row click. updateByData or updateByConfig then fills
 * the name, icon, activation hints, button visibility, upgrade tip and stat labels. A null wData
 * marks a wing the player does not own, and most of the visibility rules branch on it. Row clicks
 * go to the onClick delegate, and the buttons send message 1359 to the server.
 */
using System.Collections.Generic;
using UnityEngine;

public class WingIcon
{
	public Transform _tform;
	private UILabel _state,_wingName,_attrValue;	
	private UISprite _wingIcon;
	private UIGrid _attrGrid;	
	private UISprite _applyTips;
	private UIButton _equipBtn,_unEquipBtn;
	private UILabel _unactive;
	public WingConfig wconfig;
	public WingData wData;
	public delegate void WingClick(WingIcon icon);
	public WingClick onClick;
	
	private UISprite _imprintIcon;
	public WingImprintData imprintData;
	public WingImprintConfig imprintConfig;
	/// <summary>
	/// Set by updateByConfig from the material check; read there again to toggle the unactive
	/// label.
	/// </summary>
	public bool canActive = false;
	public bool canEquip = false;

	private Transform _wingTransf;
	private UIEventListener mylistener;

	public WingIcon(Transform tform){
		_tform = tform;
		_wingName = tform.tryGetCompoent<UILabel>("wingName");
		_attrGrid = tform.tryGetCompoent<UIGrid>("attrGrid");
		_attrValue=tform.tryGetCompoent<UILabel>("attrValue");
		// The attrValue label only serves as a hidden template that initAttrMethod clones once per
		// stat.
		if(_attrValue)_attrValue.gameObject.SetActive(false);
		_wingIcon = tform.tryGetCompoent<UISprite>("wingIcon");
		_state = tform.tryGetCompoent<UILabel>("activeState");
		_unactive = tform.tryGetCompoent<UILabel>("unactive");
		_applyTips = tform.tryGetCompoent<UISprite>("applyNum");
		_equipBtn = tform.tryGetCompoent<UIButton>("equipBtn");
        _unEquipBtn = tform.tryGetCompoent<UIButton>("unEquipBtn");
        _imprintIcon = tform.tryGetCompoent<UISprite>("imprintIcon");
        _wingTransf = tform.Find("wingParent");
		if(_equipBtn)EventDelegate.Add(_equipBtn.onClick,btnHandler);
		if(_unEquipBtn)EventDelegate.Add(_unEquipBtn.onClick,btnHandler);
		// Row clicks are reported only if the root object already carries a UIEventListener; none
		// is added here.
		mylistener= tform.GetComponent<UIEventListener>();
		if(mylistener!=null)
		{
			mylistener.onClick = OnClick;
		}
	}

	public void updateByData(WingData data){
		this.wData = data;
		updateByConfig(data.wConfig);
	}

	/// <summary>
	/// Fields are set in order so that wData, set first by updateByData, feeds the label, button
	/// and tip checks below.
	/// </summary>
	public void updateByConfig(WingConfig config){
		this.wconfig = config;
		if(_wingIcon)
			IconMananger.instance.updatePlayerWingIcon(_wingIcon, config.id);
		if(_wingName)
			_wingName.text = config.name;
		if(_state)
		{
			// canUp starts false, so a config whose materials contain no type 5 or type 1 entry
			// never counts as activatable. Example: entry {5, 101, 3} with 2 of item 101 in the
			// bag gives false and stops the loop.
			bool canUp = false;
			for (int i = 0; i < config.material.Length; i++)
			{
				if (config.material[i][0] == 5)
				{
					int num = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(config.material[i][1]);
					canUp = config.material[i][2] <= num;
					if(!canUp) break;
				}
				else if (config.material[i][0] == 1)
				{
					canUp = config.material[i][2] <= GameData.instance.myPlayer.gold;
					if(!canUp) break;
				}
			}
			canActive = canUp;
			_state.gameObject.SetActive(canActive&&(wData == null));
		}
		if(_unactive) _unactive.gameObject.SetActive(!canActive&&(wData==null));
		UpdateBtnState(config.id);
		if(_applyTips!=null) checkTipsShow();

		// An unowned wing shows the stats of a freshly built level-1 WingData for the same config.
		this.initAttrMethod(wData == null ? new WingData (config.id, 1, 0, config) : wData);

	}
	
	public void updateByGainBox(WingData data)
	{
		wData = data;
		if (_wingTransf != null)
		{
			if (LayerMask.NameToLayer("UI3D") != _wingTransf.gameObject.layer)
			{
				_wingTransf.gameObject.layer = LayerMask.NameToLayer("UI3D");
			}
			if (data.wConfig != null) MoveAction.setBackEffect(data.wConfig.id,1,_wingTransf);
		}
		if (data.wConfig != null && _wingName)
		{
			this._wingName.text = data.wConfig.name;
		}
	}
	
	/// <summary>
	/// Rebuilds the stat list, adding one cloned label for each stat whose config value is above
	/// zero.
	/// </summary>
	private void initAttrMethod(WingData data){
		if (data.wConfig == null) {
			return;
		}
		var child = 	null as GameObject;
		var strArr = new List<string> ();
		if (data.wConfig.att > 0) {
			strArr.Add("攻击+" + (int)data.wingAtt);
		}
		if (data.wConfig.def > 0) {	
			strArr.Add("防御+" + (int)data.wingDef);
		}
		if (data.wConfig.hp > 0) {	
			strArr.Add("生命+" + (int)data.wingHp);
		}
		if (data.wConfig.crit > 0) {	
			strArr.Add("暴击+" + (int)data.wingCrit);
		}
		
		// Old labels are cleared first so repeated updates do not stack duplicates before the grid
		// is repositioned.
		_attrGrid.transform.destroyAllChild();
		for (int i = 0; i < strArr.Count; i++) {				
			child = NGUITools.AddChild(_attrGrid.gameObject,_attrValue.gameObject);
			child.GetComponent<UILabel>().text = strArr[i];
			child.SetActive(true);
		}
		
		_attrGrid.repositionNow = true;
	}
	
	public void updateStageByData(WingImprintData data){
		imprintData = data;
		updateStageByConfig(data.iConfig);
	}
	/// <summary>
	/// The stage sprite shows config.stage only when this config's id equals the owned imprint's
	/// serverId; otherwise, or with no imprint, it shows stage 0.
	/// </summary>
	public void updateStageByConfig(WingImprintConfig config){
		imprintConfig = config;
		if (imprintData == null) {
			_imprintIcon.spriteName = "icon_ball_" +  0;
		}else if (config.id == imprintData.serverId) {
			_imprintIcon.spriteName = "icon_ball_" + config.stage;
		} else {
			_imprintIcon.spriteName = "icon_ball_" +  0;
		}
	}	
	public void UpdateBtnState(int id)
	{
		// The unequip button appears only for the wing the role currently wears, and equip only
		// for other owned wings.
		if(_unEquipBtn) _unEquipBtn.gameObject.SetActive(GameData.instance.myPlayer.role.currWingId == id);
		if(_equipBtn)_equipBtn.gameObject.SetActive(!_unEquipBtn.gameObject.activeSelf && wData != null);
	}
	
	/// <summary>
	/// Lights the tip only for the equipped wing, when the next star level's config exists and the
	/// bag holds enough of its first material.
	/// </summary>
	public bool checkTipsShow()
	{
		bool flag = false;
		if (_applyTips != null)
		{
			if (wData != null && GameData.instance.myPlayer.role.currWingId == wData.serverId)
			{
				WingUpStarConfig config = GameData.instance.configData.getWingUpStarByLv(wData.starLv+1);
				if (config != null && config.material[0][2] <= GameData.instance.myPlayer.bag.getGoodsNumByConfigID(config.material[0][1]))
				{
					flag = true;
				}
			}
			_applyTips.gameObject.SetActive(flag);
		}
		return flag;
	}
	
	public void OnClick(GameObject  obj){
		if(onClick != null) onClick.Invoke(this);
	}
	
	private void btnHandler(){
		if(UIButton.current == _equipBtn){
			NetManager.instance.sendProtoParams(1359u,new object[]{wconfig.id});
		}else if(UIButton.current == _unEquipBtn){
			// Unequipping sends 0 in place of a wing id.
			NetManager.instance.sendProtoParams(1359u,new object[]{0});
		}
	}
}
