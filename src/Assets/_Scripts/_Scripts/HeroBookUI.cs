/*
 * Builds the hero collection window: a tabbed, scrollable grid of every hero config of the chosen
 * type, plus a detail panel for the selected hero. setShow rebuilds the grid from config data,
 * sorted so heroes that can be summoned come first, then owned ones, then the rest. The rest sit
 * under a separate "unGot" header placed by hand. Clicking an icon routes through selectHero,
 * which feeds the detail panel and moves the selection highlight. The detail button either sends a
 * summon request or opens the fragment item's detail window. A "hero_data_add" event refreshes the
 * matching icons and, if needed, the detail panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroBookUI : WindowBase
{
    private GameObject _heroGridPre;

    private HeroIcon _mainHeroShow;
    private UIGrid _heroGrid;
    private UIScrollView _heroView;
    private UIButton[] _tabs;
    private UIButton _buyBtn;
    private List<HeroIcon> _icons;

    private int _selectID;
    private Vector3 _gScale = Vector3.zero;
    private GameObject _unGot;
    private float _gY;

    /// <summary>
    /// Maps tab index to the hero type passed to getHeroConfigByType; tab 0 gives -1, which
    /// findFirstActiveHero also uses as the all-heroes query.
    /// </summary>
    public int[] tabToType = new int[] { -1, 1, 2, 3 };

    public HeroBookUI() :base()
    {
    }

    public override void  initComponent()
    {
        base.initComponent();
        // Fields are looked up by child path, so renaming these children in the prefab breaks
        // initialization.
        _buyBtn = _transform.Find("heroMes/buyBtn").GetComponent<UIButton>();
        _tabs = TransformUtil.getChildComponentByPreName<UIButton>(transform, "type");
        _mainHeroShow = new HeroIcon(transform.Find("heroMes"));
        _icons = new List<HeroIcon>();
        _heroGrid = transform.Find("view/grid").GetComponent<UIGrid>();
        _heroView = transform.Find("view").GetComponent<UIScrollView>();
        _heroGridPre = transform.Find("view/grid/iconPre").gameObject;
        _gScale = _heroGridPre.transform.localScale;
        _unGot = transform.Find("view/grid/unGot").gameObject;
        _gY = _unGot.transform.localPosition.y;

        // Moving the icon template out of the grid and hiding it keeps it from being laid out or
        // destroyed by clear, while it is still cloned per icon.
        _heroGridPre.transform.parent = _transform;
        NGUITools.SetActive(_heroGridPre, false);

        foreach (UIButton btn in _tabs)
        {
            EventDelegate.Add(btn.onClick, tabChangeHandler);
        }

        addUpdateEvent("hero_data_add", heroAddHandler);

        EventDelegate.Add(_buyBtn.onClick, activeHeroHandler);
    }

    public override void updateByModle(object initData)
    {
        _selectID = 0;
        _mainHeroShow.resetCamera(true);
        // Shows tab 0 and then selects the first icon in sorted order, so at least one config must
        // exist or _icons[0] throws.
        setShow(0);
        selectHero(_icons[0].config);
    }

    /// <summary>
    /// Summons only when the hero is not owned and the bag holds at least fragmentNum[0] fragments.
    /// In every other case it shows the fragment goods detail, or nothing if that goods config is
    /// missing.
    /// </summary>
    private void activeHeroHandler()
    {
        HeroConfig config = _mainHeroShow.data.config;
        bool got = GameData.instance.myPlayer.getHeroByHeroID(config.heroID) != null;
        bool active = false;
        if (!got)
        {
            active = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(config.fragmentId) >= config.fragmentNum[0];
        }
       
        if (got || !active)
        {
            //战魂不足
            GoodsConfig goodConfig = GameData.instance.configData.getGoodsConfigByID(config.fragmentId);
            if (goodConfig == null)
            {
                return;
            }
            UIManager.instance.loadWindow("pre_ui_bag_item_detail", goodConfig);
        }
        else if(active && !got)
        {
            // _selectID holds the heroID set by selectHero, not the config id.
            NetManager.instance.sendProtoParams(210, _selectID);
        }
    }

    private void selectHero(HeroConfig config)
    {
        // The panel only needs a display object, so a HeroData is built from the config's heroID
        // and id, with the remaining constructor arguments fixed at 1, 1, 0, 0, 0.
        HeroData fake = new HeroData(config.heroID, 1, 1, config.id, 0, 0, 0);
        _mainHeroShow.updateByData(fake);
        _selectID = config.heroID;
        updateSelect();
    }

    private void updateSelect()
    {
        for (int i = 0; i < _icons.Count; i++)
        {
            NGUITools.SetActive(_icons[i].selectIcon.gameObject, _icons[i].config.heroID == _selectID);
        }
    }

    private void heroAddHandler(EventBase e)
    {
        HeroData data = (e as EventSimpleParam).objParams as HeroData;
        foreach (HeroIcon item in _icons)
        {
            if (item.config.heroID == data.config.heroID)
            {
                item.updateByConfig(data.config);
            }
        }
        //召唤的正是详情里的武将：按背包现有的碎片刷新详情
        if (data.config.heroID == _selectID)
        {
            selectHero(data.config);
        }
    }

    /// <summary>
    /// Returns the first type -1 config the player owns, else the first config. An empty config
    /// list throws on configs[0].
    /// </summary>
    private HeroConfig findFirstActiveHero()
    {
        //select hero
        List<HeroConfig> configs = GameData.instance.configData.getHeroConfigByType(-1);

        foreach (HeroConfig item in configs)
        {
            if (GameData.instance.myPlayer.hasHeroByHeroID(item.heroID))
            {
                return item;
            }
        }

        //没有激活的武将 默认选第一个
        return configs[0];
    }

    public void setShow(int tabIdx)
    {
        int type = getTypeByTab(tabIdx);
        List<HeroConfig> configs = GameData.instance.configData.getHeroConfigByType(type);
        configs.Sort(configCampare);
        updateByDatas(configs);
        for (int i = 0; i < _tabs.Length; i++)
        {
            // The current tab's button is disabled so it reads as selected and cannot be clicked
            // again.
            _tabs[i].isEnabled = i == tabIdx ? false : true;
        }
        // Icons were just rebuilt, so the highlight for _selectID must be reapplied.
        updateSelect();
    }

    int configCampare(HeroConfig h1, HeroConfig h2)
    {
        int n1 = calConfig(h1);
        int n2 = calConfig(h2);
        // Descending by score. A summonable hero (10) sorts before an owned one (2), which sorts
        // before an unavailable one (0).
        return n2 - n1;
    }

    int calConfig(HeroConfig h1)
    {
        bool got = GameData.instance.myPlayer.getHeroByHeroID(h1.heroID) != null;
        if (got)
        {
            return 2;
        }
        bool active = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(h1.fragmentId) >= h1.fragmentNum[0];
        if (active)
        {
            return 10;
        }
        return  0;
    }


    private void updateByDatas(IList<HeroConfig> configs)
    {
        clear();
       
        float gridY = 0;
        int count = 0;
        bool hasUnActive = false;
        int gotNum = 0;
        for (int i = 0; i < configs.Count; i++)
        {
            HeroConfig item = configs[i];
            bool got = GameData.instance.myPlayer.getHeroByHeroID(item.heroID) != null;
            bool active = false;
            if (!got)
            {
                active = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(item.fragmentId) >= item.fragmentNum[0];
            }

            GameObject go = NGUITools.AddChild(_heroGrid.gameObject, _heroGridPre);
            NGUITools.SetActive(go, true);
            go.transform.localScale = _gScale;
            HeroIcon icon = new HeroIcon(go.transform);

            if (!hasUnActive && !got && !active)
            {
                hasUnActive = true;
                // Offset is the number of rows already used, rounded up. With maxPerLine 5 and i =
                // 7, (7+4)/5 = 2 rows, so gridY = -2 * cellHeight. The header goes there, and the
                // next section starts 205 units lower.
                gridY = i == 0 ? 0 : -((i + _heroGrid.maxPerLine - 1) / _heroGrid.maxPerLine) * _heroGrid.cellHeight;
                _unGot.transform.localPosition = new Vector3(_unGot.transform.localPosition.x, gridY + _gY);
                gridY -= 205;
                // Resetting the counter makes the unavailable section start at column 0 of its own
                // first row instead of continuing the row above.
                gotNum = 0;

            }

            float x = gotNum % _heroGrid.maxPerLine * _heroGrid.cellWidth;
            // Positions are computed by hand from the grid's cell size. This relies on the sort
            // placing every unavailable hero after the others.
            float y = -(gotNum / _heroGrid.maxPerLine) * _heroGrid.cellHeight + (hasUnActive ? gridY : 0);
            go.transform.localPosition = new Vector3(x, y, 0);

            icon.updateByConfig(item);
            icon.onClick = iconClick;
            // Exactly one of canCall, called and unCall is shown per icon; the fragment bar and
            // text appear only with unCall.
            NGUITools.SetActive(icon.canCall, !got && active);
            NGUITools.SetActive(icon.called, got);
            NGUITools.SetActive(icon.unCall, !got && !active);
            NGUITools.SetActive(icon._heroChipBar.gameObject, !got && !active);
            NGUITools.SetActive(icon._heroChipText.gameObject, !got && !active);
            _icons.Add(icon);
            gotNum++;
        }

        // Disabling the UIGrid stops it from repositioning children and overwriting the
        // hand-computed layout.
        _heroGrid.enabled = false;
        _heroView.ResetPosition();
    }

    private void iconClick(HeroIcon icon)
    {
        selectHero(icon.config);

    }

    private void tabChangeHandler()
    {
        if (UIButton.current)
        {
            // UIButton.current is the button whose click is being handled, so its index in _tabs
            // is the tab number.
            int idx = CollectionUtil.getIndexOfInArray<UIButton>(_tabs, UIButton.current);
            setShow(idx);
        }
    }

    public override void topOrBottomUI(bool isTop)
    {
        base.topOrBottomUI(isTop);
        _mainHeroShow.resetCamera(isTop);
    }

    public int getTypeByTab(int tab)
    {
        return tabToType[tab];
    }

    public override void close()
    {
        base.close();
        clear();
    }

    private void clear()
    {
        // The unGot header lives inside the grid. It is lifted to the window root while the grid's
        // children are destroyed, then put back so later layouts can position it.
        _unGot.transform.parent = _transform;
       
        TransformUtil.destroyAllChild(_heroGrid.transform);

        _icons.Clear();

        _unGot.transform.parent = _heroGrid.transform;

    }
}
