/*
 * Pairs an opponent with a bool result and a rank change for one history entry.
 */
using UnityEngine;
public class PlayerPKHistory
{
    public PlayerPKPlayer player;
    public bool result;
    public int changetRank;
    public PlayerPKHistory(PlayerPKPlayer ppk, bool rs, int cr)
    {
        player = ppk;
        result = rs;
        changetRank = cr;
    }
}
