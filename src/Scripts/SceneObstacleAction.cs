/*
 * Gathers the child particle systems and NavMesh obstacles in Awake, plays the particles in Start,
 * and lets callers pause or resume the particles and switch the obstacles on or off together with
 * the object. Awake runs before Start, so both arrays are filled before any of them is used.
 */
using UnityEngine;

public class SceneObstacleAction : MonoBehaviour {
	public int id;
	private ParticleSystem[] _effects;
	private UnityEngine.NavMeshObstacle[] _obstacles;
	// Use this for initialization
	void Start () {
		if (_effects != null || _effects.Length > 0) {
			foreach(ParticleSystem ps in _effects){
				ps.Play();
			}		
		}
	}

	void Awake(){
		_effects = TransformUtil.getComponentInChildren<ParticleSystem>(transform);
		// Includes this object's own obstacles along with those on its active children.
		_obstacles = this.GetComponentsInChildren<NavMeshObstacle>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/**
	 * 播放特效 继续游戏
	 */ 
	public void resume(){
		if (_effects != null || _effects.Length > 0) {
			foreach(ParticleSystem ps in _effects){
				ps.Play();
			}		
		}
	}

	/**
	 * 特效 暂停游戏
	 */
	public void pause(){
		if (_effects != null || _effects.Length > 0) {
			foreach(ParticleSystem ps in _effects){
				ps.Pause();
			}		
		}
	}

	public void setEnable(bool isEnabled){
		foreach(NavMeshObstacle nmo in _obstacles){
			nmo.enabled = isEnabled;
		}
		// Switching the object off also deactivates all of its children.
		gameObject.SetActive(isEnabled);
	}
}
