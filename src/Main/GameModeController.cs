using UnityEngine;

/// <summary>
/// 游戏根控制：启动资源和配置加载，每帧驱动网络、资源和计时器，
/// 在登录、主城、副本之间切换(curState, 3为主城)
/// </summary>
public class GameModeController : MonoBehaviour
{
    public static int curState;
    public static bool isLoadingMap;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        HandlerRegister.register();
        ResManager.instance.initConfigCallback = configInited;
        ResManager.instance.initConfig();
    }

    void Update()
    {
        ResManager.instance.update();
        NetManager.instance.update();
        TimerUtil.instance.update();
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

    //断开连接，回到登录界面
    public void returnLogin(string mes)
    {
        curState = 0;
        SysProtoHandler.isLogined = false;
        NetManager.instance.reLogin();
        GameData.instance.reLogin();
        UIManager.instance.closeAllWindow();
        UIManager.instance.preLoading.showObj(2);
        if (!string.IsNullOrEmpty(mes))
        {
            MessageBoxManager.instance.addMes(mes);
        }
    }
}
