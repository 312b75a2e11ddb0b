/*
 * Parses a weapon strengthen row of three '|'-separated fields into an int ID, a float multiplier
 * and an int price; shorter rows throw IndexOutOfRangeException.
 */
using System;
using System.Reflection;

/// <summary>
/// 武器强化数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class WeaponStrenPriceRate
{
    public int ID;                  //武器强化ID
    public float multiplying;      //倍数
    public int price;            //强化价格


    public static WeaponStrenPriceRate instance(string str)
    {
        WeaponStrenPriceRate config = new WeaponStrenPriceRate();
        string[] arr = str.Split(new char[] { '|' });
        config.ID = DataUtil.strToInt(arr[0]);
        config.multiplying = DataUtil.strToFloat(arr[1]);
        config.price = DataUtil.strToInt(arr[2]);
        return config;
    }
}
