/*
 * Describes one gold dungeon difficulty: names and UI text, entry level, the dungeon and boss
 * used, when the boss appears, the time limit, weather, small and big monster counts, rewards and
 * drop tables per monster kind. instance splits the row on '|' and assigns eighteen fields by
 * index, from 0 to 17.
 */
using System;
using System.Reflection;

/// <summary>
/// 金币副本配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class MoneyDungeonConfig
{
    public int id;  //ID
    public int lv;  //难度
    public string difficultyName;  //难度名称
    public string subName;  //副标题
    public int enterLevel;  //进入等级
    public int dunID;  //副本ID
    public int bossid;  //BOSS
    public float bossAppearTime;  //BOSS出现时间
    public float maxTime;  //限时
    public string weather;  //天气
    public int[][] smallMonNum;  //小怪数量
    public int[][] bigMonNum;  //大怪数量
    public string title;  //标题
    public string UIDesc;  //说明
    public int[][] rewards;  //奖励
    public int[][] smallMonDrop;  //小怪掉落
    public int[][] bigMonDrop;  //大怪掉落
    public int[][] bossDrop;  //BOSS掉落

    public static MoneyDungeonConfig instance(string str)
    {
        MoneyDungeonConfig config = new MoneyDungeonConfig();
        // The field order differs from IronDungeonSettingConfig even where member names match. For
        // example, dunID is index 5 in both, but title is index 12 here and 9 there, so rows for
        // one parser cannot be fed to the other.
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.lv = DataUtil.strToInt(arr[1]);
        config.difficultyName = DataUtil.strToStr(arr[2]);
        config.subName = DataUtil.strToStr(arr[3]);
        config.enterLevel = DataUtil.strToInt(arr[4]);
        config.dunID = DataUtil.strToInt(arr[5]);
        config.bossid = DataUtil.strToInt(arr[6]);
        config.bossAppearTime = DataUtil.strToFloat(arr[7]);
        config.maxTime = DataUtil.strToFloat(arr[8]);
        config.weather = DataUtil.strToStr(arr[9]);
        config.smallMonNum = DataUtil.strToIntArrs(arr[10]);
        config.bigMonNum = DataUtil.strToIntArrs(arr[11]);
        config.title = DataUtil.strToStr(arr[12]);
        config.UIDesc = DataUtil.strToStr(arr[13]);
        config.rewards = DataUtil.strToIntArrs(arr[14]);
        config.smallMonDrop = DataUtil.strToIntArrs(arr[15]);
        config.bigMonDrop = DataUtil.strToIntArrs(arr[16]);
        config.bossDrop = DataUtil.strToIntArrs(arr[17]);
        return config;
    }
}
