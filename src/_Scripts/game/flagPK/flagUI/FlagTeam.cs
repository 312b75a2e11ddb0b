/*
 * Lists the player's flag teams in a scrolling grid. initComponent moves the "icon" row template
 * out of the grid and hides it. updateByModle then clears the grid and clones one row per entry in
 * GameData.instance.myPlayer.flagTeamData.teamList. Closing the window clears the grid too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlagTeam : WindowBase
{
	private UIScrollView _view;

	private UIGrid _grid;

	private GameObject _icon;

	private UIButton _inBtn;

	private UIButton _searchBtn;

	private UIInput _nInput;

	private UISprite _Background;

	private UILabel _title;

	private UIButton _closeBtn;

	private UISprite _bg;

	public override void initComponent()
	{
		base.initComponent();
		_view = _transform.Find("view").GetComponent<UIScrollView>();
		_grid = _transform.Find("view/grid").GetComponent<UIGrid>();
		_icon = _transform.Find("view/grid/icon").gameObject;
		_inBtn = _transform.Find("view/grid/icon/inBtn").GetComponent<UIButton>();
		_searchBtn = _transform.Find("searchBtn").GetComponent<UIButton>();
		_nInput = _transform.Find("nInput").GetComponent<UIInput>();
		_Background = _transform.Find("nInput/Background").GetComponent<UISprite>();
		_title = _transform.Find("title").GetComponent<UILabel>();
		_closeBtn = _transform.Find("closeBtn").GetComponent<UIButton>();
		_bg = _transform.Find("bg").GetComponent<UISprite>();
		// Reparenting the template out of the grid keeps clear() from destroying it and keeps
		// Reposition from laying it out as a row.
		_icon.transform.parent = _transform;
		_icon.gameObject.SetActive(false);
		EventDelegate.Add(_inBtn.onClick, btnClickHandler);
		EventDelegate.Add(_searchBtn.onClick, btnClickHandler);
		EventDelegate.Add(_closeBtn.onClick, btnClickHandler);
	}

	public override void updateByModle(object initData)
	{
		base.updateByModle(initData);
		clear();
		List<PlayerTeam> teamList = GameData.instance.myPlayer.flagTeamData.teamList;
		for (int i = 0; i < teamList.Count; i++)
		{
			GameObject gameObject = NGUITools.AddChild(_grid.gameObject, _icon);
			gameObject.SetActive(true);
			// Even-indexed rows lose their "tBg" child, so the background alternates: rows 0 and 2
			// have none, while rows 1 and 3 keep it.
			if (i % 2 == 0)
			{
				UnityEngine.Object.Destroy(gameObject.transform.Find("tBg").gameObject);
			}
		}
		// Lay out the new rows first, then scroll the view back to its start.
		_grid.Reposition();
		_view.ResetPosition();
	}

	private void clear()
	{
		TransformUtil.destroyAllChild(_grid.transform);
	}

	public override void close()
	{
		base.close();
		clear();
	}

	private void btnClickHandler()
	{
	}

	/// <summary>
	/// Fills the ID, hName and member-count labels and stores tf on the button's ParamMono so the
	/// click handler can read it back.
	/// </summary>
	private void updateIocn(Transform tf, PlayerTeam pteam)
	{
		UIButton component = _transform.Find("inBtn").GetComponent<UIButton>();
		UILabel component2 = _transform.Find("tID").GetComponent<UILabel>();
		UILabel component3 = _transform.Find("tName").GetComponent<UILabel>();
		UILabel component4 = _transform.Find("tNum").GetComponent<UILabel>();
		component2.text = pteam.teamID + string.Empty;
		component3.text = pteam.hName;
		// NGUI colour markup shows curNum in green over a fixed 3; for example, curNum 2 gives
		// "[00ff00]2[-]/3".
		component4.text = "[00ff00]" + pteam.curNum + "[-]/3";
		ParamMono.getParamMono(component.gameObject).p5 = tf;
		EventDelegate.Add(_inBtn.onClick, inHandler);
	}

	private void inHandler()
	{
		// UIButton.current is the button whose click is being handled, so inHandler reads p5 from
		// that button's ParamMono.
		if ((bool)UIButton.current)
		{
			ParamMono paramMono = ParamMono.getParamMono(UIButton.current.gameObject);
			PlayerTeam playerTeam = paramMono.p5 as PlayerTeam;
		}
	}
}
