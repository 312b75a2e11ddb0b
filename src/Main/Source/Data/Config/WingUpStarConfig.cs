/*
 * Parses a wing star-up row of three '|'-separated fields into a level, a jagged material array
 * from strToIntArrs and the exp that the material gives.
 */
using System;
using System.Reflection;

/// <summary>
/// 翅膀升星配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class WingUpStarConfig
{
    public int lv;  //等级
    public int[][] material;  //道具ID和材料数量
    public int exp;  //产生经验值

    public static WingUpStarConfig instance(string str)
    {
        WingUpStarConfig config = new WingUpStarConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.lv = DataUtil.strToInt(arr[0]);
        config.material = DataUtil.strToIntArrs(arr[1]);
        config.exp = DataUtil.strToInt(arr[2]);
        return config;
    }
}
