/*
 * Daily check-in window that shows one reward slot per configured day of the current server month
 * and lets the player claim today's slot. initComponent looks up the widgets, wires the buttons
 * and calls InitialDailyCheck. That builds the month key, loads the month's DailyConfig rows into
 * _dailyData and clones the template item once per row. _items and _dailyData share indexes, so
 * slot i is row i, and both itemClickHandler and getBtnHandle rely on that. updateByModle
 * refreshes the month and day counters and hides both popups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 每日签到
/// </summary>
public class DailyCheckUI : WindowBase
{
	
	private UIEventListener _tipClose;
	private GameObject _goodsItem;
	/// <summary>
	/// Set to the number of rows returned for the month, which is the number of slots created.
	/// </summary>
	private int _dailyCount;							// 本月有多少天
	private UIButton _awardsBtn;						// 奖励说明按钮
	private UILabel _monthLabel;						// 顶部，月份显示
	private UILabel _daysLabel;							// 顶部，天数显示
	private UIGrid _goodsList;							// 奖励列表
	private GameObject _detailBox;						// 点击图标弹窗
	private GameObject _tipsBox;						// 顶部点击提示弹窗
	private UIButton _getBtn;
	
	// datial box中的控件
	private UISprite _awardsIcon;						// 详情弹框，奖励图标
	private UILabel _awardsName;						// 详情弹框，奖励名字
	private UILabel _awardsNumber;						// 详情弹框，奖励数量
	private UILabel _awardsDes;							// 详情弹框，描述
	private UILabel _awardsDesCount;					// 详情弹框，描述，的天数占位
	
	/// <summary>
	/// Filled in creation order, in step with _dailyData.
	/// </summary>
	private List<AwardsIcon> _items;					// 奖励物品存放集合
	
	/// <summary>
	/// Four-digit year followed by a zero-padded month, so month 7 ends in "07".
	/// </summary>
	private string _serverDate;							// 得到游戏时间的当前月份
	private DailyConfig[] _dailyData;
	
	public DailyCheckUI ()
	{
	}
	
	public override void initComponent ()
	{
		base.initComponent ();
		
		_items = new List<AwardsIcon>();
		
		_monthLabel = _transform.Find ("monthLabel").GetComponent<UILabel> ();
		_daysLabel = _transform.Find ("daysLabel").GetComponent<UILabel> ();
		_awardsBtn = _transform.Find ("awardsBtn").GetComponent<UIButton> ();
		_goodsList = _transform.Find ("awardsPanel/goodsList").GetComponent<UIGrid> ();
		_goodsItem = _transform.Find ("awardsPanel/goodsList/goodsItem").gameObject;
		_detailBox = _transform.Find ("detailBox").gameObject;
		_tipsBox = _transform.Find ("tipsBox").gameObject;
		// The tips popup closes through the first UIButton found anywhere under tipsBox.
		EventDelegate.Add (_tipsBox.transform.GetComponentInChildren<UIButton> ().onClick, closeTips);
		
		_getBtn = _detailBox.transform.Find ("getBtn").GetComponent<UIButton> ();
		_tipClose = _detailBox.transform.Find ("closeBox").GetComponent<UIEventListener>();
		_awardsIcon = _detailBox.transform.Find ("awardsIcon").GetComponent<UISprite>();
		_awardsName = _detailBox.transform.Find ("awardsName").GetComponent<UILabel>();
		_awardsNumber = _detailBox.transform.Find ("awardsNumber").GetComponent<UILabel>();
		_awardsDes = _detailBox.transform.Find ("des").GetComponent<UILabel>();
		_awardsDesCount = _detailBox.transform.Find ("des/desCount").GetComponent<UILabel>();
		
		EventDelegate.Add (_awardsBtn.onClick, awardsBtnHandle);
		EventDelegate.Add (_getBtn.onClick, getBtnHandle);
		
		// This must run after the lookups above, because it uses _goodsItem, _goodsList and
		// _items.
		InitialDailyCheck ();
		
		this._tipClose.onClick = this.tipCloseHandler;
	}
	
	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
		// Both labels show the values at call time. getBtnHandle later updates _daysLabel directly
		// after a claim.
		_monthLabel.text = string.Format("{0}", GameData.instance.serverTime.Month);
		_daysLabel.text = string.Format ("{0}", GameData.instance.myPlayer.dailyCheckDay);
		_detailBox.SetActive(false);
		_tipsBox.SetActive (false);
	}
	
	/// <summary>
	/// 将photonshop中的UI布局文件，预制好的，子对象：goodItem，根据月份天数不同，生成其数量，隐藏以预制的，而放置在renderTp上
	/// </summary>
	private void InitialDailyCheck ()
	{
		// 将基础预制隐藏，而放置到renderTp上
		_goodsItem.transform.parent = _transform;
		// The template is moved out of the grid and hidden, so UIGrid does not lay it out. Clones
		// are still made from it.
		_goodsItem.SetActive (false);
		
		// 根据当前日期得到月份
		_serverDate = String.Format("{0}{1:D2}",GameData.instance.serverTime.Year, GameData.instance.serverTime.Month);
		_dailyCount = getDailyDataAndCount(_serverDate);
		createAwardsIcon();
	}
	
	private void tipCloseHandler(GameObject obj)
	{
		_detailBox.SetActive(false);
	}
	
	// 根据月份获得具体每日签到数据
	private int getDailyDataAndCount(string date)
	{
		_dailyData = GameData.instance.configData.getDailyCheck(date);
		// The lookup result is dereferenced, so the month key must have config rows.
		return _dailyData.Length;
	}
	
	/// <summary>
	/// 根据之前人物登录数据来生成签到奖励物品图标
	/// </summary>
	private void createAwardsIcon ()
	{
		// The state comes from the 1-based day i and dailyCheckDay, the count of claimed days.
		// Flag 2 marks the current slot, 1 a claimed one and 0 a future one. Example: with
		// dailyCheckDay 3 and todayCheckFlag 0, days 1–3 get 1, day 4 gets 2 and the rest get 0.
		// With a nonzero flag, day 4 gets 0.
		for (int i = 1; i <= _dailyCount; i++) {
			if(GameData.instance.myPlayer.dailyCheckDay + 1 == i && GameData.instance.myPlayer.todayCheckFlag == 0) {
				getAwardsIcon(_dailyData[i - 1], 2);
			}
			else if(GameData.instance.myPlayer.dailyCheckDay>=i)
			{
				getAwardsIcon(_dailyData[i - 1], 1);
			}
			else
			{
				getAwardsIcon(_dailyData[i - 1], 0);
			}
		}
	}
	
	private void getAwardsIcon(DailyConfig config, int flag)
	{
		GameObject item = NGUITools.AddChild (_goodsList.gameObject, _goodsItem);
		item.GetComponent<UIEventListener>().onClick = itemClickHandler;
		// The clone is named after its day, zero-padded to three digits (day 7 gives "007"), so
		// itemClickHandler can match a click back to its row.
		item.name = string.Format("{0:D3}", config.day);
		item.SetActive (true);
		
		UIButton btn = item.GetComponent<UIButton>();
		item.transform.Find("isCheck").gameObject.SetActive(flag == 1 ? true : false);
		GameObject current = item.transform.Find ("isCurrent").gameObject;
		current.SetActive(flag == 2 ? true : false);
		AwardsIcon awardsIcon = new AwardsIcon (item.transform);
		
		// Flag 2 already implies both conditions, so isCanGet is true exactly for the current
		// slot.
		if (current.activeSelf && GameData.instance.myPlayer.todayCheckFlag == 0) {
			awardsIcon.isCanGet = true;
		} else {
			awardsIcon.isCanGet = false;
		}
		
		_items.Add (awardsIcon);
	}
	
	public object getAwardsConfig(DailyConfig config)
	{
		object obj = null;

		return obj;
	}
	
	/// <summary>
	/// 仅限于奖励物品的选择
	/// </summary>
	/// <param name="gObj">G object.</param>
	private void itemClickHandler(GameObject gObj)
	{
		_detailBox.SetActive(true);
		DailyConfig item = null;
		AwardsIcon currIcon = null;
		bool isCheckCurrent = false;
		int index = 0;
		int cuttrentIndex = GameData.instance.myPlayer.dailyCheckDay;
		// The clicked row is found by comparing object names with padded days, and index is its
		// 1-based position. isCheckCurrent holds when the 0-based row equals dailyCheckDay and
		// nothing was claimed today; with dailyCheckDay 3 that is the fourth slot. If no row
		// matches, index stays 0.
		for (int i = 0; i < _dailyData.Length; i++) {
			if(gObj.name == string.Format("{0:D3}", _dailyData[i].day))
			{
				index = i + 1;
				item = _dailyData[i];
				currIcon = _items[i];
				isCheckCurrent = i == GameData.instance.myPlayer.dailyCheckDay && GameData.instance.myPlayer.todayCheckFlag == 0;
				break;
			}
			
		}
		
		// The claimable slot shows the get button. Any other slot shows the description with its
		// position number in desCount.
		_getBtn.gameObject.SetActive (isCheckCurrent);
		_awardsDes.gameObject.SetActive (!isCheckCurrent);
		if (!isCheckCurrent) {
			_awardsDesCount.text = string.Empty + index;
		}
		AwardsIcon awardsIcon = new AwardsIcon (_detailBox.transform);
	}

	/// <summary>
	/// 奖励FAQ说明
	/// </summary>
	private void awardsBtnHandle()
	{
		_tipsBox.SetActive (true);
	}
	
	private void closeTips()
	{
		_tipsBox.SetActive (false);
	}
	
	/// <summary>
	/// 签到操作,并同时关闭详细弹框
	/// </summary>
	private void getBtnHandle()
	{
		_detailBox.SetActive(false);
		// dailyCheckDay serves as the 0-based index of the next slot. That slot is marked claimed
		// and the day label shows the count plus one before the request is sent.
		DailyConfig dailyConfig = _dailyData [GameData.instance.myPlayer.dailyCheckDay] as DailyConfig;
		AwardsIcon item = _items [GameData.instance.myPlayer.dailyCheckDay];
		item.atransform.Find ("isCheck").gameObject.SetActive (true);
		item.atransform.Find ("isCurrent").gameObject.SetActive (false);
		_daysLabel.text = (GameData.instance.myPlayer.dailyCheckDay + 1).ToString();
		GainItemManager.instance.mode = 3;
		NetManager.instance.sendProtoParams (603);
	}
}
