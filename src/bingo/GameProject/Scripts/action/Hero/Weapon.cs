/*
 * Wraps the right gun and the optional left gun of one weapon and passes each action to both, so
 * twin guns aim and fire together. The right gun is the primary one: its readiness decides
 * canShoot and its muzzle is the weapon's muzzle. rightGun must be set before swtichShootWay,
 * setShootInterval, setBullet or getMuzzle are called. Ammo is counted once per shot of the pair.
 */
using UnityEngine;

/// <summary>
/// 英雄的一把武器(主武器或副武器)，双枪时左右手各一个枪模型
/// </summary>
public class Weapon {

	private WeaponData _data;

	public WeaponAction rightGun;

	public WeaponAction leftGun;

	/// <summary>
	/// 剩余子弹，maxBulletNum 为 0 时不限子弹
	/// </summary>
	public int bulletNum;

	public int maxBulletNum;

	public Weapon(WeaponData data){
		_data = data;
	}

	public WeaponData data {
		get {
			return _data;
		}
	}

	public bool canShoot(){
		// A maxBulletNum of zero or less means unlimited ammo. Otherwise bulletNum must be above
		// zero.
		return rightGun != null && rightGun.canShoot() && (maxBulletNum <= 0 || bulletNum > 0);
	}

	public void shoot(Vector3 target){
		if(!canShoot()){
			return;
		}
		if(maxBulletNum > 0){
			// One bullet is spent per shoot call even when two guns fire. For example, 10 bullets
			// drop to 8 after two twin-gun shots.
			bulletNum--;
		}
		rightGun.shoot(target);
		// The left gun checks its own cooldown, so it can skip a shot the right gun fires.
		if(leftGun != null){
			leftGun.shoot(target);
		}
	}

	public void Aim(Vector3 target){
		if(rightGun != null){
			rightGun.Aim(target);
		}
		if(leftGun != null){
			leftGun.Aim(target);
		}
	}

	/// <summary>
	/// 手动(射击摇杆)和自动射击用不同的子弹
	/// </summary>
	public void swtichShootWay(bool isUser){
		rightGun.swtichShootWay(isUser);
		if(leftGun != null){
			leftGun.swtichShootWay(isUser);
		}
	}

	public void setShootInterval(float interval){
		rightGun.setShootInterval(interval);
		if(leftGun != null){
			leftGun.setShootInterval(interval);
		}
	}

	public void setBullet(int bulletID){
		rightGun.setBullet(bulletID);
		if(leftGun != null){
			leftGun.setBullet(bulletID);
		}
	}

	/// <summary>
	/// 持有者属性变化后刷新子弹的属性
	/// </summary>
	public void updatePropty(){
		if(rightGun != null){
			rightGun.updatePropty();
		}
		if(leftGun != null){
			leftGun.updatePropty();
		}
	}

	public void Active(){
		if(rightGun != null){
			rightGun.gameObject.SetActive(true);
		}
		if(leftGun != null){
			leftGun.gameObject.SetActive(true);
		}
	}

	public void Hide(){
		if(rightGun != null){
			rightGun.gameObject.SetActive(false);
		}
		if(leftGun != null){
			leftGun.gameObject.SetActive(false);
		}
	}

	public Transform getMuzzle(){
		return rightGun.muzzle;
	}
}
