/*
 * Root object that survives scene loads and drives the game. Each frame it ticks resources,
 * network, timers and the scene loader, and it ticks the dungeon only while curState is Dungeon
 * and no map is loading. Startup runs as a chain of callbacks: config, then the UI asset bundle,
 * then UI setup. After that, dispatcher events move the game between login, the main city and
 * dungeons. The static curState and isLoadingMap are the shared state: both scene loads set
 * isLoadingMap before loading and clear it in their load callback.
 */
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
        MvcEventDispatcher.instance.addEventListener("enter_dungeon", enterDungeonHandler);
        MvcEventDispatcher.instance.addEventListener("dungeon_start", dungeonStartHandler);
        MvcEventDispatcher.instance.addEventListener("fight_result", fightResultHandler);
        MvcEventDispatcher.instance.addEventListener("fight_ready_end_finish", fightReadyEndHandler);
        MvcEventDispatcher.instance.addEventListener("temple_rewards", fightReadyEndHandler);
        MvcEventDispatcher.instance.addEventListener("fight_end_finish", fightEndHandler);
        MvcEventDispatcher.instance.addEventListener("fight_stop", fightStopHandler);
        MvcEventDispatcher.instance.addEventListener("fight_continue", fightContinueHandler);
        MvcEventDispatcher.instance.addEventListener("fight_quit", fightQuitHandler);
        // The callback is assigned before initConfig is called, so it is already in place if
        // initConfig finishes at once. Every listener is also registered before startup can reach
        // login.
        ResManager.instance.initConfigCallback = configInited;
        ResManager.instance.initConfig();
    }

    void Update()
    {
        ResManager.instance.update();
        NetManager.instance.update();
        TimerUtil.instance.update();
        _mapLoader.update();
        // Without the isLoadingMap test, the dungeon would be ticked while its scene is still
        // loading, or after the fight has ended while the city is being loaded.
        if (curState == (int)GameMode.Dungeon && !isLoadingMap)
        {
            DungeonSceneMan.instance.update(Time.deltaTime);
        }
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
        // While isRunning(1) is true, the handler stops here and neither opens role creation nor
        // asks to enter the map.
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
        //主城镜头朝北(限时pvp把它转向了南)
        DungeonSceneMan.instance.currentCameraDirection = DungeonSceneMan.DIRECTION_NORTH;
        MainMapControl.instance.initMainPlayer();
        _mapLoader.loadScene(MAIN_SCENE, mapLoaded);
    }

    //主城场景载入完
    private void mapLoaded()
    {
        isLoadingMap = false;
        // The main UI is built from the pre_ui_main resource only the first time; later returns to
        // the city reactivate and update the same object.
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

    private void changeMode(GameMode mode)
    {
        int old = curState;
        curState = (int)mode;
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("game_mode_change", new string[] { "old", "new" }, (GameMode)old, mode));
    }

    //进入副本(dungeonID, type)：离开主城，载入副本场景
    private void enterDungeonHandler(EventBase e)
    {
        DynamicObj param = (e as EventSimpleParam).dObjParams;
        int type = System.Convert.ToInt32(param["type"]);
        // The dungeonID key is optional and 0 is used when it is absent; type is always read.
        int id = param.ContainsKey("dungeonID") ? System.Convert.ToInt32(param["dungeonID"]) : 0;
        DungeonSceneMan dm = DungeonSceneMan.instance;
        dm.curType = type;
        dm.curDungeon = GameData.instance.configData.getDungeonsByID(id);
        string scene = null;
        // The scene name comes from the controller for the type. Type 0 first sets the story
        // dungeon control's mode, resets it and gives it the id. Types 6 and 12 share the PK
        // born-position scene, and 11 always uses a fixed scene. Types not listed leave scene
        // null.
        if (type == 0)
        {
            dm.dungeonControl.setControlMode(DungeonUtils.getDungeonControlModeByID(id));
            dm.dungeonControl.reset();
            dm.dungeonControl.setDungeonID(id);
            scene = dm.dungeonControl.getFirstSceneName();
        }
        else if (type == 6 || type == 12)
        {
            scene = new PKBornPostionController(id).getSceneName();
        }
        else if (type == 8)
        {
            scene = dm.moneyDungeonController.getToLoadSceneName();
        }
        else if (type == 10)
        {
            scene = dm.templeControl.getToLoadSceneName();
        }
        else if (type == 11)
        {
            scene = "scene_def_1";
        }
        else if (type == 13)
        {
            scene = dm.heroChallengeController.getToLoadSceneName();
        }
        else if (type == 14)
        {
            scene = TeamDungeonController.instance.getToLoadSceneName();
        }
        // State and flag are set before the city is cleared and the fight bundle is requested, so
        // Update does not tick the dungeon until dungeonLoaded clears isLoadingMap.
        curState = (int)GameMode.Dungeon;
        isLoadingMap = true;
        UIManager.instance.closeAllWindow();
        if (UIManager.instance.mainUI != null)
        {
            UIManager.instance.mainUI.gameObject.SetActive(false);
        }
        MainMapControl.instance.cleanMap();
        ResManager.instance.loadAssetBoundle(ResManager.FIGHT_LEVEL, fightResLoaded, scene, false);
    }

    //战斗资产加载完
    private void fightResLoaded(object res, object info)
    {
        _mapLoader.loadScene(info as string, dungeonLoaded);
    }

    //副本场景载入完：放上双方，开打
    private void dungeonLoaded()
    {
        // isLoadingMap is cleared before ready and start, so Update ticks the dungeon from the
        // next frame on.
        isLoadingMap = false;
        DungeonSceneMan.instance.ready(DungeonSceneMan.instance.curType);
        changeMode(GameMode.Dungeon);
        DungeonSceneMan.instance.start();
    }

    private void dungeonStartHandler(EventBase e)
    {
        DungeonSceneMan.instance.start();
    }

    //战斗出结果：输了即显示失败，赢了等服务器的奖励(fight_ready_end_finish)
    private FightResultData _fightResult;
    private void fightResultHandler(EventBase e)
    {
        // The result is kept in a field because the win screen is opened later, by
        // fight_ready_end_finish or temple_rewards through fightReadyEndHandler.
        _fightResult = (e as EventSimpleParam).objParams as FightResultData;
        //守卫水晶：胜负与奖励都在其结算(1067)里
        if (_fightResult.currentType == DungeonType.DefDungeon)
        {
            UIManager.instance.loadWindow("pre_ui_def_result", null);
            return;
        }
        // A loss opens the fail window but does not return, so a PvP loss still goes on to report
        // the result to the server.
        if (_fightResult.result == (int)FightResultState.Lose)
        {
            UIManager.instance.loadWindow("pre_ui_fight_fail", _fightResult);
        }
        //竞技场：胜负报给服务器(732/733)，其结束(734)再出奖励(竞技场没有英雄经验和道具)
        if (_fightResult.currentType == DungeonType.PvP)
        {
            DungeonSceneMan.instance.rewardData = new DungeonRewardData(new HeroData[0], new System.Collections.Generic.List<GoodsChangeData>());
            // PvP gets empty hero and goods rewards before the win or lose message is sent with
            // the pk type.
            NetManager.instance.sendProtoParams(_fightResult.result == (int)FightResultState.Win ? ProtoSendID.MSG_JJC_WIN : ProtoSendID.MSG_JJC_LOSE, DungeonSceneMan.instance.pkType);
        }
        //限时pvp：胜负已是服务器的结算(1165/1166)，其奖励是战斗中得到的道具(FightWin.pvpTimeGoods)
        if (_fightResult.currentType == DungeonType.ArenaDungeon)
        {
            DungeonSceneMan.instance.rewardData = new DungeonRewardData(new HeroData[0], FightWin.pvpTimeGoods);
            // Arena rewards are already known here, so the win screen is opened at once instead of
            // waiting for a server event.
            fightReadyEndHandler(e);
        }
    }

    private void fightReadyEndHandler(EventBase e)
    {
        // Nothing is shown without a stored result or after a loss. Clearing _fightResult below
        // means a second event for the same fight shows nothing.
        if (_fightResult == null || _fightResult.result == (int)FightResultState.Lose)
        {
            return;
        }
        FightWinUIData data = new FightWinUIData();
        data.result = _fightResult;
        data.winState = (FightResultState)_fightResult.result;
        _fightResult = null;
        //钢铁副本在剧情副本的控制里打(类型0)，也出活动的结算
        UIManager.instance.loadWindow(DungeonSceneMan.instance.curType == 0 && !DungeonSceneMan.instance.dungeonControl.isInIronMode ? "pre_ui_fight_win" : "pre_ui_fight_activity_win", data);
    }

    //战斗暂停、继续
    private void fightStopHandler(EventBase e)
    {
        DungeonSceneMan.instance.pauseGame();
    }

    private void fightContinueHandler(EventBase e)
    {
        DungeonSceneMan.instance.resumeGame();
    }

    //中途退出(已发退出副本)：清理战场，回主城
    private void fightQuitHandler(EventBase e)
    {
        FightUtil.cleanMap();
        returnToMap();
    }

    //战斗结束：退出副本，回主城
    private void fightEndHandler(EventBase e)
    {
        DungeonSceneMan.instance.exitMap();
        returnToMap();
    }

    private void returnToMap()
    {
        //战斗已结束：主城载入前不再驱动副本(否则清空的战场会被当作打完)
        isLoadingMap = true;
        NGUITools.SetActive(DungeonSceneMan.instance.fightUI.gameObject, false);
        NGUITools.SetActive(DungeonSceneMan.instance.fightNum.gameObject, false);
        // curState is still Dungeon here. It becomes MAIN only when enter_map_ok reaches
        // enterMapHandler, and isLoadingMap is cleared in mapLoaded.
        MapProtoHandler.sendMapEnter();
    }

    //回到登录界面，重新登录sdk帐号
    public void returnLogin(string mes)
    {
        // A curState of 0 is not Dungeon, so Update stops ticking the dungeon. The pre-loading
        // object is then shown with showObj(2), and a non-empty mes is added to the message box
        // queue.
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
