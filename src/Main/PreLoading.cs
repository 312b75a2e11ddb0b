/*
 * Drives the pre-game screen: a loading bar, a notice panel, a start panel and a server picker, of
 * which showObj keeps one visible through the _tObjs array. On mobile login, loadNotice starts an
 * SDK login, a WWW request for the server list that Update polls every frame, and a coroutine that
 * fills the notice text. When the list arrives, Update parses it into _svrDatas, picks the
 * remembered or default server and builds one SvrIcon per entry. The start button then stores the
 * chosen server, sets the network IP and hands off to checkLoginSvr.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PreLoading : MonoBehaviour
{
    /// <summary>
    /// Public and static, and only read here: on mobile login the start button refuses to go on
    /// while it is false, except when running in the Windows editor.
    /// </summary>
    public static bool sdkLogined;
    private GameObject _loadingObj;
    public UIProgressBar _loadingBar;
    public UILabel _loadingMes;
    private GameObject _noticeObj;
    private UIButton _OkBtn;
    private UIScrollView _cView;
    private UILabel _content;
    private GameObject _startObj;
    private SvrIcon _lastIcon;
    private UIButton _startBtn;
    private UIButton _selectBtn;
    private GameObject _svrObj;
    private SvrIcon _svrLastIcon;
    private UIEventListener _svrbg;
    private UIScrollView _svrView;
    private UIGrid _sGrid;
    private GameObject _svrIcon;
    private GameObject _Texture;
    private Transform _transform;
    List<SvrData> _svrDatas;
    /// <summary>
    /// Holds the sID of the chosen server, not a list index; getSvrData looks it up by sID.
    /// </summary>
    private int _curSelect;
    private UILabel _versionMes;
    private AudioSource _bmg;

    void Awake()
    {
        _transform = this.transform;
        _loadingObj = _transform.Find("loadingObj").gameObject;
        _loadingBar = _transform.Find("loadingObj/loadingBar").GetComponent<UIProgressBar>();
        _loadingMes = _transform.Find("loadingObj/loadingMes").GetComponent<UILabel>();
        _noticeObj = _transform.Find("noticeObj").gameObject;
        _OkBtn = _transform.Find("noticeObj/OkBtn").GetComponent<UIButton>();
        _cView = _transform.Find("noticeObj/cView").GetComponent<UIScrollView>();
        _content = _transform.Find("noticeObj/cView/content").GetComponent<UILabel>();
        _versionMes = _transform.Find("versionObj/versionMes").GetComponent<UILabel>();
        _startObj = _transform.Find("startObj").gameObject;
        _lastIcon = new SvrIcon(_transform.Find("startObj/lastIcon"));
        _startBtn = _transform.Find("startObj/startBtn").GetComponent<UIButton>();
        _selectBtn = _transform.Find("startObj/selectBtn").GetComponent<UIButton>();
        _svrObj = _transform.Find("svrObj").gameObject;
        _svrbg = _transform.Find("svrObj/svrbg").GetComponent<UIEventListener>();
        _svrLastIcon = new SvrIcon(_transform.Find("svrObj/svrLastIcon"));
        _svrView = _transform.Find("svrObj/svrView").GetComponent<UIScrollView>();
        _sGrid = _transform.Find("svrObj/svrView/sGrid").GetComponent<UIGrid>();
        _svrIcon = _transform.Find("svrObj/svrView/sGrid/svrIcon").gameObject;
        _bmg = _transform.Find("bmg").GetComponent<AudioSource>();

        // The template icon is moved out of the grid and hidden so that destroyAllChild on the
        // grid, run on each list load, does not delete it; every clone is made from it.
        _svrIcon.transform.parent = _svrObj.transform;
        _svrIcon.gameObject.SetActive(false);
        _Texture = _transform.Find("Texture").gameObject;
        EventDelegate.Add(_OkBtn.onClick, btnClickHandler);
        EventDelegate.Add(_startBtn.onClick, btnClickHandler);
        EventDelegate.Add(_selectBtn.onClick, btnClickHandler);
        _svrbg.onClick = svrbgClick;
        // The order sets the indices for showObj: 0 is loading, 1 the notice, 2 the start panel
        // and 3 the server picker.
        _tObjs = new GameObject[] { _loadingObj, _noticeObj, _startObj, _svrObj };
        _content.text = string.Empty;
        // When the native call yields null, the version label keeps its scene text.
        string _str = MobileControl.callCurActivity<string>("getVersionName");
        if (_str != null)
        {
            _versionMes.text = _str;
        }
        // Stays hidden until updateCurSvr finds a valid selection.
        _lastIcon.tf.gameObject.SetActive(false);
        _bmg.loop = true;
        _bmg.Play();
        if (SoundController.instance != null)
        {
            _bmg.volume = SoundController.instance.bgVolum;
        }
        UISortManager.instance.addPanelToLayer(GetComponent<UIPanel>(), 7, int.MaxValue);
    }
    void btnClickHandler()
    {
        if (UIButton.current == _OkBtn)
        {

            // Without mobile login the notice closes straight into the loading panel and server
            // login; with it the player goes on to the start panel to pick a server.
            if (!GameSetting.instance.mobileLogin)
            {
                UIUtil.getGameMode().checkLoginSvr();
                showObj(0);
            }
            else
            {
                showObj(2);
            }
        }
        else if (UIButton.current == _startBtn)
        {

            if (!GameSetting.instance.mobileLogin)
            {
                UIUtil.getGameMode().checkLoginSvr();
                return;
            }

            // On mobile login the SDK login must have completed first; the Windows editor skips
            // that check.
            if (Application.platform != RuntimePlatform.WindowsEditor
                && !sdkLogined && GameSetting.instance.mobileLogin)
            {
                Debug.LogWarning("not sdk login");
                return;
            }
            // getSvrData returns null while the list has not loaded or if _curSelect is not in it,
            // so the start is refused.
            GameData.instance.svrData = getSvrData(_curSelect);
            if (GameData.instance.svrData == null)
            {
                Debug.LogWarning("not init svr");
                return;
            }
            // Remembered so the next list load preselects this server.
            PlayerPrefs.SetInt("lastSvr", GameData.instance.svrData.sID);

            // The IP is set before checkLoginSvr runs at the end of this branch, so the login goes
            // to the chosen server.
            NetManager.instance.setIP(GameData.instance.svrData.sIP);
            FNSdk.Instance().LogSelectServer("1", GameData.instance.myPlayer.userName, GameData.instance.svrData.sID.ToString());
            showObj(0);
            // Resets the bar to 0 and lets Update advance it while the login runs.
            autoLoading(true);
            _loadingMes.text = "登录服务器中";
            selectedSvr = true;
            UIUtil.getGameMode().checkLoginSvr();
        }
        else if (UIButton.current == _selectBtn)
        {
            // Same guard as the start button: the picker only opens once the server list is loaded
            // and the selection resolves.
            GameData.instance.svrData = getSvrData(_curSelect);
            if (GameData.instance.svrData == null)
            {
                Debug.LogWarning("not init svr");
                return;
            }
            _svrObj.SetActive(true);
        }
    }

    /// <summary>
    /// Clicking the picker background closes it without changing the selection.
    /// </summary>
    void svrbgClick(GameObject go)
    {
        _svrObj.SetActive(false);
    }
    public static bool selectedSvr = false;

    public void showObj(int idx)
    {
        // Shows only the panel at idx; an idx outside 0 to 3 hides all four.
        for (int i = 0; i < _tObjs.Length; i++)
        {
            _tObjs[i].SetActive(i == idx);
        }
    }

    WWW _www;
    public void loadedSvrList()
    {
        Debug.Log("load svr list");
        FNSdk.Instance().Login();
        _selectBtn.GetComponent<UILabel>().text = "获取服务器列表中";
        // Update polls this request each frame instead of a coroutine waiting on it.
        _www = new WWW(ResManager.instance.svrUrl);
    }
    private bool _loadingNotice;
    public void loadNotice()
    {
        Debug.Log("load notice");
        _content.text = "获取公告中";
        // Off mobile login nothing is fetched and the notice label keeps the text just set.
        if (GameSetting.instance.mobileLogin)
        {
            loadedSvrList();
            StartCoroutine(uiloadNotice());
        }
    }

    /// <summary>
    /// Fills the notice label from the notice URL once the request ends, showing the error text
    /// instead on failure.
    /// </summary>
    IEnumerator uiloadNotice()
    {
        WWW tw;
        yield return tw = new WWW(ResManager.instance.gameInfo.noticeUrl);
        if (string.IsNullOrEmpty(tw.error))
        {
            _content.text = tw.text;
        }
        else
        {
            _content.text = "获取公告失败,error:" + tw.error;
        }
    }

    void Update()
    {
        // Fake progress: 0.3 per second from 0 reaches 0.98 in about 3.3 s, then stops until
        // autoLoading resets it. If one long frame pushes the value to 1 or beyond, e.g. 0.97 plus
        // 0.03 from a 0.1 s frame, it is set back to 0.989 so the bar never looks full.
        if (_loadingObj.activeSelf && _autoLoading && _loadingBar.value < 0.98f)
        {
            _loadingBar.value += Time.deltaTime * 0.3f;

            if (_loadingBar.value >= 1)
            {
                _loadingBar.value = 0.989f;
            }
        }
        if (_www != null)
        {
            // Handles the request once, when it is done or has failed; afterwards it is disposed
            // and nulled so later frames skip it.
            if (_www.isDone || !string.IsNullOrEmpty(_www.error))
            {

                bool waitting = false;
                if (string.IsNullOrEmpty(_www.error))
                {

                    if (_loadingNotice)
                    {
                        _loadingNotice = false;
                        _content.text = _www.text;
                    }
                    else
                    {
                        _selectBtn.GetComponent<UILabel>().text = "点击选区";
                        UIManager.instance.showConnectLoading(false);
                        Debug.Log("load svr list:" + _www.text);
                        // Each entry becomes a SvrData; its sID is used for lookup, for saving and
                        // as the displayed zone number.
                        _svrDatas = JsonMapper.ToObject<List<SvrData>>(_www.text);

                        // The last entry in the list is the default. If the saved lastSvr is not
                        // in the list, e.g. 9 saved while the list holds 1, 2 and 3, the default 3
                        // is used.
                        int fristSvr = _svrDatas[_svrDatas.Count - 1].sID;
                        int lSvr = PlayerPrefs.GetInt("lastSvr", fristSvr);
                        if (getSvrData(lSvr) == null)
                        {
                            lSvr = fristSvr;
                        }
                        _svrLastIcon.update(getSvrData(lSvr));
                        _curSelect = lSvr;
                        // Clears icons from an earlier load before building one per entry, each
                        // wired to sClick.
                        TransformUtil.destroyAllChild(_sGrid.transform);
                        for (int i = 0; i < _svrDatas.Count; i++)
                        {
                            GameObject go = NGUITools.AddChild(_sGrid.gameObject, _svrIcon);
                            go.SetActive(true);
                            SvrIcon di = new SvrIcon(go.transform);
                            di.click = sClick;
                            di.update(_svrDatas[i]);
                        }
                        // Lays out the new children and scrolls the view back to its start.
                        _sGrid.Reposition();
                        _svrView.ResetPosition();
                        updateCurSvr();
                    }

                }
                else
                {
                    if (_loadingNotice)
                    {
                        _loadingNotice = false;
                        _content.text = "获取公告失败,error:" + _www.error;
                    }
                    else
                    {
                        // A failed server list leaves nothing to pick, so the message box offers
                        // only quitting through svrClick.
                        _selectBtn.GetComponent<UILabel>().text = "获取服务器列表失败,点击返回退出游戏";
                        UIManager.instance.showConnectLoading(false);
                        MessageBoxManager.instance.addMes("获取服务器列表失败,点击确定退出游戏", svrClick, null, null);
                    }

                }
                if (!waitting)
                {
                    _www.Dispose();
                    _www = null;
                }
            }

        }
    }
    /// <summary>
    /// Makes the clicked server current, shows it on the start panel and closes the picker.
    /// </summary>
    void sClick(SvrIcon icon)
    {
        _curSelect = icon.data.sID;
        updateCurSvr();
        _svrObj.SetActive(false);
    }

    /// <summary>
    /// Linear search by sID; returns null when the list is not loaded or no entry matches.
    /// </summary>
    SvrData getSvrData(int id)
    {
        if (_svrDatas == null)
        {
            return null;
        }
        for (int i = 0; i < _svrDatas.Count; i++)
        {
            if (_svrDatas[i].sID == id)
            {
                return _svrDatas[i];
            }
        }
        return null;
    }

    void updateCurSvr()
    {
        SvrData sd = getSvrData(_curSelect);
        if (sd != null)
        {
            _lastIcon.tf.gameObject.SetActive(true);
            _lastIcon.update(sd);

        }
    }

    /*
     * 错误select
     * */
    void svrClick(int result, object info)
    {
        // Quits whatever button result the message box passes.
        Application.Quit();
    }

    /// <summary>
    /// Also puts the bar back at 0, so each call with true restarts the fake progress.
    /// </summary>
    public void autoLoading(bool b)
    {
        _autoLoading = b;
        _loadingBar.value = 0;
    }
    /// <summary>
    /// True by default, so the bar advances as soon as the loading panel is active.
    /// </summary>
    private bool _autoLoading = true;
    private GameObject[] _tObjs;

    /// <summary>
    /// Wraps one server entry's transform, reading optional child labels and forwarding clicks on
    /// its "area" child to the click delegate.
    /// </summary>
    class SvrIcon
    {
        public Transform tf;

        public UILabel num;
        public UILabel sName;
        public UILabel[] states;
        public UISprite bg;

        public IconClick click;

        public int sid;
        public SvrData data;

        public delegate void IconClick(SvrIcon icon);

        public SvrIcon(Transform t)
        {
            tf = t;
            // A tryGetCompoent result may be missing; update checks num and sName before writing
            // to them.
            num = TransformUtil.tryGetCompoent<UILabel>(tf, "num");
            sName = TransformUtil.tryGetCompoent<UILabel>(tf, "sName");
            bg = TransformUtil.tryGetCompoent<UISprite>(tf, "bg");

            // All child labels whose names start with "state"; update shows at most one of them.
            states = TransformUtil.getChildComponentByPreName<UILabel>(t, "state");

            UIEventListener el = TransformUtil.tryGetCompoent<UIEventListener>(tf, "area");
            if (el)
            {
                el.onClick = eClick;
            }
        }

        void eClick(GameObject go)
        {
            if (click != null)
            {
                click(this);
            }
        }
        /// <summary>
        /// Ignores null, so an unknown server leaves the icon unchanged; the sID serves as both id
        /// and displayed number.
        /// </summary>
        public void update(SvrData svrData)
        {
            if (svrData == null)
                return;
            data = svrData;
            update(data.sID, data.sID, data.sName, data.state);
        }
        public void update(int sID, int tnum, string name, int state)
        {
            sid = sID;

            if (num)
            {
                num.text = tnum + "区";
            }
            if (sName)
            {
                sName.text = name;
            }
            // Shows only the label at state - 1: state 1 shows the first, state 2 the second; 0 or
            // a value past the array hides them all.
            for (int i = 0; i < states.Length; i++)
            {
                states[i].gameObject.SetActive((state - 1) == i);
            }
        }
    }
}
