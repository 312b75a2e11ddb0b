/*
 * Maps a two-field '|'-separated row to a weapon id and its unlock level; a row without a '|'
 * throws IndexOutOfRangeException on arr[1].
 */
using System;
using System.Reflection;

/// <summary>
/// 武器解锁
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class WeaponUnlockConfig
{
    public int id;                 //武器ID
    public int unlock;             //解锁等级

    public static WeaponUnlockConfig instance(string str)
    {
        WeaponUnlockConfig config = new WeaponUnlockConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.unlock = DataUtil.strToInt(arr[1]);
        return config;
    }
}
