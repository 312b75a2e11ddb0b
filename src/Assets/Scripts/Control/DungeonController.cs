/*
 * Drives a multi-map dungeon run: it loads the map list and dungeon settings for an ID, enters the
 * first map, moves to later maps through a jump point, and ends the run with a win or loss. An
 * external caller ticks check, which either pumps an in-progress scene load or advances the win
 * processor and, every few ticks, updates the map controller and tests for finish, timeout and map
 * completion. Mode (normal, box or iron) and DungeonSceneMan.instance.curType pick which
 * sub-controllers run. start, resume, stop and reset switch the shared running state and the
 * "enemy_died" listener on and off. setControlMode should precede setDungeonID, because the mode
 * picks the dungeon type passed to the win processor.
 */
using System;

public class DungeonController
{
    private const int FRAME_INTERVAL = 10;

    DungeonMapController _mapController = new DungeonMapController();
    IronDungeonController _ironDungeonController = new IronDungeonController();
    private TimeLabelUpdater _timeLabel;

    private int _dungeonID;
    /// <summary>
    /// -1 means no map has been entered yet; check calls enterFirstMap while it stays -1.
    /// </summary>
    private int _currentMapIndex = -1;

    DungeonControlMode _mode;
    int _maxMapIndex;

    public IronDungeonController ironDungeonController { get { return _ironDungeonController; } }
    DungeonTool.DungeonMapsConfig _mapsConfig;
    DungeonLevelConfig _dungeonConfig;

    WinResultProcessor _winProcessor = new WinResultProcessor();

    public WinResultProcessor winProcessor { get { return _winProcessor; } }

    bool _isStart;

    SceneLoader _sceneLoader = new SceneLoader();
    UnityEngine.GameObject _dungeonManagerObject;

    public int currentMapIndex
    {
        get
        {
            // Clamps the -1 "not entered" state to 0, so callers always see a valid map index.
            return _currentMapIndex > 0 ? _currentMapIndex : 0;
        }
    }

    public int maxMapIndex
    {
        get
        {
            return _maxMapIndex;
        }
    }

    UnityEngine.GameObject _jumpPointObj;
    UnityEngine.GameObject _jumpPointInstance;
    bool _isLoadingJumpPoint;

    int _curDunType;

    bool _isLoadingScene;

    /// <summary>
    /// Tick counter that throttles the heavier work in check to one call in every FRAME_INTERVAL +
    /// 1.
    /// </summary>
    int _updateFrame;

    public void check(float t)
    {
        // While a next-map scene is loading, only the loader is pumped; finishedHandler clears the
        // flag when loading ends.
        if (_isLoadingScene)
        {
            _sceneLoader.update();
            return;
        }

        if (!_isStart)
        {
            return;
        }

        if (isInIronMode)
        {
            _ironDungeonController.update(UnityEngine.Time.deltaTime);
        }
        else
        {
            _winProcessor.update(t);   
        }

        // With FRAME_INTERVAL 10, calls 1 to 10 only count up to 10, and call 11 resets to 0 and
        // runs the block below, so map checks run once per 11 calls.
        if (_updateFrame < FRAME_INTERVAL)
        {
            _updateFrame++;
        }
        else
        {
            _updateFrame = 0;

            if (isInIronMode)
            {
                _mapController.update();
            }
            else if (isInTreasureBoxMode)
            {
            }
            else
            {

                _mapController.update();
                _timeLabel.update(_dungeonConfig.maxTime - _winProcessor.time);
            }

            if (_mapsConfig != null)
            {
                // First throttled tick after reset or setup enters map 0 and skips the finish
                // checks for that tick.
                if (_currentMapIndex == -1)
                {
                    enterFirstMap();
                    return;
                }
                else
                {
                    if (isDungeonFinished())
                    {
                        // While guide 1 is running, the win is held back until canguidDngFinish is
                        // set and team 1 is all dead.
                        if (GuidControl.instance.isRunning(1))
                        {
                            if (!GuidControl.canguidDngFinish || !DungeonSceneMan.instance.teams[1].isAllDead())
                            {
                                return;
                            }
                        }


                        UnityEngine.Debug.Log("dungeon is finished");
                        FightResultState state = FightResultState.Win;

                        if (_mode == DungeonControlMode.IronDungeon)
                        {
                            _ironDungeonController.finishHandler();
                        }
                        else
                        {
                            _winProcessor.dungeonFinishHandler(state);
                        }

                        // stop pauses the current hero, so the next line resumes it while shooting
                        // stays disabled.
                        stop();

                        DungeonSceneMan.instance.curHeroAction.resume();

                        DungeonSceneMan.instance.curHeroAction.setShootable(false);

                        ActivityFlowController.instance.stop();
                        return;
                    }
                    else
                    {
                        // A timeout ends the run as a loss, or through the iron controller's
                        // finish handler in iron mode.
                        if (isTimeEnd())
                        {
                            if (_mode == DungeonControlMode.IronDungeon)
                            {
                                _ironDungeonController.finishHandler();
                            }
                            else
                            {
                                _winProcessor.dungeonFinishHandler(FightResultState.Lose);
                            }

                            ToolTipManager.instance.showNormalMes("时间到");

                            stop();
                            return;
                        }

                        // Mid-dungeon map cleared: offer the jump point that leads to the next
                        // map.
                        if (_mapController.isCurrentMapFinish())
                        {
                            showJumpPoint();
                        }
                    }

                    // Turns the remaining-time colour tween on near the limit; when off, the label
                    // scale goes back to one in case the tween left it changed.
                    if (isTimeLessThan10())
                    {
                        DungeonSceneMan.instance.fightUI.remainTime.GetComponent<TweenColor>().enabled = true;
                    }
                    else
                    {
                        DungeonSceneMan.instance.fightUI.remainTime.GetComponent<TweenColor>().enabled = false;
                        DungeonSceneMan.instance.fightUI.remainTime.transform.localScale = UnityEngine.Vector3.one;
                    }
                }
            }
        }
    }

    public void start(int type)
    {
        _curDunType = type;

        if (_timeLabel == null)
        {
            _timeLabel = new TimeLabelUpdater(DungeonSceneMan.instance.fightUI.remainTime);
        }

        if (_mode == DungeonControlMode.BoxDungeon)
        {
        }

        // Copies the current level and exp into the old* fields before the run begins.
        GameData.instance.myPlayer.oldPlayerLevel = GameData.instance.myPlayer.playerLevel;
        GameData.instance.myPlayer.oldExp = GameData.instance.myPlayer.exp;

        resume();
    }

    /// <summary>
    /// Restarts the map controller and win processor and subscribes to "enemy_died"; stop undoes
    /// each of these.
    /// </summary>
    public void resume()
    {
        _isStart = true;
        _mapController.start();
        _winProcessor.start(_curDunType);

        MvcEventDispatcher.instance.addEventListener("enemy_died", dieHandler, false);

        if (_mode == DungeonControlMode.BoxDungeon)
        {
        }

        if (_mode == DungeonControlMode.IronDungeon)
        {
            _ironDungeonController.start();
            // The iron win processor is started with type 9, the same type setDungeonID uses for
            // iron mode.
            _ironDungeonController.winProcessor.start(9);
        }

        if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite)
        {
            VariationController.instance.start();
        }
    }

    public void setStartingHeroHpData()
    {
        if (_mode == DungeonControlMode.IronDungeon)
        {
            // Records the heroes' total HP as the starting value in whichever win processor is
            // active for the mode.
            _ironDungeonController.winProcessor.setStartHp(DungeonSceneMan.instance.getHerosTotalHp());
        }
        else
        {
            _winProcessor.setStartHp(DungeonSceneMan.instance.getHerosTotalHp());
        }
    }

    public void stop()
    {
        _isStart = false;
        _mapController.stop();
        _winProcessor.stop();

        // Pauses every monster and hero on the enemy team so nothing keeps acting after the run
        // stops.
        var teamSetup = DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID];

        foreach (MonAction mon in teamSetup.mons)
        {
            mon.pause();
        }

        foreach (HeroAction hero in teamSetup.heros)
        {
            hero.pause();
        }

        DungeonSceneMan.instance.curHeroAction.pause();
        DungeonSceneMan.instance.curHeroAction.shoot(false);

        MvcEventDispatcher.instance.removeEventListener("enemy_died", dieHandler);

        if (_mode == DungeonControlMode.BoxDungeon)
        {
        }

        if (_mode == DungeonControlMode.IronDungeon)
        {
            _ironDungeonController.stop();
            _ironDungeonController.winProcessor.stop();
        }

        if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite)
        {
            VariationController.instance.stop();
        }
    }

    private void dieHandler(EventBase e)
    {
        EventSimpleParam param = e as EventSimpleParam;
        var action = param.objParams as ActionBase;

        // A boss death kills everyone on the boss's team and skips the map's following batch.
        if (action.isBoss)
        {
            DungeonSceneMan.instance.DieAll(action.teamid);
            _mapController.skipFollowingBatch();
        }
    }

    public void spanBatchIdx(int idx, bool useDelay = true)
    {
        _mapController.spawnBatchIdx(idx, useDelay);
    }

    /// <summary>
    /// Back to the not-entered state, so the next throttled check tick calls enterFirstMap again.
    /// </summary>
    public void reset()
    {
        _isStart = false;
        _currentMapIndex = -1;
        _winProcessor.reset();
        _mapController.reset();

        if (_mode == DungeonControlMode.BoxDungeon)
        {
        }

        if (_mode == DungeonControlMode.IronDungeon)
        {
            _ironDungeonController.stop();
            _ironDungeonController.reset();
        }
    }

    public UnityEngine.Vector3 getPlayerSpawnPoint()
    {
        // Uses map 0 before any map is entered; with no player info the spawn falls back to (5, 5,
        // 5).
        int id = _currentMapIndex > 0 ? _currentMapIndex : 0;

        float[] floatPos = new float[] { 5, 5, 5 };

        if (_mapsConfig != null
            && _mapsConfig.maps != null
            && _mapsConfig.maps[id].playerInfo != null)
        {
            floatPos = _mapsConfig.maps[id].playerInfo.position;
        }

        UnityEngine.Vector3 pos = new UnityEngine.Vector3(floatPos[0], floatPos[1], floatPos[2]);
        UnityEngine.Debug.Log("current map index is " + id + "pos:" + pos);
        return pos;
    }

    public string getFirstSceneName()
    {
        // Requires setDungeonID to have run with a config that has maps.
        SimpleDebug.Assert(_mapsConfig != null, "_mapsConfig is null, check if inited correctly");
        SimpleDebug.Assert(_mapsConfig.maps != null, "maps is null, check if inited correctly");

        return _mapsConfig.maps[0].sceneName;
    }

    public bool isInTreasureBoxMode
    {
        get
        {
            return _mode == DungeonControlMode.BoxDungeon
                && DungeonSceneMan.instance.curType == 0;
        }
    }

    public bool isInIronMode
    {
        get
        {
            return _mode == DungeonControlMode.IronDungeon
                && DungeonSceneMan.instance.curType == 0;
        }
    }

    public bool isInNormalMode
    {
        get
        {
            return _mode == DungeonControlMode.NormalElite
                && DungeonSceneMan.instance.curType == 0;
        }
    }

    /// <summary>
    /// Call before setDungeonID, which reads the mode to choose the win processor's dungeon type.
    /// </summary>
    public void setControlMode(DungeonControlMode mode)
    {
        _mode = mode;
    }

    public void setDungeonID(int id)
    {
        _dungeonID = id;
        _mapsConfig = GameData.instance.configData.getDungeonMapsConfigByID(id);

        // Variation setup only applies to elite dungeons with curType 0 that are not activity
        // dungeons.
        if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite
            && DungeonSceneMan.instance.curType == 0
            && !DungeonUtils.testIfDunIDIsActivity(id))
        {
            VariationController.instance.setDungeonID(_dungeonID);
        }

        _dungeonConfig = GameData.instance.configData.getDungeonsByID(id);

        _winProcessor.reset();

        if (_mode == DungeonControlMode.IronDungeon)
        {
            _winProcessor.setDungeonIDAndType(_mapsConfig.dungeonID, 9, null);
        }
        else
        {
            _winProcessor.setDungeonIDAndType(_mapsConfig.dungeonID, 0, null);
        }

        // For 3 maps, _maxMapIndex is 2; a null map list leaves the previous value in place.
        if (_mapsConfig.maps != null)
        {
            _maxMapIndex = _mapsConfig.maps.Count - 1;
        }
    }

    public int getDungeonID()
    {
        return _dungeonID;
    }

    public void showJumpPoint()
    {
        // Only one jump point exists at a time, and none in treasure box mode.
        if (_jumpPointInstance != null || isInTreasureBoxMode)
        {
            return;
        }
        else
        {
            if (_jumpPointObj == null)
            {
                // The flag stops repeated check ticks from starting several loads while the asset
                // is still loading.
                if (!_isLoadingJumpPoint)
                {
                    _isLoadingJumpPoint = true;
                    ResManager.instance.load("JumpPointRes", loadJumpPointFinishHandler, null, null, null);
                }
            }
            else
            {
                _jumpPointInstance = createJumpPointAt(_mapsConfig.maps[_currentMapIndex].jumpPoint);
                _jumpPointInstance.GetComponent<JumpPointController>().addCallBack(enterNextMap);
            }
        }
    }

    /// <summary>
    /// Caches the loaded prefab so later jump points are created directly, then places one at the
    /// current map's jump position.
    /// </summary>
    private void loadJumpPointFinishHandler(object asset, object param)
    {
        _isLoadingJumpPoint = false;
        _jumpPointObj = asset as UnityEngine.GameObject;
        _jumpPointInstance = createJumpPointAt(_mapsConfig.maps[_currentMapIndex].jumpPoint);
        _jumpPointInstance.GetComponent<JumpPointController>().addCallBack(enterNextMap);
    }

    public UnityEngine.Vector3 getPlayerSpawnerRotation()
    {
        // Rotation falls back to all zeros when no player info is configured.
        int id = _currentMapIndex == -1 ? 0 : _currentMapIndex;
        float[] floatPos = new float[3];

        if (_mapsConfig != null
            && _mapsConfig.maps != null
            && _mapsConfig.maps[id].playerInfo != null)
        {
            floatPos = _mapsConfig.maps[id].playerInfo.rotation;
        }

        return new UnityEngine.Vector3(floatPos[0], floatPos[1], floatPos[2]);
    }

    private UnityEngine.GameObject createJumpPointAt(float[] floatPos)
    {
        UnityEngine.Vector3 pos = new UnityEngine.Vector3(floatPos[0], floatPos[1], floatPos[2]);
        // The jump point faces the same way as the current map's player spawn.
        return UnityEngine.Object.Instantiate(_jumpPointObj, pos, UnityEngine.Quaternion.Euler(getPlayerSpawnerRotation())) as UnityEngine.GameObject;
    }

    public void enterFirstMap()
    {
        // Runs once per reset: a later call with an index of 0 or above does nothing.
        if (_currentMapIndex >= 0)
        {
            return;
        }

        _currentMapIndex = 0;
        resume();
        _mapController.setMapConfig(_mapsConfig.maps[_currentMapIndex]);
        DungeonSceneMan.instance.initCameraDirection(_mapsConfig.maps[_currentMapIndex].cameraDirection);
        // Batch zero is spawned here only when autoBatch is on, while finishedHandler always
        // spawns it for later maps.
        if (DungeonSceneMan.instance.autoBatch)
        {
            _mapController.spawnBatchZero();
        }
        _mapController.configLightWall();
    }

    private void enterNextMap()
    {
        _mapController.stop();
        _mapController.resetBatch();

        // The pre-increment moves the index to the next map before its config, log and scene name
        // are read.
        _mapController.setMapConfig(_mapsConfig.maps[++_currentMapIndex]);
        UnityEngine.Debug.Log(_mapsConfig.maps[_currentMapIndex].sceneName);

        // Set before the load starts so check stops doing game logic until finishedHandler runs.
        _isLoadingScene = true;
        MvcEventDispatcher.instance.dispatch(new EventParam("enter_next_level"));

        _sceneLoader.loadScene(_mapsConfig.maps[_currentMapIndex].sceneName, finishedHandler);
    }

    /// <summary>
    /// Called when the next map's scene has loaded; it restarts the map controller and spawns batch
    /// zero before reporting the finish.
    /// </summary>
    private void finishedHandler()
    {
        DungeonSceneMan.instance.initCameraDirection(_mapsConfig.maps[_currentMapIndex].cameraDirection);

        UnityEngine.Debug.Log("load scene finished");

        _mapController.start();
        _isLoadingScene = false;
        MvcEventDispatcher.instance.dispatch(new EventParam("enter_next_finish"));

        _mapController.spawnBatchZero();
        _mapController.configLightWall();
    }

    private bool isDungeonFinished()
    {
        if (isInTreasureBoxMode)
        {
        }

        if (isInIronMode)
        {
            // Iron mode also ends on its own time-out or hero death, not only when the last map is
            // cleared.
            return (_currentMapIndex == _maxMapIndex
                && _mapController.isCurrentMapFinish())
                || _ironDungeonController.isTimeOver()
                || _ironDungeonController.isHeroDied;
        }

        return _currentMapIndex == _maxMapIndex
                && _mapController.isCurrentMapFinish();
    }

    private bool isTimeEnd()
    {
        if (_dungeonConfig != null)
        {
            // Only dungeons with an ID above 100 can time out; for example, maxTime 180 with time
            // 181 gives -1 and ends the run.
            return (_dungeonConfig.maxTime - _winProcessor.time) < 0 && _dungeonConfig.id > 100;
        }

        // Reached only when no dungeon config was loaded.
        if (isInIronMode)
        {
            return (60 - _winProcessor.time) < 0;
        }

        return false;
    }

    private bool isTimeLessThan10()
    {
        if (isInIronMode)
        {
            return (60 - _winProcessor.time) < 0;
        }

        // For example, maxTime 180 with time 172 leaves 8, which is under 10, so the warning
        // shows; once time runs out, isTimeEnd turns it off.
        return (_dungeonConfig.maxTime - _winProcessor.time) < 10 && !isTimeEnd();
    }

    public void winAndQuitTest()
    {
        // Jumps to the last map and forces it finished, so the next throttled check tick reports
        // the dungeon as won.
        _currentMapIndex = _maxMapIndex;
        _mapController.quickFinishTest();
    }
}
