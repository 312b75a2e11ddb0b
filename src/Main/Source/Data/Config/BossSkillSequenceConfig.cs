/*
 * Builds one boss skill sequence record from a single '|'-separated text row, mapping six
 * positional fields onto an id, a boss id, two int arrays parsed by DataUtil.strToIntArr and two
 * float intervals.
 */
using System;
using System.Reflection;

/// <summary>
/// boss技能序列配置数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class BossSkillSequenceConfig
{
    public int id; //id
    public int bossID; //boss_id
    public int[] triggerHPPercentage; //hpRange来触发
    public int[] skills; //技能序列
    public float intervalPerSkill; // 每个技能之间的间隔
    public float intervalPerSequence; // 每个技能序列之间的间隔

    public BossSkillSequenceConfig()
    {
    }

    /// <summary>
    /// Reads arr[0] to arr[5] by fixed index, so a row with fewer than six fields throws
    /// IndexOutOfRangeException, while extra trailing fields are ignored.
    /// </summary>
    public static BossSkillSequenceConfig instance(string str)
    {
        BossSkillSequenceConfig config = new BossSkillSequenceConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.bossID = DataUtil.strToInt(arr[1]);
        config.triggerHPPercentage = DataUtil.strToIntArr(arr[2]);
        config.skills = DataUtil.strToIntArr(arr[3]);
        config.intervalPerSkill = DataUtil.strToFloat(arr[4]);
        config.intervalPerSequence = DataUtil.strToFloat(arr[5]);
        return config;
    }
}
