/*
 * Maps a score range in the iron dungeon to its rewards. instance reads the ID, the range as an
 * int array and the rewards as nested int arrays from three '|'-separated fields.
 */
using System;
using System.Reflection;

/// <summary>
/// 钢铁副本积分奖励配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class IronDungeonRewardConfig
{
    public int id;  //ID
    public int[] scoreRange;  //积分范围
    public int[][] reward;  //奖励

    public static IronDungeonRewardConfig instance(string str)
    {
        IronDungeonRewardConfig config = new IronDungeonRewardConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.scoreRange = DataUtil.strToIntArr(arr[1]);
        config.reward = DataUtil.strToIntArrs(arr[2]);
        return config;
    }
}
