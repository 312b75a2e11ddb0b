/*
 * Pre-fight window where the player picks heroes for a drama dungeon and starts it. The window has
 * two slots, a main slot and a second slot, above a scrollable grid of owned heroes. Clicking a
 * grid icon fills the first empty slot, clicking a slot clears it, and hero-change events refresh
 * the icons. The selection is kept in the player's curFightHeroID and curFightHeroID3, and the
 * slots and icons are redrawn from those IDs after each change. The start button either raises a
 * local enter event when offline or sends a request to the server carrying the chosen heroes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightReadyUIT : WindowBase
{
    List<UnityEngine.GameObject> _fightObjs = new List<UnityEngine.GameObject>();

    GameObject _gridPre;
    UIScrollView _heroView;
    UIGrid _grid;
    List<HeroIcon> _heroIcons;
    UIButton _leftBtn;
    UIButton _rightBtn;

    HeroReadyFightObj _readyFight0;
    HeroReadyFightObj _readyFight1;

    UIButton _startBtn;

    DungeonLevelConfig _dungeon;
    DramaDungeonMode _mode;
    float _curScrollValue;

    public override void initComponent()
    {
        base.initComponent();
        _heroIcons = new List<HeroIcon>();

        _leftBtn = _transform.Find("leftBtn").GetComponent<UIButton>();

        _rightBtn = _transform.Find("rightBtn").GetComponent<UIButton>();

        _heroView = _transform.Find("heroView").GetComponent<UIScrollView>();

        _grid = _transform.Find("heroView/grid").GetComponent<UIGrid>();
        // This grid cell is the template that every hero icon is cloned from.
        _gridPre = _grid.transform.Find("pre_ui_hero_ui_grid").gameObject;


        _startBtn = _transform.Find("startBtn").GetComponent<UIButton>();

        _readyFight0 = new HeroReadyFightObj(_transform.Find("heroReadyFight0"), 0);
        _readyFight1 = new HeroReadyFightObj(_transform.Find("heroReadyFight1"), 1);

        EventDelegate.Add(_leftBtn.onClick, leftHandler);
        EventDelegate.Add(_rightBtn.onClick, rightHandler);
        EventDelegate.Add(_startBtn.onClick, startHandle);

        addUpdateEvent("hero_data_change", heroChangeHandler);

        addUpdateEvent("fight_assit_hero_change", assitHeroChnange);

        _readyFight0.transform.Find("click").GetComponent<UIEventListener>().onClick = assitClick;
        _readyFight1.transform.Find("click").GetComponent<UIEventListener>().onClick = assitClick;


        // The template is moved out of the grid and hidden, so clearing the grid never destroys
        // it.
        _gridPre.transform.parent = _transform;
        _gridPre.SetActive(false);
    }

    public override void updateByModle(object initData)
    {
        object[] dataObjs = initData as object[];
        _dungeon = dataObjs[0] as DungeonLevelConfig;
        // initData must be an object array holding the dungeon config and then the mode as a boxed
        // int.
        _mode = (DramaDungeonMode)(int)dataObjs[1];

        if (GameData.instance.myPlayer.curFightHero == null)
        {
            // If no main hero is set, the first hero from getHerosByType(-1) becomes the main
            // hero, provided the player has any.
            List<HeroData> herosBytype = GameData.instance.myPlayer.getHerosByType(-1);
            if (herosBytype.Count > 0)
            {
                GameData.instance.myPlayer.curFightHeroID = herosBytype[0].id;
            }
        }

        _readyFight0.updateUI(GameData.instance.myPlayer.curFightHero);
        _readyFight1.updateUI(GameData.instance.myPlayer.curFightHero3);

        // The grid is rebuilt from scratch each time, so the icon list must be cleared along with
        // the child objects.
        TransformUtil.destroyAllChild(_grid.transform);
        _heroIcons.Clear();


        List<HeroData> herosSortByBasic = GameData.instance.myPlayer.getHerosByType(-1);

        CollectionUtil.PaoSort(herosSortByBasic, heroDataSortCampare);

        for (int i = 0; i < herosSortByBasic.Count; i++)
        {
            addHeroIcon(herosSortByBasic[i]);
            // This relies on addHeroIcon appending, so the last list entry is the icon just made.
            _heroIcons[_heroIcons.Count - 1].transform.gameObject.name = "icon" + i;
        }

        resetView();
    }

    int heroDataSortCampare(HeroData d1, HeroData d2)
    {
        // The current main hero sorts first: -1 when d1 is that hero and 1 when d2 is. Other
        // heroes are compared by star level and then by strengthen level, as d2 minus d1. For d1
        // at 3 stars and d2 at 5 stars it returns 2.
        int curHeroId = GameData.instance.myPlayer.curFightHeroID;
        if (d1.id == curHeroId || d2.id == curHeroId)
        {
            if (d2.id == curHeroId)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (d2.starLevel != d1.starLevel)
            {
                return d2.starLevel - d1.starLevel;
            }
            else
            {
                return d2.strengthenLevel - d1.strengthenLevel;
            }
        }
    }

    void heroChangeHandler(EventBase e)
    {
        // The event must carry a HeroData under newData. Both slots and every grid icon showing
        // that hero ID are redrawn.
        DynamicObj ev = (e as EventSimpleParam).dObjParams;
        HeroData oldData = ev["oldData"] as HeroData;
        HeroData newData = ev["newData"] as HeroData;


        if (_readyFight0.heroIcon.data != null && _readyFight0.heroIcon.data.id == newData.id)
        {
            _readyFight0.heroIcon.updateByData(newData);
        }


        if (_readyFight1.heroIcon.data != null && _readyFight1.heroIcon.data.id == newData.id)
        {
            _readyFight1.heroIcon.updateByData(newData);
        }

        foreach (HeroIcon icon in _heroIcons)
        {
            if (icon.data != null && icon.data.id == newData.id)
            {
                icon.updateByData(newData);
            }
        }

    }

    //好友替补
    void assitHeroChnange(EventBase e)
    {
        // The second slot's icon is hidden when there is no second hero.
        _readyFight1.heroIcon.transform.gameObject.SetActive(GameData.instance.myPlayer.curFightHero3 != null);
        _readyFight1.updateUI(GameData.instance.myPlayer.curFightHero3);
    }

    void assitClick(GameObject go)
    {
        Debug.Log("click");
        // A click lands on a slot's child named click, so its parent identifies the slot. The
        // matching hero ID is set to 0 and the slot is shown empty.
        if (_readyFight0.transform.gameObject == (go.transform.parent.gameObject))
        {
            //主角
            GameData.instance.myPlayer.curFightHeroID = 0;
            _readyFight0.setNull(true);

            Debug.Log("click 0  ");
        }

        if (_readyFight1.transform.gameObject == (go.transform.parent.gameObject))
        {
            //替补
            GameData.instance.myPlayer.curFightHeroID3 = 0;
            _readyFight1.setNull(true);
            Debug.Log("click 1");
        }

        // All icons are redrawn from their own data so that they reflect the new selection.
        foreach (HeroIcon icon in _heroIcons)
        {
            icon.updateByData(icon.data);
        }
    }


    void resetView()
    {
        _grid.repositionNow = true;
        _heroView.ResetPosition();
        // The stored scroll value is reset with the view so that the arrow buttons step from the
        // start again.
        _curScrollValue = 0;
    }

    #region play

    public void updateList()
    {
        _readyFight0.updateUI(GameData.instance.myPlayer.curFightHero);
        _readyFight1.updateUI(GameData.instance.myPlayer.curFightHero3);
        foreach (HeroIcon icon in _heroIcons)
        {
            icon.updateByData(icon.data);
        }
    }

    #endregion

    #region 点击事件

    void leftHandler()
    {
        float num = getScrollAddValue();
        if (num > 0)
        {
            // The scroll value is clamped to 0..1, so extra clicks at either end leave the view
            // where it is.
            _curScrollValue = Mathf.Clamp01(_curScrollValue - num);
            _heroView.SetDragAmount(_curScrollValue, 0, false);
        }
    }

    void rightHandler()
    {
        float num = getScrollAddValue();
        if (num > 0)
        {
            _curScrollValue = Mathf.Clamp01(_curScrollValue + num);
            _heroView.SetDragAmount(_curScrollValue, 0, false);
        }
    }

    //开始准备战斗
    void startHandle()
    {
        // The main hero is required. The second hero is optional.
        if (GameData.instance.myPlayer.curFightHero == null)
        {
            ToolTipManager.instance.showNormalMes("主战英雄不能为空");
            return;
        }
        //准备战斗信息
        List<DynamicObj> heroInfo = new List<DynamicObj>();
        int heroId = GameData.instance.myPlayer.curFightHero.id;
        heroInfo.Add(new DynamicObj(new object[] { "type", 1, "heroID", heroId }));

        if (GameData.instance.myPlayer.curFightHero3 != null)
        {
            // The second entry's type is 3 when curFightHeroID3 is 0 while curFightHero3 still
            // exists, and 2 otherwise.
            heroId = GameData.instance.myPlayer.curFightHeroID3;
            int heroType = GameData.instance.myPlayer.curFightHeroID3;
            heroType = heroType == 0 ? 3 : 2;
            heroInfo.Add(new DynamicObj(new object[] { "type", heroType, "heroID", heroId }));
        }

        if (GameSetting.instance.isOffLine)
        {
            // Offline, the local enter event gets only the dungeon ID and type. The hero list is
            // not sent.
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon",
                new string[] { "dungeonID", "type" },
                _dungeon.id, DungeonType.DramaDungeon));
        }
        else
        {
            // The online request carries the dungeon ID, 1 for Elite or 0 otherwise, and the hero
            // list. The mode is read from DungeonSceneMan rather than _mode.
            int dungeonType = DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite ? 1 : 0;
            NetManager.instance.sendProtoParams(503, _dungeon.id, dungeonType, heroInfo);
        }
    }
    #endregion

    #region private

    float getScrollAddValue()
    {
        // Each click moves the view by 1 / (count - 5). With 9 icons the step is 0.25, so four
        // clicks go from one end to the other. With five or fewer icons the result is not
        // positive, and the arrow handlers do nothing.
        if (_heroIcons.Count == 5)
        {
            return -1;
        }
        else
        {
            return 1.0f / (_heroIcons.Count - 5);
        }
    }

    void addHeroIcon(HeroData data)
    {
        // Each icon is a live clone of the hidden template, and its click is routed to
        // iconClickHandler.
        GameObject go = NGUITools.AddChild(_grid.gameObject, _gridPre);
        NGUITools.SetActive(go, true);

        HeroIcon icon = new HeroIcon(go.transform);
        icon.updateByData(data);
        _heroIcons.Add(icon);
        go.GetComponent<UIEventListener>().onClick = iconClickHandler;
    }
    void iconClickHandler(GameObject obj)
    {
        HeroIcon ih = getIconByObj(obj);

        //判断 ， 如果当前选择的英雄 是 已经 上阵的那么 直接返回
        if (GameData.instance.myPlayer.curFightHero3 != null && ih.data.id == GameData.instance.myPlayer.curFightHeroID3
            || GameData.instance.myPlayer.curFightHero != null && ih.data.id == GameData.instance.myPlayer.curFightHeroID)
        {
            return;
        }

        if (_readyFight0.getIsNull())
        {
            GameData.instance.myPlayer.curFightHeroID = ih.data.id;
            _readyFight0.updateUI(GameData.instance.myPlayer.curFightHero);
        }
        else if (_readyFight1.getIsNull())
        {
            GameData.instance.myPlayer.curFightHeroID3 = ih.data.id;
            _readyFight1.updateUI(GameData.instance.myPlayer.curFightHero3);
        }

        foreach (HeroIcon icon in _heroIcons)
        {
            icon.updateByData(icon.data);
        }
    }

    void changeFriendClick(int result, object info)
    {
        // A result of 0 moves the given ID into the main slot and clears the second slot. Both
        // slots and all icons are then redrawn.
        if (result == 0)
        {
            int id = (int)info;
            GameData.instance.myPlayer.curFightHeroID3 = 0;
            GameData.instance.myPlayer.curFightHeroID = id;
            foreach (HeroIcon icon in _heroIcons)
            {
                icon.updateByData(icon.data);
            }
            _readyFight0.updateUI(GameData.instance.myPlayer.curFightHero);
            _readyFight1.updateUI(GameData.instance.myPlayer.curFightHero3);
        }
    }

    HeroIcon getIconByObj(GameObject obj)
    {
        // This is a linear search over the built icons and gives null when none matches.
        foreach (HeroIcon ih in _heroIcons)
        {
            if (ih.transform.gameObject == obj)
            {
                return ih;
            }
        }
        return null;
    }
    #endregion
    public override void topOrBottomUI(bool isTop)
    {
        _readyFight0.heroIcon.resetCamera(isTop);
        _readyFight1.heroIcon.resetCamera(isTop);
    }

    public override void close()
    {
        base.close();
        // Clearing here means a reopened window starts with no stale icons. The template survives
        // because it is no longer under the grid.
        TransformUtil.destroyAllChild(_grid.transform);
        _heroIcons.Clear();
    }
    #region 准备战斗窗口

    /// <summary>
    /// Wraps one hero slot. The slot shows either the placeholder sprite or the hero info and
    /// records whether it is empty.
    /// </summary>
    class HeroReadyFightObj
    {
        Transform _transform;
        public Transform transform
        {
            get { return _transform; }
        }

        UISprite _noneSp;

        GameObject _heroMes;

        public HeroIcon heroIcon;

        /// <summary>
        /// The flag is false until updateUI or setNull runs, which updateByModle does for both
        /// slots before any click.
        /// </summary>
        bool _isNull;

        public int idx;

        public HeroReadyFightObj(Transform tf, int idx)
        {
            _transform = tf;
            this.idx = idx;
            // noneSp is optional. Every use checks it first, and it starts hidden.
            _noneSp = TransformUtil.tryGetCompoent<UISprite>(tf, "noneSp");
            _heroMes = tf.Find("heroMes").gameObject;
            heroIcon = new HeroIcon(_heroMes.transform);
            if (_noneSp)
            {
                NGUITools.SetActive(_noneSp.gameObject, false);
            }
        }

        public void updateUI(HeroData data)
        {
            // Null data marks the slot empty and still passes null to the icon so that it clears
            // its display.
            if (data == null)
            {
                setNull(true);
                heroIcon.updateByData(null);
            }
            else
            {
                setNull(false);
                heroIcon.updateByData(data);
            }
        }

        public void setNull(bool isNull)
        {
            _isNull = isNull;
            if (_noneSp)
            {
                NGUITools.SetActive(_noneSp.gameObject, isNull);
            }
            // The hero info and the placeholder are always toggled in opposite states.
            NGUITools.SetActive(_heroMes, !isNull);
        }

        public bool getIsNull()
        {
            return _isNull;
        }
    }
    #endregion
}
