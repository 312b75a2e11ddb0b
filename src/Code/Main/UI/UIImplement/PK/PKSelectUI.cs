/*
 * Lets the player pick arena heroes: every owned hero gets an icon whose up and down buttons move
 * it into or out of the fightHero slots of pkData1 (type 1) or pkData3 (other types). Confirming
 * in mode 1 sends the chosen hero ids; any other mode stores the opponent, sends 724 and waits for
 * pk_challenge_set before starting the PvP dungeon. A pk_fight_hero_change event closes the
 * window.
 */
using System.Collections.Generic;
using UnityEngine;

// pre_ui_pk_select: PKUI's choice of heroes, [0, type, 1] the arena team (729), [0, type, 2, opponent] a challenge (724)
public class PKSelectUI : WindowBase
{
    private UIScrollView _view;
    private UIGrid _grid;
    private GameObject _icon;
    private UILabel _pName;
    private UIButton _okBtn;
    private List<HeroIcon> _hIcons;

    private int _type;
    private int _mode;
    private PlayerPKData _pkData;
    private PlayerPKPlayer _player;

    public override void initComponent()
    {
        base.initComponent();
        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _icon = _transform.Find("view/grid/icon").gameObject;
        // The template is moved out of the grid so clearing the grid keeps it.
        _icon.transform.parent = _transform;
        _icon.SetActive(false);
        _pName = _transform.Find("pName").GetComponent<UILabel>();
        _okBtn = _transform.Find("okBtn").GetComponent<UIButton>();
        _hIcons = new List<HeroIcon>();
        EventDelegate.Add(_okBtn.onClick, okClick);
        addUpdateEvent("pk_fight_hero_change", heroChange);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        object[] objs = initData as object[];
        _type = (int)objs[1];
        _mode = (int)objs[2];
        // The opponent is the optional fourth item; without it the name label is blank.
        _player = objs.Length > 3 ? objs[3] as PlayerPKPlayer : null;
        _pkData = _type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        _pName.text = _player != null ? _player.name : string.Empty;
        TransformUtil.destroyAllChild(_grid.transform);
        _hIcons.Clear();
        List<HeroData> hs = GameData.instance.myPlayer.getAllHeros();
        for (int i = 0; i < hs.Count; i++)
        {
            GameObject go = NGUITools.AddChild(_grid.gameObject, _icon);
            go.SetActive(true);
            HeroIcon hic = new HeroIcon(go.transform);
            hic.onClick = iconClick;
            updateIcon(hic, hs[i]);
            _hIcons.Add(hic);
        }
        _grid.Reposition();
        _view.ResetPosition();
    }

    public override void close()
    {
        base.close();
        // Drops the challenge listener in case the window closes before the reply arrives.
        MvcEventDispatcher.instance.removeEventListener("pk_challenge_set", challengSet);
        TransformUtil.destroyAllChild(_grid.transform);
        _hIcons.Clear();
    }

    private void updateIcon(HeroIcon hic, HeroData hd)
    {
        hic.updateByData(hd);
        // A hero counts as in the team when it sits in any fightHero slot; it then shows the
        // called mark and the down button, and otherwise only up.
        bool u = System.Array.IndexOf(_pkData.fightHero, hd) >= 0;
        hic.called.SetActive(u);
        hic.downBtn.gameObject.SetActive(u);
        hic.upBtn.gameObject.SetActive(!u);
    }

    private void iconClick(HeroIcon hic)
    {
        HeroData[] fh = _pkData.fightHero;
        // Up looks for the first empty slot, and any other button for the hero's own slot. With
        // slots [A, null, null], up on B gives [A, B, null] and down on A gives [null, B, null];
        // with no empty slot nothing changes.
        int i = System.Array.IndexOf(fh, UIButton.current == hic.upBtn ? null : hic.data);
        if (i < 0)
        {
            return;
        }
        fh[i] = UIButton.current == hic.upBtn ? hic.data : null;
        updateIcon(hic, hic.data);
    }

    private void okClick()
    {
        if (_mode == 1)
        {
            List<DynamicObj> ids = new List<DynamicObj>();
            foreach (HeroData hd in _pkData.fightHero)
            {
                // Empty slots are sent as hero id 0, so the list has one entry per slot.
                ids.Add(new DynamicObj("heroid", hd == null ? 0 : hd.id));
            }
            NetManager.instance.sendProtoParams(ProtoSendID.MSG_JJC_CHANGE_DEF_HEROS, _type, ids);
        }
        else
        {
            MvcEventDispatcher.instance.addEventListener("pk_challenge_set", challengSet, false);
            _pkData.challengPlayer = _player;
            NetManager.instance.sendProtoParams(724, _type, _player.id, _player.rank);
        }
    }

    private void heroChange(EventBase e)
    {
        closeWin();
    }

    private void challengSet(EventBase e)
    {
        // Unsubscribes first, then sets the PK type for the dungeon and asks to enter dungeon 1 as
        // PvP.
        MvcEventDispatcher.instance.removeEventListener("pk_challenge_set", challengSet);
        DungeonSceneMan.instance.pkType = _type;
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] { "dungeonID", "type" }, new object[] { 1, DungeonType.PvP }));
    }
}
