/*
 * Lets the player raise a weapon's star experience by moving bag materials into material slots and
 * paying gold. initComponent wires the slots, the material list and the confirm button once.
 * updateByModle then loads a weapon, clones it as a preview and rebuilds the list of materials
 * that give forge experience. Clicks and long presses on list items or slots set _goodsToAdd and
 * _goodsNumToAdd and run addHandler, which changes the slots and refreshes counts, preview, cost
 * and button state. Confirming writes the preview experience into the player's weapon, takes gold
 * and materials from the bag, and dispatches events whose weapon handler reloads the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponUpStar : WindowBase {
	public GameObject preGrid;
	/// <summary>
	/// Seconds a press must be held before repeated adding starts; addDelay is the interval between
	/// repeats after that.
	/// </summary>
	public float enterAddDelay = 2.0f;
	public float addDelay = 1.0f;
	public int addNumPerDelay = 10;
	/// <summary>
	/// Material slots found by the "starGoods" name prefix; a slot holds goods of only one config
	/// goodsId.
	/// </summary>
	private List<GoodsStarGrid> _starGoods;
	private List<GoodsIconGrid> _icons;


	private UIProgressBar _nStarBar;
	private UILabel _cost;
	private UIButton _starBtn;
	private UIScrollView _view;
	private UIGrid _grid;
	private UILabel _starAdd;



	private WeaponData _weaponData;
	private WeaponData _newWeaponData;
	private WeaponIcon _newWeaponIcon;
	private UIProgressBar _oldWeaponBar;

	/// <summary>
	/// The pending action: which goods to move, and how many per call (positive puts into a slot,
	/// negative takes out).
	/// </summary>
	private GoodsData _goodsToAdd;
	private int _goodsNumToAdd;
	private UILabel _failMes;
	private UILabel _addNumText;
	/// <summary>
	/// Set by updateCost and read by updateStrengBtn and starHandler, so updateCost must run before
	/// either.
	/// </summary>
	private int _goldCost;

	public WeaponUpStar(){
		
	}
	
	public override void initComponent(){
		base.initComponent();
		_starGoods = new List<GoodsStarGrid>();
		_icons = new List<GoodsIconGrid>();
		Transform[] starGoods = TransformUtil.getChildsByPreName(_transform,"starGoods");
		foreach(Transform starTf in starGoods){
			GoodsStarGrid star = new GoodsStarGrid(starTf);
			star.onClick = new GoodsStarGrid.Click(starGridClick);
			star.onPress = new GoodsStarGrid.Press(starGridPress);
			star.updateUI();
			_starGoods.Add(star);
		}
		_view = _transform.Find("view").GetComponent<UIScrollView>();
		_grid = _transform.Find("view/grid").GetComponent<UIGrid>();
		_starBtn = _transform.Find("starBtn").GetComponent<UIButton>();

		_cost = _transform.Find("cost").GetComponent<UILabel>();

		_failMes = _transform.Find("failObj/failMes").GetComponent<UILabel>();
		_addNumText = _transform.Find("addNumObj/addNum").GetComponent<UILabel>();

		_newWeaponIcon = new WeaponIcon(_transform.Find("weaponIcon"));
		_oldWeaponBar = _transform.Find("oldBar").GetComponent<UIProgressBar>();

		EventDelegate.Add(_starBtn.onClick, starHandler);

		addUpdateEvent("weapon_data_change",weaponChangeHandler);
	}
	
	/// <summary>
	/// _newWeaponData is a clone so the preview can change starExp without touching _weaponData;
	/// the slots are cleared before initGoods so every list count starts at zero equipped.
	/// </summary>
	public override void updateByModle(object initData){
		_weaponData = initData as WeaponData;
		_newWeaponData = _weaponData.clone();
		foreach(GoodsStarGrid star in _starGoods){
			star.clear();
		}
		initGoods();
		updateGoodsIcon();
		updateWeaponIcon();
		updateCost();
		updateStrengBtn();
		// Hides the fail and "+exp" panels by alpha until a tween replays them.
		_failMes.transform.parent.GetComponent<UIWidget>().alpha = 0;
		_addNumText.transform.parent.GetComponent<UIWidget>().alpha = 0;
	}

	private void updateStrengBtn(){
		// Example: slots worth 3 experience cost 3000 gold, so the button is enabled only with at
		// least 3000 gold.
		_starBtn.isEnabled = getTotalAddExp() > 0 && _goldCost <= GameData.instance.myPlayer.gold;
	}

	private int getTotalAddExp(){
		int val = 0;
		foreach(GoodsStarGrid star in _starGoods){
			val += star.getTotalStarNum();
		}
		return val;
	}

	/// <summary>
	/// Destroys old list entries, then adds one per bag item whose config gives forge experience
	/// (addForgeExp &gt; 0).
	/// </summary>
	private void initGoods(){
		TransformUtil.destroyAllChild(_grid.transform);
		_icons.Clear();
		GoodsData[] datas = GameData.instance.myPlayer.bag.getAllGoods();
		foreach(GoodsData data in datas){
			if(data.config.addForgeExp > 0){
				GameObject go = NGUITools.AddChild(_grid.gameObject,preGrid);
				GoodsIconGrid icon = new GoodsIconGrid(go.transform);
				int num = getEquipNum(data.serverId);
				icon.onClick = new GoodsIconGrid.Click(goodsClick);
				icon.onPress = new GoodsIconGrid.Press(goodsPress);
				icon.updateByData(data,num);
				_icons.Add(icon);
			}
		}
		_grid.repositionNow = true;
		_view.ResetPosition();
	}

	private void updateWeaponIcon(){
		_newWeaponData.starExp = _weaponData.starExp + getTotalAddExp();
		_newWeaponIcon.updateByData(_newWeaponData,0);
	}

	private void updateCost(){
		int totalAdd = getTotalAddExp();
		_goldCost = getCost(totalAdd);
		_cost.text = _goldCost.ToString();
	}

	private void updateGoodsIcon(){
		foreach(GoodsIconGrid icon in _icons){
			int num = getEquipNum(icon.data.serverId);
			icon.updateByData(icon.data,num);
		}
	}

	/// <summary>
	/// The clone is taken before the player's weapon is written, so the "oldData" sent below keeps
	/// the pre-upgrade values even if _weaponData is the same object that getWeaponDataByID
	/// returns.
	/// </summary>
	private void starHandler(){
		_weaponData = _weaponData.clone();
		GameData.instance.myPlayer.getWeaponDataByID(_weaponData.serverID).starExp = _newWeaponData.starExp;
		GameData.instance.myPlayer.gold -= _goldCost;
		foreach(GoodsStarGrid star in _starGoods){
			if(star._datas.Count <= 0)
				continue;
			int num = 0;
			GoodsConfig config = null;
			int id = 0;
			int gNum = 0;
			for(int i=0;i<star._datas.Count;i++){
				// Bag count left after taking what this slot entry holds; at zero or below the
				// goods entry is removed instead of set.
				num = GameData.instance.myPlayer.bag.getGoodsDataByID(star._datas[i].serverId).num - star._nums[i];
				config = star._datas[i].config;
				id = star._datas[i].serverId;
				gNum = -star._nums[i];
				if(num <= 0){
					GameData.instance.myPlayer.bag.removeGoodsData(star._datas[i].serverId);
				}else{
					GameData.instance.myPlayer.bag.changeNum(star._datas[i].serverId,num);
				}

			}
			star.clear();
		}
		MvcEventDispatcher.instance.dispatch(new EventBase("gold_change"));
		// This window also handles "weapon_data_change" (registered in initComponent), so it
		// reloads through weaponChangeHandler.
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("weapon_data_change",new string[]{"oldData","newData"},new object[]{_weaponData,_newWeaponData}));
	}

	private void weaponChangeHandler(EventBase e){
		DynamicObj dObjParams = (e as EventSimpleParam).dObjParams;
		WeaponData oldData = dObjParams["oldData"] as WeaponData;
		WeaponData newData = dObjParams["newData"] as WeaponData;
		// Compares with the weapon shown before updateByModle replaces it; on a match the window
		// reloads from newData and opens the result window with both snapshots.
		if(newData.serverID== _weaponData.serverID){
			updateByModle(newData);
			UIManager.instance.loadWindow("pre_ui_weapon_up_star_ok",new object[]{oldData,newData},null,null,true,true);
		}
	}

	private void goodsChangeHandler(EventBase e){
		int i = 0;
		while(i < _icons.Count){
			GoodsIconGrid icon = _icons[i];
			GoodsData data = GameData.instance.myPlayer.bag.getGoodsDataByID(icon.data.serverId);
			if(data == null){
				_icons.RemoveAt(i);
				icon.transform.parent = null;
				Destroy(icon.transform.gameObject);
				_grid.repositionNow = true;
			}else{
				int num = getEquipNum(data.serverId);
				icon.updateByData(data,num);
				i++;
			}
		}
	}

	private void goodsClick(GoodsIconGrid icon){
		_goodsToAdd = icon.data;
		_goodsNumToAdd = 1;
		addHandler();
	}

	private void starGridClick(GoodsStarGrid icon){
		_goodsToAdd = icon.getFirstData();
		// A slot click takes out one of the slot's first goods; an empty slot does nothing.
		_goodsNumToAdd = -1;
		if(_goodsToAdd!=null)
			addHandler();
	}

	private void goodsPress(GoodsIconGrid icon,bool state){
		dataPress(icon.data,state,10);
	}

	private void starGridPress(GoodsStarGrid icon,bool state){
		dataPress(icon.getFirstData(),state,-10);
	}

	/// <summary>
	/// Press down stores the action and schedules enterAddHandler after enterAddDelay; release
	/// unregisters both timer callbacks, which stops a running repeat.
	/// </summary>
	private void dataPress(GoodsData data,bool state,int addNum){
		if(state){
			_goodsToAdd = data;
			_goodsNumToAdd = addNum;
			TimerUtil.instance.registRepeatFunc(enterAddHandler,enterAddDelay,1);
		}else{
			TimerUtil.instance.unregistRepeatFunc(enterAddHandler);
			TimerUtil.instance.unregistRepeatFunc(addHandler);
		}
	}

	/// <summary>
	/// Adds once, then registers addHandler to repeat every addDelay until release or a failed add.
	/// </summary>
	private void enterAddHandler(){
		addHandler();
		TimerUtil.instance.registRepeatFunc(addHandler,addDelay,-1);
	}
	
	/// <summary>
	/// Shared by clicks and press repeats. When checkCanAdd fails, dataPress(null,false,0) stops
	/// any repeat.
	/// </summary>
	private void addHandler(){
		if(_goodsToAdd == null|| _goodsNumToAdd == 0)
			return;
		bool canAdd = checkCanAdd(_goodsToAdd,_goodsNumToAdd);
		if(canAdd){
			GoodsStarGrid addStar = null;
			GoodsStarGrid firstStar = null;
			foreach(GoodsStarGrid star in _starGoods){
				// Empty slots report a config id of -1, so firstStar is the first empty slot;
				// addStar ends as the last slot already holding this config.
				if(firstStar == null && star.getConfigID()<=0){
					firstStar = star;
				}
				if(star.getConfigID() == _goodsToAdd.config.goodsId){
					addStar = star;
				}
			}
			// Adding prefers a slot of the same config, else the first empty one, and shows "+"
			// with the experience gained, e.g. addForgeExp 5 times 10 gives "+50".
			if(_goodsNumToAdd>0){
				if(addStar == null)
					addStar = firstStar;
				
				addStar.addGoods(_goodsToAdd,_goodsNumToAdd);

				_addNumText.text = "+"+(_goodsToAdd.config.addForgeExp*_goodsNumToAdd).ToString();
				TransformUtil.replayTween(_addNumText.parent.gameObject);
			}else if(_goodsNumToAdd < 0){
				// Removal takes from the slot's last entries first.
				addStar.remove(-_goodsNumToAdd);
			}
			updateGoodsIcon();
			updateWeaponIcon();
			updateCost();
			updateStrengBtn();
		}else{
			dataPress(null,false,0);
		}
	}

	private bool checkCanAdd(GoodsData data,int num){

		bool can = false;
		//放入：包里还有没放入的，且有同种材料的格子或空格子；取出：有放着这种材料的格子
		if(num > 0 && getEquipNum(data.serverId) >= data.num){
			return can;
		}
		foreach(GoodsStarGrid star in _starGoods){
			if(star.getConfigID() == data.config.goodsId || (num > 0 && star.getConfigID() <= 0)){
				can = true;
			}
		}
		return can;
	}

	private int getCost(int addExp){
		// Linear price, e.g. 7 experience costs 7000 gold.
		return addExp*1000;
	}

	/// <summary>
	/// Returns the count from the first slot holding this server id, or 0.
	/// </summary>
	private int getEquipNum(int goodsSeverID){
		foreach(GoodsStarGrid star in _starGoods){
			int num = star.getGoodsNum(goodsSeverID);
			if(num>0){
				return num;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Destroys the list entries; the slots are cleared on the next updateByModle.
	/// </summary>
	public override void close(){
		base.close();
		TransformUtil.destroyAllChild(_grid.transform);
		_icons.Clear();
	}

	private class GoodsIconGrid{
		public Transform transform;
		public UISprite icon;
		public UILabel num;
		public int equipNum;
		public GoodsData data;
		
		public Click onClick;
		public Press onPress;

		public delegate void Click(GoodsIconGrid icon);
		public delegate void Press(GoodsIconGrid icon,bool state);

		public GoodsIconGrid(Transform tf){
			icon = tf.Find("icon").GetComponent<UISprite>();
			num = tf.Find("num").GetComponent<UILabel>();
			
			tf.GetComponent<UIEventListener>().onClick = clickHandler;
			tf.GetComponent<UIEventListener>().onPress = pressHandler;
		}
		
		private void clickHandler(GameObject go){
			if(onClick!=null){
				onClick(this);
			}
		}
		private void pressHandler(GameObject go,bool state){
			if(onPress!=null){
				onPress(this,state);
			}
		}
		
		public void updateByData(GoodsData dataIn,int equipNumIn){
			data = dataIn;
			equipNum = equipNumIn;
			GoodsIcon.updateIcon(icon,data.config);
			// Shows equipped/owned, e.g. "3/5".
			num.text = equipNum+"/"+dataIn.num;
		}
	}

	/// <summary>
	/// A material slot with parallel lists: _datas[i] is a bag entry and _nums[i] how many of it
	/// are placed; several bag entries of one config can share a slot.
	/// </summary>
	private class GoodsStarGrid{

		public Transform transform;
		public UISprite icon;
		public UILabel num;
		public List<GoodsData> _datas;
		public List<int> _nums;

		public Click onClick;
		public Press onPress;
		
		public delegate void Click(GoodsStarGrid icon);
		public delegate void Press(GoodsStarGrid icon,bool state);
		
		public GoodsStarGrid(Transform tf){
			_datas = new List<GoodsData>();
			_nums = new List<int>();
			num = tf.Find("num").GetComponent<UILabel>();
			icon = tf.Find("icon").GetComponent<UISprite>();
			tf.GetComponent<UIEventListener>().onClick = clickHandler;
			tf.GetComponent<UIEventListener>().onPress = pressHandler;
		}

		/// <summary>
		/// Experience of the slot, e.g. entries (addForgeExp 5, 2 units) and (3, 1 unit) give 13.
		/// </summary>
		public int getTotalStarNum(){
			int val = 0;
			for(int i=0;i<_datas.Count;i++){
				val += _datas[i].config.addForgeExp*_nums[i];
			}
			return val;
		}

		private void clickHandler(GameObject go){
			if(onClick!=null){
				onClick(this);
			}
		}
		private void pressHandler(GameObject go,bool state){
			if(onPress!=null){
				onPress(this,state);
			}
		}

		/// <summary>
		/// The label shows the unit total over all entries; the icon comes from the first entry's
		/// iconId.
		/// </summary>
		public void updateUI(){
			if(_datas.Count > 0){
				int numVal = getTotalNum();
				num.text = numVal.ToString();
				icon.spriteName = "icon_goods_"+_datas[0].config.iconId;
			}else{
				icon.spriteName = null;
				num.text = null;
			}
		}

		public void clear(){
			_datas.Clear();
			_nums.Clear();
			updateUI();
		}

		public int getTotalNum(){
			int numVal = 0;
			for(int i=0;i<_nums.Count;i++){
				numVal += _nums[i];
			}
			return numVal;
		}
		
		public int getConfigID(){
			return _datas.Count>0?_datas[0].config.goodsId:-1;
		}

		public GoodsData getFirstData(){
			return _datas.Count>0?_datas[0]:null;
		}
		
		/// <summary>
		/// Clamps to the bag count: with 4 owned, 3 placed and gNum 10, the sum 13 is stored as 4.
		/// </summary>
		public int addGoods(GoodsData data,int gNum){
			if(gNum == 0){
				return 0;
			}

			int val = 0;
			int num = getGoodsNum(data.serverId);
			if(num <= 0){
				if(gNum > data.num) gNum = data.num;
				_datas.Add(data);
				_nums.Add(gNum);
				val = gNum;
			}else{
				int idx = getGoodsIdx(data.serverId);
				int add = num+gNum;
				// A negative gNum that brings the count to zero or below drops the entry from both
				// lists.
				if(add <= 0){
					_datas.RemoveAt(idx);
					_nums.RemoveAt(idx);
					val = 0;
				}else{
					_nums[idx] = add > data.num?data.num:add;
					val = add;
				}

			}
			updateUI();
			return val;
		}

		/// <summary>
		/// Removes from the last entry backward and returns how many were taken: with _nums [2,5]
		/// and gNum 6, the 5-entry is removed and the 2-entry becomes 1, returning 6.
		/// </summary>
		public int remove(int gNum){
			int num = gNum;
			for(int i=_datas.Count-1;i>=0&&num>0;i--){
				if(_nums[i] > num)
				{
					_nums[i] = _nums[i]-num;
				}else{
					num -= _nums[i];
					_nums.RemoveAt(i);
					_datas.RemoveAt(i);
				}
			}
			updateUI();
			return gNum-num;
		}

		public int getGoodsNum(int id){
			for(int i=0;i<_datas.Count;i++){
				if(_datas[i].serverId == id){
					return _nums[i];
				}
			}
			return 0;
		}
		
		private int getGoodsIdx(int id){
			for(int i=0;i<_datas.Count;i++){
				if(_datas[i].serverId == id){
					return i;
				}
			}
			return -1;
		}
	}
}
