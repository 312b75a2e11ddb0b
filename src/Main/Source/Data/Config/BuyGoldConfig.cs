/*
 * Parses one '|'-separated row into time from field 0 and diamond from field 1, the same layout
 * BuyEnergyConfig reads; fewer than two fields throws IndexOutOfRangeException on arr[1].
 */
using System;
using System.Reflection;

/// <summary>
/// 金币购买消耗配置数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class BuyGoldConfig
{
    public int time;  //时间
    public int diamond;  //钻石
    

    public static BuyGoldConfig instance(string str)
    {
        BuyGoldConfig config = new BuyGoldConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.time = DataUtil.strToInt(arr[0]);
        config.diamond = DataUtil.strToInt(arr[1]);
        return config;
    }
}
