/*
 * Builds one activity dungeon level row from a '|' separated line; getActivityDungeonConfigByType
 * in ConfigData selects the rows whose type equals the DungeonType value.
 */
using System;
using System.Reflection;

/// <summary>
/// 活动副本关卡配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class ActivityDungeonLevelConfig
{
    public int id;  //ID
    public int type;  //活动类型
    public int enterLevel;  //进入等级
    public string holeName;  //建筑名称
    public int holeLevel;  //建筑等级
    public int holeHp;  //建筑生命
    public int holeDef;  //建筑防御

    /// <summary>
    /// Seven positional fields, 0 to 6, are needed; a shorter line throws IndexOutOfRangeException.
    /// </summary>
    public static ActivityDungeonLevelConfig instance(string str)
    {
        ActivityDungeonLevelConfig config = new ActivityDungeonLevelConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.type = DataUtil.strToInt(arr[1]);
        config.enterLevel = DataUtil.strToInt(arr[2]);
        config.holeName = DataUtil.strToStr(arr[3]);
        config.holeLevel = DataUtil.strToInt(arr[4]);
        config.holeHp = DataUtil.strToInt(arr[5]);
        config.holeDef = DataUtil.strToInt(arr[6]);
        return config;
    }
}
