/*
 * Turns a buff row into a DataBuff by splitting on '|' and reading fourteen fields in declaration
 * order. Text columns go through DataUtil.strToStr, numbers through strToInt or strToFloat, and
 * the immunity and stacking columns through strToIntArr.
 */
using System;

/// <summary>
/// buff数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class DataBuff
{
    public int id;  //buffID
    public int effectID;  //特效ID(0为无特效)
    public int level;   //强度等级
    public string name;  //名称
    public int colorID;   //颜色序列
    public int type;  //buff类型
    public int calType; //计算类型 1 千分比 2 常量
    public float val; //数值
    public float valGrow;//数值成长
    public int[] defType; //免疫
    public float duration;  //buff持续时间(这也包括推杆后的对应时间，如石化)
    public int[] subBuff; //buf叠加数据
    public string flyStr;// 飘字显示
    public int flyColor;// 飘字颜色

    /// <summary>
    /// Each field index is fixed, with id at 0 and flyColor at 13, so a column added to the data
    /// needs every later index moved here; a row with fewer than fourteen fields throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static DataBuff instance(string str)
    {
        DataBuff config = new DataBuff();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.effectID = DataUtil.strToInt(arr[1]);
        config.level = DataUtil.strToInt(arr[2]);
        config.name = DataUtil.strToStr(arr[3]);
        config.colorID = DataUtil.strToInt(arr[4]);
        config.type = DataUtil.strToInt(arr[5]);
        config.calType = DataUtil.strToInt(arr[6]);
        config.val = DataUtil.strToFloat(arr[7]);
        config.valGrow = DataUtil.strToFloat(arr[8]);
        config.defType = DataUtil.strToIntArr(arr[9]);
        config.duration = DataUtil.strToFloat(arr[10]);
        config.subBuff = DataUtil.strToIntArr(arr[11]);
        config.flyStr = DataUtil.strToStr(arr[12]);
        config.flyColor = DataUtil.strToInt(arr[13]);
        return config;
    }
}
