/*
 * Runs the temple main window. initComponent collects each child of the view whose name starts
 * with lvBtn and wires up its reward button and enter area. The rule, exchange, start and
 * rule-close buttons share one handler, which tells them apart by UIButton.current. updateByModle
 * also runs again on temple_base_info: it hides the rules panel, shows the remaining reset count
 * from the player's temple data, and hides the start button when none are left. A temple_rewards
 * event carrying an int[][] opens the goods tips window with those items.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempleUI : WindowBase 
{
	private Transform[] _lvBtns;
	private List<Transform> _enters;
	private List<UIButton> _rewards;
	private List<Transform> _locked;
	private GameObject _arrowIcon;
	
	private string _lvBtnName = "lvBtn";
	private UIButton _ruleBtn;
	private UIButton _exchangeBtn;
	private UIButton _startBtn;
	private UILabel _retainTime;
	private GameObject _ruleObj;
	private UIButton _ruleClose;
	private UIScrollView _view;
	private bool _firstOpen = true;
	/// <summary>
	/// Static, so the bossClose object found by the latest initComponent can be reached without a
	/// TempleUI instance.
	/// </summary>
	public static GameObject bossClose;
	public TempleUI ()
	{
	}
	
	public override void initComponent()
	{
		base.initComponent ();
		bossClose = _transform.Find("bossClose").gameObject;
		_view =  _transform.Find("view").GetComponent<UIScrollView>();
		_lvBtns = TransformUtil.getChildsByPreName(_view.transform,_lvBtnName,-1);
		_arrowIcon = _transform.Find("view/arrowIcon").gameObject;
		_ruleBtn = _transform.Find("ruleBtn").GetComponent<UIButton>();
		_exchangeBtn = _transform.Find("exchangeBtn").GetComponent<UIButton>();
		
		_startBtn = _transform.Find("startBtn").GetComponent<UIButton>();
		_retainTime = _transform.Find("retainTime").GetComponent<UILabel>();
		_ruleObj = _transform.Find("ruleObj").gameObject;
		_ruleClose = _transform.Find("ruleObj/ruleClose").GetComponent<UIButton>();
		
		_rewards = new List<UIButton>();
		_enters = new List<Transform>();
		_locked = new List<Transform>();
		// The lists share indexes: entry i of _rewards, _enters and _locked belongs to _lvBtns[i].
		// Every lvBtn needs a reward child with a UIButton and an enter child with a
		// UIEventListener, or setup throws.
		foreach (Transform tf in _lvBtns)
		{
			_rewards.Add(tf.Find("reward").GetComponent<UIButton>());
			EventDelegate.Add(tf.Find("reward").GetComponent<UIButton>().onClick,rewardClck);
			Transform enter = tf.Find("enter");
			enter.GetComponent<UIEventListener>().onClick = enterClick;
			_enters.Add(enter);
			_locked.Add(tf.Find("locked"));
		}
		
		EventDelegate.Add(_ruleBtn.onClick,btnHandler );
		EventDelegate.Add(_exchangeBtn.onClick,btnHandler );
		EventDelegate.Add(_startBtn.onClick,btnHandler );
		EventDelegate.Add(_ruleClose.onClick,btnHandler );
		
		addUpdateEvent("temple_base_info",baseInfoHandler);
		addUpdateEvent("temple_rewards",rewardsResult);
	}
	
	private void baseInfoHandler(EventBase eb)
	{
		// Passing null works because this override reads its values from GameData, not from
		// initData.
		updateByModle(null);
	}
	
	private void rewardsResult(EventBase param)
	{
		object data = ((param as EventSimpleParam).objParams);
		if (data != null)
		{
			int[][] items = data as int[][];
			GainItemManager.instance.mode = 3;
			UIManager.instance.loadWindow("pre_ui_goods_tips",items,null,null,true,true,0.5f,3);
		}
	}
	
	private void rewardClck()
	{		
		int rewardLv = ConvertTry.toInt32(UIButton.current.transform.parent.name.Substring(_lvBtnName.Length));
		// The clicked chest changes sprite and is disabled before the request is sent, so it
		// cannot be clicked again.
		UIButton.current.normalSprite = "icon_baoxiag03";
		UIButton.current.isEnabled = false;
		NetManager.instance.sendProtoParams(ProtoSendID.MSG_TEMPLE_END);
	}
	
	private void enterClick(GameObject go)
	{
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon",new string[]{"dungeonID","type"},new object[]{1,10}));
	}
	
	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
		NGUITools.SetActive(_ruleObj,false);
		_retainTime.text = GameData.instance.myPlayer.templeData.retainTime.ToString();
		checkResetTime();
	}
	
	private void btnHandler()
	{
		if (UIButton.current == _ruleBtn)
		{
			NGUITools.SetActive(_ruleObj,true);
		} else if (UIButton.current == _ruleClose)
		{
			NGUITools.SetActive(_ruleObj,false);
		} else if ( UIButton.current == _exchangeBtn)
		{
			UIManager.instance.loadWindow("pre_ui_temple_exchange",null,null,null,true,true,0.5f,3);
		} else if (UIButton.current == _startBtn) {
			// When the remaining count is zero or less, the start action stops here with a
			// tooltip.
			if (GameData.instance.myPlayer.templeData.retainTime <= 0)
			{
				ToolTipManager.instance.showNormalMes("重置次数已达上限！");
				return;
			}
			bool shouldReset = true;
		}
	}
	
	private void checkResetTime()
	{
		// A count of zero or less hides the start button. updateByModle calls this after every
		// refresh, so the button follows temple_base_info updates.
		if (GameData.instance.myPlayer.templeData.retainTime <= 0)
		{
			_startBtn.gameObject.SetActive(false);
		} else {
			_startBtn.gameObject.SetActive(true);
		}
	}
}
