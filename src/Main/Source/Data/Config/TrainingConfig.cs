/*
 * Parses a training tier row of five '|'-separated fields: tier, a power range as an int array,
 * finish hours, goods id and amount per hour. Fewer fields throw IndexOutOfRangeException.
 */
using System;
using System.Reflection;

/// <summary>
/// 练兵场数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class TrainingConfig
{
    public int lv; //段位
    public int[] powerRange; //战力范围
    public int finishHours; //完成时间
    public int goodsId; //单位时间的道具
    public int numPerHour; //每小时获得

    public static TrainingConfig instance(string str)
    {
        TrainingConfig config = new TrainingConfig();

        string[] arr = str.Split(new char[] { '|' });
        config.lv = DataUtil.strToInt(arr[0]);
        config.powerRange = DataUtil.strToIntArr(arr[1]);
        config.finishHours = DataUtil.strToInt(arr[2]);
        config.goodsId = DataUtil.strToInt(arr[3]);
        config.numPerHour = DataUtil.strToInt(arr[4]);

        return config;
    }
}
