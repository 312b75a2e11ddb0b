/*
 * Parses a VIP level row of five '|'-separated fields into a level, required exp and three jagged
 * int arrays built by DataUtil.strToIntArrs; shorter rows throw IndexOutOfRangeException.
 */
using System;
using System.Reflection;

/// <summary>
/// vip权限数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class VIPRightConfig
{
    public int lv;  //vip等级
    public int exp;  //需要经验
    public int[][] eType;  //额外类型
    public int[][] rewards;  //奖励
    public int[][] xType;  //vip权限类型   

    public static VIPRightConfig instance(string str)
    {
        VIPRightConfig config = new VIPRightConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.lv = DataUtil.strToInt(arr[0]);
        config.exp = DataUtil.strToInt(arr[1]);
        config.eType = DataUtil.strToIntArrs(arr[2]);
        config.rewards = DataUtil.strToIntArrs(arr[3]);
        config.xType = DataUtil.strToIntArrs(arr[4]);
        return config;
    }
}
