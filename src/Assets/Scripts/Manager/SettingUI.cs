/*
 * Settings window for music and effect volume, notification toggles, an activation-code page, and
 * the "other" display toggle. initComponent binds the children and handlers and must run before
 * updateByModle. updateByModle reads the current values from GameData, SoundController and the
 * "notify_arr" PlayerPrefs string. Volume and notification handlers write straight back to
 * SoundController and PlayerPrefs. The other toggle lives only in _curOtherState until close
 * copies it into GameData. close also restores GainItemManager.mode to 2, which getGiftBagHandle
 * sets to 3 before sending an activation code.
 */
using UnityEngine;

public class SettingUI : WindowBase
{
    private UIButton _okBtn;
    private UIButton _cancelBtn;
    private UIButton _activeCodeBtn;
    private UIButton _storeBtn;
    private UIButton _pkBtn;
    private UIButton _otherBtn;
    private UISlider _volumeObj;
    private UISlider _soundEffObj;
    private UIInput _inputCode;
    /// <summary>
    /// Stores the "other" toggle while the window is open. It is committed to GameData.showOther
    /// only in close.
    /// </summary>
    private int _angleValue;
    public float _volume = 0.8f;
    public float _soundEff = 0.6f;
    private float _opticAngle = 0.0f;

    public static bool openPhyState = false;      // 开启体力不足通知
    public static bool openHpState = false;       // 主角血量低于30%通知
    public static bool openStoreState = false;    // 商城里当有商品折扣开启时，通知
    public static bool openPkState = false;       // 邻近玩家主角可被Pk时通知

    GameObject _actCodePage;

    UIButton[] _notifys;
    /// <summary>
    /// _sp1 and _sp2 are the normal and pressed sprites of the first notify button, used as the two
    /// toggle looks. This needs at least one child named with the notifyBtn prefix.
    /// </summary>
    string _sp1;
    string _sp2;

    private bool _curOtherState;

    public SettingUI()
    {
        
    }
    public override void initComponent()
    {
        base.initComponent();
        _activeCodeBtn = transform.Find("activeCodeBtn").GetComponent<UIButton>();
        _volumeObj = _transform.Find("volumeObj").GetComponent<UISlider>();
        _soundEffObj = _transform.Find("soundEffObj").GetComponent<UISlider>();
        _actCodePage = _transform.Find("actCodePage").gameObject;
        _inputCode = _actCodePage.transform.Find("inputCode").GetComponent<UIInput>();
        _okBtn = _actCodePage.transform.Find("okBtn").GetComponent<UIButton>();
        _cancelBtn = _actCodePage.transform.Find("canelBtn").GetComponent<UIButton>();
        _storeBtn  = _transform.Find("storeBtn").GetComponent<UIButton>();
        _otherBtn = _transform.Find("otherBtn").GetComponent<UIButton>();
        _pkBtn = _transform.Find("pkBtn").GetComponent<UIButton>();
        _notifys = TransformUtil.getChildComponentByPreName<UIButton>(_transform, "notifyBtn", 0);
        for (int i = 0; i < _notifys.Length; ++i)
        {
            EventDelegate.Add(_notifys[i].onClick, notifyHandler);
        }
        _sp1 = _notifys[0].normalSprite;
        _sp2 = _notifys[0].pressedSprite;
        // Both sliders share one handler, which uses UIProgressBar.current to tell them apart.
        EventDelegate.Add(_volumeObj.onChange, setMusicHandle);
        EventDelegate.Add(_soundEffObj.onChange, setMusicHandle);
        EventDelegate.Add(_activeCodeBtn.onClick, activeCodeHandle);
        EventDelegate.Add(_okBtn.onClick, getGiftBagHandle);
        EventDelegate.Add(_cancelBtn.onClick, getGiftBagHandle);
        EventDelegate.Add(_storeBtn.onClick, setInformHandler);
        EventDelegate.Add(_pkBtn.onClick, setInformHandler);
        EventDelegate.Add(_otherBtn.onClick,otherHandler);
        addUpdateEvent("active_code", activeCodeResult);
    }
    void otherHandler()
    {
        this._curOtherState = !this._curOtherState;
        updateOtherBtn();
    }
    void InitialSetting()
    {
        _volumeObj.value = SoundController.instance.bgVolum;
        _soundEffObj.value = SoundController.instance.UIvolum;
        _actCodePage.SetActive(false);
    }
    void updateOtherBtn()
    {
        this._otherBtn.normalSprite = this._curOtherState ? this._sp1 : this._sp2;
    }
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        this._curOtherState = GameData.instance.showOther;
        updateOtherBtn();
        InitialSetting();
        updateNotify();
    }
    /// <summary>
    /// Each comma-separated entry is one button, and "1" shows _sp2. Missing entries count as "1".
    /// Example: the stored string "1,0" with three buttons gives _sp2, _sp1, _sp2.
    /// </summary>
    void updateNotify()
    {
        string notifyArr = PlayerPrefs.GetString("notify_arr", "1,1,1");
        string[] notify = notifyArr.Split(',');
        for (int i = 0; i < _notifys.Length; ++i)
        {
            string str = "1";
            if (i < notify.Length)
            {
                str = notify[i];
            }
            _notifys[i].normalSprite = str == "1" ? this._sp2 : this._sp1;
        }
    }
    /// <summary>
    /// The clicked button's entry flips between "1" and "0". The string is saved back to
    /// PlayerPrefs, and the sprites and mobile notifications are refreshed from it.
    /// </summary>
    void notifyHandler()
    {
        int idx = CollectionUtil.getIndexOfInArray<UIButton>(_notifys, UIButton.current);
        if (idx < 0) return;
        string notifyArr = PlayerPrefs.GetString("notify_arr", "1,1,1");
        string[] notify= notifyArr.Split(',');
        string str = "1";
        if (idx < notify.Length)
        {
            str = notify[idx] == "1" ? "0" : "1";
        }
        notify[idx] = str;
        string newStr = string.Join(",", notify);
        PlayerPrefs.SetString("notify_arr", newStr);
        updateNotify();
        UIUtil.setMobileNotify();
    }
   
    /// <summary>
    /// 通知购买设置
    /// </summary>
    void setInformHandler()
    {
        //设置箭头的显示与隐藏
        string sp = null;
        UIButton btn = null;
        if (UIButton.current == _storeBtn)
        {
            btn = _storeBtn;
            openStoreState = !openStoreState;
        }
        else if (UIButton.current == _pkBtn)
        {
            btn = _pkBtn;
            openPkState = !openPkState;
        }
        // Swapping the normal and pressed sprites makes the button show the flipped state. The
        // next click swaps them back.
        sp = btn.pressedSprite;
        btn.pressedSprite = btn.normalSprite;
        btn.normalSprite = sp;
    }

    void setMusicHandle()
    {
        if (UIProgressBar.current == _volumeObj)
        {
            SoundController.instance.bgVolum = UIProgressBar.current.value;
        }
        else if (UIProgressBar.current == _soundEffObj)
        {
            
            SoundController.instance.UIvolum = UIProgressBar.current.value;
        }
    }
    //receive the protocal
    void activeCodeResult(EventBase e)
    {
    }
 
    /// <summary>
    /// 激活码
    /// </summary>
    void activeCodeHandle()
    {
        bool bol = _actCodePage.activeSelf;
        _actCodePage.SetActive(bol?bol:!bol);
    }
    void getGiftBagHandle()
    {
        if (UIButton.current == _okBtn)
        {
            string des = string.Empty;
            if (string.IsNullOrEmpty(_inputCode.value))
            {
                ToolTipManager.instance.showNormalMes("请输入激活码！");
                return;
            }
            // Mode 3 is set before the request with the entered code is sent. close resets it to
            // 2.
            GainItemManager.instance.mode = 3;
            NetManager.instance.sendProtoParams(605, new object[] { 1, _inputCode.value});
        }
        else if (UIButton.current == _cancelBtn)
        {
            // Cancel clears the typed code so it does not reappear the next time the page opens.
            _inputCode.value = string.Empty;
            _actCodePage.SetActive(false);
        }
    }

    public override void close()
    {
        base.close();
        // The map is re-initialised only when the toggle differs from the stored value, so closing
        // without a change costs nothing.
        if (GameData.instance.showOther != _curOtherState)
        {
            GameData.instance.showOther = _curOtherState;
            MainMapControl.instance.initMapAction();
        }
        GainItemManager.instance.mode = 2;
    }
}
