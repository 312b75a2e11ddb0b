/*
 * Dungeon map window. It builds one MapBtn for each "m"-prefixed child of every "page" child, and
 * fills them with normal or elite server data according to the mode stored on DungeonSceneMan.
 * updateByModle is the entry point when the window opens. It takes an int[] {dungeonId, eliteFlag}
 * or a DynamicObj with isElite and dunID, and falls back to the last enterable dungeon. It then
 * jumps the page and the pressed highlight to that dungeon and fills the detail panel. The tab
 * buttons switch the mode, broadcast dramaDungeonModeChanged and re-enter updateByModle, and
 * Update ticks the detail panel every 21 frames.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonMapUI : WindowBase
{
    // NOTE: 严格按照设计图显示文字，请勿更改
    public static readonly string[] CHAPTER_NAMES = new string[] { "萤火燎原", "嗜血黄沙", "域外血战",
        "紫雾虫巢", "亚特兰大", "极地疑云", "密林暗谋",
        "绿地阴霾", "重回域外", "失落沙洲" };
    /// <summary>
    /// Both chapter arrays are indexed by the zero-based page index and hold ten entries, covering
    /// pages 0 to 9.
    /// </summary>
    private static readonly string[] CHAPTER_INDEX = new string[] { "一", "二", "三",
        "四", "五", "六", "七",
        "八", "九", "十" };

    private UnityEngine.Transform[] _maps;

    private List<MapBtn> _mapList;
    private UIButton _normalBtn;
    private UIButton _eliteBtn;
    private UIToggle _normalToggle;
    private UIToggle _eliteToggle;
    private UIButton _closeBtn;
    private UILabel _chapterName;
    private UISprite _pressed;
    /// <summary>
    /// True when the selected button is the player's last enterable dungeon. A later open without
    /// init data then jumps to the newest dungeon again.
    /// </summary>
    private bool _selectedIsLastest;
    /// <summary>
    /// Cleared by close() and after an explicit jump from init data. While it is true, an open
    /// without init data always jumps to the newest dungeon.
    /// </summary>
    private bool _firstOpen = true;
    private DungeonMapDetailPanel _detailPanel;
    private UIButton _detailCloseBtn;

    private PageIndicator _pageIndicator;
    private UIScrollPageContainer _scrollPageContainer;
    private DungeonLevelConfig _currentDungeon;
    private DungeonRewardPanel _rewardPanel;

    /// <summary>
    /// The mode is stored on DungeonSceneMan rather than here, so the scroll container, the reward
    /// panel and the sweep panel all read the same value.
    /// </summary>
    public DramaDungeonMode mode
    {
        get { return DungeonSceneMan.instance.currentMode; }
        set { DungeonSceneMan.instance.currentMode = value; }
    }

    public override void initComponent()
    {
        base.initComponent();
        
        // Every initialisation starts in normal mode, whatever mode was stored before.
        mode = DramaDungeonMode.Normal;        
        
        _detailPanel = new DungeonMapDetailPanel(transform.Find("detail"));
        _detailPanel.setShowState(false);
        _closeBtn = transform.Find("closeBtn").GetComponent<UIButton>();
        var pageTf = _transform.Find("pages");
        _pressed = pageTf.Find("pressed").GetComponent<UISprite>();
        _maps = TransformUtil.getChildsByPreName(pageTf, "page", 0);
        var tabsTf = transform.Find("tabs");
        _normalBtn = tabsTf.transform.Find("normalBtn").GetComponent<UIButton>();
        _normalToggle = _normalBtn.transform.GetComponent<UIToggle>();
        _eliteBtn = tabsTf.transform.Find("eliteBtn").GetComponent<UIButton>();
        _eliteToggle = _eliteBtn.transform.GetComponent<UIToggle>();
        _scrollPageContainer = pageTf.GetComponent<UIScrollPageContainer>();
        _pageIndicator = pageTf.Find("PageIndicator").GetComponent<PageIndicator>();
        _chapterName = transform.Find("title").GetComponent<UILabel>();
        _scrollPageContainer.setIndicator(_pageIndicator);
        // Every page change rewrites the title from the new page index.
        _scrollPageContainer.setDelegate(pageTurnerDelegate);
        // The reward panel shares this page turner, so its star totals follow whichever chapter is
        // on screen.
        _rewardPanel = new DungeonRewardPanel(transform.Find("rewardPanel"), _scrollPageContainer.pageTurner);

        EventDelegate.Add(_normalBtn.onClick, mainBtnHandler);
        EventDelegate.Add(_eliteBtn.onClick, mainBtnHandler);
        EventDelegate.Add(_closeBtn.onClick, mainBtnHandler);

        // 关于副本详细侧面板的刷新将会继续在 DungeonMapUI 里进行。因为需要用到地图中通关情况返回的数据。
        addUpdateEvent("new_dungeon_finish", _detailPanel.newDungeonFinishHandler);
        addUpdateEvent("reset_elite_times_ok", _detailPanel.refreshEliteDungeonInfo);

        // _mapList must be built here, before any updateByModle or UpdateData call walks it.
        initialMap();

        // Dungeon 1001 is the selection until jumpToLevel or a button click replaces it.
        _currentDungeon = GameData.instance.configData.getDungeonsByID(1001);
        _selectedIsLastest = true;
    }

    private void pageTurnerDelegate(Transform pageTf, int page)
    {
        // Page index 2, for example, gives "第三章 域外血战".
        _chapterName.text = "第" + CHAPTER_INDEX[_scrollPageContainer.pageTurner.currentPageIndex] + "章 " + CHAPTER_NAMES[_scrollPageContainer.pageTurner.currentPageIndex];
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        UpdateData();

        _rewardPanel.onOpen();

        bool isElite = DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite;
        // Without init data, the target is the last enterable dungeon for the current mode.
        int dunId = GameData.instance.myPlayer.getLastCanEnterDungeonID(isElite);

        UpdateData();
        if (initData != null)
        {
            if (initData is int[])
            {
                int[] arr = initData as int[];
                // A flag above 0 means elite. A dungeon id of 0 or less means the last enterable
                // dungeon in that mode, so {0, 1} opens the newest elite dungeon.
                isElite = arr[1] > 0 ? true : false;
                if (arr[0] > 0)
                {
                    dunId = arr[0];
                }
                else
                {
                    dunId = GameData.instance.myPlayer.getLastCanEnterDungeonID(isElite);
                }
            }
            else if (initData is DynamicObj)
            {
                DynamicObj obj = initData as DynamicObj;
                isElite = (bool)obj["isElite"];
                dunId = (int)obj["dunID"];
                // A dunID of 0 in the DynamicObj also falls back to the last enterable dungeon.
                if (dunId == 0)
                {
                    dunId = GameData.instance.myPlayer.getLastCanEnterDungeonID(isElite);
                }
            }

            // The mode is written before UpdateData, so the buttons are filled with server data
            // from the matching mode.
            DungeonSceneMan.instance.currentMode = isElite ? DramaDungeonMode.Elite : DramaDungeonMode.Normal;
            if (dunId == 0)
            {
                dunId = GameData.instance.myPlayer.getLastCanEnterDungeonID(isElite);
            }
            UpdateData();
            jumpToLevel(dunId, isElite);
            _firstOpen = false;
        }
        else if (_firstOpen || _selectedIsLastest)
        {
            // Without init data, only a first open or a selection still on the newest dungeon
            // moves the view. Otherwise the previous page and selection stay as they were.
            dunId = GameData.instance.myPlayer.getLastCanEnterDungeonID(isElite);
            jumpToLevel(dunId, isElite);
        }

        // The detail panel is refreshed with whatever _currentDungeon ended up as, whether jumped
        // to or kept.
        _detailPanel.showDungeonDetail(_currentDungeon);
        _detailPanel.refreshEliteDungeonInfo(null);
    }

    protected override void closeWin()
    {
        _rewardPanel.onClose();
        base.closeWin();
    }

    private void jumpToLevel(int dunID, bool isElite)
    {
        // Jumps to a dungeon: it marks its button as the only current one, turns to its chapter's
        // page, and moves the pressed highlight onto it.
        MapBtn btn = getMapBtnByID(dunID);
        if (btn != null)
        {
            foreach (var item in _mapList)
            {
                item.isCurrent = false;
            }
            btn.isCurrent = true;
            int page = btn.config.chapter;
            // Chapters start at 1 and pages at 0, so chapter 3 is page 2.
            _scrollPageContainer.pageTurner.setPage(page - 1);
        }
        _scrollPageContainer.configButton();

        updateToggles();

        // The highlight is reparented under the button, so its local offset is measured from that
        // button and it scrolls with the page.
        _pressed.transform.parent = btn.transform;
        _pressed.transform.localPosition = new Vector3(2, 111, 0);

        // The selection is reloaded from config by id rather than taken from the button.
        _currentDungeon = GameData.instance.configData.getDungeonsByID(dunID);
    }

    private void updateToggles()
    {
        // Only the toggle for the active mode is switched on.
        if (mode == DramaDungeonMode.Normal)
        {
            _normalToggle.value = true;
        }
        else
        {
            _eliteToggle.value = true;
        }
    }

    /// <summary>
    /// Linear search over every map button. Returns null when no button carries that dungeon id.
    /// </summary>
    private MapBtn getMapBtnByID(int dunID)
    {
        foreach (var item in _mapList)
        {
            if (item.config.id == dunID) return item;
        }
        return null;
    }

    public override void close()
    {
        base.close();
        // Clearing _firstOpen here means later opens without init data keep the previous selection
        // unless it was the newest dungeon.
        _firstOpen = false;
        _rewardPanel.setShowState(false);
        _detailPanel.setShowState(false);
    }

    private void UpdateData()
    {
        // Both mode tabs stay hidden until every normal level in chapter 1 has been won.
        NGUITools.SetActive(_normalBtn.gameObject, isNormalFirstChapterFinished());
        NGUITools.SetActive(_eliteBtn.gameObject, isNormalFirstChapterFinished());
        if (mode == DramaDungeonMode.Normal)
        {
            updateNormalDungeon();
        }
        else if (mode == DramaDungeonMode.Elite)
        {
            updateEliteDungeon();
        }
    }

    private void updateNormalDungeon()
    {
        for (int i = 0; i < _mapList.Count; i++)
        {
            // The dungeon id is the button's name without its first character, so "m1003" gives
            // 1003. Buttons with no matching config are skipped.
            int id = ConvertTry.toInt32(_mapList[i].transform.name.Substring(1));
            DungeonLevelConfig config = GameData.instance.configData.getDungeonsByID(id);
            if (config == null) continue;
            _mapList[i].updateByData(config, GameData.instance.myPlayer.getDungeonServerDataByID(config.id));
        }
    }

    /// <summary>
    /// Picks the lower of the furthest chapter reached and the furthest chapter the player's level
    /// allows. If chapter 5 is reached but the level only meets chapter 4's requirement, it selects
    /// page 3.
    /// </summary>
    private void turnToCanEnterMaxPage()
    {
        int page = Mathf.Min(getMaxCanEnterChapter() - 1, getCurrentPlayerLevelCanEnterMaxChapter(getMaxCanEnterChapter()) - 1);
        _scrollPageContainer.pageTurner.setPage(page);
    }

    /// <summary>
    /// Returns the chapter of the last enterable dungeon in the current mode. A missing config or
    /// an id of 1 or less gives chapter 1.
    /// </summary>
    private int getMaxCanEnterChapter()
    {
        int chapter = 0;
        int id = GameData.instance.myPlayer.getLastCanEnterDungeonID(DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite);
        DungeonLevelConfig config = GameData.instance.configData.getDungeonsByID(id);
        if (config != null)
        {
            if (config.id > 1)
            {
                chapter = config.chapter;
                return chapter;
            }
        }
        return 1;
    }

    /// <summary>
    /// Same as getMaxCanEnterChapter, but always reads elite progress whatever the current mode.
    /// </summary>
    private int getEliteMaxCanEnterChapter()
    {
        int chapter = 0;
        int id = GameData.instance.myPlayer.getLastCanEnterDungeonID(true);
        DungeonLevelConfig config = GameData.instance.configData.getDungeonsByID(id);
        if (config != null)
        {
            if (config.id > 1)
            {
                chapter = config.chapter;
                return chapter;
            }
        }
        return 1;
    }

    /// <summary>
    /// Steps down one chapter at a time until it finds one whose highest entry level is at or below
    /// the player's level, stopping at chapter 1. With requirements of 40 for chapter 5 and 30 for
    /// chapter 4, a level-35 player gets 4.
    /// </summary>
    private int getCurrentPlayerLevelCanEnterMaxChapter(int maxChapter)
    {
        if (maxChapter == 1)
        {
            return maxChapter;
        }
        else
        {
            if (getFightTeamMinEnterLv(maxChapter) <= GameData.instance.myPlayer.playerLevel)
            {
                return maxChapter;
            }
            else
            {
                return getCurrentPlayerLevelCanEnterMaxChapter(maxChapter - 1);
            }
        }
    }

    private void updateEliteDungeon()
    {
        for (int i = 0; i < _mapList.Count; i++)
        {
            int id = ConvertTry.toInt32(_mapList[i].transform.name.Substring(1));
            DungeonLevelConfig config = GameData.instance.configData.getDungeonsByID(id);
            if (config == null) continue;
            _mapList[i].updateByData(config, GameData.instance.myPlayer.getEliteDungeonInfoByID(config.id));
        }
    }

    /// <summary>
    /// All three buttons share this handler, and UIButton.current tells which one was clicked.
    /// </summary>
    private void mainBtnHandler()
    {
        if (UIButton.current == _normalBtn)
        {
            mode = DramaDungeonMode.Normal;
            changeTopBtnState(true);
        }
        else if (UIButton.current == _eliteBtn)
        {
            mode = DramaDungeonMode.Elite;
            changeTopBtnState(false);
        }
        else if (UIButton.current == _closeBtn)
        {
            closeWin();
        }
    }

    /// <summary>
    /// true means normal mode. The mode is set first so that listeners of dramaDungeonModeChanged,
    /// such as the reward panel, read the new mode. The window then reopens on the newest dungeon
    /// of that mode.
    /// </summary>
    private void changeTopBtnState(bool state)
    {
        changeMapState(state);
        MvcEventDispatcher.instance.dispatch(new EventBase("dramaDungeonModeChanged"));
        bool isElite = DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite;
        int dunId = GameData.instance.myPlayer.getLastCanEnterDungeonID(isElite);
        updateByModle(new int[] { dunId, isElite ? 1 : 0 });
        _detailPanel.setShowState(false);
    }

    private void changeMapState(bool state)
    {
        DungeonSceneMan.instance.currentMode = state ? DramaDungeonMode.Normal : DramaDungeonMode.Elite;
    }

    private void initialMap()
    {
        _mapList = new List<MapBtn>();
        Transform[] bossTfs = null;
        MapBtn one = null;
        for (int i = 0; i < _maps.Length; i++)
        {
            // Each page's "m"-prefixed children become buttons, added page by page, so _mapList is
            // ordered by page.
            bossTfs = TransformUtil.getChildsByPreName(_maps[i], "m", -1);
            for (int j = 0; j < bossTfs.Length; j++)
            {
                one = new MapBtn(bossTfs[j]);
                one.onClick = btnHandler;
                _mapList.Add(one);
            }
        }
    }

    /// <summary>
    /// 通用按钮点击方法
    /// </summary>
    /// <param name="btn"></param>
    private void btnHandler(MapBtn btn)
    {
        // The highlight takes the clicked button's world position and the size of its "selected"
        // sprite.
        _pressed.transform.position = btn.transform.position;
        _pressed.width = btn.transform.Find("selected").GetComponent<UISprite>().width;
        _pressed.height = btn.transform.Find("selected").GetComponent<UISprite>().height;
        _currentDungeon = btn.config;
        _detailPanel.showDungeonDetail(btn.config);
        _detailPanel.setShowState(true);
        bool isElite = DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite;
        // Records whether the player picked the newest enterable dungeon, which decides whether a
        // later open jumps back to the newest dungeon.
        _selectedIsLastest = _currentDungeon.id == GameData.instance.myPlayer.getLastCanEnterDungeonID(isElite);
    }

    /// <summary>
    /// 第一章正式的都没通关，不显示精英关卡
    /// </summary>
    /// <returns></returns>
    private bool isNormalFirstChapterFinished()
    {
        // True only when every chapter-1 level has been won at least once. A chapter with no
        // levels counts as finished.
        DungeonLevelConfig[] configsInChapter = GameData.instance.configData.getDungeonLevelConfigsByChapter(1);
        foreach (DungeonLevelConfig config in configsInChapter)
        {
            if (GameData.instance.myPlayer.neverWinDungeonBefore(config.id)) return false;
        }
        return true;
    }

    /// <summary>
    /// Unlike the container's method of the same name, this returns the highest enterLevel in the
    /// chapter, or 0 when the chapter has no levels.
    /// </summary>
    public int getFightTeamMinEnterLv(int region)
    {
        int result = 0;
        DungeonLevelConfig[] configsInChapter = GameData.instance.configData.getDungeonLevelConfigsByChapter(region);
        foreach (DungeonLevelConfig config in configsInChapter)
        {
            if (config.enterLevel > result)
            {
                result = config.enterLevel;
            }
        }

        return result;
    }

    private int _frame = 0;
    private void Update()
    {
        // The counter resets after passing 20, so the detail panel updates on every 21st frame.
        _frame++;
        if (_frame > 20)
        {
            _frame = 0;
            _detailPanel.update();
        }
    }
}
