/*
 * Builds one global parameter row from a '|' separated line; getCommonConfig in ConfigData finds
 * it by id.
 */
using System;
using System.Reflection;

/// <summary>
/// 全局配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class CommonConfig
{
    public int id;  //ID
    public int[] p2;  //参数2
    public string p4;  //参数4
    public float p5;  //参数5
    public float[] p6;  //参数6

    public static CommonConfig instance(string str)
    {
        CommonConfig config = new CommonConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.p2 = DataUtil.strToIntArr(arr[1]);
        // Field positions do not follow the name suffixes: the third field fills p4 and the fourth
        // fills p5.
        config.p4 = DataUtil.strToStr(arr[2]);
        config.p5 = DataUtil.strToFloat(arr[3]);
        config.p6 = DataUtil.strToFloatArr(arr[4]);
        return config;
    }
}
