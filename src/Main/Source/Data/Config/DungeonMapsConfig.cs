/*
 * Plain data classes for a dungeon's map layout. A dungeon ID owns a list of level maps, and each
 * map has a scene name, camera direction, jump point, light walls, a player spawn, spawn ranges
 * and enemy spawns.
 */
using System.Collections.Generic;

namespace DungeonTool
{
    /// <summary>
    /// 副本地图配置（DataUtil.readDungeonMapConfig 读入）
    /// </summary>
    public class DungeonMapsConfig
    {
        public int dungeonID;
        /// <summary>
        /// Starts as an empty list, so maps can be added to a new instance without a null check.
        /// </summary>
        public List<LevelMapConfig> maps = new List<LevelMapConfig>();
    }

    public class LevelMapConfig
    {
        public int id;
        public string sceneName;
        public int cameraDirection;
        /// <summary>
        /// Positions and rotations throughout these classes are plain float arrays, not vector
        /// types.
        /// </summary>
        public float[] jumpPoint;
        public int[] lightWalls;
        public PlayerMapSpawnerData playerInfo;
        public SpawnRangeData[] spawnRanges;
        public EnemyMapSpawnerData[] enemyInfo;
    }

    public class PlayerMapSpawnerData
    {
        public float[] position;
        public float[] rotation;
    }

    public class SpawnRangeData
    {
        public float[] center;
        public float range;
        public int batch;
        public string batchName;
    }

    public class EnemyMapSpawnerData
    {
        public int enemyID;
        public float[] enemyPosition;
        public float[] enemyRotation;
        public int batchIndex;
        public string batchName;
        public int attGroupIndex;
        public bool autoFindTarget;
    }
}
