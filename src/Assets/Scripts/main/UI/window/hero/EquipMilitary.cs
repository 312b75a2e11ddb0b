/*
 * Shows a hero's six military equipment slots and lets the player raise the hero's military rank
 * with them. PickHeroBox lists the heroes and tells this window when a different one is picked.
 * The window then redraws the slot icons from the hero's militarys map and the rank's bonuses.
 * Clicking a slot opens the equipment choose window for that slot, and the "hero_Equip_change"
 * update event redraws this window for the hero it carries. Upgrading needs all six slots filled
 * and one copy of each item in the bag; it deducts them locally and sets the hero's rank from the
 * medal.
 */
using UnityEngine;
public class EquipMilitary : WindowBase {
	/// <summary>
	/// Prefab that PickHeroBox clones once per hero into the hero grid.
	/// </summary>
	public GameObject heroGrid;
	private PickHeroBox _pickHeroBox;
	private AddGoodIcon _capIcon, _shirtIcon, _trouserIcon, _medalIcon, _gloveIcon, _shoeIcon;
	private System.Collections.Generic.List<AddGoodIcon> _icons;
	private HeroIcon _selectedHero;

	private UILabel _militaryName, _lifeAdd, _defAdd, _attAdd;

	private UIButton _updateMilitaryButton;
	
	public EquipMilitary() : base() { }
	
	public override void initComponent() {
		base.initComponent();
		_militaryName = transform.Find ("infos/rank").GetComponent<UILabel> ();
		_lifeAdd = transform.Find ("infos/lifeAdd").GetComponent<UILabel> ();
		_defAdd = transform.Find ("infos/defAdd").GetComponent<UILabel> ();
		_attAdd = transform.Find ("infos/attAdd").GetComponent<UILabel> ();

		_capIcon = new AddGoodIcon (transform.Find ("icons/capIcon"));
		_shirtIcon = new AddGoodIcon (transform.Find ("icons/shirtIcon"));
		_trouserIcon = new AddGoodIcon (transform.Find ("icons/trouserIcon"));
		_medalIcon = new AddGoodIcon (transform.Find ("icons/medalIcon"));
		_gloveIcon = new AddGoodIcon (transform.Find ("icons/gloveIcon"));
		_shoeIcon = new AddGoodIcon (transform.Find ("icons/shoeIcon"));

		// The list order maps slot type n to index n-1; setIcon and onClickHandler both depend on
		// it, so reordering changes which slot an icon stands for.
		_icons= new System.Collections.Generic.List<AddGoodIcon>(){_capIcon,_shirtIcon,_trouserIcon,_gloveIcon,_shoeIcon,_medalIcon};

		_capIcon.onClick = onClickHandler;
		_shirtIcon.onClick = onClickHandler;
		_trouserIcon.onClick = onClickHandler;
		_medalIcon.onClick = onClickHandler;
		_gloveIcon.onClick = onClickHandler;
		_shoeIcon.onClick = onClickHandler;

		_selectedHero = new HeroIcon (transform.Find ("nowhero/heroMes"));
		_pickHeroBox = new PickHeroBox (transform.Find ("heroselect"), heroGrid);
		_pickHeroBox.setUpdateTarget (this);

		_updateMilitaryButton = transform.Find("Button").GetComponent<UIButton>();
		EventDelegate.Add (_updateMilitaryButton.onClick, upgradeMilitaryHandler);
		addUpdateEvent("hero_Equip_change", heroEquipHandler);
	}

	private void heroEquipHandler(EventBase e) {
		HeroData hero = (e as EventSimpleParam).objParams as HeroData;
		if (hero != null) {
			updateByModle (hero);
		}
	}
	
	public override void updateByModle(object initData) {
		base.updateByModle(initData);
		
		// An initData that is not a HeroData sets the pick to null; the grid is rebuilt either
		// way.
		_pickHeroBox.currentPickHero = initData as HeroData;
		_pickHeroBox.updateGridByHeroDatas ();
		if (_pickHeroBox.currentPickHero != null) {
			_selectedHero.updateByData (_pickHeroBox.currentPickHero);
		}
		updateByHeroData ();
	}

	public void setIcon(MilitaryEquipmentType type, GoodsConfig goodsconfig) {
		Debug.Log (type);
		// For example, a type value of 4 updates _icons[3], the glove icon.
		_icons [(int)type-1].updateByConfig (goodsconfig);
	}

	public override void  topOrBottomUI (bool isTop)
	{
		base.topOrBottomUI (isTop);
		_selectedHero.resetCamera (isTop);
	}

	public void updateByHeroData(){
		_selectedHero.updateByData (_pickHeroBox.currentPickHero);
		foreach (AddGoodIcon icon in _icons) {
			// Every icon is cleared first, so slots that are empty for the new hero don't keep the
			// previous hero's items; only non-null entries are drawn again.
			icon.clear ();
		}
		foreach (System.Collections.Generic.KeyValuePair<int, GoodsConfig> pair in _pickHeroBox.currentPickHero.militarys) {
			if (pair.Value != null) {
				setIcon ((MilitaryEquipmentType)pair.Key, pair.Value);
			}
		}
		setHeroInfo ();
	}

	private void upgradeMilitaryHandler() {
		// Any empty slot stops the upgrade before the bag is read.
		foreach(AddGoodIcon icon in _icons) {
			if(icon.itemConfig == null) {
				MessageBoxManager.instance.addMes("材料不足");
				return;
			}
		}
		GoodsData capData = GameData.instance.myPlayer.bag.getGoodsDataOfMaxStack1 (_capIcon.itemConfig.goodsId);
		GoodsData shirtData = GameData.instance.myPlayer.bag.getGoodsDataOfMaxStack1 (_shirtIcon.itemConfig.goodsId);
		GoodsData trouserData = GameData.instance.myPlayer.bag.getGoodsDataOfMaxStack1 (_trouserIcon.itemConfig.goodsId);
		GoodsData shoeData = GameData.instance.myPlayer.bag.getGoodsDataOfMaxStack1 (_shoeIcon.itemConfig.goodsId);
		GoodsData gloveData = GameData.instance.myPlayer.bag.getGoodsDataOfMaxStack1 (_gloveIcon.itemConfig.goodsId);
		// The medal is fetched with a different bag query from the other five items.
		GoodsData medalData = GameData.instance.myPlayer.bag.getFirstGoodsUnderStackByConfigID (_medalIcon.itemConfig.goodsId);
		GoodsData[] datas = {capData, shirtData, trouserData, gloveData, shoeData, medalData};
		// All six stacks are checked before any is changed, so a missing item leaves the bag
		// untouched.
		foreach(GoodsData data in datas) {
			if(data.num < 1) {
				MessageBoxManager.instance.addMes("材料不足");
				return;
			}
		}
		foreach(GoodsData data in datas) {
			// Takes one from each stack; for example, a stack of 3 is set to 2.
			GameData.instance.myPlayer.bag.changeNum(data.serverId, data.num-1);
		}

		// The new rank comes from the medal's goods id; updateByModle then rebuilds the hero grid
		// and redraws the slots and bonuses.
		_pickHeroBox.currentPickHero.militaryConfig = GameData.instance.configData.getMilitaryConfigByCoreGoodID(medalData.config.goodsId);
		MessageBoxManager.instance.addMes("军阶升级成功");
		updateByModle (_pickHeroBox.currentPickHero);
	}

	private void setHeroInfo() {
		HeroMilitaryConfig config = _pickHeroBox.currentPickHero.militaryConfig;
		_militaryName.text = config.name;
		_attAdd.text = "+" + config.attAdd;
		_lifeAdd.text = "+" + config.hpAdd;
		_defAdd.text = "+" + config.defAdd;
	}

	private void onClickHandler(GoodsIcon icon) {
		// Reverses the list-order mapping: the glove icon at index 3 opens the choose window for
		// type 4.
		MilitaryEquipmentType type = (MilitaryEquipmentType)(_icons.IndexOf (icon as AddGoodIcon)+1);
		UIManager.instance.loadWindow ("pre_ui_equip_choose_ui", new object[] {type, _pickHeroBox.currentPickHero});
	}
}
 
/// <summary>
/// Owns the hero selection grid and the currently picked hero; setUpdateTarget must be called for a
/// pick to redraw EquipMilitary.
/// </summary>
class PickHeroBox {
	private Transform _transform;
	private System.Collections.Generic.List<HeroIcon> _grids = new System.Collections.Generic.List<HeroIcon>();
	private HeroData _currentPickHero;
	private GameObject _gridPrefab;
	private UIGrid _gridParent;
	private EquipMilitary _updateTarget;

	public PickHeroBox (Transform tf, GameObject grid) {
		_transform = tf;
		_gridPrefab = grid;
		_gridParent = tf.Find ("heroGrid").GetComponent<UIGrid> ();
	}

	public HeroData currentPickHero {
		set {_currentPickHero = value;}
		get {return _currentPickHero;}
	}

	public void updateGridByHeroDatas() {
		clearGrids ();
		// Null entries in the returned hero list get no grid cell.
		System.Collections.Generic.List<HeroData> _heroDatas=GameData.instance.myPlayer.getHerosByType (-1);
		for(int i=0;i<_heroDatas.Count;i++) {
			if(_heroDatas[i] != null) {
				addGridByData (_heroDatas[i]);
			}
		}
		_gridParent.repositionNow = true;
	}
	
	private void clearGrids() {
		// Destroys the previous cells and drops their HeroIcon wrappers, so a rebuild does not
		// duplicate heroes.
		TransformUtil.destroyAllChild (_gridParent.transform);
		_grids.Clear ();
	}
	
	private void addGridByData(HeroData data) {
		GameObject obj = NGUITools.AddChild (_gridParent.gameObject, _gridPrefab);
		HeroIcon icon = new HeroIcon (obj.transform);
		icon.onClick = heroClickHandler;
		_grids.Add (icon);
		icon.updateByData (data);
	}
	
	void heroClickHandler(HeroIcon icon) {
		// Clicking the hero already picked does nothing; otherwise the pick changes and the target
		// window redraws without rebuilding this grid.
		if (_currentPickHero == icon.data) {
			return;
		}
		_currentPickHero= icon.data;
		if (_updateTarget != null) {
			_updateTarget.updateByHeroData();
		}
	}

	public void setUpdateTarget(EquipMilitary target) {
		_updateTarget = target;
	}
}
