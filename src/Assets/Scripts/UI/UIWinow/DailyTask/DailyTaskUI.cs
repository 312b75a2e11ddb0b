/*
 * Lists the player's daily tasks of one taskType as DailyTaskIcon rows in a scrollable grid.
 * updateByModle rebuilds every row from the player's task list. dailyChange, fired by the
 * daily_task_change event, patches only the changed task's row and adds rows for tasks not yet
 * shown. Clicking a finished, unclaimed row sends the claim request and stores its id in
 * _sendDataID, which dailyChange falls back on when the event carries no task. _icons is kept in
 * sorted order, and the row object names mirror that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyTaskUI : WindowBase
{
    protected GameObject _iconPre;
    protected UIGrid _grid;
    protected UIScrollView _view;
    protected List<DailyTaskIcon> _icons;
    /// <summary>
    /// Only tasks whose config taskType equals this value are listed.
    /// </summary>
    protected int _type = 1;
    /// <summary>
    /// Id of the task whose claim was last sent, or 0 when none is pending; both update paths reset
    /// it.
    /// </summary>
    private int _sendDataID;
    public DailyTaskUI()
    {
    }

    public override void initComponent()
    {
        base.initComponent();
        _icons = new List<DailyTaskIcon>();
        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _iconPre = _transform.Find("view/grid/iconPre").gameObject;
        // Moving the template out of the grid keeps it out of the grid layout and out of the
        // children destroyed on rebuild.
        _iconPre.transform.parent = _transform;
		NGUITools.SetActive(_iconPre,false);

		addUpdateEvent("daily_task_change", dailyChange);
    }

    protected void dailyChange(EventBase e)
    {
        PlayerDailyTaskData pdata = (e as EventSimpleParam).objParams as PlayerDailyTaskData;

        if (pdata == null)
        {
            pdata = GameData.instance.myPlayer.dailyTask.getDailyTask(_sendDataID);
        }

        if (pdata == null)
        {
            updateByModle(null);
            return;
        }

        // Changes to tasks of any other type are ignored.
        if (pdata.config.taskType != _type)
        {
            return;
        }

        // A task with target[0] of 9 triggers a full rebuild instead of a patch.
        if (pdata.config.target[0] == 9)
        {
            updateByModle(null);
            return;
        }

        for (int i = 0; i < _icons.Count; i++)
        {
            if (_icons[i].data.config.id == pdata.config.id)
            {
                // The row is updated while the task should show and is still in the player's list;
                // otherwise it is detached and destroyed. Detaching first takes it out of the grid
                // at once, because Unity's Destroy only runs at the end of the frame.
                if (pdata.shouldShow && GameData.instance.myPlayer.dailyTask.getDailyTask(pdata.config.id) != null)
                {
                    _icons[i].updateByData(pdata);
                }
                else
                {
                    _icons[i].transform.parent = null;
                    Object.Destroy(_icons[i].transform.gameObject);
                    _icons.RemoveAt(i);
                }
                break;
            }
        }
        //可接任务

        List<PlayerDailyTaskData> allTasks = GameData.instance.myPlayer.dailyTask.getAllTask();
        for (int i = 0; i < allTasks.Count; i++)
        {
            if (allTasks[i].config.taskType == _type && getIcon(allTasks[i].config.id) == null)
            {
                addIcon(allTasks[i]);
            }
        }
        sortIcon();
        _grid.repositionNow = true;
        _sendDataID = 0;
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        TransformUtil.destroyAllChild(_grid.transform);
        _icons.Clear();
        _sendDataID = 0;
        List<PlayerDailyTaskData> allTasks = GameData.instance.myPlayer.dailyTask.getAllTask();
        for (int i = 0; i < allTasks.Count; i++)
        {
            if (allTasks[i].config.taskType != _type)
            {
                continue;
            }
            PlayerDailyTaskData pdata = allTasks[i];
            if(pdata != null)
                addIcon(pdata);
        }
        StartCoroutine(initialIcon());
    }
	
	public IEnumerator initialIcon()
	{
        sortIcon();
		// Each one-frame wait lets the grid lay out first, so ResetPosition sees the final content
		// bounds.
		yield return 0;
        _grid.repositionNow = true;
		yield return 0;
        _view.ResetPosition();
	}

    
	private void addIcon(PlayerDailyTaskData pd)
    {
		GameObject icon = NGUITools.AddChild(_grid.gameObject, _iconPre);
		NGUITools.SetActive(icon,true);

        DailyTaskIcon di = new DailyTaskIcon(icon.transform);
        di.onClick += iconClick;
        di.updateByData(pd);
        _icons.Add(di);
    }

    private void iconClick(DailyTaskIcon icon)
    {
        if (!icon.data.isFinish)
        {
            ToolTipManager.instance.showNormalMes("任务未完成");
            return;
        }
        // Rows that are already claimed do nothing.
        if (!icon.data.isGotReward)
        {
            _sendDataID = icon.data.config.id; 
            NetManager.instance.sendProtoParams(ProtoType.DAILY_TASK_YES, icon.data.config.id);
            
        }
    }

    private DailyTaskIcon getIcon(int id)
    {
        for (int i = 0; i < _icons.Count; i++)
        {
            if (_icons[i].data.config.id == id)
            {
                return _icons[i];
            }
        }

        return null;
    }

    protected void sortIcon()
    {
        _icons.Sort(taskDataCompare);
        for (int i = 0; i < _icons.Count; i++)
        {
            // Zero-padded names keep string order equal to list order, so 009 sorts before 010.
            _icons[i].transform.name = string.Format("{0:000}", i);
        }

    }

    protected int taskDataCompare(DailyTaskIcon d1, DailyTaskIcon d2)
    {
        // A finished, unclaimed task scores 1, and both an unfinished task and a finished, claimed
        // task score 0. Higher scores come first and ties go by ascending id, so id 7 with score 1
        // precedes id 2 with score 0.
        int p1 = (d1.data.isFinish ? 1 : 0) + (d1.data.isGotReward ? -1 : 0);
        int p2 = (d2.data.isFinish ? 1 : 0) + (d2.data.isGotReward ? -1 : 0);
        if (p1 == p2)
       {
           return d1.data.config.id - d2.data.config.id;
        }
        return p2 - p1;
    }

    public override void close()
    {
        base.close();
        TransformUtil.destroyAllChild(_grid.transform);
        _icons.Clear();

        UIUtil.closeRightWin();
    }
}
