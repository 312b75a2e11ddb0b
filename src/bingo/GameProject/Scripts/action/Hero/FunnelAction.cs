/*
 * A floating turret that follows its owner hero. init places it at an offset from the hero, loads
 * its model, copies the hero's layer onto it, adds the bobbing tween and creates one Skill
 * component per skill id. Each frame, Update eases it horizontally toward the offset point. While
 * the hero is shooting and alive with a target, it faces the target and casts the first ready
 * skill, using the owner's crit and hit stats with the funnel's own attack and level.
 */
using UnityEngine;

/// <summary>
/// 浮游炮：漂浮在主角身旁，主角射击时对其目标释放浮游炮的主动技能
/// </summary>
public class FunnelAction : MonoBehaviour {

	private HeroAction _owner;

	private FunnelData _data;

	private Skill[] _skills;

	private CustomTweenPos _tween;

	public void init(HeroAction owner, FunnelData data){
		_owner = owner;
		_data = data;
		transform.position = getBindPos();
		transform.rotation = owner.transform.rotation;
		GameObject res = ResManager.instance.getRes("Weapon" + data.config.model) as GameObject;
		if(res != null){
			GameObject model = Instantiate(res, transform.position, transform.rotation) as GameObject;
			model.transform.parent = transform;
			model.transform.localScale = Vector3.one * data.config.modleScale;
		}
		NGUITools.SetLayer(gameObject, owner.gameObject.layer);
		_tween = WeaponAction.addAssitTween(gameObject);
		int[] ids = data.aSkillIDs;
		// A null skill id array gives zero skills, so Update's cast loop does nothing.
		_skills = new Skill[ids == null ? 0 : ids.Length];
		for (int i = 0; i < _skills.Length; i++) {
			_skills[i] = gameObject.AddComponent<Skill>();
			_skills[i].Init(i, ids[i], owner.teamid, data.lv, owner);
			_skills[i].owner2 = this;
		}
	}

	/// <summary>
	/// 主角右后方，副武器在左后方
	/// </summary>
	private Vector3 getBindPos(){
		// A shared scratch transform converts the local offset into a world point. Its position
		// and rotation are overwritten on every call.
		Transform tmp = UIManager.instance.tmp;
		tmp.position = _owner.transform.position;
		tmp.rotation = _owner.transform.rotation;
		// Translate uses local space by default, so the offset is half a unit to the owner's
		// right, 1.2 up and 0.2 behind.
		tmp.Translate(0.5f, 1.2f, -0.2f);
		return tmp.position;
	}

	void Update(){
		if(_owner == null || !_owner.isRunning){
			return;
		}
		Vector3 pos = getBindPos();
		// The height goes to the tween's base position, while the lerp below keeps the current y.
		_tween.beginPos.y = pos.y;
		// Covers 5 times deltaTime of the remaining gap each frame, for example about 8% at 60
		// fps, so the funnel trails the hero.
		Vector3 follow = Vector3.Lerp(transform.position, pos, Time.deltaTime * 5f);
		follow.y = transform.position.y;
		transform.position = follow;
		Transform target = _owner.getTargetEnemy();
		if(target == null || !_owner.isShoot || _owner.hp <= 0){
			transform.rotation = _owner.transform.rotation;
			return;
		}
		transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));
		for (int i = 0; i < _skills.Length; i++) {
			if(_skills[i].canCast()){
				_skills[i].cast(_owner.id, _owner.teamid, transform, _data.att, _data.lv, _owner.critRate,
				                _owner.critHitFactor, _owner.hitAddFactor, false, Vector3.zero);
				// At most one skill is cast per frame: the first ready one in array order.
				break;
			}
		}
	}
}
