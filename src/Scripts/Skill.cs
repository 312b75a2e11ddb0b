/*
 * Holds one active skill of an actor. Init reads the skill config and loads the effect prefab
 * asynchronously: an "ESkill" variant for colliding skills on non-zero teams, or "Skill10012" when
 * there is no effect id. cast works only once the prefab is loaded and the cooldown, or isForced,
 * allows it. It then instantiates the prefab at the caster and gives each child named "skill…",
 * directly or under a "sum…" child, a SkillAction carrying the hit stats. It also handles effect
 * binding, sound and the no-cooldown setting. Display-only skills (isOnlyShow) use onlyShowDelay
 * as both cooldown and lifetime and get no SkillAction.
 */
using UnityEngine;

public class Skill : MonoBehaviour
{
	
	private GameObject _prefabObj;
	
	private ActiveSkill _data;
	
	private float _now;
	
	private float _lastSkillTime;

	private float _timeRemain;
	
	private Transform _bindParent;

	private AudioClip _clip;

	private int _skillLv = 0;

	private ActionBase _owner;

	private MonoBehaviour _owner2;

	public float lastSkillTime{
		get{return _lastSkillTime;}
	}

	public ActionBase owner{
		get{return _owner;}
	}

	public MonoBehaviour owner2{
		get{return _owner2;} 
		set{_owner2 = value;}
	}

	private int _idx;
	public int idx{
		get{return _idx;}
	}
	
	public void Init (int idx, int SkillID, int teamID, int skillLv, ActionBase owner)
	{
		_idx = idx;
	
		
		_data = GameData.instance.configData.getActiveSkill (SkillID);
		
		_skillLv = skillLv;
		_owner = owner;
		// 有ID 才 进行创建
		if (_data.effectID > 0) {
			// 要进行区分，敌人的应该不能加碰撞体 否则会造成碰撞
			if(_data.isCollision == 1 && teamID != 0){
				string name = "ESkill"+_data.effectID;
				ResManager.instance.load(name, loadedSkill);
			}else{
				ResManager.instance.load("Skill"+_data.effectID, loadedSkill);
			}
		}else{
			ResManager.instance.load("Skill10012", loadedSkill);
		}

		// Dates the last cast two cooldowns back so the skill is ready at once: with a CD of 5,
		// -10 + 5 <= Time.time.
		_lastSkillTime = -_data.skillCD - _data.skillCD;

		if (!string.IsNullOrEmpty(_data.sound) && _data.sound != "0") {
			_clip = ResManager.instance.getRes(_data.sound) as AudioClip;	
		}


	}

	private void loadedSkill (System.Object res, System.Object info)
	{
		_prefabObj = res as GameObject;

	}
	
	public ActiveSkill data {
		get {
			return _data;
		}
	}
	
	/// <summary>
	/// 绑定技能在某个特效上
	/// </summary>
	public void bind(	Transform t){
		_bindParent = t;
		if(_prefabObj!=null){
			_prefabObj.transform.position = t.position;
			_prefabObj.transform.rotation = t.rotation;
			_prefabObj.transform.parent = t;
		}
		
	}
	
	/// <summary>
	/// Besides the timer, a HeroAction flagged isOther with no owner2 ignores the cooldown; every
	/// path needs the prefab loaded.
	/// </summary>
	public bool canCast ()
	{
		if (isOnlyShow) {
			return Time.time >= _lastSkillTime + onlyShowDelay && _prefabObj != null;
		}
		return (Time.time >= _lastSkillTime + _data.skillCD
				|| (owner is HeroAction && (owner as HeroAction).isOther && owner2 == null)) && _prefabObj != null;
	}

	public float getCDFlount(){

		// This is the elapsed fraction of the cooldown: with a CD of 4 and 1 s elapsed it is 0.25,
		// and it rises past 1 once ready.
		return (Time.time - _lastSkillTime) / _data.skillCD;
	}

	public float retainTime(){
		// Turns negative once the cooldown is over.
		return _data.skillCD - (Time.time - _lastSkillTime);
	}


	public bool isOnlyShow = false;

	public float onlyShowDelay = 5f;
	 
	public bool cast (int belongerID, int teamid, Transform playerPos, int playerAttack, int level, 
	                  float critRate, float critHitFactor, float hitAddFactor, bool useDefPos, Vector3 offset, bool isForced = false)
	{
		if (_prefabObj == null) {
			Debug.LogWarning ("skil res not loaded yet");
			return false;
		}
		
		_now = Time.time;
		if (canCast() ||isForced) {
			// The cooldown restarts only on a cast that succeeds; isForced skips canCast but not
			// the prefab check.
			_lastSkillTime = _now;
			if (playerPos != null) {
				Quaternion oriRot = playerPos.rotation;
				Vector3 oriPos = playerPos.position;
				GameObject go = Instantiate (_prefabObj, oriPos, oriRot) as GameObject;
				if(isOnlyShow){
					NGUITools.SetLayer(go, playerPos.gameObject.layer);
				}
				go.transform.position += offset;
				go.AddComponent<DestroyIfNoChild>();
				
				Transform[] all = TransformUtil.getChildsByPreName (go.transform, "skill", -1);
				
				for (int i = 0; i < all.Length; i++) {
					createSkill(belongerID, teamid, playerPos, playerAttack, level, critRate, critHitFactor, hitAddFactor, useDefPos, all[i].gameObject, offset);
				}
				// 总控制位置
				Transform[] others = TransformUtil.getChildsByPreName (go.transform, "sum", -1);
				for (int j = 0; j < others.Length; j++) {
					// When bind is 1, each "sum" group is reparented to the caster so it follows
					// the caster's movement.
					if(_data.bind == 1){
						others[j].parent = playerPos;
					}
					others[j].gameObject.AddComponent<DestroyIfNoChild>();
					all = TransformUtil.getChildsByPreName (others[j], "skill", -1);
					for (int i = 0; i < all.Length; i++) {
						createSkill(belongerID, teamid, playerPos, playerAttack, level, critRate, critHitFactor, hitAddFactor, useDefPos, all[i].gameObject, offset);
					}
				}
				
				// 用于显示特效的绑定
				if (_data.effBind != null && _data.effBind.Length > 0) {
					// 暂时回到原位置，以便计算特效的父节点
					go.transform.position = transform.position;
					// The caster pose saved in oriPos and oriRot is restored after the binding
					// loop.
					go.transform.rotation = transform.rotation;
					
					// effBind holds pairs: the even entry is a path inside the effect and the odd
					// entry a path under the caster. ["fx","hand"] moves go/fx under
					// playerPos/hand, and a trailing unpaired entry is ignored.
					for (int i = 1; i < _data.effBind.Length; i += 2) {
						Transform effBindSelf = go.transform.Find(_data.effBind[i - 1]);
						Transform effBindTo = playerPos.Find(_data.effBind[i]);
						if (effBindSelf != null && effBindTo != null) {
							effBindSelf.transform.parent = effBindTo;
							if(effBindSelf.particleSystem){
								// A bound particle effect lives for its duration plus its start
								// delay.
								Destroy(effBindSelf.gameObject, effBindSelf.particleSystem.duration + effBindSelf.particleSystem.startDelay);
							} else {
								Destroy(effBindSelf.gameObject, 3); // 预防没有粒子系统的普通特效
							}
						} else {
							if (effBindSelf != null) {
								Destroy(effBindSelf.gameObject, 3);
							}
							Debug.LogWarning(_data.id + " skill can not find eff bind" + _data.effBind[i]);
						}
					}
					go.transform.position = oriPos;
					go.transform.rotation = oriRot;
					
					// Only effects with bindings get this 15 s cap; the DestroyIfNoChild component
					// is added on every path.
					Destroy(go, 15);
				}
				
				
			}
			if (GameSetting.instance.noSkillCD && owner != null
			    && DungeonSceneMan.instance.curHeroAction == owner && owner2 == null) {
				// Under the no-cooldown setting, the current hero's own skill is dated one CD
				// back, so it is ready again at once.
				_lastSkillTime = -_data.skillCD;
			}
			
			if (_clip != null) {
				SoundController.instance.playUI(_clip);
			}

			return true;
		} else {
			
			return false;
		}
	}
	
	
	private void createSkill (int belongerID, int teamid, Transform playerPos, int playerAttack, int level, 
	                          float critRate, float critHitFactor, float hitAddFactor, bool useDefPos, GameObject skillObj, Vector3 offset)
	{
		// 判断召唤的次数
		int callNum = 1;

		// Summon counts apply only when monsterID is empty; otherwise a single instance is made.
		if (_data.monsterID.Length <= 0) {
			if (_data.callNum > 0 || _data.callCurCount > 0) {
				callNum = _data.callNum + _data.callCurCount;
			}
		}

		bool isInOthers = skillObj.transform.parent.name.StartsWith("sum");
		
		for (int i = 1; i <= callNum; i++) {
			GameObject go = skillObj;
			// 第一此调用时，不需要进行复制，否则会多创建一个，因为原来的就在那了
			if (callNum > 1 && i != callNum) {
				go = Instantiate (skillObj, skillObj.transform.position, skillObj.transform.rotation) as GameObject;
			}

			// 设置指定方向，每次召唤都指定
			if (useDefPos || (_data.callNum > 0 && i > _data.callCurCount)) {				
				Vector3 lpos = skillObj.transform.localPosition;

				Vector3 pos = playerPos.position;
				if(useDefPos){
					// defPos offsets along the caster's right, up and forward axes.
					pos = pos + data.defPos[0] * playerPos.right + data.defPos[1] * playerPos.up + _data.defPos[2] * playerPos.forward;
				}
				if (_data.callNum > 0 && i > _data.callCurCount) {
					float range = _data.callRang; // 生成的范围
					// Picks a random point within ±callRang on x and z, then snaps it to the
					// nearest NavMesh point within 100 units; with no hit it keeps the raw point.
					Vector3 dt = new Vector3(UnityEngine.Random.Range(-range, range),0,UnityEngine.Random.Range(-range, range)) + pos;
					NavMeshHit nhit;
					UnityEngine.NavMesh.SamplePosition(dt, out nhit, 100,-1);
					if(nhit.hit){
						dt = nhit.position;
					} 
					pos = dt;
				}

				go.transform.position =  pos;
				// Re-adds the object's authored local offset on top of the new position.
				go.transform.localPosition += lpos;
			} 
			
			// The layer "team"+teamid separates the teams for collisions.
			go.layer = LayerMask.NameToLayer("team" + teamid);
			if(!isInOthers && _data.bind == 1){
				go.transform.parent = playerPos;
			}
			//每一个技能都有一个技能动作类 进行控制
			if (isOnlyShow) {
				float dd = onlyShowDelay;
				Destroy(go.gameObject, dd);
			} else {
				// SkillAction goes on a "Center" or "center" child when present, else on the
				// object itself.
				Transform cen = go.transform.FindChild("Center");
				if(cen == null){
					cen = go.transform.FindChild("center");
				}

				if (cen != null) {
					cen.gameObject.AddComponent<SkillAction>().Init(idx, belongerID, teamid, _data, playerAttack, level, critRate, critHitFactor, hitAddFactor, _skillLv, go, _owner);
				} else {
					go.AddComponent<SkillAction>().Init(idx, belongerID, teamid, _data, playerAttack, level, critRate, critHitFactor, hitAddFactor, _skillLv, go, _owner);
				}
			}
		}
		
		
	}
}
