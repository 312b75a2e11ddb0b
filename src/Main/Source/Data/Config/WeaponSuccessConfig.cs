/*
 * Parses an accessory upgrade row of six '|'-separated fields: level, success rate, cost and
 * diamond cost as ints, then two int arrays for the fight bonus and the assistant fight bonus.
 */
using System;
using System.Reflection;

/// <summary>
/// 天赋配件升级数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class WeaponSuccessConfig
{
    public int lv;                  //等级
    public int success;             //成功率
    public int cost;                //消耗
    public int diamond;             //钻石消耗
    public int[] fightAdd;          //战力加成  IntArray
    public int[] fightAddAssit;     //副官战力加成

    /// <summary>
    /// Reads indices 0 to 5 by position; a row shorter than six fields throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static WeaponSuccessConfig instance(string str)
    {
        WeaponSuccessConfig config = new WeaponSuccessConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.lv = DataUtil.strToInt(arr[0]);
        config.success = DataUtil.strToInt(arr[1]);
        config.cost = DataUtil.strToInt(arr[2]);
        config.diamond = DataUtil.strToInt(arr[3]);
        config.fightAdd = DataUtil.strToIntArr(arr[4]);
        config.fightAddAssit = DataUtil.strToIntArr(arr[5]);
        return config;
    }
}
