/*
 * Describes one hero challenge: an ID, the boss fought, a time limit and nested dialog strings.
 * instance reads them from four '|'-separated fields.
 */
using System;
using System.Reflection;

/// <summary>
/// 英雄挑战配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class HeroChallengeConfig
{
    public int id;  //ID
    public int bossid;  //BOSS
    public float maxTime;  //限时
    /// <summary>
    /// All dialog comes from one field parsed into nested string arrays. Because the row is first
    /// split on '|', that field cannot contain '|' itself.
    /// </summary>
    public string[][] dialogs;  //对话

    public static HeroChallengeConfig instance(string str)
    {
        HeroChallengeConfig config = new HeroChallengeConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.bossid = DataUtil.strToInt(arr[1]);
        config.maxTime = DataUtil.strToFloat(arr[2]);
        config.dialogs = DataUtil.strToStrArrs(arr[3]);
        return config;
    }
}
