/*
 * Rolls monster variations for an elite dungeon. setDungeonID resets the count, start and stop
 * gate rolling, and each roll may hand out a config type until three have been given.
 */
using UnityEngine;

/// <summary>
/// 精英副本怪物变异：运行时按概率给刷出的怪一个变异类型（VariationConfig）
/// </summary>
public class VariationController
{
    private static VariationController _instance;

    public static VariationController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VariationController();
            }
            return _instance;
        }
    }

    private const float VARIATION_RATE = 0.2f; //每只怪变异的概率
    private const int MAX_NUM = 3; //每个副本最多变异的怪物数

    private int _dungeonID;
    private int _num;
    private bool _isRunning;

    /// <summary>
    /// 进入新的精英副本，变异数重新计算
    /// </summary>
    public void setDungeonID(int id)
    {
        _dungeonID = id;
        _num = 0;
    }

    public void start()
    {
        _isRunning = true;
    }

    public void stop()
    {
        _isRunning = false;
    }

    /// <summary>
    /// 随机一个变异类型，0 为不变异
    /// </summary>
    public int getARandomVariationType()
    {
        // Returns 0 while stopped, with no dungeon set, after three variations, or on the 80% of
        // rolls at or above 0.2.
        if (!_isRunning || _dungeonID == 0 || _num >= MAX_NUM || Random.value >= VARIATION_RATE)
        {
            return 0;
        }
        // Counts config types from 1 up to the first missing one; with types 1-4 present,
        // Random.Range(1, 5) returns 1 to 4.
        int count = 0;
        while (GameData.instance.configData.getVariationConfigByType(count + 1) != null)
        {
            count++;
        }
        if (count == 0)
        {
            return 0;
        }
        _num++;
        return Random.Range(1, count + 1);
    }
}
