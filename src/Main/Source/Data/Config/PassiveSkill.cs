/*
 * Describes one passive skill and parses it from a '|'-separated row of twenty-one positional
 * fields, with buffs and subSkill as int arrays and name, desc and wEff as text. FunnelData looks
 * these records up through GameData to build its skill list. When it computes hp, att or def, it
 * reads only type, calType and val from each record.
 */
using System;
using System.Reflection;

/// <summary>
/// 被动技能数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class PassiveSkill
{
    public int id; //技能ID
    public int icon; //技能图标
    public string name; //技能名称
    /// <summary>
    /// FunnelData.calPassiveSkill compares this value with the stat it is computing, passing 1 for
    /// att, 2 for def and 3 for hp. It skips the skill on any mismatch.
    /// </summary>
    public int type; //技能类型
    public int calType; //技能计算类型
    public float val; //技能影响的值
    public float growVal; //技能影响的值成长
    public int rate; //技能影响万分比
    public int growRate; //技能影响概率成成长
    public int maxBound; //技能影响上限
    public int growMaxBound; //技能影响的上限成长
    public string desc; //技能描述
    public int pLv; //技能开放等级
    public int[] buffs; //技能附加的buff
    public int skillTree; //技能所属的技能树 1buff 2属性 3api 
    public int learnLv; //学习等级
    public int learnGold; //钱
    public int fight; //战力增量
    public int fightGrow; //战力成长
    public int[] subSkill; //子技能数据（触发后产生的新的技能写在这里）
    public string wEff; //生效条件


    public PassiveSkill() { }

    /// <summary>
    /// Reads indices 0 through 20 in order; a row missing any of them throws
    /// IndexOutOfRangeException, and columns past index 20 are ignored.
    /// </summary>
    public static PassiveSkill instance(string str)
    {
        PassiveSkill config = new PassiveSkill();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.icon = DataUtil.strToInt(arr[1]);
        config.name = DataUtil.strToStr(arr[2]);
        config.type = DataUtil.strToInt(arr[3]);
        config.calType = DataUtil.strToInt(arr[4]);
        config.val = DataUtil.strToFloat(arr[5]);
        config.growVal = DataUtil.strToFloat(arr[6]);
        config.rate = DataUtil.strToInt(arr[7]);
        config.growRate = DataUtil.strToInt(arr[8]);
        config.maxBound = DataUtil.strToInt(arr[9]);
        config.growMaxBound = DataUtil.strToInt(arr[10]);
        config.desc = DataUtil.strToStr(arr[11]);
        config.pLv = DataUtil.strToInt(arr[12]);
        config.buffs = DataUtil.strToIntArr(arr[13]);
        config.skillTree = DataUtil.strToInt(arr[14]);
        config.learnLv = DataUtil.strToInt(arr[15]);
        config.learnGold = DataUtil.strToInt(arr[16]);
        config.fight = DataUtil.strToInt(arr[17]);
        config.fightGrow = DataUtil.strToInt(arr[18]);
        config.subSkill = DataUtil.strToIntArr(arr[19]);
        config.wEff = DataUtil.strToStr(arr[20]);
        return config;
    }
}
