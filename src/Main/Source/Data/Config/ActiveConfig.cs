/*
 * Builds one activity reward row from a '|' separated line: id, then the required activity, then
 * the reward field parsed as a jagged int array. ConfigData reads these rows from
 * ActiveConfig.txt.
 */
using System;
using System.Reflection;

/// <summary>
/// 活跃度奖励配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class ActiveConfig
{
    public int id;  //ID
    public int active;  //需要活跃度
    public int[][] reward;  //奖励

    public static ActiveConfig instance(string str)
    {
        ActiveConfig config = new ActiveConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.active = DataUtil.strToInt(arr[1]);
        config.reward = DataUtil.strToIntArrs(arr[2]);
        return config;
    }
}
