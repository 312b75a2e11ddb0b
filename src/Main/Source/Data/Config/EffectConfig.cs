/*
 * Parses a weapon effect row into an EffectConfig by splitting on '|' and reading ten fields by
 * position, two of them text and the rest integers.
 */
using System;
using System.Reflection;

/// <summary>
/// 武器效果数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class EffectConfig
{
    public int id;         //效果id
    public string name;    //武器效果名称
    public int target;      //效果类型
    public int iconID;      //小图标
    public int modleID;     //效果模型
    public string desc;    //描述
    public int effectTime; //有效时间
    public int effectType; //效果属性类型
    public int effectValue; //效果百分比
    public int effectPresent;//百分比提升属性


    /// <summary>
    /// The order of the reads defines the row layout: name is column 1 and desc column 5, both
    /// through strToStr. Rows with fewer than ten fields throw IndexOutOfRangeException at the
    /// first missing index.
    /// </summary>
    public static EffectConfig instance(string str)
    {
        EffectConfig config = new EffectConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.name = DataUtil.strToStr(arr[1]);
        config.target = DataUtil.strToInt(arr[2]);
        config.iconID = DataUtil.strToInt(arr[3]);
        config.modleID = DataUtil.strToInt(arr[4]);
        config.desc = DataUtil.strToStr(arr[5]);
        config.effectTime = DataUtil.strToInt(arr[6]);
        config.effectType = DataUtil.strToInt(arr[7]);
        config.effectValue = DataUtil.strToInt(arr[8]);
        config.effectPresent = DataUtil.strToInt(arr[9]);
        return config;
    }
}
