/*
 * Describes one guard dungeon row for a difficulty and wave number, with its difficulty name,
 * nested reward arrays and a special reward value. instance parses them from five '|'-separated
 * fields in fixed order.
 */
using System;
using System.Reflection;

/// <summary>
/// 守卫副本配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class DefDungeonConfig
{
    public int difficulty;  //难度
    public int lv;  //波数
    public string difficultyName;  //难度名称
    public int[][] reward;  //奖励
    public int rewardSp;  //特殊奖励

    public static DefDungeonConfig instance(string str)
    {
        DefDungeonConfig config = new DefDungeonConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.difficulty = DataUtil.strToInt(arr[0]);
        config.lv = DataUtil.strToInt(arr[1]);
        config.difficultyName = DataUtil.strToStr(arr[2]);
        config.reward = DataUtil.strToIntArrs(arr[3]);
        config.rewardSp = DataUtil.strToInt(arr[4]);
        return config;
    }
}
