/*
 * Holds one lazily created instance with a public list of player role data for a flag-PK battle.
 * The list starts empty and is filled and read by callers.
 */
using System.Collections.Generic;

/// <summary>
/// 插旗PK：本场战斗的玩家
/// </summary>
public class PvPFlagController
{
    private static PvPFlagController _instance;

    public static PvPFlagController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PvPFlagController();
            }
            return _instance;
        }
    }

    public List<PlayerRoleData> _playerDatas = new List<PlayerRoleData>();
}
