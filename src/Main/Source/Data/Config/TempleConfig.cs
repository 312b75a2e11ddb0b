/*
 * Parses a temple stage row of ten '|'-separated fields into a TempleConfig. Reward and monster
 * lists become jagged int arrays, cHeight is a float, and the difficulty name, scene name and
 * sound are text.
 */
using System;
using System.Reflection;
/// <summary>
/// 神殿数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class TempleConfig
{
    public int id; //ID
    public int difficulty; //难度
    public int enterLevel; //进入等级
    public string difficultyName; //难度名称
    public int[][] reward; //奖励
    public string scenceName; //场景名称
    public int dungeonID; //副本ID
    public float cHeight; //心跳机的角色最低高度
    public string sound; //关卡背景音乐

    /// <summary>
    /// This field is declared last and is read from column 9, after sound. A row therefore needs
    /// all ten fields, or the read of arr[9] throws IndexOutOfRangeException.
    /// </summary>
    public int[][] monsters;    //怪物  2|2:3|1:4

    public TempleConfig() { }

    public static TempleConfig instance(string str)
    {
        TempleConfig config = new TempleConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.difficulty = DataUtil.strToInt(arr[1]);
        config.enterLevel = DataUtil.strToInt(arr[2]);
        config.difficultyName = DataUtil.strToStr(arr[3]);
        config.reward = DataUtil.strToIntArrs(arr[4]);
        config.scenceName = DataUtil.strToStr(arr[5]);
        config.dungeonID = DataUtil.strToInt(arr[6]);
        config.cHeight = DataUtil.strToFloat(arr[7]);
        config.sound = DataUtil.strToStr(arr[8]);
        config.monsters = DataUtil.strToIntArrs(arr[9]);
        return config;
    }
}
