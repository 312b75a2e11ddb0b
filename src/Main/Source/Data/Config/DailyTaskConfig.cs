/*
 * Describes one daily task row: its ID, type, level gates, prerequisite task, description,
 * targets, rewards, activity points, target screen and display data. instance splits the row on
 * '|' and maps fifteen fields to members strictly by position, so the field order in the source
 * data must match the order of the assignments.
 */
using System;
using System.Reflection;

/// <summary>
/// 每日任务配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class DailyTaskConfig
{
    public int id;  //ID
    public int taskType;  //任务类型
    public int lv;  //等级
    public int limitlv;  //开放等级
    public int preTask;  //前置任务
    public string desc;  //描述
    public int[] target;  //目标
    public int[] targetP2;  //目标参数
    public int[][] reward;  //奖励
    public int active;  //活跃度
    public int taskUi;  //前往界面
    public string dName;  //名称
    public int icon;  //图标
    public int gIcon;  //物品图标
    public int npcid;  //NPC

    public static DailyTaskConfig instance(string str)
    {
        DailyTaskConfig config = new DailyTaskConfig();
        // A row with fewer than fifteen fields throws IndexOutOfRangeException at the first
        // missing index. Empty fields between two bars still count, which keeps later fields
        // aligned.
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.taskType = DataUtil.strToInt(arr[1]);
        config.lv = DataUtil.strToInt(arr[2]);
        config.limitlv = DataUtil.strToInt(arr[3]);
        config.preTask = DataUtil.strToInt(arr[4]);
        config.desc = DataUtil.strToStr(arr[5]);
        config.target = DataUtil.strToIntArr(arr[6]);
        config.targetP2 = DataUtil.strToIntArr(arr[7]);
        config.reward = DataUtil.strToIntArrs(arr[8]);
        config.active = DataUtil.strToInt(arr[9]);
        config.taskUi = DataUtil.strToInt(arr[10]);
        config.dName = DataUtil.strToStr(arr[11]);
        config.icon = DataUtil.strToInt(arr[12]);
        config.gIcon = DataUtil.strToInt(arr[13]);
        config.npcid = DataUtil.strToInt(arr[14]);
        return config;
    }
}
