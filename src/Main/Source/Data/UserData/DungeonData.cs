/*
 * Stores a dungeon's result and reports its star count, either as the server gave it or as derived
 * from a score through fixed rate bands.
 */
using UnityEngine;

public class DungeonData
{
    private int _dungeonID;
    private float _score;
    private bool _starFromServer;
    private int _star;
    
    public DungeonData(int id, float score)
	{
	    _dungeonID = id;
        _score = score;
        _starFromServer = false;
	}

    /// <summary>
    /// An int second argument picks this overload over the float one, so an int score passed by
    /// mistake would be taken as a server star count.
    /// </summary>
    public DungeonData(int id, int star)
    {
        _dungeonID = id;
        _star = star;
        _starFromServer = true;
    }

    private static readonly float[] ranges = new float[]{0,0.2f,0.4f,0.6f,1.01f};

    public int dungeonID
    {
        get { return _dungeonID; }
        set { _dungeonID = value; }
    }

    public float score
    {
        get { return _score; }
        set { _score = value; }
    }

    public int stars
    {
        get
        {
            // Once a server star is set, later changes to score have no effect on the result.
            return _starFromServer ? _star : getStarByHpCostRate(_score);
        }
    }

    /// <summary>
    /// Returns the index i of the band [ranges[i], ranges[i+1]) that holds costRate: 0.1 gives 0,
    /// 0.5 gives 2 and 1.0 gives 3. Values below 0 or at least 1.01 fall through to 0.
    /// </summary>
    public static int getStarByHpCostRate(float costRate)
    {
        for (int i = 0; i < ranges.Length - 1; i++)
        {
            if (costRate >= ranges[i] && costRate < ranges[i + 1])
            {
                return i;
            }
        }
        return 0;
    }
}
