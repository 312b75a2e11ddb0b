/*
 * Describes one floating cannon: ID, name, type, quality, model and model scale, active and
 * passive skill ID arrays, a growth range and what breaking it down yields. instance reads ten
 * '|'-separated fields in this fixed order.
 */
using System;
using System.Reflection;

/// <summary>
/// 浮游炮配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class FunnelConfig
{
    public int id;  //ID
    public string name;  //名称
    public int type;  //类型
    public int quality;  //品质
    public int model;  //模型
    public float modleScale;  //模型缩放
    public int[] actSkill;  //主动技能
    public int[] passSkill;  //被动技能
    public int[] growRange;  //成长范围
    public int recycle;  //分解所得

    public static FunnelConfig instance(string str)
    {
        FunnelConfig config = new FunnelConfig();
        // Fields after the tenth are ignored. A row with fewer than ten fields throws
        // IndexOutOfRangeException.
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.name = DataUtil.strToStr(arr[1]);
        config.type = DataUtil.strToInt(arr[2]);
        config.quality = DataUtil.strToInt(arr[3]);
        config.model = DataUtil.strToInt(arr[4]);
        config.modleScale = DataUtil.strToFloat(arr[5]);
        config.actSkill = DataUtil.strToIntArr(arr[6]);
        config.passSkill = DataUtil.strToIntArr(arr[7]);
        config.growRange = DataUtil.strToIntArr(arr[8]);
        config.recycle = DataUtil.strToInt(arr[9]);
        return config;
    }
}
