/*
 * Describes one daily sign-in entry. instance splits a '|'-separated row and reads field 0 as the
 * month text and field 1 as the day number.
 */
using System;
using System.Reflection;

/// <summary>
/// 每日签到配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class DailyConfig
{
    public string month;  //月份
    public int day;  //天

    public static DailyConfig instance(string str)
    {
        DailyConfig config = new DailyConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.month = DataUtil.strToStr(arr[0]);
        config.day = DataUtil.strToInt(arr[1]);
        return config;
    }
}
