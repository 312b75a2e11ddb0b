using UnityEngine;

/// <summary>
/// 游戏根控制：启动资源和配置加载，每帧驱动网络、资源和计时器，
/// 在登录、创建角色、主城之间切换(curState, 3为主城)
/// </summary>
public class GameModeController : MonoBehaviour
{
    public static int curState;
    public static bool isLoadingMap;
    private const string MAIN_SCENE = "scene_main";
    private SceneLoader _mapLoader = new SceneLoader();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        HandlerRegister.register();
        MvcEventDispatcher.instance.addEventListener("login_ok", loginOKHandler);
        MvcEventDispatcher.instance.addEventListener("enter_map_ok", enterMapHandler);
        ResManager.instance.initConfigCallback = configInited;
        ResManager.instance.initConfig();
    }

    void Update()
    {
        ResManager.instance.update();
        NetManager.instance.update();
        TimerUtil.instance.update();
        _mapLoader.update();
    }

    //资产信息加载完：加载界面资产包
    private void configInited()
    {
        ResManager.instance.loadAssetBoundle(ResManager.UI_LEVEL, uiLoaded, null, false);
    }

    //界面资产加载完：初始化界面，显示公告
    private void uiLoaded(object res, object info)
    {
        ResManager.instance.loadAllUI(1);
        UIManager.instance.initUI();
        ToolTipManager.instance.initUI();
        GainItemManager.instance.initUI();
        MessageBoxManager.instance.initUI();
        PreLoading pre = UIManager.instance.preLoading;
        pre.autoLoading(false);
        pre.showObj(1);
        pre.loadNotice();
    }

    //选好服务器后登录
    public void checkLoginSvr()
    {
        NetManager.instance.sendProtoParams(1u, GameData.instance.myPlayer.suid);
    }

    //登录成功(玩家数据已先到达)：创建角色或进入主城
    private void loginOKHandler(EventBase e)
    {
        UIManager.instance.preLoading.gameObject.SetActive(false);
        GuidControl.instance.checkGuid();
        if (GuidControl.instance.isRunning(1))
        {
            return;
        }
        if (SysProtoHandler.needRoleCreate)
        {
            UIManager.instance.loadWindow("pre_ui_role_create", null, null, null, true, true, 0.5f, UILayer.WindowLayer.Top);
        }
        else
        {
            MapProtoHandler.sendMapEnter();
        }
    }

    //进入主城：载入主城场景，载入完再放主界面、主角、其他玩家和NPC
    private void enterMapHandler(EventBase e)
    {
        curState = (int)GameMode.MAIN;
        isLoadingMap = true;
        MainMapControl.instance.initMainPlayer();
        _mapLoader.loadScene(MAIN_SCENE, mapLoaded);
    }

    //主城场景载入完
    private void mapLoaded()
    {
        isLoadingMap = false;
        if (UIManager.instance.mainUI == null)
        {
            GameObject mainRes = ResManager.instance.getRes("pre_ui_main") as GameObject;
            UIManager.instance.mainUI = NGUITools.AddChild(UIManager.instance.uiParent, mainRes).GetComponent<MainUI>();
            UIManager.instance.mainUI.name = "pre_ui_main";
        }
        UIManager.instance.mainUI.gameObject.SetActive(true);
        UIManager.instance.mainUI.updateUI();
        MainMapControl.instance.initMapAction();
        GuidControl.instance.checkGuid();
    }

    //回到登录界面，重新登录sdk帐号
    public void returnLogin(string mes)
    {
        curState = 0;
        SysProtoHandler.isLogined = false;
        GameData.instance.reLogin();
        FNSdk.Instance().Login();
        UIManager.instance.closeAllWindow();
        if (UIManager.instance.mainUI != null)
        {
            UIManager.instance.mainUI.gameObject.SetActive(false);
        }
        PreLoading pre = UIManager.instance.preLoading;
        pre.gameObject.SetActive(true);
        pre.showObj(2);
        if (!string.IsNullOrEmpty(mes))
        {
            MessageBoxManager.instance.addMes(mes);
        }
    }
}
