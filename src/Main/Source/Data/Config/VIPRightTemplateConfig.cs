/*
 * Builds one VIP right template from a six-field '|'-separated row: type, name, free count, total
 * count, a cost array and a text template.
 */
using System;
using System.Reflection;

/// <summary>
/// vip权限模板
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class VIPRightTemplateConfig
{
    public int type;  // 类型
    public string name;  //名称
    public int fCount;   //免费次数
    public int sumCount;  //总的次数
    /// <summary>
    /// An int array from field 4, parsed by strToIntArr, so it holds several diamond costs rather
    /// than one.
    /// </summary>
    public int[] cost;  //消耗钻石数
    public string template;  //文字内容模板

    public static VIPRightTemplateConfig instance(string str)
    {
        VIPRightTemplateConfig config = new VIPRightTemplateConfig();
        string[] arr = str.Split(new char[] { '|' });
        config.type = DataUtil.strToInt(arr[0]);
        config.name = DataUtil.strToStr(arr[1]);
        config.fCount = DataUtil.strToInt(arr[2]);
        config.sumCount = DataUtil.strToInt(arr[3]);
        config.cost = DataUtil.strToIntArr(arr[4]);
        config.template = DataUtil.strToStr(arr[5]);
        return config;
    }
}
