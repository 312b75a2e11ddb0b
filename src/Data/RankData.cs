/*
 * Groups RankConfig records, plain settable values such as Uid, Rank, Name and Power, in a list
 * exposed through rankData, alongside an int type.
 */
using System.Collections.Generic;

public class RankData
{
    public int type;
    private List<RankConfig> _rankData;

    public RankData()
    {
        // The field is always null at this point, so every new instance starts with an empty list.
        if (_rankData == null)
        {
            _rankData = new List<RankConfig>();
        }
    }

    public List<RankConfig> rankData
    {
        get
        {
            return _rankData;
        }
        set
        {
            // Stores the given reference as is, so a null value can replace the list.
            _rankData = value;
        }
    }	
}


public class RankConfig
{
    public RankConfig()
    {
    }
    public int Uid
    {
        get;set;
    }
    public int Roleid
    {
        get;set;
    }
    public int rValue
    {
        get;set;
    }
    public int Rank
    {
        get;set;
    }
    public int Face
    {
        get;set;
    }
    public string Name
    {
        get;set;
    }
    public int Lv
    {
        get;set;
    }
    public int Power
    {
        get;set;
    }
}
