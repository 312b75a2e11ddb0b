/*
 * Runs a hero challenge on the first map of dungeon DUN_ID. init(id) loads the challenge config.
 * ready() then places the player and a paused boss, sets up the camera, restarts the running state
 * and sets the countdown to the config's maxTime. While running, a "hero_died" event ends the
 * fight: a dead enemy-team hero is a win, and the player's current hero dying is a loss. update()
 * also fails the fight when the countdown reaches zero. Both win() and fail() send the config id
 * with 1 or 0 to the server, dispatch "fight_result" and stop.
 */
using UnityEngine;

public class HeroChallengeController 
{
	public const int DUN_ID = 20001;
    
    private HeroChallengeConfig _config;
    private DungeonTool.DungeonMapsConfig _mapsConfig;
    private ActionBase _boss;
    private float _countDown;
    private bool _isRunning;
    private TimeLabelUpdater _updater;

    /// <summary>
    /// Map config comes from the fixed DUN_ID, and only maps[0] is used for player, boss and camera
    /// placement.
    /// </summary>
    public HeroChallengeController()
    {
        _mapsConfig = GameData.instance.configData.getDungeonMapsConfigByID(DUN_ID);
    }

    /// <summary>
    /// Valid only after init(), since _config is set there.
    /// </summary>
    public int getID()
    {
        return _config.id;
    }

    public string getToLoadSceneName()
    {
        return GameData.instance.configData.getDungeonMapsConfigByID(DUN_ID).maps[0].sceneName;
    }
    
    public void init(int id)
    {
        _config = GameData.instance.configData.getHeroChallengeConfigByID(id);
    }

    public void ready()
    {
        createPlayer();
        createBoss();
        DungeonSceneMan.instance.initCamera();
        DungeonSceneMan.instance.initCameraDirection(_mapsConfig.maps[0].cameraDirection);
        // Calling stop() before start() removes any existing "hero_died" listener, so the handler
        // is not registered twice.
        stop();
        start();
        _countDown = _config.maxTime;
    }

    private void dialogFinishHandler(EventBase e)
    {
        MvcEventDispatcher.instance.removeEventListener("dialog_finish", new EventDispatcher.EventDelegate(dialogFinishHandler));
	    start();
    }

    public void start()
    {
        _isRunning = true;
        DungeonSceneMan.instance.fightUI.gameObject.SetActive(true);
        DungeonSceneMan.instance.resumeGame();
        MvcEventDispatcher.instance.addEventListener("hero_died", finishHandler, false);
    }

    public void stop()
    {
        _isRunning = false;
        MvcEventDispatcher.instance.removeEventListener("hero_died", finishHandler);
        if (DungeonSceneMan.instance.fightUI != null)
        {
            DungeonSceneMan.instance.fightUI.gameObject.SetActive(false);
        }
    }

    private void createPlayer()
    {
        if (DungeonSceneMan.instance.curHeroAction != null)
        {
            GameObject.Destroy(DungeonSceneMan.instance.curHeroAction.gameObject);
        }
        
        Vector3 targetPos = TransformUtil.float3toVector3(_mapsConfig.maps[0].playerInfo.position);
        HeroAction hero=DungeonSceneMan.instance.initActor(targetPos,true,null);
        hero.transform.eulerAngles = new Vector3(0, 180, 0);

    	// The fixed 180° yaw set above is replaced here by the configured rotation, applied
    	// through DungeonSceneMan's curHeroAction.
    	DungeonSceneMan.instance.curHeroAction.transform.eulerAngles =
    	    TransformUtil.float3toVector3(_mapsConfig.maps[0].playerInfo.rotation);
        DungeonSceneMan.instance.initCamera();

        DungeonSceneMan.instance.fightUI.initCurActionState();

        DungeonSceneMan.instance.callFriend();
    }

    private void createBoss()
    {
        Vector3 position = TransformUtil.float3toVector3(_mapsConfig.maps[0].enemyInfo[0].enemyPosition);
        Vector3 rotation = TransformUtil.float3toVector3(_mapsConfig.maps[0].enemyInfo[0].enemyRotation);
        _boss = DungeonSceneMan.instance.createEnemyAt(_config.bossid, position, rotation,0,1);
        var data = GameData.instance.myPlayer.getHeroChallengeDataByID(_config.id);
        // powerRate is relative to 1000: a powerRate of 1500 passes (1500-1000)/1000 = 0.5 to
        // enhanceByRate, and 1000 passes 0.
        _boss.enhanceByRate((data.powerRate - 1000) / 1000.0f);
        _boss.autoFindEnemy = true;
        _boss.pause();
    }

    private void showDialogs()
    {
        UIManager.instance.loadWindow("pre_ui_dialog_ui", _config.dialogs, null, null, true, true, 0.5f, 3);
    }

    private void finishHandler(EventBase e)
    {
        EventSimpleParam evt=e as EventSimpleParam;      
        HeroAction act=evt.objParams as HeroAction;
        
        if (act.teamid == DungeonSceneMan.instance.enemyTeamID)
        {
            win();
        }
        
        if (act == DungeonSceneMan.instance.curHeroAction)
        {
            fail();
        }
    }

    private void win()
    {
        NetManager.instance.sendProtoParams(ProtoSendID.MSG_HERO_CHALLENGE_END, _config.id, 1);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_result",
            new FightResultData(13, 1)));
        stop();
    }

    public void fail()
    {
        NetManager.instance.sendProtoParams(ProtoSendID.MSG_HERO_CHALLENGE_END, _config.id, 0);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_result",
            new FightResultData(13, 0)));
        stop();
    }

    public void update(float t)
    {
        // The countdown drops even while not running. Because fail() calls stop() and clears
        // _isRunning, the timeout fires only once.
        _countDown -= t;
        if (_isRunning && _countDown <= 0)
        {
            t = 0f;
            fail();
        }

        if (_isRunning)
        {
            if (_updater == null)
            {
                // The label updater is created on the first running frame and then reused.
                _updater = new TimeLabelUpdater(DungeonSceneMan.instance.fightUI.remainTime);
            }
            _updater.update(_countDown);
        }
    }
}
