/*
 * Describes one PK opponent with id, level, face, name, rank, heroes and an optional role record.
 * When no positive fight power is given, the constructor derives it from the heroes.
 */
using UnityEngine;
public class PlayerPKPlayer
{
    public int id;
    public int face;
    public string name;
    public int rank;
    public int lv;
    public int fightPower;
    public HeroData[] heros;
    public PlayerRoleData roleData;

    public PlayerPKPlayer(int pid, int pLv, int picon, string pname, int prank, int fp, HeroData[] pheros, PlayerRoleData proleData)
    {
        id = pid;
        lv = pLv;
        face = picon;
        name = pname;
        rank = prank;
        heros = pheros;
        fightPower = fp;
        // The passed role record is changed in place: its face is overwritten with picon.
        if (proleData != null)
        {
            roleData = proleData;
            roleData.face = picon;
        }
        // Adds each non-null hero's totalFightPower to the passed value. For example, fp 0 with
        // heroes of 1200, null and 800 gives 2000, and fp -5 with the same heroes gives 1995.
        if (fightPower <= 0 && pheros != null)
        {
            foreach (HeroData hero in pheros)
            {
                if (hero != null)
                {
                    fightPower += hero.totalFightPower;
                }
            }
        }
    }
}
