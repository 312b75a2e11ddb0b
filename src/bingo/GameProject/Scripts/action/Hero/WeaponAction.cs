/*
 * Drives one gun model. Init reads the fire interval and power factor from the weapon data, finds
 * the muzzle and spawns a particle-system bullet under it. shoot plays that particle system once
 * the cooldown has passed. The bullet's bulletAction carries the owner's combat stats, which
 * updatePropty copies again after stat changes or a bullet swap. Switching between manual and
 * automatic fire rebuilds the bullet. The static helpers build the assist bobbing tween, also used
 * by FunnelAction, and toggle the strengthen and fly effects.
 */
using UnityEngine;

/// <summary>
/// 枪模型上的行为：枪口、子弹、射击间隔；副武器的漂浮和飞行状态
/// </summary>
public class WeaponAction : MonoBehaviour {

	private HeroAction _owner;

	private WeaponData _data;

	private WeaponModel _model;

	private Transform _muzzle;

	private GameObject _bullet;

	private bulletAction _bulletAction;

	private float _shootInterval;

	/// <summary>
	/// Starting far in the past lets the first shot fire at once.
	/// </summary>
	private float _lastShootTime = -1000f;

	private bool _isUser;

	private int _powFactor;

	/// <summary>
	/// 副武器的上下漂浮
	/// </summary>
	public CustomTweenPos tween;

	public Transform muzzle {
		get {
			return _muzzle;
		}
	}

	public void Init(HeroAction owner, WeaponData data, WeaponModel model, int idx){
		_owner = owner;
		_data = data;
		_model = model;
		_shootInterval = data.config.shootDelay;
		// Power grows linearly with strengthen level. For example, base 1000 with growth 50 at
		// level 3 gives 1150.
		_powFactor = data.config.powFactor + data.config.factorGrow * data.strengthenLevel;
		_muzzle = transform.Find("muzzle");
		if(_muzzle == null){
			// A gun model without a muzzle child fires from its own transform.
			_muzzle = transform;
		}
		// Only the owner's assist weapon, matched by data reference, gets the bobbing tween.
		if(owner.assitsWeapon != null && owner.assitsWeapon.data == data){
			tween = addAssitTween(gameObject);
		}
		setBullet(model.bulletModle);
	}

	/// <summary>
	/// 换子弹：敌方用 EBullet，己方用 Bullet
	/// </summary>
	public void setBullet(int bulletID){
		if(_bullet != null){
			Destroy(_bullet);
		}
		// Owners on the enemy team use the EBullet prefab family and all others use Bullet. An id
		// with no prefab falls back to id 1001 of the same family.
		string pre = _owner.teamid == DungeonSceneMan.instance.enemyTeamID ? "EBullet" : "Bullet";
		GameObject res = ResManager.instance.getRes(pre + bulletID) as GameObject;
		if(res == null){
			res = ResManager.instance.getRes(pre + "1001") as GameObject;
		}
		_bullet = Instantiate(res, _muzzle.position, _muzzle.rotation) as GameObject;
		// Parenting to the muzzle makes the bullet follow the gun's aim, and it takes the gun's
		// layer.
		_bullet.transform.parent = _muzzle;
		_bullet.layer = gameObject.layer;
		_bulletAction = _bullet.AddComponent<bulletAction>();
		_bulletAction.owner = _owner;
		_bulletAction.weaponData = _data;
		// The new bulletAction has only its owner and weapon data so far, so the combat stats are
		// copied now.
		updatePropty();
	}

	public void updatePropty(){
		if(_bulletAction == null){
			return;
		}
		_bulletAction.belongid = _owner.id;
		_bulletAction.teamid = _owner.teamid;
		_bulletAction.attack = _owner.attack;
		_bulletAction.lv = _owner.lv;
		_bulletAction.critRate = _owner.critRate;
		_bulletAction.critHitFactor = _owner.critHitFactor;
		_bulletAction.hitAddFactor = _owner.hitAddFactor;
		_bulletAction.powFactor = _powFactor;
	}

	/// <summary>
	/// 当怪物使用时威力系数同怪物一样
	/// </summary>
	public void resetPowerRate(){
		_powFactor = 1000;
		// This overrides the level-based factor and pushes it to the current bullet. A later Init
		// recomputes it.
		updatePropty();
	}

	public void setShootInterval(float interval){
		_shootInterval = interval;
	}

	public void swtichShootWay(bool isUser){
		// _isUser starts false, so switching to automatic first does nothing, and an unchanged way
		// never rebuilds the bullet.
		if(_isUser == isUser){
			return;
		}
		_isUser = isUser;
		// Manual fire uses userBulletModle when it is positive. Otherwise both ways use
		// bulletModle.
		setBullet(isUser && _model.userBulletModle > 0 ? _model.userBulletModle : _model.bulletModle);
	}

	public bool canShoot(){
		// A hidden gun cannot fire, since activeSelf is false.
		return _bullet != null && gameObject.activeSelf && Time.time - _lastShootTime >= _shootInterval;
	}

	public void Aim(Vector3 target){
		_muzzle.LookAt(target);
	}

	public void shoot(Vector3 target){
		if(!canShoot()){
			return;
		}
		_lastShootTime = Time.time;
		Aim(target);
		// Clearing the hit list lets targets hit by the previous shot be hit again.
		if(_bulletAction.hitedObj != null){
			_bulletAction.hitedObj.Clear();
		}
		// The bullet counts as live for one particle lifetime from now.
		_bulletAction.endTime = Time.time + _bullet.particleSystem.startLifetime;
		_bullet.particleSystem.Play(true);
	}

	public void setStreng(int lv){
		setStrengStatic(lv, transform);
	}

	public void setFlyState(bool isFly){
		setFlyStateStatic(isFly, transform);
	}

	/// <summary>
	/// 副武器跟随时上下漂浮
	/// </summary>
	public static CustomTweenPos addAssitTween(GameObject go){
		CustomTweenPos tp = go.AddComponent<CustomTweenPos>();
		tp.updateX = false;
		tp.from = Vector3.zero;
		tp.to = new Vector3(0, 0.2f, 0);
		// The bob starts from the current local position and ping-pongs between 0 and 0.2 units up
		// over a one-second duration.
		tp.beginPos = go.transform.localPosition;
		tp.style = UITweener.Style.PingPong;
		tp.duration = 1f;
		return tp;
	}

	/// <summary>
	/// 强化后枪模型上的强化特效
	/// </summary>
	public static void setStrengStatic(int lv, Transform gun){
		Transform streng = gun.Find("streng");
		if(streng != null){
			// The effect shows for any strengthen level above zero and is hidden at zero.
			streng.gameObject.SetActive(lv > 0);
		}
	}

	/// <summary>
	/// 副武器飞行(追赶主人)时的喷射特效
	/// </summary>
	public static void setFlyStateStatic(bool isFly, Transform gun){
		Transform fly = gun.Find("fly");
		if(fly != null){
			fly.gameObject.SetActive(isFly);
		}
	}
}
