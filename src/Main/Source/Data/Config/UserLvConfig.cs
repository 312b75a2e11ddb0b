/*
 * Parses a player level row into UserLvConfig by position from five '|'-separated fields: level,
 * required exp, hero level cap, a text function-open field and skill upgrade gold.
 */
using System;
using System.Reflection;

/// <summary>
/// 玩家等级数据
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class UserLvConfig
{
    public int lv;  //等级
    public int upExp;  //需求经验
    public int maxHeroLv;  //武将等级上限
    public string functionOpen;  //技能开放
    public int skillLvGold;  //技能升级消耗

    public static UserLvConfig instance(string str)
    {
        UserLvConfig config = new UserLvConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.lv = DataUtil.strToInt(arr[0]);
        config.upExp = DataUtil.strToInt(arr[1]);
        config.maxHeroLv = DataUtil.strToInt(arr[2]);
        config.functionOpen = DataUtil.strToStr(arr[3]);
        config.skillLvGold = DataUtil.strToInt(arr[4]);
        return config;
    }
}
