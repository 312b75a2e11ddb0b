/*
 * Holds global gameplay constants, such as idle time after spawning, turn and move speeds, model
 * scales, monster spawn delays, auto-target and shooting ranges, and skill animation speed. They
 * are filled from one '|'-separated text row by instance.
 */
using System;
using System.Reflection;

/// <summary>
/// 常量配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class ConstantConfig
{
    public float bornIdleTime;  //出生待机时间
    public float animiMoveSpeedFactor;  //移动动画速度系数
    public float spinSpped;  //转身速度
    /// <summary>
    /// modelScale and monSpawnDelay are the only array members. Each comes from a single field
    /// parsed by DataUtil.strToFloatArr.
    /// </summary>
    public float[] modelScale;  //模型缩放
    public float[] monSpawnDelay;  //刷怪延迟
    public float moveSpeed;  //移动速度
    public float autoScane;  //自动索敌范围
    public float autoShootRange;  //自动射击范围
    public float userShootDistance;  //射击距离
    public float animiSkillSpeed;  //技能动画速度

    public static ConstantConfig instance(string str)
    {
        ConstantConfig config = new ConstantConfig();
        // Split keeps empty entries, so "a||b" gives three fields and later positions never shift.
        // The row needs at least ten fields, or arr[9] throws IndexOutOfRangeException. Any fields
        // after the tenth are ignored.
        string[] arr = str.Split(new char[] { '|' });
        config.bornIdleTime = DataUtil.strToFloat(arr[0]);
        config.animiMoveSpeedFactor = DataUtil.strToFloat(arr[1]);
        config.spinSpped = DataUtil.strToFloat(arr[2]);
        config.modelScale = DataUtil.strToFloatArr(arr[3]);
        config.monSpawnDelay = DataUtil.strToFloatArr(arr[4]);
        config.moveSpeed = DataUtil.strToFloat(arr[5]);
        config.autoScane = DataUtil.strToFloat(arr[6]);
        config.autoShootRange = DataUtil.strToFloat(arr[7]);
        config.userShootDistance = DataUtil.strToFloat(arr[8]);
        config.animiSkillSpeed = DataUtil.strToFloat(arr[9]);
        return config;
    }
}
