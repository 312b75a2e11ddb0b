/*
 * Maps one '|'-separated row to a monster group: field 0 is the group id, and
 * DataUtil.strToIntArrs turns field 1 into a jagged monster array.
 */
using System;
using System.Reflection;

/// <summary>
/// 神殿怪物数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class TempleMonsterConfig
{
    public int id; //怪物组ID
    public int[][] monsters;    //怪物  2|2:3|1:4

    public TempleMonsterConfig() { }

    public static TempleMonsterConfig instance(string str)
    {
        TempleMonsterConfig config = new TempleMonsterConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.monsters = DataUtil.strToIntArrs(arr[1]);
        return config;
    }
}
