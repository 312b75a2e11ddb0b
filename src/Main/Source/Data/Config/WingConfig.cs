/*
 * Parses a wing row of eight '|'-separated fields: id and name, a jagged model array, four integer
 * stat bonuses and a jagged star-up material array.
 */
using System;
using System.Reflection;

/// <summary>
/// 翅膀配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class WingConfig
{
    public int id;  //ID
    public string name;  //名称
    public int[][] model;  //模型
    public int hp;  //增加生命值
    public int att;  //增加攻击力
    public int def;  //增加防御力
    public int crit;  //增加暴击
    public int[][] material;  //升星材料

    /// <summary>
    /// Fields 2 and 7 go through DataUtil.strToIntArrs and the rest through strToInt or strToStr;
    /// fewer than eight fields throws IndexOutOfRangeException.
    /// </summary>
    public static WingConfig instance(string str)
    {
        WingConfig config = new WingConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.name = DataUtil.strToStr(arr[1]);
        config.model = DataUtil.strToIntArrs(arr[2]);
        config.hp = DataUtil.strToInt(arr[3]);
        config.att = DataUtil.strToInt(arr[4]);
        config.def = DataUtil.strToInt(arr[5]);
        config.crit = DataUtil.strToInt(arr[6]);
        config.material = DataUtil.strToIntArrs(arr[7]);
        return config;
    }
}
