/*
 * Lays out one entrance item for each level or difficulty of a dungeon type in a horizontal paged
 * strip, taking the page count from config and the items from pooled prefabs. updateByType, or
 * updateByTypeAndDifficulty for team battles, rebuilds the items through initPages, which
 * recreates the PageTurner via Start and selects the first page. turnPage clamps the selection and
 * scrolls so the selected item sits one slot from the left of the visible window. It then recolors
 * and rescales every item and dispatches event_page_scrolled for the listening window.
 */
using UnityEngine;
using System.Collections.Generic;
public class ActivityScrollViewContainer : UIScrollPageContainer {
		
	public const string EVNET_ACTIVITY_UI_SCROLL = "EVNET_ACTIVITY_UI_SCROLL";
	public int pageWidth = 225;
	/// <summary>
	/// Number of items visible at once; getPageTurnerRealPage keeps the scroll within this.
	/// </summary>
	public int everyScreenPageNum = 3;
	List<ActivityDugenonEntranceItem> _pageItems = new List<ActivityDugenonEntranceItem>();
	float _startX;
	/// <summary>
	/// Last type built. It guards updateByType against rebuilding, and initPages uses it to pick
	/// the prefab and icons.
	/// </summary>
	DungeonType _lastDunType;
	UIGrid _grid;
	public GameObject itemPrefabShilian;
	public GameObject itemPrefabMoney;
	public GameObject itemPrefabOther;
	int _currentPage = 0;
	public int currentPage
	{
		get{return _currentPage;}
	}

	
	void Start()	
	{
		_startX = transform.localPosition.x;
		// initPages nulls _pageTurner and then calls Start, so a new PageTurner is created over
		// the rebuilt items.
		if (_pageTurner == null) {
			_pageTurner = new PageTurner(this.transform,null,null);	
		}
		_pageTurner.setWidth(pageWidth);
		if (prevButton) {
			EventDelegate.Add(prevButton.onClick,clickHandler);
		}
		if (nextButton) {
			EventDelegate.Add(nextButton.onClick,clickHandler);
		}
		configButton();
	}
	/// <summary>
	/// needpage -1 means the page count comes from getNeedPageNumByType.
	/// </summary>
	void initPages(DungeonType dType,int needpage =-1)
	{
		_currentPage = 0;
		_pageTurner = null;
		foreach (ActivityDugenonEntranceItem item in _pageItems) {
			// Recycled items are renamed so that only live items carry "pageN" names.
			item.transform.name = "recycled";
			PoolObjManager.recycleGameObj(item.transform.gameObject,null);	
		}
		_pageItems.Clear ();
		int pages = needpage;
		if (needpage == -1) {
			pages = getNeedPageNumByType (dType);
		}
		for (int i = 0; i < pages; i++) {
			GameObject entrance = null;
			// Reads _lastDunType, not dType, so callers set it before this runs.
			if(_lastDunType == DungeonType.IronDungeon)
			{
		         entrance = PoolObjManager.getGameObj(itemPrefabShilian,this.gameObject);
			}
			else
			{
				entrance = PoolObjManager.getGameObj(itemPrefabOther,this.gameObject);
			}

			entrance.SetActive(true);
			entrance.name = "page"+i;
			ActivityDugenonEntranceItem item = new ActivityDugenonEntranceItem(entrance.transform);
			string spriteIconName = getSpriteNameByType(_lastDunType,i);
			item.icon.spriteName = spriteIconName;
			_pageItems.Add(item);
		}
		if (_grid == null) {
			_grid = GetComponent<UIGrid>();
		}
		if (_grid != null) {
			// Positions the new items before the PageTurner is rebuilt and the first page is
			// shown.
			_grid.repositionNow=true;
			_grid.Reposition();
		}
		Start();
		// _currentPage is already 0, so this selects the first item with a scroll delta of 0.
		turnPage (0);
	}

	string getSpriteNameByType(DungeonType t,int lv)
	{
		if (t == DungeonType.MoneyDungeon) {
	    return "icon_duojin_ssss";
		}
		if (t == DungeonType.StrikeDungeon) {
			return "icon_tuxi_ssss";
		}
		if (t == DungeonType.DefDungeon) {
			return "icon_shuijin_ssss";
		}
		if (t == DungeonType.IronDungeon)
		{
			// Iron pages cycle through four backgrounds: lv 0 gives ui_bg_nandu1, lv 3 gives
			// ui_bg_nandu4, and lv 4 gives ui_bg_nandu1 again.
			return "ui_bg_nandu"+ (lv%4 +1);
		}
		return string.Empty;
	}

    public int getBattleNeedPageByDiff(int min, int max)
    {
        return GameData.instance.configData.getTeamDungeonsByDiff(min, max).Count;
    }

	int getNeedPageNumByType(DungeonType dtype)
	{
		if (dtype == DungeonType.MoneyDungeon)
			return GameData.instance.configData.getMoneyDungeonLevelNum ();
		if (dtype == DungeonType.StrikeDungeon)
			return GameData.instance.configData.getTempleMaxDifficulty ();
		if (dtype == DungeonType.IronDungeon)
				return GameData.instance.configData.getIronDungeonMaxLv();
		if (dtype == DungeonType.DefDungeon) return DefDungeonController.DEF_LEVELS_NAME.Length;
        if (dtype == DungeonType.TeamBattle) return GameData.instance.configData.getTeamDungeonNum();
		// An unknown type gets no pages.
		return 0;
        
	}
	/// <summary>
	/// Updates the by type.活动名称，进入等级，每个表有什么，用作描述
	/// </summary>
	/// <param name="dtype">Dtype.</param>
	public void updateByType(DungeonType dtype)
	{
		// The same type returns at once, so items are filled only when the type changes.
		if (_lastDunType == dtype)
			return;
		_lastDunType = dtype;
		initPages (dtype,-1);
		
		if (dtype == DungeonType.MoneyDungeon) {
			for(int i=0;i<_pageItems.Count;i++)
			{
				// Config IDs are 1-based, so page i reads ID i+1.
				MoneyDungeonConfig config  = GameData.instance.configData.getMoneyDungeonConfigByID(i+1);
				_pageItems[i].updateByNameAndEnterLevel(config.subName,config.lv);
			}
		} else if (dtype == DungeonType.StrikeDungeon) {
			for(int i=0;i<_pageItems.Count;i++)
			{
				TempleConfig config = GameData.instance.configData.getTempleConfigByDifficultyAndLevel(i+1,1);
				_pageItems[i].updateByNameAndEnterLevel(config.difficultyName,config.enterLevel);
			}
		} else if (dtype == DungeonType.IronDungeon) {
            for (int i = 0; i < _pageItems.Count; i++)
            {
                IronDungeonSettingConfig config = GameData.instance.configData.getIronDungeonSettingByID(i+1);
                _pageItems[i].updateByNameAndEnterLevel(config.difficultyName, config.lv);
            }
		}else if(dtype == DungeonType.DefDungeon)
		{
			// DefDungeon fills exactly the first two items from the fixed name and level arrays.
			_pageItems[0].updateByNameAndEnterLevel(DefDungeonController.DEF_LEVELS_NAME[0],DefDungeonController.DEF_LEVELS[0]);
			_pageItems[1].updateByNameAndEnterLevel(DefDungeonController.DEF_LEVELS_NAME[1],DefDungeonController.DEF_LEVELS[1]);
		}else if(dtype == DungeonType.TeamBattle)
        {
            for(int i = 0; i < _pageItems.Count; i++)
            {
                TeamDungeonConfig confg = GameData.instance.configData.getTeamDungeonConfigByDifficulty(i + 1);
                _pageItems[i].updateByNameAndEnterLevel(confg.difficultyName, confg.lv);
            }
        }
	
	}

    /// <summary>
    /// 是用来更新英雄战斗界面的
    /// </summary>
    /// <param name="dtype"></param>
    /// <param name="minDiff"></param>
    /// <param name="maxDiff"></param>
    public void updateByTypeAndDifficulty(DungeonType dtype,int minDiff,int maxDiff)
    {
        // No same-type guard here: every tab change rebuilds the pages for the new difficulty
        // range, and page i shows the i-th config in it.
        if(dtype == DungeonType.TeamBattle)
        {
            int needpage = getBattleNeedPageByDiff(minDiff,maxDiff);
            initPages(dtype, needpage);
            List < TeamDungeonConfig > list = GameData.instance.configData.getTeamDungeonsByDiff(minDiff,maxDiff);
            for(int i = 0; i < needpage; i++)
            {
                _pageItems[i].updateByNameAndEnterLevel(list[i].difficultyName, list[i].lv);
            }
        }
    }

	public ActivityDugenonEntranceItem getCurrentSelectedEntranceItem()
	{
		// Needs at least one built page; with an empty list the index is out of range.
		return _pageItems [_currentPage];
	}
	public override void turnPage(int pageChanged)
	{
		_currentPage += pageChanged;
		// Clamped to the built pages: with maxPage 5, page 4 plus 1 stays 4.
		_currentPage = Mathf.Clamp (_currentPage, 0, _pageTurner.maxPage - 1);
		// The scroll delta comes from the window positions before and after the move, not from
		// pageChanged directly.
		int turnPage = getPageTurnShouldChangePage (pageChanged);
		base.turnPage (turnPage);
		// Label colors come from the selected item's ActivitySelectItemColorBoard and are applied
		// to every item.
		Color activeColor =_pageItems[ _currentPage].transform.GetComponent<ActivitySelectItemColorBoard>().activeColor;
		Color unactiveColor =_pageItems[ _currentPage].transform.GetComponent<ActivitySelectItemColorBoard>().unactiveColor;
		// Every item is first dimmed to gray at 0.8 scale; the selected one is then restored to
		// white, full scale and the active label color.
		foreach (ActivityDugenonEntranceItem item in _pageItems) {
			item.transform.Find("icon").GetComponent<UISprite>().color = Color.gray;
			item.transform.GetComponentInChildren<UILabel>().color = unactiveColor;
			UISprite[] sprites = item.transform.GetComponentsInChildren<UISprite>();
			for(int i=0;i<sprites.Length;i++)
			{
				sprites[i].color = Color.gray;
			}
			item.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
		}
		_pageItems[_currentPage].transform.Find("icon").GetComponent<UISprite>().color = Color.white;
		UISprite[] selectedSprites = _pageItems[_currentPage].transform.GetComponentsInChildren<UISprite>();
		for(int i =0;i<selectedSprites.Length;i++)
		{
			selectedSprites[i].color = Color.white;
		}
		_pageItems [_currentPage].transform.localScale = Vector3.one;
		_pageItems [_currentPage].transform.GetComponentInChildren<UILabel>().color = activeColor;
		// ActivityPrepareUI listens for this to update the selected level and rewards.
		MvcEventDispatcher.instance.dispatch(new EventBase("event_page_scrolled"));
	}
	int getPageTurnShouldChangePage(int pageChanged)
	{
		// Example with 6 pages: moving from page 2 to page 3 gives real pages 1 and 2, a scroll of
		// 1.
		return getPageTurnerRealPage (_currentPage) - getPageTurnerRealPage (_currentPage-pageChanged);
	}
	/// <summary>
	/// Leftmost visible page for a selected page: one before it, clamped to 0..maxPage-3, and
	/// always 0 with fewer than three pages. With 6 pages, 0 and 1 give 0, 2 gives 1, and 4 and 5
	/// give 3.
	/// </summary>
	int getPageTurnerRealPage(int currentPage)
	{
		int realPage = currentPage-1;
		if (_pageTurner.maxPage < everyScreenPageNum) {
			realPage = 0;			
		} else {
			realPage = Mathf.Clamp (realPage, 0, _pageTurner.maxPage - everyScreenPageNum);		
		}
		return realPage;
	}
	
	/// <summary>
	/// Moves the strip and shifts the panel clip region the opposite way, so the clip stays fixed
	/// on screen while the content slides.
	/// </summary>
	void moveToPosXRelative(float pos)
	{
		
		transform.localPosition = new Vector3(pos, transform.localPosition.y, transform.localPosition.z);
		Vector4 tmp = GetComponent<UIPanel>().baseClipRegion;
		GetComponent<UIPanel>().baseClipRegion = new Vector4(-pos, tmp.y, tmp.z, tmp.w);
	}
}
