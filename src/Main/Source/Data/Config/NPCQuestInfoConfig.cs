/*
 * Describes one NPC quest: the NPC, quest type, name, opening level, guide ID, dialog and menu
 * text as nested string arrays, and two reward lists. instance reads ten '|'-separated fields by
 * position.
 */
using System;
using System.Reflection;

/// <summary>
/// NPC任务配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class NPCQuestInfoConfig
{
    public int id;  //ID
    public int npcid;  //NPC
    public int type;  //类型
    public string dName;  //名称
    public int limitlv;  //开放等级
    public int guidid;  //引导
    public string[][] message;  //对话
    public string[][] menu;  //菜单
    /// <summary>
    /// reward (field 8) and awards (field 9) are both nested int arrays with the same shape. If the
    /// two fields are swapped in the data, they are swapped here with no error.
    /// </summary>
    public int[][] reward;  //奖励
    public int[][] awards;  //完成奖励

    public static NPCQuestInfoConfig instance(string str)
    {
        NPCQuestInfoConfig config = new NPCQuestInfoConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.npcid = DataUtil.strToInt(arr[1]);
        config.type = DataUtil.strToInt(arr[2]);
        config.dName = DataUtil.strToStr(arr[3]);
        config.limitlv = DataUtil.strToInt(arr[4]);
        config.guidid = DataUtil.strToInt(arr[5]);
        config.message = DataUtil.strToStrArrs(arr[6]);
        config.menu = DataUtil.strToStrArrs(arr[7]);
        config.reward = DataUtil.strToIntArrs(arr[8]);
        config.awards = DataUtil.strToIntArrs(arr[9]);
        return config;
    }
}
