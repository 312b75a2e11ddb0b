/*
 * Applies hits from a particle-system projectile to units and buildings of other teams. Callers
 * pass a struck target to a GetHurt overload. For most hit types, do_hurt damages just that
 * target. For the EXPOSE hit type, it finds the particle's collision point and damages every enemy
 * within exploseRange of it. For the CUT hit type, Update also sweeps a 0.8 radius around the
 * first particle each frame until endTime, and hitedObj keeps a target from being hit twice; when
 * destByHit is 1, the first particle is killed after each hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class bulletAction : MonoBehaviour
{
	public	int			belongid;
	public	int			attack;
	public	int			lv;
	public	int			powFactor;
	public	float		critRate;
	public	float		critHitFactor;
	public	float		hitAddFactor;
	public	WeaponData	weaponData;
	public	int			teamid;
	public	float		endTime;
	
	private	int			_dmg;
	private	ActionBase	_owner;
	private	ParticleSystem	_particle;
	/// <summary>
	/// Lists targets already hit in CUT mode; Update creates it on first use, and effectInCircle
	/// skips its members.
	/// </summary>
	public	List<MonoBehaviour> hitedObj;
	public	ActionBase	owner
	{
		get
		{
			return _owner;
		}
		set
		{
			_owner = value;
		}
	}
	private	Vector3			_hitBackDirection;
	/// <summary>
	/// expose sets this before it calls effectInCircle, so the EXPOSE knock-back in GetHurtOne
	/// pushes each target away from this point.
	/// </summary>
	private	Vector3			_exposCenter;
	
	/// <summary>
	/// These buffers start at 16 entries, are replaced by larger arrays when the particle system
	/// reports more, and are then reused across calls.
	/// </summary>
	private		ParticleSystem.CollisionEvent[] _collisonEvents = new ParticleSystem.CollisionEvent[16];
	private 	ParticleSystem.Particle[]		_parts = new ParticleSystem.Particle[16];

	void Awake()
	{
		_particle = particleSystem;
	}

	void Update()
	{
		if( this.weaponData != null 
			&& weaponData.config.hitType == (int)WeaponConfig.WHT.CUT 
			&& Time.time <= this.endTime )
		{
			if( null == hitedObj )
				hitedObj = new List<MonoBehaviour>();
			int particleNum = this._particle.particleCount;
			if( this._parts.Length < particleNum )
			{
				this._parts = new ParticleSystem.Particle[ particleNum ];
			}
			this._particle.GetParticles( this._parts );
			if( particleNum > 0 )
			{
				// Only the first particle acts as the blade; with 3 live particles, just _parts[0]
				// sweeps a 0.8 radius.
				effectInCircle( this._parts[ 0 ].position, 0.8f );
			}
			
		}
	}

	public void GetHurt(MonAction ma)
	{
		do_hurt (ma);
	}
	
	public void GetHurt(HeroAction ma)
	{
		do_hurt (ma);
	}
	
	public void GetHurt(BuildingAction ba)
	{
		do_hurt( ba );
	}


	void do_hurt( MonoBehaviour mon )
	{
		if( weaponData != null && weaponData.config.hitType == (int)WeaponConfig.WHT.EXPOSE )
		{
			expose( mon.gameObject );
		}
		else
		{
			GetHurtOne( mon );
		}
		if( weaponData != null && weaponData.config.destByHit == 1 )
		{
			this.disPart();
		}
	}
	void GetHurtOne(MonoBehaviour mon)
	{
		bool	bhit = false;
		if( this.weaponData != null && weaponData.config != null && weaponData.config.effectID != 0 )
		{
			// A nonzero effectID adds a CollectionUtil.hitInRandom(5, 100) roll that decides
			// whether the effect is also applied as a buff.
			bhit = CollectionUtil.hitInRandom( 5, 100 ); 
		}
		if( bhit && mon is ActionBase )
		{
			( mon as ActionBase ).addbuff( weaponData.config.effectID, this.belongid, this.attack, this.lv, _owner, 1 );
		}
		if (mon is HeroAction) {
			(mon as HeroAction).normalHit (belongid, attack, powFactor, lv, critRate, critHitFactor, hitAddFactor, _owner);
		} else if (mon is MonAction) {
			MonAction ma = mon as MonAction;
			#region hit
			(mon as MonAction).SkillHit (belongid, attack, powFactor, lv, critRate, critHitFactor, hitAddFactor, _owner);
			
			if (weaponData != null && weaponData.config.hitType == (int)WeaponConfig.WHT.LINE)
			{
				ParticleSystem.CollisionEvent evt;
				bool bhit2;
				evt = this.getPartEvent( ma.gameObject, out bhit2 );
				ma.setHitBack( evt.velocity, weaponData.config.hitBackSpeed, weaponData.config.hitBackRate );

			}
			else if( weaponData != null && weaponData.config.hitType == (int)WeaponConfig.WHT.CUT )
			{
				// This uses the particle velocity last read into _parts by Update.
				ma.setHitBack( _parts[ 0 ].velocity, weaponData.config.hitBackSpeed, weaponData.config.hitBackRate );
			}
			else if( weaponData != null && weaponData.config.hitType == (int)WeaponConfig.WHT.EXPOSE )
			{
				ma.setHitBack( ma.transform.position - this._exposCenter, weaponData.config.hitBackSpeed, weaponData.config.hitBackRate );
			}
			#endregion
		}
		else if (mon is BuildingAction) {
			(mon as BuildingAction).SkillHit (belongid, attack, powFactor, lv, critRate, critHitFactor, hitAddFactor);
		}
		if( weaponData != null && weaponData.config.hitType == (int)WeaponConfig.WHT.CUT )
		{
			// Recording the target stops later CUT sweeps of this bullet from hitting it again.
			this.hitedObj.Add( mon );
		}
	}

	void expose( GameObject hitObj )
	{
		bool	bhit = false;
		ParticleSystem.CollisionEvent evt;
		evt = this.getPartEvent( hitObj, out bhit );
		if( bhit )
		{
			this._exposCenter = this._collisonEvents[ 0 ].intersection;
			effectInCircle( this._exposCenter, this.weaponData.config.exploseRange );
		}
	}

	ParticleSystem.CollisionEvent	getPartEvent( GameObject hitObj, out bool hit )
	{
		int	collisionNum = this._particle.safeCollisionEventSize;
		if( this._collisonEvents.Length < collisionNum )
		{
			this._collisonEvents = new ParticleSystem.CollisionEvent[ collisionNum ];
		}
		int num = this._particle.GetCollisionEvents( hitObj, this._collisonEvents );
		hit = ( num > 0 );
		// Element 0 holds this call's event only when hit is true; otherwise it keeps whatever an
		// earlier call left there.
		return this._collisonEvents[ 0 ];
	}

	void effectInCircle( Vector3 pos, float range )
	{
		int count = DungeonSceneMan.instance.teams.Length;
		for( int i = 0; i < count; ++ i )
		{
			// The team whose index equals teamid is the bullet's own side, so it is skipped.
			if( i != this.teamid )
			{
				Team team = DungeonSceneMan.instance.teams[ i ];
				List<MonoBehaviour>	list = team.allMono;
				int n2 = list.Count;
				for( int j = 0; j < n2; ++ j )
				{
					if( weaponData.config.hitType == (int)WeaponConfig.WHT.CUT
						&& this.hitedObj.Contains( list[ j ] ) )
						continue;
					if( SkillAction.isInRange( pos, list[ j ].transform.position, range ) )
					{
						GetHurtOne( list[ j ] );
					}
				}
			}
		}
	}

	void disPart()
	{
		int	collisionNum = this._particle.particleCount;
		if( this._parts.Length < collisionNum )
		{
			this._parts = new ParticleSystem.Particle[ collisionNum ];
		}
		if( collisionNum > 0 )
		{
			this._particle.GetParticles( this._parts );
			// A zero lifetime makes the particle system drop this particle once the array is
			// written back by SetParticles.
			this._parts[ 0 ].lifetime = 0.0f;
			this._particle.SetParticles( this._parts, collisionNum );
		}
	}
}
