/*
 * Hero picker for one of the two timed-PvP slots: updateByModle gets the slot index, lists every
 * hero except the one in the other slot and marks the hero already in this slot. Clicking an
 * icon's up or down button sets or clears that slot's hero ID in pvpTime, dispatches
 * "pvp_time_hero" and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
public class PvPTimeHero : WindowBase
{
    private UIScrollView _view;
    private UIGrid _grid;
    private GameObject _icon;
    private List<HeroIcon> _hIcons;
    private int _idx;
    public override void initComponent()
    {
        base.initComponent();
        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _icon = _transform.Find("view/grid/icon").gameObject;
        // Moved out of the grid and hidden so destroyAllChild in reset keeps the template.
        _icon.transform.parent = _transform;
        _icon.gameObject.SetActive(false);
        _hIcons = new List<HeroIcon>();

        addUpdateEvent("team_player_fresh", playerFresh);
    }
    void playerFresh(EventBase e)
    {
        updateList();
    }
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // initData must be an int; 0 selects the first slot, any other value the second.
        _idx = (int)initData;
        reset();
        List<HeroData> hs = GameData.instance.myPlayer.getAllHeros();
        PlayerPvPTimeData ppt = GameData.instance.myPlayer.pvpTime;
        for (int i = 0; i < hs.Count; i++)
        {
            // Skipping the other slot's hero keeps one hero from filling both slots.
            if (_idx == 0 && ppt.curFightHeroID2 == hs[i].id)
            {
                continue;
            }

            if (_idx == 1 && ppt.curFightHeroID == hs[i].id)
            {
                continue;
            }

            GameObject go = NGUITools.AddChild(_grid.gameObject, _icon);
            go.SetActive(true);
            HeroIcon pt = new HeroIcon(go.transform);
            pt.onClick = iconClick;
            updateIcon(pt, hs[i]);
            _hIcons.Add(pt);
        }
        resetView();
    }
    public override void close()
    {
        base.close();
        reset();
    }
    void reset()
    {
        TransformUtil.destroyAllChild(_grid.transform);
        _hIcons.Clear();
    }
    void resetView()
    {
        _grid.Reposition();
        _view.ResetPosition();
    }
    void updateList()
    {
        for (int i = 0; i < _hIcons.Count; i++)
        {
            // When "team_player_fresh" fires, each icon is redrawn from its stored data without
            // rebuilding the list.
            updateIcon(_hIcons[i], _hIcons[i].data);
        }
    }
    void iconClick(HeroIcon hic)
    {
        if (UIButton.current == hic.upBtn)
        {
            if (_idx == 0)
            {
                GameData.instance.myPlayer.pvpTime.curFightHeroID = hic.data.id;
            }
            else
            {
                GameData.instance.myPlayer.pvpTime.curFightHeroID2 = hic.data.id;
            }
        }
        else if (UIButton.current == hic.downBtn)
        {
            if (_idx == 0)
            {
                // 0 marks the slot empty.
                GameData.instance.myPlayer.pvpTime.curFightHeroID = 0;
            }
            else
            {
                GameData.instance.myPlayer.pvpTime.curFightHeroID2 = 0;
            }
        }
        MvcEventDispatcher.instance.dispatch(new EventBase("pvp_time_hero"));
        closeWin();
    }
    void updateIcon(HeroIcon hic, HeroData hd)
    {
        hic.updateByData(hd);
        bool u = isUpHero(hd.id);
        // The hero in this slot shows the called mark and the down button; any other hero shows
        // only the up button.
        hic.called.SetActive(u);
        hic.downBtn.gameObject.SetActive(u);
        hic.upBtn.gameObject.SetActive(!u);
    }
    bool isUpHero(int id)
    {
        if (_idx == 0)
        {
            return GameData.instance.myPlayer.pvpTime.curFightHeroID == id;
        }
        return GameData.instance.myPlayer.pvpTime.curFightHeroID2 == id;
    }
}
