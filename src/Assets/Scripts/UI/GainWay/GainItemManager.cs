/*
 * Queues reward notices and shows them one at a time in popup boxes, picking each box by the
 * notice's exact runtime type. Notices are goods, heroes, weapons, funnels, wings or int arrays.
 * addMes queues a notice, merging goods with the same id, and showNextMes opens the head only in
 * show mode and when no box is open. boxClickHandler closes the box, clears the busy flag and runs
 * the continuation it receives (showNextMes is the one passed in), so the queue drains until the
 * complete event fires. initUI must run before anything is shown.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using SimpleDelegate;

public class GainItemManager : EventDispatcher
{

	public class GainItem
	{
		public GoodsConfig itemConfig;
		public int num;

		public GainItem(GoodsConfig config, int num)
		{
			this.itemConfig = config;
			this.num = num;
		}
	}

	public class GainHero
	{
		public HeroData heroData;

		public GainHero(HeroData hero)
		{
			heroData = hero;
		}
	}

	public const string EVENT_BEFORE_SHOW = "before_show";
	public const string EVENT_SHOW_ONE = "gain_show_one";
	/// <summary>
	/// 全部显示完了
	/// </summary>
	public const string EVENT_SHOW_COMPELETE = "show_complete";

	/// <summary>
	/// Save mode still queues notices but never opens a box. Disable mode drops them in addMes.
	/// </summary>
	public const int MODE_SAVE_MES_NOT_SHOW = 1;//只保存不显示
	public const int MODE_SHOW_MES = 2;//显示货物获得UI
	public const int MODE_DISABLE = 3;//禁用
	public const int DAILY_TASK_REWORD = MODE_DISABLE;//领任务奖励，奖励由goods_tips显示
	public const int DAILY_VITALITY_REWORD = MODE_SHOW_MES;//关闭活跃度界面，恢复显示

	private static GainItemManager _instance;

	public static GainItemManager instance
	{
		get
		{
			if (_instance == null)
				_instance = new GainItemManager();
			return _instance;
		}
	}

	public bool isActiveHero = false;
	public bool isActiveWeapon = false;
	public bool isActiveFunnel = false;
	public bool isActiveWing = false;

	private int _mode = MODE_SHOW_MES;

	/// <summary>
	/// Setting the same value returns early, so lastMode keeps the previous different mode.
	/// Switching to show mode with notices pending opens the head at once. For example, notices
	/// added in save mode wait until mode becomes MODE_SHOW_MES.
	/// </summary>
	public int mode
	{
		get
		{ return _mode;}

		set {
			if(_mode == value)
				return;
			_lastMode = _mode;
			_mode = value;
			if (_mode == MODE_SHOW_MES && _mesList.Count > 0)
				showNextMes();
		}
	}

	private int _lastMode = MODE_SHOW_MES;

	public int lastMode
	{
		get{
			return _lastMode;		
		}
	}


	/// <summary>
	/// True while a box is open; it keeps showNextMes from opening a second one.
	/// </summary>
	private bool _isShowing;

	private object _curMes;

	private List<object> _mesList;
	//资源到UI的下加载的UI
	private Dictionary<Type, GainBoxBase> _classToUI;

	public GainItemManager()
	{
		_mesList = new List<object>();
		_classToUI = new Dictionary<Type, GainBoxBase>();
	}

	public void initUI()
	{
		GainGoodsBox box;
		GainHeroBox box2;

		box = new GainGoodsBox();
		box.init(NGUITools.AddChild(UIManager.instance.uiParent, ResManager.instance.getRes("pre_ui_com_gain_goods_box") as GameObject).transform); 

		box2 = new GainHeroBox();
		box2.init(NGUITools.AddChild(UIManager.instance.uiParent, ResManager.instance.getRes("pre_ui_com_gain_hero_box") as GameObject).transform);

		GainWeaponBox weaponBox = new GainWeaponBox();
		weaponBox.init(NGUITools.AddChild(UIManager.instance.uiParent, ResManager.instance.getRes("pre_ui_com_gain_weapon_box") as GameObject).transform);

		GainFunnelBox funnelBox = new GainFunnelBox();
		funnelBox.init(NGUITools.AddChild(UIManager.instance.uiParent, ResManager.instance.getRes("pre_ui_com_gain_funnel_box") as GameObject).transform);

		GainWingBox wingBox = new GainWingBox();
		wingBox.init(NGUITools.AddChild(UIManager.instance.uiParent, ResManager.instance.getRes("pre_ui_com_gain_wing_box") as GameObject).transform);

		addGainUI(typeof(GainItem), box);
		addGainUI(typeof(GainHero), box2);
		addGainUI(typeof(WeaponData), weaponBox);
		addGainUI(typeof(FunnelData), funnelBox);
		addGainUI(typeof(WingData), wingBox);

		//跟货物的盒子界面一样
		addGainUI(typeof(int[]), box);

		NGUITools.SetLayer(box.transform.gameObject, LayerMask.NameToLayer("UI2"));
		NGUITools.SetLayer(weaponBox.transform.gameObject, LayerMask.NameToLayer("UI2"));
	}

	public void addGainUI(Type cls, GainBoxBase box)
	{
		// Every box goes to sort layer 5 and starts hidden until showGainObject activates it.
		UISortManager.instance.addPanelToLayer(box.panel, 5, int.MaxValue);
		NGUITools.SetActive(box.transform.gameObject, false);
		_classToUI[cls] = box;
	}

	public void addMes(object addInfo)
	{
		if (_mode == MODE_DISABLE)return;

		bool needAdd = true;
		if(addInfo is GainItem)
		{
			var gainItem = addInfo as GainItem;
			// Only a positive-count item merges, and only into a notice still queued, not the one
			// on screen. For example, a queued 3 of goods 101 plus a new 2 becomes 5, and no new
			// entry is added. A non-positive item is still queued.
			if(gainItem.num>0)
			{
				foreach(var em in _mesList)
				{
					var em2=em as GainItem;
					if(em2!=null&&em2.itemConfig.goodsId==gainItem.itemConfig.goodsId)
					{
						(em as GainItem).num+=(addInfo as GainItem).num;
						needAdd=false;
						break;
					}					
				}
			}
		}
		// Index 2 is taken as the amount, so a list notice needs at least three elements.
		if(addInfo is IList<int> && (addInfo as IList<int>)[2]<=0)///这个是货币,为0不显示
			needAdd=false ;

		if (needAdd)
		{
			_mesList.Add(addInfo);
			showNextMes();
		}
	}

	private void showNextMes()
	{


		if (_mode != MODE_SHOW_MES)
			return;
		
		if (_mesList.Count <= 0)
		{
			// Also reached after the last box closes, since the click continuation calls back
			// here.
			dispatch(new EventBase(EVENT_SHOW_COMPELETE));
			return;
		}
		if (_isShowing)
			return;
		_isShowing = true;

		var item = _mesList[0];
		// The head is removed before showing, so later merges in addMes cannot touch it.
		_mesList.RemoveAt(0);
		showGainObject(item, showNextMes);
	}

	public void showGainObject(object mes, VoidDelegate func)
	{

		_curMes = mes;
		var type = mes.GetType();
		// The lookup uses the exact type; an unregistered type makes the dictionary indexer throw.
		var ui = _classToUI[type];
		NGUITools.SetActive(ui.transform.gameObject, true);
		UIManager.instance.addTopPanel(ui.panel);
		ui.topOrBottomUI(true);
		ui.showData(mes, boxClickHandler, func);
		MvcEventDispatcher.instance.dispatch(new EventBase(EVENT_SHOW_ONE));
	}

	private void boxClickHandler(object param)
	{
		_isShowing = false;
		var type = _curMes.GetType();
		var ui = _classToUI[type];
		if (ui != null)
		{
			ui.topOrBottomUI(false);
			NGUITools.SetActive(ui.transform.gameObject, false);
			MvcEventDispatcher.instance.dispatch(new EventBase("gain_item_finish"));
			UIManager.instance.removeTopPanel(ui.panel);
		}
		// The param is called only if it is a VoidDelegate. This runs after the flag is cleared,
		// so showNextMes can open the next notice.
		var func = param as VoidDelegate;
		if(func != null)
		{
			func();		
		}
	}

}
