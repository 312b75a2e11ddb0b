/*
 * Describes one resource entry: name, path, type, bundle path, optional file path, version and
 * load level. The JSON constructor reads name, path and type from the node and takes version and
 * level from its BundleInfo. The other constructor takes every value directly, leaving level at 0
 * and bundleInfo null.
 */
using LitJson;
 
public  class ResConfigData {
    private string _resName;
    private string _path;
    private string _bounlderPath;
    private string _type;
    /// <summary>
    /// 文件相对路径，android模式下从该路径获取数据
    /// </summary>
    private string _filePath;
    private int _version;
    private int _level;

    private BundleInfo _bundleInfo;

    public ResConfigData(JsonData node, BundleInfo bundleInfo) {
        _resName = node["name"].ToString();
        _path = node["path"].ToString();
        // The bundle path defaults to the resource name and is replaced below only in the Android
        // file case.
        _bounlderPath = _resName;
        _type = node["type"].ToString();
        _level = bundleInfo.level;
        _version = bundleInfo.version;
        _bundleInfo = bundleInfo;
        // On Android with bundle loading turned off, resources come from the relative file path,
        // so the node must then have a file key, and the bundle path is cleared.
        if (!GameSetting.instance.loadResFromBundle && UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
            _filePath = node["file"].ToString();
            _bounlderPath = null;
        }
    }

 

    public ResConfigData(string resName, string path, string bp, string type,int version,string filePath) {
        _resName = resName;
        _path = path;
        _bounlderPath = bp;
        _type = type;
        _version = version;
        _filePath = filePath;
    }

    //----property get-----

    public string resName {
        get { return _resName; }
    }

    public string path {
        get { return _path; }
    }

    public string type {
        get { return _type; }
    }

    public int version {
        get { return _version; }
    }

    public int level {
        get { return _level; }
    }

    public string bounlderPath {
        get { return _bounlderPath; }
    }

    public BundleInfo bundleInfo {
        get { return _bundleInfo; }
    }

    public string filePath {
        get { return _filePath; }
    }
}
