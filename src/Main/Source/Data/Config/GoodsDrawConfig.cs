/*
 * Describes one weighted entry in a draw pool: draw type, goods tier, weight and a reward array.
 * instance parses them from five '|'-separated fields.
 */
using System;
using System.Reflection;

/// <summary>
/// 抽奖配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class GoodsDrawConfig
{
    public int id;  //ID
    public int type;  //抽奖类型
    public int goodsLv;  //物品档次
    /// <summary>
    /// rate is stored only as a weight; this class does no selection.
    /// </summary>
    public int rate;  //权重
    public int[] reward;  //奖励

    public static GoodsDrawConfig instance(string str)
    {
        GoodsDrawConfig config = new GoodsDrawConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.type = DataUtil.strToInt(arr[1]);
        config.goodsLv = DataUtil.strToInt(arr[2]);
        config.rate = DataUtil.strToInt(arr[3]);
        config.reward = DataUtil.strToIntArr(arr[4]);
        return config;
    }
}
