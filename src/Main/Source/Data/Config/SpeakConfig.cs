/*
 * Builds a system message config from one '|'-separated text row, read in order as id, channel and
 * text.
 */
using System;
using System.Reflection;

/// <summary>
/// 系统发言配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class SpeakConfig
{
    public int id;  //ID
    public int channel;  //频道
    public string text;  //内容

    public static SpeakConfig instance(string str)
    {
        SpeakConfig config = new SpeakConfig();
        // The text is taken from the third field only, so a '|' inside the message would cut it
        // short.
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.channel = DataUtil.strToInt(arr[1]);
        config.text = DataUtil.strToStr(arr[2]);
        return config;
    }
}
