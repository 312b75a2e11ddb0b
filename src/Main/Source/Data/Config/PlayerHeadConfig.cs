/*
 * Parses a player head row from four '|'-separated fields: id, a level range as an int array, the
 * head id and a text description; shorter rows throw IndexOutOfRangeException.
 */
using System;
using System.Reflection;

/// <summary>
/// 玩家头像配置数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class PlayerHeadConfig
{
    public int id;  //ID
    public int[] lvRange;  //等级区间
    public int head; //头像ID
    public string desc; //描述
    
    public static PlayerHeadConfig instance(string str)
    {
        PlayerHeadConfig config = new PlayerHeadConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.lvRange = DataUtil.strToIntArr(arr[1]);
        config.head = DataUtil.strToInt(arr[2]);
        config.desc = DataUtil.strToStr(arr[3]);
        return config;
    }
}
