/*
 * Parses a team dungeon difficulty row of seven '|'-separated fields. Monsters and rewards become
 * jagged int arrays through DataUtil.strToIntArrs.
 */
using System;
using System.Reflection;

/// <summary>
/// 组队副本配置数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class TeamDungeonConfig
{
    public int lv; //等级
    public int enterLv; //进入副本需求等级
    public string difficultyName; //难度名称
    public int dunID; //副本ID（传给战斗系统）
    public int[][] monsters; //怪物
    public int[][] reward; //奖励
    public int rewardAddRate; //奖励系数

    /// <summary>
    /// Indices 0 to 6 are read in order; rows shorter than seven fields throw
    /// IndexOutOfRangeException.
    /// </summary>
    public static TeamDungeonConfig instance(string str)
    {
        TeamDungeonConfig config = new TeamDungeonConfig();

        string[] arr = str.Split(new char[] { '|' });
        config.lv = DataUtil.strToInt(arr[0]);
        config.enterLv = DataUtil.strToInt(arr[1]);
        config.difficultyName = DataUtil.strToStr(arr[2]);
        config.dunID = DataUtil.strToInt(arr[3]);
        config.monsters = DataUtil.strToIntArrs(arr[4]);
        config.reward = DataUtil.strToIntArrs(arr[5]);
        config.rewardAddRate = DataUtil.strToInt(arr[6]);

        return config;
    }
}
