/*
 * Spawns a collectable scene drop at a fixed interval. init reads the iron dungeon setting's drop
 * list into parallel id and weight lists. update accumulates time and, once past 10 s, resets the
 * timer and spawns one drop. Each drop is a new object with a SceneCollectionAction, given an id
 * picked by weight through RandomUtil.selectByRate. It is aimed at the player's hero and placed at
 * a random point within ±10 on X and Z.
 */
using System.Collections.Generic;
using UnityEngine;

public class IronDungeonSceneDropController
{
    private const float INTERVAL = 10f;
    private IronDungeonSettingConfig _setting;
    private int _totalRate;
    private float _time;
    private bool _isRunning;
    private List<int> _dropIDs = new List<int>();
    private List<int> _dropRates = new List<int>();

    public IronDungeonSceneDropController()
    {
    }

    public void init(int configID)
    {
        _time = 0;
        var data = GameData.instance.configData.getIronDungeonSettingByID(configID);
        initDropInfo(data.sceneDrops);
    }

    public void start()
    {
        _isRunning = true;
    }

    public void stop()
    {
        _isRunning = false;
    }

    public void update(float t)
    {
        _time += t;
        if (_time > INTERVAL)
        {
            _time = 0;
            spawnOneDrop();
        }
    }

    private void spawnOneDrop()
    {
        GameObject go = new GameObject("drop");
        SceneCollectionAction col = go.AddComponent<SceneCollectionAction>();
        col.init(getARandomSceneDrop());
        col.setTarget(DungeonSceneMan.instance.curHeroAction.transform);
        col.transform.position = new Vector3(Random.Range(-10f, 10f), 0, Random.Range(-10f, 10f));
    }

    /// <summary>
    /// Each row is {dropId, weight}, and _totalRate sums the weights; e.g. rows {5, 30} and {6, 70}
    /// give 100.
    /// </summary>
    private void initDropInfo(int[][] dropInfo)
    {
        _totalRate = 0;
        for (int i = 0; i < dropInfo.Length; i++)
        {
            _dropIDs.Add(dropInfo[i][0]);
            _dropRates.Add(dropInfo[i][1]);
            _totalRate += dropInfo[i][1];
        }
    }

    private int getARandomSceneDrop()
    {
        return RandomUtil.selectByRate(_dropRates,_dropIDs);
    }
}
