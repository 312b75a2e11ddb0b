/*
 * Describes a story dungeon star reward: for one chapter and mode, it gives the number of stars
 * needed and the rewards granted. instance reads five '|'-separated fields in the order id,
 * chapter, mode, stars, rewards.
 */
using System;
using System.Reflection;

/// <summary>
/// 剧情副本星级奖励配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class DramaDungeonRewardConfig
{
    public int id;  //ID
    public int chapter;  //章节
    public int mode;  //模式
    public int stars;  //需要星数
    public int[][] rewards;  //奖励

    public static DramaDungeonRewardConfig instance(string str)
    {
        DramaDungeonRewardConfig config = new DramaDungeonRewardConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.chapter = DataUtil.strToInt(arr[1]);
        config.mode = DataUtil.strToInt(arr[2]);
        config.stars = DataUtil.strToInt(arr[3]);
        config.rewards = DataUtil.strToIntArrs(arr[4]);
        return config;
    }
}
