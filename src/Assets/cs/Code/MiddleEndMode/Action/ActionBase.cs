/*
 * Holds the shared combat state and behaviour for every fighting unit in a dungeon: health, attack
 * and defence, move speed, skills, buffs, hate targets, hit-back, hit flashes and floating health
 * and shield bars. Buffs are added through addbuff and then folded into the stats and status flags
 * by CalBuffProperty, which applies each buff's type and calculation mode through CalVal.
 * Targeting goes through setTargetEnemy, AddHate and the attack-group calls, which reach other
 * members through DungeonSceneMan's teams. Update drives the timed parts each frame, such as the
 * summon lifetime and the end of the hit flash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Combat base component for heroes and monsters; several members here read
/// DungeonSceneMan.instance, so a dungeon scene must be running.
/// </summary>
public class ActionBase : MonoBehaviour {
	public  int    batchIndex   ;
	public  string batchName    ;
	public bool canHate=true;
	public bool autoFindEnemy;	// 主动被动类怪物的判断

	protected bool _buffLocked = false;
	protected int _ignoreAttack = 0;
	
	/// <summary>
	/// Health starts at 10/10 only until other code sets real values; _hp is not clamped against
	/// _hpMax anywhere in this class.
	/// </summary>
	protected int _hpMax = 10;
	protected int _hp;
	/// <summary>
	/// Shield maximum and current value exist only while a type 6 buff is active; the maximum
	/// starts at 1 so the shield bar ratio never divides by zero.
	/// </summary>
	protected int _bufferShieldMaxHp = 1;
	protected List<int> _ignoreBuffType     = new List<int>();
	
    protected float _configMoveSpeed;
    protected float _moveSpeed = 3f;
	
	protected BuffController _buffController;
	protected int _bufferShieldHp;
	protected bool _ignoreAttract;
	protected bool _dizzy;
	protected bool _isMoveAble = true;
	protected bool _silence;
	protected bool _disarm;
	
	protected int _lockPosition = 2;
	
	protected Animator _animator;
	protected int _lv                   = 1;
	protected int _teamid;
	protected int _id;
	protected NavMeshAgent _navAgent;
	protected Transform _center;
	protected Transform dt;
	protected GameObject _shadowObj;
	protected GameObject _model;
	/// <summary>
	/// Parents the effect to the center transform one unit up and keeps its particle system stopped
	/// until it is played; the transform must contain a ParticleSystem.
	/// </summary>
	public void setDeadEffect(Transform tf)
	{
		tf.parent = this.center;
		tf.localPosition = Vector3.up;
		deadEffect = tf.GetComponentInChildren<ParticleSystem> ();
		deadEffect.Stop ();
	}
	
	public bool buffLocked
	{
		get { return _buffLocked; }
	}

	/// <summary>
	/// Sets the running flag and resumes the nav agent only if one exists and is enabled; pause
	/// below does the reverse.
	/// </summary>
	public virtual void resume()
	{
		_isRunning = true;
		if(_navAgent != null && _navAgent.enabled)
			_navAgent.Resume();
	}
	
	public virtual void pause()
	{
		_isRunning = false;
		if(_navAgent != null && _navAgent.enabled)
			_navAgent.Stop();
	}

	public virtual bool isBoss
	{
		get { return false; }
	}

	public int hpMax {
		get{return _hpMax;}
	}

	/// <summary>
	/// Combat power adds attack, a tenth of current hp and defence, rounded down; for example 100
	/// attack, 500 hp and 50 defence give 100 + 50 + 50 = 200.
	/// </summary>
	public int fightPow
	{
		get { return Mathf.FloorToInt(_attack + hp * 0.1f + _defence);}
	}
	
	public bool ignoreAttract
	{
		get { return _ignoreAttract; }
	}

	public bool dizzy
	{
		get{ return _dizzy; }
	}
	
	public bool silence
	{
		get{ return _silence; }
	}
	
	public bool disarm
	{
		get{ return _disarm; }
	}

	public float autoShotRange{
		get{ return _autoShotRange; }
		set{ _autoShotRange = value; }
	}

	protected const float RAGE_ATT_ADD = 0.5f;
	protected const float RAGE_DEF_ADD = -0.3f;
	protected const float RAGE_SPEED_ADD = 0.2f;
	public ParticleSystem deadEffect;
	protected ParticleSystem _attEff;
	protected Renderer _render;
	protected Shader _beginShader;
	protected Color _currentColor;
	protected float _attacedShaderEnd = -1;
	/// <summary>
	/// Looks up the renderer lazily in the model's direct children only, preferring the first
	/// SkinnedMeshRenderer and otherwise the first MeshRenderer. The shader in use when it is found
	/// is stored in _beginShader so SetColor can restore it for white. If nothing is found the
	/// search runs again on every access.
	/// </summary>
	protected Renderer render {
		get {
			if (_render == null) {
				if (_model == null)
					return null;
				for(int c=0; c<_model.transform.childCount; c++)
				{
					_render = _model.transform.GetChild(c).GetComponent<SkinnedMeshRenderer>();
					if(_render != null)
						break;
				}
				if(_render == null)
				{
					for(int c=0; c<_model.transform.childCount; c++)
					{
						_render = _model.transform.GetChild(c).GetComponent<MeshRenderer>();
						if(_render != null)
							break;
					}
				}
				if(_render != null)
				{
					_beginShader = _render.material.shader;
				}
			}
			return _render;
		}
	}
	
	protected GameObject _hurtObj, _healObj;
	public float scanRange
	{
		get { return _scanRange; }
	}

	protected float _skillMoveSpeed;
	protected float _walkStraightSpeedAdd;
	
	protected bool _isWalkStraighting;
	
	protected float _walkFrowardAngel;
	public float walkFrowardAngel
	{
		get { return _walkFrowardAngel; }
		set { _walkFrowardAngel = value; }
	}

	protected Transform _targetEnemy;
	protected ActionBase _targetAction;
	/// <summary>
	/// Summon lifetime measured against _liveTime, so it counts seconds since this component began
	/// updating rather than absolute time; any value above zero marks the unit as a summon.
	/// </summary>
	public float _callEndTime = -1;
	public bool isCallObj
	{
		get { return _callEndTime > 0;}
	}

	protected bool _isRunning = true;
	protected bool _selfFindEnemy = true;
	protected float _liveTime;
	
	protected float _hitBackOffset;	
	protected Vector3 _hitBackEuler;

	protected float _enhanceRate;
	protected float _attAndDefAddRate;
	
    /// <summary>
    /// Scales current hp, max hp, attack and defence by the same fraction, truncating each gain;
    /// for example rate 0.5 turns 1000 max hp into 1500 and 80 attack into 120.
    /// </summary>
    public virtual void enhanceByRate(float rate)
    {
        _enhanceRate = rate;
		_hp += (int)(hp * rate);
        _hpMax +=(int) ( _hpMax * rate);
        _attack += (int)(_attack * rate);
        _defence += (int)(_defence * rate);
    }
	
	/// <summary>
	/// Stores the rate and raises current hp, max hp and attack by it; defence is left as it is
	/// here.
	/// </summary>
	public void increaseAttAndDefByRate(float rate)
	{
		this._attAndDefAddRate = rate;
		this._hp += (int)(hp * rate);
        this._hpMax +=(int) ( _hpMax * rate);
        this._attack += (int)(_attack * rate);
	}
	
	public int attack
	{
		get { return _attack; }
	}

	public int defence
	{
		get { return _defence; }
	}

	public float critHitFactor
	{
		get { return _critHitFactor; }
	}
    public float hitAddFactor
    {
        get { return _hitAddFactor; }
    }
	public bool isRunning
	{
		get {
			return _isRunning;
		}
	}

	public int lv
	{
		get { return _lv; }
	}
	
	public int id
	{
		set { _id = value; }
		get { return _id; }
	}
	public int teamid
	{
		get { return _teamid; }
	}
	
	public Transform center
	{
		get { return _center; }
	}

	public int hp
	{
		get { return _hp; }
		set { _hp = value; }
	}
	
	public float moveSpeed
	{
		get { return _moveSpeed; }
		set { _moveSpeed = value; }
	}

	public bool selfFindEnemy
	{
		get{ return _selfFindEnemy; }
		set{ _selfFindEnemy = value; }
	}
	
	public int ignoreAttack
	{
		get { return _ignoreAttack; }
		set { _ignoreAttack = value; }
	}

	protected bool _isDady;
	public bool isDady
	{
		get { return _isDady; }
		set { _isDady = value; }
	}

	protected bool _ignoreHate;
	public bool ignoreHate
	{
		get { return _ignoreHate; }
		set { _ignoreHate = value; }
	}

	/// <summary>
	/// Cached transform, filled by cachTransform on first use; updateWalkForward reads this field
	/// directly and does nothing until it has been filled.
	/// </summary>
	protected Transform _transform;

	public Transform cachTransform
	{
		get 
		{ 
			if (_transform == null) 
				_transform = this.transform;
			return _transform; 
		}
	}

	public int lockPosition
	{
		get { return _lockPosition; }
		set { _lockPosition = value; }
	}
	
	protected int _attack = 10;
	protected int _defence = 10;
	protected float _critHitFactor =1.5f;
	protected float _hitAddFactor;
	protected float _hitSubFactor;
	protected float _critRate;
	public float critRate{
		get{ return _critRate;}
		set{ _critRate = value; }
	}
	
	/// <summary>
	/// Each addDmgList call records the damage value and stamps the time of the last entry.
	/// </summary>
	protected float _addDmglastTime;
	protected float _maxdmgDelay = 0.5f;
	protected List<int> _dmgList   = new List<int>() ;

	public void addDmgList(int dmg){
		_dmgList.Add (dmg);
		_addDmglastTime = Time.time;
	}

	protected UIProgressBar _lifeBar   ;
	protected UIProgressBar _shieldHPBar   ;
	protected Transform _hand, _foot;
	protected float _scanRange = 10f;
	protected float _autoShotRange = 10f;
	protected int _nextSkill = -1;

	public Skill[] skills
	{
		get { return _skills; }
	}
	
	protected Skill[] _skills;
	
	protected bool _isInSuperArmor;
	protected bool _isInRage;
	protected List<RoleSkill> _passSkills;
	protected ParticleSystem[] _wEff;
	/// <summary>
	/// Adds one Skill component per config id and initialises it with its index, team and level;
	/// without a level array every level is 1, and a level array must be at least as long as the
	/// config array.
	/// </summary>
	public void initSkill(int[] skillConfigs, int[] skillLv = null)
	{
		int l = skillConfigs.Length;
		_skills = new Skill[l];
		
		for(int i = 0; i < l; i++)
		{
			_skills[i]	= this.gameObject.AddComponent<Skill>();
			int lv=1;
			if(skillLv != null)
            {
				lv = skillLv[i];
			}
			_skills[i].Init(i, skillConfigs[i], _teamid, lv, this);
		}
	}
	
	/// <summary>
	/// Builds the passive skill list, skipping ids with no config, so _passSkills can be shorter
	/// than ids. Weapon effects are loaded asynchronously with the loop index as the callback info,
	/// so each _wEff slot lines up with its position in ids, not with _passSkills.
	/// </summary>
	protected void initPassSkill(int[] ids, int[] lvs)
	{
		_passSkills = new List<RoleSkill>();
		_wEff = new ParticleSystem[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
			PassiveSkill passSkill = GameData.instance.configData.getPassiveSkill(ids[i]);
            int lv = lvs != null ? lvs[i] : 1;
			if(passSkill == null)
				continue;
			RoleSkill roleSkill = new RoleSkill(passSkill, lv);
			_passSkills.Add(roleSkill);
			if(!string.IsNullOrEmpty(passSkill.wEff))
			{
				ResManager.instance.load(passSkill.wEff, loadedwEff, i);
			}
        }
	}

	/// <summary>
	/// Load callback: spawns the effect at this unit, parents it here and stores its particle
	/// system, falling back to the first one in its children; a null load leaves the slot empty.
	/// </summary>
	private void loadedwEff(object res, object info)
	{
		int idx = (int)info;
		GameObject effObj = res as GameObject;
		if (effObj != null) {
			effObj=Instantiate (effObj, cachTransform.position, cachTransform.rotation) as GameObject;
			effObj.transform.parent = cachTransform;
			_wEff [idx] = effObj.particleSystem;
			if (_wEff [idx] == null) {
				_wEff[idx] = effObj.GetComponentInChildren<ParticleSystem> ();
			}
		}
	}

	// 辅助.切换技能动画.
	public virtual void readyCastSkill(int idx)
	{
	}
	
	// Hurt
	protected HurtMode _hurtMode;	// 伤害类型.
	/// <summary>
	/// Damage scaling values set by setHurtMode, one for normal hits and one for skill hits.
	/// </summary>
	protected float _hurtPercentage;	// x% 受伤
	protected float   _skillHurtPercentage;

	public  bool    destroyAfterDie      = true;
	
	// bronIdle 作用是在出生后的 X秒内不理会 敌对或者设定我方主角为攻击目标
	private float _bornIdleTime = 0;
	
	protected float _aiSkillCastMaxEndTime;
	// AI条件:
	protected bool ShouldSkill(Skill sk)
	{
		if(!buffCanSkill())
			return false;
		
		if(hp <= 0)
			return false;

		if(_aiSkillCastMaxEndTime > 0 && Time.time > _aiSkillCastMaxEndTime)
		{	// 修必播间隔
			return true;
		}
		
		if(sk.data.target == 1)
			return true;
		if(_targetEnemy == null)
			return false;
		
		float dis = sk.data.approach;
		if(dis == 0)
		{
			return true;
		}
		if(Vector3.Distance(transform.position, _targetEnemy.position) <= dis)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Copies the agent's speed into _moveSpeed so setNormalSpeed can later undo the fixed speed of
	/// 9 set by speedUpToCast.
	/// </summary>
	public virtual void SetAIMoveTarget(Vector3 target, float stopDis)
	{
		_navAgent.SetDestination(target);
		_navAgent.stoppingDistance = stopDis;
		_moveSpeed = _navAgent.speed;
	}

	// 特殊行为.
	
	// 加速追向对象
	protected void speedUpToCast()
	{
		_navAgent.speed = 9;
	}
	
	// 恢复正常速度
	protected void setNormalSpeed()
	{
		_navAgent.speed = _moveSpeed;
	}
	
	// Buff
	// 是否可以移动
	protected bool buffCanMove()
	{
		// Movement needs no lock buff (type 4), no stun and the movable flag; shooting and skills
		// below each add their own status flag to the stun check.
		return !_buffLocked && !_dizzy && _isMoveAble;
	}
	
	// 是否可以射击
	protected bool buffCanShoot()
	{
		return !_dizzy && !_disarm;
	}
	
	protected bool buffCanSkill()
	{
		return !_dizzy && !_silence;
	}

	/// <summary>
	/// Recomputes status from all active buffs: the four flags are cleared first and the shield is
	/// dropped when no type 6 buff exists. Ignored buff types are skipped, and an ignored type 12
	/// grants attract immunity. Each remaining buff and each of its configured sub buffs is applied
	/// at the parent buff's skill level. Numeric stats are changed from whatever values they hold
	/// when this is called.
	/// </summary>
	public void CalBuffProperty()
	{
		_ignoreAttract = false;
		_dizzy = false;
		_silence = false;
		_disarm = false;
		if(_buffController.getBufferByType(6)==null){
			_bufferShieldHp = 0;
		}

		_ignoreBuffType = _buffController.getIgnorTypes();
		if(_ignoreBuffType.Contains(12))
			_ignoreAttract = true;
		
		foreach(int key in _buffController.buffs.Keys)
		{
			Buff b = _buffController.buffs[key];
			if(!_ignoreBuffType.Contains(b.d.type))
			{
				int skillLv = b.skillLv;
				this.CalBuffProperty(b.d, skillLv);
	
				if(b.d.subBuff != null)
				{
					for(int j=0; j<b.d.subBuff.Length; j++)
					{
						DataBuff bu = GameData.instance.configData.getBuff(b.d.subBuff[j]);
						if(bu != null)
						{
							this.CalBuffProperty(bu, skillLv);
						}
					}
				}
			}
		}
	}

	protected void CalBuffProperty(DataBuff buffconfig, int skillLv)
	{
		// The value grows linearly with skill level from the base at level 1, val + (skillLv - 1)
		// * valGrow; for example val 10, valGrow 2 and level 3 give 14.
		float val = skillLv * buffconfig.valGrow + buffconfig.val - buffconfig.valGrow;
		switch(buffconfig.type)
		{
			case 1:
			case 21:
				Debug.Log("att "+_attack);
				CalVal(ref _attack,buffconfig.calType, val);
				Debug.Log("2att "+_attack);
				break;
			case 2:
			case 22:
				CalVal(ref _defence, buffconfig.calType, val);
				break;
			case 3:
			case 26:
				// Speed buffs also scale animation speed by the ratio to the configured speed, so
				// 4.5 against a configured 3 plays at 1.5x.
				CalVal(ref _moveSpeed,buffconfig.calType, val);
				if(_animator)
				{
                    _animator.speed = _moveSpeed / _configMoveSpeed;
				}
				break;
			case 4:
				this._buffLocked = true;
				break;
			case 7:	// 狂暴
				// Rage first sets speed to 1.2 times the configured speed and multiplies defence
				// by 0.7 and attack by 1.5, each also times val. It then applies the calculation
				// mode to all three, so with mode 2 the val is added again on top of the
				// multiplied results.
				_moveSpeed = _configMoveSpeed * 1.2f;
				_defence = (int)(_defence * 0.7f * val);
				_attack = (int)(_attack * 1.5f * val);
				CalVal(ref _moveSpeed,buffconfig.calType, val);
				CalVal(ref _attack, buffconfig.calType, val);
				CalVal(ref _defence, buffconfig.calType, val);
				if(_animator != null)
				{
                    _animator.speed = _moveSpeed / _configMoveSpeed;
				}
				this._isInRage = true;
				break;
			case 8:
				this._isInSuperArmor = true;
				break;

			case 9:
				CalVal(ref _ignoreAttack, buffconfig.calType, val);
				break;
				
			case 11:
				CalVal(ref _attack, buffconfig.calType, val);
				break;	
			case 12:
				break;

			case 15:
				_dizzy = true;
				break;
			
			case 16:
				_silence = true;
				break;
			
			case 17:
				_disarm = true;
				break;

			default:
				break;
		}
	
		// Only colour ids above 1 change the tint; it is shown by SetColor when the next hit flash
		// ends.
		if(buffconfig.colorID > 1)
		{
			_currentColor = GameData.instance.configData.getColor(buffconfig.colorID);
		}
	}
	
	/// <summary>
	/// Modes: 1 sets the value, 2 adds it, 3 treats it as a percentage change, e.g. base 200 with
	/// 20 gives (120) * 200 * 0.01 = 240, and 4 does the same against max hp. Results truncate to
	/// int and unknown modes leave the value unchanged.
	/// </summary>
	protected void CalVal(ref int BaseVal, int CalType, float Val){
		switch(CalType)
		{
			case 1:
				BaseVal = (int)Val;
				break;
			case 2:
				BaseVal = (int)(BaseVal + Val);
				break;
			case 3:
				BaseVal = (int)((100 + Val) * BaseVal * 0.01f);
				break;
			case 4:		// 仅仅是HP 可以用HP 最大值比例.

				// Mode 4 only acts when the value passed equals _hpMax at that moment; any other
				// value is left unchanged.
				if(BaseVal.Equals(_hpMax))
					BaseVal = (int)((100 + Val) * this._hpMax * 0.01f);
				break;

			default:
				break;
		}
	}

	// 全局只读计算函数.
	public static void calVStatic(ref int BaseVal, int CalType, float Val){
		switch(CalType)
		{
			case 1:
				BaseVal = (int)Val;
				break;
			case 2:
				BaseVal = (int)(BaseVal + Val);
				break;
			case 3:
				BaseVal = (int)((100 + Val) * BaseVal * 0.01f);
				break;
			default:
				break;
		}
	}
	public static void calVStatic(ref float BaseVal, int CalType, float Val){
		switch(CalType)
		{
			case 1:
				BaseVal = (float)Val;
				break;
			case 2:
				BaseVal = (float)(BaseVal + Val);
				break;
			case 3:
				BaseVal = (float)((100 + Val) * BaseVal * 0.01f);
				break;
			default:
				break;
		}
	}
	
	protected void CalVal(ref float BaseVal, int CalType, float Val){
		switch(CalType)
		{
		case 1:
			BaseVal = (float)Val;
			break;
		case 2:
			BaseVal = (float)(BaseVal + Val);
			break;
		case 3:
			BaseVal = (float)((100 + Val) * BaseVal * 0.01f);
			break;
		default:
			break;
		}
	}	
	
	/// <summary>
	/// Returns null when the buff id has no config, its type is ignored or the controller refuses
	/// it. Buffs of each type in the new buff's defType list are removed, and a type 6 buff fills a
	/// fresh shield derived from max hp; for example mode 3 with value 20 and 1000 max hp gives a
	/// 1200 shield.
	/// </summary>
	public Buff addbuff(int buffid, int belongid, int att, int level, ActionBase owner, int skillLv)
	{
		DataBuff bd = GameData.instance.configData.getBuff(buffid);
		if(bd == null)
			return null;
		_ignoreBuffType = _buffController.getIgnorTypes();
		if(_ignoreBuffType.Contains(bd.type))
			return null;
		Buff b = _buffController.addbuff(buffid, belongid, att, level, owner, skillLv);
		if(bd.defType != null && b != null)
		{
			for(int i=0; i<bd.defType.Length; i++)
			{
				_buffController.removeBuffByType(b.d.defType[i]);
			}
		}
		if(b == null)
			return null;
		if(bd.type == 6) {
			_bufferShieldMaxHp = _hpMax;
			float val = skillLv * b.d.valGrow + b.d.val - b.d.valGrow;
			CalVal(ref _bufferShieldMaxHp ,b.d.calType, val);
			_bufferShieldHp = _bufferShieldMaxHp;
		}
		return b;
	}
	
	public Buff removeBuff(int buffid)
	{
		return _buffController.removeBuff(buffid);
	}
	
	public void remodeAllBuff()
	{
		_buffController.clearBuff();
	}
	
	/// <summary>
	/// Summon expiry removes the unit from its team list first, checks for a win, and only then
	/// destroys the game object, so the win check sees the team without this unit.
	/// </summary>
	protected virtual void Update() {
		_liveTime += Time.deltaTime;
		updateShader();
		// 召唤物持续时间.
		if(_callEndTime > 0 && _liveTime >= _callEndTime)
		{	// 英雄召唤物和敌人召唤物都受影响
			if(this is HeroAction)
			{
				DungeonSceneMan.instance.RemoveHero(_teamid, this as HeroAction);
				// 检测是否会导致游戏结束
				DungeonSceneMan.instance.checkIsWin(this as HeroAction);
			}
			else if(this is MonAction)
			{
				DungeonSceneMan.instance.RemoveMon(_teamid, this as MonAction);
				// 检测是否会导致游戏结束
				DungeonSceneMan.instance.checkIsWin(null);
			}
			
			Destroy(this.gameObject);
		}
	}
	
	// 受伤后延用伤害向量产生冲击
	protected void updateHitBack()
	{
		// Hit-back is skipped for units that cannot move and in dungeon type 11.
		if (!_isMoveAble)
			return;
		if (DungeonSceneMan.instance.curType == 11)
			return;
		if(_hitBackOffset > 0)
		{	// direction 从攻击方到受击方的向量
			// Moves along the stored heading by the current offset per second through a shared
			// scratch transform. The offset then shrinks by (2 * offset² + 3) * deltaTime, so fast
			// pushes slow sharply; for example offset 2 at deltaTime 0.02 moves 0.04 and drops to
			// 1.78.
			Transform tf = UIManager.instance.tmp;
			tf.position = this.cachTransform.position;
			tf.eulerAngles = _hitBackEuler;
			tf.Translate(0f, 0f, _hitBackOffset * Time.deltaTime);
			this.cachTransform.position = tf.position;
			float offset = (_hitBackOffset * _hitBackOffset * 2 + 3) * Time.deltaTime;
			_hitBackOffset -= offset;
		}
	}
	
	/// <summary>
	/// The roll picks from 1 to 999, so rate is a chance out of 1000: 1000 always applies and 0
	/// never does. Only the yaw of the direction is kept, so the push stays level.
	/// </summary>
	public void setHitBack(Vector3 direction, float back, int rate)
	{
		if (!_isMoveAble)
			return;
		if(UnityEngine.Random.Range(1, 1000) > rate)
			return;
		Transform tf = UIManager.instance.tmp;
		Vector3 p = tf.position + direction;
		tf.LookAt(p);
		this._hitBackEuler = tf.eulerAngles;
		this._hitBackEuler.x = 0;
		this._hitBackEuler.z = 0;
		this._hitBackOffset = back;
	}
	
	/// <summary>
	/// Ends the hit flash once its time is up and restores the current buff colour; the end time is
	/// reset before SetColor because SetColor ignores calls while a flash is active.
	/// </summary>
	private void updateShader()
	{
		if(render == null)
			return;
		if(_attacedShaderEnd > 0 && Time.time >= _attacedShaderEnd)
		{
			_attacedShaderEnd = -1;
			if(_render != null)
			{
				SetColor(_currentColor);
			}
		}
	}
	
	/// <summary>
	/// White restores the shader found when the renderer was cached; any other colour switches to
	/// the additive colour shader and sets its _Color. Calls made during a hit flash are ignored.
	/// </summary>
	protected void SetColor(Color color)
	{
		if(_render == null)
			return;
		if(_attacedShaderEnd <= 0)
		{
			if(color == Color.white)
			{
				_render.material.shader = _beginShader;
			}else{
				Shader s = Shader.Find("Custom/ColorAdd");
				if(s != null)
				{
					_render.material.shader = s;
					_render.material.SetColor("_Color", color);
				}
			}
		}
	}

	/// <summary>
	/// Walks straight along a fixed yaw at move speed each frame; an angle of 0 or below disables
	/// it.
	/// </summary>
	protected void updateWalkForward()
	{
		if(_walkFrowardAngel > 0)
		{
			if(_transform == null)
				return;
			Vector3 v = _transform.eulerAngles;
			v.y = _walkFrowardAngel;
			_transform.eulerAngles = v;
			_transform.Translate(0, 0, _moveSpeed * Time.deltaTime);
		}
	}

	protected float _castingEndTime;
	
	public virtual bool isLastCastOver()
	{
		return Time.time >= _castingEndTime;
	}

	protected int _attackGroupIndex;

	public int attackGroupIndex{
		get{ return _attackGroupIndex;}
		set{ _attackGroupIndex =value; }
	}

	/// <summary>
	/// Coroutine run by group members: after a random delay of up to one second it adopts the
	/// target only if this unit still has none and can hate. The target's parent must carry an
	/// ActionBase, whose id goes into the hate list.
	/// </summary>
	[Obfuscation(Exclude=true)]
	public IEnumerator beInformedToAttackIfIdle(Transform target)
	{
		float waitTime = UnityEngine.Random.Range(0, 1f);
		yield return new WaitForSeconds(waitTime);
		if(_targetEnemy == null && target != null && canHate)
		{
			AddHate(target.parent.GetComponent<ActionBase>().id, 0);
			this.setTargetEnemy(target);
		}
	}

	/// <summary>
	/// Group index 0 means no group. Every team member in the same group, this unit included, gets
	/// the delayed attack coroutine with this unit's current target; a unit that already has a
	/// target ignores it.
	/// </summary>
	public void informOtherIdleAttackGroupMember()
	{
		if(_attackGroupIndex == 0)
			return;
		Team team = DungeonSceneMan.instance.teams[_teamid];
		if(team == null)
			return;
		for(int i=0;i<team.mons.Count;i++)
		{
			if(team.mons[i].attackGroupIndex == _attackGroupIndex)
				team.mons[i].StartCoroutine("beInformedToAttackIfIdle",this._targetEnemy);
		}
		for(int i=0;i<team.heros.Count;i++)
		{
			if(team.heros[i].attackGroupIndex == _attackGroupIndex)
				team.heros[i].StartCoroutine("beInformedToAttackIfIdle",this._targetEnemy);
		}
	}

	/// <summary>
	/// On spawn, joins the fight of the first group member that already has a target, checking
	/// monsters before heroes.
	/// </summary>
	public void searchMyAttackGroupWhenBorn()
	{
		Team team = DungeonSceneMan.instance.teams[_teamid];	// 获取自己出身时候所在的Team
		if(team == null || _attackGroupIndex == 0)
			return;
		for(int i=0;i<team.mons.Count;i++)
		{	// 查看自己出身的时候其他组员是否已经在和对方开战
			if(team.mons[i].attackGroupIndex == _attackGroupIndex)
			{
				Transform enemyTarget = team.mons[i].getTargetEnemy();
				if(enemyTarget != null)
				{	// 已经开战,则自己的开战对象也设为组员的开战对象
					StartCoroutine("beInformedToAttackIfIdle",enemyTarget);
					return;
				}
			}
		}
		for(int i=0;i<team.heros.Count;i++)
		{
			if(team.heros[i].attackGroupIndex == _attackGroupIndex)
			{
				Transform enemyTarget = team.heros[i].getTargetEnemy();
				if(enemyTarget != null)
				{
					StartCoroutine("beInformedToAttackIfIdle",enemyTarget);
					break;
				}
			}
		}
	}

	public Transform getTargetEnemy()
	{
		return this._targetEnemy;
	}

	/// <summary>
	/// Hidden heroes count as dead and disabled monsters count as dead; transforms with no hero or
	/// monster found return false.
	/// </summary>
	public static bool IsAilve( Transform t)
	{
		MonoBehaviour tAction 	= getActionByTF(t);
		HeroAction ha 	= tAction as HeroAction;
		MonAction ma 	= tAction as MonAction;
		if(ha != null)
		{	// 一个被隐藏的Hero 是等于死亡状态的.
			return ha.hp>0 && !ha.hide;
		}else if(ma != null)
		{
			return ma.hp>0 && ma.enabled;
		}
		return false;
	}
	
	// tf是Center
	public static MonoBehaviour getActionByTF(Transform t)
	{	
		HeroAction ha = null;
		if(t.parent != null)
			ha = t.parent.GetComponent<HeroAction>();
		if(ha != null)
			return ha;
		
		MonAction ma = null;
		if(t.parent != null)
			ma = t.parent.GetComponent<MonAction>();
		if(ma != null)
			return ma;

		ha = t.GetComponent<HeroAction>();
		if(ha != null)
			return ha;
		ma = t.GetComponent<MonAction>();
		if(ma != null)
			return ma;
		
		if(ha == null && t.parent != null && t.parent.parent != null)
			ha = t.parent.parent.GetComponent<HeroAction>();
		if(ha != null)	// 吐火造成的伤害 属于调试类.
			return ha;
		
		if(ma == null && t.parent != null && t.parent.parent != null)
			ma = t.parent.parent.GetComponent<MonAction>();
		return ma;
	}

	public void setHurtMode(HurtMode mode, float normalHitPercentage, float skillHitPercentage)
	{
		_hurtMode = mode;
		_hurtPercentage = normalHitPercentage;
		_skillHurtPercentage = skillHitPercentage;
	}
	
	/// <summary>
	/// Single-percentage overload: skill hits use the same percentage as normal hits.
	/// </summary>
	public void setHurtMode(HurtMode mode, float normalHitPercentage = 1)
	{
		_hurtMode = mode;
		_hurtPercentage = normalHitPercentage;
		_skillHurtPercentage = _hurtPercentage;
	}
	
	/// <summary>
	/// Adds the frame time on every call, so it must be called once per frame; idling ends once
	/// more than bornIdleTime seconds have accumulated.
	/// </summary>
	protected bool bornIdleForAWhile()
	{
		_bornIdleTime += Time.deltaTime;
		return isBornIdleFinished();
	}
	
	protected bool isBornIdleFinished()
	{
		return _bornIdleTime > bornIdleTime;
	}

	protected void regardHeroAsEnemyIgnoringDistance()
	{
		HeroAction heroAction = DungeonSceneMan.instance.curHeroAction;	// 一定要锁定其他对象. 
		if(heroAction != null)
		{	// 自己主角设置为目标.
			setTargetEnemy( heroAction.center );
			AddHate(heroAction.id, 0);
		}
	}

	public float bornIdleTime = 1f;

	/// <summary>
	/// The find event is only sent when a target is set while none was held; switching targets or
	/// clearing to null sends nothing.
	/// </summary>
	public void setTargetEnemy(Transform target)
	{
		bool isFindNewTarget = this._targetEnemy == null && target != null;
		this._targetEnemy = target;
        if (isFindNewTarget)
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enemy_target_find", new string[] { "id", "team", "action" }, new object[] { _id, _teamid, this }));
	}

	/// <summary>
	/// Hate per unit id; a value of int.MaxValue marks a forced target that AddHate will not
	/// change.
	/// </summary>
	protected Dictionary<int, int> _hateList = new Dictionary<int, int>();

	/// <summary>
	/// Only live targets are accepted. Every previously forced entry is removed before the new
	/// target's id is pinned at int.MaxValue, so at most one target is forced at a time.
	/// </summary>
	public void setTargetEnemyForce(Transform target)
	{
		if(IsAilve(target))
		{
			// 清空原来固定对象.
			Dictionary<int, int>.KeyCollection keys = this._hateList.Keys;
			List<int> remoteKeys = new List<int>();
			foreach (int item in keys)
			{
				if(this._hateList[item] == int.MaxValue)
				{
					remoteKeys.Add(item);
				}
			}
			for(int i=0; i<remoteKeys.Count; i++)
			{
				this._hateList.Remove(remoteKeys[i]);
			}
			
			ActionBase ab = getActionByTF(target) as ActionBase;
			if(ab == null)
				return;
			
			int bId = ab.id;
			this._hateList[bId] = int.MaxValue;
			setTargetEnemy(ab.center);
		}
	}
	
    public float getHpRate()
    {
        // Fraction of health left, e.g. 250 of 1000 gives 0.25 for the life bar.
        return (float)_hp / (float)_hpMax;
    }

	// 血条.
	protected void updateLifeBar()
	{
		if(_lifeBar == null)
			return;
		_lifeBar.value = getHpRate();
		if(DungeonSceneMan.instance.worldCamera != null && cachTransform != null)
		{
			if(_lifeTF == null)
			{
				_lifeTF = _lifeBar.transform;
				_lifeParent = _lifeBar.transform.parent;	// UIPanel
			}
			// Places the bar two units above the unit, converted from screen pixels into the bar's
			// parent panel space.
			Vector2 v2 = DungeonSceneMan.instance.worldCamera.WorldToScreenPoint(cachTransform.position + new Vector3(0, 2, 0)); 
			v2 = NGUIMath.ScreenToParentPixels(v2, _lifeParent);
			_lifeTF.localPosition = new Vector3(v2.x, v2.y, 0);
		}
		
		// 护盾.
		if(_bufferShieldHp > 0)
		{
			if(this._shieldHPBar == null)
			{
				this._shieldHPBar   = DungeonSceneMan.instance.fightUI.addHpBar(2);
				_shiedBarTF = _shieldHPBar.transform;
			}

			_shiedBarTF.localPosition = _lifeTF.localPosition + _tmp1;
			_shieldHPBar.value = (float)_bufferShieldHp / (float)_bufferShieldMaxHp;
		}else
		{
			if(this._shieldHPBar != null)
				Destroy(this._shieldHPBar.gameObject);
		}
	}
	Transform _lifeParent;
	Transform _lifeTF;
	Transform _shiedBarTF;
	private Vector3 _tmp1 = new Vector3(0, -13, 0);
	public void addLifeBar(int type){
		if(_lifeBar == null)
			_lifeBar = DungeonSceneMan.instance.fightUI.addHpBar(type);
	}

	/// <summary>
	/// Ignored when this unit ignores hate or cannot hate. A new id starts at the given value, and
	/// existing entries grow unless they are pinned at int.MaxValue.
	/// </summary>
	public void AddHate(int id, int Val)
	{
		if (_ignoreHate || !canHate)
			return;
		if(_hateList.ContainsKey(id))
		{
			if(_hateList[id] < int.MaxValue)
			{
				_hateList[id] += Val;
			}
		}else{
			_hateList.Add(id, Val);
		}
	}
	
	/// <summary>
	/// Switches to the hit shader for 0.03 seconds; updateShader then restores the current colour.
	/// </summary>
	protected void showAttackedShader()
	{
		if(render == null)
			return;
		_render.material.shader = Shader.Find("Custom/BeAttacked");
		_attacedShaderEnd = Time.time + 0.03f;
	}
	
	/// <summary>
	/// Health and shield bars live under the UI, not this object, so they are destroyed here; the
	/// hurt effect is given its particle lifetime plus duration, or 3 seconds, to finish.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if(_lifeBar)
			Destroy(_lifeBar.gameObject);
		if(_shieldHPBar)
			Destroy(_shieldHPBar.gameObject);
		if(_hurtObj)
		{
			if(_hurtObj.particleSystem)
			{
				Destroy (_hurtObj, _hurtObj.particleSystem.startLifetime + _hurtObj.particleSystem.duration);
			}
			else
				Destroy(_hurtObj, 3);
		}
	}
	
	/// <summary>
	/// Above defence, damage is (attack - defence) times a roll of 90 to 99, times 0.00001, times
	/// powFactor and times the hit factor difference plus one. For example attack 200, defence 100,
	/// roll 95, powFactor 10000 and equal factors give 950. Otherwise it is a random 1 to lv - 1.
	/// Crits roll 1 to 9999, so critRate 2500 is about a quarter.
	/// </summary>
	protected int calRealDmg(int attack, int powFactor, int level, float critRate, out bool isCrit, float critHitFactor, float hitAddFactor)
	{
		int dmg =0;
		isCrit = false;
		if(attack > _defence && hitAddFactor > _hitSubFactor-1)
		{
			dmg = (int)((attack - _defence)* UnityEngine.Random.Range(90, 100) * 0.00001f * powFactor * (hitAddFactor - _hitSubFactor + 1) );
		}else
		{
			dmg = UnityEngine.Random.Range(1, this.lv);
		}
		// 判断爆击.
		
		isCrit = UnityEngine.Random.Range(1, 10000) <= critRate;
		if(isCrit)
		{
			dmg = (int)((float)dmg * critHitFactor);
		}
		return dmg;
	}
	
	protected float _forceIdleTime;
	protected float _forceDodgeTime;
	protected bool _forceAttacking;

	public bool forceAttacking
	{
		get { return _forceAttacking; }
	}
	
	/// <summary>
	/// Idle, attack and dodge modes exclude each other; each call clears the other two.
	/// </summary>
	public void forceIdle(float time)
	{
		_forceIdleTime	= time;
		_forceDodgeTime = 0;
		_forceAttacking = false;
	}
	
	public virtual void forceAttack(float time)
	{
		_forceIdleTime	= 0;
		_forceDodgeTime = 0;
		_forceAttacking = true;
	}

	public virtual void forceDodge(float time)
	{
		_forceDodgeTime = time;
		_forceIdleTime = 0;
		_forceAttacking = false;
		if (_navAgent.enabled)
			_navAgent.SetDestination(getADodgePoint());
	}
	
	private Transform _temp;
	/// <summary>
	/// Needs a target. A single scratch object is created once, placed at the enemy, turned to the
	/// enemy's facing plus a random yaw of up to 90 degrees either way, and moved forward by speed
	/// times dodge time; speed 3 for 2 seconds gives a point 6 units out.
	/// </summary>
	protected Vector3 getADodgePoint()
	{
		if(_temp == null)
			_temp = new GameObject("temp").transform;
		_temp.position = _targetEnemy.position;
		_temp.LookAt(this.transform.position);
		_temp.eulerAngles = this._targetEnemy.transform.eulerAngles;
		float angle = UnityEngine.Random.Range(-90f, 90f);
		_temp.Rotate(0, angle, 0);
		_temp.Translate(0, 0, _moveSpeed * _forceDodgeTime);
		return _temp.position;
	}
	
	/// <summary>
	/// Keeps facing the enemy while the dodge timer runs down; returns true once the time is used
	/// up or the unit has died.
	/// </summary>
	protected bool updateDodgingFinished()
	{
		if (_targetEnemy != null) {
			TransformUtil.rotateTo(transform, _targetEnemy.position);
		}
		_forceDodgeTime -= Time.deltaTime;
		if(_forceDodgeTime > 0 && _hp > 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True when no skill is queued, with -1 meaning none.
	/// </summary>
	protected bool isForcedSkillOk()
	{
		return _nextSkill == -1;
	}

	public virtual void CalProperty()
	{
	}
	protected VariationConfig _variationConfig;
	/// <summary>
	/// Type 0 means no variation. The variation's stat bonuses are applied before CalProperty
	/// recomputes the derived values, and then the shared effect prefab is attached at the unit's
	/// origin when it has been loaded.
	/// </summary>
	public virtual void setVariationType(int variationType)
	{
		if(variationType == 0)
			return;
		DealWithVariation(GameData.instance.configData.getVariationConfigByType(variationType));
		CalProperty();
		GameObject effPrefab = ResManager.instance.getRes("variationEffect") as GameObject;
		if(effPrefab != null)
		{
			GameObject effObj = Instantiate(effPrefab) as GameObject;
			effObj.transform.parent = transform;
			effObj.transform.localPosition = Vector3.zero;
		}
    }

	/// <summary>
	/// Returns a multiplier from the variation's percentage bonus for a stat type, e.g. 30 gives
	/// 1.3; in arena matches, or without a matching config, it is 1.
	/// </summary>
	protected float getVariationValueUp(int variationType)
	{
		if(DungeonSceneMan.instance.currentMode == MatchMode.Arena || _variationConfig == null || _variationConfig.valueUp == null)
			return 1f;
		for(int i=0;i<_variationConfig.valueUp.Length;i++){
			int k=_variationConfig.valueUp[i][0];
			if(k==variationType)
				return _variationConfig.valueUp[i][1]/100f+1f;
		}
		return 1f;
	}
	
	/// <summary>
	/// Each valueUp entry is a pair of stat type and percentage. Integer stats add the truncated
	/// gain, so crit rate gains are truncated too, while speed keeps its fraction; unknown types
	/// are skipped.
	/// </summary>
	private void DealWithVariation(VariationConfig variation)
	{
		_variationConfig = variation;
		if(variation == null || variation.valueUp == null)
			return;
		
		for(int i=0; i<variation.valueUp.Length; i++)
		{
			int valueType = variation.valueUp[i][0];
			float rate = variation.valueUp[i][1] / 100f;
			switch(valueType)
			{
			case VARIATION_TYPE_HP:	// hp
				_hpMax += (int)(_hpMax * rate);
				break;
			case VARIATION_TYPE_DEF:	// def
				_defence += (int)(_defence * rate);
				break;
			case VARIATION_TYPE_ATT:	// att
				_attack += (int)(_attack * rate);
				break;
			case VARIATION_TYPE_CRITICAL:	// 暴击率
				this._critRate += (int)(this._critRate * rate);
				break;
			case VARIATION_TYPE_SPEED:
				this._moveSpeed += this._moveSpeed * rate;
				break;
			default:
				break;
			}
		}
	}
	
	protected const int VARIATION_TYPE_HP = 1;
	protected const int VARIATION_TYPE_DEF = 2;
	protected const int VARIATION_TYPE_ATT = 3;
	protected const int VARIATION_TYPE_CRITICAL = 4;
	protected const int VARIATION_TYPE_SPEED = 5;
}
