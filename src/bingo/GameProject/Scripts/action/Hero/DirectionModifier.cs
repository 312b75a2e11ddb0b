/*
 * Picks the point the hero's shot should snap to. searchEnemyInAngle scans every team except the
 * hero's for the nearest living member with a center, within autoShotRange and 30 degrees of the
 * hero's facing, and keeps that center. getWeaponShootPos returns the kept center, or else a point
 * userShootDistance straight ahead. The kept target stays until the next search.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家用射击摇杆射击时的方向修正：朝向一定角度内最近的敌人射击
/// </summary>
public class DirectionModifier : MonoBehaviour {

	/// <summary>
	/// 朝向两侧的搜索角度
	/// </summary>
	private const float SEARCH_ANGLE = 30f;

	private HeroAction _hero;

	private Transform _enemy;

	void Awake(){
		_hero = GetComponent<HeroAction>();
	}

	public void searchEnemyInAngle(){
		_enemy = null;
		float minDis = _hero.autoShotRange;
		Team[] teams = DungeonSceneMan.instance.teams;
		for (int i = 0; i < teams.Length; i++) {
			if(i == _hero.teamid){
				continue;
			}
			List<ActionBase> enemys = teams[i].actionsBase;
			for (int j = 0; j < enemys.Count; j++) {
				if(enemys[j].hp <= 0 || enemys[j].center == null){
					continue;
				}
				Vector3 dir = enemys[j].transform.position - transform.position;
				// Flattening to the ground plane means height differences affect neither the
				// distance nor the angle.
				dir.y = 0;
				if(dir.magnitude <= minDis && Vector3.Angle(transform.forward, dir) <= SEARCH_ANGLE){
					// Shrinking minDis to each accepted distance keeps only the nearest. For
					// example, with range 10, enemies at 8 and then 5 end on the one at 5.
					// Vector3.Angle is unsigned, so the cone spans 30 degrees to each side.
					minDis = dir.magnitude;
					_enemy = enemys[j].center;
				}
			}
		}
	}

	/// <summary>
	/// 射击点：修正到的敌人，没有时朝向前方
	/// </summary>
	public Vector3 getWeaponShootPos(){
		if(_enemy != null){
			return _enemy.position;
		}
		return transform.position + transform.forward * GameData.instance.configData.getConstant().userShootDistance;
	}
}
