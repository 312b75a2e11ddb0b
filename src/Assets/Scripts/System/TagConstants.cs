using UnityEngine;

public class TagConstants
{
    /// <summary>
    /// The player tag.
    /// </summary>
    public const string PLAYER = "Player";

    /// <summary>
    /// The enemy tag.
    /// </summary>
    public const string ENEMY = "enemy";

    /// <summary>
    /// The terrain tag.
    /// </summary>
    public const string TERRAIN = "terrain";

}
