/*
 * Describes the materials needed for one floating cannon upgrade level. instance reads the level
 * from field 0 and a nested int array of materials from field 1.
 */
using System;
using System.Reflection;

/// <summary>
/// 浮游炮升级配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class FunnelGrowConfig
{
    public int lv;  //等级
    public int[][] material;  //材料

    public static FunnelGrowConfig instance(string str)
    {
        FunnelGrowConfig config = new FunnelGrowConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.lv = DataUtil.strToInt(arr[0]);
        config.material = DataUtil.strToIntArrs(arr[1]);
        return config;
    }
}
