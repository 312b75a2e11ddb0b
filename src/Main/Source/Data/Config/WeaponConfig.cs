/*
 * Holds a talent weapon or accessory definition and parses it from a '|'-separated row of
 * twenty-five positional fields mixing ints, floats, text and a jagged price array. The nested WHT
 * enum names the integer values that hitType holds.
 */
using System;
using System.Reflection;

/// <summary>
/// 天赋装备（武器）数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class WeaponConfig
{
    public int id;    //装备ID 
    public string name;     //装备名字
    public int wMain;       //天赋ID
    public int type;        //装备类型1武器 2配件
    public int quality;     //装备品阶
    public int iconID;      // 装备图标
    public string desc;     //技能描述
    public string get;      //获取途径
    public int powFactor;   //初始威力系数
    public int factorGrow;  //威力系数成长
    public int attack;      //初始攻击力
    public int strengGrow;  //强化成长
    public float shootDelay; //射击延时
    public int unlock;      //解锁等级-伙伴等级
    /// <summary>
    /// Filled from field 14 by DataUtil.strToIntArrs, so it is an array of int arrays rather than a
    /// single number.
    /// </summary>
    public int[][] price;   //金币价格-添加的是对应的道具（金币、钻石）
    public int hitType;     //命中类型
    public float exploseRange;  //爆炸范围
    public int destByHit;   //命中方式得速度
    public int model;   //所需模型
    public int effectRate;      //附加效果的概率
    public int effectID;        //效果ID
    public string effectName;       //效果名称
    public string effectDesc;       //描述
    public int hitBackRate;     //击退概率
    public float hitBackSpeed;          //击退速度
    /// <summary>
    /// Only LINE is given a value; CUT and EXPOSE take the next ones, 2 and 3. hitType is a plain
    /// int, so comparing it with these needs a cast such as (int)WHT.CUT.
    /// </summary>
    public enum WHT { LINE = 1, CUT, EXPOSE }//命中类型：直线、切割、爆炸（值按bulletAction判断的顺序）


    /// <summary>
    /// Reads indices 0 to 24 strictly in declaration order. A row missing any trailing field throws
    /// IndexOutOfRangeException, and a column added in the middle of the data shifts every later
    /// index here.
    /// </summary>
    public static WeaponConfig instance(string str)
    {
        WeaponConfig config = new WeaponConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.name = DataUtil.strToStr(arr[1]);
        config.wMain = DataUtil.strToInt(arr[2]);
        config.type = DataUtil.strToInt(arr[3]);
        config.quality = DataUtil.strToInt(arr[4]);
        config.iconID = DataUtil.strToInt(arr[5]);
        config.desc = DataUtil.strToStr(arr[6]);
        config.get = DataUtil.strToStr(arr[7]);
        config.powFactor = DataUtil.strToInt(arr[8]);
        config.factorGrow = DataUtil.strToInt(arr[9]);
        config.attack = DataUtil.strToInt(arr[10]);
        config.strengGrow = DataUtil.strToInt(arr[11]);
        config.shootDelay = DataUtil.strToFloat(arr[12]);
        config.unlock = DataUtil.strToInt(arr[13]);
        config.price = DataUtil.strToIntArrs(arr[14]);
        config.hitType = DataUtil.strToInt(arr[15]);
        config.exploseRange = DataUtil.strToFloat(arr[16]);
        config.destByHit = DataUtil.strToInt(arr[17]);
        config.model = DataUtil.strToInt(arr[18]);
        config.effectRate = DataUtil.strToInt(arr[19]);
        config.effectID = DataUtil.strToInt(arr[20]);
        config.effectName = DataUtil.strToStr(arr[21]);
        config.effectDesc = DataUtil.strToStr(arr[22]);
        config.hitBackRate = DataUtil.strToInt(arr[23]);
        config.hitBackSpeed = DataUtil.strToFloat(arr[24]);
        return config;
    }
}
