/*
 * Builds an attribute config from one '|'-separated text row, read in order as type, description
 * and base value.
 */
using System;
using System.Reflection;

/// <summary>
/// 浮游炮属性配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class PaoAttrConfig
{
    public int type;  //属性类型
    public string desc;  //描述
    public int baseValue;  //基础值

    public static PaoAttrConfig instance(string str)
    {
        PaoAttrConfig config = new PaoAttrConfig();
        // A row with fewer than three fields makes arr[1] or arr[2] throw
        // IndexOutOfRangeException.
        string[] arr = str.Split(new char[] { '|' });
        config.type = DataUtil.strToInt(arr[0]);
        config.desc = DataUtil.strToStr(arr[1]);
        config.baseValue = DataUtil.strToInt(arr[2]);
        return config;
    }
}
