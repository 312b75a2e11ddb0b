/*
 * Wraps one treasure box in the end-of-fight draw. It opens on a click or when the draw window
 * calls it directly. A paid box first checks the player's gold or diamonds against the draw
 * window's price constants. Opening plays the box animation, sends protocol 529, waits for
 * "Dungeon_End_Draw_Ok" to learn the reward, and dispatches "Dungeon_End_Draw_Box_Click" so the
 * draw window can count the pick. showOpenWithoutSendingProto reveals a given reward without any
 * network call.
 */
using UnityEngine;

class FightEndBoxItem
{
	private Transform _shiningTf;
	private UISpriteAnimation _animation;
	private TweenPosition _tweenPosition;
	private UIEventListener _eventListner;
	/// <summary>
	/// Set by the draw window; while false, clicks on the box do nothing, but openBox can still be
	/// called directly.
	/// </summary>
	public bool clickable;
	/// <summary>
	/// 1 is gold and 2 is diamonds, set by setPrice; openBox checks funds only for these two.
	/// </summary>
	private int _costType;
	private GoodsIcon _goodsicon;
	private int _rewardID;
	private RewardType _rewardType;
	private int _rewardNum;
	private Transform _price;
	private UISprite _costTypeIcon;
	private UILabel _priceText;
	/// <summary>
	/// Starts true, so the first box opened in a round needs no funds check.
	/// </summary>
	private bool _isFree = true;
	private UILabel _free;
	private TweenScale _iconTweenScale;
	private TweenPosition _iconTweenPosition;
	private bool _isOpen;

	public FightEndBoxItem(Transform tf)
	{
		_eventListner = tf.Find ("btn").GetComponent<UIEventListener> ();
		_shiningTf = tf.Find ("goods/Sprite");
		_price = tf.Find ("price");
		_priceText = _price.Find ("num").GetComponent<UILabel> ();
		_costTypeIcon = _price.Find ("icon").GetComponent<UISprite> ();
		_free = tf.Find ("free").GetComponent<UILabel> ();
		_animation = tf.Find ("animation").GetComponent<UISpriteAnimation> ();
		_animation.enabled = false;
		_tweenPosition = tf.Find ("animation").GetComponent<TweenPosition> ();
		_tweenPosition.enabled = false;
		Transform trans = tf.Find ("goods");
		_goodsicon = new GoodsIcon (trans);
		_iconTweenScale = trans.GetComponent<TweenScale>();
		_iconTweenPosition = trans.GetComponent<TweenPosition>();
		_eventListner.onClick = openBoxDelegate;
	}

    /// <summary>
    /// rewardID, rewardType and rewardNum are read by the draw window to match opened boxes against
    /// config entries.
    /// </summary>
    public int rewardID
    {
        get
        {
            return this._rewardID;
        }
    }

    public RewardType rewardType
    {
        get
        {
            return this._rewardType;
        }
    }

    public int rewardNum
    {
        get
        {
            return this._rewardNum;
        }
    }

    public bool isOpen
    {
        get
        {
            return this._isOpen;
        }
    }
	
	
	public void openBoxDelegate(GameObject obj)
	{
		if (clickable) {
			openBox ();
		}
	}
	
	/// <summary>
	/// Opening twice is ignored. The funds checks apply only to a paid box (_isFree false): gold
	/// below 500 or diamonds below 10 shows a tip and stops before anything is sent.
	/// </summary>
	public void openBox()
	{
		if (_isOpen)
			return;
		if (_costType == 1 && GameData.instance.myPlayer.gold < FightEndDrawBoxUI.GOLD_PRICE && _isFree == false) {
			ToolTipManager.instance.showNormalMes ("金币不足");
			return;
		}
		if (_costType == 2 && GameData.instance.myPlayer.diamond < FightEndDrawBoxUI.DIAMOND_PRICE && _isFree == false) {
			ToolTipManager.instance.showNormalMes ("钻石不足");
			return;
		}
		playBoxAnimation ();
		SoundController.instance.playUI ("sound_goods");
		_shiningTf.gameObject.SetActive(true);
		_isOpen = true;
		//点击会进行发送protocl操作。
		NetManager.instance.sendProtoParams (529);
		// The listener is added only after the request is sent; GetRewardOK removes it when the
		// reply arrives.
		MvcEventDispatcher.instance.addEventListener ("Dungeon_End_Draw_Ok", GetRewardOK, false);
		MvcEventDispatcher.instance.dispatch(new EventBase("Dungeon_End_Draw_Box_Click"));

	}


	/// <summary>
	/// Runs when the box tween finishes and sets the icon's BoxCollider to 80 by 80 by 1.
	/// </summary>
	private void onOpenAnimationFinish()
	{
		_goodsicon.transform.GetComponent<BoxCollider> ().size = new Vector3 (80, 80, 1);
	}

	/// <summary>
	/// Reveals a reward chosen on the client: the box is marked open and free, with the free text
	/// and shine hidden, and no protocol or click event is sent.
	/// </summary>
	public void showOpenWithoutSendingProto(RewardType rType,int id,int num)
	{
		_iconTweenPosition.resetToPlay ();
		_isOpen = true;
		_shiningTf.gameObject.SetActive (false);
		setFree (true);
		setFreeTextNull (true);
		udpateByIDTypeAndNum (rType, id, num);
		_iconTweenScale.resetToPlay ();
		playBoxAnimation ();
	}

	/// <summary>
	/// Goods get their config and a tooltip. Gold, exp, diamond and Lilian show a reward icon and
	/// count, and any tooltip is removed; other reward types change nothing.
	/// </summary>
	private void udpateByIDTypeAndNum(RewardType rType,int id ,int num)
	{
		if (rType == RewardType.Goods) {
			GoodsConfig config = GameData.instance.configData.getGoodsConfigByID(id);
			_goodsicon.updateByData (new GoodsData (id, num, GameData.instance.configData.getGoodsConfigByID (id)));
			ToolTipManager.instance.addGoodsTip(_goodsicon.transform.gameObject, config);
		}
		if (rType == RewardType.Gold) {
			IconMananger.instance.setRewardItem (_goodsicon._itemIcon, 1);
			_goodsicon.updateItemNum (num);
			ToolTipManager.instance.removeTip (_goodsicon.transform.gameObject);
		}
		if (rType == RewardType.Exp) {
			IconMananger.instance.setRewardItem (_goodsicon._itemIcon, 8);
			_goodsicon.updateItemNum (num);
			ToolTipManager.instance.removeTip (_goodsicon.transform.gameObject);
		}
		if (rType == RewardType.Diamond) {
			IconMananger.instance.setDiamandIcon (_goodsicon._itemIcon);
			_goodsicon.updateItemNum (num);
			ToolTipManager.instance.removeTip (_goodsicon.transform.gameObject);
		}
		if (rType == RewardType.Lilian) {
			IconMananger.instance.setRewardItem (_goodsicon._itemIcon, 3);
			_goodsicon.updateItemNum (num);
			ToolTipManager.instance.removeTip (_goodsicon.transform.gameObject);
		}
	}

	/// <summary>
	/// Stores the reward the server sent so the draw window can leave it out when filling the other
	/// boxes, then shows it.
	/// </summary>
	private void GetRewardOK(EventBase e)
	{
		MvcEventDispatcher.instance.removeEventListener ("Dungeon_End_Draw_Ok", GetRewardOK);
		EventSimpleParam param = e as EventSimpleParam;
		DynamicObj msg = param.dObjParams;
		_rewardType = (RewardType)ConvertTry.toInt32(msg["type"]);
		_rewardID = ConvertTry.toInt32 (msg["id"]);
		_rewardNum = ConvertTry.toInt32 (msg["num"]);
		udpateByIDTypeAndNum (_rewardType, _rewardID, _rewardNum);
		_iconTweenPosition.resetToPlay ();
		_iconTweenScale.resetToPlay ();
	}

	private void playBoxAnimation()
	{
		_animation.enabled = true;
		_animation.ResetToBeginning ();
		_animation.Play();
		_tweenPosition.enabled = true;
		_tweenPosition.resetToPlay ();
		_tweenPosition.AddOnFinished (onOpenAnimationFinish);
	}
	
	/// <summary>
	/// A free box shows the free label; a paid box shows the price panel instead.
	/// </summary>
	public void setFree(bool isFree)
	{
		_isFree = isFree;
		_free.gameObject.SetActive (isFree);
		_price.gameObject.SetActive (!isFree);
	}

	/// <summary>
	/// Type 1 shows the gold icon in yellow and type 2 the diamond icon in light blue; any other
	/// type only sets the price text.
	/// </summary>
	public void setPrice(int type,int price)
	{
		_costType = type;
		if (type == 1) {
			// 金币符号
			IconMananger.instance.setGoldIcon (_costTypeIcon);
			_priceText.color = Color.yellow;
		}
		if (type == 2) {
			IconMananger.instance.setDiamandIcon (_costTypeIcon);
			_priceText.color = new Color(0.0234f, 0.867f, 1f);
		}
		_priceText.text = price.ToString ();
	}

	public void setFreeTextNull(bool isNull)
	{
		_free.text = isNull ? string.Empty : "免费";
	}

	/// <summary>
	/// Stops and rewinds every animation and clears the open flag, ID and count; _rewardType keeps
	/// its last value.
	/// </summary>
	public void reset()
	{
		_tweenPosition.ResetToBeginning ();
		_tweenPosition.enabled = false;
		_animation.ResetToBeginning ();
		_animation.enabled = false;
		_isOpen = false;
		_iconTweenPosition.ResetToBeginning ();
		_iconTweenPosition.enabled = false;
		_iconTweenScale.ResetToBeginning ();
		_iconTweenScale.enabled= false;
		_rewardID = 0;
		_rewardNum = 0;
	}

}
