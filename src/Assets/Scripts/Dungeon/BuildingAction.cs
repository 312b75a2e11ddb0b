/*
 * A destructible building on the enemy team whose stats come from an activity dungeon level
 * config. activeByData must run first: it sets hp, defense, team, name and level, then init caches
 * the Animator and the "center" child, moves the object to the team's layer and registers it with
 * the scene. SkillHit turns attack figures into damage, and Hurt shows the number and lowers hp.
 * At zero hp, Hurt disables the collider, plays the die state and unregisters the building.
 * Particle hits from "Bullet" objects on another layer are passed to the bullet.
 */
using UnityEngine;

public class BuildingAction : MonoBehaviour
{
	private const int IDLE = 0;
	private const int DIE = 1;
	private int _state;
	private Animator _animator;
	private int _hp; //生命值
	private int _def;
	private int _teamID;
	private FightNumManager _fightNum;
	private Transform _center;
	private string _buildingName;
	private int _lv;
	
	private int _maxHp;
	private int _id = 1;
	public Transform center
	{
		get{return _center;}
	}

	public int lv
	{
		get{return _lv;}
	}

	public int hp
	{
		get{return _hp;}
	}

	public int maxHp
	{
		get { return _maxHp;}
	}

	public int id
	{
		get { return _id;}
	}

	public string buildingName
	{
		get { return _buildingName;}
	}

	public void activeByData(ActivityDungeonLevelConfig config)
	{
		_def = config.holeDef;
		_hp = config.holeHp;
		_maxHp = _hp;
		_teamID = DungeonSceneMan.instance.enemyTeamID;
		_buildingName = config.holeName;
		_lv = config.holeLevel;
		init();
	}

	private void init()
	{
		_animator = GetComponent<Animator>();
		_animator.SetInteger("state",0);
		_center = transform.Find("center");
		gameObject.layer = LayerMask.NameToLayer("team" + _teamID);
		DungeonSceneMan.instance.AddBuilding(DungeonSceneMan.instance.enemyTeamID, this);
	}

	private void Hurt(int hurt,bool isCrit)
	{
		FightNumManager.Type type = FightNumManager.Type.EnemyHit;
		if(isCrit)
			type = FightNumManager.Type.EnemyCritHit;
		if(_fightNum == null)
			_fightNum = DungeonSceneMan.instance.fightNum;
		if(_fightNum != null)
		{
			// The number is drawn one unit above the center child found in init.
			_fightNum.playStr(hurt.ToString(),center.position + Vector3.up, type);
			_fightNum.addHit();
		}
		_hp -= hurt;
		_hp = Mathf.Max(0,_hp);
		if(_hp <= 0)
		{
			gameObject.GetComponent<BoxCollider>().enabled = false;
			_animator.speed = 1;
			_state = DIE;
			_animator.SetInteger("state",DIE);
			DungeonSceneMan.instance.RemoveBuilding(_teamID,this);
		}
	}

	public void SkillHit(int belongid,int attack, int powFactor, int level, float critRate, float critHitFactor, float hitAddFactor)
	{
		int damage = 0;
		if(attack > _def)
		{
			// The roll is 90 to 99, because integer Random.Range excludes its maximum. For
			// example, attack 150, defense 50, roll 95, powFactor 10000 and level 5 give 100 × 95
			// × 0.00001 × 10000 + 5 = 955.
			damage = (int)(((attack - _def) * Random.Range(90,100) * 0.00001f * powFactor) + level);
		}
		else
		{
			// The upper bound is exclusive, so level 5 gives 1 to 4.
			damage = Random.Range(1,level);
		}
		
		// critRate is compared on a 1 to 9999 scale, so 2500 crits about a quarter of the time.
		bool isCritHit = Random.Range(1,10000) <= critRate;
		if(isCritHit)
		{
			damage = (int)(damage * critHitFactor);
		}
		
		Hurt(damage,isCritHit);
	}
	

	private void OnParticleCollision(GameObject go)
	{
		if(go.layer == gameObject.layer)
		{
			return;
		}
		if(go.name.Contains("Bullet"))
		{
			bulletAction bullet = go.GetComponent<bulletAction>();
			bullet.GetHurt(this);
		}
	}

	public void setDieImmediately()
	{
		// Sets hp and state directly, without touching the animator, the collider or the scene
		// registration.
		_hp = 0;
		_state = 7;
	}
}
