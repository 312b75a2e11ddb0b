/*
 * Page container that only lets the map scroll forward once the player has earned the next
 * chapter; backward turns go straight to the base class. A forward turn needs the chapters before
 * it cleared in the current normal or elite mode, and a player level at least equal to the next
 * chapter's lowest entry level. When a check fails, a tip is shown and the page stays put. Page
 * indexes start at 0 and chapters at 1, so currentPageIndex + 1 is the shown chapter and + 2 is
 * the one being turned to.
 */
using UnityEngine;

public class DungeonMapScrollPageContainer : UIScrollPageContainer
{
    public DungeonMapScrollPageContainer() : base() { }

    public override void turnPage(int pageChanged)
    {
        // 获取所有战斗关卡入场限制等级的最小值
        int isOneChapterEnterMinLv = getFightTeamMinEnterLv(_pageTurner.currentPageIndex + 2);
        // A positive pageChanged is a forward turn. The entry level worked out above is only
        // checked on forward turns.
        if (pageChanged > 0)
        {
            if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite)
            {
                // In elite mode, moving to elite chapter N+1 needs every normal level of chapter
                // N+1 recorded and every elite level of chapter N recorded. From page 0, for
                // example, that means normal chapter 2 and elite chapter 1.
                if (!isNormalDungeonAllFinish(_pageTurner.currentPageIndex + 2))
                {
                    ToolTipManager.instance.showNormalMes("通关第" + (_pageTurner.currentPageIndex + 2) + "章副本后解锁");
                    return;
                }
                else if (!isEliteDungeonAllFinish(_pageTurner.currentPageIndex + 1))
                {
                    ToolTipManager.instance.showNormalMes("通关第" + (_pageTurner.currentPageIndex + 1) + "章精英本副本后解锁");
                    return;
                }
            }
            else if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Normal)
            {
                // In normal mode only the current chapter's normal levels have to be recorded.
                if (!isNormalDungeonAllFinish(_pageTurner.currentPageIndex + 1))
                {
                    ToolTipManager.instance.showNormalMes("通关第" + (_pageTurner.currentPageIndex + 1) + "章副本后解锁");
                    return;
                }
            }

            // The level check comes after the progress checks, so a progress tip takes priority
            // over a level tip.
            if (isOneChapterEnterMinLv > GameData.instance.myPlayer.playerLevel)
            {
                ToolTipManager.instance.showNormalMes("玩家等级达到" + isOneChapterEnterMinLv + "级解锁");
            }
            else
            {
                base.turnPage(pageChanged);
            }
        }
        else
        {
            base.turnPage(pageChanged);
        }
    }

    /// <summary>
    /// Returns the lowest enterLevel in the chapter, using 0 as the not-yet-set marker. Levels of
    /// 15, 10 and 12 give 10. An empty chapter gives 0, which never blocks a turn.
    /// </summary>
    public int getFightTeamMinEnterLv(int region)
    {
        int result = 0;
        DungeonLevelConfig[] configsInChapter = GameData.instance.configData.getDungeonLevelConfigsByChapter(region);
        foreach (DungeonLevelConfig config in configsInChapter)
        {
            if (result == 0 || result > config.enterLevel)
            {
                result = config.enterLevel;
            }
        }

        return result;
    }

    /// <summary>
    /// 如果无记录，无法进入下一精英本
    /// </summary>
    /// <param name="chapter"></param>
    /// <returns></returns>
    private bool isEliteDungeonAllFinish(int chapter)
    {
        // An elite chapter counts as finished when every level in it has an elite server record. A
        // chapter with no levels counts as finished.
        DungeonLevelConfig[] configsInChapter = GameData.instance.configData.getDungeonLevelConfigsByChapter(chapter);
        foreach (DungeonLevelConfig config in configsInChapter)
        {
            EliteDungeonServerInfo data = GameData.instance.myPlayer.getEliteDungeonInfoByID(config.id);
            if (data == null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 如果未通关，无法进入下一精英本
    /// </summary>
    /// <param name="chapter"></param>
    /// <returns></returns>
    private bool isNormalDungeonAllFinish(int chapter)
    {
        // A normal chapter counts as finished when every level has a dungeon server record. A
        // chapter with no levels counts as finished.
        DungeonLevelConfig[] configsInChapter = GameData.instance.configData.getDungeonLevelConfigsByChapter(chapter);
        foreach (DungeonLevelConfig config in configsInChapter)
        {
            DungeonData data = GameData.instance.myPlayer.getDungeonServerDataByID(config.id);
            if (data == null)
            {
                return false;
            }
        }
        return true;
    }
}
