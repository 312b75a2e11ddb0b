/*
 * Decides whether the fight map may page forward to the next chapter, and shows a tooltip instead
 * when it may not. Paging back is always passed to the base class. Going forward in Elite mode
 * needs every normal level of the next chapter to have server data. Going forward in Normal mode
 * needs the player level to reach that chapter's highest entry level.
 */
using UnityEngine;

public class FightMapPageTurner : PageTurner
{
    public FightMapPageTurner(Transform pageGroup, UIButton prevButton, UIButton nextButton)
        : base(pageGroup, prevButton, nextButton)
    {

    }

    protected override void turnPageHandler()
    {
        //判断章节是否开放
        if (UIButton.current.Equals (_nextPageBtn)) {
            // The next page's chapter is taken as _currentPageIndex + 2, so on page index 0 the
            // checks apply to chapter 2.
            int  needLv = getFightTeamMinEnterLv( _currentPageIndex+ 2);
            // The Elite check comes first, and the level check below applies only in Normal mode,
            // so an Elite page is never blocked by level.
            if(DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite && !isNormalDungeonAllFinish(_currentPageIndex + 2))
            {
                ToolTipManager.instance.showNormalMes("通关第" + (_currentPageIndex + 2) +"章普通副本后开放");
                return;
            }
            if (needLv > GameData.instance.myPlayer.playerLevel && DungeonSceneMan.instance.currentMode == DramaDungeonMode.Normal) {
                ToolTipManager.instance.showNormalMes("战队等级达到" + needLv + "级开放");
                return;
            }
        }
		base.turnPageHandler();
	}

    /// <summary>
    /// 获取一个地图的战队最低需求
    /// </summary>
    /// <param name="region"></param>
    /// <returns></returns>
    public int  getFightTeamMinEnterLv(int region) {

        // Returns the highest enterLevel among the chapter's levels, not the lowest. For levels
        // needing 10, 12 and 15 it returns 15, and for a chapter with no levels it returns 0.
        int  retLv = 0;

        DungeonLevelConfig[] configs =     GameData.instance.configData.getDungeonLevelConfigsByChapter (region);

        foreach (DungeonLevelConfig config in configs) {

            if(config.enterLevel > retLv){
                retLv = config.enterLevel ;
            }

        }

        return retLv;

    }

    /// <summary>
    /// 一个章节精英副本是否完成100%
    /// </summary>
    /// <param name="chapter"></param>
    /// <returns></returns>
    bool isEliteDungeonAllFinish(int chapter)
    {
        // A chapter counts as complete only if every level has an elite server record. A chapter
        // with no levels returns true.
        DungeonLevelConfig[] configs = GameData.instance.configData.getDungeonLevelConfigsByChapter(chapter);
        foreach (DungeonLevelConfig c in configs)
        {
            EliteDungeonServerInfo info = GameData.instance.myPlayer.getEliteDungeonInfoByID(c.id);
            if (info == null)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 一个章节普通副本是否完成100%
    /// </summary>
    /// <param name="chapter"></param>
    /// <returns></returns>
    bool isNormalDungeonAllFinish(int chapter)
    {
        // The same rule uses normal dungeon server data: one level without data gives false, and
        // an empty chapter gives true.
        DungeonLevelConfig[] configs = GameData.instance.configData.getDungeonLevelConfigsByChapter(chapter);
        foreach (DungeonLevelConfig c in configs)
        {
            DungeonData data = GameData.instance.myPlayer.getDungeonServerDataByID(c.id);
            if (data == null)
            {
                return false;
            }
        }
        return true;
    }
}
