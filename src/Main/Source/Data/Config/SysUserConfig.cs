/*
 * Builds a SysUserConfig from a ten-field '|'-separated row, reading integers, text, a hero id
 * array and a nested goods array by position.
 */
using System;
using System.Reflection;

/// <summary>
/// 系统用户数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class SysUserConfig
{
    public int id;  //系统用户ID
    public string uName;  //角色名称
    public int level;  //角色等级
    public string desc; //个性签名
    public int diamond;  //钻石
    public int gold;  //金币
    public int honor;  //荣誉值
    public int[] heros;  //伙伴
    /// <summary>
    /// Filled by DataUtil.strToIntArrs from field 8, which gives a jagged array rather than the
    /// flat int[] used for heros.
    /// </summary>
    public int[][] goods;  //道具
    public int isFriend;   //是否是好友 0否 1是

    /// <summary>
    /// A row with fewer than ten fields throws IndexOutOfRangeException as soon as an index past
    /// its end is read.
    /// </summary>
    public static SysUserConfig instance(string str)
    {
        SysUserConfig config = new SysUserConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.uName = DataUtil.strToStr(arr[1]);
        config.level = DataUtil.strToInt(arr[2]);
        config.desc = DataUtil.strToStr(arr[3]);
        config.diamond = DataUtil.strToInt(arr[4]);
        config.gold = DataUtil.strToInt(arr[5]);
        config.honor = DataUtil.strToInt(arr[6]);
        config.heros = DataUtil.strToIntArr(arr[7]);
        config.goods = DataUtil.strToIntArrs(arr[8]);
        config.isFriend = DataUtil.strToInt(arr[9]);
        return config;
    }
}
