/*
 * Loads the game's resources and keeps them in memory, whether they are loose files, asset
 * bundles, or single assets looked up by name. initConfig starts a chain of callbacks. It reads
 * gameInfo.json, bundle.txt and res.txt, then opens the dp1 and pre bundles and shows the
 * preloading UI. Next come the SDK checks, which may clear copies in the persistent data folder,
 * and a comparison against the server's version, which can download newer bundles. The chain ends
 * in callInitedConfig, which sets the manager as configured and fires initConfigCallback. After
 * that, load and getRes look first in _caches (loaded assets) and then in _boundles (open
 * bundles); otherwise they request the data through a CallbackLoader. In-memory bundle creation
 * and the timed bundle unloading finish only inside update(), so the owner must call update()
 * regularly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ResManager
{

	/// <summary>
	/// Completion callback for load and loadByConfig; the caller's param object is handed back
	/// unchanged.
	/// </summary>
	public delegate void LoadFinish (object asset, object param);
	public delegate void LoadError (string error, object param);

    /// <summary>
    /// Progress callback; assetProcess and bundleResProccess forward the loader's progress value to
    /// it.
    /// </summary>
    public delegate void LoadProcess(float process, object param);

	public const int UI_LEVEL = 0;
	public const int PRELOAD_LEVEL = 1;
	public const int FIGHT_LEVEL = 2;
    public const int UI_ICON = 3;

    /// <summary>
    /// Type names matched against ResInfo.type in assetLoaded2 and getTypeByTypeStr; RES_ASSBUNDLE
    /// is only checked in assetLoaded2's switch.
    /// </summary>
    private const string RES_TYPE_IMAGE = "UnityEngine.Texture2D";
    private const string RES_TYPE_PREFAB = "UnityEngine.GameObject";
    private const string RES_TYPE_TXT = "UnityEngine.TextAsset";
    private const string RES_TYPE_AUDIO = "UnityEngine.AudioClip";
    private const string RES_ASSBUNDLE = "assetbundle";

	public string svrUrl = "http://192.168.1.10/webtool/sl.json";

    //资产包文件的偏移路径
	private string _fileUrlHead = "file://";
    /// <summary>
    /// Prefix that getFullPath adds on Android; getFullPath first checks for it so a path that
    /// already starts with it is left as is.
    /// </summary>
    private string _androidFileUrlHead = "jar:file://";

	/// <summary>
	/// Set by the constructor and ending with "/", so file names such as bundle.txt can be appended
	/// directly.
	/// </summary>
	private static string _streamingURL;
    private static string _dataURL;

	/// <summary>
	/// Starts equal to _streamingURL; getFullPath and initConfig build bundle and gameInfo paths
	/// from it.
	/// </summary>
	private static string _baseURL;
    public static string StreamingURL
    {
        get
        {
            return _streamingURL;
        }
    }
    public static string BaseURL
    {
        get
        {
            return _baseURL;
        }
        private set
        {
            _baseURL = value;
        }
    }
    public static string convertPathCurPlatm(string path) {
        string url=null;
        if (Application.platform == RuntimePlatform.Android)
        {
            url = "jar:file://" + path;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = path;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor
                || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            url = "file://" + path;
        }
        return url;
    }

	private static string _httpURL;
    private string _bdFileName = "bundle.txt";
    private string _gInfoFileName = "gameInfo.json";
    private string _resFileName = "res.txt";
    
    /// <summary>
    /// Bundle names that update() unloads in one batch each time its three-second timer runs out.
    /// </summary>
    private List<string> _nextUnloadBd=new List<string>();

	/// <summary>
	/// One entry of _boundles or _caches. getRes refreshes lastCallTime (realtimeSinceStartup) when
	/// a cached asset is hit. level copies the bundle's level when the entry is added.
	/// </summary>
	private class ResLoadInfo {
		public object res;

		public float lastCallTime;

		public int level;
	}

	private static ResManager _instance;

	/// <summary>
	/// Created lazily on first access; the constructor it runs also resets the static URL roots.
	/// </summary>
	public static ResManager instance {
		get{ 
			if (_instance == null) {
				_instance = new ResManager();
			}
			return _instance;
		}
		private set{ 
			_instance = value;
		}
	}

	/// <summary>
	/// Sets the streaming and persistent URL roots, points _baseURL at streaming assets and creates
	/// the empty bundle, cache and loader collections. The queue loader receives this instance.
	/// </summary>
	public ResManager ()
	{
        if (Application.platform == RuntimePlatform.Android)
        {
            _streamingURL = string.Format("{0}/", Application.streamingAssetsPath);
        }
        else {
            _streamingURL = string.Format("{0}/", Application.streamingAssetsPath);
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            _dataURL = string.Format("{0}/", Application.persistentDataPath);
        }
        else {
            _dataURL = string.Format("{0}/", Application.persistentDataPath);
        }
		_baseURL = _streamingURL;
        _httpURL = "file://E:/httptest/";
		_boundles = new Dictionary<string,ResLoadInfo> ();
		_caches = new Dictionary<string,ResLoadInfo> ();
		_abrList = new List<ResABRequest> ();
		_loaders = new List<CallbackLoader> ();
		_bundleLoaders = new List<BundleLoader> ();

        _queueLoader = new ResQueueLoader(this);
	}

	/// <summary>
	/// Stays null until bundle.txt has been parsed in editorResLoadedHndler; the server copy
	/// replaces it after an update.
	/// </summary>
	public BundleInfo[] bundleInfo {
        get
        {
            return _bundleInfo;
        }
	}

	/// <summary>
	/// Invoked once, from callInitedConfig, after the configuration is ready.
	/// </summary>
	public  SimpleDelegate.VoidDelegate initConfigCallback;
    //资产信息是否初始化过
	public  bool initedConfig{
        get
        {
            return _initedConfig;
        }
        private set
        {
            _initedConfig = value;
        }
	}

    public GameInfo gameInfo
    {
        get
        {
            return _gameInfo;
        }
    }

    /// <summary>
    /// Logs game time elapsed since the previous checkpoint and starts a new one; initConfig sets
    /// the first baseline.
    /// </summary>
    private void logcheckTime(string mes)
    {
        Debug.Log(mes + " time:" + (Time.time - _logCheckTime));
        _logCheckTime = Time.time;
    }

	/// <summary>
	/// Starts the asynchronous setup chain; every later step runs from a load callback. A call
	/// after setup has finished returns without doing anything.
	/// </summary>
	public void initConfig ()
	{
        _logCheckTime = Time.time;
		//将资产信息缓冲加载
		if (_initedConfig) {
			return;
		}


      

        Debug.Log(Application.streamingAssetsPath+"\n"+Application.dataPath+"\n"+Application.persistentDataPath);


        //不从资产包里读取资产信息
        //初始化gameInfo
        ResConfig gInfoRConfig = new ResConfig(
            ResConfig.createRInfo(
                "gameInfo",
                _baseURL+_gInfoFileName,
                string.Empty,
                "Assets/StreamingAssets/gameInfo.json",
                RES_TYPE_TXT
                ),
            null
            );

        loadByConfig(gInfoRConfig, editorGameInfoloadedHandler);
	}
    //编辑器模式资产信息各种初始化的套路
    private void editorGameInfoloadedHandler(object res, object info)
    {
        string gInfoSttr = res.ToString();
        Debug.Log("game info:" + gInfoSttr);

        _gameInfo = JsonMapper.ToObject<GameInfo>(gInfoSttr);
        
        if (System.IO.File.Exists(_dataURL + "gameInfo.json"))
        { 
            string dInfoStr=System.IO.File.ReadAllText(_dataURL + _gInfoFileName);
            Debug.Log("data info: "+dInfoStr);
            _dataInfo = JsonMapper.ToObject<GameInfo>(dInfoStr);
        }

        svrUrl = _gameInfo.svrUrl;
        _httpURL = _gameInfo.resUrl;
        string bdFilePath = _streamingURL + _bdFileName;
        // bundle.txt is read from the persistent folder only when that copy's infoVersion is newer
        // and loadFromDataPath is on. Example: shipped 3 and data 5 reads the data copy; shipped 5
        // and data 5 keeps streaming assets.
        if (_dataInfo != null && _gameInfo.infoVersion < _dataInfo.infoVersion && GameSetting.instance.loadFromDataPath)
        {
            bdFilePath = _dataURL + _bdFileName;
        }

        //初始化bdunleInfo
        ResConfig bdRConfig = new ResConfig(
            ResConfig.createRInfo(
                "bundle_config",
                bdFilePath,
                string.Empty,
                "Assets/StreamingAssets/bundle.txt",
                RES_TYPE_TXT
                ),
            null
            );

        loadByConfig(bdRConfig, editorResLoadedHndler);
    }
    /// <summary>
    /// Parses bundle.txt into _bundleInfo, then picks res.txt from the same folder using the same
    /// version rule.
    /// </summary>
    private void editorResLoadedHndler(object res, object info) {
        //load assetBoundle....
        _bundleInfo = JsonMapper.ToObject<BundleInfo[]>(res.ToString());
        string resFilePath = _streamingURL + _resFileName;
        if (_dataInfo != null && _gameInfo.infoVersion < _dataInfo.infoVersion && GameSetting.instance.loadFromDataPath)
        {
            resFilePath = _dataURL + _resFileName;
        }
        //初始化resConfig
        ResConfig resRConfig = new ResConfig(
            ResConfig.createRInfo(
                "res_config",
                resFilePath,
                string.Empty,
                "Assets/StreamingAssets/res.txt",
                RES_TYPE_TXT
                ),
            null
            );

        loadByConfig(resRConfig, editorResLoadedHndler2);
    }

    /// <summary>
    /// Pairs every entry in res.txt with its bundle, then opens dp1. loadBundl returns through
    /// editorResLoadedHandler3 when the bundle comes over WWW, and through
    /// editorResLoadedHandler3_1 from update() when it is read from memory.
    /// </summary>
    private void editorResLoadedHndler2(object res, object info)
    {
        logcheckTime("local info inited ");
        _resConfig2 = createResConfigList(res.ToString(), _bundleInfo);

        //load pre
        BundleInfo bInfo = getBundleByName("dp1", _bundleInfo);
        loadBundl(bInfo, new CallbackLoader.LoaderCallBack(editorResLoadedHandler3), null, null, new CallbackLoader.BundleFileCallBack(editorResLoadedHandler3_1));
    }

    /// <summary>
    /// Parses res.txt and matches each ResInfo.path exactly against bundle names. An entry with no
    /// matching bundle is kept with a null bInfo and a warning; later level and name queries skip
    /// such entries.
    /// </summary>
    private List<ResConfig> createResConfigList(string resStr, IList<BundleInfo> bds)
    {
        float time = Time.time;
        ResInfo[] resInfos = JsonMapper.ToObject<ResInfo[]>(resStr);
        List<ResConfig> rcs = new List<ResConfig>();
        for (int i = 0; i < resInfos.Length; ++i)
        {
            ResConfig rc = new ResConfig(resInfos[i], getBundleInfoAsset(resInfos[i].path, bds));
            if (rc.bInfo == null)
            {
                Debug.LogWarning("res binfo is null res:" + rc.rInfo.name);
            }
            rcs.Add(rc);
        }
        time = Time.time - time;
        Debug.Log("parse resconifg time:" + time);
        return rcs;
    }

    /// <summary>
    /// WWW path for dp1. On error the warning is the only outcome, and setup goes no further.
    /// </summary>
    private void editorResLoadedHandler3(WWW www, object info)
    {
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("dp1 loaded fail:" + www.error);
        }else {
            logcheckTime("dp1 loaded ");
            editorResLoadedHandler3_2(www.assetBundle, info);
        }
    }
    /// <summary>
    /// Memory path for dp1, called from update() once the AssetBundleCreateRequest is done.
    /// </summary>
    private void editorResLoadedHandler3_1(AssetBundleCreateRequest rq, object info) {
        editorResLoadedHandler3_2(rq.assetBundle,info);
    }
    /// <summary>
    /// Both load paths for dp1 end here. The bundle stays open in _boundles so getRes can read from
    /// it; releasing bd_ui later unloads it. An ArialFont prefab, if present, becomes NGUI's
    /// default font before the pre bundle is requested.
    /// </summary>
    private void editorResLoadedHandler3_2(AssetBundle ab, object info) {
        //缓存
        addResToCache("dp1", ab, 1, _boundles);

        //init font
        GameObject fontObj = ab.Load("ArialFont") as GameObject;
        if (fontObj != null)
        {
            UILabel.DefaultFont = fontObj.GetComponent<UIFont>();
        }
        else
        {
            Debug.LogWarning("can not load arialfont");
        }

        BundleInfo bInfo = getBundleByName("pre", _bundleInfo);
        loadBundl(bInfo, new CallbackLoader.LoaderCallBack(editorResLoadedHndler4), null, null, new CallbackLoader.BundleFileCallBack(editorResLoadedHandler4_1));
    }
    /// <summary>
    /// WWW path for the pre bundle; an error only logs and halts setup.
    /// </summary>
    private void editorResLoadedHndler4(WWW www, object info)
    {
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("pre load ui error:"+www.error);
        }
        else
        {
            logcheckTime("pre loaded ");
            AssetBundle ab = www.assetBundle;

            editorResLoadedHandler4_2(ab, info);
        }
    }
    private void editorResLoadedHandler4_1(AssetBundleCreateRequest rq, object info) {
        editorResLoadedHandler4_2(rq.assetBundle, info);
    }
    /// <summary>
    /// Puts the preloading prefab under the UI root and starts its loading display. Unload(false)
    /// then frees the bundle but keeps the instantiated objects. The pre bundle is never stored in
    /// _boundles.
    /// </summary>
    private void editorResLoadedHandler4_2(AssetBundle ab, object info) {
        Debug.Log("loaded pre ui");


        //加载预加载场景
        GameObject preObj = ab.Load("pre_ui_pre_preloading", typeof(GameObject)) as GameObject;
        GameObject preNgui = NGUITools.AddChild(UIManager.instance.uiParent,preObj);
        PreLoading preLoad = preNgui.GetComponent<PreLoading>();
        preLoad.showObj(0);
        preLoad.autoLoading(true);

        ab.Unload(false);

        UIManager.instance.preLoading = preLoad;

        checkSdkInit();
		
	}

    /// <summary>
    /// Does nothing until the preloading UI exists. With SDK login on a device, initState 0 shows a
    /// waiting message and 2 shows a failure message, and both stop here. Any other state, the
    /// Windows editor, or having no SDK login moves on to checkUpdate.
    /// </summary>
    public void checkSdkInit()
    {
        if (UIManager.instance.preLoading == null)
        {
            return;
        }
        if (GameSetting.instance.mobileLogin)//需要sdk
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {//如果在编辑器则跳过sdk相关步骤
                checkUpdate();
            }
            else if (FNSdkCallbackUnity.initState == 0)
            {
                UIManager.instance.preLoading._loadingMes.text = "sdk初始化中";
            }
            else if (FNSdkCallbackUnity.initState == 2)
            {
                UIManager.instance.preLoading._loadingMes.text = "sdk初始化失败,按返回退出";
            }
            else
            {
                checkUpdate();
            }
        }
        else
        {
            checkUpdate();
        }
    }

    /// <summary>
    /// On a device with SDK login this only asks the SDK to check for updates and does not continue
    /// by itself. The next step is the public sdkUpOK.
    /// </summary>
    private void checkUpdate() {
        if (GameSetting.instance.mobileLogin)
        {//如果需要sdk
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {//如果在编辑器则跳过sdk相关步骤
                sdkUpOK();
            }
            else
            {
                UIManager.instance.preLoading._loadingMes.text = "检测sdk更新中";
                FNSdk.Instance().CheckUpdate();
            }
        }
        else {
            sdkUpOK();
        }
    }

    /// <summary>
    /// Example: shipped infoVersion 4 with data copy 4 (or none) goes to copyAsset when
    /// loadFromDataPath is on. Shipped 4 with data 6 keeps the persistent files and skips straight
    /// ahead.
    /// </summary>
    public void sdkUpOK()
    {
        if ((_dataInfo == null || _gameInfo.infoVersion >= _dataInfo.infoVersion) && GameSetting.instance.loadFromDataPath)
        {
            copyAsset();
        }
        else
        {//不用从数据目标拷贝资产包
            initedConfigAndCopyedAsset();
        }
    }
    /// <summary>
    /// When the data copy is newer, it becomes _gameInfo, so the server comparison and download URL
    /// use it. Without loadFromDataPath there is no server check and setup ends here.
    /// </summary>
    private void initedConfigAndCopyedAsset() {
        logcheckTime("initedconfig adn copy asset ");
        if (GameSetting.instance.loadFromDataPath)
        {
            if (_dataInfo != null && _dataInfo.infoVersion > _gameInfo.infoVersion)
            {
                _gameInfo = _dataInfo;
            }
            checkUpdateAsset();
        }
        else
        {
            callInitedConfig();
        }
    }

    /// <summary>
    /// Builds the persistent-folder file names. Each bundle gets ".unity3d" if its scene field is
    /// non-empty and ".assetbundle" otherwise, and the three config files are added at the end.
    /// </summary>
    void copyAsset()
    {
        List<BundleInfo> binfos = new List<BundleInfo>(_bundleInfo);
        _needLoadBds = new List<string>();
        for (int i = 0; i < _bundleInfo.Length; ++i)
        {
            BundleInfo bInfo = _bundleInfo[i];
            string exString = bInfo.scene != null && bInfo.scene.Length > 0 ? ".unity3d" : ".assetbundle";
            _needLoadBds.Add(bInfo.name+exString);
        }
        _needLoadBds.Add(_bdFileName);
        _needLoadBds.Add(_resFileName);
        _needLoadBds.Add(_gInfoFileName);

        // Deletes the persistent copy of every listed file so later loads fall back to streaming
        // assets. File.Delete does not treat a missing file as an error.
        if (_dataInfo == null || _dataInfo.infoVersion <= _gameInfo.infoVersion)
        {
            UIManager.instance.preLoading._loadingMes.text = "dele data file";
            Debug.Log("dele data file");
            for (int i = 0; i < _needLoadBds.Count; ++i)
            {
                System.IO.File.Delete(_dataURL + _needLoadBds[i]);
            }
            initedConfigAndCopyedAsset();
        }
        else
        {
            copyNext();
        }
    }
    /// <summary>
    /// Copies one file per call. The name is popped from the front of the list and kept in
    /// _curBdFileName, because loadedCopyBd needs it to know where to write.
    /// </summary>
    private void copyNext()
    {
        if (_needLoadBds.Count <= 0)
        {
            Debug.Log("copy res to data finish");
            initedConfigAndCopyedAsset();
        }
        else
        {
            string bdName = _needLoadBds[0];
            _needLoadBds.RemoveAt(0);
            _curBdFileName = bdName;
            string tempUrl = _streamingURL + _curBdFileName;
            UIManager.instance.preLoading._loadingMes.text = "copy bd:" + bdName;
            loadSimple(tempUrl, loadedCopyBd);
        }
    }
    /// <summary>
    /// Writes the downloaded bytes under _dataURL and moves on to the next file. Either kind of
    /// failure leaves a message on the preloading UI and ends the chain.
    /// </summary>
    private void loadedCopyBd(WWW www, object info)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            try
            {
                
                System.IO.File.WriteAllBytes(_dataURL + _curBdFileName, www.bytes);

                www.Dispose();
            }
            catch (Exception e)
            {
                UIManager.instance.preLoading._loadingMes.text = "cotyp res copy error:" + e.Message;
                return;
            }
            copyNext();
           
        }
        else
        {
            UIManager.instance.preLoading._loadingMes.text = "copy res load error:" + www.error;
        }
    }
    /// <summary>
    /// Linear exact-name search; returns null when no bundle matches.
    /// </summary>
    private BundleInfo getBundleInfoAsset(string bName, IList<BundleInfo> bunds)
    {
        for (int i = 0; i < bunds.Count; ++i)
        {
            if (bName == bunds[i].name)
            {
                return bunds[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Fetches the server's gameInfo.json from the resUrl of the current _gameInfo.
    /// </summary>
    private void checkUpdateAsset()
    {
        string svrUrl = _gameInfo.resUrl + _gInfoFileName;
        loadSimple(svrUrl,loadedSvrInfo);
    }
    /// <summary>
    /// Only a strictly greater server infoVersion starts a download, beginning with the server's
    /// bundle.txt. An equal or lower version finishes setup. A failed request leaves an error
    /// message and stops.
    /// </summary>
    private void loadedSvrInfo(WWW www,object info)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            _svrGameInfo = JsonMapper.ToObject<GameInfo>(www.text);
            Debug.Log("svr info :" + www.text);
            if (_svrGameInfo.infoVersion > _gameInfo.infoVersion)
            {//版本号不一致则更新
                //更新info文件....
                loadSimple(_gameInfo.resUrl+_bdFileName,loadedSvrBDInfo);
            }
            else
            {
                callInitedConfig();
            }
        }
        else
        {
            UIManager.instance.preLoading._loadingMes.text = "获取更新信息失败,按返回退出！\n错误信息：" + www.error;
        }
    }
    /// <summary>
    /// Queues each server bundle that is new, or whose version is higher than the local entry.
    /// Example: local bd_ui version 2 against server 3 queues bd_ui.assetbundle. The three config
    /// files always come last, so res.txt is parsed after _svrBundInfos is known.
    /// </summary>
    private void loadedSvrBDInfo(WWW www, object info)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            _svrBundInfos = JsonMapper.ToObject<BundleInfo[]>(www.text);
            _needLoadBds = new List<string>();
            for (int i = 0; i < _svrBundInfos.Length; ++i)
            {
                BundleInfo bInfoNew = _svrBundInfos[i];
                BundleInfo bInfoOld = getBundleByName(bInfoNew.name, _bundleInfo);
                if (bInfoOld==null||bInfoOld.version<bInfoNew.version)
                {//资产包有更新
                    string filename = bInfoNew.scene != null && bInfoNew.scene.Length > 0 ? bInfoNew.name + ".unity3d" : bInfoNew.name + ".assetbundle";
                    _needLoadBds.Add(filename);
                }
            }
            _needLoadBds.Add(_bdFileName);
            _needLoadBds.Add(_resFileName);
            _needLoadBds.Add(_gInfoFileName);
            updateLoadNext();
        }
        else
        {
            UIManager.instance.preLoading._loadingMes.text = "获取更新信息失败：" + www.error;
        }
    }
    /// <summary>
    /// Downloads one queued file per call. When the queue is empty, the server bundle list,
    /// resource list and game info replace the local ones, and setup finishes.
    /// </summary>
    private void updateLoadNext()
    {
        if (_needLoadBds.Count <= 0)
        {
            Debug.Log("update download res to data finish");
            _bundleInfo = _svrBundInfos;
            _resConfig2 = _svrResConfig;
            _gameInfo = _svrGameInfo;
            callInitedConfig();
        }
        else
        {
            if (_curBdFileName != null)
            {
                logcheckTime("update bd " + _curBdFileName);
            }
            string bdName = _needLoadBds[0];
            _needLoadBds.RemoveAt(0);
            _curBdFileName = bdName;
            // Downloads from the resUrl of the current _gameInfo; the server's game info replaces
            // it only after the last file.
            string tempUrl = _gameInfo.resUrl + _curBdFileName;
            UIManager.instance.preLoading._loadingMes.text = "更新资源:"+bdName;
            Debug.Log("downn load res:" + _curBdFileName);
            loadSimple(tempUrl, updateLadedBD);
        }
    }
    /// <summary>
    /// Writes each download into the persistent folder. res.txt is also parsed right away against
    /// the server bundle list into _svrResConfig. A write failure or download error shows a message
    /// and stops the queue.
    /// </summary>
    private void updateLadedBD(WWW www, object info)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            try
            {
                System.IO.File.WriteAllBytes(_dataURL + _curBdFileName, www.bytes);
                if (_curBdFileName == _resFileName)
                {
                    _svrResConfig = createResConfigList(www.text, _svrBundInfos);
                }
                www.Dispose();
            }
            catch (Exception e)
            {
                UIManager.instance.preLoading._loadingMes.text = "复制更新包" + _curBdFileName + "到本地失败,按返回退出！\n错误信息：" + e.Message;
                return;
            }

            updateLoadNext();
        }
        else
        {
            UIManager.instance.preLoading._loadingMes.text = "更新包" + _curBdFileName + "失败,按返回退出！\n错误信息:" + www.error;
        }
    }

    /// <summary>
    /// Builds the name lookup used by getResConfigByName2; if two entries share a name, the later
    /// one wins. Only then is the manager marked as configured and the callback run.
    /// </summary>
    private void callInitedConfig() {
        logcheckTime("update bd ok");
        _resConfigDic = new Dictionary<string, ResConfig>();
        for (int i = 0; i < _resConfig2.Count; ++i) {
            _resConfigDic[_resConfig2[i].rInfo.name] = _resConfig2[i];
        }
        initedConfig=true;
        if (initConfigCallback!=null) {
            initConfigCallback();
        }
    }

	/// <summary>
	/// Queues every unopened, unreleased bundle whose level equals lv.
	/// </summary>
	public void loadAssetBoundle (int lv, ResQueueLoader.QueueLoadFinish finish, object info, bool release, bool starQueueLoadNow = true) {
		loadeAsseboundleAtP (1, lv, null, finish, info, release, starQueueLoadNow);
	}
    /// <summary>
    /// Same as loadAssetBoundle, but matches the bundle's buidlLevel.
    /// </summary>
    public void loadAssetBoundleBuildLv(int lv, ResQueueLoader.QueueLoadFinish finish, object info, bool release, bool starQueueLoadNow = true)
    {
        loadeAsseboundleAtP(2, lv, null, finish, info, release, starQueueLoadNow);
    }
    /// <summary>
    /// Same again, but matches bundles by name against bdNames; lv is ignored.
    /// </summary>
    public void loadAssetBoundleByNames(List<string> bdNames, ResQueueLoader.QueueLoadFinish finish, object info, bool release, bool starQueueLoadNow = true)
    {
        loadeAsseboundleAtP(3, 0, bdNames, finish, info, release, starQueueLoadNow);
    }

    /// <summary>
    /// propty picks the match rule (1 level, 2 build level, 3 name list). One ResConfig is kept per
    /// bundle: three resources in one matching bundle give a single queue entry. Bundles already
    /// open or released are skipped. If nothing is left, finish(null, info) runs at once; otherwise
    /// the entries are queued and loading starts only when starQueueLoadNow is true.
    /// </summary>
    void loadeAsseboundleAtP( int propty, int v, List<string> bdNames,ResQueueLoader.QueueLoadFinish finish, object info, bool release, bool starQueueLoadNow) {
        List<ResConfig> resList = new List<ResConfig>();

        for (int i = 0; i < _resConfig2.Count; ++i)
        {
            if (_resConfig2[i].bInfo == null)
            {
                Debug.LogWarning("can not find res's bd :" + _resConfig2[i].rInfo.name);
            }else if (( (propty == 1 && _resConfig2[i].bInfo.level == v)||( propty==2&&_resConfig2[i].bInfo.buidlLevel == v )||(propty==3&&(bdNames!=null&&bdNames.Contains(_resConfig2[i].bInfo.name))) ))
            {
                if (!_boundles.ContainsKey(_resConfig2[i].bInfo.name)&&!_releaseBds.Contains(_resConfig2[i].bInfo.name))
                {
                    bool has = false;
                    for (int j = 0; j < resList.Count; ++j)
                    {
                        if (resList[j].bInfo.name == _resConfig2[i].bInfo.name)
                        {
                            has = true;
                            break;
                        }
                    }
                    if (!has)
                    {
                        resList.Add(_resConfig2[i]);
                    }
                }
            }
        }
        
        if (resList.Count <= 0)
        {
            if (finish != null)
            {
                finish(null, info);
            }
        }
        else
        {
            foreach (ResConfig rc in resList)
            {
                _queueLoader.addResData(rc);
            }
            if (starQueueLoadNow)
            {
                _queueLoader.startLoad(finish,info);
            }
        }
		
	}

    /// <summary>
    /// Callback-shaped wrapper that releases the bundle of the loaded config into the asset cache.
    /// </summary>
    private void bdLvLoadOne(string k, ResConfig config, object res, object info)
    {
        loadBundlSource(config.bInfo.name);
    }

	/// <summary>
	/// Releases, through loadBundlSource, every unreleased bundle whose loadall equals the
	/// argument. Always returns 0.
	/// </summary>
	public int loadAllUI (int loadAll) {//load_all==1为每次加载ui栈都加载的部分,发生在init界面
		
		for (int i = 0; i < _bundleInfo.Length; ++i) {
			if (_bundleInfo [i].loadall == loadAll&&!_releaseBds.Contains(_bundleInfo[i].name)) {
                loadBundlSource(_bundleInfo[i].name);
            }
		}
        
		return 0;
	}
    /// <summary>
    /// Returns lists that run in parallel: bds[i] is a bundle name, and the i-th inner list holds
    /// the names of that bundle's configured resources. The ref argument is replaced by a new list.
    /// </summary>
    public List<List<string>> getResReleaseNameByLoadLv(int loadAll,ref List<string> bds){
        List<List<string>> strss = new List<List<string>>();
        bds = new List<string>();
        for (int i = 0; i < _bundleInfo.Length; ++i) {
            if (_bundleInfo[i].loadall == loadAll&&!_releaseBds.Contains(_bundleInfo[i].name))
            {
                string bdName = _bundleInfo[i].name;
                bds.Add(bdName);
                List<string> rss = new List<string>();
                for (int j = 0; j < _resConfig2.Count; ++j)
                {
                    if (_resConfig2[j].bInfo != null && _resConfig2[j].bInfo.name == bdName)
                    {
                        rss.Add(_resConfig2[j].rInfo.name);
                    }
                }
                strss.Add(rss);
            }
        }
        return strss;
    }
    /// <summary>
    /// Loads every configured asset of an open bundle into _caches, then closes the bundle. A
    /// failing asset is logged and skipped. Unload(false) keeps the loaded assets, and adding the
    /// name to _releaseBds makes later bundle loads skip it. Nothing happens if bundle loading is
    /// off, the bundle was released already, or it is not open.
    /// </summary>
    private int loadBundlSource(string bdName) {
        Debug.Log("realease bd:" + bdName);
        if (!GameSetting.instance.loadResFromBundle)
        { 
            return 0;
        }

        if (_releaseBds.Contains(bdName))
        {
            return 0;
        }
        float timer = Time.time;
        string bundleName = bdName;
        if (!_boundles.ContainsKey(bdName)) {
            Debug.LogWarning("can not find bd in cach:" + bdName);
            return 0;
        }
        ResLoadInfo rinfo = _boundles [bundleName];
		AssetBundle bundle = rinfo.res as AssetBundle;
		for (int i = 0; i < _resConfig2.Count; ++i) {
			if(_resConfig2[i].bInfo != null && _resConfig2[i].bInfo.name==bundleName){
                try
                {
                    object res = bundle.Load(_resConfig2[i].rInfo.name, getTypeByTypeStr(_resConfig2[i].rInfo.type));
                    addResToCache(_resConfig2[i].rInfo.name, res, _resConfig2[i].bInfo.level, _caches);
                }catch(Exception e){
                    SimpleDebug.Warning("load bund "+bdName+"res  error ,res:"+ _resConfig2[i].rInfo.name+",msg:"+e.Message,SimpleDebug.WarnigLevel.Default);
                }
			}
		}

        _boundles.Remove(bundleName);
        bundle.Unload(false);
        _releaseBds.Add(bdName);
        Debug.Log("release "+bdName+" time:" + (Time.time - timer));

        // Releasing bd_ui also closes the dp1 bundle opened during setup.
        if (bdName == "bd_ui")
        {
            unLoadBoundle("dp1",false);
        }
        return 0;
	}
    /// <summary>
    /// Copies one named asset from an open bundle into _caches and leaves the bundle open.
    /// </summary>
    public void saveCache(string bdName, string resName)
    {
        string bundleName = bdName;
        if (!_boundles.ContainsKey(bdName))
        {
            Debug.LogWarning("can not find bd in cach:" + bdName);
            return;
        }
        ResLoadInfo rinfo = _boundles[bundleName];
        AssetBundle bundle = rinfo.res as AssetBundle;
        for (int i = 0; i < _resConfig2.Count; ++i)
        {
            if (_resConfig2[i].bInfo != null && _resConfig2[i].bInfo.name == bundleName&&_resConfig2[i].rInfo.name==resName)
            {
                try
                {
                    object res = bundle.Load(_resConfig2[i].rInfo.name, getTypeByTypeStr(_resConfig2[i].rInfo.type));
                    addResToCache(_resConfig2[i].rInfo.name, res, _resConfig2[i].bInfo.level, _caches);
                }
                catch (Exception e)
                {
                    SimpleDebug.Warning("load bund " + bdName + "res  error ,res:" + _resConfig2[i].rInfo.name + ",msg:" + e.Message, SimpleDebug.WarnigLevel.Default);
                }
            }
        }
    }

    /// <summary>
    /// Removes the bundle from _boundles and unloads it; with force true, Unity also unloads the
    /// objects loaded from it. A bundle that is not open is ignored.
    /// </summary>
    public void unLoadBoundle(string bdName, bool force = false) {
        string bundleName = bdName;
        if (!_boundles.ContainsKey(bundleName))
        {
            return;
        }
        ResLoadInfo rinfo = _boundles[bundleName];
        _boundles.Remove(bundleName);
        AssetBundle bundle = rinfo.res as AssetBundle;
        bundle.Unload(force);
    }

    /// <summary>
    /// Unloads every open bundle whose unload field equals the argument.
    /// </summary>
    public void unLoadBoundleByUnload(int unLoad, bool force = false) {
        for (int i = 0; i < _bundleInfo.Length; ++i)
        {
            if(_bundleInfo[i].unload==unLoad){
                unLoadBoundle(_bundleInfo[i].name, force);
            }
        }
    }

    /// <summary>
    /// Keys are collected first and removed afterwards, because a Dictionary cannot be changed
    /// while it is being enumerated. Cached assets without a known config stay in the cache. The
    /// objects are dropped from the cache but not destroyed.
    /// </summary>
    public void removeCachByUnload(int unload)
    {
        List<string> tbds = new List<string>();
        foreach (var temp in _caches)
        {
            ResConfig rc=null;
            _resConfigDic.TryGetValue(temp.Key, out rc);
            if (rc != null && rc.bInfo != null && rc.rInfo != null && rc.bInfo.unload == unload)
            {
                tbds.Add(temp.Key);
            }
        }
        for (int i = 0; i < tbds.Count; ++i)
        {
            _caches.Remove(tbds[i]);
        }
    }

    public AssetBundle getBoundle(string bd)
    {
        if (!_boundles.ContainsKey(bd))
        {
            return null;
        }
        ResLoadInfo rinfo = _boundles[bd];
        return rinfo.res as AssetBundle;
    }
	
	BundleInfo getBundleByName(string name, IList<BundleInfo> bundles){
		foreach(BundleInfo bi in bundles){
			if(bi.name.Equals(name)){
				return bi;
			}
		}
		return null;
	}

	/// <summary>
	/// The dictionary is used only when the list passed in is _resConfig2 and callInitedConfig has
	/// built it; a miss there returns null without a warning. Any other list gets a linear search
	/// that warns on a miss.
	/// </summary>
	ResConfig getResConfigByName2(string name, IList<ResConfig> configs){
		if (_resConfigDic != null && configs == _resConfig2) {
			if (_resConfigDic.ContainsKey(name)) {
				return _resConfigDic [name];
			}else{
				return null;
			}
		}
		foreach (ResConfig rc in configs) {
			if (rc.rInfo.name.Equals (name)) {
				return rc;
			}
		}
		SimpleDebug.Warning ("can not find resconfig "+ name, SimpleDebug.WarnigLevel.Default);
		return null;
	}
	
	/// <summary>
	/// Open asset bundles keyed by bundle name.
	/// </summary>
	private Dictionary<string,ResLoadInfo> _boundles;
	/// <summary>
	/// Loaded assets keyed by resource name.
	/// </summary>
	private Dictionary<string,ResLoadInfo> _caches;

    private List<CallbackLoader> _loaders;//下载器
    private List<BundleLoader> _bundleLoaders;//assetbundle加载器
    private List<ResABRequest> _abrList;//正在异步加载的资产包请求

    private BundleInfo[] _bundleInfo;	

	/// <summary>
	/// One entry per res.txt record. The server copy replaces it after an update, and _resConfigDic
	/// is built from it in callInitedConfig.
	/// </summary>
	private List<ResConfig> _resConfig2;
    private Dictionary<string, ResConfig> _resConfigDic;
	
	/// <summary>
	/// An empty key is ignored, and an existing key is overwritten with a fresh timestamp.
	/// </summary>
	private void addResToCache (string key, object res, int level, Dictionary<string,ResLoadInfo> dict) {
		if (string.IsNullOrEmpty (key)) {
			return;
		}
		ResLoadInfo rinfo=new ResLoadInfo();
		rinfo.res=res;
		rinfo.lastCallTime=Time.realtimeSinceStartup;
		rinfo.level = level;
		dict [key] = rinfo;
	}
	
	/// <summary>
	/// Removes the asset from the cache and destroys it if it is a Unity object; unknown names are
	/// ignored.
	/// </summary>
	public void delRes (string resName) {
		if (_caches.ContainsKey (resName)) {
			ResLoadInfo rinfo=_caches [resName];
			_caches.Remove (resName);
			object resobj=rinfo.res;
			if(resobj is UnityEngine.Object){
				UnityEngine.Object.Destroy(resobj as UnityEngine.Object);
			}
		}
	}

	/// <summary>
	/// Starts at 0, so the first update() call runs the unload batch and sets the next run three
	/// seconds later.
	/// </summary>
	private float _nextUnloadBdEndTime;

    /// <summary>
    /// A hit from getRes calls finish right away, without a null check, so callers must pass one.
    /// An unknown name returns without calling error. Anything else goes to loadByConfig.
    /// </summary>
    public void load(string resName, LoadFinish finish, object param=null, LoadError error=null, LoadProcess process=null) {
        if (!_initedConfig)
        {
            SimpleDebug.Assert(false, "ResManager has not inited");
            return;
        }
        object resultRes = getRes(resName);
        if (resultRes != null)
        {
            finish(resultRes, param);
        }else{
            ResConfig rc = getResConfigByName2(resName, _resConfig2);
            if (rc == null)
            {
                return;
            }
            loadByConfig(rc, finish, param, error, process);
        }
    }
    /// <summary>
    /// Looks in _caches first and refreshes the entry's timestamp. Next it tries the open bundle of
    /// the resource, loading synchronously; that result is not cached. Returns null before setup,
    /// for unknown names, or when the bundle is not open.
    /// </summary>
    public object getRes(string resName)
    {
        if (!_initedConfig) {
            SimpleDebug.Assert(false, "ResManager has not inited");
            return null;
        }
        ResLoadInfo rinfo = null;
        ResLoadInfo rbdinfo = null;
        ResConfig rc = getResConfigByName2(resName, _resConfig2);
        if (rc == null)
        {
            Debug.LogWarning("Can't find Res:"+resName);
            return null;
        }
        _caches.TryGetValue(rc.rInfo.name, out rinfo);
        if (rinfo != null)
        {
            rinfo.lastCallTime = Time.realtimeSinceStartup;
            return rinfo.res;
        }
        if (rc.bInfo != null)
        {
            _boundles.TryGetValue(rc.bInfo.name, out rbdinfo);
        }
        if (rbdinfo != null)
        {
            AssetBundle abd = rbdinfo.res as AssetBundle;
            if (abd.Contains(rc.rInfo.name))
            {
                AssetBundleRequest ar;
                object source = abd.Load(rc.rInfo.name,getTypeByTypeStr(rc.rInfo.type));
                return source;
            }
            else
            {
                if (!string.IsNullOrEmpty(rc.rInfo.name))
                {
                    SimpleDebug.Warning(rc.bInfo.name + " bundle not contain " + rc.rInfo.name, SimpleDebug.WarnigLevel.Default);
                }
                return null;
            }
            
        }
        return null;
    }

    public void loadSimple(string url, CallbackLoader.LoaderCallBack finish, object param = null, CallbackLoader.LoaderCallBack process = null)
    {
        
        if (GameSetting.instance.loadFromDataPath&&Application.platform==RuntimePlatform.WindowsEditor&&url.Substring(1,2)==":/")
        {
            url = _fileUrlHead + url;
        }
        CallbackLoader l = getLoadingLoader(url);
        l.load(url, finish, param, process);
    }
    /// <summary>
    /// If a persistent copy of the bundle exists, it is read into memory and queued for update(),
    /// which reports through bCallBack only. Otherwise it is fetched from streaming assets over WWW
    /// and reports through finish. Callers pass both callbacks because either path may be taken.
    /// </summary>
    public void loadBundl(BundleInfo bundle, CallbackLoader.LoaderCallBack finish, object param = null, CallbackLoader.LoaderCallBack process = null, CallbackLoader.BundleFileCallBack bCallBack=null) {
        
        string exsnString=bundle.scene != null && bundle.scene.Length > 0 ? ".unity3d" : ".assetbundle";
        if (GameSetting.instance.loadFromDataPath && System.IO.File.Exists(_dataURL + bundle.name + exsnString))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(_dataURL + bundle.name + exsnString);
            AssetBundleCreateRequest br = AssetBundle.CreateFromMemory(bytes);
            ResABRequest rq=new ResABRequest(br,null,null,param, bCallBack);
            _abrList.Add(rq);
        }
        else
        {
            string tUrl = _streamingURL + bundle.name + exsnString;

            if (Application.platform == RuntimePlatform.WindowsEditor && tUrl.Substring(1, 2) == ":/")
            {
                tUrl = _fileUrlHead + tUrl;
            }
            CallbackLoader l = getLoadingLoader(tUrl);
            string url = tUrl;
            l.load(url, finish, param, process);
        }
    }
    /// <summary>
    /// With loadFromDataPath, the local path is the persistent copy of the bundle, or rInfo.path
    /// for a loose file; it is used only if it is under _dataURL and exists. Loose text is read
    /// synchronously. Anything else becomes an in-memory bundle that update() completes. All other
    /// cases download from getFullPath.
    /// </summary>
    public void loadByConfig(ResConfig config,LoadFinish finish,object param=null, LoadError error=null, LoadProcess process=null) {
        if (GameSetting.instance.loadFromDataPath)
        {
            string path = config.bInfo != null ? _dataURL + config.bInfo.name + (config.bInfo.scene!=null&&config.bInfo.scene.Length>0?".unity3d":".assetbundle") : config.rInfo.path;

            if (path.StartsWith(_dataURL) && System.IO.File.Exists(path))
            {
                Debug.Log("load from data path:" + path);

                if (config.rInfo.type == RES_TYPE_TXT && config.bInfo == null)
                {//如果是文本类型
                    object source = null;
                    source = System.IO.File.ReadAllText(path);

                    if (finish != null)
                    {
                        finish(source, param);
                    }
                }
                else
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(path);
                    AssetBundleCreateRequest bundel = AssetBundle.CreateFromMemory(bytes);
                    ResABRequest rabr = new ResABRequest(bundel, config, finish, param);
                    _abrList.Add(rabr);
                }
                return;
            }
        }
        

		string url = getFullPath (config);


        string qurl = url;
        CallbackLoader l = getLoadingLoader(qurl);
        // Slot order here is what assetLoaded2 and assetProcess read back: config, finish, error,
        // process, then the caller's param.
        object [] qparam = new object[5];
        qparam[0] = config;
        qparam[1] = finish;
        qparam[2] = error;
        qparam[3] = process;
        qparam[4] = param;
        l.load(qurl, assetLoaded2, qparam, assetProcess);
    }
    /// <summary>
    /// Handles the WWW result of loadByConfig. A loose file is converted by its declared type. A
    /// bundled resource opens its bundle in _boundles unless one is already open, and is then
    /// resolved through getRes.
    /// </summary>
    private void assetLoaded2(WWW www, object param)
    {
        object[] ps = param as object[];
        ResConfig config = ps[0] as ResConfig;
        LoadFinish finish = ps[1] as LoadFinish;
        LoadError error = ps[2] as LoadError;
        object param0 = ps[4];
        if (!string.IsNullOrEmpty(www.error))
        {
            SimpleDebug.Warning(config.rInfo.name + " path: " + getFullPath(config) + " loaded error:" + www.error+" url:"+www.url, SimpleDebug.WarnigLevel.Default);
            if (error != null)
            {
                error(www.error, param0);
            }
        }
        else
        {
            if (www.isDone)
            {
                object res = null;
                
                if (config.bInfo == null)
                {
                    switch (config.rInfo.type)
                    {
                        case RES_TYPE_IMAGE:
                            res = www.texture;
                            break;
                        case RES_TYPE_PREFAB:
                            res = www.assetBundle.mainAsset;
                            break;
                        case RES_TYPE_TXT:
                            res = www.text;
                            break;
                        case RES_TYPE_AUDIO:
                            res = www.audioClip;
                            break;
                        case RES_ASSBUNDLE:
                            res = www.assetBundle;
                            break;
                        default:
                            // An unknown type tries text first, then texture, then audio, then the
                            // bundle's main asset, keeping the first non-null one.
                            if (www.text != null)
                            {
                                res = www.text;
                            }
                            else if (www.texture != null)
                            {
                                res = www.texture;
                            }
                            else if (www.audioClip != null)
                            {
                                res = www.audioClip;
                            }
                            else if (www.assetBundle != null && www.assetBundle.mainAsset != null)
                            {
                                res = www.assetBundle.mainAsset;
                            }
                            break;
                    }

                    if (finish != null)
                    {
                        finish(res, param0);
                    }
                }
                else
                {
                    ResLoadInfo ri=null;
                    _boundles.TryGetValue(config.bInfo.name, out ri);
                    if (ri == null)
                    {
                        addResToCache(config.bInfo.name, www.assetBundle, config.bInfo.level, _boundles);
                    }
                    res = getRes(config.rInfo.name);
                    // Bundles whose unload value is 11 copy the resolved asset into _caches and
                    // close the bundle at once.
                    if (config.bInfo.unload == 11)
                    {//局部加载
                        addResToCache(config.rInfo.name, res, config.bInfo.level, _caches);
                        unLoadBoundle(config.bInfo.name, false);
                    }
                    if (finish != null)
                    {
                        finish(res, param0);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Only adds to the queue; nothing loads until startQueueLoad.
    /// </summary>
    public void addQueueLoad(string resName){
		_queueLoader.addRes (resName);
	}
	public void startQueueLoad(ResQueueLoader.QueueLoadFinish finisHandler,object info=null, ResQueueLoader.QueueLoadProcess processHandler=null){
		_queueLoader.startLoad (finisHandler, info, processHandler);
	}
    public void loadqueue(string[] resNames, ResQueueLoader.QueueLoadFinish finisHandler, object info = null, ResQueueLoader.QueueLoadProcess processHandler = null)
    {
        
        foreach (string resName in resNames)
        {
            _queueLoader.addRes(resName);
        }

        _queueLoader.startLoad(finisHandler, info, processHandler);
    }
    
    /// <summary>
    /// bounlderPath can be a format string whose {0} is filled with bpIndex. The seven-slot param
    /// array is read back by bundleResLoaded and bundleResProccess by position.
    /// </summary>
    private void loadResInBundle( ResConfigData config, AssetBundle bundle, LoadFinish finish,object param=null, LoadError error=null, LoadProcess process=null,string pathIndex=null, string bpIndex=null){
        if (!GameSetting.instance.loadBundleAsync)
        {
            SimpleDebug.Log("loadBundleAsync is fale, but enter loadResInBundle");
        }

		string bPath = config.bounlderPath;

		if (bpIndex != null) {
			bPath=string.Format(config.bounlderPath,bpIndex);
		}
		BundleLoader l = getLoadingBundle (bPath, bundle);

        object [] qparam = new object[7];
        qparam[0] = config;
        qparam[1] = finish;
        qparam[2] = error;
        qparam[3] = process;
        qparam[4] = param;
        qparam[5] = pathIndex;
        qparam[6] = bpIndex;

        l.load(bPath, bundle, getTypeByTypeStr(config.type), bundleResLoaded, qparam, bundleResProccess);

    }
    /// <summary>
    /// A null request counts as failure and goes to the error callback. Otherwise the asset is
    /// cached under its resource name before finish runs.
    /// </summary>
    private void bundleResLoaded(AssetBundleRequest request, object param)
    {
        object[] ps = param as object[];
        ResConfigData config = ps[0] as ResConfigData;
        LoadFinish finish = ps[1] as LoadFinish;
        LoadError error = ps[2] as LoadError;
        object param0 = ps[4];
        string resname = config.resName;
        if (request == null)
        {
            SimpleDebug.Log("load erro:" + resname, SimpleDebug.LogType.Default);
            if (error != null)
            {
                error("load error:" + resname, param0);
            }
        }
        else
        {

            object res = request.asset;

            addResToCache(resname, res, config.level, _caches);
            if (finish != null)
            {
                finish(res, param0);
            }
        }
    }
    private void bundleResProccess(AssetBundleRequest request, object param)
    {
        object[] ps = param as object[];
        LoadProcess process = ps[3] as LoadProcess;
        object param0 = ps[4];
        if (process != null)
        {
            process(request.progress, param0);
        }
    }

	/// <summary>
	/// Returns the open bundle stored under the key, or null.
	/// </summary>
	private UnityEngine.AssetBundle getBundleInfoAsset (string uri) {
        ResLoadInfo rinfo = null;
		_boundles.TryGetValue(uri, out rinfo);
		if (rinfo != null) {
			return rinfo.res as AssetBundle;
		}
		return null;
	}

	/// <summary>
	/// Maps a type name from res.txt to the type passed to AssetBundle.Load. MonoScript entries
	/// load as TextAsset, and unknown names default to GameObject.
	/// </summary>
	private Type getTypeByTypeStr(string typeStr){
		switch (typeStr){
		case RES_TYPE_IMAGE:
			return typeof(Texture2D);
		case RES_TYPE_PREFAB:
			return typeof(GameObject);
		case RES_TYPE_TXT:
			return typeof(TextAsset);
		case "UnityEditor.MonoScript":
			return typeof(TextAsset);
		case RES_TYPE_AUDIO:
			return typeof(AudioClip);
		case "UnityEngine.RuntimeAnimatorController":
			return typeof(RuntimeAnimatorController);
        case "UnityEngine.Object":
            return typeof(UnityEngine.Object);
		default:
			return typeof(GameObject);
		}
	}
	
	
	private void assetProcess (WWW www, object param) {
		object[] ps = param as object[];
		LoadProcess process = ps [3] as LoadProcess;
        object param0 = ps[4];
		if (process != null) {
			process (www.progress, param0);
		}
	}


	/// <summary>
	/// Reuses a loader only if its WWW is still downloading the same URL, so requests for one URL
	/// share one download. Otherwise a new loader is registered, and update() drops it once it is
	/// finished.
	/// </summary>
	private CallbackLoader getLoadingLoader (string url) {
		foreach (CallbackLoader l in _loaders) {
			if (!l.isFinished&&l.www != null&&!l.www.isDone&&l.curUrl()!=null&&url.Equals(l.curUrl()) ) {
				return l;
			}
		}
		CallbackLoader ld=new CallbackLoader ();
		_loaders.Add (ld);
		return ld;
	}
    
    /// <summary>
    /// Reuses a bundle loader that matches the same path and bundle; otherwise registers a new one.
    /// </summary>
    private BundleLoader getLoadingBundle(string bundlePath,AssetBundle bundle)
    {
        foreach (BundleLoader bl in _bundleLoaders)
        {
            if (bl.isEqual(bundlePath, bundle))
            {
                return bl;
            }
        }
        BundleLoader bdl = new BundleLoader();
        _bundleLoaders.Add(bdl);
        return bdl;
    }

    private string getFullPath(ResConfig config)
    {
        string path = config.bInfo != null ? _baseURL + config.bInfo.name + (config.bInfo.scene != null && config.bInfo.scene.Length > 0 ? ".unity3d" : ".assetbundle") : config.rInfo.path;
        if (isWinMode())
        {
            if (!path.StartsWith(_fileUrlHead))
            {
                path = _fileUrlHead + path;
            }
        }
        else if (Application.platform == RuntimePlatform.Android && !path.StartsWith(_androidFileUrlHead))
        {
            path = _androidFileUrlHead + path;
        }
        return path;
    }

	/// <summary>
	/// Runs each frame. Loaders are walked by index, and finished ones are removed without moving
	/// the index. A finished memory request whose config has a bundle stores the bundle and
	/// resolves its resource. The request is taken out of the list before its callbacks run.
	/// rFinish gets the resource (null for loadBundl requests), and rFinish2 gets the raw request.
	/// </summary>
	public void update(){
		int idx = 0;
		while (idx < _loaders.Count) {
			_loaders[idx].update();
			if(_loaders[idx].isFinished){
				_loaders.RemoveAt(idx);
				continue;
			}
			++idx;
		}

        idx = 0;
        while (idx < _bundleLoaders.Count)
        {
            _bundleLoaders[idx].update();
            if (_bundleLoaders[idx].isFinished)
            {
                _bundleLoaders.RemoveAt(idx);
                continue;
            }
            ++idx;
        }

        idx = 0;
        while (idx < _abrList.Count)
        {
            if (_abrList[idx].request.isDone)
            {
                ResABRequest tr = _abrList[idx];
                object res = null;
                if (tr.rConfig != null && tr.rConfig.bInfo != null)
                {
                    addResToCache(tr.rConfig.bInfo.name, tr.request.assetBundle, tr.rConfig.bInfo.level, _boundles);
                    res = getRes(tr.rConfig.rInfo.name);
                }
                
                _abrList.RemoveAt(idx);
                if (tr.rFinish != null)
                {
                    tr.rFinish(res, tr.rParam);
                }
                if (tr.rFinish2 != null)
                {
                    tr.rFinish2(tr.request, tr.rParam);
                }
                continue;
            }
            ++idx;
        }

		//update unload pre assetbundle
		if (Time.time > _nextUnloadBdEndTime) {
			_nextUnloadBdEndTime=Time.time+3;
            // Walks backwards so that RemoveAt does not shift entries that have not been visited
            // yet.
            for (int i = _nextUnloadBd.Count - 1; i >= 0; i -=1 )
            {
                unLoadBoundle(_nextUnloadBd[i], false);
                _nextUnloadBd.RemoveAt(i);
            }
		}
	}

    private void DeleteFile(string path, string name)
    {
        System.IO.File.Delete(path + "//" + name);
    }

    /// <summary>
    /// Returns false, after logging, when the copy throws.
    /// </summary>
    private bool fileCopy(string p1,string p2,bool overWrite)
    {
        bool succ = false;
        try
        {
            System.IO.File.Copy(p1, p2, overWrite);
            succ = true;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("file copy error:" + e.Message);
        }
        return succ;
    }

    private string readTxt(string path,SimpleDelegate.StrDelegate func=null)
    {
        Debug.Log("try to read txt :"+path);
        string str = null;
        try
        {
            str = System.IO.File.ReadAllText(path);
        }
        catch (Exception e)
        {
            Debug.LogWarning("loaf file error:" + e.Message);
        }
        if (str == null)
        {
            try
            {
                string path2 = path.Replace("jar:file://", string.Empty);
                str = System.IO.File.ReadAllText(path2);
            }
            catch (Exception e)
            {
                Debug.LogWarning("loaf file error:" + e.Message);
            }
        }
        if (str == null)
        {//用www读取
            this.loadSimple(path, loadedStr, func);
            return null;
        }
        if (func != null)
        {
            func(str);
        }
        return str;
    }
    private void loadedStr(WWW www, object info)
    {
        SimpleDelegate.StrDelegate func = info as SimpleDelegate.StrDelegate;
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            func(www.text);
        }
        else
        {
            func(null);
        }
    }

	/// <summary>
	/// Writes the bytes only when the file does not exist yet; an existing file is left unchanged.
	/// </summary>
	private void CreateModelFile(string path, string name, byte[] info, int length)
    {
        System.IO.FileInfo t = new System.IO.FileInfo(path + "//" + name);
        System.IO.Stream sw;
        if (!t.Exists)
        {
            sw = t.Create();
        }
        else
        {
            return;
        }
        sw.Write(info, 0, length);
        sw.Close();
        sw.Dispose();
    }
    /// <summary>
    /// Creates the file or appends to it, adding info as one line.
    /// </summary>
    private void CreateFile(string path, string name, string info)
    {
        System.IO.FileInfo t = new System.IO.FileInfo(path + "//" + name);
        System.IO.StreamWriter sw;
        if (!t.Exists)
        {
            sw = t.CreateText();
        }
        else
        {
            sw = t.AppendText();
        }
        sw.WriteLine(info);
        sw.Close();
        sw.Dispose();
    }
    /// <summary>
    /// Returns the whole file as a string, or null after logging if opening or reading fails.
    /// </summary>
    private string LoadFile(string path)
    {
        string str = null;
        System.IO.StreamReader sr = null;
        try
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(path);
            System.IO.FileStream fs = fi.OpenRead();
            sr = new System.IO.StreamReader(fs);
            str = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("open " + path + " error:" + e.Message);
            return null;
        }
        return str;
    }


    /// <summary>
    /// 临时
    /// </summary>
    /// <returns></returns>
    private bool isWinMode()
    {
        return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
    }

    #region 临时目录手动建立
    private static Dictionary<string, int> dv;
    private static Dictionary<string, int> dw;
    #endregion

    private List<string> _needUpdataRes;
    private bool _initedConfig = false;

    /// <summary>
    /// Shared queue behind addQueueLoad, startQueueLoad, loadqueue and the level-based bundle
    /// loaders.
    /// </summary>
    private ResQueueLoader _queueLoader;
    private bool _shouldCopyAsset=false;
    private GameInfo _gameInfo;
    /// <summary>
    /// Parsed persistent copy of gameInfo.json; null when no copy exists.
    /// </summary>
    private GameInfo _dataInfo;
    private bool _updatingResFromSvr = false;

    private float _logCheckTime;

    /// <summary>
    /// Pending file names, shared by the copy chain and the server update chain, which consume it
    /// from the front.
    /// </summary>
    private List<string> _needLoadBds;
    /// <summary>
    /// Name of the file in flight, used by the completion handlers to choose the write target.
    /// </summary>
    private string _curBdFileName;
    private GameInfo _svrGameInfo;
    private BundleInfo[] _svrBundInfos;
    private List<ResConfig> _svrResConfig;

    /// <summary>
    /// Bundles already released into the cache; bundle loading and release skip every name listed
    /// here.
    /// </summary>
    private List<string> _releaseBds=new List<string>();
}
