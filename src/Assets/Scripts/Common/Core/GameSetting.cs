/*
 * Loads the game's settings once, on first access to instance, from the settings file in
 * StreamingAssets. Each "name=value" line sets the public field of that name by reflection. int[]
 * fields take comma lists, and other types go through Convert.ChangeType. A saved PlayerPrefs
 * value then overrides mobileLogin.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 游戏设置: 从StreamingAssets/gameSetting.txt读取, 每行"字段名=值"
/// </summary>
[Obfuscation(Exclude = true)]
public class GameSetting
{
    public const string FILE_NAME = "gameSetting.txt";

    private static GameSetting _instance;

    /// <summary>
    /// A file line takes effect only if its key matches one of these public field names exactly.
    /// </summary>
    public bool mobileLogin;          //sdk登录, 选服
    public bool isOffLine;            //离线, 不发协议
    public bool loadResFromBundle;    //从资源包加载
    public bool loadFromDataPath;     //从数据目录加载更新的资源
    public bool loadBundleAsync;
    public bool debugProto;           //打印收发的协议
    public int[] unDebugProto;        //不打印的协议
    public float maxWaitProto;        //等待回复的最长时间(秒)
    public bool autoDisconnect;
    public float autoDisconnectDelay;
    public bool protoRandomDelay;     //随机延迟处理收到的协议
    public float protoRandomDelayMax;
    public bool skipAllGuid;
    public bool autoShoot;
    public bool autoShootConst;
    public bool noSkillCD;
    public bool showHurtNum;
    public bool showFps;
    public bool cameraLimited;

    public static GameSetting instance
    {
        get
        {
            if (_instance == null)
            {
                GameSetting setting = new GameSetting();
                // _instance is assigned only after load returns, so if load throws, the next
                // access tries again.
                setting.load(Path.Combine(Application.streamingAssetsPath, FILE_NAME));
                _instance = setting;
            }
            return _instance;
        }
    }

    private void load(string path)
    {
        foreach (string line in File.ReadAllLines(path))
        {
            int idx = line.IndexOf('=');
            // Skips lines with no '=', lines starting with '=', and lines starting with '#'. For
            // "debugProto = true", the key is "debugProto" and the value is "true".
            if (idx <= 0 || line.StartsWith("#"))
            {
                continue;
            }
            FieldInfo field = GetType().GetField(line.Substring(0, idx).Trim());
            string value = line.Substring(idx + 1).Trim();
            if (field.FieldType == typeof(int[]))
            {
                // For example, "101, 102,,103" becomes [101, 102, 103]. Empty entries are dropped,
                // and int.Parse accepts the surrounding spaces.
                field.SetValue(this, Array.ConvertAll(value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), int.Parse));
            }
            else
            {
                // The invariant culture makes "0.5" parse the same way whatever the device's
                // locale is.
                field.SetValue(this, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            }
        }
        //调试面板设置的登录方式
        mobileLogin = PlayerPrefs.GetInt("mobilelogin", mobileLogin ? 1 : 0) == 1;
    }
}
