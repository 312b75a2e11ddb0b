/*
 * Runs a trading window with three pages, switched by the top toggles: a paged market listing to
 * buy from, a bag view for putting goods up for sale, and a list of the player's own listings.
 * Choosing a page sends a request through NetManager. The grids are rebuilt when the named update
 * events registered in initComponent arrive. The current page, type and total, the chosen count
 * and unit price, and the last clicked DealIcon are shared between the click handlers and those
 * event handlers. initComponent must run before updateByModle, which resets paging and selects the
 * first tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DealUI : WindowBase 
{
	/// <summary>
	/// Index order matches _pages: 0 is the buy page, 1 the operate page, 2 the own-listings page.
	/// </summary>
	private UIToggle[] _mainTabs;//购买和出售，查看自己的
	private List<MarketData> _allBuyData;
	public GameObject goodsPre;
	int _mainSelectIdx;
	List<GameObject> _pages;
	/// <summary>
	/// GoodsIcon wrappers for the operate grid, in creation order. getGoodsIconByObj and
	/// goodsChangeHandler search it, so it is cleared whenever the grid's children are destroyed.
	/// </summary>
	List<GoodsIcon> _items;
	UILabel _showTime;
	//出售
	GameObject _sellPage;
	UIScrollView _sellView;
	UIGrid _sellGrid;
	GameObject _sellItem;
	//操作
	GameObject _operatePage;
	UIToggle[] _operateTabs;
	UIScrollView _operateView;
	UIGrid _operateGrid;
	GoodsIcon _operateLeft;
	UIButton _okBtn;
	UIButton _addBtn;
	UIButton _subBtn;
	UILabel _operateCount;
	UIInput _priceInput;
	UILabel _priceSum;
	/// <summary>
	/// Chosen quantity, kept within 1.._maxCount by the add and sub buttons; _maxCount is the
	/// selected good's stack size.
	/// </summary>
	int _calcCount = 1;
	int _maxCount = 1;
	/// <summary>
	/// Unit price parsed from _priceInput; the shown total is _calcCount * _singlePrice, e.g. 3 *
	/// 120 = 360.
	/// </summary>
	int _singlePrice;
	/// <summary>
	/// Remembered operate tab, reused when the page is reopened and when a goods change rebuilds
	/// the grid.
	/// </summary>
	int _operateSelectIdx;
	//购买
	GameObject _buyPage;
	UIScrollView _buyLView;
	UITable _buyLTable;
	UIScrollView _buyRView;
	UIGrid _buyRGrid;
	GameObject _buySellItem;
	GameObject _buySmallItem;
	GameObject _buyMenuItem;
	GoodsData[] _allGoods;
	private GoodsStyleConfig[] menuData;
	/// <summary>
	/// Highlight objects that get reparented under the clicked menu or small entry.
	/// </summary>
	GameObject _selectedMenu;
	GameObject _selectedSmall;
	private UIButton _buyUpBtn;
	private UIButton _buyDownBtn;
	private UILabel _buyTotalLabel;

	/// <summary>
	/// 1-based page of buy listings; _curTotal comes from the server and is at least 1; _curType is
	/// the category sent with each listing request.
	/// </summary>
	int _curPageIndex;
	int _curType;
	int _curTotal;

	List<DealMenuIcon> menuIcons;
	/// <summary>
	/// Last clicked listing, shared by the buy and cancel paths; marketCancelOk uses it to know
	/// which entry to remove.
	/// </summary>
	DealIcon _currDealIcon;

	/// <summary>
	/// Index is the operate tab index; each entry lists the ItemTypes whose bag goods are merged
	/// into that tab's grid.
	/// </summary>
	public List<ItemType[]> tabToType;

	public override void initComponent()
	{
		base.initComponent();
		// Collects the toggles whose names start with "tab" under "top".
		_mainTabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("top").transform, "tab");

		_items = new List<GoodsIcon>();

		_showTime = _transform.Find("showTime").GetComponent<UILabel>();
		//出售
		_sellPage = _transform.Find("sellPage").gameObject;
		_sellView = _sellPage.transform.Find("view").GetComponent<UIScrollView>();
		_sellGrid = _sellPage.transform.Find("view/grid").GetComponent<UIGrid>();
		_sellItem = _sellPage.transform.Find("sellItem").gameObject;
		// Templates stay hidden; each clone made with NGUITools.AddChild is activated explicitly.
		_sellItem.SetActive(false);
		//操作
		_operatePage = _transform.Find("operatePage").gameObject;
		_operateTabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("operatePage/top2").transform, "tab");
		// Wraps the "left" panel that shows the selected good; the ok, add and sub buttons and the
		// price input are its children.
		_operateLeft = new GoodsIcon(_operatePage.transform.Find("left"));
		_operateView = _operatePage.transform.Find("view").GetComponent<UIScrollView>();
		_operateGrid = _operatePage.transform.Find("view/grid").GetComponent<UIGrid>();
		_okBtn = _operatePage.transform.Find("left/okBtn").GetComponent<UIButton>();
		_priceInput = _operatePage.transform.Find("left/priceInput").GetComponent<UIInput>();
		_priceSum = _operatePage.transform.Find("left/goodsSum").GetComponent<UILabel>();
		_addBtn = _operatePage.transform.Find("left/addBtn").GetComponent<UIButton>();
		_subBtn = _operatePage.transform.Find("left/subBtn").GetComponent<UIButton>();
		_operateCount = _operatePage.transform.Find("left/Count").GetComponent<UILabel>();
		//购买
		_buyPage = _transform.Find("buyPage").gameObject;
		_buyLView = _buyPage.transform.Find("view").GetComponent<UIScrollView>();
		_buyLTable = _buyPage.transform.Find("view/table").GetComponent<UITable>();
		_buyRView = _buyPage.transform.Find("buyView").GetComponent<UIScrollView>();
		_buyRGrid = _buyPage.transform.Find("buyView/buyGrid").GetComponent<UIGrid>();		

		_buyUpBtn = _buyPage.transform.Find("upBtn").GetComponent<UIButton>();
		_buyDownBtn = _buyPage.transform.Find("downBtn").GetComponent<UIButton>();
		
		_buyTotalLabel = _buyPage.transform.Find("totalLabel").GetComponent<UILabel>();

		_buySmallItem = _buyPage.transform.Find("smallItem").gameObject;
		_buySmallItem.SetActive(false);
		_buyMenuItem = _buyPage.transform.Find("smenuItem").gameObject;
		_buyMenuItem.SetActive(false);
		_buySellItem = _buyPage.transform.Find("sellItem").gameObject;
		_buySellItem.SetActive(false);
		_selectedMenu = _buyPage.transform.Find("selectedMenu").gameObject;
		_selectedMenu.SetActive(false);
		_selectedSmall = _buyPage.transform.Find("selectedSmall").gameObject;
		_selectedSmall.SetActive(false);

		menuIcons = new List<DealMenuIcon>();
		_allBuyData = new List<MarketData>();

		// This is set before the onChange handlers are added, so it fires nothing; the first
		// updateByModle then turns it on and loads page 0.
		_mainTabs[0].value = false;

		foreach (UIToggle toggle in _mainTabs)
		{
			// All main toggles share one handler, and UIToggle.current tells which one changed.
			EventDelegate.Add(toggle.onChange, new EventDelegate(tabChangeHandler));
		}
		
		for (int i = 0; i < _operateTabs.Length; i++) 
		{
			EventDelegate.Add(_operateTabs[i].onChange, new EventDelegate(operateChangeHandler));
		}

		tabToType = new List<ItemType[]>();
		tabToType.Add(new ItemType[]{ItemType.All});
		tabToType.Add(new ItemType[] { ItemType.EIGHT, ItemType.NINE, ItemType.TEN, ItemType.ELEVEN });//装备
		tabToType.Add(new ItemType[] { ItemType.TWO, ItemType.THREE, ItemType.SIX, ItemType.SEVEN, ItemType.THIRTEEN, ItemType.FOURTEEN });
		tabToType.Add(new ItemType[] { ItemType.FOUR, ItemType.FIVE, ItemType.TWELVE });

		// This order must match the _mainTabs indexes and the switch in MainSelectPage.
		_pages = new List<GameObject>();
		_pages.Add(_buyPage);
		_pages.Add(_operatePage);
		_pages.Add(_sellPage);
		
		// Up and down share pageSizeHandler, and ok/add/sub share operateBtnHandler; each handler
		// tells the buttons apart by UIButton.current.
		EventDelegate.Add(_buyUpBtn.onClick, pageSizeHandler);
		EventDelegate.Add(_buyDownBtn.onClick, pageSizeHandler);
		EventDelegate.Add(_okBtn.onClick, operateBtnHandler);
		EventDelegate.Add(_addBtn.onClick, operateBtnHandler);
		EventDelegate.Add(_subBtn.onClick, operateBtnHandler);
		EventDelegate.Add(_priceInput.onChange, priceOnChange);
		addUpdateEvent("market_info", marketInfo);
		addUpdateEvent("market_my_info", marketMyInfo);
		addUpdateEvent("market_sell_ok", marketSellOk);
		addUpdateEvent("market_cancel_ok", marketCancelOk);
		addUpdateEvent("goods_data_change", goodsChangeHandler);
	}
	
	public override void updateByModle(object initData)
	{
		base.updateByModle(initData);

		// Each opening starts again at page 1 of type 0.
		_curPageIndex = 1;
		_curType = 0;

		StartCoroutine(InitMenu());

		// A toggle that is already on doesn't change when set to true, so page 0 is loaded
		// directly; otherwise turning it on goes through tabChangeHandler.
		if(_mainTabs[0].value)
		{
			MainSelectPage(0);
		}
		else
		{
			_mainTabs[0].value = true;
		}

		updataSellTime();
	}

	private void updataSellTime()
	{
		VipPower power = GameData.instance.myPlayer.vipData.getPowerByType(11);
		_showTime.text = "今日还可寄售" + power.totalNum + "次";
	}
	
	/// <summary>
	/// Builds one DealMenuIcon per goods style config, named by its type, and gives each the
	/// small-item template and both click callbacks. It yields a frame before repositioning the
	/// table and another before resetting the scroll view, so the new children are laid out first.
	/// </summary>
	IEnumerator InitMenu()
	{
		// The highlights are moved back under _buyPage first, because after a click they may sit
		// under a menu entry that destroyAllChild removes.
		_selectedMenu.transform.parent = _buyPage.transform;
		_selectedMenu.SetActive(false);
		_selectedSmall.transform.parent = _buyPage.transform;
		_selectedSmall.SetActive(false);
		menuIcons.Clear();
		TransformUtil.destroyAllChild(_buyLTable.transform);
		menuData = GameData.instance.configData.getAllGoodsStyleConfig();
		GameObject obj = null;
		for(int i = 0; i < menuData.Length; i++)
		{
			obj = NGUITools.AddChild(_buyLTable.gameObject, _buyMenuItem);
			obj.name = "" + menuData[i].type;
			obj.SetActive(true);
			DealMenuIcon icon = new DealMenuIcon(obj.transform);
			icon.childObj = _buySmallItem;
			icon.UpdateByConfig(menuData[i]);
			icon.menuClick = smenuClick;
			icon.menuSmallClick = smallTypeClick;
			menuIcons.Add(icon);
		}
		yield return 0;
		_buyLTable.repositionNow = true;
		yield return 0;
		_buyLView.ResetPosition();
		yield return 0;
	}
	private void tabChangeHandler()
	{
		// onChange also fires for the toggle turning off, so only the toggle turning on is
		// handled.
		if(!UIToggle.current.value)
		{
			return;
		}
		int idx = CollectionUtil.getIndexOfInArray(_mainTabs,UIToggle.current);
		MainSelectPage(idx);
	}
	
	private void operateChangeHandler()
	{
		if(!UIToggle.current.value)
		{
			return;
		}
		int idx = CollectionUtil.getIndexOfInArray(_operateTabs,UIToggle.current);
		createGoodsByType(idx);
	}

	/// <summary>
	/// Shows only the page at idx. The buy page requests listings for the current type and page,
	/// the operate page reselects the remembered tab, and page 2 requests the player's own
	/// listings.
	/// </summary>
	private void MainSelectPage(int idx)
	{
		for (int i = 0; i < _pages.Count; i++) 
		{
			_pages[i].SetActive(i == idx);
		}
		_mainSelectIdx = idx;
		switch(idx)
		{
			case 0:
				InitBuyPage();
				break;
			case 1:
				InitOperatePage((_operateSelectIdx));
				break;
			case 2:
				InitMyInfo();
				break;
		}
	}

	/// <summary>
	/// Rebuilds the own-listing grid from the player's cached MarketData, with odd rows hiding
	/// their background. Runs on market_my_info and after a cancellation.
	/// </summary>
	private void InitSellPage()
	{
		List<MarketData> datas = GameData.instance.myPlayer.MarketData;
		GameObject go = null;
		TransformUtil.destroyAllChild(_sellGrid.transform);
		for(int i = 0;i < datas.Count;i++)
		{
		    go = NGUITools.AddChild(_sellGrid.gameObject, _sellItem);
			go.name = datas[i].goodsId + "";
			go.SetActive(true);
			DealIcon d = new DealIcon(go.transform);
			if(i % 2 != 0)
			{
				d.bgSetActive(false);
			}
			d.dealClick = sellClickHandler;
			d.UpdateByData(datas[i]);
		}
		_sellGrid.repositionNow = true;
		_sellView.ResetPosition();
	}

	private void sellClickHandler(DealIcon icon)
	{
		// Kept so that CancelSellHandler and marketCancelOk know which listing is meant.
		_currDealIcon = icon;
		MessageBoxManager.instance.addMes("确定取消寄售？",CancelSellHandler,null, new int[] { 0, 1 });
	}

	private void buySellHandler(int result, object param)
	{
		// Only result 0 sends; param is the listing's serverId passed in by buyClickHandler.
		if(result == 0)
		{
			NetManager.instance.sendProtoParams(0x0567, param);
		}
	}

	private void CancelSellHandler(int result, object param)
	{
		if (result == 0)
		{
			if(_currDealIcon == null)
			{
				return;
			}
			NetManager.instance.sendProtoParams(0x056F, _currDealIcon._itemData.serverId);
		}
	}

	private void marketCancelOk(EventBase e)
	{
		if(_currDealIcon == null)
		{
			return;
		}
		// Drops the cached listing and redraws locally, without a new request.
		GameData.instance.myPlayer.MarketData.Remove(_currDealIcon._itemData);
		InitSellPage();
	}

	private void InitBuyPage()
	{
		// The buy grid is rebuilt when market_info arrives.
		NetManager.instance.sendProtoParams(0x0565, _curType, _curPageIndex);
	}
	
	private void InitMyInfo()
	{
		NetManager.instance.sendProtoParams(0x056D);
	}

	private void InitOperatePage(int index)
	{
		// Turning the remembered tab on goes through operateChangeHandler, which fills the grid.
		if (!_operateTabs[index].value)
		{
			_operateTabs[index].value = true;
		}
	}

	/// <summary>
	/// Gathers the bag goods of each ItemType for the tab into one list, in type order, so tab 1
	/// merges four types, and then creates one icon per good.
	/// </summary>
	private void createGoodsByType(int idx)
	{
		_operateSelectIdx = idx;
		TransformUtil.destroyAllChild(_operateGrid.transform);
		_items.Clear();
		ItemType[] types = tabToType[idx];
		List<GoodsData> goodList = new List<GoodsData>();
	    for (int i = 0; i < types.Length; i++)
	    {
	        GoodsData[] datas = GameData.instance.myPlayer.bag.getDatasByType(types[i]);
	        for (int j = 0; j < datas.Length; j++)
	        {
				goodList.Add(datas[j]);
	        }
	    }
		for (int i = 0; i < goodList.Count; i++) 
		{
			addItemGrid(goodList[i], i);
		}
		_operateGrid.repositionNow = true;
		_operateView.ResetPosition();
	}
	
	private void addItemGrid(GoodsData data,int index)
	{
		GameObject bg = NGUITools.AddChild(_operateGrid.gameObject, goodsPre);
		// Zero-padded index, e.g. 7 becomes "0007", so sorting by name keeps list order.
		bg.name = string.Format("{0:D4}",index);
		GoodsIcon icon = new GoodsIcon(bg.transform);
		icon.updateByData(data);
		icon.listener.onClick = itemClickHandler;
		// Goods whose config has canTrade of 0 or less show the _dontClick overlay.
		if (icon.itemConfig != null && icon.itemConfig.canTrade <= 0)
		{
			icon._dontClick.gameObject.SetActive(true);
		}
		_items.Add(icon);
	}
	
	private void resetSellGoods()
	{
	    _priceInput.value = string.Empty;
		_singlePrice = 0;
		_operateCount.text = "1";
		_calcCount = 1;
		_maxCount = 1;
		_priceSum.text = "0";
	}

	/// <summary>
	/// Finds the icon with the changed serverId. At zero count the icon is destroyed and removed,
	/// and the left panel and sell inputs are reset. Otherwise the icon is refreshed, and if that
	/// good is the selected one, _maxCount follows the new stack.
	/// </summary>
	private void goodsChangeHandler(EventBase e)
	{
	    EventSimpleParam eve = (e as EventSimpleParam);
	    GoodsChangeData data = eve.objParams as GoodsChangeData;
		for (int i = 0; i < _items.Count; i++) 
		{
			GoodsIcon icon = _items[i];
			if(icon.itemData.serverId == data.serverID)
			{
			    if (data.curNum <= 0)
			    {
					// Unity's Destroy is deferred to the end of the frame, so the icon is detached
					// first and the grid reposition no longer counts it.
					icon.transform.parent = null;
					GameObject.Destroy(icon.transform.gameObject);
					_items.RemoveAt(i);
					_operateGrid.repositionNow = true;
					if (_operateLeft != null)
					{
						_operateLeft.resetValue();
						resetSellGoods();
					}
			    }
			    else
			    {
			        GoodsData gdata = GameData.instance.myPlayer.bag.getGoodsDataByID(data.serverID);
					icon.updateByData(gdata);
					if (_operateLeft != null && _operateLeft.itemData != null && _operateLeft.itemData.serverId == data.serverID)
					{
						_operateLeft.updateByData(gdata);
						_maxCount = gdata.num;
					}
			    }
				// Stops at the first match; after RemoveAt, the indexes after it have shifted.
				break;
			}
		}
	    // When the bag holds more goods than the grid shows, the whole grid is rebuilt for the
	    // current tab.
	    if (GameData.instance.myPlayer.bag.getAllGoods().Length > _items.Count)
	    {
			createGoodsByType(_operateSelectIdx);
	    }
	}
	
	/// <summary>
	/// Selecting a good resets the count to 1, sets the maximum to its stack size and fills in the
	/// config's buyRmb as the price.
	/// </summary>
	private void itemClickHandler(GameObject go)
	{
		GoodsIcon icon = getGoodsIconByObj(go);
		if(icon != null)
		{
			_operateLeft.updateByData(icon.itemData);
			_maxCount = icon.itemData.num;
			_calcCount = 1;
			_operateCount.text = "" + _calcCount;
			_singlePrice = icon.itemConfig.buyRmb;
			_priceInput.value = icon.itemConfig.buyRmb + "";
		}
	}
	
	private void priceOnChange()
	{
		// Empty input is ignored and the previous _singlePrice is kept; non-numeric text makes
		// int.Parse throw.
		if (string.IsNullOrEmpty(_priceInput.value))
		{
			return;
		}
		_singlePrice = int.Parse(_priceInput.value);
		// Unity's object-to-bool conversion checks that the label still exists.
		if (_priceSum)
		{
			_priceSum.text = _calcCount * _singlePrice + "";
		}
	}
	
	private void operateBtnHandler()
	{
		if (UIButton.current == _okBtn)
		{
			// The ok button only sends when the count is within 1.._maxCount, a good is selected,
			// the price is 1..99998 and the player has fewer than 5 listings. With 5 listings, 5 +
			// 1 > 5 shows the limit tooltip instead.
			if(_calcCount <= 0 || _calcCount > _maxCount)
			{
				return;
			}
			if(_operateLeft.itemData == null)
			{
				return;
			}
			if (_singlePrice <= 0 || _singlePrice >= 99999)
			{
				return;
			}
			if(GameData.instance.myPlayer.MarketData.Count + 1 > 5)
			{
				ToolTipManager.instance.showNormalMes("寄售数量已达上限");
				return;
			}
			// Sends serverId, count and unit price; the local listing is added in marketSellOk.
			NetManager.instance.sendProtoParams(0x056A, _operateLeft.itemData.serverId, _calcCount, _singlePrice);
		}
		else if (UIButton.current == _addBtn)
		{
			// Clamps at _maxCount, e.g. max 3 keeps the count at 3; the sub branch clamps at 1.
			// Both recompute the total through priceOnChange.
			_calcCount++;
			if (_maxCount < _calcCount)
			{
				_calcCount = _maxCount;
			}
			_operateCount.text = "" + _calcCount;
			priceOnChange();
		}
		else if (UIButton.current == _subBtn)
		{
			_calcCount--;
			if (_calcCount <= 0)
			{
				_calcCount = 1;
			}
			_operateCount.text = "" + _calcCount;
			priceOnChange();
		}
	}
	
	private GoodsIcon getGoodsIconByObj(GameObject obj)
	{
	    for (int i = 0; i < _items.Count; i++)
	    {
	        if (_items[i].transform.gameObject == obj)
	        {
	            return _items[i];
	        }
	    }
	    return null;
	}
    
	/// <summary>
	/// With a payload, reads type, total_page (at least 1) and index, sets the paging buttons, and
	/// rebuilds _allBuyData from the "count" array. Without one, removes the last clicked listing
	/// from the cache. Either way it redraws the grid and the "index/total" label, e.g. "2/5".
	/// </summary>
	private void marketInfo(EventBase e)
	{
	    DynamicObj dObj = (e as EventSimpleParam).dObjParams;
		if(dObj == null)
		{
			if(_allBuyData != null && _currDealIcon._itemData != null)
			{
				_allBuyData.Remove(_currDealIcon._itemData);
			}
		}else
		{
			_curType = Convert.ToInt32(dObj["type"]);
			_curTotal = Convert.ToInt32(dObj["total_page"]);
			if (_curTotal <= 0)
			{
				_curTotal = 1;
			}
			_curPageIndex = Convert.ToInt32(dObj["index"]);
			if (_curPageIndex == 1)
			{
				// Up is only disabled here; pageSizeHandler's down branch turns it back on.
				_buyUpBtn.isEnabled = false;
			}
			_buyDownBtn.isEnabled = _curPageIndex != _curTotal;
			DynamicObj[] arr = dObj["count"] as DynamicObj[];
			_allBuyData.Clear();
			for(int i = 0;i < arr.Length;i++)
			{
				_allBuyData.Add(new MarketData(Convert.ToInt32(arr[i]["id"]), Convert.ToInt32(arr[i]["goodid"]),
					 Convert.ToInt32(arr[i]["num"]), Convert.ToInt32(arr[i]["single_price"]), Convert.ToInt32(arr[i]["end_time"])));
			}
		}
		createBuyItem(_allBuyData);
		_buyTotalLabel.text = _curPageIndex + "/" + _curTotal;
	}

	/// <summary>
	/// Skips past-due entries, and even rows hide their background, the reverse of InitSellPage.
	/// </summary>
	private void createBuyItem(List<MarketData> marketData)
	{
		GameObject go = null;
		TransformUtil.destroyAllChild(_buyRGrid.transform);
		for(int i = 0;i < marketData.Count; i++)
		{
			if (getPastDueResult(marketData[i].endTime))
			{
				continue;
			}
			go = NGUITools.AddChild(_buyRGrid.gameObject, _buySellItem);
			// goodsId padded to three digits, e.g. 42 becomes "042".
			go.name = string.Format("{0:D3}", marketData[i].goodsId);
			go.SetActive(true);
			DealIcon d = new DealIcon(go.transform);
			if(i % 2 == 0)
			{
				d.bgSetActive(false);
			}
			d.dealClick = buyClickHandler;
			d.UpdateByData(marketData[i]);
		}
		_buyRGrid.repositionNow = true;
		_buyRView.ResetPosition();
	}

	private bool getPastDueResult(DateTime endTime)
	{
		// Hours is only the hour component of the span. A span of −30 minutes gives 0 and counts
		// as not past due, while −1 h 10 m gives −1.
		if ((endTime.AddDays(1) - GameData.instance.serverTime).Hours < 0)
		{
			return true;
		}
		return false;
	}
	
	private void marketMyInfo(EventBase e)
	{
		InitSellPage();
	}

	/// <summary>
	/// Refreshes the remaining-count label and caches the new listing locally, with the selected
	/// good's serverId in both id fields and end time 0.
	/// </summary>
	private void marketSellOk(EventBase e)
	{
		updataSellTime();
		ToolTipManager.instance.showNormalMes("寄售成功！");
	    GameData.instance.myPlayer.MarketData.Add(new MarketData(_operateLeft.itemData.serverId, _operateLeft.itemData.serverId,
	        _calcCount, _singlePrice, 0));
	}

	/// <summary>
	/// Remembers the icon, then checks the funds: 100 diamonds against a sumPrice of 120 shows the
	/// shortage tooltip. It also rejects a listing whose serverId matches one of the player's own,
	/// and otherwise opens a confirm box that passes the serverId to buySellHandler.
	/// </summary>
	private void buyClickHandler(DealIcon icon)
	{
		_currDealIcon = icon;
		if(icon._itemData != null)
		{
			if(GameData.instance.myPlayer.diamond - icon._itemData.sumPrice < 0)
			{
				ToolTipManager.instance.showNormalMes("钻石不足");
				return;
			}
			if(GameData.instance.myPlayer.MarketData.Count > 0)
			{
				for (int i = 0;i < GameData.instance.myPlayer.MarketData.Count;i++)
				{
					if(GameData.instance.myPlayer.MarketData[i].serverId == icon._itemData.serverId)
					{
						ToolTipManager.instance.showNormalMes("不能购买自己出售的物品！");
						return;
					}
				}
			}
		    MessageBoxManager.instance.addMes("确定购买吗？", buySellHandler, icon._itemData.serverId, new int[] { 0, 1 });
		}
	}

	/// <summary>
	/// Works like buySellHandler but also ignores a null param.
	/// </summary>
	private void readyBuyHandler(int result, object param)
	{
		if(result == 0)
		{
			if (param == null)
			{
				return;
			}
	        NetManager.instance.sendProtoParams(0x0567, param);
		}
	}

	/// <summary>
	/// A click on the type already current is ignored. Otherwise the highlight moves and page 1 of
	/// that type is requested; _curType only changes when market_info arrives.
	/// </summary>
	private void smallTypeClick(DealMenuSmallIcon icon)
	{
		if(_curType == icon.smallType)
		{
			return;
		}
		_selectedSmall.transform.parent = icon.Transf;
		_selectedSmall.transform.localPosition = Vector3.zero;
		_selectedSmall.transform.localScale = Vector3.one;
		_selectedSmall.SetActive(true);
		NetManager.instance.sendProtoParams(0x0565, icon.smallType, 1);
	}
	/// <summary>
	/// Moves the menu highlight, collapses every other menu's child container and toggles this one,
	/// then repositions the table.
	/// </summary>
	private void smenuClick(DealMenuIcon icon)
	{
		if(icon.parentObj == null)
		{
			return;
		}
		_selectedMenu.transform.parent = icon.Transf;
		_selectedMenu.transform.localPosition = Vector3.zero;
		_selectedMenu.transform.localScale = Vector3.one;
		_selectedMenu.SetActive(true);

		//收回其他类型的菜单
		for(int i = 0; i < menuIcons.Count; i++)
		{
			if(menuIcons[i] != icon)
			{
				menuIcons[i].parentObj.SetActive(false);
			}
		}
		icon.parentObj.SetActive(!icon.parentObj.activeSelf);
		_buyLTable.repositionNow = true;
		
		if (GameData.instance.myPlayer.MarketData.Count <= 0)
		{
			return;
		}
	}

	/// <summary>
	/// Up decrements the page. Below 1 it clamps and returns without a request, reaching 1 disables
	/// up, and down is re-enabled. Down mirrors this against _curTotal: with a total of 3 on page
	/// 2, down moves to 3, disables itself and requests page 3.
	/// </summary>
	private void pageSizeHandler()
	{
	    if (_buyUpBtn == UIButton.current)
	    {
		    if ((--_curPageIndex) < 1)
		    {
				_curPageIndex = 1;
				return;
		    }
		    if (_curPageIndex == 1)
		    {
				_buyUpBtn.isEnabled = false;
		    }
		    if (!_buyDownBtn.isEnabled)
		    {
				_buyDownBtn.isEnabled = true;
		    }
		    NetManager.instance.sendProtoParams(0x0565, _curType, _curPageIndex);
	    }else if (_buyDownBtn == UIButton.current)
	    {
	        if ((++ _curPageIndex) > _curTotal)
	        {
	            _curPageIndex = _curTotal;
	            return;
	        }
	        if (_curPageIndex == _curTotal)
	        {
	            _buyDownBtn.isEnabled = false;
	        }
	        if (!_buyUpBtn.isEnabled)
	        {
				_buyUpBtn.isEnabled = true;
	        }
	        NetManager.instance.sendProtoParams(0x0565, _curType, _curPageIndex);
	    }
    }
}
