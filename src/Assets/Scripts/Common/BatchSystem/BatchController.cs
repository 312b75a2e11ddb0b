/*
 * Runs wave-by-wave enemy spawning for one named batch of a level map config, reading only the
 * enemies and spawn ranges whose batchName matches. Each update recounts the living enemies per
 * batch from the enemy team. When the current batch is finished, update arms the next batch's
 * spawn range. It then spawns that batch through EnemyCreator objects once the hero is inside the
 * range, the current batch has no living enemies, and the scene's autoBatch flag is set. The
 * per-batch living counts and the UnSpawned counter shared with every creator together decide when
 * a batch counts as finished.
 */
using System.Collections.Generic;
using DungeonTool;
using UnityEngine;
using System;

public class BatchController
{
	/// <summary>
	/// Extra seconds added to every enemy's delay in a batch that contains a boss, but only when
	/// spawnByBatch uses delays.
	/// </summary>
	private const float BOSS_DELAY = 2;
	private SpawnRangeData[] _spawnRanges;
	private bool _isRunning;
	/// <summary>
	/// Hero whose distance to the range center gates spawning; canSpawn and update fetch it from
	/// the scene while it is null.
	/// </summary>
	private HeroAction _target;
	private int _currentIndex;
	private int _nextIndex;
	private float _currentRange;
	private SpawnRangeData _currentRangeData;
	private Vector3 _currentCenter;
	private int _maxBatch;
	private string _batchName;
	private LevelMapConfig _levelConfig ;
	/// <summary>
	/// Starts true so the first update can arm batch 1. setBatch sets it to false and spawnByBatch
	/// sets it back to true.
	/// </summary>
	private bool _thisBatchSpawned = true;
	/// <summary>
	/// Maps a batch index to its living enemy count. updateLivingEnemy rebuilds it from scratch and
	/// always seeds _currentIndex with 0, so looking up the current batch finds a key.
	/// </summary>
	private Dictionary<int,int> _everyBatchLivingEnemy = new Dictionary<int, int>();
	/// <summary>
	/// The same instance is handed to every EnemyCreator, which raises it while a creation above
	/// batch 0 is pending and lowers it once the enemy exists.
	/// </summary>
	private UnSpawned _unspawnedEnemy = new UnSpawned();
	private List<SpawnerWithoutFalling> _spaweners = new List<SpawnerWithoutFalling>();
	public BatchController()
	{
	}
	
	/// <summary>
	/// _batchName must be set before getMaxBatch and getRangeOfThisName, because both filter by it.
	/// </summary>
	public BatchController(string batchName,LevelMapConfig mapConfig)
	{
		_batchName = batchName;
		_levelConfig = mapConfig;
		_maxBatch = getMaxBatch();
		setSpawnRanges(getRangeOfThisName(_levelConfig.spawnRanges));
	}
	
	/// <summary>
	/// A null array leaves the previous ranges in place; otherwise the ranges are stored sorted
	/// ascending by batch.
	/// </summary>
	public void setSpawnRanges(SpawnRangeData[] spawnRanges)
	{
		if(spawnRanges == null)
			return;
		List<SpawnRangeData> list = new List<SpawnRangeData>(spawnRanges);
		list.Sort(sortFunction);

		_spawnRanges = list.ToArray();
	}
	
	public void setBatch(int batch)
	{
		if(batch == _currentIndex)
			return;
		// Assigned before the null check, so a batch with no range leaves _currentRangeData null,
		// and canSpawn then allows spawning without any distance test.
		_currentRangeData = getSpawnDataByBatch(batch);
			
		if(_currentRangeData == null)
			return;
		
		_currentRange = _currentRangeData.range;
		// The center array is read as x, y, z and needs at least three elements.
		_currentCenter = new Vector3(_currentRangeData.center[0],_currentRangeData.center[1],_currentRangeData.center[2]);
		_thisBatchSpawned = false;
	}
	
	public void start()
	{
		_isRunning = true;
	}
	
	public void stop()
	{
		_isRunning = false;
	}
	
	public void reset()
	{
		_currentIndex = 0;
		// With _spawnRanges null, getSpawnDataByBatch finds nothing until setSpawnRanges is called
		// again.
		_spawnRanges = null;
		_target = null;
		_currentRange = 0;
		_currentCenter = Vector3.zero;
		_nextIndex = 0;
	}
	
	public bool canSpawn()
	{

		// Once the last batch index has been reached, nothing more spawns.
		if(_currentIndex >= _maxBatch)
			return false;


		if(_target == null)
		{
			_target = DungeonSceneMan.instance.curHeroAction;
			
			if(_target == null)
				return true;
		}
		
		if(_currentRangeData == null)
			return true;
		// Uses a strict distance test. For example, with a range of 5, a hero 4.9 away passes and
		// one exactly 5.0 away does not. The current batch must also have zero living enemies.
		if(Vector3.Distance(_target.transform.position,_currentCenter) < _currentRange && _everyBatchLivingEnemy[_currentIndex] ==0 )
			{
				return true;
			}
		return false;
	}
	
	public void update()
	{
		if(_target == null)
		{
			_target = DungeonSceneMan.instance.curHeroAction;
			// The first frame with no hero only fetches the hero and returns, so counts are not
			// updated until a later frame.
			return;
		}
		updateLivingEnemy();
		if(isBatchFinished(_currentIndex))
		{
			_nextIndex = _currentIndex + 1;
			// Arms the next range only after the current batch was spawned, so the armed range is
			// not re-read every frame while waiting for the hero.
			if(_thisBatchSpawned)
				setBatch(_nextIndex);
			if(canSpawn() && DungeonSceneMan.instance.autoBatch)
			{
				// Spawns _currentIndex + 1, which is the batch setBatch just armed.
				spawnByBatch(_currentIndex + 1);
				MvcEventDispatcher.instance.dispatch(new EventBase("dungeon_batch_creat"));

			}
		}
	}
	
	public void spawnByBatch(int batchIndex,bool useDelay = true)
	{
		
		// Set first so that the creators and the recount below tag and count enemies under the new
		// batch.
		_currentIndex = batchIndex;
		Debug.Log("spawn batch" + _currentIndex);
		EnemyMapSpawnerData[] enemies = getEnemyOfBatch(batchIndex);
		float bossDelay = 0;
		if(thisBatchHasBoss(batchIndex) && useDelay)
		{
			bossDelay = BOSS_DELAY;
			MvcEventDispatcher.instance.dispatch(new EventBase("boss_prepare_appear"));
		}
		foreach(EnemyMapSpawnerData enemy in enemies)
		{
			int isHero = GameData.instance.configData.getMonsterConfigByID(enemy.enemyID).isHero;
			int groupIndex = enemy.attGroupIndex;
			Vector3 position = new Vector3(enemy.enemyPosition[0],enemy.enemyPosition[1],enemy.enemyPosition[2]);
			Vector3 rotation = Vector3.zero;
			if(enemy.enemyRotation != null)
				rotation = new Vector3(enemy.enemyRotation[0],enemy.enemyRotation[1],enemy.enemyRotation[2]);
			
			float[] delayData = GameData.instance.configData.getConstant().monSpawnDelay;
			// The delay is drawn per enemy between monSpawnDelay[0] and [1]. For example, with 0.5
			// and 1.5 and a boss in the batch, each enemy appears after 2.5 to 3.5 seconds.
			float delayTime = UnityEngine.Random.Range(delayData[0],delayData[1]);
			if (!useDelay) {
				delayTime = 0;
			}
			// The creator does its work in its constructor, so no reference is kept here.
			new EnemyCreator(enemy.enemyID,delayTime + bossDelay,position,rotation,groupIndex,isHero,enemy.autoFindTarget,_batchName,_currentIndex,_spaweners,updateLivingEnemy,_unspawnedEnemy);
		}
		// Recounts at once so the dictionary holds the new current index before the next canSpawn
		// lookup.
		updateLivingEnemy();
		_thisBatchSpawned = true;
	}
	
	public EnemyMapSpawnerData[] getEnemyOfBatch(int batch)
	{
		List<EnemyMapSpawnerData> list = new List<EnemyMapSpawnerData>();
		foreach(EnemyMapSpawnerData config in _levelConfig.enemyInfo)
		{
			if(config.batchIndex == batch && config.batchName == _batchName)
				list.Add(config);
		}
		return list.ToArray();
	}
	//如果这波是空的，那么判定完成
	private bool isBatchFinished(int batchIndex)
	{
		// Later batches are never finished, while earlier batches and batch 0 always are. The
		// current batch is finished once it has no living enemies and no pending creations.
		if(batchIndex > _currentIndex)
		{
			return false;
		}
		if(batchIndex < _currentIndex || batchIndex == 0 )
		{
			return true;
		}
		if(_everyBatchLivingEnemy[_currentIndex] > 0 || _unspawnedEnemy.num > 0)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	
	public bool isAllBatchFinished()
	{
		// Needs _currentIndex to be at or past _maxBatch and the total of living plus pending
		// enemies to be zero. For example, at the last batch with two enemies alive it returns
		// false.
		return isBatchFinished(_maxBatch) && !(getTotalLivingEnemyNum() > 0);
	}
	
	//这波是否有boss
	public bool thisBatchHasBoss(int batchIndex)
	{

		foreach(EnemyMapSpawnerData enemy in getEnemyOfBatch(batchIndex))
		{
			MonsterConfig config = GameData.instance.configData.getMonsterConfigByID(enemy.enemyID);
			// A monster config type of 2 is what counts as a boss here.
			if(config.type == 2)
				return true;			
		}
		return false;
	}
	
	private int sortFunction(SpawnRangeData s1,SpawnRangeData s2)
	{
		if(s1.batch < s2.batch)
		{
			return -1;
		}
		else if(s1.batch > s2.batch)
		{
			return 1;
		}
		return 0;
	}
	
	
	private SpawnRangeData getSpawnDataByBatch(int batch)
	{
		if(_spawnRanges == null)
			return null;
		foreach(SpawnRangeData data in _spawnRanges)
		{
			if(data.batch == batch)
				return data;
		}
		return null;
	}
	
	private SpawnRangeData[] getRangeOfThisName(SpawnRangeData[] datas)
	{
		List<SpawnRangeData> list = new List<SpawnRangeData>();
		foreach(SpawnRangeData data in datas)
		{
			if(data.batchName == _batchName)
				list.Add(data);
		}
		return list.ToArray();
	}

	public void skipFollowingBatch()
	{
		// Moving the index to the maximum makes canSpawn false, and every earlier batch then
		// counts as finished.
		_currentIndex = _maxBatch;
	}
	
	private int getMaxBatch()
	{
		// The result is the highest batch index with this name, or 0 when there are none. In that
		// case canSpawn is false from the start.
		int num = 0;
		foreach(EnemyMapSpawnerData data in _levelConfig.enemyInfo)
		{
			if(data.batchName == _batchName)
			{
				if(data.batchIndex > num)
					num = data.batchIndex;
			}
		}
		return num;
	}
	
	/// <summary>
	/// Also passed to each EnemyCreator as a callback, so every creation refreshes the counts.
	/// </summary>
	private void updateLivingEnemy()
	{
		
		_everyBatchLivingEnemy.Clear();
		_everyBatchLivingEnemy.Add(_currentIndex,0);
		Team  team = DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID];
		List<MonAction> mons = team.mons;
		List<HeroAction> heros = team.heros;
		int num = 0;
		foreach(MonAction m in mons)
		{
			if(m.batchName == _batchName)
			{
				// Monsters without a config are left out of the count.
				if(m.config == null)
				{
					continue;
				}
				if(m.config.type == 4)	//召唤物不算进去
				{
					continue;
				}
				int batchIndex = m.batchIndex;
				int num2 = 0;
				if(!_everyBatchLivingEnemy.TryGetValue(batchIndex,out num2))
				{
					
					_everyBatchLivingEnemy.Add(batchIndex,0);
				}
				_everyBatchLivingEnemy[batchIndex] ++;
			}
		}
		
		// Enemy heroes of this batch name are counted with no type filter.
		foreach(HeroAction h in heros)
		{
			if(h.batchName == _batchName)
			{
				int batchIndex = h.batchIndex;
				int num2 = 0;
				
				
				if(!_everyBatchLivingEnemy.TryGetValue(batchIndex,out num2))
				{
					_everyBatchLivingEnemy.Add(batchIndex,0);
				}
				_everyBatchLivingEnemy[batchIndex] ++;
			}
		}
	}

	/// <summary>
	/// Empties the counts and jumps to the last batch; with no pending creations,
	/// isAllBatchFinished then returns true.
	/// </summary>
	public void quickFinishTest()
	{
		_everyBatchLivingEnemy.Clear();
		_currentIndex = _maxBatch;

	}

	private int getTotalLivingEnemyNum()
	{
		int num = 0;
		foreach(KeyValuePair<int,int> kv in _everyBatchLivingEnemy)
		{
			num += kv.Value;
		}
		// Pending creations count as living, so a delayed batch is not reported empty before its
		// enemies appear.
		return num + _unspawnedEnemy.num;
	}
}
