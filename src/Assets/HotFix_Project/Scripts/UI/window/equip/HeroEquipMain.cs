/*
 * Shows the one piece of military equipment a hero should wear in a given slot. The window
 * displays its stat bonuses, an equip button, the places to get it, and the materials needed to
 * compose it. updateByModle takes the slot and hero, and freshUI looks up the item from the hero
 * id and military level. freshUI then counts that item in the bag and refreshes the icon, the
 * get-path list and the material list, in that order. The compose button sends a request and stays
 * disabled until the "synthetic_info" update event arrives; its handler re-enables the button,
 * plays effects and refreshes everything. Equipping checks hero level and bag count before it
 * sends its request and closes the window.
 */
using UnityEngine;

public class HeroEquipMain : WindowBase {

	private GoodsIcon _icon;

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

	private UIButton _composeButton;

	public int boneID=121005;

	private GameObject _comObj;

	private GameObject _gotObj;

	private GameObject _gotPre;

	private UIScrollView _gotView;

	//合成所需材料
	private System.Collections.Generic.List<GoodsIcon> _composePartIconList = new System.Collections.Generic.List<GoodsIcon>();

	/// <summary>
	/// Holds the count label of each material slot, at the same index as its icon in
	/// _composePartIconList.
	/// </summary>
	private System.Collections.Generic.List<UILabel> _numOfEachPart = new System.Collections.Generic.List<UILabel>();

	private GameObject _composeEffect;

	private Transform p1;

	public HeroEquipMain() : base() {

	}

	public override void initComponent ()
	{
		base.initComponent ();

		Transform getComponentTarget=_transform;

		p1=getComponentTarget.Find("p1");

		_grid = getComponentTarget.Find("p1/config/baseInfo").GetComponent<UIGrid>();
		_icon = new GoodsIcon (getComponentTarget.Find("p1/icon"));
		_equipBtn = getComponentTarget.Find("p1/equipButton").GetComponent<UIButton>();
		_composeButton = getComponentTarget.Find("comObj/composeButton").GetComponent<UIButton>();
		
		_lifeObj = getComponentTarget.Find("p1/config/baseInfo/aLifeItem");
		_powerObj = getComponentTarget.Find("p1/config/baseInfo/bPowerItem");
		_defObj = getComponentTarget.Find("p1/config/baseInfo/cDefItem");
		_critObj = getComponentTarget.Find("p1/config/baseInfo/dCritItem");
		
		_life = _lifeObj.Find("life").GetComponent<UILabel>();
		_crit = _critObj.Find("crit").GetComponent<UILabel>();
		_power = _powerObj.Find("power").GetComponent<UILabel>();
		_def = _defObj.Find("def").GetComponent<UILabel>();
		
		_gotView = getComponentTarget.Find ("gotObj/gotView").GetComponent<UIScrollView> ();

		_comObj = getComponentTarget.Find ("comObj").gameObject;
		_gotObj = getComponentTarget.Find ("gotObj").gameObject;

		_gotPre = getComponentTarget.Find ("gotObj/gotView/pathway/gotPre").gameObject;

		_composeEffect = transform.Find ("p1/composeEffect").gameObject;

		// The template row is moved out of the pathway grid and hidden; showUncomposableIconDetail
		// passes it to BagItemDetail.updateConfigDetail when it fills that grid.
		_gotPre.transform.parent = _gotObj.transform;
		_gotPre.SetActive (false);

		// Each child whose name starts with "icon" becomes one material slot, so the number of
		// such children caps how many materials can be shown.
		Transform[] getGoodsList = TransformUtil.getChildsByPreName (getComponentTarget.Find ("comObj/goods"), "icon");
		for (int i=0; i<getGoodsList.Length; i++) {
			GoodsIcon goodIcon=new GoodsIcon(getGoodsList[i]);
			_composePartIconList.Add(goodIcon);
			_numOfEachPart.Add(getGoodsList[i].Find("count").GetComponent<UILabel>());
		}

		EventDelegate.Add (_transform.Find ("p1/closeBtn").GetComponent<UIButton> ().onClick, closeWin);
		EventDelegate.Add (_equipBtn.onClick, putToEquipUIHandler);
		EventDelegate.Add (_composeButton.onClick, composeHandler);
		
		addUpdateEvent("synthetic_info",SyntheticResultHandler);
	}

	public override void open ()
	{
		base.open ();
	}

	public override void updateByModle (object initData)
	{
		// initData must be an object array, with the slot type at index 0 and the HeroData at
		// index 1.
		object[] _arg = initData as object[];
		_equipType=(MilitaryEquipmentType)((int)_arg[0]);

		_heroData = _arg[1] as HeroData;
		freshUI ();
		_composeEffect.SetActive (false);
	}

	//******************************* 数据更新 **************************
	private void updateGoodMes(GoodsData data) {
        _goodsData = data;
		_icon.updateByData (data);

		// The level label turns red when the hero is below the item's equip level, e.g. hero level
		// 20 against equipLevel 25.
		if (_heroData.level < data.config.equipLevel) {
			_icon.equipLv.color = Color.red;
		} else {
			_icon.equipLv.color = Color.white;
		}
		updateProperties (data.config);
		_grid.repositionNow = true;
	}

	private void updateProperties(GoodsConfig config) {
		_life.text = "+"+config.hpAdd;
		_crit.text = "+" + config.critical;
		_power.text ="+"+ config.attAdd;
		_def.text = "+"+ config.defAdd;

		// A stat row is shown only when its bonus is above zero; the later _grid.repositionNow
		// closes the gaps left by hidden rows.
		_lifeObj.gameObject.SetActive (config.hpAdd > 0);
		_critObj.gameObject.SetActive (config.critical > 0);
		_powerObj.gameObject.SetActive (config.attAdd > 0);
		_defObj.gameObject.SetActive (config.defAdd > 0);

	}

	private void btnHandler() {

	}

	private void putToEquipUIHandler(){
		// There are two checks before the request: the hero level must reach equipLevel, then the
		// bag must hold at least one of the item looked up again from hero id, military level and
		// slot.
		if (_heroData.level >= _goodsData.config.equipLevel) {
			GoodsConfig shouldEquip=GameData.instance.configData.getHeroShouldEquip(_heroData.config.heroID, _heroData.militaryConfig.lv,(int)_equipType);
			int _equipNum=GameData.instance.myPlayer.bag.getGoodsNumByConfigID(shouldEquip.goodsId);
			if(_equipNum<=0){
				ToolTipManager.instance.showNormalMes("装备数量不足");
				return;
			}
			NetManager.instance.sendProtoParams(412, _heroData.config.id, (int)_equipType);
			SoundController.instance.playUI("sound_wear");
			closeWin();
		} else{
            ToolTipManager.instance.showNormalMes("英雄等级不足");
        }
	}

	//合成装备请求
	private void composeHandler(){
		// Each composeNeed row is read as [kind, goods config id, required count]; any row whose
		// bag count is below its required count blocks the request, whatever its kind.
		int[][] needMes=_icon.itemConfig.composeNeed;
		int _equipNum=0;
		bool canCompose=true;
		for(int i=0;i<needMes.Length;i++) {
			_equipNum=0;
			_equipNum=GameData.instance.myPlayer.bag.getGoodsNumByConfigID(needMes[i][1]);
			if(_equipNum<needMes[i][2]){
				canCompose=false;
				break;
			}
		}
		if(canCompose){
			// The button stays disabled until SyntheticResultHandler runs, so the request is not
			// sent a second time while the result is pending.
			_composeButton.enabled=false;
			NetManager.instance.sendProtoParams(435,_icon.itemConfig.goodsId);
		} else {
			MessageBoxManager.instance.addMes("请检查合成材料！");
		}
	}

	//显示材料列表
	private void showComposeList(){
		int[][] needMes=_icon.itemConfig.composeNeed;
		int _needType=needMes.Length;
		// Slots past the number of rows, and rows of a kind other than 5, are hidden. For example,
		// a row {5, id, 3} with 2 in the bag shows "2/3" in red.
		for (int i=0; i<_composePartIconList.Count; i++) {
			if(i<_needType){
				if(needMes[i][0]==5){ //找出_type=5的道具
					int _equipID=needMes[i][1];
					int _equipNum=needMes[i][2];

					NGUITools.SetActive(_composePartIconList[i].transform.gameObject, true);
					_composePartIconList[i].updateByConfig(GameData.instance.configData.getGoodsConfigByID(_equipID));
					
					int _bagHaveNum=GameData.instance.myPlayer.bag.getGoodsNumByConfigID(_equipID);
					_numOfEachPart[i].text=_bagHaveNum+"/"+_equipNum;
					_numOfEachPart[i].color=(_bagHaveNum>=_equipNum)?Color.white:Color.red;
				}else{
					//以合成界面为唯一入口，不应该执行此分支内容！查看是否某些道具多放了其他组合在_needType中！
					NGUITools.SetActive(_composePartIconList[i].transform.gameObject, false);
				}
			}else{
				NGUITools.SetActive(_composePartIconList[i].transform.gameObject, false);
			}
		}
		bool isNeedFinish=composeNeedGoodsFinished ();
		// Enabled only when the item has at least one material row and the bag covers every kind-5
		// row.
		_composeButton.isEnabled = isNeedFinish && needMes.Length>0;
	}
	
	/// <summary>
	/// Checks only kind-5 rows, so rows of other kinds never make this return false; an empty
	/// requirement list returns true.
	/// </summary>
	bool composeNeedGoodsFinished(){
		int[][] needMes=_icon.itemConfig.composeNeed;
		int _needType=needMes.Length;
		for (int i=0; i<_needType; i++) {
			if(needMes[i][0]==5){ //找出_type=5的道具
				int _equipID=needMes[i][1];
				int _equipNum=needMes[i][2];
				
				int _bagHaveNum=GameData.instance.myPlayer.bag.getGoodsNumByConfigID(_equipID);
				if(_bagHaveNum<_equipNum){
					return false;
				}
			}
		}
		return true;
	}

	//合成装备结果
	public void SyntheticResultHandler(EventBase e) {
		object result = (e as EventSimpleParam).objParams;
		// Re-enabled on every result; a null payload skips the success particle and sound but
		// still refreshes the window.
		_composeButton.enabled=true;
		if (result != null) {
			TransformUtil.playParticle(_composeEffect, -1);
			SoundController.instance.playUI("sound_raise");
		}
		freshUI ();
		_transform.Find("effec1").particleSystem.Play();
	}

	public void freshUI() {
		// Both later steps read _icon.itemConfig, so they run after updateGoodMes has refreshed
		// the icon.
		GoodsConfig config = GameData.instance.configData.getHeroShouldEquip (_heroData.config.heroID, _heroData.militaryConfig.lv, (int)_equipType);
		int num = GameData.instance.myPlayer.bag.getGoodsNumByConfigID (config.goodsId);
		GoodsData data = new GoodsData (config.goodsId, num, config);

		updateGoodMes (data);
		showUncomposableIconDetail ();
		showComposeList ();
	}
	
	private void showUncomposableIconDetail(){
		BagItemDetail.updateConfigDetail (_icon.itemConfig, _gotView.transform.Find("pathway").GetComponent<UIGrid>(), _gotPre);
		
		// Resets the scroll view after the pathway list is rebuilt, so the list starts from its
		// first position.
		_gotView.ResetPosition();
	}
}
