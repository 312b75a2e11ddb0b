/*
 * Hands out spawn points for a PK map. The constructor loads the map config by id and copies its
 * player positions into a list. Each getMyPos or getEnemyPos call removes a random remaining entry
 * and returns it, so one instance gives out each list entry at most once. An unknown id yields
 * Vector3.zero with an error log.
 */
using UnityEngine;
using System.Collections.Generic;

public class PKBornPostionController  {
	private PKMapConfig _currentConfig;
	private int _pkMapid;
	private List<Vector3> _poses;
	public PKBornPostionController (int pkMapID){
		_pkMapid = pkMapID;
		_currentConfig = GameData.instance.configData.getPkMapConfigByID(pkMapID);
		if (_currentConfig != null) {
			_poses = getPosesForConfig(_currentConfig);
		}
	}

	public string getSceneName(){
		return _currentConfig.sceneName;
	}

	public Vector3 getMyPos(){
		return drawAPos();
	}

	public Vector3 getEnemyPos(){
		return drawAPos();
	}

	private Vector3 drawAPos(){
		if (_currentConfig == null) {
			Debug.LogError("the id " + _pkMapid + " is not set");
			return Vector3.zero;		
		}
		// The int overload of Random.Range excludes its maximum, so posIdx runs from 0 to Count-1.
		int posIdx = UnityEngine.Random.Range(0, _poses.Count);
		Vector3 pos = _poses[posIdx];
		_poses.RemoveAt(posIdx);
		return pos;
	}

	private List<Vector3> getPosesForConfig(PKMapConfig config){
		List<Vector3> res = new List<Vector3>();
		foreach(PKPlayerMapData pmd in _currentConfig.playerPositions){
			float[] pos = pmd.position;
			res.Add(new Vector3(pos[0], pos[1], pos[2]));
		}
		// With fewer than two positions this only logs; the short list is still returned.
		if (res.Count < 2) {
			Debug.LogError("you need to set 2 positions at least");		
		}
		foreach(var vect in res){
			Debug.Log(vect);		
		}
		return res;
	}


}
