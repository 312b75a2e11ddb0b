/*
 * Plain data holders for the resource system: ResConfig pairs one asset entry with the bundle
 * entry that holds it, while ResInfo, BundleInfo and GameInfo only carry fields and have no logic
 * of their own.
 */
using UnityEngine;

/// <summary>
/// 资产配置：资产信息(res.txt的一项)和它所在的资产包信息(bundle.txt的一项)
/// </summary>
public class ResConfig
{
    public ResInfo rInfo;
    public BundleInfo bInfo;

    /// <summary>
    /// Either part is stored as given, null included.
    /// </summary>
    public ResConfig(ResInfo rInfo, BundleInfo bInfo)
    {
        this.rInfo = rInfo;
        this.bInfo = bInfo;
    }

    //bundle:所在资产包，单独的文件为空
    public static ResInfo createRInfo(string name, string path, string bundle, string file, string type)
    {
        ResInfo info = new ResInfo();
        info.name = name;
        info.path = path;
        info.file = file;
        info.type = type;
        return info;
    }
}

/// <summary>
/// res.txt中的一项：name资产名，path所在资产包名(或文件路径)，type资产类型，file工程内的文件
/// </summary>
public class ResInfo
{
    public string name;
    public string path;
    public string type;
    public string file;
}

/// <summary>
/// bundle.txt中的一项
/// </summary>
public class BundleInfo
{
    public string name;
    public string scene;
    public int level;
    public int buidlLevel;
    public int loadall;
    public int unload;
    public int version;
}

/// <summary>
/// gameInfo.json
/// </summary>
public class GameInfo
{
    public string svrUrl;
    public string resUrl;
    public string noticeUrl;
    public int infoVersion;
}
