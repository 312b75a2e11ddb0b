/*
 * Shows the military equipment a hero should wear in one slot, with buttons to equip it or compose
 * it. updateByModle takes the slot type and hero, passes both to every slot item, and looks up one
 * recommended config for the hero's id, military level and slot. refresh then fills each item from
 * the matching bag stacks, or from an empty placeholder when none are owned. Each item picks its
 * equip or compose button and stat rows, and its equip handler sends a request and closes the
 * window.
 */
using UnityEngine;

public class WearMilitaryEquipmentBox : WindowBase {


	/// <summary>
	/// Index-aligned with _boxList: refresh uses the same index for both, so this list must not
	/// hold more entries than there are items.
	/// </summary>
	private System.Collections.Generic.List<GoodsConfig> _goodsConfigs = new System.Collections.Generic.List<GoodsConfig>();

	private System.Collections.Generic.List<EquipChooseBoxItem> _boxList = new System.Collections.Generic.List<EquipChooseBoxItem>();

	private HeroType _heroType;

	public HeroData _heroData;

	private ItemType _heroUseType;
	
	//装备类型
	private MilitaryEquipmentType _equipType;
	
	public WearMilitaryEquipmentBox() : base() {
		
	}

	public override void initComponent ()
	{
		base.initComponent ();

		// Only one slot item exists, which matches the single config that setType adds.
		_boxList.Add (new EquipChooseBoxItem (transform.Find("equip1")));
	}

	public override void topOrBottomUI (bool isTop)
	{
		base.topOrBottomUI (isTop);
		// Re-reads bag counts when the window returns to the top. It is skipped before the first
		// updateByModle has set the hero and configs.
		if (isTop && _heroData != null && _goodsConfigs.Count > 0) {
			refresh();
		}
	}

	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
		// Expects [0] to be a boxed int for the slot type and [1] to be a HeroData. Any other
		// boxed type makes the (int) unbox throw.
		object[] _param = initData as object[];
		_equipType = (MilitaryEquipmentType)((int)_param[0]);
		HeroData hero = _param [1] as HeroData;
		// Items need the hero before refresh, because their update methods read _heroData.
		foreach (EquipChooseBoxItem item in _boxList) {
			item.setEquipType(_equipType, hero);
		}
		setData (hero,_equipType);
	}

	private void setData(HeroData hero, MilitaryEquipmentType type) {
		setHero (hero);
		// setType reads _heroData, so setHero must run first.
		setType (type);
		refresh ();
	}

	private void setHero(HeroData hero) {
		_heroData = hero;
	}

	private void setType(MilitaryEquipmentType type) {
		// Replaces the list with a new one holding exactly one config.
		_goodsConfigs = new System.Collections.Generic.List<GoodsConfig>();
		_goodsConfigs.Add(GameData.instance.configData.getHeroShouldEquip(_heroData.config.heroID, _heroData.militaryConfig.lv,(int)type));
	}
	
	private void refresh() {
				for (int i=0; i<_goodsConfigs.Count; i++) {
					int goodId=_goodsConfigs[i].goodsId;
					// Owned items show all their bag stacks. Otherwise a zero-count GoodsData
					// built from the config still shows the icon and stats.
					if (GameData.instance.myPlayer.bag.getGoodsNumByConfigID(goodId) > 0) {
						_boxList[i].updateByDatas(GameData.instance.myPlayer.bag.getGoodsDatasByConfigID(goodId));
					} else {
						_boxList[i].updateByData (new GoodsData (0, 0, _goodsConfigs [i]));
					}
				}
	}
	/// <summary>
	/// Medals are looked up by ItemType.ELEVEN and level, and other slots by _heroUseType and slot.
	/// Only configs whose equipRequireMilitary equals the level are kept, and they overwrite
	/// _goodsConfigs, which is also returned.
	/// </summary>
	private System.Collections.Generic.List<GoodsConfig> getItemConfigMilitaryType(MilitaryEquipmentType type, int militaryLevel) {
		System.Collections.Generic.List<GoodsConfig> goodsConfigs = new System.Collections.Generic.List<GoodsConfig> ();
		if (type == MilitaryEquipmentType.Medal) {
			goodsConfigs = GameData.instance.configData.getGoodsConfigByTypeAndEquipLevel (ItemType.ELEVEN, militaryLevel);

		} else {
			goodsConfigs = GameData.instance.configData.getGoodsConfigByType (_heroUseType, (int)type);
		}

		_goodsConfigs.Clear ();
		foreach (GoodsConfig temp in goodsConfigs) {
			if(temp.equipRequireMilitary == militaryLevel) {
				_goodsConfigs.Add(temp);
			}
		}
		return _goodsConfigs;
	}
}



/// <summary>
/// One slot row: icon, stat rows, and equip or compose button for one goods config.
/// </summary>
class EquipChooseBoxItem  {
	private Transform _transform;

	private GoodsIcon _icon;

	private UIButton _composeBtn;

	private UIButton _equipBtn;

	private UILabel _life, _crit, _power, _def;

	private Transform _lifeObj;
	
	private Transform _critObj;

	private Transform _powerObj;
	
	private Transform _defObj;

	private GoodsData _goodsData;

	//装备类型
	private MilitaryEquipmentType _equipType;

	private UIGrid _grid;

	private HeroData _heroData;

	public EquipChooseBoxItem(Transform tf) {
		_transform = tf;
		
		_grid = tf.Find("config/baseInfo").GetComponent<UIGrid>();
		_icon = new GoodsIcon (tf.Find ("icon"));
		_composeBtn = tf.Find("composeButton").GetComponent<UIButton>();
		_equipBtn = tf.Find ("equipButton").GetComponent<UIButton> ();

		_lifeObj = tf.Find("config/baseInfo/aLifeItem");
		_powerObj = tf.Find("config/baseInfo/bPowerItem");
		_defObj = tf.Find("config/baseInfo/cDefItem");
		_critObj = tf.Find("config/baseInfo/dCritItem");

		_life = _lifeObj.Find("life").GetComponent<UILabel>();
		_crit = _critObj.Find("crit").GetComponent<UILabel>();
		_power = _powerObj.Find("power").GetComponent<UILabel>();
		_def = _defObj.Find("def").GetComponent<UILabel>();

		EventDelegate.Add (_composeBtn.onClick, openCompseBoxHandler);
		EventDelegate.Add (_equipBtn.onClick, putToEquipUIHandler);
	}

	public void setEquipType(MilitaryEquipmentType type, HeroData hero) {
		_equipType = type;
		_heroData = hero;
	}
	
	public void updateByData(GoodsData data) {
		_goodsData = data;
		_icon.updateByData (data);

		// A red level label marks equipment the hero is too low-level to wear.
		if (_heroData.level < data.config.equipLevel) {
			_icon.equipLv.color = Color.red;
		} else {
			_icon.equipLv.color = Color.white;
		}
		// Equip shows only if the item is owned and the hero's slot is empty. For example, num 0
		// hides equip and shows compose, so exactly one button is visible.
		_equipBtn.gameObject.SetActive (data.num > 0 && _heroData.militarys[System.Convert.ToInt32(_equipType)]==null);
		_composeBtn.gameObject.SetActive (!_equipBtn.gameObject.activeSelf);
		updateProperties (data.config);
		// Makes the grid re-lay its stat rows after some were hidden.
		_grid.repositionNow = true;
	}

	public void updateByDatas(GoodsData[] data) {
		// Slot occupancy is read from militarys, indexed by the slot type.
		GoodsConfig equipConfig = _heroData.militarys[System.Convert.ToInt32(_equipType)];
		_goodsData = data [0];
		_icon.updateByDatas (data);
		if (_heroData.level < data[0].config.equipLevel) {
			_icon.equipLv.color = Color.red;
		} else {
			_icon.equipLv.color = Color.white;
		}
		// Ownership is checked with the live bag count, not the passed stacks.
		_equipBtn.gameObject.SetActive (GameData.instance.myPlayer.bag.getGoodsNumByConfigID (_goodsData.config.goodsId) > 0 && equipConfig == null);
		_composeBtn.gameObject.SetActive (!_equipBtn.gameObject.activeSelf);
		updateProperties (_goodsData.config);
		_grid.repositionNow = true;
	}

	private void updateProperties(GoodsConfig config) {
		_life.text = "+"+config.hpAdd;
		_crit.text = "+" + config.critical;
		_power.text = "+" + config.attAdd;
		_def.text = "+"+ config.defAdd;
		
		// Stats with a bonus of zero or less are hidden.
		_lifeObj.gameObject.SetActive (config.hpAdd > 0);
		_critObj.gameObject.SetActive (config.critical > 0);
		_powerObj.gameObject.SetActive (config.attAdd > 0);
		_defObj.gameObject.SetActive (config.defAdd > 0);
	}

	//打开合成界面
	private void openCompseBoxHandler(){
		UIManager.instance.loadWindow ("pre_ui_equipSynthetic_ui", _goodsData.config);
	}

	//装备相应的装备
	private void putToEquipUIHandler(){
		// The level check happens here because the equip button ignores hero level. On success it
		// sends request 412 with the hero id and slot.
		if (_heroData.level >= _goodsData.config.equipLevel) {
            NetManager.instance.sendProtoParams(412, _heroData.config.id, (int)_equipType);
			UIManager.instance.closeWindow("pre_ui_equip_choose_ui");
		} else{
			ToolTipManager.instance.showNormalMes("英雄等级不足");
		}
	}
}
