/*
 * Describes one main quest: ID, name, main type, prerequisite quest, description lines, task type,
 * guide ID and award lists. instance parses them from eight '|'-separated fields in that order.
 */
using System;
using System.Reflection;

/// <summary>
/// 主线任务配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class MainQuestConfig
{
    public int id;  //ID
    public string name;  //名称
    public int maintype;  //类型
    public int before;  //前置任务
    public string[] message;  //描述
    public int type;  //任务类型
    public int guidid;  //引导
    public int[][] awards;  //奖励

    public static MainQuestConfig instance(string str)
    {
        MainQuestConfig config = new MainQuestConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.name = DataUtil.strToStr(arr[1]);
        config.maintype = DataUtil.strToInt(arr[2]);
        config.before = DataUtil.strToInt(arr[3]);
        // message is the only string array member here. strToStrArr builds it from a single field,
        // so all description lines must fit in that one field.
        config.message = DataUtil.strToStrArr(arr[4]);
        config.type = DataUtil.strToInt(arr[5]);
        config.guidid = DataUtil.strToInt(arr[6]);
        config.awards = DataUtil.strToIntArrs(arr[7]);
        return config;
    }
}
