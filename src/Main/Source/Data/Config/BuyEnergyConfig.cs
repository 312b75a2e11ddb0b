/*
 * Parses one '|'-separated row into time from field 0 and diamond from field 1; a row with no '|'
 * has no arr[1], so reading it throws IndexOutOfRangeException.
 */
using System;
using System.Reflection;

/// <summary>
/// 购买体力消耗配置数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class BuyEnergyConfig
{
    public int time;  //时间
    public int diamond;  //钻石

    public static BuyEnergyConfig instance(string str)
    {
        BuyEnergyConfig config = new BuyEnergyConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.time = DataUtil.strToInt(arr[0]);
        config.diamond = DataUtil.strToInt(arr[1]);
        return config;
    }
}
