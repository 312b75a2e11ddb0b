/*
 * Drives one dungeon map's enemy waves by splitting the map config's enemy entries into one
 * BatchController per distinct batch name and passing each call on to all of them. setMapConfig
 * must come before update, the spawn calls or configLightWall, since they read _currentMap and the
 * controller list it fills. update passes ticks on only while running and a map is set.
 * isCurrentMapFinish reports true once every controller is done and then unregisters update from
 * TimerUtil. configLightWall switches every SceneObstacleAction in the scene off, then back on for
 * those whose id is in the map's lightWalls.
 */
using System;
using System.Collections.Generic;

public class DungeonMapController
{
    List<BatchController> _batchControllers = new List<BatchController>();
    DungeonTool.LevelMapConfig _currentMap;
    int _currentBatch;
    int _maxBatch;
    bool _isRunning = true;

    List<SpawnerWithoutFalling> _spaweners = new List<SpawnerWithoutFalling>();

    public DungeonMapController()
    {

    }

    public void start()
    {
        _isRunning = true;

        foreach (SpawnerWithoutFalling spanwer in _spaweners)
        {
            spanwer.resume();
        }
    }

    public void stop()
    {
        _isRunning = false;

        foreach (SpawnerWithoutFalling spanwer in _spaweners)
        {
            spanwer.pause();
        }
    }

    /// <summary>
    /// Clears only the controllers and keeps the map, counters and running flag. setMapConfig
    /// appends without clearing, so clear here or via reset before loading another map.
    /// </summary>
    public void resetBatch()
    {
        _batchControllers.Clear();
    }

    public void reset()
    {
        // Stopping first pauses the spawners and makes update return early before the map state
        // below is cleared.
        stop();
        _currentBatch = 0;
        _maxBatch = 0;

        foreach (SpawnerWithoutFalling spanwer in _spaweners)
        {
            spanwer.reset();
        }

        TimerUtil.instance.unregistRepeatFunc(update);

        _batchControllers.Clear();
        _currentMap = null;
    }

    public void setMapConfig(DungeonTool.LevelMapConfig map)
    {
        _currentMap = map;
        _currentBatch = 0;
        // The highest batchIndex in enemyInfo: indices 0, 2, 1 give 2. An empty enemyInfo gives 0.
        _maxBatch = getMaxBatch();

        initBatchControllers();
    }

    private int getMaxBatch()
    {
        int max = 0;

        foreach (DungeonTool.EnemyMapSpawnerData data in _currentMap.enemyInfo)
        {
            if (data.batchIndex > max)
            {
                max = data.batchIndex;
            }
        }

        return max;
    }

    /// <summary>
    /// Distinct batch names in first-seen order, so entries named A, B, A yield [A, B]. A null name
    /// counts as one distinct entry.
    /// </summary>
    private string[] getBatchNames()
    {
        List<string> results = new List<string>();

        foreach (DungeonTool.EnemyMapSpawnerData data in _currentMap.enemyInfo)
        {
            if (results.IndexOf(data.batchName) < 0)
            {
                results.Add(data.batchName);
            }
        }

        return results.ToArray();
    }

    private void initBatchControllers()
    {
        string[] names = getBatchNames();

        foreach (string name in names)
        {
            // Each controller gets the whole map config along with its own batch name.
            _batchControllers.Add(new BatchController(name, _currentMap));
        }
    }

    public void update()
    {
        if (!_isRunning || _currentMap == null)
        {
            return;
        }

        udpateBatchControlers();
    }

    private void udpateBatchControlers()
    {
        foreach (BatchController batchController in _batchControllers)
        {
            batchController.update();
        }
    }

    /// <summary>
    /// Besides answering, a true result unregisters update from the timer, so later ticks stop.
    /// </summary>
    public bool isCurrentMapFinish()
    {
        if (isAllBatchFinished())
        {
            TimerUtil.instance.unregistRepeatFunc(update);
            return true;
        }
        else
        {
            return false;
        }
    }

    public void spawnBatchZero()
    {
        foreach (BatchController batchController in _batchControllers)
        {
            // Same as spawnBatchIdx(0), with the delay always on.
            batchController.spawnByBatch(0, true);
        }
    }

    public void spawnBatchIdx(int idx, bool useDelay = true)
    {
        foreach (BatchController batchController in _batchControllers)
        {
            batchController.spawnByBatch(idx, useDelay);
        }
    }

    /// <summary>
    /// Returns true when there are no controllers, for example before a map is set or after reset.
    /// </summary>
    private bool isAllBatchFinished()
    {
        foreach (BatchController batchController in _batchControllers)
        {
            if (!batchController.isAllBatchFinished())
            {
                return false;
            }
        }

        return true;
    }

    public void skipFollowingBatch()
    {
        foreach (BatchController batchController in _batchControllers)
        {
            batchController.skipFollowingBatch();
        }
    }

    public void quickFinishTest()
    {
        foreach (BatchController batchController in _batchControllers)
        {
            batchController.quickFinishTest();
        }
    }

    public void configLightWall()
    {
        int[] wallConfigs = _currentMap.lightWalls;

        SceneObstacleAction[] allObstacles =  getAllObstacles();
        SceneObstacleAction[] needConfigs = getObstaclesLightWall(wallConfigs);

        // Everything is disabled first, so obstacles not listed stay off. A null lightWalls leaves
        // them all disabled.
        if (allObstacles != null)
        {
            foreach (SceneObstacleAction obstacle in allObstacles)
            {
                obstacle.setEnable(false);
            }
        }

        if (needConfigs != null)
        {
            foreach (SceneObstacleAction action in needConfigs)
            {
                action.setEnable(true);
            }
        }
    }

    private SceneObstacleAction[] getObstaclesLightWall(int[] wallConfigs)
    {
        if (wallConfigs == null)
        {
            return null;
        }

        List<SceneObstacleAction> actions = new List<SceneObstacleAction>();

        SceneObstacleAction[] allActions = getAllObstacles();

        // Each obstacle is kept if its id appears anywhere in wallConfigs. The break adds it only
        // once, so lightWalls [3, 3] still adds obstacle 3 a single time.
        foreach (var action in allActions)
        {
            foreach (var id in wallConfigs)
            {
                if (action.id == id)
                {
                    actions.Add(action);
                    break;
                }
            }
        }

        return actions.ToArray();
    }

    private SceneObstacleAction[] getAllObstacles()
    {
        return UnityEngine.Object.FindObjectsOfType<SceneObstacleAction>();
    }
}
