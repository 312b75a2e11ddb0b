/*
 * Drives one monster from spawn to removal. Active loads a MonsterConfig, and init builds the
 * model (a fallback model first if the real one is not cached), effects, buffs, and either skills
 * or an action sequence; CalProperty then derives the live stats. After AppearFinish, Update runs
 * the handler for the current _state (idle, walk, tracing, attacking, die, disappear), pushes
 * state changes into the Animator's "state" integer, and advances skill casting, idle wandering
 * and queued damage. Targets come from the hate table that FindMonEnemy, FindHeroEnemy and
 * incoming hits fill. SkillHit, BuffHurt, Hit and the delayed queue all reduce hp through do_hurt,
 * and changeState is the only code that assigns _state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class MonAction : ActionBase
{
	/// <summary>
	/// These two values are written into the Animator float "attackType" by attack(), so the
	/// controller can choose a normal or a skill attack clip.
	/// </summary>
	public const float NORMAL_ATTACK_TYPE = 0.0f;
	public const float SKILL_ATTACK_TYPE = 1.0f;
	/// <summary>
	/// attacking() uses NEAR_ATTACK_TIME only when config melee equals 1, and REMOTE_ATTACK_TIME
	/// for every other value.
	/// </summary>
	const float REMOTE_ATTACK_TIME = 0.4f; //远程单位的攻击时机 - 动画播放到0.4的时候产生攻击 (动画播放0~1)
	const float NEAR_ATTACK_TIME = 0.7f; //近战单位的攻击时机 - 动画播放到0.7的时候产生攻击 (动画播放0~1)
	private int _state = StateDefined.state_idle;
	/// <summary>
	/// loadedModel resets this to -1, so the next Update sees a difference and writes the current
	/// state into the newly bound Animator.
	/// </summary>
	private int _lastState = StateDefined.state_idle;
	/// <summary>
	/// Taken from config scale. It enlarges the root, shrinks _center by the inverse, sets the
	/// height of the hurt effect and scales the elite foot light.
	/// </summary>
	private float _scale = 1;
	/// <summary>
	/// Melee reach is _attackDistance + _size: with 0.5 and 1.5, isInAttackRange accepts 2 units,
	/// canBeHit accepts 3.5, and the chase stoppingDistance is 1.5 / 2 + 0.5 = 1.25.
	/// </summary>
	private float _attackDistance = 0.5f;
	private float _attackInterval = 1;
	float _size = 1.5f;
	/// <summary>
	/// Highest hate value picked during target search. findEnemy resets it to -1 when there is no
	/// target, so an entry with hate 0 still wins; otherwise a new target must exceed the current
	/// target's value.
	/// </summary>
	private int _now_hate = -1;
	MonsterConfig _dataMonster;
	Transform _shootPoint;
	Vector3 _targetPosition;
	RaycastHit _sightHit;
	HeroAction[] _mapEnemy;
	float _lastAttackTime;
	int _lockTarget = 0;
	/// <summary>
	/// Reused buffer for particle collision events. OnParticleCollision replaces it with a larger
	/// array when a bullet's safeCollisionEventSize exceeds 16.
	/// </summary>
	ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];

	private GameObject _eliteLightObj;
	FightNumManager _fightNum;

	SkinnedMeshRenderer[] _meshs;

	Transform _remoteShootPoint;
	bool _isCasting = false;

	bool _isAppearFinish = false;
	public bool isAppearFinish
	{
		get { return _isAppearFinish; }
	}

	//hp
	BuffTriggerByHp _superArmorBuff;
	BuffTriggerByTime _rageBuff;

	float _curAttackType = 0;

	/// <summary>
	/// True only for the duration of bullet.GetHurt inside OnParticleCollision, so do_hurt places
	/// the hit effect at _bullectHitPoint instead of at the body.
	/// </summary>
	bool _isbullectHit = false;
	Vector3 _bullectHitPoint = Vector3.zero;
	public bool dieByServer = false;
	Transform _mTransform;
	Vector3 _startPoint;
	/// <summary>
	/// Maximum and minimum offset along x and along z from _startPoint, used by getARandomPoint
	/// when choosing wander and dodge points.
	/// </summary>
	public float walkAroundMaxDistance = 1f;
	public float walkAroundMinDistance = 0f;
	bool _isWalkStraight = false;
	public bool isWalkStraight
	{
		get { return _isWalkStraight; }
		set { _isWalkStraight = value; }
	}
	/// <summary>
	/// Waypoints for straight walking. do_walk consumes them from the front and sends the nav agent
	/// to the next one.
	/// </summary>
	List<Vector3> _walkStraightPath = null;

	Transform _rightHand;
	GameObject _baoBlood1;

	/// <summary>
	/// pause stores the speeds here and resume restores them.
	/// </summary>
	float _oldAnimatorSpeed = 0f;
	float _oldMoveSpeed = 0f;

	GameObject _bullet;

	/// <summary>
	/// True when config type is 2 or 6. findEnemy sends this value with the "enemy_target_find"
	/// event.
	/// </summary>
	public override bool isBoss
	{
		get { return _dataMonster.type == 2 || _dataMonster.type == 6; }
	}

	public string name
	{
		get { return _dataMonster.name; }
	}

	public MonsterConfig config
	{
		get { return _dataMonster; }
	}

	/// <summary>
	/// Config melee 0 marks a ranged monster. loadedModel creates a bullet only in that case, and
	/// attackOnce fires it instead of dealing a direct hit.
	/// </summary>
	private bool canRemoteAttack
	{
		get { return _dataMonster.melee == 0; }
	}

	/// <summary>
	/// Carry castSkill's arguments to creatSkill, which runs either at once or later from
	/// do_casting once the pre-delay ends.
	/// </summary>
	int _tempCastSkill = 0;
	bool _tempIsForced = false;
	/// <summary>
	/// Time when the skill's pre-delay finishes. do_casting compares Time.time against it while
	/// _iscastPre is true.
	/// </summary>
	private float _castSkillPresEndTime = -1;
	bool _iscastPre = false;

	float _aiTime = 1f;

	private GameObject _boomEffectRes;

	private bool _dieInTracing = false;

	/// <summary>
	/// Limits each attack animation cycle to one hit. attackOnce sets it, and it is cleared at 0.8
	/// normalized time or by forceAttack.
	/// </summary>
	private bool _thisTimeHasAttacked = false;

	public float minWalkAroundTime = 3.0f;
	public float maxWalkAroundTime = 4.5f;
	/// <summary>
	/// Starts at -1, so the first idle frame after the born idle ends has _walkedTime &gt;=
	/// _walkAroundTime and wanders at once. walkAround then sets a random wait between the two
	/// bounds above.
	/// </summary>
	private float _walkAroundTime = -1;
	private float _walkedTime = 0;
	void Awake()
	{
		_mTransform = transform;
	}

	#region init
	/// <summary>
	/// Looks up the config by id, then runs the full setup overload with it.
	/// </summary>
	public void Active( int id, int teamid, int groupIndex = 0)
	{
		_dataMonster = GameData.instance.configData.getMonsterConfigByID( id );

		Active( _dataMonster, id, teamid, groupIndex );
    }

    /// <summary>
    /// init must run before the buff triggers are built, because it creates _buffController and
    /// sets _attack and _lv, which both triggers take.
    /// </summary>
    public void Active(MonsterConfig mcf, int id, int teamid, int groupIndex = 0)
    {
        bornIdleTime = GameData.instance.configData.getConstant().bornIdleTime;
        _dataMonster = mcf;
        _teamid = teamid;
        _attackGroupIndex = groupIndex;

        _id = id;
        init();
        gameObject.tag = "enemy";

        _superArmorBuff = new BuffTriggerByHp(_buffController, 1101, _id, _attack, _lv);
        _superArmorBuff.initByConfigArray(_dataMonster.antiInterrupt);

        _rageBuff = new BuffTriggerByTime(_buffController, 1001, _id, _attack, _lv);
        _rageBuff.initByConfigArray(_dataMonster.wild);

        // Records the spawn position as the centre for walkAround, getARandomPoint and dodging.
        _startPoint = _mTransform.position;

        // With a positive scale, the root is scaled up and _center scaled down by the same factor,
        // so _center's own size in the world stays constant. For example, with scale 2 the root
        // becomes 2x and _center 0.5 local, giving 1 overall.
        if (_scale <= 0)
        {
            Debug.LogWarning("monster scale is 0 ,id:" + id);
        }
        else
        {
            _mTransform.localScale *= _scale;
            _center.localScale /= _scale;
        }

        // Replaces the raw config values copied in init with enhanced and buffed values.
        CalProperty();

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enemy_created", this));
    }

    /// <summary>
    /// Swaps stats to a new config and refills hp to the new maximum. The model, skills and buff
    /// triggers built by Active are left as they were.
    /// </summary>
    public void changeConfig(MonsterConfig mcf)
    {
        _dataMonster = mcf;
        CalProperty();
        _hp = _hpMax;
    }
    #endregion

    #region res load
    /// <summary>
    /// Copies base stats from the config. _configMoveSpeed keeps the unmodified speed so
    /// CalProperty can derive the Animator speed ratio.
    /// </summary>
    void init()
    {
        _lv = _dataMonster.lv;
        _hp = _dataMonster.hp;
        _hpMax = _hp;
        _attack = _dataMonster.attack;
        _moveSpeed = _dataMonster.moveSpeed;
        _isMoveAble = (_dataMonster.isMoveable != 0)? true:false;
        _scanRange = _dataMonster.scanRange;
        _attackDistance = _dataMonster.attackDistance;
        _attackInterval = _dataMonster.attackInterval;
        _scale = _dataMonster.scale;
        _isCasting = false;
        _configMoveSpeed = _moveSpeed;

        // If the model resource is already loaded it is built synchronously. Otherwise the
        // "MA0001" resource is instantiated now and an asynchronous load calls loadedModel again,
        // which destroys that fallback and builds the real model.
        Object res = ResManager.instance.getRes( _dataMonster.model ) as Object;
        if (res != null)
        {
            loadedModel( res , null );
        }
        else
        {
            res = ResManager.instance.getRes( "MA0001" ) as Object;
            loadedModel( res , null );
            ResManager.instance.load( _dataMonster.model, loadedModel, null, null, null );
        }

        // An attack effect is loaded only when the name is neither empty nor "0".
        if ( ! string.IsNullOrEmpty( _dataMonster.attEff ) && _dataMonster.attEff != "0" )
        {
            ResManager.instance.load( _dataMonster.attEff, loadedAttEff, null, null );
        }

        // buff
        _buffController = gameObject.AddComponent<BuffController>();
        _buffController.Init(this);

        // Config actions switch the monster into sequence mode: ActionSequenceController drives
        // it, initSkill is skipped, and castRandomSkill and check_skilling do nothing.
        if (isInAISequenceMode())
        {
            ActionSequenceController actionCtrl = gameObject.AddComponent<ActionSequenceController>();
            actionCtrl.init(_dataMonster.actions);
        }
        else
        {
            initSkill( _dataMonster.skill );
        }

        // The layer is also set at the end of loadedModel, because on the asynchronous path the
        // model and bullet are created after this call.
        NGUITools.SetLayer( gameObject, LayerMask.NameToLayer( "team" + _teamid ) );

        //进场特效
        playeBorEffect();
    }

    /// <summary>
    /// Instantiates the attack effect under the root and keeps its ParticleSystem, taken from the
    /// root object or else from the first child that has one. changeState restarts it each time the
    /// monster enters attacking.
    /// </summary>
    void loadedAttEff( object res, object info )
    {
        GameObject _effObj = res as GameObject;

        if ( _effObj == null )
            return;

        _effObj = GameObject.Instantiate( _effObj, _mTransform.position, _mTransform.rotation )as GameObject;

        if ( _effObj == null )
            return;

        _effObj.transform.parent = _mTransform;

        if ( _effObj != null )
        {
            if ( _effObj.particleSystem != null )
            {
                _attEff = _effObj.particleSystem;
            }
            else
            {
                _attEff = _effObj.GetComponentInChildren<ParticleSystem>() ;
            }
        }
    }

    /// <summary>
    /// May run twice: once for the fallback model and once for the real one. Each run destroys the
    /// previous model and rebuilds the hand bone, meshes, Animator, physics, effects and, for
    /// ranged monsters, the bullet.
    /// </summary>
    void loadedModel( object res, object info )
    {
        GameObject modelp = res as GameObject ;

        if ( modelp == null )
            return;

        if ( _model != null )
        {
            GameObject.Destroy( _model );
        }

        _model = GameObject.Instantiate( modelp ) as GameObject;
        _model.transform.position = _mTransform.position;
        _model.transform.rotation = _mTransform.rotation;
        _model.transform.parent = _mTransform;

        _rightHand = TransformUtil.GetTransform( _model.transform, "Bip01 R Hand" );

        _meshs = _model.GetComponentsInChildren<SkinnedMeshRenderer>();

        _render = null;
        _render = render;

        _animator = _model.GetComponent<Animator> ();
        if ( _animator != null )
        {
            if ( _animator.runtimeAnimatorController == null )
            {
                // If the model has no controller, one named "AMT_FBX_" plus the model name is
                // looked up. A missing controller only logs a warning, and the Animator stays
                // without one.
                RuntimeAnimatorController controller = ResManager.instance.getRes( "AMT_FBX_" + _dataMonster.model ) as RuntimeAnimatorController;
                if ( controller == null )
                {
                    Debug.LogWarning( "animi controller is load null, id:" + _dataMonster.id );
                }
                else
                {
                    _animator.runtimeAnimatorController = controller;
                }
            }
        }

        // Forces Update to resend the current state to the new Animator.
        _lastState = -1;

        setupPhysic();
        setupEffect();


        // A ranged monster fires from a child named "shootPoint", or from _center if that child is
        // missing.
        if ( canRemoteAttack )
        {
            _shootPoint = TransformUtil.GetTransform( _model.transform, "shootPoint" );
            if ( _shootPoint == null ) _shootPoint = _center;
            initBullet();
        }

        NGUITools.SetLayer( gameObject, LayerMask.NameToLayer( "team" + _teamid ) );
    }

    /// <summary>
    /// Attaches a weapon model to the right hand when config weapon is positive and has a
    /// weapon-model entry. It then builds the bullet particle object and gives it a bulletAction
    /// that points back to this monster.
    /// </summary>
    void initBullet()
    {
        GameObject weapon = null;

        if ( _dataMonster.weapon > 0 && GameData.instance.configData.getWeaponModelConfig( _dataMonster.weapon ) != null )
        {
            var weaponModel = GameData.instance.configData.getWeaponModelConfig( _dataMonster.weapon );
            var weaponRes = ResManager.instance.getRes( "Weapon" + weaponModel.modleID ) as GameObject;
            weapon = GameObject.Instantiate( weaponRes, _rightHand.position, _rightHand.rotation ) as GameObject;
            weapon.layer = gameObject.layer;
            weapon.transform.parent = _rightHand.transform;
            weapon.transform.localEulerAngles = new Vector3(0, -90, -90);
        }

        int bulletid = _dataMonster.bulletID;
        GameObject bulletRes = null;

        // Monsters on the dungeon's enemy team use "EBullet" plus bulletID, and others use
        // "Bullet" plus bulletID. Either falls back to id 1001 when the resource is absent.
        if ( _teamid == DungeonSceneMan.instance.enemyTeamID )
        {
            bulletRes = ResManager.instance.getRes( "EBullet" + bulletid ) as GameObject;

            if ( bulletRes == null )
            {
                bulletRes = ResManager.instance.getRes( "EBullet1001" ) as GameObject;
            }
        }
        else
        {
            bulletRes = ResManager.instance.getRes( "Bullet" + bulletid ) as GameObject;

            if ( bulletRes == null )
            {
                bulletRes = ResManager.instance.getRes( "Bullet1001" ) as GameObject;
            }
        }
        _bullet = GameObject.Instantiate( bulletRes, _shootPoint.position, _mTransform.rotation ) as GameObject;
        // The bullet is parented to the weapon's "muzzle" child if it exists. Otherwise it goes
        // under the root, at the weapon's position or at the shoot point.
        if ( weapon != null )
        {
            var muzzle = weapon.transform.Find( "muzzle" );
            if ( muzzle != null )
            {
                _bullet.transform.position = muzzle.position;
                _bullet.transform.parent = muzzle;
            }
            else
            {
                _bullet.transform.position = weapon.transform.position;
                _bullet.transform.parent = _mTransform;
            }
        }
        else
        {
            _bullet.transform.position = _shootPoint.position;
            _bullet.transform.parent = _mTransform;
        }

        _bullet.layer = gameObject.layer;
        bulletAction action = _bullet.AddComponent<bulletAction>();
        action.owner = this;




        updateBulletValue();
    }

    /// <summary>
    /// Picks the explosion and hit effects by config race; races other than 1, 2 and 3 get neither.
    /// It then adds the heal effect resource, the elite foot light for type 1, and a blob shadow.
    /// </summary>
    void setupEffect()
    {
        if ( _hurtObj != null )
        {
            GameObject.Destroy( _hurtObj );
        }

        // _boomEffectRes stays null for unmatched races, so boomBody only hides the renderer.
        switch ( _dataMonster.race )
        {
            case 1:
                _boomEffectRes = ResManager.instance.getRes( "renxingbaozha" ) as GameObject;
                _hurtObj = EffectMan.getEffect( "renxingshouji" ).gameObject;
                break;
            case 2:
                _boomEffectRes = ResManager.instance.getRes( "jiqibaozha" ) as GameObject;
                _hurtObj = EffectMan.getEffect( "jiqishouji" ).gameObject;
                break;
            case 3:
                _boomEffectRes = ResManager.instance.getRes( "yixingbaozha" ) as GameObject;
                _hurtObj = EffectMan.getEffect( "yixingshouji" ).gameObject;
                break;
            default:
                break;
        }

        if ( _hurtObj != null )
        {
            if ( _center )
            {
                _hurtObj.transform.parent = _center;
            }
            else
            {
                _hurtObj.transform.parent = _mTransform;
            }

            _hurtObj.transform.localPosition = Vector3.zero;
        }

        _healObj = ResManager.instance.getRes( "effect903" ) as GameObject;

        // The foot light's particle size is multiplied by _scale, so it matches the enlarged body.
        if ( _dataMonster.type == 1 )
        {
            _eliteLightObj = ResManager.instance.getRes( "eliteFootLight" ) as GameObject;
            GameObject eliteLight = GameObject.Instantiate( _eliteLightObj, _mTransform.position, _mTransform.rotation ) as GameObject;
            eliteLight.transform.parent = _mTransform;
            ParticleSystem footCircle = eliteLight.transform.Find( "fazhen" ).GetComponent<ParticleSystem>();
            footCircle.startSize *= _scale;
        }

        if ( _shadowObj != null )
        {
            GameObject.Destroy( _shadowObj );
        }

        // The shadow is sized to the x-extent of the first skinned mesh's bounds. It is rotated
        // -90 degrees about x to lie flat and raised 0.1 units to sit just above the ground.
        Object shadowRes = ResManager.instance.getRes( "shadow" ) as Object;
        if ( shadowRes != null )
        {
            GameObject shadow = GameObject.Instantiate( shadowRes, _mTransform.position, _mTransform.rotation ) as GameObject;
            _shadowObj = shadow;

            SkinnedMeshRenderer skin = _model.GetComponentInChildren<SkinnedMeshRenderer>();
            if ( skin )
            {
                shadow.transform.localScale = skin.bounds.size.x * Vector3.one;
            }

            shadow.transform.Rotate( -90, 0, 0 );
            shadow.transform.parent = _mTransform;
            shadow.transform.localPosition = new Vector3( shadow.transform.localPosition.x, 0.1f, shadow.transform.localPosition.z );
        }
    }

    /// <summary>
    /// The born effect is not parented, so it stays at the spawn point.
    /// </summary>
    public void playeBorEffect()
    {
        Object bornEffect = ResManager.instance.getRes( "effect906" ) as Object;
        Instantiate( bornEffect, _mTransform.position, _mTransform.rotation );
    }

    /// <summary>
    /// A default box collider is added if none exists. Its centre is then moved to the model's
    /// "center" or "Center" child, or to a new "Center" object 0.7 units above the root.
    /// </summary>
    void setupPhysic()
    {
        BoxCollider box = gameObject.GetComponent<BoxCollider>();
        if ( box == null )
        {
            box = gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3( 1.2f, 1.5f, 0.5f );
            box.center = new Vector3( 0, 1, 0 );
        }

        _center = _model.transform.Find( "center" );
        if ( _center == null )
        {
            _center = _model.transform.Find( "Center" );
        }

        if ( _center == null )
        {
            GameObject centerObj = new GameObject( "Center" );
            centerObj.transform.position = _mTransform.position + Vector3.up * 0.7f;
            centerObj.transform.parent = _mTransform;
            _center = centerObj.transform;
            centerObj.transform.localRotation = Quaternion.Euler( 0, 0, 0 );
        }

        // Converts the centre point into root-local space, because BoxCollider.center is local.
        box.center = _mTransform.InverseTransformPoint( _center.position );

        dt = _model.transform.Find( "head" );
        _hand = _model.transform.Find( "hand" );
        _foot = _model.transform.Find( "foot" );

        // Foot lookup falls back from a child named "foot" to the "Bip01 R Foot" bone, then to the
        // "Bip001 R Foot" bone.
        if ( _foot == null )
        {
            _foot = TransformUtil.GetTransform( transform, "Bip01 R Foot" );
        }

        if ( _foot == null )
        {
            _foot = TransformUtil.GetTransform( transform, "Bip001 R Foot" );
        }
    }
    #endregion

    #region property
    /// <summary>
    /// After the base class raises stats, the new values are copied to the bullet.
    /// </summary>
    public override void enhanceByRate( float rate )
    {
        base.enhanceByRate( rate );

        updateBulletValue();
    }

    /// <summary>
    /// Copies current combat stats into the bullet's bulletAction. Any change to _attack, _critRate
    /// or similar fields must be followed by this call for bullet hits to use them.
    /// </summary>
    private void updateBulletValue()
    {
        if ( _bullet == null ) return;

        bulletAction action = _bullet.GetComponent<bulletAction>();
        if ( action == null ) return;

        action.belongid = _id;
        action.attack = _attack;
        action.critRate = _critRate;
        action.lv = _lv;
        action.critHitFactor = _critHitFactor;
        action.hitAddFactor = this._hitAddFactor;
        action.powFactor = 1000;
    }

    public int state
    {
        get { return _state;}
    }

    /// <summary>
    /// Damage comes from calRealDmg. In percentage hurt mode it is replaced by ceil(_hpMax *
    /// _hurtPercentage / 100) with no crit; for example, 2500 max hp at 3 percent gives 75. The
    /// final value is added as hate and returned.
    /// </summary>
    public int SkillHit( int belongid, int attack,int powFactor, int level, float critRate, float critHitFactor, float hitAddFactor, ActionBase owner )
    {
        bool isCrit;
        var baseHit = calRealDmg( attack, powFactor, level, critRate, out isCrit, critHitFactor, hitAddFactor );

        // Percentage mode ignores the attacker's stats completely.
        if ( _hurtMode == HurtMode.ByPercentage )
        {
            baseHit = (int) Mathf.Ceil(_hpMax * _hurtPercentage / 100f);
            do_hurt( baseHit, false, owner );
        }
        else
        {
            do_hurt( baseHit, isCrit, owner );
        }

        AddHate( belongid, baseHit );

        return baseHit;
    }

    /**
     * att:攻击的绝对值
     * val:效果系数
     * */
    public void BuffHurt( int belongid, int att, float val, int level, ActionBase owner )
    {
		// Above defence, damage is (att - defence) times a roll of 90 to 99, times 0.0001, times
		// val, plus level. For example, att 500, defence 100, roll 95, val 2, level 10 gives 3.8 *
		// 2 + 10 = 17.6, truncated to 17.
		int baseHit = 0;

		// At or below defence the damage is a random int from 1 up to, but not including, level.
		if (att > _defence)
		{
			baseHit = (int)((att - _defence) * UnityEngine.Random.Range(90, 100) * 0.0001 * val + level);
		}
		else
		{
			baseHit = UnityEngine.Random.Range(1, level);
		}

        do_hurt( baseHit, false, owner );
        AddHate( belongid, baseHit );
    }

    /// <summary>
    /// Applies fixed damage with no crit and adds the same amount as hate.
    /// </summary>
    public void Hit( int belongid, int dmg,ActionBase owner )
    {
        do_hurt( dmg, false, owner );
        AddHate( belongid, dmg );
    }

    /// <summary>
    /// Central damage path. For hits from another player's HeroAction, the amount subtracted from
    /// hp is the oldest queued value in _dmgList, not the hit itself. A shield absorbs damage
    /// first, and the result is capped at current hp. Death, the super-armor buff and
    /// defend-dungeon tallies are all driven from here.
    /// </summary>
    public void do_hurt( int hurt,bool isCrit,ActionBase owner )
    {
        if ( _dataMonster.type != 4 )
        {
            addLifeBar(teamid);
        }

        //攻击冒字、缓存控制
        int hurtPush = -1;
        
        // With an empty queue, such a hit only shows its number and returns without changing hp.
        // With a queued value, that value skips the shield and the hp cap below.
        if(owner != null && (owner is HeroAction) && (owner as HeroAction).isOther && !(isCallObj))
        {
            if(_dmgList.Count > 0)
            {
                hurtPush = _dmgList[0];
                _dmgList.RemoveAt(0);
            }
            else
            {
                if ( _fightNum == null )
                {
                    _fightNum = DungeonSceneMan.instance.fightNum;
                }

                if ( _fightNum != null )
                {
                    _fightNum.playStr((isCrit ? "bao" : string.Empty) + hurt, transform.position + Vector3.up, isCrit ? FightNumManager.Type.EnemyCritHit:FightNumManager.Type.EnemyHit);
                }

                return;
            }
        }

        // With _isDady set, hp is never reduced here, although the life bar may still be added
        // above.
        if ( _isDady )
        {
            return;
        }

        // Shield example: a shield of 30 against a hit of 50 goes to -20, so 20 reaches hp. A
        // shield of 80 against 50 keeps 30 and nothing reaches hp.
        if (hurtPush < 0)
        {
            hurtPush = hurt;
            if(_bufferShieldHp > 0)
            {
                _bufferShieldHp -=hurtPush;
                if(_bufferShieldHp <= 0)
                {
                    hurtPush = -_bufferShieldHp;
                }
                else
                {
                    hurtPush = 0;
                }
            }

            if(hurtPush <= 0)
            {
                return ;
            }
            // Capping at current hp keeps the "enemy_hurt" event amount to what was actually
            // removed.
            hurtPush = Mathf.Min(hurtPush, _hp);
        }
        _hp -= hurtPush;

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam( "enemy_hurt",new DynamicObj( 
        new string[]{ "action","hurt" },
        new object[]{ this,hurtPush }) ));

        _hp = Mathf.Max( 0, _hp );

        showAttackedShader();

        // Types 3, 4 and 6 get no floating number, combo hit count or hit effect.
        if ( _dataMonster.type != 3 && _dataMonster.type != 4 && _dataMonster.type != 6 )
        {
            if ( _fightNum == null )
            {
                _fightNum = DungeonSceneMan.instance.fightNum;
            }

            if ( _fightNum != null )
            {
                _fightNum.playStr((isCrit ? "bao" : string.Empty) + hurt, transform.position + Vector3.up, isCrit ? FightNumManager.Type.EnemyCritHit:FightNumManager.Type.EnemyHit);
                _fightNum.addHit();
            }

            GameObject hurtObj = _hurtObj;
            if ( hurtObj )
            {
                if ( _isbullectHit )
                {
                    hurtObj.transform.position = _bullectHitPoint;
                }
                else
                {
                    hurtObj.transform.position = new Vector3( _mTransform.position.x, _scale, _mTransform.position.z );
                }

                hurtObj.transform.rotation = _mTransform.rotation;
                hurtObj.particleSystem.Play( true );
            }
        }

        // The super-armor trigger receives hp as a percentage; for example, 300 of 1200 gives 25.
        var hp2hpMax = (float)_hp / (float)_hpMax * 100;
        _superArmorBuff.update( hp2hpMax );


        // A lethal hit gives a 0.25 chance of the explosion through setDieImmediately.
        if ( _hp <= 0 )
        {
            setDieImmediately(0.25f);
        }

        // The defend dungeon receives the unclamped hurt value, and a flag that is true once hp is
        // at most 1.
        if ( DungeonSceneMan.instance.curType == (int)DungeonType.DEFEND )
        {
            DefDungeonController.instance.addMonDmg( _id, hurt, _hp <= 1 );
        }
    }

    /// <summary>
    /// Runs every Update. Once _maxdmgDelay has passed since _addDmglastTime, it applies one queued
    /// value per frame. The null owner sends it through the normal shield path in do_hurt.
    /// </summary>
    private void updateDmgList()
    {
        if(_dmgList.Count > 0 && Time.time > (_addDmglastTime + _maxdmgDelay))
        {
            var hurt = _dmgList[0];
           _dmgList.RemoveAt(0);
            do_hurt(hurt, false, null);
        }
    }

    /// <summary>
    /// Hides the body and spawns the race explosion 2 units up, destroyed after 3 seconds.
    /// </summary>
    public void boomBody()
    {
        if ( render != null )
        {
            render.enabled = false;
        }

        if ( _boomEffectRes )
        {
            _baoBlood1 = GameObject.Instantiate( _boomEffectRes, _mTransform.position + Vector3.up * 2, _boomEffectRes.transform.rotation ) as GameObject;
            GameObject.Destroy( _baoBlood1, 3f );
        }
    }

    /// <summary>
    /// The heal is att * powFactor, clamped between current hp and max, so it can never lower hp.
    /// For example, hp 80 of 100 with att 5 and powFactor 10 gives 50, clamped to 100.
    /// </summary>
    public void SkillHeal( int _id, int _att, int powFactor, int _level )
    {
        int healVal = _att * powFactor;
        _hp = Mathf.Clamp( _hp + healVal, _hp, _hpMax );
        Instantiate( _healObj, transform.position, transform.rotation );
    }
    #endregion

    #region control

    /// <summary>
    /// Update, FixedUpdate and OnParticleCollision all do nothing until this has been called, and
    /// the nav agent is created here, not in Active.
    /// </summary>
    public void AppearFinish()
    {
        _isAppearFinish = true;

        setupNavAgent();
    }

    void setupNavAgent()
    {
        // Types 3, 5 and 6 only get a NavMeshObstacle. _navAgent stays null, so every agent call
        // guarded by a null check is skipped for them.
        if ( _dataMonster.type == 3 || _dataMonster.type == 5 || _dataMonster.type == 6 )
        {
            gameObject.AddComponent<NavMeshObstacle>();
            return;
        }

        _navAgent = gameObject.AddComponent<NavMeshAgent>();
        _navAgent.walkableMask = 15;
        _navAgent.acceleration = 1000;
        _navAgent.speed = _moveSpeed;
        _navAgent.radius = 0.6f;
    }

    /// <summary>
    /// Zero speeds are not stored, so pausing twice keeps the real speeds saved for resume.
    /// </summary>
    public override void pause()
    {
        base.pause();

        if ( _animator != null )
        {
            //在动画行为中改变速度
            if (_animator.speed > 0)
            {
                _oldAnimatorSpeed = _animator.speed;
            }
	        _animator.speed = 0;
        }

        // Move speed uses the same rule as the Animator speed.
        if ( _moveSpeed > 0 )
        {
            _oldMoveSpeed = _moveSpeed;
        }

		_moveSpeed = 0;

        if ( _buffController != null )
        {
            _buffController.pause();
        }

        _rageBuff.pause();
        _superArmorBuff.pause();
    }

    /// <summary>
    /// Restores the speeds saved by pause and resumes all three buff systems.
    /// </summary>
    public override void resume()
    {
        base.resume();

        if ( _animator != null )
        {
            _animator.speed = _oldAnimatorSpeed;
		}

        _moveSpeed = _oldMoveSpeed;

        if ( _buffController != null )
        {
            _buffController.resume();
        }

        _rageBuff.resume();
        _superArmorBuff.resume();
    }
    #endregion

    #region state
    private void FixedUpdate()
    {
        if ( ! _isAppearFinish || ! _isRunning )
        {
            return;
        }

    }

    /// <summary>
    /// Order per frame: the state handler, the Animator state sync, skill casting, idle wandering,
    /// then hit-back, queued damage and the rage timer. Each handler only runs while hp is above 0,
    /// except die and disappear.
    /// </summary>
    protected virtual void Update()
    {
        if ( ! _isAppearFinish || ! _isRunning )
        {
            return;
        }

        base.Update();

        switch ( _state )
        {
            case StateDefined.state_idle:
                if ( hp > 0 )
                {
                    do_idle();
                }
                break;
            case StateDefined.state_walk:
                if ( hp > 0 )
                {
                    do_walk();
                }
                break;
			case StateDefined.state_tracing:

                if ( hp > 0 )
                {
                    do_tracing();
                }
                break;
            case StateDefined.state_attacking:
                if ( hp > 0 )
                {
                    attacking();
                }
                break;
            case StateDefined.state_die:

                die();
                break;
            case StateDefined.state_disappear:
                disappear();
                break;
            default:
                break;
        }

        updateLifeBar();

        // The Animator "state" integer is written only when the state changes, one frame after
        // changeState.
        if ( _state != _lastState )
        {
            if ( _animator != null )
            {
                _animator.SetInteger( "state", _state );
            }

            _lastState = _state;
        }

        // Casting advances only while buffs allow skills. While they block skills, the pre-delay
        // and duration keep running on the clock.
        if ( _isCasting && buffCanSkill() )
        {
            do_casting();
        }


		// An unengaged, living monster wanders on a timer: no hate entries, no target, not type 5
		// and not walking a straight path.
		if( _hateList.Count == 0
           && _targetEnemy ==null
           && _hp > 0 
           && _dataMonster.type != 5
           && isWalkStraight == false )
		{
			// Returning here also skips hit-back, queued damage and the rage timer for this frame,
			// until the born idle period ends.
			if ( !isBornIdleFinished() )
			{
				return;
			}

			_walkedTime += Time.deltaTime;

			if ( _walkedTime >= _walkAroundTime )
			{
				walkAround();
				_walkedTime = 0;
			}
		}

        updateHitBack();
        updateDmgList();

        _rageBuff.update(Time.deltaTime);
    }

    /// <summary>
    /// Sinks one unit per second. die() schedules the object's destruction one second after
    /// entering this state.
    /// </summary>
    private void disappear()
    {
        transform.Translate( Vector3.down * Time.deltaTime );
    }

    #region idle
    /// <summary>
    /// Idle waits while the monster is dizzy, casting, forced idle, or still in the "attack" clip.
    /// It then attacks a target in range once the interval has passed, chases a target out of
    /// range, or searches for one.
    /// </summary>
    private void do_idle()
    {
        if ( _dizzy )
        {
            return;
        }

        if ( _isCasting )
        {
            return;
        }

        if ( _forceIdleTime > 0 )
        {
            _forceIdleTime -= Time.deltaTime;
            return;
        }


		// Waiting for the attack clip to finish keeps one attack from starting before the previous
		// one ends.
		if ( _animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "attack" ) )
		{
			return;
		}

        // A dead target is dropped, and the next idle frame searches again.
        if ( _targetEnemy != null )
        {
            if ( !IsAilve( _targetEnemy ) )
            {
                _targetEnemy = null;
                _targetAction = null;
                changeState( StateDefined.state_idle );
                return;
            }

            if ( isInAttackRange( _targetEnemy.position ) )
            {
                if ( isInAttackTime() )
                {
                    _lastAttackTime = Time.time;
                    attack();
                }
            }
            else
            {
                if ( ! _isMoveAble )
                {
                    return;
                }

                if ( _lockPosition != 1 && buffCanMove() )
                    changeState( StateDefined.state_tracing );
            }
        }
        else
        {
            // Searching starts only after the born idle period. autoFindEnemy takes the hero as
            // target whatever the distance.
            if(bornIdleForAWhile()){
                if(autoFindEnemy){
                    regardHeroAsEnemyIgnoringDistance();
                }else{
                    findEnemy();
                }
            }

            if ( _targetEnemy != null )
            {
                informOtherIdleAttackGroupMember();
            }
        }
    }

    #endregion

    #region walk
    /// <summary>
    /// In straight-walk mode the monster follows _walkStraightPath. Otherwise it turns toward
    /// _targetPosition and either closes on a target or walks to a wander point while scanning for
    /// enemies.
    /// </summary>
    private void do_walk()
    {
        if ( _isWalkStraight )
        {
            if ( _walkStraightPath != null && _walkStraightPath.Count > 0 && _mTransform && _navAgent )
            {
                // A waypoint counts as reached within stoppingDistance + 0.1; with the 0.1 set by
                // walkStraight, that is 0.2 units.
                if ( Vector3.Distance( _mTransform.position, _walkStraightPath[ 0 ] )  <= _navAgent.stoppingDistance + 0.1f )
                {
                    _walkStraightPath.RemoveAt( 0 );

                    if ( _walkStraightPath.Count > 0 )
                    {
                        _navAgent.SetDestination( _walkStraightPath[ 0 ] );
                    }

                    // The speed bonus from walkStraight is cleared after the first waypoint is
                    // reached, and CalProperty removes it from _moveSpeed.
                    _walkStraightSpeedAdd = 0;
                    CalProperty();
                }
            }
            else if ( _walkFrowardAngel > 0 )
            {
                updateWalkForward();
            }

            return;
        }


        if ( ! _isMoveAble )
        {
            return;
        }

        if ( _lockPosition == 1 && !buffCanMove() )
        {
            changeState( StateDefined.state_idle );
            return;
        }

        TransformUtil.rotateTo( _mTransform, _targetPosition );

        if ( _targetEnemy != null )
        {
            if ( Vector3.Distance( transform.position, _targetPosition ) <= _scanRange )
            {
                changeState( StateDefined.state_tracing );

                if ( _navAgent != null )
                {
                    _navAgent.SetDestination( _targetEnemy.position );
                }
            }
            else
            {
                transform.Translate( Vector3.forward * Time.deltaTime * _moveSpeed );
            }
        }
        else
        {
            // RAGE_SPEED_ADD from the base class serves as the arrival distance for wander points.
            if ( Vector3.Distance( _targetPosition, transform.position ) < RAGE_SPEED_ADD )
            {
                changeState( StateDefined.state_idle );
            }
            else
            {
                _targetPosition = new Vector3( _targetPosition.x, transform.position.y, _targetPosition.z );
                transform.LookAt( _targetPosition );
            }

            findEnemy();
        }
    }

    /// <summary>
    /// A valid path turns off auto-braking and agent radius, so the agent moves through waypoints
    /// without easing or avoidance. A positive speedAdd is added to move speed. A null or empty
    /// path, or a disabled agent, stops the agent and leaves straight-walk mode.
    /// </summary>
    public void walkStraight( List< Vector3 > pos, float speedAdd )
    {
        if ( _navAgent != null && _navAgent.enabled && pos != null && pos.Count > 0 )
        {
            _navAgent.autoBraking = false;
            _navAgent.stoppingDistance = 0.1f;
            _navAgent.SetDestination( pos[ 0 ] );
            _navAgent.radius = 0;

            _walkStraightPath = pos;
            changeState( StateDefined.state_walk );
            _isWalkStraight = true;
            if ( speedAdd > 0 )
            {
                _walkStraightSpeedAdd = speedAdd;
                CalProperty();
            }

        }
        else
        {
            if ( _navAgent != null && _navAgent.enabled )
            {
                _navAgent.Stop();
            }

            _walkStraightPath = null;
            _isWalkStraight = false;
        }
    }
    #endregion

    #region tracing
    /// <summary>
    /// Tracing chases the target until canAttack holds, then attacks. A skill queued by
    /// readyCastSkill is handled first, and movement locks or buffs that stop movement send the
    /// monster back to idle.
    /// </summary>
    private void do_tracing()
    {
        _dieInTracing = false;


        if ( _lockPosition == 1 || ! buffCanMove() )
        {
            if ( _navAgent != null && _navAgent.enabled )
            {
                _navAgent.Stop();
            }

            changeState( StateDefined.state_idle );

            return;
        }

        // While a forced dodge is still running, the monster keeps moving toward its dodge point
        // and does nothing else.
        if(!updateDodgingFinished()){
            return;
        }

        // With a pending _nextSkill, the monster approaches and casts it before any normal
        // chasing.
        if ( ! isForcedSkillOk() )
        {
            check_current_forced_skill();
        }
        else
        {
            if ( _targetEnemy == null )
            {
                regardHeroAsEnemyIgnoringDistance();
            }


            if ( ! IsAilve( _targetEnemy ) )
            {
                if ( _navAgent != null && _navAgent.enabled )
                {
                    _navAgent.Stop();
                }

                _targetEnemy = null;
                _targetAction = null;

                changeState( StateDefined.state_idle );

                return ;
            }

            if ( canAttack( _targetEnemy.position ) )
            {
                if ( _navAgent != null && _navAgent.enabled )
                {
                    _navAgent.Stop();
                }

                _lastAttackTime = Time.time;
                attack();
            }
            else
            {
                findEnemy();

                if ( _navAgent != null && _navAgent.enabled )
                {
                    // The agent stops at _size / 2 + _attackDistance, which is inside the
                    // _attackDistance + _size attack range, so canAttack can succeed once it
                    // halts.
                    _navAgent.stoppingDistance = _size / 2 + _attackDistance;

                    if(_targetEnemy)
                    _navAgent.SetDestination( _targetEnemy.position );
                }

                // A monster that cannot move only turns to face its target. Setting the quaternion
                // x to 0 removes most of the tilt.
                if ( _moveSpeed == 0 )
                {
                    if ( _dataMonster.type != 6 )
                    {
                        TransformUtil.rotateTo( _mTransform, _targetEnemy.position );

                        _mTransform.localRotation = new Quaternion( 0, _mTransform.localRotation.y, _mTransform.localRotation.z, _mTransform.localRotation.w );

                    }
                }

                // Random skills are tried while chasing, except in sequence mode.
                if(!isInAISequenceMode()){
                    check_skilling();
                }
            }

            if ( _hp <= 0 )
            {
                _dieInTracing = true;
                
            }
        }

    }
    #endregion

    #region collide

    /// <summary>
    /// During free walking, touching an object named "block" stops the walk. Touching one named
    /// "enemy" while unengaged stops it and starts a new wander after RAGE_SPEED_ADD seconds.
    /// </summary>
    void OnCollisionEnter( Collision collsion )
    {
		if ( _state.Equals( StateDefined.state_walk ) && isWalkStraight == false )
		{
			if ( collsion.gameObject.name.Equals( "block" ) )
			{
				changeState( StateDefined.state_idle );
			}
		}

		// walkAround is called here by its string name, so renaming that method breaks this
		// Invoke.
		if ( _state.Equals( StateDefined.state_walk ) && isWalkStraight == false )
        {
            if ( collsion.gameObject.name.Equals( "enemy" ) && _hateList.Count == 0
                    && _hp > 0 && _targetEnemy == null )
            {
                changeState( StateDefined.state_idle );
                Invoke( "walkAround", RAGE_SPEED_ADD );
            }
        }
    }
    #endregion

    #region find

    /// <summary>
    /// Existing hate entries compete: the first monster whose hate strictly exceeds _now_hate
    /// becomes the target, so ties keep the earlier one. Visible, living monsters that are not yet
    /// listed are added through AddHate with 0.
    /// </summary>
    private void FindMonEnemy( List< MonAction > mons )
    {
        if(!canHate){
            return;
        }
        
        foreach (var e in mons)
        {
            if ( _hateList.ContainsKey( e._id ) )
            {
                //search for the highest hate
                if ( _hateList[ e._id ] > _now_hate )
                {
                    setTargetEnemy( e.center );
                    _targetAction = e;
                    _now_hate = _hateList[ e._id ];
                }
            }
            else
            {
                if ( canSee( e.transform.position ) )
                {
                    if ( e.hp > 0 )
                    {
                        AddHate( e._id, 0 );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike the monster search, a new hero is added straight into _hateList with 0, even out of
    /// sight when autoFindEnemy is set. It can only be picked in a later search.
    /// </summary>
    private void FindHeroEnemy( List< HeroAction > heros )
    {
        foreach (var e in heros)
        {
            if ( _hateList.ContainsKey( e.id ) )
            {
                //search for the highest hate
                if ( _hateList[ e.id ] > _now_hate )
                {
                    setTargetEnemy( e.center );
                    _targetAction = e;
                    _now_hate = _hateList[ e.id ];
                }
            }
            else
            {
                if ( canSee( e.transform.position )||autoFindEnemy )
                {
                    if ( e.hp > 0 )
                    {
                        _hateList.Add( e.id, 0 );
                    }
                }
            }
        }
    }

    #endregion

    #region attacking
    /// <summary>
    /// Returns false if buffs block skills, a cast is running, there are no skills, or a non-forced
    /// skill cannot cast. Otherwise it locks position and direction from the skill data, and either
    /// casts now or starts the pre-delay.
    /// </summary>
    public bool castSkill( int index, bool isForced = false )
    {
        if ( ! buffCanSkill() )
        {
            return false;
        }

        if ( _isCasting )
        {
            return false;
        }

        if ( _skills == null || _skills.Length == 0 )
        {
            return false;
        }

        // Stored before the canCast check so creatSkill, which may run later, reads the same
        // arguments.
        _tempCastSkill = index;
        _tempIsForced = isForced;

        if ( ! isForced && ! _skills[ index ].canCast() )
        {
            return false;
        }

        var skillData = _skills[ index ].data;

        _isCasting = true;
        // The casting window covers the duration plus any pre-delay. For example, duration 2 and
        // preDelay 0.5 at time 10 fire the skill at 10.5 and end casting at 12.5.
        _castingEndTime = skillData.duration + Time.time;
        _lockPosition = skillData.lockPosition;
        _lockTarget = skillData.lockDirection;
        _skillMoveSpeed = skillData.moveSpeed;
        _iscastPre = false;

        // A pre-delay shows a warning effect, "effect2001" unless the skill names one, and removes
        // it when the delay ends.
        if ( skillData.preDelay > 0 )
        {
            _iscastPre = true;

            string preEffectName = skillData.preEffect;
            if ( string.IsNullOrEmpty( preEffectName ) )
            {
                preEffectName = "effect2001";
            }

            GameObject preEffect = ResManager.instance.getRes( preEffectName ) as GameObject;
            if ( preEffect )
            {
                preEffect = GameObject.Instantiate( preEffect, _mTransform.position, _mTransform.rotation ) as GameObject;
                preEffect.transform.parent = _mTransform;
                GameObject.Destroy( preEffect, skillData.preDelay );
            }

            _castSkillPresEndTime = Time.time + skillData.preDelay;
            _castingEndTime = skillData.duration + skillData.preDelay + Time.time;
        }
        else
        {
            creatSkill();
        }

        return true;
    }

    /// <summary>
    /// Resolves where the skill spawns, casts it with the current stats, then triggers the matching
    /// animation. Type 4 skills kill the caster with a certain explosion.
    /// </summary>
    private void creatSkill()
    {
        int index = _tempCastSkill;
        bool isForced = _tempIsForced;
        Skill skill = _skills[ index ];

        if ( ! isForced && ! skill.canCast() )
        {
            return;
        }

        Transform castPos = getSkillPos( skill );
        Vector3 castOffset = getSkillPosOffset( skill );
        bool useDefaultPos = false;

        // Without a resolvable position, the skill needs defPos with at least 3 entries. It then
        // casts from _center with useDefaultPos set; otherwise it is abandoned.
        if ( castPos == null )
        {
            if ( skill.data.defPos == null || skill.data.defPos.Length < 3 )
            {
                return;
            }

            castPos = _center;
            useDefaultPos = true;
        }

        if ( ! skill.cast( _id, _teamid, castPos, _attack, _lv, _critRate, _critHitFactor, _hitAddFactor, useDefaultPos, castOffset, isForced ) )
        {
            return;
        }

        // Action id 1 or 2 fires the "skill1" or "skill2" trigger, and id 3 enters the attacking
        // state.
        if ( _animator != null )
        {
            int actionID = skill.data.actionID;

            if ( actionID == 1 || actionID == 2 )
            {
                _animator.SetTrigger( "skill" + actionID );
            }

            if ( actionID == 3 )
            {
                changeState( StateDefined.state_attacking );
            }
        }

        if ( skill.data.type == 4 )
        {
            setDieImmediately( 1f );
        }
    }

    /// <summary>
    /// During the pre-delay it waits for _castSkillPresEndTime and then creates the skill.
    /// Afterwards it moves forward at the skill's move speed until isLastCastOver, then calls
    /// skillOver.
    /// </summary>
    private void do_casting()
    {
        if ( ! _isCasting )
        {
            return;
        }

        if ( ! _iscastPre )
        {
            if ( _skillMoveSpeed != 0 )
            {
                _mTransform.Translate( _mTransform.forward * Time.deltaTime * _skillMoveSpeed, Space.World );
            }

            if ( isLastCastOver() )
            {
                skillOver();
            }
        }
        else if ( Time.time >= _castSkillPresEndTime )
        {
            _iscastPre = false;
            creatSkill();
        }
    }

    /// <summary>
    /// Resets both locks to 2, ends casting and returns to idle.
    /// </summary>
    private void skillOver()
    {
        _lockTarget = 2;
        _lockPosition = 2;
        _isCasting = false;

        changeState( StateDefined.state_idle );

        _skillMoveSpeed = 0;
    }

    private void findEnemy()
    {
        if(!canHate){
            return;
        }
        
        if ( !_selfFindEnemy )
            return;

        // Search is skipped when canHate is false or self-finding is turned off.
        if ( _targetEnemy == null )
        {
            _now_hate = -1;
        }

        var lastTarget = _targetEnemy ;

        // Every team except this monster's own team index is scanned.
        int teamsCount =  DungeonSceneMan.instance.teams.Length;
        for ( int team = 0; team < teamsCount; team++ )
        {
            if ( _teamid == team )
            {
                continue;
            }

            FindMonEnemy( DungeonSceneMan.instance.teams[ team ].mons );
            FindHeroEnemy( DungeonSceneMan.instance.teams[ team ].heros );
        }

        // "enemy_target_find" is sent only when the monster goes from no target to having one.
        if ( lastTarget == null )
        {
            if ( _targetEnemy != null )
            {
                MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enemy_target_find",
                                                                          new string[] { "id", "team", "action", "isboss" },
                                                                          new object[] { _id, _teamid, this, isBoss }));
            }
        }
    }

    /// <summary>
    /// Range uses the root distance; for example, attackDistance 0.5 and size 1.5 allow 2 units.
    /// </summary>
    private bool isInAttackRange( Vector3 position )
    {
        return Vector3.Distance( position, transform.position ) <= _attackDistance + _size;
    }

    /// <summary>
    /// The comparison is strict: with interval 1 and the last attack at 10, the next attack is
    /// allowed only after 11.
    /// </summary>
    private bool isInAttackTime()
    {
        return _lastAttackTime + _attackInterval < Time.time;
    }

    private bool canAttack( Vector3 position )
    {
        return isInAttackRange( position ) && isInAttackTime();
    }

    /// <summary>
    /// Targets beyond scanRange are not seen. Within it, a ray toward the target must first hit a
    /// collider tagged "Player"; if the ray hits nothing, the target counts as seen.
    /// </summary>
    private bool canSee( Vector3 enemyPos )
    {
        if ( Vector3.Distance( this.transform.position, enemyPos ) > _scanRange )
        {
            return false;
        }


        // The ray follows the direction to the target but reaches scanRange, so it can hit an
        // object beyond the target.
        if ( Physics.Raycast( new Ray( this.transform.position, enemyPos - this.transform.position ), out _sightHit, _scanRange ) )
        {
            return _sightHit.collider.tag == "Player";
        }

        return true;
    }

    /// <summary>
    /// Reports whether a 6-unit ray toward pos hits anything on layer 15.
    /// </summary>
    private bool canReach( Vector3 pos )
    {

        if ( Physics.Raycast( new Ray( this.transform.position, pos - this.transform.position ), out _sightHit, 6, ( 1 << 15 ) ) )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Queues a castable skill and switches to tracing, where check_current_forced_skill approaches
    /// and casts it.
    /// </summary>
    public override void readyCastSkill( int idx )
    {
        if ( _skills[ idx ].canCast() )
        {
            _nextSkill = idx;
            _curAttackType = SKILL_ATTACK_TYPE;
            changeState( StateDefined.state_tracing );
        }
    }

    /// <summary>
    /// Sequence mode attacks only while _forceAttacking is set. A random skill sets the skill
    /// attack type; otherwise a normal attack is chosen.
    /// </summary>
    private void attack()
    {
        if(!buffCanShoot()){
            return;
        }

        if(isInAISequenceMode() && !_forceAttacking){
            return;
        }

        if ( castRandomSkill() )
        {
            _curAttackType = SKILL_ATTACK_TYPE;

        }
        else
        {
            _curAttackType = NORMAL_ATTACK_TYPE;
        }

        if ( _animator != null )
        {
            _animator.SetFloat( "attackType", _curAttackType );
        }

        if ( _hp >0 )
        {
            changeState( StateDefined.state_attacking );
        }
        else
        {
            _dieInTracing = true;
            changeState( StateDefined.state_die );
        }

    }

    private void check_skilling()
    {
        castRandomSkill();
    }

    /// <summary>
    /// When within the skill's approach range, it casts the skill without forcing and clears
    /// _nextSkill whether the cast succeeds or not. Otherwise it moves toward the target, aiming
    /// for half the approach distance, and speeds up.
    /// </summary>
    private void check_current_forced_skill()
    {
        if ( _targetEnemy == null || _nextSkill == -1 )
            return;

        if ( ShouldSkill( _skills[ _nextSkill ] ) )
        {
            castSkill( _nextSkill, false );
            _nextSkill = -1;
        }
        else
        {
            SetAIMoveTarget( _targetEnemy.position, _skills[ _nextSkill ].data.approach / 2f );
            speedUpToCast();
        }
    }



    /// <summary>
    /// A queued _nextSkill also keeps the cast from counting as over.
    /// </summary>
    public override bool isLastCastOver()
    {
        return base.isLastCastOver() && _nextSkill == -1;
    }

    /// <summary>
    /// Runs each frame in the attacking state. It faces the target, then uses the attack clip's
    /// normalized time to land one hit and to return to idle.
    /// </summary>
    private void attacking()
    {
        if(!buffCanShoot() && !_isCasting){
            return;
        }

        if ( _dataMonster.type == 4 )
        {
            return;
        }

        // The hit lands on the first frame at or past this fraction of the clip. The monster
        // returns to idle once the clip passes 0.8, so melee gets a 0.7 to 0.8 window and ranged a
        // 0.4 to 0.8 window.
        float attackFrameTime = _dataMonster.melee == 1 ? NEAR_ATTACK_TIME : REMOTE_ATTACK_TIME;

        if ( _targetEnemy != null )
        {
            transform.LookAt( _targetEnemy.position );
            // Zeroing the quaternion x and z removes tilt and roll, so the monster stays upright
            // while facing a raised target.
            transform.rotation = new Quaternion( 0, transform.rotation.y, 0, transform.rotation.w );
        }

        // Normalized time comes from layer 0, whatever clip is playing. The hit only fires while
        // that clip is named "attack".
        float  normalizedTime = _animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime;
		if(normalizedTime >= attackFrameTime)
		{
			if ( _animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "attack" ) )
			{
				if ( normalizedTime > 0.8f )
				{
					_thisTimeHasAttacked = false;
					changeState( StateDefined.state_idle );
					if ( _isCasting )
					{
						changeState( StateDefined.state_idle );
					}
				}
				else
				{
					attackOnce();
				}
			}
		}
    }

    /// <summary>
    /// Applies one hit per attack cycle. Ranged monsters fire the bullet; melee monsters deal
    /// damage directly when canBeHit allows it: heroes through normalHit with powFactor 1000,
    /// monsters through SkillHit with 10000.
    /// </summary>
    private void attackOnce()
    {
        if(!buffCanShoot()){
            return;
        }

        if ( _targetEnemy == null || _thisTimeHasAttacked )
        {
            return ;
        }

        // Recovers the target's action component from its transform when only the transform was
        // set.
        if ( _targetAction == null )
        {
            _targetAction = ActionBase.getActionByTF( _targetEnemy ) as ActionBase;
        }

        var hero = _targetAction as HeroAction;
        var mon = _targetAction as MonAction;

        if ( hero != null )
        {
            if ( canRemoteAttack )
            {
                bulletHit( hero );
                SoundController.instance.playUI("sound_m_shoot");
                
            }
            else
            {
                if ( canBeHit() )
                {
                    hero.normalHit( id, _attack, 1000, _lv, _critRate, _critHitFactor, _hitAddFactor, this );
                    SoundController.instance.playUI("sound_m_fight"); 
                }
            }
        }

        if ( mon != null )
        {
            if ( canRemoteAttack )
            {
                bulletHit( mon );
                SoundController.instance.playUI("sound_m_shoot");
            }
            else
            {
                if ( canBeHit() )
                {
                    mon.SkillHit( id, _attack, 10000, _lv, _critRate, _critHitFactor, _hitAddFactor, this );
                    SoundController.instance.playUI("sound_m_fight");
                }
            }
        }


		_thisTimeHasAttacked = true;
		_forceAttacking = false;
    }

    /**
     * used for close attack
     * */
    private bool canBeHit()
    {
        // Melee reach adds 1.5 to the attack range to allow for movement during the swing; for
        // example, 0.5 + 1.5 + 1.5 = 3.5 units.
        return Vector3.Distance( _mTransform.position, _targetEnemy.transform.position ) < _attackDistance + _size + 1.5;
    }

    /**
     * if non-skill is avaliable , give a normal attack
     * */
    private bool castRandomSkill()
    {
        // Only one randomly chosen skill is tried. If the target is beyond its approach range,
        // this returns false and the caller uses a normal attack.
        if ( _skills == null || _skills.Length == 0 )
        {
            return false;
        }

        //配置序列模式不随机用技能
        if(isInAISequenceMode()){
            return false;
        }

        // castSkill still checks canCast and buffs, so this can return false even after
        // ShouldSkill passes.
        var temp = CollectionUtil.randomRange( 0, _skills.Length - 1 );
        if(ShouldSkill( _skills[ temp ])){
            return castSkill( temp , false );
        }

        return false;
    }

    /// <summary>
    /// Aims the bullet at the target's centre and plays it. For a MonAction target, damage is
    /// applied later in that target's OnParticleCollision, when a bullet particle collides with it.
    /// </summary>
    private void bulletHit( ActionBase target )
    {
        if ( _bullet == null )
        {
            Debug.LogWarning("no bullet for remote monster");
            return;
        }

        if(target != null)
        {
            _bullet.transform.LookAt(target.center.position);
        }

        _bullet.particleSystem.Play(true);
    }

    /// <summary>
    /// Bullet particles, whose object names contain "Bullet", hurt this monster through their
    /// bulletAction, using the first collision point as the hit position. Other particle sources
    /// hurt it only through a SkillAction whose effect area is 7.
    /// </summary>
    private void OnParticleCollision( GameObject go )
    {
        if ( ! this._isAppearFinish )
        {
            return;
        }

        if ( go.name.Contains( "Bullet" ) )
        {
            var bullet = go.GetComponent<bulletAction>();

            if ( bullet == null )
            {
                return;
            }

            ParticleSystem particleSystem = go.GetComponent<ParticleSystem>() as ParticleSystem;
            int safeLength = particleSystem.safeCollisionEventSize;

            // The buffer is grown before GetCollisionEvents, so every event for this collision
            // fits.
            if ( collisionEvents.Length < safeLength )
            {
                collisionEvents = new ParticleSystem.CollisionEvent[ safeLength ];
            }

            int numCollisionEvents = particleSystem.GetCollisionEvents( gameObject, collisionEvents );
            if ( numCollisionEvents > 0 )
            {
                _bullectHitPoint = collisionEvents[ 0 ].intersection;
            }
            else
            {
                _bullectHitPoint = new Vector3( _mTransform.position.x, _scale, _mTransform.position.z );
            }

            // The flag is set only around GetHurt, so do_hurt places the hit effect at the
            // bullet's hit point.
            _isbullectHit = true;
            if(bullet)
            bullet.GetHurt( this );

            _isbullectHit = false;
        }
        else
        {
            SkillAction a = go.GetComponent<SkillAction>();

            if ( a && a._data.effectArea == 7 )
            {
                a.SkillEffect( this, a._data );
            }
        }
    }
    #endregion

    #region death
    /// <summary>
    /// The first die frame still has _lastState from before, because Update updates it after this
    /// handler; that frame does the one-time cleanup. Later frames wait for the "die" clip to reach
    /// 0.9, then remove the life bar, schedule destruction and handle drops.
    /// </summary>
    private void die() //死亡
    {
        _isCasting = false;

        // Removal from the team list and clearing buffs happen only on this first frame.
        if ( _lastState != StateDefined.state_die )
        {
            DungeonSceneMan.instance.RemoveMon( _teamid, this );
            _buffController.clearBuff();
            if(_dieSendEvent){
                MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enemy_died", this));
            }

            if ( deadEffect != null )
            {
                deadEffect.Play();
            }
        }
        else
        {
            // With destroyAfterDie false, the object stays and the state remains die.
            if ( _animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 0.9f )
            {
                if ( _animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "die" ) )
                {
                    if ( destroyAfterDie )
                    {
                        Destroy( gameObject, 1 );
                        changeState( StateDefined.state_disappear );
                    }

                    if ( _lifeBar )
                    {
                        Destroy( _lifeBar.gameObject );
                    }

                    if ( _dataMonster.type == 4 )
                    {
                        dropItem();
                    }
                }
            }
        }

	}

	/// <summary>
	/// A sceneDrop of 0 drops nothing. Otherwise a collection object is created at the body and
	/// sent to the current hero.
	/// </summary>
	private void dropItem()
	{
		if(_dataMonster.sceneDrop!=0)
		{
			SceneCollectionAction action = new GameObject().AddComponent<SceneCollectionAction>();
			action.transform.position = transform.position;
			action.init( _dataMonster.sceneDrop );
			action.setTarget( DungeonSceneMan.instance.curHeroAction.transform );
		}
	}

    /// <summary>
    /// Whether die() sends "enemy_died". setdisappearImmediately sets it, and it is false unless
    /// the caller passes true.
    /// </summary>
    bool _dieSendEvent = true;
    /// <summary>
    /// Removes the monster without explosion: it hides the body, zeroes hp, destroys the death
    /// effect and shadow, and lets die() do the rest.
    /// </summary>
    public void setdisappearImmediately(bool sendEvent = false)
    {
        _dieSendEvent = sendEvent;
        render.enabled = false;

        if(_lifeBar != null)
        {
            _lifeBar.gameObject.SetActive(false);
        }
        
        _hp = 0;
        
        Destroy(deadEffect.gameObject);
        Destroy(_shadowObj.gameObject);

        changeState( StateDefined.state_die );
    }
    //< @param boomRate; 当 boomRate < 1 , 使用随机遮掩
    public void setDieImmediately(float boomRate)
    {
        // Disabling the collider and agent stops further hits and movement. Animator speed is set
        // to 1, so the die clip plays even if the monster was paused or slowed.
        gameObject.GetComponent< Collider >().enabled = false;
        if ( _navAgent != null )
        {
            _navAgent.enabled = false;
            
        }
        if (_animator != null) 
        {
            _animator.speed = 1;
        }
        
        if ( _state == StateDefined.state_tracing )
        {
            _dieInTracing = true;
        }

        changeState( StateDefined.state_die );

        SetColor( Color.white );
        _attacedShaderEnd = 0;
        _hp = 0;


        // A rate of 1 or more always explodes, and a smaller rate is a chance. do_hurt passes
        // 0.25, and type 4 skills pass 1.
        if ( boomRate >= 1f || CollectionUtil.hitInRandom(boomRate))
        {
            boomBody();
        }

        if ( _lifeBar )
        {
            Destroy( _lifeBar.gameObject );
        }

        _isCasting = false;
    }
    #endregion

    /// <summary>
    /// Rebuilds every derived stat from the config, enhance rates and variation multipliers, then
    /// lets buffs modify the result. Any state change that affects stats calls this, and it ends by
    /// syncing the nav agent, the tint and the bullet.
    /// </summary>
    public override void CalProperty()
    {
        _currentColor = Color.white;

        // Example: hp 1000, _enhanceRate 0.2, _attAndDefAddRate 0.1 and a variation of 1 give 1000
        // * 1.3 = 1300. Defence below uses only _enhanceRate.
        _hpMax = ( int ) ( _dataMonster.hp * (_enhanceRate + 1 + _attAndDefAddRate) * getVariationValueUp(VariationPropDefine.MaxHp));
        _attack = ( int ) ( _dataMonster.attack * (_enhanceRate + 1 + _attAndDefAddRate) * getVariationValueUp(VariationPropDefine.Attack));
        _defence = ( int ) ( _dataMonster.defence * (_enhanceRate + 1) * getVariationValueUp(VariationPropDefine.Defence));
        _critRate = _dataMonster.crticalRate * getVariationValueUp(VariationPropDefine.Crit);
		_moveSpeed = _dataMonster.moveSpeed * getVariationValueUp(VariationPropDefine.Speed) ;

		// The Animator speed follows the speed ratio before buffs and the straight-walk bonus; for
		// example, config speed 3 with a speed variation of 1.5 gives 4.5 / 3 = 1.5.
		if ( _configMoveSpeed > 0 )
		{
			if ( _animator != null )
			{
				_animator.speed = _moveSpeed / _configMoveSpeed;
			}
		}
		else
		{
			if ( _animator != null )
			{
				_animator.speed = 1;
			}
		}

        // These flags are cleared here so CalBuffProperty can set them again from the active
        // buffs.
        _isInRage = false;
        _isInSuperArmor = false;
        _buffLocked = false;

        CalBuffProperty();

        // The straight-walk bonus is added after buffs, but it is still zeroed below if buffs
        // forbid movement.
        _moveSpeed += _walkStraightSpeedAdd;
        
        // A buff that blocks skills cancels any cast in progress.
        if( _state == StateDefined.state_casting || _isCasting )
        {
            if ( ! buffCanSkill() )
            {
                Debug.Log("mon cut skill");
                changeState( StateDefined.state_idle );
                skillOver();
            }
        }

        if(_dizzy)
        {
            changeState( StateDefined.state_idle );
        }

        if ( ! buffCanMove() )
        {
            _moveSpeed = 0;
        }
        

		if ( _navAgent != null )
		{
			_navAgent.speed = _moveSpeed;
		}
        SetColor( _currentColor );

        updateBulletValue();
    }
    #endregion

    /// <summary>
    /// Current move speed as a ratio of the config speed.
    /// </summary>
    private float getActualAnimatorSpeed()
    {
        return _moveSpeed / _dataMonster.moveSpeed;
    }
    /// <summary>
    /// Called both from Update and by name through Invoke in OnCollisionEnter. It does nothing
    /// while the monster has hate entries or no hp, and otherwise starts a walk toward a random
    /// point near spawn.
    /// </summary>
    [Obfuscation(Exclude = true)]
    private void walkAround()
    {
        if ( ! _isMoveAble )
        {
            return;
        }

        if ( _hateList.Count == 0 && _hp > 0 )
        {
            _targetPosition = getARandomPoint();

            if ( _navAgent != null && _navAgent.enabled )
            {
                _navAgent.SetDestination( _targetPosition );
            }

            changeState( StateDefined.state_walk );

            _walkAroundTime =  Random.Range( minWalkAroundTime, maxWalkAroundTime );
        }
    }

    /// <summary>
    /// Each axis is offset independently by a random sign times a distance between the min and max.
    /// For example, spawn x 10 with min 0.5 and max 1 gives x in [9, 9.5] or [10.5, 11]. The
    /// current height is kept.
    /// </summary>
    private Vector3 getARandomPoint()
    {
		return new Vector3(    
			                   _startPoint.x + RandomUtil.getRandomElementInArray<int>(new int[]{ -1, 1 }) * UnityEngine.Random.Range(walkAroundMinDistance, walkAroundMaxDistance),
			                             transform.position.y, 
			                   _startPoint.z + RandomUtil.getRandomElementInArray<int>(new int[]{ -1, 1 }) * UnityEngine.Random.Range(walkAroundMinDistance, walkAroundMaxDistance));

    }

    /// <summary>
    /// A skill approach of 0 means any distance; otherwise the target must be within approach
    /// units.
    /// </summary>
    bool ShouldSkill( Skill sk )
    {
        if ( _targetEnemy == null )
        {
            return false;
        }

        var approach = sk.data.approach;

        if ( approach == 0 )
        {
            return true;
        }

        if ( Vector3.Distance( _mTransform.position, _targetEnemy.position ) <= approach )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps skill position codes to transforms, using _center when an optional bone is missing.
    /// Codes 6 to 8 depend on the target and return null without one, which sends creatSkill to its
    /// default-position rule.
    /// </summary>
    Transform getSkillPos( Skill skill )
    {
        switch ( skill.data.position )
        {
            case 1:	return _mTransform;
            case 2:	return _hand != null ? _hand : _center;
            case 3: return _center;
            case 4: return _center;
            case 5: return dt != null ? dt : _center;
            case 6: return _targetEnemy != null ? _targetEnemy.parent : null;
            case 7: return _targetEnemy != null ? _targetEnemy : null;
            case 8: return _targetEnemy != null ? _targetEnemy.FindChild( "Head" ) : null;
            default: return null;
        }
    }

    /// <summary>
    /// Always returns zero, so skills spawn exactly at the resolved transform.
    /// </summary>
    Vector3 getSkillPosOffset( Skill skill )
    {
        return Vector3.zero;
    }

    //=========================
    public void dodging()
    {
        // Picks a random point near spawn and enters tracing, where the dodge must finish before
        // the monster chases again.
        _targetPosition = getARandomPoint();

        if ( _navAgent != null )
        {
            _navAgent.SetDestination( _targetPosition );
        }

        changeState( StateDefined.state_tracing );
    }

    /// <summary>
    /// Tracing is where updateDodgingFinished is checked.
    /// </summary>
    public override void forceDodge( float time )
    {
        base.forceDodge( time );
        changeState( StateDefined.state_tracing );
    }
    /// <summary>
    /// Clearing _thisTimeHasAttacked lets the next attack clip land a hit, and _forceAttacking from
    /// the base lets attack() run even in sequence mode.
    /// </summary>
    public override void forceAttack( float time )
    {
        base.forceAttack( time );
        changeState( StateDefined.state_idle );
		_thisTimeHasAttacked = false;
    }

    /// <summary>
    /// A request for the current state is ignored. Die and disappear are sticky: after die only
    /// disappear is accepted, and after disappear nothing is.
    /// </summary>
    private void changeState( int state )
    {
        if(_state == state)
        {
            return;
        }
        // For example, after die a request for idle leaves _state at die.
        if ( _state != StateDefined.state_die && _state != StateDefined.state_disappear )
        {
            _state = state;
        }

        if ( _state == StateDefined.state_die && state == StateDefined.state_disappear )
        {
            _state = state;
        }

        // The attack effect restarts whenever the state really becomes attacking.
        if ( _state == StateDefined.state_attacking && _attEff != null )
        {
            _attEff.Stop();
            _attEff.Play();
        }
    }

    /// <summary>
    /// Sequence mode is on exactly when the config lists at least one action.
    /// </summary>
    private bool isInAISequenceMode()
    {
        return _dataMonster.actions != null && _dataMonster.actions.Length > 0;
    }

    /// <summary>
    /// Type 4 monsters ignore variation changes.
    /// </summary>
    public override void setVariationType(int variationType)
    {
        if (_dataMonster.type != 4)
        {
            base.setVariationType(variationType);
        }
    }
}
