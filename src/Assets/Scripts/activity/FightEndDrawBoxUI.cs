/*
 * Runs the end-of-dungeon box draw. On each updateByModle every box is made clickable and free,
 * and a 10-second countdown starts that opens a random box if the player does not pick one. The
 * first pick prices the rest (500 gold in normal mode, 10 diamonds in elite) and starts a 5-second
 * window for a second pick. A second pick, that window running out, or the return button reveals
 * every remaining box with rewards drawn from the dungeon config. Boxes report picks through the
 * "Dungeon_End_Draw_Box_Click" event.
 */
using System.Collections.Generic;
using UnityEngine;

public class FightEndDrawBoxUI : WindowBase 
{
	public const int DIAMOND_PRICE = 10;
	public const int GOLD_PRICE = 500;
	private const float AUTO_SELECT_CD = 10;
	private const float SECOND_SELECT_CD = 5;
	private UILabel _moneyLeft;
	private UILabel _leftTime;
	private UIButton _returnBtn;
	private Transform _autoOpenTf;
	private Transform _secondSelectTips;
	private UILabel _secondSelectCD;
	/// <summary>
	/// Seconds left to make a paid second pick; zero or less means that countdown is idle.
	/// </summary>
	private float _secondSelectLeftTime;
	private DungeonLevelConfig _dungeonConfig;
	/// <summary>
	/// Seconds left before a box is picked at random; GetOneReward sets it to zero to stop it.
	/// </summary>
	private float _autoSelectCD ;
	private UISprite _costTypeIcon;
	private Transform _blackBg;

	private List<FightEndBoxItem> _boxes = new List<FightEndBoxItem> ();

	/// <summary>
	/// Picks counted in this round: 1 starts the paid phase, 2 ends picking.
	/// </summary>
	private int _openNum ;

	
	public override void initComponent()
	{
		base.initComponent ();
		_blackBg = transform.Find ("bgs/blackBg");
		_autoOpenTf = transform.Find ("autoClose");
		_returnBtn = transform.Find ("returnBtn").GetComponent<UIButton> ();
		_moneyLeft = transform.Find ("myMoney/num").GetComponent<UILabel> ();
		_costTypeIcon = transform.Find ("myMoney/icon").GetComponent<UISprite> ();
		_leftTime = _autoOpenTf.Find ("num").GetComponent<UILabel> ();
		_secondSelectTips = transform.Find ("secondSelectTips");
		_secondSelectCD = _secondSelectTips.Find ("num").GetComponent<UILabel> ();
		Transform[] boxes = TransformUtil.getChildsByPreName (transform.Find ("boxes"), "box");
		for (int i = 0; i < boxes.Length; i++) {
			_boxes.Add(new FightEndBoxItem(boxes[i]));		
		}
		addUpdateEvent ("gold_change", moneyChangeHandler);
		EventDelegate.Add (_returnBtn.onClick, returnHandler);
	}

	/// <summary>
	/// With every box open the window closes at once. Otherwise the rest are revealed and
	/// delayClose is registered, unless a delayClose call is still pending.
	/// </summary>
	private void returnHandler()
	{
		if (allBoxOpen ()) {
			closeWin();
		}else{
			openTheRemainBoxes();
			//假如此时开启了定时调用的方法，则不进行处理。
			if(TimerUtil.instance.getFuncRetainTime(delayClose)>0)
			{
				return;
			}
			TimerUtil.instance.registRepeatFunc(delayClose , 2,1);
		}
	
	}
	
	private void delayClose()
	{
		closeWin ();
	}
	private bool allBoxOpen()
	{
		bool result = true;
		for (int i = 0; i < _boxes.Count; i++) {
			if(!_boxes[i].isOpen)
			{
				result = false;
				break;
			}
		}
		return result;
	}
	
	/// <summary>
	/// The default argument lets updateByModle call this directly as well as from gold_change.
	/// Normal mode shows gold and elite shows diamonds.
	/// </summary>
	private void moneyChangeHandler(EventBase e = null)
	{
		if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Normal) {
			IconMananger.instance.setGoldIcon(_costTypeIcon);
            _moneyLeft.color = UnityEngine.Color.yellow;
            _moneyLeft.text = GameData.instance.myPlayer.gold.ToString ();
		}
		if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite) {
			IconMananger.instance.setDiamandIcon(_costTypeIcon);
			_moneyLeft.color = new Color(0.0234f, 0.867f, 1f);
			_moneyLeft.text = GameData.instance.myPlayer.diamond.ToString ();
		}
	}
	
	void Update()
	{
		if (_autoSelectCD > 0) {
			_autoSelectCD-=Time.deltaTime;
			// Shows the countdown rounded up: 9.3 s left shows "10", and 0.2 s shows "1".
			_leftTime.text = ((int)_autoSelectCD+1).ToString();
			if(_autoSelectCD<=0)
			{
				// Opens a random box when the countdown ends, which then counts as the first pick
				// through the click event.
				randomSelectOne();
			}
		}
		if (_secondSelectLeftTime>0) {
			_secondSelectLeftTime-=Time.deltaTime;
			_secondSelectCD.text = ((int)_secondSelectLeftTime + 1).ToString();
			// Unlike the first countdown, this fires only once the time drops below zero.
			if(_secondSelectLeftTime<0)
			{
				openTheRemainBoxes();
				_secondSelectTips.gameObject.SetActive(false);
			}
		}
	}
	
	
	/// <summary>
	/// Runs once per box pick.
	/// </summary>
	private void GetOneReward(EventBase e) {
		_autoSelectCD = 0;
		_openNum++;
		if (_openNum == 1) {
			int type = 1;
			int price = GOLD_PRICE;
			if(DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite)
			{
				type = 2;
				price = DIAMOND_PRICE;
			}
			setBoxPrice(type,price);
			_secondSelectTips.gameObject.SetActive(true);
			_returnBtn.gameObject.SetActive(true);
			_autoOpenTf.gameObject.SetActive(false);
			_secondSelectLeftTime = 5;
			//对后续的宝箱进行处理。
		}
		if (_openNum == 2) {
			for(int i = 0;i<_boxes.Count;i++)
			{
				_boxes[i].clickable = false;
			}
			_secondSelectTips.gameObject.SetActive(false);
			// Clicks are blocked at once, and the remaining boxes are revealed through a call
			// scheduled on TimerUtil.
			TimerUtil.instance.registRepeatFunc(openTheRemainBoxes , 0.5f,1);
		}
	}
	
	public override void updateByModle(object initData)
	{
		for(int i = 0;i<_boxes.Count;i++)
		{
			_boxes[i].clickable = true;
		}
		// The black background shows only when GameModeController.curState equals 3.
		_blackBg.gameObject.SetActive (GameModeController.curState == 3);
		_secondSelectTips.gameObject.SetActive (false);
		_autoSelectCD = AUTO_SELECT_CD;
		_autoOpenTf.gameObject.SetActive (true);
		_returnBtn.gameObject.SetActive (false);
		_dungeonConfig = initData as DungeonLevelConfig;
		MvcEventDispatcher.instance.addEventListener ("Dungeon_End_Draw_Box_Click", clickOneBoxHandler, false);
		base.updateByModle (initData);
		resetBoxes ();
		moneyChangeHandler ();
	}

	private void clickOneBoxHandler(EventBase e)
	{
		// The return button shows on the first pick; GetOneReward does the same for the first
		// pick.
		if (!_returnBtn.gameObject.activeSelf) {
			_returnBtn.gameObject.SetActive(true);
		}
		GetOneReward (e);
	}

	/// <summary>
	/// Fills every unopened box. A copy of the mode's drawing list is taken, and entries that match
	/// an opened box on type, ID and count are removed. Type-5 entries are sorted to the front and
	/// the list is cut to the number of unopened boxes, then shuffled. For example, with 6 boxes, 2
	/// of them open, and 8 entries of which 1 matches, 7 remain, 4 are kept, and they are shuffled
	/// into the 4 boxes. The filtered list must hold at least as many entries as there are unopened
	/// boxes, or RemoveRange throws.
	/// </summary>
	private void openTheRemainBoxes()
	{
		// Cancels a pending scheduled run, so a direct call does not fill the boxes a second time
		// later.
		if(TimerUtil.instance.getFuncRetainTime(openTheRemainBoxes)>0)
		{
			TimerUtil.instance.unregistRepeatFunc(openTheRemainBoxes);
		}

		//取剩下需要开启（正好是宝箱数量）的奖励
		int num = getUnopenBoxNum ();
		List<int[]> data = new List<int[]> (_dungeonConfig.normalEndingDrawing);
		if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite) {
			data = new List<int[]> (_dungeonConfig.eliteEndingDrawing);
		}
		//此处要筛选出已经得到的数据不要加入到后面
		data = removeGottenDatas( data );
		data.Sort (topGoodsData);
		data.RemoveRange (num, data.Count - num);
		data.Sort (randomSort);
		int n = 0;
		for (int i = 0; i < _boxes.Count; i++) {
			if(!_boxes[i].isOpen)
			{
				int[] reward = data[n];
				n++;
				//int[3]为random表配置的type,对应为RewardType
				int tType = reward[3];
				int tId = reward[0] ;
				int tNum = reward[2];
				_boxes[i].showOpenWithoutSendingProto((RewardType)tType,tId,tNum);
			}
		}
	}
	
	/// <summary>
	/// Puts entries of type 5 first; every other pair gets a random order.
	/// </summary>
	private int topGoodsData(int[] d1,int[] d2)
	{
		if (d1 [3] == 5)
						return -1;
		if (d2 [3] == 5)
						return 1;
		// Unity's integer Random.Range excludes the upper bound, so this returns -1, 0 or 1.
		return Random.Range(-1,2);
	}
	
	private int randomSort(int[] d1,int[] d2)
	{
		return Random.Range(-1,2);
	}

	private List<int[]> removeGottenDatas(List<int[]> datas)
	{
		List<int[]> result = new List<int[]> ();
		for (int i = 0; i < datas.Count; i++) {
			if(!hasGotInBox(datas[i]))
			{
				result.Add(datas[i]);
			}
		}
		return result;
	}

	/// <summary>
	/// An entry counts as gotten when an opened box holds the same type (index 3), ID (index 0) and
	/// count (index 2).
	/// </summary>
	private bool hasGotInBox(int[] data)
	{
		for (int i = 0; i < _boxes.Count; i++) {
			if(_boxes[i].isOpen && data[3] == (int)_boxes[i].rewardType && data[0] == _boxes[i].rewardID && data[2] == _boxes[i].rewardNum)
			{
				return true;
			}
		}
		return false;
	}

	private int getUnopenBoxNum()
	{
		int result = 0;
		for (int i = 0; i < _boxes.Count; i++) {
			if(!_boxes[i].isOpen)
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Every box goes back to free with its free text showing, closed and rewound, and the pick
	/// count returns to zero.
	/// </summary>
	private void resetBoxes()
	{
		for (int i = 0; i < _boxes.Count; i++) {
			_boxes[i].setFree(true);
			_boxes[i].setFreeTextNull(false);
			_boxes[i].reset();
		}
		_openNum = 0;
	}

	/// <summary>
	/// Only closed boxes get a price, so the box already picked keeps its free look.
	/// </summary>
	private void setBoxPrice(int type,int price)
	{
		for (int i = 0; i < _boxes.Count; i++) {
			if(!_boxes[i].isOpen)
			{
				_boxes[i].setFree(false);
				_boxes[i].setPrice(type,price);
			}
		}
	}

	private void randomSelectOne()
	{
		int num;
		// Any index may come up, including an open box, in which case openBox does nothing.
		num = Random.Range (0, _boxes.Count);
		_boxes [num].openBox ();
	}
	/// <summary>
	/// Cancels a pending delayClose and resets both countdowns and the pick count, so reopening
	/// starts a fresh round, then returns to the map.
	/// </summary>
	protected override void closeWin ()
	{
		TimerUtil.instance.unregistRepeatFunc (delayClose);
		_openNum = 0;
		_secondSelectLeftTime = 0;
		_autoSelectCD = AUTO_SELECT_CD;
		FightUtil.returnMap ();
		resetBoxes ();
		base.closeWin ();
	}
}
