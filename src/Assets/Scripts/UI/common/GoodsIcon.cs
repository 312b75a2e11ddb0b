/*
 * Binds an item slot prefab to goods data. Each child widget is looked up by name and may be
 * absent, so the update methods check each one before writing. Data flows from updateByDatas,
 * updateByData or updateByChangeData into updateByConfig, which fills the name, quality colour,
 * price, description, icon and equip level from the goods config. A click on the root listener, or
 * on a button wired through addBtnHandler, calls onClick with this icon. clear and the isNull
 * setter hide the slot's contents when it holds nothing.
 */
using UnityEngine;

public class GoodsIcon  
{
		public delegate void Click (GoodsIcon icon);

		protected Transform dx;
		public UILabel _itemName;
		private UISprite _itemNew;
		protected UILabel _itemNum;
		protected UILabel _itemPrice;
		protected UILabel _itemDes;
		protected UILabel _equipLv;
		public UISprite _itemIcon;
		protected UIEventListener _listener;
		protected bool _isNull;
		public UISprite _itemSelect;
		public UISprite _dontClick;
		public Click onClick;
		public object info;

		protected GoodsConfig _itemConfig;
		protected GoodsData _itemData;
	
		public GoodsIcon (Transform tf)
		{
				dx = tf;
				_itemName = TransformUtil.tryGetCompoent<UILabel> (tf, "itemName");
				_itemNum = TransformUtil.tryGetCompoent<UILabel> (tf, "itemNum");
				_itemPrice = TransformUtil.tryGetCompoent<UILabel> (tf, "itemPrice");
				_itemDes = TransformUtil.tryGetCompoent<UILabel> (tf, "itemDes");
				_equipLv = TransformUtil.tryGetCompoent<UILabel> (tf, "equipLv");
				_itemIcon = TransformUtil.tryGetCompoent<UISprite> (tf, "itemIcon");
				_itemSelect = TransformUtil.tryGetCompoent<UISprite>(tf,"itemSelect");
				_dontClick = TransformUtil.tryGetCompoent<UISprite> (tf, "dontClick");
				_itemNew = TransformUtil.tryGetCompoent<UISprite> (tf, "itemNew");
				_listener = tf.GetComponent<UIEventListener> ();
				if (_listener) {
					_listener.onClick = clickHandler;
				}
		}

		public UISprite itemNew {
			get {
				return _itemNew;	
			}	
			
			set {
				_itemNew = value;
			}
		}

		public UILabel itemNum {
			get {
				return _itemNum;	
			}	
			
			set {
				_itemNum = value;
			}
		}
	
		public UILabel equipLv {
			get {
				return _equipLv;
			}
			set {
				_equipLv = value;
			}
		}
		
		public bool isNull {
				get {
						return _isNull;
				}
				set {
						// _isNull starts false, so the first isNull = false does nothing; the icon
						// and count are toggled only on a real change.
						if (_isNull == value) {
								return;
						}
			
						_isNull = value;
			
						if (_itemIcon) {
								NGUITools.SetActive (_itemIcon.gameObject, !_isNull);
						}
			
						if (_itemNum) {
								NGUITools.SetActive (_itemNum.gameObject, !_isNull);
						}
				}
		}

		public Transform transform {
				get {
						return dx;
				}
		}

		public GoodsConfig itemConfig {
				get {
						return _itemConfig;
				}
		}

		public GoodsData itemData {
				get {
						return _itemData;
				}
		}

		public UIEventListener listener {
				get {
						return _listener;
				}
		}

		void clickHandler (GameObject go)
		{
				if (onClick != null) {
						onClick (this);
				}
		}

		void btnHandler ()
		{
				if (onClick != null) {
						onClick (this);
				}
		}
	
		/// <summary>
		/// A UIEventListener on go takes priority, and a UIButton's onClick is used only when there
		/// is no listener. The callback is stored either way.
		/// </summary>
		public void addBtnHandler (GameObject go, Click func)
		{
				UIButton btn = go.GetComponent<UIButton> ();
				UIEventListener listener = go.GetComponent<UIEventListener> ();
				if (listener) {
						listener.onClick = clickHandler;
				} else if (btn != null) {
						EventDelegate.Add (btn.onClick, btnHandler);
				}
				onClick = func;
		}
	
		public void updateByGoodsDataID (int id)
		{
				// The bag lookup result goes straight on, and updateByData needs a non-null
				// GoodsData.
				updateByData (GameData.instance.myPlayer.bag.getGoodsDataByID (id));
		}

		public void updateByConfig (GoodsConfig itemConfig)
		{
				// A null config returns early and leaves the previous contents on screen.
				if (itemConfig == null) {
						return;
				}
				_itemConfig = itemConfig;
				if (_itemName) {
						_itemName.text = _itemConfig.name;
				}
				if (_itemName) {
						_itemName.color = UIUtil.changeColor (itemConfig.quality);
				}
				if (_itemPrice) {
						_itemPrice.text = _itemConfig.sell_gold.ToString ();
				}
				if (_itemDes) {
						_itemDes.text = _itemConfig.desc;
				}
				if (_itemIcon) {
						updateIcon (_itemIcon, _itemConfig);
				}
				if (_equipLv) {
						// The level label is shown only for an equipLevel above 0; at 0 its old
						// text stays but is hidden.
						if (itemConfig.equipLevel > 0) {
								_equipLv.text = itemConfig.equipLevel.ToString ();
						}
						NGUITools.SetActive (_equipLv.gameObject, itemConfig.equipLevel > 0);
				}
				if (_dontClick) {
						_dontClick.gameObject.SetActive (false);
				}
		}

		public void updateByData (GoodsData itemData)
		{
				this._itemData = itemData;
				if (_itemNum) {
						_itemNum.text = itemData.num.ToString ();
				}
				if (_itemNew) {
					_itemNew.gameObject.SetActive(itemData.isNew);
				}
				// The count and the new marker come from the data, and everything else comes from
				// its config.
				updateByConfig (itemData.config);		
		}

		/// <summary>
		/// Needs the itemNum widget to exist, unlike the update methods, which check first.
		/// </summary>
		public void updateItemNum (int num)
		{
				_itemNum.text = num.ToString ();
		}

		public void updateByDatas (GoodsData[] itemDatas)
		{
				// The assert runs before the empty check. An empty array passes
				// isTheSameGoodsConfig and then returns with no change. Counts are summed, so
				// stacks of 20, 20 and 5 show 45, while the name and icon come from the first
				// stack.
				SimpleDebug.Assert (isTheSameGoodsConfig (itemDatas), "this goods is not the same");
				if (itemDatas.Length == 0) {
						return;
				}
				this._itemData = itemDatas [0];
				int num = 0;
				foreach (GoodsData item in itemDatas) {
						num += item.num;
				}
				if (_itemNum) {
						_itemNum.text = num.ToString ();
				}
		
				updateByConfig (_itemData.config);	
		}

		private bool isTheSameGoodsConfig (GoodsData[] itemDatas)
		{
				// Comparing neighbours is enough to prove all items share one goodsId; arrays of
				// zero or one item pass.
				for (int i = 0; i < itemDatas.Length - 1; i++) {
						if (itemDatas [i].config.goodsId != itemDatas [i + 1].config.goodsId) {
								return false;
						}
				}
		
				return true;
		}
		
		public void setPrice(int price) {
			_itemPrice.text = string.Empty + price;
		}
	
		public void updateByChangeData (GainItemManager.GainItem data)
		{
				if (_itemNum) {
						// A quantity of 1 or less leaves the count blank, while 3 shows "X3".
						if (data.num > 1) {
								_itemNum.text = "X" + data.num;
						} else {
								_itemNum.text = string.Empty;
						}
				}
				updateByConfig (data.itemConfig);
		}

		public static void updateIcon (UISprite sp, GoodsConfig config)
		{
				if (config == null) {
						return;
				}
				IconMananger.instance.loadIcon (sp, "pre_ui_com_item_icon_atlas", config.iconId + string.Empty);
		}
			
		public void resetValue() {
			_itemIcon.spriteName = "asdfasfasfasdf";
			_itemNum.text = string.Empty;
			_itemName.text = string.Empty;
		}
		
		public void clear() {
			// Setting isNull hides the icon and count; the other labels are blanked separately
			// below.
			isNull = true;
			this._itemConfig = null;
			this._itemData = null;
			//清空后不再显示物品的名字、价格、描述和等级
			if (_itemName) { _itemName.text = string.Empty; }
			if (_itemPrice) { _itemPrice.text = string.Empty; }
			if (_itemDes) { _itemDes.text = string.Empty; }
			if (_equipLv) { NGUITools.SetActive (_equipLv.gameObject, false); }
		}
}
