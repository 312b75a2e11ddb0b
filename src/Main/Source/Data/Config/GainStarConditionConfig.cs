/*
 * Pairs a dungeon star condition ID with its description text. instance reads them from the first
 * two '|'-separated fields of a row.
 */
using System;
using System.Reflection;

/// <summary>
/// 副本星级条件配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class GainStarConditionConfig
{
    public int id;  //ID
    public string desc;  //描述

    public static GainStarConditionConfig instance(string str)
    {
        GainStarConditionConfig config = new GainStarConditionConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.desc = DataUtil.strToStr(arr[1]);
        return config;
    }
}
