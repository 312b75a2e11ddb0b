/*
 * Sets up the temple exchange window. It finds the scroll view, grid, labels and refresh button,
 * hides and detaches the icon template, and listens for the buy-change and refresh update events.
 * Closing the window empties the grid and the icon list and removes the repeating checkSend
 * callback from TimerUtil. The nested TempleExchangeIcon wraps one grid cell: it builds an
 * AwardsIcon on that cell and passes the cell's clicks to onClik.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempleExchangeUI : WindowBase 
{
	private UILabel _point;
	private UIScrollView _view;
	private UIGrid _grid;
	private GameObject _iconPre;
	public int[] freshTime = new int[]{9 , 12 , 15 ,18};
	private List<TempleExchangeIcon> _icons;
	private UIButton _fBtn;
	private UILabel _fTime;
	private bool _firstOpen = true;
	public TempleExchangeUI()
	{
	}
	
	public override void initComponent()
	{
		base.initComponent ();
		_view = _transform.Find("view").GetComponent<UIScrollView>();
		_grid = _transform.Find("view/grid").GetComponent<UIGrid>();
		_point = _transform.Find("point").GetComponent<UILabel>();
		_fTime = _transform.Find("fTime").GetComponent<UILabel>();
		_fBtn = _transform.Find("fBtn").GetComponent<UIButton>();
		
		_iconPre = _transform.Find("view/grid/iconPre").gameObject;
		
		// Moving the template to the window root takes it out of the grid. clear() destroys every
		// grid child, so this keeps the template alive for later copies.
		_iconPre.transform.parent = _transform;
		
		NGUITools.SetActive(_iconPre.gameObject,false);
		_icons = new List<TempleExchangeIcon>();
		
		EventDelegate.Add(_fBtn.onClick,clickHandler);
		addUpdateEvent("temple_exchange_buy_change",changeHandler);
		addUpdateEvent("temple_exchange_fresh",changeHandler);
	}
	
	private void clickHandler()
	{
	}
	
	private void boxHandler(int result,object info)
	{
		if (result == 0)
		{
		}
	}
	
	private void changeHandler(EventBase e)
	{
	}
	
	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
	}
	
	private bool shouldSendFresh()
	{
		bool shouldSend = false;
		return shouldSend;
	}
	
	private void updateGoods()
	{
	}
	
	private void iconClick(TempleExchangeIcon icon)
	{
	}
	
	public override void close ()
	{
		base.close ();
		clear();
		TimerUtil.instance.unregistRepeatFunc(checkSend);
	}
	
	private void checkSend()
	{
		if (shouldSendFresh())
		{
		}
	}
	
	private void clear()
	{
		// Destroys every cell in the grid and then drops their wrappers, so _icons holds no
		// entries for destroyed cells.
		TransformUtil.destroyAllChild(_grid.transform);
		_icons.Clear();
	}
	
	private class TempleExchangeIcon
	{
		public AwardsIcon rewardIcon;
		public Transform transform;
		public UILabel pointNum;
		public Transform buyObj;
		public Click onClik;
		public TempleExchangeIcon(Transform tf)
		{
			transform = tf;
			rewardIcon = new AwardsIcon(tf);
			pointNum = TransformUtil.tryGetCompoent<UILabel>(tf,"pointNum");
			buyObj = tf.Find("buyObj");
			// The click is wired only when the cell itself has a UIEventListener. Without one, the
			// cell never raises onClik.
			if (tf.GetComponent<UIEventListener>())
			{
				tf.GetComponent<UIEventListener>().onClick = clickHandler;
			}
		}
		
		private void clickHandler(GameObject go)
		{
			if (onClik != null)
			{
				onClik(this);
			}
		}
		
		public delegate void Click(TempleExchangeIcon icon);
	}
}
