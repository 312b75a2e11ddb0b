/*
 * Parses one level's accessory odds row: the level, then the lower, medium and higher values from
 * fields 1 to 3, all integers. Fewer than four fields throws IndexOutOfRangeException.
 */
using System;
using System.Reflection;

/// <summary>
/// 武将天赋配件概率数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class WeaponSpecialtyConfig
{
    public int lv;                  //级别
    public int lowerSpecialty;      //初级
    public int mediumSpecialty;     //中级
    public int higherSpecialty;     //高级

    public static WeaponSpecialtyConfig instance(string str)
    {
        WeaponSpecialtyConfig config = new WeaponSpecialtyConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.lv = DataUtil.strToInt(arr[0]);
        config.lowerSpecialty = DataUtil.strToInt(arr[1]);
        config.mediumSpecialty = DataUtil.strToInt(arr[2]);
        config.higherSpecialty = DataUtil.strToInt(arr[3]);
        return config;
    }
}
