/*
 * Lets the player pick a hero before a temple run. updateByModle reads a type from the first
 * element of an object array, then resets the grid and the selection. When a hero is selected, it
 * is shown in the selectHero panel with its total fight power. OK refuses to go on until a hero is
 * chosen. For type 1, OK dispatches enter_dungeon straight away when offline. Online, it sends
 * message 705 and waits for temple_boss_fresh, and that handler dispatches the same event. Quit
 * closes the window and, for any other type, also leaves the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempleSelectHeroUI : WindowBase 
{	
	private UIScrollView _view;
	private UIGrid _grid;
	private GameObject _iconPre;
	private HeroIcon _selectHero;
	private UIButton _okBtn;
	private UIButton _quitBtn;
	private int _selectID;
	private List<HeroIcon> _icons;
	private float _okBtnx;
	private float _type;
	private UILabel _total;
	public TempleSelectHeroUI()
	{
	}
	
	public override void initComponent()
	{
		base.initComponent ();
		_view = _transform.Find("view").GetComponent<UIScrollView>();
		_grid = _transform.Find("view/grid").GetComponent<UIGrid>();
		
		_okBtn = _transform.Find("okBtn").GetComponent<UIButton>();
		_total = _transform.Find("total").GetComponent<UILabel>();
		_quitBtn = _transform.Find("quitBtn").GetComponent<UIButton>();
		_iconPre = _transform.Find("view/grid/iconPre").gameObject;
		
		_selectHero = new HeroIcon(_transform.Find("selectHero"));
		
		// Moving the template off the grid keeps it from being destroyed when clear() removes the
		// grid's children.
		_iconPre.transform.parent = _transform;
		_icons = new List<HeroIcon>();
		
		_okBtnx = _okBtn.transform.localPosition.x;
		
		NGUITools.SetActive(_iconPre.gameObject,false);
		
		EventDelegate.Add(_okBtn.onClick,clickHandler);
		EventDelegate.Add(_quitBtn.onClick,clickHandler);
	}
	
	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
		_selectHero.transform.gameObject.SetActive(false);
		object[] data = initData as object[];
		_type = (int)data[0];
		// clear() empties _icons and sets _selectID to 0. updateSelect therefore has nothing to
		// mark, and selectHero stays hidden as set above.
		clear();
		updateSelect();
		_grid.Reposition();
		_view.ResetPosition();
	}
	
	private void iconClick(HeroIcon icon)
	{
	}
	
	private void updateSelect()
	{
		// Each icon's selection marker is turned on only for the icon whose data id equals
		// _selectID. The matching icon also fills the total label and the selectHero panel.
		for (int i = 0 ; i < _icons.Count; i ++)
		{
			if (_selectID == _icons[i].data.id)
			{
				_total.text = "" + _icons[i].data.totalFightPower;
				_selectHero.transform.gameObject.SetActive(true);
				_selectHero.updateByData(_icons[i].data);
			}
			NGUITools.SetActive(_icons[i].selectIcon.gameObject,_selectID == _icons[i].data.id);
		}
	}
	
	private void clickHandler()
	{
		if (UIButton.current == _okBtn)
		{
			// A _selectID of 0 means no hero is selected; clear() resets the value to 0.
			if (_selectID == 0)
			{
				ToolTipManager.instance.showNormalMes("请选择英雄");
			}  else if (_type == 1) {
				if (GameSetting.instance.isOffLine)
				{
					MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon",new string[]{"dungeonID","type"},new object[]{1,10}));
				}  else 
				{
					// The listener is added before the request is sent. bossHandler removes it
					// again, so one reply dispatches enter_dungeon only once.
					MvcEventDispatcher.instance.addEventListener("temple_boss_fresh",bossHandler,false);
					NetManager.instance.sendProtoParams(705u);
				}
			} else {
				closeWin();
			}
		} else if (UIButton.current == _quitBtn){
			if (_type == 1)
			{
				closeWin();
			} else {
				closeWin();
				DungeonSceneMan.instance.templeControl.quitLv(true);
			}
		}
	}
	
	private void bossHandler(EventBase eb)
	{
		MvcEventDispatcher.instance.removeEventListener("temple_boss_fresh",bossHandler);
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon",new string[]{"dungeonID","type"},new object[]{1,10}));
	}
	
	public override void close ()
	{
		base.close ();
		clear();
	}
	
	private void clear()
	{
		TransformUtil.destroyAllChild(_grid.transform);
		_icons.Clear();
		_selectID = 0;
	}
}
