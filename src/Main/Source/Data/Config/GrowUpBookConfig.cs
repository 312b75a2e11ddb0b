/*
 * Builds a GrowUpBookConfig from one '|'-separated row by reading id, name, star level, quick UI
 * id and level type from fields 0 to 4; a shorter row throws IndexOutOfRangeException.
 */
using System;
using System.Reflection;

/// <summary>
/// 提升书数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class GrowUpBookConfig
{
    public int id;  //物品ID
    public string gName;  //道具名称
    public int starLv;  //星级
    public int goUiId;  //快捷UIID
    public int type;  //等级类型
    public GrowUpBookConfig()
    {

    }
    public static GrowUpBookConfig instance(string str)
    {
        GrowUpBookConfig config = new GrowUpBookConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.gName = DataUtil.strToStr(arr[1]);
        config.starLv = DataUtil.strToInt(arr[2]);
        config.goUiId = DataUtil.strToInt(arr[3]);
        config.type = DataUtil.strToInt(arr[4]);
        return config;
    }
}
