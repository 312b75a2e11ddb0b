/*
 * Builds one activity dungeon description row from a '|' separated line. ConfigData parses each
 * non-blank line of ActivityDescriptionConfig.txt this way and looks rows up by type.
 */
using System;
using System.Reflection;

/// <summary>
/// 活动副本说明配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class ActivityDescriptionConfig
{
    public int type;  //活动类型
    public string title;  //标题
    public string UIDesc;  //说明
    public int dunID;  //副本ID
    public int enterTimes;  //每日进入次数
    public int[] dungeons;  //副本列表
    public int[][] rewards;  //奖励
    public int[][] smallMonDrop;  //小怪掉落
    public int[][] bigMonDrop;  //大怪掉落
    public int[][] bossDrop;  //BOSS掉落

    /// <summary>
    /// Fields are read by position 0 to 9, so each line needs at least ten fields or indexing
    /// throws IndexOutOfRangeException; fields after the tenth are ignored.
    /// </summary>
    public static ActivityDescriptionConfig instance(string str)
    {
        ActivityDescriptionConfig config = new ActivityDescriptionConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.type = DataUtil.strToInt(arr[0]);
        config.title = DataUtil.strToStr(arr[1]);
        config.UIDesc = DataUtil.strToStr(arr[2]);
        config.dunID = DataUtil.strToInt(arr[3]);
        config.enterTimes = DataUtil.strToInt(arr[4]);
        config.dungeons = DataUtil.strToIntArr(arr[5]);
        config.rewards = DataUtil.strToIntArrs(arr[6]);
        config.smallMonDrop = DataUtil.strToIntArrs(arr[7]);
        config.bigMonDrop = DataUtil.strToIntArrs(arr[8]);
        config.bossDrop = DataUtil.strToIntArrs(arr[9]);
        return config;
    }
}
