/*
 * Describes one iron dungeon difficulty: opening level, names and UI text, entry level, the
 * dungeon it runs, boss HP bar segments, scene drops, score rewards, general rewards, and drop
 * tables for small monsters, big monsters and the boss. instance assigns fifteen '|'-separated
 * fields by position.
 */
using System;
using System.Reflection;

/// <summary>
/// 钢铁副本配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class IronDungeonSettingConfig
{
    public int id;  //ID
    public int lv;  //开放等级(准备界面读它), 难度即ID
    public string difficultyName;  //难度名称
    public string subName;  //副标题
    public int enterLevel;  //进入等级
    public int dunID;  //副本ID
    public int hpBarSection;  //血条段数
    public int[][] sceneDrops;  //场景掉落
    /// <summary>
    /// reward is a flat int array from field 8, unlike rewards from field 11, which is nested.
    /// </summary>
    public int[] reward;  //积分奖励
    public string title;  //标题
    public string UIDesc;  //说明
    public int[][] rewards;  //奖励
    public int[][] smallMonDrop;  //小怪掉落
    public int[][] bigMonDrop;  //大怪掉落
    public int[][] bossDrop;  //BOSS掉落

    public static IronDungeonSettingConfig instance(string str)
    {
        IronDungeonSettingConfig config = new IronDungeonSettingConfig();
        // Rows need at least fifteen fields. Nested fields such as sceneDrops are cut out of the
        // row by '|' first, so their inner separators must be other characters.
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.lv = DataUtil.strToInt(arr[1]);
        config.difficultyName = DataUtil.strToStr(arr[2]);
        config.subName = DataUtil.strToStr(arr[3]);
        config.enterLevel = DataUtil.strToInt(arr[4]);
        config.dunID = DataUtil.strToInt(arr[5]);
        config.hpBarSection = DataUtil.strToInt(arr[6]);
        config.sceneDrops = DataUtil.strToIntArrs(arr[7]);
        config.reward = DataUtil.strToIntArr(arr[8]);
        config.title = DataUtil.strToStr(arr[9]);
        config.UIDesc = DataUtil.strToStr(arr[10]);
        config.rewards = DataUtil.strToIntArrs(arr[11]);
        config.smallMonDrop = DataUtil.strToIntArrs(arr[12]);
        config.bigMonDrop = DataUtil.strToIntArrs(arr[13]);
        config.bossDrop = DataUtil.strToIntArrs(arr[14]);
        return config;
    }
}
