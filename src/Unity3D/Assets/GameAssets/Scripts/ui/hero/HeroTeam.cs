/*
 * Builds a team screen with a scrollable grid of the heroes returned by getHerosByType(-1) and
 * three fight slots, which the player fills or rearranges by drag and drop. updateByModle rebuilds
 * the grid, and updateList redraws the icons and slots from the player's curFightHero fields.
 * Drops arrive through HeroTeamGrid.onDropRelease at readyFightRelease or iconRelease. These write
 * the new slot assignment into the player data, redraw, and dispatch hero_fight_idx_change, which
 * fightIdxChangeHandler turns into protocol 137. Both drop paths refuse any move that would leave
 * the first slot empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroTeam : WindowBase
{
    public GameObject gridPre;
private float _viewBtnOffset = 0.085f;
    private UIScrollView _heroView;
    private UIGrid _grid;
    private List<HeroIcon> _heroIcons;

    private UIButton _leftBtn;
    private UIButton _rightBtn;
    private HeroReadyFightObj _readyFight0;
    private HeroReadyFightObj _readyFight1;
    private HeroReadyFightObj _readyFight2;
    /// <summary>
    /// Normalized horizontal scroll position in 0..1, moved only by the arrow buttons and reset to
    /// 0 by resetView.
    /// </summary>
    private float _curScrollValue;
    /// <summary>
    /// Cached on the first topOrBottomUI call; it includes inactive cameras so they can be switched
    /// back on later.
    /// </summary>
    private Camera[] _cam3d;
    private List<GameObject> _fightObjs = new List<GameObject>();

    public override void initComponent()
    {
        base.initComponent();
        _heroIcons = new List<HeroIcon>();
        _leftBtn = _transform.Find("leftBtn").GetComponent<UIButton>();
        _rightBtn = _transform.Find("rightBtn").GetComponent<UIButton>();
        _heroView = _transform.Find("heroView").GetComponent<UIScrollView>();
        _grid = _transform.Find("heroView/Grid").GetComponent<UIGrid>();
        _readyFight0 = new HeroReadyFightObj(_transform.Find("heroReadyFight0"), 0);
        _readyFight1 = new HeroReadyFightObj(_transform.Find("heroReadyFight1"), 1);
        _readyFight2 = new HeroReadyFightObj(_transform.Find("heroReadyFight2"), 2);

        // All three slots share one click handler and one drop handler, and getFightObjByObj later
        // works out which slot fired.
        _readyFight0.transform.GetComponent<UIEventListener>().onClick = readyFightClick;
        _readyFight1.transform.GetComponent<UIEventListener>().onClick = readyFightClick;
        _readyFight2.transform.GetComponent<UIEventListener>().onClick = readyFightClick;

        _readyFight0.dropItem.onDropRelease = readyFightRelease;
        _readyFight1.dropItem.onDropRelease = readyFightRelease;
        _readyFight2.dropItem.onDropRelease = readyFightRelease;

        EventDelegate.Add(_leftBtn.onClick, leftHandler);
        EventDelegate.Add(_rightBtn.onClick, rightHandler);
        addUpdateEvent("hero_data_change", heroChangeHandler);
        addUpdateEvent("hero_fight_idx_change", fightIdxChangeHandler);
    }

    public override void updateByModle(object initData)
    {
        // Rebuilds from scratch, so icons from an earlier call are destroyed and dropped from the
        // list before new ones are added.
        TransformUtil.destroyAllChild(_grid.transform);
        _heroIcons.Clear();
        List<HeroData> datas = GameData.instance.myPlayer.getHerosByType(-1);
        CollectionUtil.PaoSort(datas, heroDataSortCampare);
        foreach (HeroData data in datas)
        {
            addHeroIcon(data);
        }
        updateList();
        resetView();
    }

    /// <summary>
    /// A negative result puts d1 first. Heroes in a slot (fightIdx &gt;= 0) come before heroes
    /// without one and are ordered by fightIdx ascending. The others go by starLevel, then
    /// strengthenLevel, both descending. Example: fightIdx 2 against -1 returns -1, so the slotted
    /// hero leads. Two unslotted heroes with stars 5 and 3 return 3 - 5 = -2, so the 5-star hero
    /// comes first.
    /// </summary>
    private int heroDataSortCampare(HeroData d1, HeroData d2)
    {
        if (d1.fightIdx >= 0 || d2.fightIdx >= 0)
        {
            if (d1.fightIdx < 0 && d2.fightIdx >= 0)
                return 1;
            if (d1.fightIdx >= 0 && d2.fightIdx < 0)
                return -1;
            return d1.fightIdx - d2.fightIdx;
        }
        if (d2.starLevel != d1.starLevel)
        {
            return d2.starLevel - d1.starLevel;
        }
        return d2.strengthenLevel - d1.strengthenLevel;
    }

    /// <summary>
    /// Redraws every slot and grid icon whose hero id matches newData.id, passing in newData. The
    /// same hero can appear both in a slot and in the grid, so both are checked.
    /// </summary>
    private void heroChangeHandler(EventBase e)
    {
        DynamicObj obj = (e as EventSimpleParam).dObjParams;
        HeroData oldData = obj["oldData"] as HeroData;
        HeroData newData = obj["newData"] as HeroData;
        if (_readyFight0.heroIcon.data != null && _readyFight0.heroIcon.data.id == newData.id)
        {
            _readyFight0.heroIcon.updateByData(newData);
        }
        if (_readyFight1.heroIcon.data != null && _readyFight1.heroIcon.data.id == newData.id)
        {
            _readyFight1.heroIcon.updateByData(newData);
        }
        if (_readyFight2.heroIcon.data != null && _readyFight2.heroIcon.data.id == newData.id)
        {
            _readyFight2.heroIcon.updateByData(newData);
        }
        foreach (HeroIcon icon in _heroIcons)
        {
            if (icon.data != null && icon.data.id == newData.id)
            {
                icon.updateByData(newData);
            }
        }
    }

    private void resetView()
    {
        // Asks the grid to lay out its new children, scrolls back to the start, and keeps
        // _curScrollValue in step at 0.
        _grid.repositionNow = true;
        _heroView.ResetPosition();
        _curScrollValue = 0;
    }

    /// <summary>
    /// Redraws each grid icon with its own data and fills the three slots from curFightHero,
    /// curFightHero2 and curFightHero3. A null hero shows that slot's empty placeholder.
    /// </summary>
    public void updateList()
    {
        foreach (HeroIcon icon in _heroIcons)
        {
            icon.updateByData(icon.data);
        }
        _readyFight0.updateUI(GameData.instance.myPlayer.curFightHero);
        _readyFight1.updateUI(GameData.instance.myPlayer.curFightHero2);
        _readyFight2.updateUI(GameData.instance.myPlayer.curFightHero3);
    }

    private void readyFightClick(GameObject obj)
    {
        HeroReadyFightObj fightObj = getFightObjByObj(obj);
        if (fightObj != null && fightObj.heroIcon.data != null)
        {
            UIManager.instance.loadWindow("pre_ui_hero_detail", fightObj.heroIcon.data);
        }
    }

    //出战位变化：发给服务器(137)
    private void fightIdxChangeHandler(EventBase e)
    {
        PlayerData player = GameData.instance.myPlayer;
        // Sends the four stored slot IDs, even though this screen edits only three slots.
        NetManager.instance.sendProtoParams(137u, player.curFightHeroID, player.curFightHeroID2, player.curFightHeroID3, player.curFightHeroID4);
    }

    /// <summary>
    /// Returns null for anything that is not one of the three slot roots, such as a grid icon or a
    /// drop on empty space.
    /// </summary>
    private HeroReadyFightObj getFightObjByObj(GameObject obj)
    {
        HeroReadyFightObj objui = null;
        if (_readyFight0.transform.gameObject == obj)
        {
            objui = _readyFight0;
        }
        if (_readyFight1.transform.gameObject == obj)
        {
            objui = _readyFight1;
        }
        if (_readyFight2.transform.gameObject == obj)
        {
            objui = _readyFight2;
        }
        return objui;
    }

    private void leftHandler()
    {
        // A non-positive step means the list does not overflow, so the arrows do nothing.
        float addValue = getScrollAddValue();
        if (addValue > 0)
        {
            _curScrollValue = Mathf.Clamp01(_curScrollValue - addValue);
            _heroView.SetDragAmount(_curScrollValue, 0, false);
        }
    }

    private void rightHandler()
    {
        float addValue = getScrollAddValue();
        if (addValue > 0)
        {
            _curScrollValue = Mathf.Clamp01(_curScrollValue + addValue);
            _heroView.SetDragAmount(_curScrollValue, 0, false);
        }
    }

    /// <summary>
    /// The step assumes five icons fit in view. With 9 icons the step is 1 / (9 - 5) = 0.25, so
    /// four clicks go from 0 to 1. With five icons or fewer the result is -1 or another negative
    /// value, for example 3 icons give 1 / -2 = -0.5.
    /// </summary>
    private float getScrollAddValue()
    {
        if (_heroIcons.Count == 5)
        {
            return -1;
        }
        return 1.0f / (_heroIcons.Count - 5);
    }

    /// <summary>
    /// Setting HeroTeamGrid.data here is what lets the new icon start a drag, because OnDragStart
    /// ignores items without data.
    /// </summary>
    private void addHeroIcon(HeroData data)
    {
        GameObject heroIconObj = NGUITools.AddChild(_grid.gameObject, gridPre);
        HeroIcon icon = new HeroIcon(heroIconObj.transform);
        icon.updateByData(data);
        _heroIcons.Add(icon);
        heroIconObj.GetComponent<UIEventListener>().onClick = iconClickHandler;
        heroIconObj.GetComponent<HeroTeamGrid>().onDropRelease = iconRelease;
        heroIconObj.GetComponent<HeroTeamGrid>().data = data;
    }

    private void readyFightRelease(GameObject[] objs)
    {
        // objs[0] is the drop surface and objs[1] is the slot the drag started from, following the
        // array order built in HeroTeamGrid.OnDragDropRelease.
        HeroReadyFightObj repFightObj = getFightObjByObj(objs[0]);
        HeroReadyFightObj fightObj = getFightObjByObj(objs[1]);
        if (repFightObj == fightObj)
        {
            return;
        }

        if (repFightObj != null)
        {
            HeroData draggerData = HeroTeamGrid.current.data;
            HeroData repdata = repFightObj.heroIcon.data;
            // Dropping onto another slot swaps the two heroes. The swap is refused if it would
            // leave slot 0 empty: either slot 0 is the source and the target is empty, or slot 0
            // is the target and no hero is being dragged.
            if ((fightObj.idx == 0 && repdata == null) || (repFightObj.idx == 0 && draggerData == null))
            {
                showError();
                return;
            }
        }
        else 
        {
            // Dropped outside any slot, so the source slot is simply cleared, which is refused
            // when the source is slot 0.
            if (fightObj.idx == 0)
            {
                showError();
                return;
            }
        }
        //拖出的位置换上放下处的英雄(或空)，放下处换上拖出的英雄
        HeroData repHero = repFightObj == null ? null : repFightObj.heroIcon.data;
        // setCurFightHero takes the slot number idx + 1 and uses id 0 for empty. Example: dragging
        // hero A from slot index 1 onto slot index 2 that holds hero B sets position 2 to B's id
        // and position 3 to A's id.
        GameData.instance.myPlayer.setCurFightHero(fightObj.idx + 1, repHero == null ? 0 : repHero.id);
        if (repFightObj != null)
        {
            GameData.instance.myPlayer.setCurFightHero(repFightObj.idx + 1, HeroTeamGrid.current.data.id);
        }
        updateList();
        MvcEventDispatcher.instance.dispatch(new EventBase("hero_fight_idx_change"));
    }

    private void showError()
    {
        MessageBoxManager.instance.addMes("首位英雄不能为空", null);
    }

    private void iconRelease(GameObject[] objs)
    {
        HeroReadyFightObj fightObj = getFightObjByObj(objs[0]);
        if (fightObj != null)
        {
            HeroData draggerData = HeroTeamGrid.current.data;
            // Putting the current first-slot hero into another slot would take it out of slot 0,
            // so that move is refused. Dropping a hero onto slot 0 itself is allowed.
            if(fightObj.idx != 0 && draggerData != null && draggerData.id == GameData.instance.myPlayer.curFightHeroID)
            {
                showError();
                return;
            }
            GameData.instance.myPlayer.setCurFightHero(fightObj.idx + 1, draggerData.id);
        }
        // Redraws and notifies even when the icon was dropped outside every slot and nothing
        // changed.
        updateList();
        MvcEventDispatcher.instance.dispatch(new EventBase("hero_fight_idx_change"));
    }

    private void iconClickHandler(GameObject obj)
    {
        HeroIcon icon = getIconByObj(obj);
        UIManager.instance.loadWindow("pre_ui_hero_detail", icon.data);
    }

    private HeroIcon getIconByObj(GameObject obj)
    {
        foreach (HeroIcon icon in _heroIcons)
        {
            if (icon.transform.gameObject == obj)
            {
                return icon;
            }
        }
        return null;
    }

    public override void topOrBottomUI(bool isTop)
    {
        if (_cam3d == null)
        {
            // The cameras and each slot icon's camera follow isTop, so 3D hero views run only
            // while this window is on top.
            _cam3d = _transform.GetComponentsInChildren<Camera>(true);
        }
        foreach (Camera cam in _cam3d)
        {
            cam.gameObject.SetActive(isTop);
        }
        _readyFight0.heroIcon.resetCamera(isTop);
        _readyFight1.heroIcon.resetCamera(isTop);
        _readyFight2.heroIcon.resetCamera(isTop);
    }

    public override void close()
    {
        base.close();
        TransformUtil.destroyAllChild(_grid.transform);
        _heroIcons.Clear();
    }

    /// <summary>
    /// Wraps one fight slot: the placeholder noneSp shows when the slot is empty and heroMes shows
    /// the hero otherwise. dropItem lets the slot itself be dragged.
    /// </summary>
    private class HeroReadyFightObj
    {
        private Transform _transform;
        private UISprite _noneSp;
        private GameObject _heroMes;
        public HeroIcon heroIcon;
        private bool _isNull;
        public int idx;
        public HeroTeamGrid dropItem;

        public HeroReadyFightObj(Transform tf, int idx)
        {
            _transform = tf;
            this.idx = idx;
            _noneSp = tf.Find("noneSp").GetComponent<UISprite>();
            _heroMes = tf.Find("heroMes").gameObject;
            heroIcon = new HeroIcon(_heroMes.transform);
            dropItem = tf.GetComponent<HeroTeamGrid>();
            // The placeholder starts hidden until the first updateUI call decides the slot's
            // state.
            NGUITools.SetActive(_noneSp.gameObject, false);
        }

        public void updateUI(HeroData data)
        {
            if (data == null)
            {
                // Clearing dropItem.data also makes HeroTeamGrid.OnDragStart refuse to drag an
                // empty slot.
                dropItem.data = null;
                setNull(true);
                heroIcon.updateByData(null);
            }
            else
            {
                dropItem.data = data;
                setNull(false);
                heroIcon.updateByData(data);
            }
        }

        public void setNull(bool isNull)
        {
            _isNull = isNull;
            NGUITools.SetActive(_noneSp.gameObject, isNull);
            NGUITools.SetActive(_heroMes, !isNull);
        }

        public bool getIsNull()
        {
            return _isNull;
        }

        public Transform transform
        {
            get
            {
                return _transform;
            }
        }
    }
}
