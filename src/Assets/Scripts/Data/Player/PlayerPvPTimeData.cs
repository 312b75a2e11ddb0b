/*
 * Holds the player's timed-PvP score, rank and ranking rows, plus two fight-hero slots stored by
 * hero id. Setting either slot first clears any slot already holding that id, so one hero cannot
 * sit in both. It then rebuilds the role's otherPvPHeroListFromSvr from whichever slots resolve to
 * a hero. The hero getters look the id up again in GameData.instance.myPlayer on every access.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPvPTimeData
{
    public List<PlayerPvPTimeRankData> rankData;
    private int _curFightHeroID;
    private int _curFightHeroID2;
    public int score;
    public int rank;
    public int rewarTime;

    public PlayerPvPTimeData()
    {
    }


    public int curFightHeroID
    {
        get
        {
            return _curFightHeroID;
        }
        set
        {
            // Clearing before assigning moves a hero between slots. For example, with slot 1
            // holding 7 and slot 2 holding 9, setting slot 2 to 7 leaves slot 1 at 0 and slot 2 at
            // 7.
            setCurFightZero(value);
            _curFightHeroID = value;

            updateRoleData();
        }
    }

    public HeroData curFightHero
    {
        get { return GameData.instance.myPlayer.getHeroByID(_curFightHeroID); }
    }

    public int curFightHeroID2
    {
        get
        {
            return _curFightHeroID2;
        }
        set
        {
            setCurFightZero(value);
            _curFightHeroID2 = value;
            updateRoleData();
        }
    }

    /// <summary>
    /// Matches by value in both slots, so an id of 0 also resets any slot already at 0.
    /// </summary>
    private void setCurFightZero(int id)
    {
        if (_curFightHeroID == id)
        {
            _curFightHeroID = 0;
        }
        if (_curFightHeroID2 == id)
        {
            _curFightHeroID2 = 0;
        }
    }

    public HeroData curFightHero2
    {
        get { return GameData.instance.myPlayer.getHeroByID(_curFightHeroID2); }
    }

    /// <summary>
    /// Only slots that resolve to a non-null hero are added, so the pushed list has between zero
    /// and two entries.
    /// </summary>
    private void updateRoleData()
    {
        List<HeroData> data = new List<HeroData>();
        if (curFightHero != null)
            data.Add(curFightHero);
        if (curFightHero2 != null)
            data.Add(curFightHero2);
        GameData.instance.myPlayer.role.otherPvPHeroListFromSvr = data;
    }
}

public class PlayerPvPTimeRankData
{
    public int rank;
    public string pName;
    public int score;
    public int lv;
    public int power;
    public int uid;
    public int face;

    /// <summary>
    /// The constructor takes uid first, before rank.
    /// </summary>
    public PlayerPvPTimeRankData(int uid, int tRank, string tName, int tScore, int lv, int power, int face)
    {
        rank = tRank;
        pName = tName;
        score = tScore;
        this.uid = uid;
        this.lv = lv;
        this.power = power;
        this.face = face;
    }
}
