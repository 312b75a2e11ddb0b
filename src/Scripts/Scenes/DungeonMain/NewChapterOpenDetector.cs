/*
 * Gathers chapter-unlock tip messages from two dispatcher events and queues them to the message
 * box. Call ready() first: it clears pending tips and records the last enterable dungeon ID that
 * the level handler compares against. Tips accumulate until showDungeonOpenInfo flushes them,
 * which the finish handler does itself only when GameModeController.curState is 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewChapterOpenDetector 
{
    /// <summary>
    /// Stays 0 until ready() runs; while 0 the level handler does nothing.
    /// </summary>
    private int _oldLevelCanEnterLastID;
    private List<string> _newChapterOpenTips = new List<string>();
    public NewChapterOpenDetector()
    {
        MvcEventDispatcher.instance.addEventListener("new_dungeon_finish", newDungeonFinishHandler);
        MvcEventDispatcher.instance.addEventListener("lv_change", lvChangeDetectUnlock);
    }

    public void ready()
    {
        _newChapterOpenTips.Clear();
        _oldLevelCanEnterLastID = GameData.instance.myPlayer.getLastCanEnterDungeonID();
    }

    private void lvChangeDetectUnlock(EventBase e)
    {
        //更新解锁副本的开始关卡数据
        int levelCanEnterLastID = GameData.instance.myPlayer.getLastCanEnterDungeonID();
        // Example: stored ID in chapter 2, new ID in chapter 3 queues a chapter-3 tip; the stored
        // ID updates even when the chapter is unchanged.
        if (levelCanEnterLastID != _oldLevelCanEnterLastID && _oldLevelCanEnterLastID != 0)
        {
            int oldChapter = GameData.instance.configData.getDungeonsByID(_oldLevelCanEnterLastID).chapter;
            int newChapter = GameData.instance.configData.getDungeonsByID(levelCanEnterLastID).chapter;
            if (newChapter > oldChapter)
            {
                _newChapterOpenTips.Add("已解锁至副本第" + newChapter + "章");
            }
            _oldLevelCanEnterLastID = levelCanEnterLastID;
        } 
    }

    private void newDungeonFinishHandler(EventBase e)
    {
        EventSimpleParam param = e as EventSimpleParam;
        // objParams may be a DungeonData or an EliteDungeonServerInfo, each handled by its own
        // branch.
        if (param.objParams is DungeonData)
        {
            DungeonData data = param.objParams as DungeonData;
            int chapter;
            if (this.isLastDungeonOfChapter(data.dungeonID, out chapter))
            {
                // Returning here also skips the display check at the end.
                if (chapter == 0)
                {
                    return;
                }
                // Chapter 1 passes at once, since chapter 0 counts as finished.
                if (this.isLastDungeonChapterFinish(chapter - 1, true))
                {
                    this._newChapterOpenTips.Add("已解锁精英本第" + chapter + "章");
                }
            }
        }


        if (param.objParams is EliteDungeonServerInfo)
        {
            EliteDungeonServerInfo serverInfo = param.objParams as EliteDungeonServerInfo;
            int chapter;
            if (this.isLastDungeonOfChapter(serverInfo.id, out chapter,true))
            {
                if (chapter == 0)
                {
                    return;
                }

                // Looks ahead: the tip for chapter+1 is queued only if every level of chapter+1
                // already has server data.
                if (this.isLastDungeonChapterFinish(chapter + 1, false))
                {
                    this._newChapterOpenTips.Add("已解锁精英本第" + (chapter + 1).ToString() + "章");
                }
            }
        }

        if (GameModeController.curState == 3)
        {
            this.showDungeonOpenInfo();
        }
    }

    private bool isLastDungeonOfChapter(int id, out int chapter,bool isElite = false)
    {
        chapter = GameData.instance.configData.getDungeonsByID(id).chapter;
        DungeonLevelConfig[] dlcs = GameData.instance.configData.getDungeonLevelConfigsByChapter(chapter);
        // True only when id is the largest level ID in its chapter.
        return id == getMaxIDInDungeonLevelConfigs(dlcs, isElite);
    }

    private bool isLastDungeonChapterFinish(int chapter,bool isElite = false)
    {
        bool f = true;
        if (chapter == 0)
        {
            return true;
        }

        DungeonLevelConfig[] dlcs = GameData.instance.configData.getDungeonLevelConfigsByChapter(chapter);
        foreach (DungeonLevelConfig dlc in dlcs)
        {
            // One level without server data makes the chapter unfinished.
            if (GameData.instance.myPlayer.getDungeonServerDataByID(dlc.id) == null)
            {
                f = false;
                break;
            }
        }
        return f;
    }

    public void showDungeonOpenInfo()
    {
        for (int i = 0; i < this._newChapterOpenTips.Count; i++)
        {
            MessageBoxManager.instance.addMes(_newChapterOpenTips[i]);
        }
        // Emptied after showing so no tip appears twice.
        this._newChapterOpenTips.Clear();
    }

    private int getMaxIDInDungeonLevelConfigs(DungeonLevelConfig[] configs,bool isElite)
    {
        // Starting at 0 means an empty array yields 0, matching no positive ID.
        int id = 0;
        foreach (DungeonLevelConfig config in configs)
        {
            if (config.id > id)
            {
                id = config.id;
            }
        }
        return id;
    }
}
