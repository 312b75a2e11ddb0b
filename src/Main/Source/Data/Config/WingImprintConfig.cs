/*
 * Parses a wing imprint row of five '|'-separated fields: id, attribute type, a value range as an
 * int array from strToIntArr, position and stage. Shorter rows throw IndexOutOfRangeException.
 */
using System;
using System.Reflection;

/// <summary>
/// 翅膀印星配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class WingImprintConfig
{
    public int id;  //ID
    public int attrType;  //生成属性类型
    public int[] attrValue;  //生成属性数值范围
    public int position;  //位置
    public int stage;      //主体阶数

    public static WingImprintConfig instance(string str)
    {
        WingImprintConfig config = new WingImprintConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.attrType = DataUtil.strToInt(arr[1]);
        config.attrValue = DataUtil.strToIntArr(arr[2]);
        config.position = DataUtil.strToInt(arr[3]);
        config.stage = DataUtil.strToInt(arr[4]);
        return config;
    }
}
