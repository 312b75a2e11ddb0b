/*
 * Counts spawned enemies and per-id kills for a dungeon run by listening to the global event
 * dispatcher between start() and stop(). createHandler raises the spawn count only for actors on
 * the dungeon's enemy team. dieHandler records a kill for monster, building and hero deaths,
 * except the death of the player's current hero. Kills live in two parallel lists of ids and
 * counts, which getStatisticData and getSendStatistic turn into arrays or send objects. Batch
 * kills are counted separately through killBatch, and reset() clears all of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonStatistic 
{
    private int _spawnedNum;
    private int _batchKilled;
    /// <summary>
    /// _ids and _killednums are parallel: _killednums[i] is the kill count for _ids[i], and kill()
    /// and reset() keep both lists the same length.
    /// </summary>
    private List<int> _ids=new List<int>();
    private List<int> _killednums=new List<int>();
    public void start()
    {
        MvcEventDispatcher.instance.addEventListener("enemy_created",createHandler,false);
        MvcEventDispatcher.instance.addEventListener("enemy_died",dieHandler,false);        
    }

    public void stop()
    {
        MvcEventDispatcher.instance.removeEventListener("enemy_created",createHandler);
        MvcEventDispatcher.instance.removeEventListener("enemy_died",dieHandler);  
    }
    private void printInfo()
    {
        List<int[]> data=getStatisticData();
        for(int i=0;i<data.Count;i++)
        {
            Debug.Log("mon id:"+data[i][0]+", num :"+data[i][1]);   
        }    
        Debug.Log("living num"+getLivingNum());
    }


    private void createHandler(EventBase e)
    {
        EventSimpleParam evt=e as EventSimpleParam;      
        ActionBase ap=evt.objParams as ActionBase;
        if(ap.teamid==DungeonSceneMan.instance.enemyTeamID)
            _spawnedNum++;
    }

    virtual protected void dieHandler(EventBase e)
    {
        EventSimpleParam evt=e as EventSimpleParam;      

        if(evt.objParams is MonAction)
        {
            this.kill((evt.objParams as MonAction).id);
        }
        if (evt.objParams is HeroAction)
        {
            HeroAction act = evt.objParams as HeroAction;
            // The player's own hero dying is not recorded as a kill.
            if (DungeonSceneMan.instance.curHeroAction == act)
            {
				return;
			}
            this.kill((evt.objParams as HeroAction).id);
		}
        if(evt.objParams is BuildingAction)
        {
            this.kill((evt.objParams as BuildingAction).id);
        }
    }

    /// <summary>
    /// Spawned count minus the sum of all per-id kill counts; e.g. 10 spawned with kill counts {3,
    /// 2} gives 5.
    /// </summary>
    public int getLivingNum()
    {
        return getSpawnedNum()-getkilledNum();
    }

    public int getkilledNum()
    {
        int num=0;
        for(int i=0;i<_killednums.Count;i++)
        {
            num+=_killednums[i];   
        }   
        return num;
    }
    public int getSpawnedNum()
    {
        return _spawnedNum;
    }

    public void reset()
    {
        this._ids.Clear();
        this._killednums.Clear();
        _batchKilled=0;
        this._spawnedNum=0;
    }

    /// <summary>
    /// Linear search for the id: a first kill appends the id with count 1, and later kills
    /// increment the matching count, so killing id 7 twice yields the pair (7, 2).
    /// </summary>
    private void kill(int monID)
    {
        int index=this._ids.IndexOf(monID);
        if(index>=0)
        {
            this._killednums[index]++;   
        }
        else
        {
            this._ids.Add(monID);
            this._killednums.Add(1);   
        }    
    }

    public void killBatch()
    {
        this._batchKilled++;
    }

    public int getKilledBatch()
    {
        return _batchKilled;   
    }

    /// <summary>
    /// Each entry is {id, killCount}, in the order the ids were first killed.
    /// </summary>
    public List<int[]> getStatisticData()
    {
        int len=_ids.Count;
        List<int[]> p_KnowByList=new List<int[]>();
        for(int i=0;i< len;i++)
        {
            p_KnowByList.Add(new int[]{_ids[i],_killednums[i]});
        }
        return p_KnowByList;
    }

    public List<DynamicObj> getSendStatistic()
    {
        int len=_ids.Count;
        List<DynamicObj> p_KnowByList=new List<DynamicObj>();
        for(int i=0;i< len;i++)
        {
            p_KnowByList.Add(new DynamicObj(new object[]{"monid",_ids[i],"num",_killednums[i]}));
        }
        return p_KnowByList;
    }
}
