/*
 * Hero roster window for the current team. It clones a hidden icon template once per owned hero
 * into a grid. Each icon shows either an "up" or a "down" button, depending on whether that hero's
 * id appears among the current team's HeroData slots. A "team_player_fresh" event re-applies that
 * state to the existing icons. reset destroys the grid's children and runs on both open and close.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamHero : WindowBase
{
	private UIScrollView _view;

	private UIGrid _grid;

	private GameObject _icon;

	private List<HeroIcon> _hIcons;

	public override void initComponent()
	{
		base.initComponent();
		this._view = this._transform.Find("view").GetComponent<UIScrollView>();
		this._grid = this._transform.Find("view/grid").GetComponent<UIGrid>();
		this._icon = this._transform.Find("view/grid/icon").gameObject;
		// The template is moved out of the grid, so destroying the grid's children in reset does
		// not remove it.
		this._icon.transform.parent = this._transform;
		this._icon.gameObject.SetActive(false);
		this._hIcons = new List<HeroIcon>();

		addUpdateEvent("team_player_fresh", playerFresh);
	}

	private void playerFresh(EventBase e)
	{
		updateList();
	}

	public override void updateByModle(object initData)
	{
		base.updateByModle(initData);
		// Clearing first keeps a reopened window from stacking a second set of icons.
		reset();
        List<HeroData> hds = GameData.instance.myPlayer.getAllHeros();
		for (int i = 0; i < hds.Count; i++)
		{
			GameObject go = NGUITools.AddChild(this._grid.gameObject, this._icon);
			go.SetActive(true);
			HeroIcon hi = new HeroIcon(go.transform);
			hi.onClick = iconClick;
			updateIcon(hi, hds[i]);
			this._hIcons.Add(hi);
		}
		resetView();
		
	}

	public override void close()
	{
		base.close();
		reset();
	}

	private void reset()
	{
		TransformUtil.destroyAllChild(this._grid.transform);
		this._hIcons.Clear();
		
	}

	private void resetView()
	{
		this._grid.Reposition();
		this._view.ResetPosition();
	}

	private void updateList()
	{
		for (int i = 0; i < _hIcons.Count; i++)
		{
			// Re-applies state using each icon's stored hero; heroes gained since the window
			// opened get no new icon until the next updateByModle.
			updateIcon(_hIcons[i], _hIcons[i].data);
		}
	}

    private void iconClick(HeroIcon hic)
    {
        if (UIButton.current == hic.upBtn)
        {
        }
        else if (UIButton.current == hic.downBtn)
        {
        }
    }

	private void updateIcon(HeroIcon hic, HeroData hd)
	{
		hic.updateByData(hd);
		// Heroes already in the team show the "called" marker and the down button; all other
		// heroes show only the up button.
		bool isUp = isUpHero(hd.id);
        hic.called.SetActive(isUp);
		hic.downBtn.gameObject.SetActive(isUp);
		hic.upBtn.gameObject.SetActive(!isUp);
	}

	private bool isUpHero(int id)
	{
        if (GameData.instance.myPlayer.teamData.curTeam != null)
        {
            object[] os = GameData.instance.myPlayer.teamData.curTeam.roleOrHero;
            for (int i = 0; i < os.Length; i++)
            {
                // Matches by hero id; null slots and non-HeroData entries, such as player roles,
                // are skipped.
                if (os[i] != null && os[i] is HeroData && (os[i] as HeroData).id == id)
                {
                    return true;
                }
            }
        }
		return false;
	}



}
