/*
 * Spawns one enemy for a dungeon batch, either at once or after a delay through a timer. The
 * constructor stores placement and batch data, rolls a variation type in Elite mode, then either
 * calls createEnemy directly or schedules it. For every batch but batch 0, _unSpawned.num counts
 * spawns still pending. createEnemy builds a GameObject with a monster or hero component,
 * registers it with the scene, applies Elite scaling when the scene state allows, and then invokes
 * the living-count callback.
 */
using UnityEngine;
using System.Collections.Generic;
public class EnemyCreator
{
	private string _batchName;
	private SimpleDelegate.VoidDelegate _updateLiving;
	private List<SpawnerWithoutFalling> _list ;
	private int _enemyID ;
	private Vector3 _pos;
	private Vector3 _rotation;
	private int _groupIndex;
	private int _isHero;
	private bool _autoFindTarget;
	private int _batchIndex;
	private SpawnerWithoutFalling _spawner;
	private UnSpawned _unSpawned;
	private int _variationType;
	public EnemyCreator(int enemyID , float delay , Vector3 pos , Vector3 rotation, int groupIndex,int isHero,bool autoFindTarget,string batchName,
		                int batchIndex, List<SpawnerWithoutFalling> list,SimpleDelegate.VoidDelegate updateLiving,UnSpawned unspawnedEnemy
		               )
	{
		_enemyID = enemyID;
		_batchIndex = batchIndex;
		_pos = pos;
		_rotation = rotation;
		_groupIndex = groupIndex;
		_isHero = isHero;
		_autoFindTarget = autoFindTarget;
		_batchName = batchName;
		_list = list;
		_updateLiving = updateLiving;
		_unSpawned = unspawnedEnemy;
		// The variation is rolled now, at construction, so a delayed spawn uses the value picked
		// here. Heroes and type-4 monsters always get 0.
		if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite) {
			if (_isHero == 1 || GameData.instance.configData.getMonsterConfigByID (_enemyID).type == 4) {
				_variationType = 0;
			} else {
				_variationType = VariationController.instance.getARandomVariationType ();
			}	
		}
		// Batch 0 spawns immediately whatever its delay. A later batch with zero delay is counted
		// as pending here and uncounted at the end of createEnemy, so num ends unchanged.
		if(delay == 0 || _batchIndex == 0)
		{
			if(_batchIndex > 0)
				_unSpawned.num++;
			createEnemy();
		}	
		else
		{
			_unSpawned.num++;
			// The delay is raised to at least 0.02 seconds, so a delay of -1 becomes 0.02.
			TimerUtil.instance.registRepeatFunc(createEnemy, Mathf.Max(delay,0.02f), 1);
		}
	}
	
	private void createEnemy()
	{
		int teamID = DungeonSceneMan.instance.enemyTeamID;
		GameObject g = new GameObject("enemy");
		
		g.transform.position = _pos;
		
		if(_isHero == 0)
		{
			MonAction action = g.AddComponent<MonAction>();
			action.transform.eulerAngles = _rotation;
			action.batchName = _batchName;
			action.batchIndex = _batchIndex;
			action.autoFindEnemy = _autoFindTarget;
			// Batch 0 monsters activate and finish appearing at once. Later batches go through a
			// SpawnerWithoutFalling that is kept in the shared list.
			if(_batchIndex == 0)
			{
				action.Active(_enemyID,teamID,_groupIndex);
				action.AppearFinish();
			}
			else
			{
				SpawnerWithoutFalling sp = new SpawnerWithoutFalling(action);
				_list.Add(sp);
				sp.ShowEffectAndActiveMonster(_enemyID,_groupIndex);
			}

			action.enabled = true;
			DungeonSceneMan.instance.AddMon(teamID,action);
			// Type 2 monsters are kept after death. Type 3 monsters take percentage damage with
			// the argument 20.
			action.destroyAfterDie = action.config.type != 2;
			if (action.config.type == 3)
			{
				action.setHurtMode(HurtMode.ByPercentage,20);
			}

			// The Elite boost applies only when curType is 0 and neither treasure-box nor iron
			// mode is active. The hero branch instead requires normal mode.
			if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite && 
				DungeonSceneMan.instance.curType == 0 &&
				!DungeonSceneMan.instance.dungeonControl.isInTreasureBoxMode &&
				!DungeonSceneMan.instance.dungeonControl.isInIronMode) {
				action.enhanceByRate (DungeonSceneMan.instance.curDungeon.eliteValueUp);
				action.setVariationType (_variationType);
			}
		}
		else
		{
			MonsterConfig config = GameData.instance.configData.getMonsterConfigByID(_enemyID);
			HeroData data = new HeroData(0,config,config.weapon);
			HeroAction action = g.AddComponent<HeroAction>();
			action.transform.eulerAngles = _rotation;
			action.batchName = _batchName;
			action.batchIndex = _batchIndex;
			action.autoFindEnemy = _autoFindTarget;
			action.setScanRage(config.scanRange);
			action.init(data,true,teamID,(PlayerRoleData)null,_groupIndex);
			action.initSkill(config.skill,null);
			DungeonSceneMan.instance.AddHero(teamID,action);
			action.useMonsterConfig(config);
			if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite &&
				DungeonSceneMan.instance.curType == 0 &&
				DungeonSceneMan.instance.dungeonControl.isInNormalMode) {
				action.enhanceByRate(DungeonSceneMan.instance.curDungeon.eliteValueUp);
				action.setVariationType(_variationType);
			}
			action.destroyAfterDie = false;
		}
		_updateLiving();
		// This balances the increment made in the constructor for batches after the first.
		if(_batchIndex != 0)
			_unSpawned.num--;
	}
}
