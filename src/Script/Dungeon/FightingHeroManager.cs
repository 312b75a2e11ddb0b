/*
 * Tracks which heroes were called into the fight between ready() and end() by listening for
 * "call_friend" and adding each received hero's id once. getResultProtoSendObj packages these
 * tracked ids as "heroid" objects. getAllHeroProtoSendObj instead reads the player's current
 * fighting heroes and packages each non-null one with type 1 and its id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FightingHeroManager 
{
    private List<int> _fightHeroIDs=new List<int>();

    public void ready ()
    {
        // Clearing before subscribing starts every fight with an empty id list.
        _fightHeroIDs.Clear();
        MvcEventDispatcher.instance.addEventListener("call_friend",addNewFriend,false);
        MvcEventDispatcher.instance.addEventListener("hero_died",dieHeroHandler,false);
    }
    
    public void end()
    {
        MvcEventDispatcher.instance.removeEventListener("call_friend",addNewFriend);
        MvcEventDispatcher.instance.removeEventListener("hero_died",dieHeroHandler);
    }

    public List<DynamicObj> getResultProtoSendObj()
    {
        List<DynamicObj> p_KnowByList=new List<DynamicObj>();
        foreach(int id in this._fightHeroIDs)
        {
            p_KnowByList.Add(new DynamicObj(new string[]{"heroid"},new object[]{id}));   
        }
        return p_KnowByList;
    }

    public List<DynamicObj> getAllHeroProtoSendObj()
    {
        List<DynamicObj> p_KnowByList=new List<DynamicObj>();
        List<HeroData> datas=GameData.instance.myPlayer.getCurFightHeros();
        foreach(HeroData hero in datas)
        {
            if(hero==null)
                continue;
            p_KnowByList.Add(new DynamicObj(new object[]{"type",1,"heroID",hero.id}));  
        }
        return  p_KnowByList;
    }

    private void addNewFriend(EventBase e)
    {
        EventSimpleParam evt=e as EventSimpleParam;      
        HeroData data= evt.objParams as HeroData;
        if(data!=null)
        {
            // The IndexOf check keeps each hero id at most once, even if the same hero is called
            // again.
            if(_fightHeroIDs.IndexOf(data.id)<0)
            {
                _fightHeroIDs.Add(data.id);
            }
        }
        if(DungeonSceneMan.instance.worldCamera!=null)
        {
            SimpleDebug.Log("替补出战",SimpleDebug.LogType.Default);                   
        }
    }

    private void dieHeroHandler(EventBase e)
    {
        EventSimpleParam evt=e as EventSimpleParam;      
        if(evt.objParams!=null) 
        {
            HeroAction act = evt.objParams as HeroAction;
            if (act.heroData == null)
            {
                return;
            }
        }
    }
}
