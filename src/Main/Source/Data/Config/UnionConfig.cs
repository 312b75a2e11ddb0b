/*
 * Builds a UnionConfig for one guild level from five integer fields in a '|'-separated row, read
 * by position from 0 to 4. A shorter row throws IndexOutOfRangeException.
 */
using System;
using System.Reflection;

/// <summary>
/// 公会数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class UnionConfig
{
    public int lv;  //等级
    public int limit; //人数上限
    public int resource; //人均资源上限
    public int cost; //升级消耗
    public int masterNum; //会长人数

    public UnionConfig()
    {

    }

    public static UnionConfig instance(string str)
    {
        UnionConfig config = new UnionConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.lv = DataUtil.strToInt(arr[0]);
        config.limit = DataUtil.strToInt(arr[1]);
        config.resource = DataUtil.strToInt(arr[2]);
        config.cost = DataUtil.strToInt(arr[3]);
        config.masterNum = DataUtil.strToInt(arr[4]);
        return config;
    }
}
