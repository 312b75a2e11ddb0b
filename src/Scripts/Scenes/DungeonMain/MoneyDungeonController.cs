/*
 * Runs one timed money-collecting dungeon. The calls go in order: init loads the config, then
 * ready sets up the scene, then start begins spawning, and update must be called with the elapsed
 * time. Monsters come from a shuffled ID queue every 0.3 seconds. A boss replaces the wave once
 * the queue is empty and nothing is alive, or once the boss time is reached. The run ends when the
 * boss dies or the clock passes the maximum. Each enemy death sends a pooled coin icon flying to
 * the counter and adds that monster's configured drop to the money total.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoneyDungeonController 
{
    /// <summary>
    /// Both timings are defaults that init overwrites from the config.
    /// </summary>
    private float _bossAppearTime = 40;
    private float _maxTime = 60;
    private int   _bossNum;
	private float _runningTime;
	public const int MONEY_DUN_ID = 10501;
	/// <summary>
	/// Cap on living enemies; at the cap, createNextMon skips its tick without using up a queued
	/// ID.
	/// </summary>
	private const int MAX_ON_SCENE_NUM = 20;
	private MoneyDungeonConfig _config;
	private DungeonTool.DungeonMapsConfig _mapsConfig;
	private bool _isRunning = false;
	private DungeonStatistic _statistic = new DungeonStatistic();
    private WinResultProcessor _winProcessor = new WinResultProcessor();
    private List<int> _monIDs = new List<int>();
	private bool _bossDead = false;
	private bool _bossAppeared = false;
    private List<UnityEngine.Vector3> _MonPoses;
    private List<UnityEngine.Vector3> _bossPoses;
    /// <summary>
    /// Set by clearMons; after that, small and big drops are no longer added and only the boss drop
    /// counts.
    /// </summary>
    private bool _monsDisappeard = false;


    private UILabel _moneyNumText;
    /// <summary>
    /// Target for flying coins, built in ready by summing the local positions of the icon sprite,
    /// the label and the label's parent.
    /// </summary>
    private UnityEngine.Vector3 _moneyIconPos;
    private TweenScale _tweenScale;
    private int _moneyNum = 0;
    /// <summary>
    /// Icons currently flying; iconFlyFinish recycles entry 0, so the list is handled first in,
    /// first out.
    /// </summary>
    private List<GameObject> flyingObj = new List<GameObject>();
    public UISprite flyMoneyObj
    {
        get
        {
            return DungeonSceneMan.instance.fightUI.moneyFlyObj;
        }
    }

    public DungeonStatistic statistic
    {
        get
        {
            return _statistic;
        }
    }
    # region 启动
    public void sendStartProto()
    {
        // Sends the start message 503 with the config id, the value 8 (also passed as the dungeon
        // type in init) and the heroes' send objects.
        NetManager.instance.sendProtoParams(503u, new object[]
                                                                {_config.id, 8,
                                                                    DungeonSceneMan.instance.fightHeroManager.getAllHeroProtoSendObj()});
    }

    
    /// <summary>
    /// Resets all per-run state and loads both configs; getToLoadSceneName and ready read these, so
    /// init must run first.
    /// </summary>
    public void init(int configID)
    {
        _isRunning = false;
        _statistic.reset();
        _moneyNum = 0;

        _bossAppeared = false;
        _bossDead = false;
        _config = GameData.instance.configData.getMoneyDungeonConfigByID(configID);
        _maxTime = _config.maxTime;
        _bossAppearTime = _config.bossAppearTime;
		int dunID = _config.dunID;

		_mapsConfig = GameData.instance.configData.getDungeonMapsConfigByID(dunID);
        _winProcessor.setDungeonIDAndType(dunID, 8, _statistic);

		_runningTime = 0;
        _monsDisappeard = false;
    }

    /// <summary>
    /// Hides every child of the weathers object, then shows only the child whose name matches the
    /// config; with no match, all stay hidden.
    /// </summary>
    private void initWeather()
    {
        string weather = _config.weather;
        GameObject wGo = GameObject.Find("GameCamera/weathers");
        if (wGo != null)
        {
            for (int i = 0; i < wGo.transform.childCount; i++)
            {
                wGo.transform.GetChild(i).gameObject.SetActive(false);
            }

            Transform targetGo = wGo.transform.Find(weather);
            if (targetGo != null)
            {
                targetGo.gameObject.SetActive(true);
            }
        }
    }

    public string getToLoadSceneName()
    {
        // Before init there is no config, so an empty name is returned; otherwise the first map's
        // scene is used.
        if(_config == null)
        {
            return string.Empty;
        }
        return _mapsConfig.maps[0].sceneName;
    }
	
	public void ready()
	{
		initWeather();
		initMonInfo();
        initMonPoses();
		createPlayer();
        // The label, icon position and scale tween are looked up only on the first ready, then
        // reused by later runs.
        if (_moneyNumText == null)
        {
            _moneyNumText = DungeonSceneMan.instance.fightUI.moneyCollectNum;
            _moneyIconPos = _moneyNumText.transform.Find("Sprite").localPosition +
                            _moneyNumText.transform.localPosition +
                            _moneyNumText.transform.parent.localPosition;
            _tweenScale = _moneyNumText.gameObject.GetComponent<TweenScale>();
        }
        _moneyNumText.text = "0";
	}
	
	/// <summary>
	/// Destroys any existing hero, spawns a new one at the first map's player position, then
	/// applies that map's rotation.
	/// </summary>
	private void createPlayer()
	{       
        if(DungeonSceneMan.instance.curHeroAction != null)
        {
            GameObject.Destroy(DungeonSceneMan.instance.curHeroAction.gameObject);
        }
        UnityEngine.Vector3 pos = TransformUtil.float3toVector3(_mapsConfig.maps[0].playerInfo.position);
        HeroAction ha = DungeonSceneMan.instance.initActor(pos, true);
        ha.transform.eulerAngles = new UnityEngine.Vector3(0, 180, 0);
        DungeonSceneMan.instance.curHeroAction.transform.eulerAngles = TransformUtil.float3toVector3(_mapsConfig.maps[0].playerInfo.rotation);
        // The camera direction is read from the maps config of MONEY_DUN_ID, not from _mapsConfig.
        int cameraDirectionid = GameData.instance.configData.getDungeonMapsConfigByID(MONEY_DUN_ID).maps[0].cameraDirection;
        DungeonSceneMan.instance.initCameraDirection(cameraDirectionid);
        DungeonSceneMan.instance.initCamera();
        DungeonSceneMan.instance.fightUI.initCurActionState();
        DungeonSceneMan.instance.callFriend();
	}
	
	/// <summary>
	/// The time check is strict, so the run ends only once the running time exceeds the maximum.
	/// </summary>
	public bool isFinished()
	{
		return _bossDead || _runningTime > _maxTime;
	}
    
	/// <summary>
	/// Expands each [id, count] pair into count copies, big monsters first. For example, bigMonNum
	/// {{7,2}} and smallMonNum {{9,1}} give [7,7,9] before the shuffle.
	/// </summary>
	private void initMonInfo()
	{
        _monIDs.Clear();
        foreach (int[] num in _config.bigMonNum)
        {
            int monid = num[0];
            int n = num[1];
            for (int i = 0; i < n; i ++)
            {
                _monIDs.Add(monid);
            }
        }

        foreach (int[] num in _config.smallMonNum)
        {
            int monid = num[0];
            int n = num[1];
            for (int i = 0; i < n; i++)
            {
                _monIDs.Add(monid);
            }
        }
        // Fisher–Yates shuffle; the upper bound of Random.Range for ints is exclusive, so k+1 lets
        // an element stay in place.
        for (int k = _monIDs.Count - 1; k > 0; k--)
        {
            int r = Random.Range(0, k + 1);
            int tmp = _monIDs[k];
            _monIDs[k] = _monIDs[r];
            _monIDs[r] = tmp;
        }
	}

    private void initMonPoses()
    {
        // Each float[] holds x, y and z; box positions are used for monster spawns and boss
        // positions for the boss.
        TreasureBoxPosInfo info = GameData.instance.configData.treasureBoxPosInfo;
        this._MonPoses = new List<UnityEngine.Vector3>();
        this._bossPoses = new List<UnityEngine.Vector3>();

        foreach (float [] pos in info.boxPoses)
        {
            this._MonPoses.Add(new UnityEngine.Vector3(pos[0], pos[1], pos[2]));
        }

        foreach (float[] bp in info.bossPoses)
        {
            this._bossPoses.Add(new UnityEngine.Vector3(bp[0], bp[1], bp[2]));
        }
    }
	
	private int randomSortFunction(int a, int b)
	{
		return Random.Range(-1, 2);
	}
    # endregion
    # region 运行
	
	/// <summary>
	/// Pairs with stop, which removes the same listener and timer.
	/// </summary>
	public void start()
	{
		this._isRunning = true;
        this._statistic.start();

        MvcEventDispatcher.instance.addEventListener("enemy_died",deadHandler);
        TimerUtil.instance.registRepeatFunc(createNextMon, 0.3f);
      
	}

    public void stop()
    {
        this._isRunning = false;
        this._statistic.stop();
      
        MvcEventDispatcher.instance.removeEventListener("enemy_died",deadHandler);
        TimerUtil.instance.unregistRepeatFunc(createNextMon);
    }
	
	/// <summary>
	/// Takes a pooled copy of the coin sprite and tweens it from the dead actor's screen position
	/// to the money icon. It then checks for a boss kill and adds the drop.
	/// </summary>
	private void deadHandler(EventBase e)
	{
        ActionBase ab = (e as EventSimpleParam).objParams as ActionBase;
        
        GameObject sampleObj = flyMoneyObj.gameObject;
        GameObject flyObj = PoolObjManager.getGameObj(sampleObj, sampleObj.transform.parent.gameObject);
        flyingObj.Add(flyObj);
        CustomTweenPos[] tweenPoses = flyObj.GetComponents<CustomTweenPos>();
        CustomTweenPos tweenPosX = null;
        CustomTweenPos tweenPosY = null;
        // One component may drive both axes; if several set a flag, the last one found wins.
        for (int i = 0; i < tweenPoses.Length; i++)
        {
            if(tweenPoses[i].updateX)
            {
                tweenPosX = tweenPoses[i];
            }
            if(tweenPoses[i].updateY)
            {
                tweenPosY = tweenPoses[i];
            }
        }


        // The screen point is reduced to 2D, then converted into pixels relative to the fight UI,
        // where _moneyIconPos also lies.
        UnityEngine.Vector2 screenPos = DungeonSceneMan.instance.worldCamera.WorldToScreenPoint(ab.transform.position);
        screenPos = NGUIMath.ScreenToParentPixels(screenPos, DungeonSceneMan.instance.fightUI.transform);

        tweenPosX.from = screenPos;
        tweenPosX.to = _moneyIconPos;
        tweenPosY.from = screenPos;
        tweenPosY.to = _moneyIconPos;

        // Only the X tween gets the callback, so each icon triggers iconFlyFinish once.
        tweenPosX.AddOnFinished(iconFlyFinish);
        tweenPosX.resetToPlay();
        tweenPosY.resetToPlay();

        flyObj.gameObject.SetActive(true);
        // A boss counts as a win only when it is on the enemy team.
        if (ab.isBoss && ab.teamid == DungeonSceneMan.instance.enemyTeamID)
        {
            this._bossDead = true;
        }
        updateMoneyDisplay(ab);
	}

    /// <summary>
    /// Recycles the oldest flying icon, plays the coin sound and pulses the counter; a null entry
    /// is dropped with no effect.
    /// </summary>
    private void iconFlyFinish()
    {
        GameObject go = flyingObj[0];
        flyingObj.RemoveAt(0);
        if (go == null)
        {
            return;
        }
        PoolObjManager.recycleGameObj(go);
        SoundController.instance.playUI("sound_sell");
        tweenScale();
    }

    /// <summary>
    /// Drop entries share the index of their count entries. For example, smallMonNum[1]={9,3} with
    /// smallMonDrop[1][2]=50 adds 50 per kill of id 9. An id listed in both lists adds both drops.
    /// </summary>
    private void updateMoneyDisplay(ActionBase ab)
    {
        if(ab is MonAction)
        {
            int monid = (ab as MonAction).config.id;
            if(!_monsDisappeard)
            {
                for (int i = 0; i < _config.smallMonNum.Length; i++)
                {
                    if (_config.smallMonNum[i][0] == monid)
                    {
                        _moneyNum += _config.smallMonDrop[i][2];
                    }
                }
                for (int i = 0; i < _config.bigMonNum.Length; i++)
                {
                    if (_config.bigMonNum[i][0] == monid)
                    {
                        _moneyNum += _config.bigMonDrop[i][2];
                    }
                }
            }
            if (monid == _config.bossid)
            {
                _moneyNum += _config.bossDrop[0][2];
            }
            _moneyNumText.text = _moneyNum.ToString();
        }
    }

    private void tweenScale()
    {
        _tweenScale.resetToPlay();
        // When the pulse finishes, finishScaleHandler rewinds the tween so the next kill replays
        // it from the start.
        _tweenScale.AddOnFinished(finishScaleHandler);
    }

    private void finishScaleHandler()
    {
        _tweenScale.ResetToBeginning();
    }
	
	/// <summary>
	/// t is the elapsed time since the previous call; nothing advances until start.
	/// </summary>
	public void update(float t)
	{
        if(!_isRunning)
        {
            return;
        }

		this._runningTime += t;
		DungeonSceneMan.instance.fightUI.remainTime.text = getRemainTime();

        #region 部分怪物消失,boss出现
         // Runs once: the flag is set at once, and createBoss is registered with an interval of 2
         // and a count of 1.
         if(!_bossAppeared)
        {
            //部分怪物消失,boss出现
			if((this._monIDs.Count == 0 && this._statistic.getLivingNum() == 0)
                || this._runningTime >= this._bossAppearTime)
            {
                DungeonSceneMan.instance.fightUI.playTip(0);
                TimerUtil.instance.registRepeatFunc(createBoss, 2, 1); 
				this._bossAppeared = true;
            }
        }
		#endregion
        
        if (isFinished())
        {
            // stop detaches the listener and timer before the icons are cleared and the result is
            // reported; a boss kill takes priority over a timeout.
            stop();
            clearMoneyIcons();
            _isRunning = false;
            FightResultState state = FightResultState.Lose;
            
            if (_bossDead)
            {
                state = FightResultState.Win;
            }
            else if (_runningTime > _maxTime)
            {
                state = FightResultState.TimeEnd;
            }
            _winProcessor.dungeonFinishHandler(state);
        }
	}

    /// <summary>
    /// Clears the finish callbacks before rewinding, so the recycled icons don't call iconFlyFinish
    /// on the emptied list.
    /// </summary>
    private void clearMoneyIcons()
    {
        for(int i = 0; i < flyingObj.Count; i ++)
        {
            CustomTweenPos[] tps = flyingObj[i].GetComponents<CustomTweenPos>();
            for(int j = 0; j < tps.Length; j ++)
            {
                tps[j].onFinished.Clear();
                tps[j].ResetToBeginning();
            }
            PoolObjManager.recycleGameObj(flyingObj[i]);
        }
        flyingObj.Clear();
    }

	private void createBoss()
	{
        clearMons();
        spawnBoss();
	}
	
	public string getRemainTime()
	{
        // For example, max 60 and running 12.4 give 47.6, cast to 47, shown as "00:47".
        return string.Format("{0:00}:{1:00}", (int)(_maxTime - _runningTime) / 60, (int)(_maxTime - _runningTime) % 60);
	}

	/// <summary>
	/// The death listener and statistics are detached while the wave is made to disappear, so
	/// deaths raised during that loop are not counted. The listener returns at once and statistics
	/// restart 0.1 seconds later.
	/// </summary>
	private void clearMons()
	{
        MvcEventDispatcher.instance.removeEventListener("enemy_died",deadHandler);
		this._statistic.stop();
        _monsDisappeard = true;
        // Every enemy-team actor is cast to MonAction.
        List<ActionBase> monActions = DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID].actionsBase;
        for(int i = 0; i < monActions.Count; i ++)
        {
            (monActions[i] as MonAction).setdisappearImmediately(false);
        }
        // An empty queue also makes createNextMon unregister itself on its next tick.
        this._monIDs.Clear();
        TimerUtil.instance.registRepeatFunc(_statistic.start, 0.1f, 1);
        MvcEventDispatcher.instance.addEventListener("enemy_died", deadHandler); 
	}

	private void spawnBoss()
	{
        this._bossAppeared = true;
		Vector3 createPos =CollectionUtil.getRandomItem(_bossPoses);
        ActionBase boss = DungeonSceneMan.instance.createEnemyAt(_config.bossid, createPos, Vector3.zero, 1, 0);
        setDeadEffect(boss);
	}

    //死亡特效
    private void setDeadEffect(ActionBase ab)
    {
        // Each spawned enemy gets its own instance of this resource as its death effect.
        object go_jinbi = ResManager.instance.getRes("jinbi");
        GameObject obj_jinbi = GameObject.Instantiate(go_jinbi as UnityEngine.Object) as GameObject;
        ab.setDeadEffect(obj_jinbi.transform);
    }

	private void createNextMon()
	{
        // The spawner stops itself once the queue is empty or the boss time has passed.
        if(_monIDs.Count == 0 || _runningTime > _bossAppearTime)
        {
            TimerUtil.instance.unregistRepeatFunc(createNextMon);
            return;
        }

		if(this._statistic.getLivingNum() >= MAX_ON_SCENE_NUM)
		{
			return;
		}
        Vector3 createPos = CollectionUtil.getRandomItem(_MonPoses);
		// A random index is taken again on top of the earlier shuffle.
		int i = UnityEngine.Random.Range(0, this._monIDs.Count);
		int monid = this._monIDs[i];
		this._monIDs.RemoveAt(i);
        
        ActionBase newAction = DungeonSceneMan.instance.createEnemyAt(monid, createPos, Vector3.zero, 1, 0);

        // Spawned monsters don't build hate, face the origin, spawn without idle time and wander 3
        // to 10 units for 1.5 to 3 seconds.
        newAction.canHate = false;
        newAction.moveSpeed = 100;
        newAction.transform.LookAt(Vector3.zero);
        setDeadEffect(newAction);
      
        newAction.bornIdleTime = 0;
        (newAction as MonAction).walkAroundMinDistance = 3;
        (newAction as MonAction).walkAroundMaxDistance = 10;
        (newAction as MonAction).minWalkAroundTime = 1.5f;
        (newAction as MonAction).maxWalkAroundTime = 3;
    }
    # endregion
}
