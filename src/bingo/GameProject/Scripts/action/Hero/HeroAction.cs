/*
 * Drives one hero on the battlefield, either as a player role or as hero data, optionally reused
 * as a monster. The init methods load the stats, skills, model, nav agent and weapons. After that,
 * every Update takes one of three branches (AI, remote "other", or the local player) and then runs
 * updateFSM, a small integer state machine where 1 is idle, 3 is shooting, 4 is casting and 5 is
 * dead. CalProperty rebuilds the stats from data, passive skills, buffs and the per-mille
 * powRate/speedRate, then pushes the results to the nav agent, animator and weapons. Damage
 * arrives through normalHit, SkillHit, BuffHurt, queued remote damage or particle collisions and
 * ends in do_hurt, which handles invincibility, shields, passive reflection and death. AI
 * targeting picks from a hate list keyed by unit id, while the local player picks the nearest unit
 * within scan range.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HeroAction : ActionBase
{
	// attack state
	private const int NORMAL_ATATCK = 1;
	private const int SKILL_ATTACK = 2;

	/// <summary>
	/// 服务器控制标记 ： 服务器hurt控制
	/// </summary>
	public bool hurtByServer = false;
	/// <summary>
	/// 服务器控制标记 ： 服务器die控制
	/// </summary>
	public bool dieByServer = false;

	/// <summary>
	/// Copied onto any SkillAction owned by a HeroAction when its particles hit this hero in
	/// OnParticleCollision.
	/// </summary>
	public bool canSkillHealOther = true;

	private HeroData _heroData;

	/// <summary>
	/// Created at the end of init from the buff controller, id, attack and level, reconfigured by
	/// useMonsterConfig, ticked in Update for AI and local heroes, and paused and resumed with the
	/// hero.
	/// </summary>
	private BuffTriggerByTime _rageBuff;
	
	/// <summary>
	/// Holds the hp value from just before the most recent hit applied in do_hurt.
	/// </summary>
	private int _lastHp = 0;

	/// <summary>
	/// hp for call friend
	/// </summary>
	private int _callFriendHp = 0;

	/// <summary>
	/// Raw crit value from data or passives; CalProperty turns it into _critRate, which is on a
	/// 10000 scale.
	/// </summary>
	private float _crit;
	/// <summary>
	/// speed
	/// </summary>
	private float _speed = 0;

	/// <summary>
	/// 测试是否可见
	/// </summary>
	private RaycastHit _sightHit;

	/// <summary>
	/// FSM state read by updateFSM: 1 idle, 3 shoot, 4 casting, 5 dead; changeState never leaves 5.
	/// </summary>
	private int _state = 1;

	/// <summary>
	/// Last joystick direction after camera rotation, set by getControlAngel.
	/// </summary>
	private Vector3 _move;

	/// <summary>
	/// Set by initWeapon from the main weapon's shootDelay, or to 1000 when the main weapon has no
	/// data.
	/// </summary>
	private float _shootInterval = 0.3f;
	private bool _isShoot;

	private float _lastShootTime = 0;

	private Transform _rightHand;
	private Transform _rightUpArm;

	/// <summary>
	/// Hysteresis flag for the floating assistant gun: set once the gun is 0.8 or more from its
	/// bind point, cleared when it is back within 0.1.
	/// </summary>
	private bool _isAssitClosing;

	private Transform _leftHand;
	private Transform _leftUpArm;

	/// <summary>
	/// Optional "weaponBind" node on the model; when it is absent, getAssiteBindPos computes a
	/// fixed offset from the hero instead.
	/// </summary>
	private Transform _weaponBind;
	
	private Transform _body;

	private Transform _head;

	private Transform _mTransform;

	private Weapon _mainWeapon;

	private Weapon _assistantWeapon;

	private Weapon _currentWeapon;

	/// <summary>
	/// Created only for role-based heroes that have a current funnel, and destroyed in OnDestroy.
	/// </summary>
	private FunnelAction _funnel;

	/// <summary>
	/// the hero need lock target ? 临时
	/// </summary>
	private int _lockTarget;

	/// <summary>
	/// 记录了子弹藏起来的
	/// 默认是不藏起来
	/// </summary>
	private int _hideWeapon = 2;

	/// <summary>
	/// 目前的仇恨 
	/// 如果目前大于0 遇到更高的仇恨值切换目标，如果小于0 代表一定没有符合的目标。
	/// </summary>
	int _now_hate = -1;

	/// <summary>
	/// Chosen by init or SetAI; decides which Update branch runs and whether a DirectionModifier is
	/// attached.
	/// </summary>
	private bool _isAI = false;

	private float _lastAISkillTime = 0f;

	/// <summary>
	/// 如果为true则不存在任何伤害或者碰撞
	/// </summary>
	private bool _hide;

	/// <summary>
	/// Hero this AI follows: it shares targets and pulls the AI back once it is more than 4 units
	/// away.
	/// </summary>
	private HeroAction _masterHero;

	/// <summary>
	/// Skinned meshes of the current model, refreshed every time a model loads.
	/// </summary>
	private SkinnedMeshRenderer[] _meshs;

	/// <summary>
	/// The _constant config.
	/// </summary>
	private ConstantConfig _constantConfig;

	/// <summary>
	/// Particle effect parented to the hero; updateFSM plays it while _speed is above 0 and stops
	/// it otherwise.
	/// </summary>
	private ParticleSystem _runEffect;

	/// <summary>
	/// AI tuning (hp-triggered skills, skill delays, round movement); assign it through the ai
	/// property so the helper lists below get built.
	/// </summary>
	private AIConfig _ai;
	
	/// <summary>
	/// Per-mille multipliers applied at the end of CalProperty, where 1000 means unchanged; with
	/// powRate 1500, attack 200 becomes 300.
	/// </summary>
	private int _powRate = 1000;
	private int _speedRate = 1000;

	private int _attackState = NORMAL_ATATCK;

	/// <summary>
	/// Indices into _ai.skillCastHp whose hp trigger has not fired yet; ai_shoot removes each index
	/// when it fires, so each trigger fires once.
	/// </summary>
	private List<int> _aiUnCastSkillHp;
	
	/// <summary>
	/// Zero-based skill indices reserved for hp triggers; ai_skill never picks these at random.
	/// </summary>
	private List<int> _aiHpSkillIdx;
	

	/// <summary>
	/// Yaw in degrees for a remote hero's shooting direction; a negative value means no remote
	/// direction, and a value of 0 or more makes Update shoot.
	/// </summary>
	private float _otherShootEular = -1;

	/// <summary>
	/// Round-move state: countdown until a new random angle and range are chosen, then the chosen
	/// angle, range, move/stay toggle and its countdown.
	/// </summary>
	private float _aiMoveRoundTime;
	private float _aiMoveRoundRadian;
	private float _aiMoveRounRange;
	private bool _aiMoveRoundShoulMove;
	private float _aiMoveRoundMoveTiem;
	

	/// <summary>
	/// When false, autoShoot always sends shoot(false); do_die clears it.
	/// </summary>
	private bool _shootable = true;

	/// <summary>
	/// 自动替换更多的子弹
	/// 满弹时会替换满弹时间
	/// </summary>
	private float _fullFillTime = 5f;

	/// <summary>
	/// Helper transform created lazily by getAiMoveRoundPos and reused to compute round-move
	/// points.
	/// </summary>
	private Transform _aiMoveRoundTmp;

	/// <summary>
	/// 允许自动切换枪[此时间重置时为]
	/// </summary>
	private float _lastChangeInterval = 5f;

	/// <summary>
	/// 英雄技能的ai发射延迟
	/// </summary>
	private float _aiSkillReadyDelay = 0f;

	/// <summary>
	/// Used whenever _heroData is null: it supplies stats, skill ids, weapons, the funnel, model
	/// name, wings and skin.
	/// </summary>
	private PlayerRoleData _roleData;

	private bool _isOther;

	/// <summary>
	/// Attached only to player-controlled heroes; do_shoot and gunshoot use it for angle-based
	/// aiming while the rotation joystick is in use.
	/// </summary>
	private DirectionModifier _directionModifier;

	/// <summary>
	/// Set by useMonsterConfig; together with an ActionSequenceController this enables sequence
	/// mode (isInAISequenceMode).
	/// </summary>
	private bool _isMon;
	private MonsterConfig _monsterConfig;

	public HeroAction(){
	}

	public int state {
		get {
			return _state;
		}
	}

	public bool isShoot {
		get {
			return _isShoot;
		}
	}

	public bool isAI{
		get {
			return _isAI;
		}
	} 

	public PlayerRoleData roleData {
		get {
			return _roleData;
		}
	}

	public bool isOther {
		get {
			return _isOther;
		}
		set {
			_isOther = value;
		}
	}

	public float otherShootEular {
		get {
			return _otherShootEular;
		}
		set {
			_otherShootEular = value;
		}
	} 

	public HeroData heroData {
		get {
			return _heroData;
		}
	}

	/// <summary>
	/// Gets or sets the attack.
	/// </summary>
	/// <value>The attack.</value>
	public AIConfig ai {
		get{
			return _ai;
		}
		// Rebuilds both helper lists. Each skillCastHp row is [hp threshold on a 0..1000 scale,
		// one-based skill index], so the row {500, 2} adds its row index to _aiUnCastSkillHp and
		// reserves skill index 1. A skill index repeated across rows is stored once.
		set{
			_ai = value;
			_aiUnCastSkillHp = new List<int>();
			_aiHpSkillIdx = new List<int>();
			for (int i = 0; i < _ai.skillCastHp.Length; i++) {
				_aiUnCastSkillHp.Add(i);
				if(!_aiHpSkillIdx.Contains(_ai.skillCastHp[i][1] - 1)){
					_aiHpSkillIdx.Add(_ai.skillCastHp[i][1] - 1);
				}
			}
		}
	}
	public HeroAction masterHero {
		get {
			return _masterHero;
		}
		set {
			_masterHero = value;
		}
	}
	/// <summary>
	/// Gets or sets the max hp.
	/// </summary>
	/// <value>The max hp.</value>
	public int hpMax {
		get{
			return _hpMax;
		}
		// Setting the maximum also refills current hp; the next CalProperty call recomputes _hpMax
		// from data.
		set{
			_hp = value;
			_hpMax = value;
		}
	}
	public int powRate {
		get {
			return _powRate;
		}
		// Each assignment recomputes every stat immediately through CalProperty.
		set {
			_powRate = value;
			CalProperty ();
			
		}
	}
	public int speedRate {
		get {
			return _speedRate;
		}
		// Like powRate, this triggers a full CalProperty; only movement speed, and through it the
		// animator speed, is scaled.
		set {
			_speedRate = value;
			CalProperty ();
		}
	}
	public Weapon assitsWeapon{
		get {
			return _assistantWeapon;
		}
	}


	/// <summary>
	/// When true, do_hurt ignores all damage.
	/// </summary>
	public bool hide {
		get {
			return _hide;
		}
		set {
			_hide = value;
		}
	}

	public void init(int heroID, bool isAI,int teamid,PlayerRoleData role, int attackGroup = 0)
	{
		// Clones the player's hero, then passes another clone to the main overload, which stores
		// that second copy as _heroData.
		_mTransform = transform;
		_heroData = GameData.instance.myPlayer.getHeroByID(heroID).clone();
		init(_heroData.clone(), isAI, teamid, role, attackGroup);
	}

	public void init(HeroData data, bool isAI, int teamid,PlayerRoleData role, int attackGroup = 0)
	{	
		// Step order matters. _constantConfig must be set before initConfig because CalProperty
		// reads moveSpeed. Skills must be set up before initConfig so passives count. loadModel
		// must run before initWeapon, which parents guns to the hands and sets animator
		// parameters. _rageBuff comes last because it reads _attack and _lv.
		this.bornIdleTime = GameData.instance.configData.getConstant().bornIdleTime;
		_heroData = data;
		_roleData = role;
		_mTransform = transform;
		_attackGroupIndex = attackGroup;
		_isAI = isAI;
		// Only player-controlled heroes get a DirectionModifier for joystick aiming.
		if(!_isAI){
			_directionModifier = this.gameObject.AddComponent<DirectionModifier>();
		}
		_ai = null;
		_teamid = teamid;
		_constantConfig = GameData.instance.configData.getConstant();
		_scanRange = _constantConfig.autoScane;
		_autoShotRange = _constantConfig.autoShootRange;
		// Hero data supplies its current active and passive skills directly; role data returns two
		// arrays each, passed as the two arguments.
		if(_heroData != null){
			this.initSkill(_heroData.curASkill, null);
			this.initPassSkill(_heroData.curPSkill, null);
		}else{
			int[][] skillIDs = _roleData.getCurSkillIDS();
			this.initSkill(skillIDs[0], skillIDs[1]);
			int[][] pSkillIDs = _roleData.getCurPSkillIDS();
			this.initPassSkill(pSkillIDs[0], pSkillIDs[1]);
		}
		initConfig(data);
		loadModel();
		setupNavAgent();
		initWeapon();
		playBornEffect();
		_rageBuff = new BuffTriggerByTime(_buffController, 1001, _id, _attack, _lv);
		
	}
	
	/// <summary>
	/// Switching to player control adds a DirectionModifier once; switching back to AI leaves the
	/// existing one in place.
	/// </summary>
	public void SetAI (bool isAI) {
		_isAI = isAI;
		if(!_isAI && _directionModifier == null){
			_directionModifier = this.gameObject.AddComponent<DirectionModifier>();
		}
	}

	public void playBornEffect(){
		Object obj = ResManager.instance.getRes("effect901") as Object;
		Instantiate(obj, _mTransform.position, _mTransform.rotation);
	}
	
	private void initConfig(int heroID){
		// Looks the hero up by id without cloning, unlike the public init.
		_heroData = GameData.instance.myPlayer.getHeroByID(heroID);
		initConfig(_heroData);
	}

	private void initConfig(HeroData data){
		_heroData = data;
		// Each call adds a BuffController component, computes stats and starts the hero at full
		// hp.
		_buffController = gameObject.AddComponent<BuffController>();
		_buffController.Init(this);
		if(_heroData != null){
			_id = _heroData.id;
			_lv = _heroData.level;
		}else{
			_id = _roleData.rid;
			_lv = _roleData.lv;
		}
		CalProperty();
		_hp = _hpMax;
		_lastHp = _hp;
	}

	public void useMonID(int id){
		// Replaces the id that hate lists, skill casts and events use to identify this unit.
		_id = id;
	}

	public override bool isBoss{
		get{
			// True only when a monster config with type 2 has been applied.
			if(_monsterConfig == null){
				return false;
			}
			return _monsterConfig.type == 2;
		}
	}

	public void useMonsterConfig(MonsterConfig config){
		// Needs init to have run first, since it uses _mainWeapon, _mTransform and _rageBuff. The
		// hp, level and crit rate from the config are written after CalProperty; a later
		// CalProperty call rewrites _hpMax and _critRate from hero or role data.
		_isMon = true;
		_monsterConfig = config;
		_mainWeapon.setShootInterval(config.attackInterval);
		if(config.bulletID > 0){
			_mainWeapon.setBullet(config.bulletID);
		}
		// Multiplies the current scale, so calling this twice compounds it.
		_mTransform.localScale *= config.scale;
		_rageBuff.initByConfigArray(config.wild);
		CalProperty ();
		if(_heroData != null){
			_heroData.isUseAsMon = true;
			_heroData.setMonAttack(config.attack);
		}
		_hpMax = config.hp;
		_hp = _hpMax;
		_lv = config.lv;
		_critRate = config.crticalRate;
		// An action list adds a sequence controller, and from then on ai_shoot and do_shoot follow
		// sequence mode.
		if(config.actions != null && config.actions.Length > 0){
			ActionSequenceController con = this.gameObject.AddComponent<ActionSequenceController>();
			con.init(config.actions);
		}
		// Sets the rate field directly, without CalProperty, and resets each gun's own power rate.
		_powRate = 1000;
		if(_mainWeapon != null){
			if(_mainWeapon.rightGun != null){
				_mainWeapon.rightGun.resetPowerRate();
			}
			if(_mainWeapon.leftGun != null){
				_mainWeapon.leftGun.resetPowerRate();
			}
		}
	}

	public override void CalProperty(){
		//reset
		_currentColor = Color.white;
		_ignoreAttack = 0;
		_buffLocked = false;
		if(_heroData != null){
			// For example, life 1000 with enhance 0.2, attAndDefAdd 0.1 and variation 1 gives 1000
			// × 1.3 = 1300.
			_hpMax = (int)(_heroData.life * (1 + _enhanceRate + _attAndDefAddRate) * getVariationValueUp(1));
			// The call-friend threshold is 10% of max hp but at least 1: 1300 gives 130, and 5
			// gives 1.
			_callFriendHp = Mathf.Max((int)(_hpMax * 0.1), 1);
			_attack = (int)(_heroData.attack * (1 + _enhanceRate + _attAndDefAddRate) * getVariationValueUp(3));
			_defence = (int)(_heroData.defense * (1 + _enhanceRate) * getVariationValueUp(2));
			_crit = _heroData.crit;
			// calCritRate's result is scaled by 10000, so _critRate is compared on a 10000 scale.
			_critRate = PlayerRoleData.calCritRate(_crit) * 10000 * getVariationValueUp(1);
			_critHitFactor = 1.5f;
			_hitAddFactor = 0;
			_hitSubFactor = 0;
		}else{
			_hpMax = (int)(_roleData.hp * (1 + _enhanceRate + _attAndDefAddRate));
			_callFriendHp = Mathf.Max((int)(_hpMax * 0.1), 1);
			_attack = _roleData.att;
			_defence = (int)(_roleData.def * (1 + _enhanceRate));
			_crit = _roleData.crit;
			_critRate = PlayerRoleData.calCritRate(_crit) * 10000 ;
			_critHitFactor = _roleData.critHitFactor;
			_hitAddFactor = _roleData.hitAddFactor;
			_hitSubFactor = _roleData.hitSubFactor;
		}
		_moveSpeed = _constantConfig.moveSpeed;

		//calculate passive skill
		if(_heroData != null){
			calPassiveSkill();
		}
		CalBuffProperty();

		// A buff that forbids skills cancels a cast in progress; dizziness forces idle.
		// changeState keeps a dead hero dead.
		if(_state == 4 && !buffCanSkill()){
			Debug.Log("cut skill");
			changeState(1);
			skillOver();
		}else if(_dizzy){
			changeState(1);
		}

		// Integer division truncates: attack 333 at powRate 1500 gives 499. Crit rate is then
		// recomputed from the scaled crit; crit 2500 gives 25000000 / (2500 + 2550) ≈ 4950.
		if(_powRate != 1000){
			_hpMax = _hpMax * _powRate / 1000;
			_attack = _attack * _powRate / 1000;
			_defence = _defence * _powRate / 1000;
			_crit = _crit * _powRate / 1000;
			_critRate = _crit * 10000 / (2500 + 1.02f * _crit);
		}
		// Float division: speedRate 500 halves the move speed.
		if(_speedRate != 1000){
			_moveSpeed = _moveSpeed * _speedRate / 1000f;
		}
		//外加的移动速度
		_moveSpeed += _walkStraightSpeedAdd;
		// A movement-blocking buff sets speed to 0, which also sets the animator speed below to 0.
		if(!buffCanMove()){
			_moveSpeed = 0;
		}
		SetColor(_currentColor);
		if(_navAgent != null)
			_navAgent.speed = _moveSpeed;
		if(_animator != null)
			_animator.speed = _moveSpeed / _constantConfig.animiMoveSpeedFactor;
		if(_mainWeapon != null && _mainWeapon.data != null){
			_mainWeapon.updatePropty();
		}
		if(_assistantWeapon != null && _assistantWeapon.data != null){
			_assistantWeapon.updatePropty();
		}
	}

	private void calPassiveSkill(){
		// For every passive, applies its skill2 and then each sub-skill at the parent passive's
		// level.
		if(_passSkills == null){
			return;
		}
		for (int i = 0; i < _passSkills.Count; i++) {
			PassiveSkill temp = _passSkills[i].skill2;
			if(temp == null){
				continue;
			}
			calPassiveSkillDetail(temp, _passSkills[i].lv);
			if(temp.subSkill != null){
				for (int j = 0; j < temp.subSkill.Length; j++) {
					PassiveSkill skill = GameData.instance.configData.getPassiveSkill(temp.subSkill[j]);
					calPassiveSkillDetail(skill, _passSkills[i].lv);
				}
			}
		}
	}

	private void calPassiveSkillDetail(PassiveSkill skill, int lv){
		// The value grows per level above 1: val 10, growVal 2, lv 3 gives 14. Type 1 affects
		// attack, 2 defence, 3 max hp, 4 crit; other types change nothing here.
		float val = skill.val + (lv - 1) * skill.growVal;
		switch (skill.type) {
		case 1:
			CalVal(ref _attack, skill.calType, val);
			break;
		case 2:
			CalVal(ref _defence, skill.calType, val);
			break;
		case 3:
			CalVal(ref _hpMax, skill.calType, val);
			// Lowering max hp also clamps current hp and refreshes the hero hp UI.
			_hp = Mathf.Min(_hp, _hpMax);
			DungeonSceneMan.instance.fightUI.updateHeroHP();
			break;
		case 4:
			CalVal(ref _crit, skill.calType, val);
			break;
		default:
			break;
		}
	}
	
	
	/// <summary>
	/// 受到被动技能影响的血量
	/// (治疗前使用)
	/// </summary>
	public static int calPassiveSkillHP(int[] skillIDs, int hp){
		// Applies only type-3 passives, using their base val with no level growth; a null id array
		// returns hp unchanged, and unknown ids are skipped.
		int hpV = hp;
		if(skillIDs == null){
			return hpV;
		}
		foreach (int id in skillIDs) {
			PassiveSkill temp = GameData.instance.configData.getPassiveSkill(id);
			if(temp == null){
				continue;
			}
			if(temp.type == 3){
				ActionBase.calVStatic(ref hpV, temp.calType, temp.val);
			}
		}
		return hpV;
	}

	private void setupNavAgent(){
		// The very high acceleration lets the agent reach full speed almost at once. The radius is
		// 1.5 times the default, and automatic repathing is off.
		_navAgent = gameObject.AddComponent<NavMeshAgent>();
		_navAgent.walkableMask = 15;
		_navAgent.angularSpeed = _constantConfig.spinSpped;
		_navAgent.speed = _moveSpeed;
		_navAgent.stoppingDistance = 2;
		_navAgent.acceleration = 10000f;
		_navAgent.radius = _navAgent.radius * 1.5f;
		_navAgent.autoRepath = false;
	}

	public void changeGun(int idx){
	}

	public void shoot(bool isShoot){
		// Only records the request; do_idle and do_shoot act on it in the next FSM tick.
		_isShoot = isShoot;
	}

	public void normalHit(int belongid, int attack, int powFactor, int level, float critRate, float critHitFactor, float hitAddFactor, ActionBase owner){
		// When the server owns damage, local hits are ignored entirely.
		if(hurtByServer){
			return;
		}
		if(_hurtMode == HurtMode.ByPercentage){
			// Percentage mode ignores attack: hpMax 1000 at 3% deals ceil(30) = 30, never a crit.
			int dmg = (int)Mathf.Ceil(_hpMax * _hurtPercentage / 100f);
			do_hurt(dmg, false, owner);
			AddHate(belongid, dmg);
		}else{
			SkillHit(belongid, attack, powFactor, level, critRate, critHitFactor, hitAddFactor, owner);
		}
	}

	/// <summary>
	/// Hited the specified atker and def.
	/// </summary>
	public int SkillHit(int belongid, int attack, int powFactor, int level,
	                    float critRate, float critHitFactor, float hitAddFactor, ActionBase owner){
		bool isCrit;
		// Damage is computed before the server check, so the caller always gets a value even when
		// nothing is applied.
		int dmg = calRealDmg(attack, powFactor, level, critRate, out isCrit, critHitFactor, hitAddFactor);
		if(hurtByServer){
			return dmg;
		}
		if(_hurtMode == HurtMode.ByPercentage){
			// Percentage mode replaces the computed damage with a share of max hp and drops the
			// crit; hate is added with whatever damage was used.
			dmg = (int)Mathf.Ceil(_hpMax * _skillHurtPercentage / 100f);
			do_hurt(dmg, false, owner);
		}else{
			do_hurt(dmg, isCrit, owner);
		}
		AddHate(belongid, dmg);
		return dmg;
	}

	/// <summary>
	/// Skills the heal.
	/// </summary>
	/// <param name="_att">Att.</param>
	/// <param name="powFactor">Pow factor.</param>
	/// <param name="level">Level.</param>
	public void SkillHeal(int _id, int _att, int powFactor, int level){
		// Heal = attack × powFactor / 1000 plus a random 0.._lv-1 (the upper bound of the int
		// Random.Range is excluded): att 500 and powFactor 1200 give 600 plus the random bonus.
		int dmg = (int)(_att * powFactor * 0.001f) + Random.Range(0, _lv);
		healBeforeCheckType(dmg);
	}
	
	public void buffHeal(float val){
		// val is a percent of this hero's own attack: attack 400 and val 25 give 100 plus a random
		// level bonus; results of 0 or less are dropped.
		int dmg = (int)(_attack * val * 0.01f + Random.Range(0, _lv));
		if(dmg > 0){
			healBeforeCheckType(dmg);
		}
	}
	
	public void boundHeal(int healnum){
		healBeforeCheckType(healnum);
	}
	
	public void healByPercentage(int percentage){
		// Integer percent of max hp: 1234 at 10 gives 123.
		int healNum = _hpMax * percentage / 100;
		healBeforeCheckType(healNum);
	}
	
	public void healBeforeCheckType(int num){
		// Depending on the scene type, team and PvP AI flag, the amount is sent to the server
		// (using different message ids for role and hero) instead of being applied here;
		// everything else heals locally.
		if(DungeonSceneMan.instance.curType == 14){
			//公会治疗
			NetManager.instance.sendProtoParamsByLoading(1416u, false, id, num);
		}else if(DungeonSceneMan.instance.curType == 12
			&& _teamid == 0 && !PvPTimeController.instance.isFightAI){
			if(_roleData != null){
				NetManager.instance.sendProtoParamsByLoading(1168u, false, num);
			}else if(_heroData != null){
				NetManager.instance.sendProtoParamsByLoading(1180u, false, num);
			}
		}else{
			heal(num);
		}
	}

	public void playHealNum(int num) {
		if (_healObj && _mTransform){
			Instantiate(_healObj, _mTransform.position, _mTransform.rotation);
		}
		DungeonSceneMan.instance.fightNum.playStr(num.ToString(), _center.position, FightNumManager.Type.ActorHpAdd);

	}

	public void heal(int num, bool withEffect = false){
		// The lower clamp bound is current hp, so a negative amount never lowers hp. With hp 90,
		// max 100 and num 30, the result is 100, while the number shown is still 30.
		_hp = Mathf.Clamp(_hp + num, _hp, _hpMax);
		Debug.Log(num);
		if (withEffect){
			Instantiate(_healObj, _mTransform.position, _mTransform.rotation);
			ParticleSystem healEffect = EffectMan.getEffect("effect1004");
			healEffect.transform.parent = transform;
			healEffect.transform.localPosition = Vector3.zero;
			healEffect.Play();
		}
		if(num > 0){
			playHealNum(num);
		}
		// Also refreshes the life bar for this team.
		addLifeBar(teamid);
		
	}
	
	public void BuffHurt(int belongid, int att, float val, int level, int type, ActionBase owner){
		if(hurtByServer){
			return;
		}
		int dmg = 0;
		// Type 10 deals a percent of max hp. Otherwise the damage is (att - def) × roll(90..99) /
		// 10000 × val + level: att 300, def 100, roll 95 and val 100 give 190 + level. When att
		// does not exceed defence, the damage is a random 1..level-1.
		if(type == 10){
			dmg = (int)(_hpMax * val / 100);
		} else if(att > _defence){
			dmg = (int)((att - _defence) * UnityEngine.Random.Range(90, 100) * 0.0001 * val + level);
		}else{
			dmg = UnityEngine.Random.Range(1, level);
		}
		
		do_hurt(dmg, false, owner);	
		AddHate(belongid, dmg);
	}
	
	void OnParticleCollision(GameObject go){
		// Each hero's layer is set to "team" + teamid, so particles from the same layer never
		// hurt.
		if(go.layer == gameObject.layer){
			return;
		}
		// Particle objects named with "Bullet" deal damage through their bullet component; any
		// other object counts only if it is a skill with effect area 7.
		if(go.name.Contains("Bullet")){
			bulletAction bullet = go.GetComponent<bulletAction>();
			if(bullet != null){
				bullet.GetHurt(this);
			}
		}else{
			SkillAction skill = go.GetComponent<SkillAction>();
			if(skill){
				if(skill.owner && skill.owner is HeroAction){
					skill.canSkillHealOther = ((HeroAction)skill.owner).canSkillHealOther;
				}
				if(skill._data.effectArea == 7){
					skill.SkillEffect (this, skill._data);
				}
			}
		}
	}
	

	/// <summary>
	/// Do_s the hurt.
	/// </summary>
	/// <param name="Hurt">Hurt.</param>
	public void do_hurt(int Hurt, bool isCrit, ActionBase owner, bool isRebound = false)
	{
		// The life bar is refreshed before any early return, so it appears even for blocked hits.
		// The checks then run in order: dead flag, invincibility, hidden, and the buff
		// controller's own damage check.
		addLifeBar(teamid);
		if (_isDady)
			return;

		//Buff无敌
		if(_ignoreAttack != 0){
			return;
		}
		if(_hide){
			return;
		}
		if(_buffController.CheckDmg(Hurt)){
			return;
		}
		//被动技能的效果
		if(_roleData != null){
			// Passive procs apply only to role-based heroes. The chance is out of 1000, using rate
			// + growRate × lv: rate 100, growRate 10 and lv 5 give 150/1000.
			for (int i = 0; i < _passSkills.Count; i++) {
				if(_passSkills[i].skill2 == null){
					continue;
				}
				PassiveSkill skill = _passSkills[i].skill2;
				int lv = _passSkills[i].lv;
				int percent = skill.rate + skill.growRate * lv;
				if(CollectionUtil.hitInRandom(percent, 1000)){
					if(skill.type == 5 && !isRebound && owner != null){
						// Reflects the extra damage produced by the passive formula: with a 200
						// hit turned into 240, 40 goes back to the attacker, capped at maxBound +
						// lv × growMaxBound. The rebound flag stops two heroes from reflecting at
						// each other forever.
						int val = Hurt;
						CalVal(ref val, skill.calType, skill.val + (lv - 1) * skill.growVal);
						val = val - Hurt;
						int limit = skill.maxBound + lv * skill.growMaxBound;
						if(val > limit){
							val = limit;
						}
						if(owner is MonAction){
							(owner as MonAction).do_hurt(val, false, this);
						}else if(owner is HeroAction){
							(owner as HeroAction).do_hurt(val, false, this, true);
						}
					}
					if(skill.type == 6){
						// The heal equals the passive formula applied to max hp minus max hp
						// itself, for example 1000 turned into 1050 heals 50.
						int val = _hpMax;
						CalVal(ref val, skill.calType, skill.val + (lv - 1) * skill.growVal);
						boundHeal(val - _hpMax);
					}
					// Effects in _wEff are matched to passives by index.
					if(i < _wEff.Length && _wEff[i] != null){
						_wEff[i].Play();
					}
				}
			}
		}
		int temp = Hurt;
		// The shield absorbs first. Shield 50 and hit 80 leave -30, so the type 6 buff is removed
		// and 30 gets through; shield 50 and hit 30 leave 20 and nothing gets through.
		if(_bufferShieldHp > 0){
			_bufferShieldHp -= temp;
			if(_bufferShieldHp <= 0){
				_buffController.removeBuffByType(6);
				temp = -_bufferShieldHp;
			}else {
				temp = 0;
			}
		}
		if(temp <= 0) {
			return;
		}
		FightNumManager.Type typeT = FightNumManager.Type.ActorHit;
		if(_teamid != 0)
			typeT = FightNumManager.Type.ActorHit2;
		if(isCrit){
			typeT = FightNumManager.Type.ActorCritHit;
		}
		// In this scene-type, team-0, non-AI case only the number is shown; hp is not reduced
		// locally.
		if(DungeonSceneMan.instance.curType == 12 && !PvPTimeController.instance.isFightAI
			&& _teamid == 0){
			DungeonSceneMan.instance.fightNum.playStr((isCrit ? "bao" : string.Empty) + temp, _center.position + Vector3.up, typeT);
			return;
		}
		
		// Unity's overloaded == makes this true for an object that has already been destroyed.
		if(this == null){
			Debug.LogWarning("hero action is null");
			return;
		}
		DungeonSceneMan.instance.fightNum.playStr((isCrit ? "bao" : string.Empty) + temp, _center.position + Vector3.up, typeT);
		_lastHp = _hp;
		_hp -=temp;
		
		// The hurt event name depends on whether this hero is on the enemy team.
		if(_teamid != DungeonSceneMan.instance.enemyTeamID){
			EventSimpleParam evt = new EventSimpleParam("hero_hurt", temp);
			evt.dObjParams = new DynamicObj("action", this);
			MvcEventDispatcher.instance.dispatch(evt);						
		}else{
			MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enemy_hurt", 
			                                                          new DynamicObj(new string[]{"action", "hurt"}, new object[]{this, temp})));
		}
		_hp = Mathf.Max(0, _hp);
		DungeonSceneMan.instance.fightUI.updateHeroHP();
		if(_hurtObj != null){
			_hurtObj.particleSystem.Play(true);
		}
		
		// Team-1 damage in this scene type is reported to the PvP controller, along with whether
		// it would be lethal.
		if(DungeonSceneMan.instance.curType == 12 && _teamid == 1 
			&& !PvPTimeController.instance.isFightAI){
			PvPTimeController.instance.addMonDmg(this, temp, _hp <= 0);
		}
		
		if(_hp <= 0)
		{
			// A lethal hit leaves 1 hp when the server controls death, for remote heroes in scene
			// type 11, and for team 1 in scene type 12 outside AI fights; otherwise the hero dies
			// now.
			if(dieByServer){
				_hp = 1;
				return;
			}
			if(_isOther && DungeonSceneMan.instance.curType == 11){
				_hp = 1;
			}else if(DungeonSceneMan.instance.curType == 12 && _teamid == 1 
			         && !PvPTimeController.instance.isFightAI){
				_hp = 1;
			}else{
				setDieImmediately(0f);
			}
		}
	}
	
	public void setDieImmediately(float boomRate){
		// Turns off the collider and agent and moves straight to state 5; on the next updateFSM,
		// do_die performs the one-time death bookkeeping.
		gameObject.GetComponent<Collider>().enabled = false;
		if(_navAgent != null)
			_navAgent.enabled = false;
		if(_animator != null){
			_animator.speed = 1;
		}
		_speed = 0;
		_hp = 0;
		_state = 5;
		SetColor (Color.white);
		_attacedShaderEnd = 0;
		if(_lifeBar){
			GameObject.Destroy(_lifeBar.gameObject);
		}
	}

	public override void readyCastSkill(int idx){
		// Only queues the skill. do_idle sees _nextSkill and enters state 3, where the cast
		// happens once the hero faces its target.
		if(_skills[idx].canCast() && buffCanSkill()){
			_nextSkill = idx;
			_attackState = SKILL_ATTACK;
		}
	}

	private void loadModel(){
		UnityEngine.Object res = null;
		// The model name comes from hero config or role config.
		string heroModel = _heroData != null ? ("model_hero_" + _heroData.config.model) : ("model_hero_" + _roleData.roleConfig.model);
		res = ResManager.instance.getRes(heroModel) as Object;

		// A missing model is replaced at once by model_hero_0 while the real one is requested;
		// loadedModle then runs a second time and swaps the model.
		if (res == null) {
			res = ResManager.instance.getRes("model_hero_0") as Object;
			loadedModle(res, null);
			ResManager.instance.load(heroModel, loadedModle);
		}else {
			loadedModle(res, null);
		}

	}
	

	private void loadedModle(object res, object info){
		GameObject modelTemplate = res as GameObject;
		if (modelTemplate == null) {
			return;
		}
		// On a model swap, the guns are moved to the root first so Destroy(_model) does not take
		// them along; initModelBinds later reattaches them to the new hands.
		if (_model != null) {
			if(_mainWeapon != null && _mainWeapon.data != null){
				if(_mainWeapon.rightGun != null){
					_mainWeapon.rightGun.transform.parent = _mTransform;
				}
				if(_mainWeapon.leftGun != null){
					_mainWeapon.leftGun.transform.parent = _mTransform;
				}
			}
			Destroy(_model);
		}
		_model = Instantiate(modelTemplate) as GameObject;
		_model.transform.position = _mTransform.position;
		_model.transform.rotation = _mTransform.rotation;
		_model.transform.parent = _mTransform;
		// Every model gets the same global scale from the constant config.
		_model.transform.localScale = new Vector3(_constantConfig.modelScale[0], _constantConfig.modelScale[1], _constantConfig.modelScale[2]);
		_meshs = _model.GetComponentsInChildren<SkinnedMeshRenderer>();
		
        if (_model != null && _roleData != null)
        {
			WingData wingData = _roleData.curWingData;
			if(wingData != null) {
                MoveAction.setBackEffect(_roleData.currWingId, wingData.starLv, _model.transform);
            }
            MoveAction.setRoleSkin(_roleData.faceName, _model.transform);
        }
        

		_animator = _model.GetComponent<Animator>();

		_render = null;
		_render = render;

		// The shadow and the run effect are created once and survive model swaps; the shadow's
		// size follows the current mesh width.
		if (_shadowObj == null) {
			UnityEngine.Object res1 = ResManager.instance.getRes("shadow") as Object;
			GameObject shadowTemplate = Instantiate(res1, _mTransform.position, _mTransform.rotation) as GameObject;
			shadowTemplate.transform.Rotate(-90,0,0);
			shadowTemplate.transform.parent = _mTransform;
			_shadowObj = shadowTemplate;
		}
		_shadowObj.transform.localScale = _model.GetComponentInChildren<SkinnedMeshRenderer>().bounds.size.x * Vector3.one;

		if(_runEffect == null){
			GameObject effectRes = ResManager.instance.getRes("run_sand") as GameObject;
			GameObject effect = Instantiate(effectRes, _mTransform.position, _mTransform.rotation) as GameObject;
			effect.transform.Rotate(0,180,0);
			effect.transform.parent = _mTransform;
			_runEffect = effect.particleSystem;
			_runEffect.Stop();
		}
		setupPhysic();

		setupEffect();
		this.gameObject.tag = "Player";

		initModelBinds();
		// The team layer set here is what OnParticleCollision compares to ignore friendly
		// particles.
		NGUITools.SetLayer(gameObject, LayerMask.NameToLayer("team" + _teamid));
	}
	
	private void setupEffect(){
		if(_healObj == null){
			_healObj = ResManager.instance.getRes("effect903") as GameObject;
		}
		if(_hurtObj == null){
			_hurtObj = EffectMan.getEffect("renxingshouji").gameObject;
			_hurtObj.transform.parent = center;
			_hurtObj.transform.localPosition = Vector3.zero;
		}
	}
	
	private void setupPhysic(){
		// The "Center" child sits 0.5 above the root. It is used as the target point by other
		// units and as the anchor for damage numbers.
		if(_center == null){
			GameObject center = new GameObject("Center");
			center.transform.position = _mTransform.position + Vector3.up * 0.5f;
			center.transform.parent = _mTransform;
			_center = center.transform;
		}
		//碰撞体
		if(gameObject.GetComponent<SphereCollider>() == null){
			// The collider radius is p6[0] of common config 4, scaled when a monster config is
			// already set; its centre height is half of p6[1].
			CommonConfig common = GameData.instance.configData.getCommonConfig(4);//配全局配置新加的
			SphereCollider col = gameObject.AddComponent<SphereCollider>();
			if(_monsterConfig != null){
				col.radius = common.p6[0] * _monsterConfig.scale;
			}else{
				col.radius = common.p6[0];
			}
			col.center = new Vector3(0, common.p6[1] / 2,0);
			col.isTrigger = false;
		}
	}

	public override void resume(){
		// Restores the speeds saved by pause; a saved animator speed of 0 is not restored.
		base.resume();
		_rageBuff.resume();
		_speed = _lastSpeed;
		if(_lastAnimatorSpeed > 0){
			_animator.speed = _lastAnimatorSpeed;
		}
	}

	float _lastSpeed = 0;
	float _lastAnimatorSpeed = 0;
	public override void pause(){
		base.pause();
		// Only positive values are saved, so pausing twice does not overwrite them with 0.
		if(_speed > 0){
			_lastSpeed = _speed;
		}
		if(_animator.speed > 0){
			_lastAnimatorSpeed = _animator.speed;
		}
		_speed = 0;
		_animator.SetFloat("speed", 0f);
		_rageBuff.pause();
		//暂停后停止所有动作
		_animator.speed = 0;
	}
	
	protected virtual void Update(){
		// The life bar updates even while the hero is not running.
		updateLifeBar();
		if(!_isRunning){
			return;
		}
		base.Update();
		Transform lastTarget = _targetEnemy;
		if(_isAI){
			// Scene type 6 uses the PvP target search; every other type uses hate-based search.
			if(DungeonSceneMan.instance.curType != 6){
				if(!_dizzy)
					FindAIEnemy();
			}else{
				if(!_dizzy)
					FindPVPEnemy();
			}
		
			if(!_dizzy)
				updateAI();
			updateFSM();
			if(_rageBuff != null){
				_rageBuff.update(Time.deltaTime);
			}
		}else if(_isOther){
			if(_state != 5){
				updateDmgList();
				// A remote hero's walk-forward may turn it, so the saved facing is restored while
				// it has a target, is shooting or has its direction locked.
				Vector3 lastEuler = _mTransform.eulerAngles;
				if(!_isWalkStraighting && _lockPosition != 1 && !_buffLocked){
					updateWalkForward();
				}
				if(_targetEnemy != null || _state == 3 || _lockTarget == 1){
					_mTransform.eulerAngles = lastEuler;
				}
				// A remote hero shoots when its target is within auto-shoot range or a remote
				// shooting yaw is set, unless a buff forbids shooting.
				bool willShoot = false;
				if(_targetEnemy != null && (Vector3.Distance(_mTransform.position, _targetEnemy.position) <= _autoShotRange)){
					willShoot = true;
				}
				if(_otherShootEular >= 0){
					willShoot = true;
				}
				if(!buffCanShoot()){
					willShoot = false;
				}
				shoot(willShoot);
				if(_otherShootEular > 0){
					_mTransform.eulerAngles = new Vector3(0, _otherShootEular, 0);
				}
				updataMoveSpeed();
			}
			updateFSM();
		}else {
			FindEnemy();
			updateController();
			autoShoot();
			updateFSM();
			if(_rageBuff != null){
				_rageBuff.update(Time.deltaTime);
			}
		}
		updateAssistWeapon();
		// Raised on the frame the target goes from none to some.
		if(lastTarget == null && _targetEnemy != null){
			MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enemy_target_find", new string[]{"id", "team", "action"}, new object[]{_id, _teamid, this}));
		}
	}
	
	private void updateFSM(){
		// Runs the handler for the current state, then sends the state and speed to the animator
		// and toggles the run effect on speed.
		switch (_state) {
		case 1:
			do_idle();
			break;
		case 3:
			do_shoot();
			break;
		case 5:
			do_die();
			break;
		case 4:
			do_casting();
			break;
		default:
			break;
		}
		if(_animator != null){
			_animator.SetInteger("state", _state);
		}
		if(_lockPosition != 1 && buffCanMove() && _animator != null){
			_animator.SetFloat("speed", _speed);
		}
		//跑步特效
		if(_runEffect != null){
			if(_speed > 0){
				if(!_runEffect.isPlaying){
					_runEffect.Play();
				}
			}else{
				if(_runEffect.isPlaying){
					_runEffect.Stop();
				}
			}
		}
	}
	
	private void changeState(int state){
		// Death is sticky: no transition out of state 5 happens here.
		if(_state != 5){
			_state = state;
		}
	}

	private void do_idle(){
		if(_dizzy) return;
		
		if(_currentWeapon != null){
			// Aims the weapon at a point 6 units straight ahead.
			_currentWeapon.Aim(_mTransform.position + _mTransform.forward * 6.0f);
		}
		// Switches to shooting when a permitted shot or skill is pending.
		if(_isShoot && buffCanShoot() || (_nextSkill > -1 && buffCanSkill()))
		{
			_state = 3;
		}
		// Automatic enemy assignment waits until any forced idle time has run out and the born
		// idle period has passed.
		if(_forceIdleTime > 0){
			_forceIdleTime -= Time.deltaTime;
		}else{
			if(bornIdleForAWhile() && _targetEnemy == null && autoFindEnemy){
				regardHeroAsEnemyIgnoringDistance();
			}
		}
	}
	
	private void do_shoot(){
		// Requests that a buff forbids are dropped before anything else.
		if(_nextSkill > -1 && !buffCanSkill()){
			_nextSkill = -1;
		}
		if(_isShoot && !buffCanShoot()){
			_isShoot = false;
		}
		if(_isShoot || _nextSkill > -1){
			// Auto-aim path: the hero turns toward the target at 720°/s and acts only on the frame
			// it faces it; the method returns either way, so no shot is fired while turning.
			if(!rotationJoyStickHasInput()){
				if(_otherShootEular < 0 || !_isOther){
					if(autoRatation()){
						if(_nextSkill > -1){
							if(_currentWeapon != null && _targetEnemy != null){
								_currentWeapon.Aim(_targetEnemy.position);
							}
							// An AI keeps the skill pending until ShouldSkill accepts it.
							if(_isAI){
								if(this.ShouldSkill(_skills[_nextSkill])){
									castSkill(_nextSkill);
									_nextSkill = -1;
								}
							}else{
								castSkill(_nextSkill);
								_nextSkill = -1;
							}
						}else{
							// In sequence mode, a shot fires only when the sequence sets
							// _forceAttacking and the main weapon is ready.
							if(isInAISequenceMode()){
								if(_forceAttacking && _mainWeapon.canShoot()){
									gunshoot();
									_forceAttacking = false;
								}
							}else{
								gunshoot();
							}
						}
					}
					return;
				}
			}
			// Manual path, taken when the rotation joystick is active or a remote hero has a yaw:
			// the hero faces that direction and fires guns immediately, and a pending skill waits.
			if(_isOther){
				//更新主角朝向
				_mTransform.eulerAngles = new Vector3(0, _otherShootEular, 0);
			}else{
				_directionModifier.searchEnemyInAngle();
			}
			gunshoot();
		}else{
			_state = 1;
		}
	}
	
	public void otherShoot(ActionBase at, int dmg, int wp){
		// Queues the damage on the hit unit and makes it this hero's target.
		at.addDmgList(dmg);
		setTargetEnemy(at.center);
	}
	
	private void do_casting(){
		// Skills that lock position also stop an AI hero's nav agent.
		if(_lockPosition == 1 && _isAI){
			_navAgent.Stop();
		}
		// After the pre-delay, the hero may keep turning to its target and dash forward at the
		// skill's move speed until the cast is over; during the pre-delay it waits for the
		// deadline and then creates the skill.
		if(!_iscastPre){
			if(_lockTarget == 1){
				autoRatation();
			}
			if(_skillMoveSpeed != 0){
				_mTransform.Translate(_mTransform.forward * Time.deltaTime * _skillMoveSpeed, Space.World);
			}
			if(isLastCastOver()){
				skillOver();
			}
		}else if(Time.time >= _castSkillPresEndTime){
			_iscastPre = false;
			createSkill();
		}
	}
	
	private void skillOver(){
		// Clears the locks and the dash, resumes the agent, shows the weapon again if the skill
		// hid it, and restores the movement-based animator speed.
		_state = 1;
		_lockTarget = 2;
		_lockPosition = 2;
		_skillMoveSpeed = 0;
		_navAgent.Resume();
		if(_hideWeapon == 1){
			_currentWeapon.Active();
			_hideWeapon = 2;
		}
		_animator.speed = _moveSpeed / _constantConfig.animiMoveSpeedFactor;
	}
	
	private void gunshoot(){
		// Only the main weapon is fired here; the assistant weapon fires in updateAssistWeapon.
		Weapon[] guns = new Weapon[]{_mainWeapon};
		for (int i = 0; i < guns.Length; i++) {
			Weapon gun = guns[i];
			if(gun.data == null){
				continue;
			}
			if(i == 0 && gun.canShoot()){
				_animator.SetTrigger("shoot");
			}
			// While the local player touches the rotation control, the gun fires at the
			// DirectionModifier point in its alternate shoot mode and the method returns.
			if(!_isAI && !_isOther){
				if(RotationManager.hasTouch()){
					gun.shoot(_directionModifier.getWeaponShootPos());
					gun.swtichShootWay(true);
					return;
				}else{
					gun.swtichShootWay(false);
				}
			}
			// Otherwise the gun fires at the target, or at userShootDistance straight ahead when
			// there is no target.
			if(_targetEnemy != null){
				gun.shoot(_targetEnemy.position);
			}else{
				gun.shoot(_mTransform.position + _mTransform.forward * _constantConfig.userShootDistance);
			}
		}
	}

	private void updateAssistWeapon(){
		// The assistant gun floats free in the world and follows its bind point on the ground
		// plane only. Once it falls 0.8 or more behind, it slerps back at a rate tied to move
		// speed until it is within 0.1. Its tween start height follows the bind point.
		if(_assistantWeapon == null || _assistantWeapon.data == null){
			return;
		}
		Vector3 assitBindPos = getAssiteBindPos();
		if(_assistantWeapon.rightGun.tween){
			_assistantWeapon.rightGun.tween.beginPos.y = assitBindPos.y;
		}
		Vector3 _assistantWeaponPos = new Vector3(_assistantWeapon.rightGun.transform.position.x, 0, _assistantWeapon.rightGun.transform.position.z);
		Vector3 bindPos = new Vector3(assitBindPos.x, 0, assitBindPos.z);
		if(_isAssitClosing)
		{
			if(Vector3.Distance(_assistantWeaponPos, bindPos) <= 0.1f)
			{
				_isAssitClosing = false;
				_assistantWeapon.rightGun.setFlyState(false);
				
			}else
			{
				Vector3 temp = Vector3.Slerp(_assistantWeaponPos, bindPos, Time.deltaTime * _moveSpeed * 0.9f);
				temp.y = _assistantWeapon.rightGun.transform.position.y;
				_assistantWeapon.rightGun.transform.position = temp;
				// Without a shot, the returning gun turns to face the hero's direction.
				if(!_isShoot)
					_assistantWeapon.rightGun.transform.rotation = _mTransform.rotation;
			}
		}else if(Vector3.Distance(_assistantWeaponPos, bindPos) >= 0.8f)
		{
			_isAssitClosing = true;
			_assistantWeapon.rightGun.setFlyState(true);
		}
		// It fires only for local and AI heroes that are shooting at a target.
		if(!_isOther && _targetEnemy != null && _isShoot && buffCanShoot()){
			_assistantWeapon.shoot(_targetEnemy.position);
		}
	}

	private bool _isDead = false;

	private void do_die(){
		// One-time death bookkeeping: stop shooting, hide the assistant gun, disable the agent and
		// collider, clear buffs, check for a win, announce the death, and remove the hero from its
		// team.
		if(!_isDead){
			_isDead = true;
			setShootable(false);
			if(_assistantWeapon != null){
				_assistantWeapon.Hide();
			}
			if(_navAgent != null)
				_navAgent.enabled = false;
			this.collider.enabled = false;
			_buffController.clearBuff();
			DungeonSceneMan.instance.checkIsWin(this);
			MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_died", this));
			DungeonSceneMan.instance.RemoveHero(_teamid, this);
		}
		// Once the "die" animation finishes, AI heroes, or heroes flagged destroyAfterDie, are
		// destroyed.
		if(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f
           && _animator.GetCurrentAnimatorStateInfo(0).IsName("die")){
			if(_isAI || destroyAfterDie){
				Destroy(gameObject);
			}
		}
	}
	
	void OnDestoy(){
		if(_state != 5){
			MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_died", this));
		}
	}

	private void FindPVPEnemy(){
		// With no target, the enemy with the highest hp is chosen; after that, selection switches
		// to the hate list.
		if(_targetEnemy == null){
			for (int i = 0, j = DungeonSceneMan.instance.teams.Length; i < j; i++) {
				if(_teamid == i)
					continue;
				FindPVPHeroEnemy(DungeonSceneMan.instance.teams[i].heros);
			}
		}else{
			if (!ActionBase.IsAilve(_targetEnemy))
			{
				_targetEnemy = null;
			}
			for (int i = 0, j = DungeonSceneMan.instance.teams.Length; i < j; i++) {
				if(_teamid == i)
					continue;
				FindHeroEnemy(DungeonSceneMan.instance.teams[i].heros);
			}
		}
	}

	private void FindPVPHeroEnemy(List<HeroAction> heros){
		// The running maximum starts at 0, so heroes at 0 hp are never chosen.
		int now_hate = 0;
		foreach (HeroAction a in heros)
		{
			if(a.hp > now_hate){
				setTargetEnemy(a.center);
				now_hate = a.hp;
			}
		}
	}

	/// <summary>
	/// 根据仇恨来寻找敌人
	/// </summary>
	void FindAIEnemy(){
		// Hate starts at -1 when there is no target, so any listed enemy, even one at hate 0,
		// beats it.
		if(_targetEnemy == null){
			_now_hate = -1;
		}else{
			if (!ActionBase.IsAilve(_targetEnemy))
			{
				_targetEnemy = null;
				_now_hate = -1;
			}
		}
		for (int i = 0, j = DungeonSceneMan.instance.teams.Length; i < j; i++) {
			if(_teamid == i)
				continue;
			FindMonEnemy(DungeonSceneMan.instance.teams[i].mons);
			FindHeroEnemy(DungeonSceneMan.instance.teams[i].heros);
			FindBuildingEnemy(DungeonSceneMan.instance.teams[i].building);
		}
		// A follower drops a target beyond scan range so it can rejoin its master.
		if(_masterHero != null && _targetEnemy != null && Vector3.Distance(_mTransform.position, _targetEnemy.position) > _scanRange){
			_targetEnemy = null;
		}
	}
	
	void FindMonEnemy(List<MonAction> mons){
		foreach (MonAction a in mons)
		{
			if(_hateList.ContainsKey(a.id))
			{
				// A higher hate switches target; equal hate switches to the nearer unit.
				if(_hateList[a.id] > _now_hate){
					setTargetEnemy(a.center);
					_now_hate = _hateList[a.id];
				}else if(_hateList[a.id] == _now_hate){
					if(Vector3.Distance(_mTransform.position, a.transform.position) < Vector3.Distance(_mTransform.position,
					                                                                                   _targetEnemy.position)){
						setTargetEnemy(a.center);
					}
				}
			}else{
				
				// A unit seen alive within scan range for the first time is added at hate 0 and
				// can be chosen on the next pass.
				if(canSee(a.transform.position) && a.hp > 0){
					AddHate(a.id, 0);
				}
			}
		}
	}
	
	void FindHeroEnemy(List<HeroAction> heros){
		foreach (HeroAction a in heros)
		{
			// Same hate rules as for monsters, but this one also handles having no current target
			// when hates are equal.
			if(_hateList.ContainsKey(a.id))
			{
				if(_hateList[a.id] > _now_hate){
					setTargetEnemy(a.center);
					_now_hate = _hateList[a.id];
				}else if(_hateList[a.id] == _now_hate){
					if(_targetEnemy == null){
						setTargetEnemy(a.center);
					}else if(Vector3.Distance(_mTransform.position, a.transform.position) < Vector3.Distance(_mTransform.position, 
					                                                                                         _targetEnemy.position)){
						setTargetEnemy(a.center);
					}
				}
			}else{
				// Newly seen heroes are added directly to the hate list at 0.
				if(canSee(a.transform.position) && a.hp > 0){
					_hateList.Add(a.id,0);
				}
			}
			
		}
	}
	
	void FindBuildingEnemy(List<BuildingAction> bs){
		foreach (BuildingAction a in bs)
		{
			// Buildings follow the same hate rules as heroes.
			if(_hateList.ContainsKey(a.id))
			{
				if(_hateList[a.id] > _now_hate){
					setTargetEnemy(a.center);
					_now_hate = _hateList[a.id];
				}else if(_hateList[a.id] == _now_hate){
					if(_targetEnemy == null){
						setTargetEnemy(a.center);
					}else if(Vector3.Distance(_mTransform.position, a.transform.position) < Vector3.Distance(_mTransform.position, 
					                                                                                         _targetEnemy.position)){
						setTargetEnemy(a.center);
					}
				}
			}else{
				if(canSee(a.transform.position) && a.hp > 0){
					_hateList.Add(a.id,0);
				}
			}
			
		}
	}
	
	/// <summary>
	/// 寻找敌人
	/// </summary>
	void FindEnemy(){
		//保存视野范围内最近的敌人
		if(_targetEnemy != null){
			// The player keeps the current target only while it is alive and within scan range;
			// then every visible unit of the other teams is tested, and nearer ones replace it.
			if(!canSee(_targetEnemy.position) || (!ActionBase.IsAilve(_targetEnemy))){
				_targetEnemy = null;
			}
		}
		for (int i = 0, j = DungeonSceneMan.instance.teams.Length; i < j; i++) {
			if(_teamid != i){
				FindTeamEnemy(DungeonSceneMan.instance.teams[i].mons);
				FindTeamEnemy(DungeonSceneMan.instance.teams[i].heros);
				FindTeamEnemy(DungeonSceneMan.instance.teams[i].building);
			}
		}
	}

	private void FindTeamEnemy(List<MonAction> mons){
		// Null entries are removed from the shared team list in place, with the index and count
		// pulled back so no entry is skipped.
		int teamsNum = mons.Count;
		for (int j = 0; j < teamsNum; j++)
		{
			if(mons[j] == null){
				Debug.LogWarning("team mons list has null!");
				mons.RemoveAt(j);
				j--;
				teamsNum--;
				continue;
			}
			// Monsters are assigned to the target field directly; heroes and buildings go through
			// setTargetEnemy.
			if(canSee(mons[j].transform.position)){
				if(_targetEnemy == null){
					_targetEnemy = mons[j].center;
				}else if(Vector3.Distance(_mTransform.position, mons[j].transform.position) < Vector3.Distance(_mTransform.position, _targetEnemy.position)){
					_targetEnemy = mons[j].center;
				}
			}
		}
	}
	
	private void FindTeamEnemy(List<HeroAction> heros){
		int teamsNum = heros.Count;
		for (int j = 0; j < teamsNum; j++)
		{
			if(heros[j] == null){
				Debug.LogWarning("team heros list has null!");
				heros.RemoveAt(j);
				j--;
				teamsNum--;
				continue;
			}
			if(canSee(heros[j].transform.position)){
				if(_targetEnemy == null){
					setTargetEnemy(heros[j].center);
				}else if(Vector3.Distance(_mTransform.position, heros[j].transform.position) < Vector3.Distance(_mTransform.position, _targetEnemy.position)){
					setTargetEnemy(heros[j].center);
				}
			}
		}
	}
	
	private void FindTeamEnemy(List<BuildingAction> building){
		int teamsNum = building.Count;
		for (int j = 0; j < teamsNum; j++)
		{
			if(building[j] == null){
				Debug.LogWarning("team building list has null!");
				building.RemoveAt(j);
				j--;
				teamsNum--;
				continue;
			}
			if(canSee(building[j].transform.position)){
				if(_targetEnemy == null){
					setTargetEnemy(building[j].center);
				}else if(Vector3.Distance(_mTransform.position, building[j].transform.position) < Vector3.Distance(_mTransform.position, _targetEnemy.position)){
					setTargetEnemy(building[j].center);
				}
			}
		}
	}

	private void updateController()
	{
		if (_model == null){
			return;
		}
		if (_state == 5) return;

		// The E and F keys queue skills 0 and 1 only in the Windows editor.
		if (Input.GetKey(KeyCode.E) && Application.platform == RuntimePlatform.WindowsEditor && _skills[0].canCast())
		{
			_nextSkill = 0;
		
		}
		if (Input.GetKey(KeyCode.F) && Application.platform == RuntimePlatform.WindowsEditor && _skills[1].canCast())
		{
			_nextSkill = 1;
		
		}

		bool empty = true;
		// empty receives hasInput, so the branch below runs when there is no movement input and
		// the hero stands still.
		Vector3 angle = getControlAngel(out empty);
		if (!empty) {
			_speed = 0;
			return;
		}
		// The body faces the joystick unless it is shooting at a target or a skill locks its
		// direction.
		if (_targetEnemy == null || _state != 3)
		{
			if(_lockTarget != 1)
				_mTransform.eulerAngles = angle;
		}
		Vector3 tmp = _mTransform.eulerAngles;

		//这个移动算法，是面朝摇杆 前进，然后面对目标。
		if(_lockPosition != 1 && buffCanMove()){
			// Turns the body to the joystick angle for the step, moves moveSpeed × deltaTime
			// forward, then restores the saved facing.
			_mTransform.eulerAngles = angle;
			_mTransform.Translate(0f,0f,Time.deltaTime * _moveSpeed);
			_mTransform.eulerAngles = tmp;
			_speed = _moveSpeed;

		}else{
			_speed = 0;
		}
	}

	/// <summary>
	/// Gets the controll angel.
	/// </summary>
	/// <returns>The controll angel.</returns>
	/// <param name="hasInput">If set to <c>true</c> has input.</param>
	public Vector3 getControlAngel(out bool hasInput){
		// Keyboard axes take priority and the virtual joystick is the fallback. For input (1, 0)
		// with camera direction 0, the move is +x and the returned yaw is 90; the real rotation is
		// restored before returning.
		float hor = Input.GetAxis("Horizontal");
		float ver = Input.GetAxis("Vertical");
		if(hor == 0 && ver == 0){
			hor = InputManager.getAxisX();
			ver = InputManager.getAxisY();
		}
		if(hor == 0 && ver == 0){
			hasInput = false;
			return Vector3.zero;
		}
		
		_move = getActualMoveWithDirection(new Vector3(hor, 0, ver).normalized);
        Vector3 oldAngel = _mTransform.eulerAngles;
		_mTransform.LookAt(_mTransform.position + _move);
		
		Vector3 angle = _mTransform.eulerAngles;
		_mTransform.eulerAngles = oldAngel;

		hasInput = true;
		return angle;
	}

	public void setShootable(bool state){
		_shootable = state;
	}

	private void autoShoot(){
		// When auto-shoot is turned off globally or shooting is disabled, the hero never shoots.
		if(!GameSetting.instance.autoShootConst || !_shootable){
			shoot(false);
			return;
		}
		if(!GameSetting.instance.autoShoot){
			shoot(false);
		}
		
		// Touching the rotation control always shoots. Otherwise, with a target, the hero shoots
		// only within auto-shoot range and only when autoShoot is on.
		if (RotationManager.hasTouch())
		{
			shoot(true);
		}else if(_targetEnemy){
			if(GameSetting.instance.autoShoot){
				float dis = Vector3.Distance(_targetEnemy.position, _mTransform.position);

				bool shootT = dis <= _autoShotRange;
				shoot(shootT);
			}
		}else{
			shoot(false);
		}
	}
	

	/// <summary>
	/// /Gets the actual move with direction.
	/// </summary>
	/// <returns>The actual move with direction.</returns>
	/// <param name="vect">Vect.</param>
	private Vector3 getActualMoveWithDirection(Vector3 vect){
		// Rotates input in 90° steps to match the camera: (1, 0, 0) with direction 1 becomes (0,
		// 0, -1). Unknown directions give zero movement.
		Vector3 temp = Vector3.zero;
		switch (DungeonSceneMan.instance.currentCameraDirection) {
		case 0:
			temp = vect;
			break;
		case 1:
			temp = new Vector3(vect.z, 0, -vect.x);
			break;
		case 2:
			temp = -vect;
			break;
		case 3:
			temp = new Vector3(-vect.z, 0, vect.x);
			break;
		default:
			break;
		}

		return temp;
	}

	private void updateDmgList(){
		// Applies at most one queued damage per frame, and only after the delay since the last
		// damage was queued.
		if(_dmgList.Count > 0 && Time.time > _addDmglastTime + _maxdmgDelay){
			int temp = _dmgList[0];
			_dmgList.RemoveAt(0);
			do_hurt(temp, false, null);
		}
	}
	
	/// <summary>
	/// 获取一个自由空间位置
	/// </summary>
	/// <param name="distance">距离单位米.</param>
	/// <param name="dir">第几个方向，主方向为0，按逆时针方向延展，如果没有位置.</param>
	public Vector3 GetFreePosionRound(float distance, int dir, float minDis = 1f){
		// Tries direction indices up to 8. A wall closer than 1 moves on to the next direction; a
		// farther wall gives a point 0.5 before it; with no hit, the result is the full distance
		// away.
		if(dir > 8){
			return _mTransform.position;
		}
		RaycastHit sightHit = new RaycastHit();
		Vector3 tar = TransformUtil.getDir(_mTransform, dir);
		if(Physics.Raycast(new Ray(_mTransform.position, tar), out sightHit, distance)){
			if(sightHit.distance < 1f){
				return GetFreePosionRound(distance, dir + 1, 1f);
			}
			return sightHit.point - (tar.normalized * 0.5f);
		}
		return _mTransform.position + tar.normalized * distance;
	}

	private bool rotationJoyStickHasInput(){
		// Only the local player's rotation joystick counts.
		return RotationManager.hasInput() && !_isAI && !_isOther;
	}
	
	private bool autoRatation(){
		// With no target, the hero counts as already facing.
		if(_targetEnemy == null){
			return true;
		}
		return rotateTo(_targetEnemy.position);
	}

	public bool rotateTo(Vector3 target){
		Vector3 originAngel = _mTransform.eulerAngles;
		//获得朝向敌人的角度
		_mTransform.LookAt(target);
		Vector3 lookAngel = _mTransform.eulerAngles;
		//获得一帧转动角度
		float temp = 720 * Time.deltaTime;
		if(temp >= Mathf.Abs(originAngel.y - lookAngel.y)){
			_mTransform.eulerAngles = new Vector3(originAngel.x, lookAngel.y, originAngel.z);
			return true;
		}
		float temp2 = Mathf.MoveTowardsAngle(originAngel.y, lookAngel.y, temp);
		_mTransform.eulerAngles = new Vector3(originAngel.x, temp2, originAngel.z);
		return false;
	}
	
	private void initModelBinds(){
		// Supports two bone naming conventions for the hands.
		_rightHand = TransformUtil.GetTransform(_model.transform, "Bip01 R Hand");
		_rightUpArm = TransformUtil.GetTransform(_model.transform, "Bip01 R UpperArm");
		_leftHand = TransformUtil.GetTransform(_model.transform, "Bip01 L Hand");
		_leftUpArm = TransformUtil.GetTransform(_model.transform, "Bip01 L UpperArm");
		_weaponBind = TransformUtil.GetTransform(_model.transform, "weaponBind");
		if(_rightHand == null){
			_rightHand = TransformUtil.GetTransform(_model.transform, "Bip001 R Hand");
		}
		if(_leftHand == null){
			_leftHand = TransformUtil.GetTransform(_model.transform, "Bip001 L Hand");
		}
		_body = _model.transform.Find("Body");
		_head = _model.transform.Find("Head");
		// Reattaches existing guns to the new hands and sets the animator gun type.
		if(_mainWeapon != null && _mainWeapon.data != null){
			_animator.SetInteger("guntype" ,_mainWeapon.data.config.type);
			if(_mainWeapon.rightGun != null){
				_mainWeapon.rightGun.transform.parent = _rightHand;
			}
			if(_mainWeapon.leftGun != null){
				_mainWeapon.leftGun.transform.parent = _leftHand;
			}
		}
	}
	
	private void initWeapon(){
		// Hero data gives both weapons; role data takes weapons 0 and 1 and may also create a
		// funnel.
		if(_heroData != null){
			if(_mainWeapon == null){
				_mainWeapon = new Weapon(_heroData.getMainWeaponData());
			}
			if(_assistantWeapon == null){
				_assistantWeapon = new Weapon(_heroData.getAssistantWeaponData());
			}
		}else{
			if(_mainWeapon == null){
				_mainWeapon = new Weapon(_roleData.weapons[0]);
			}
			if(_assistantWeapon == null){
				_assistantWeapon = new Weapon(_roleData.weapons[1]);
			}
			FunnelData funnelData = _roleData.curFunnel;
			if(funnelData != null){
				GameObject funnelObj = new GameObject("funnel" + funnelData.config.id);
				_funnel = funnelObj.AddComponent<FunnelAction>();
				_funnel.init(this, funnelData);
			}
		}

		// Weapons without data are created but never set up or activated.
		if(_mainWeapon.data != null){
			setupMainWeapon();
			_mainWeapon.Active();
		}
		if(_assistantWeapon.data != null){
			setupAssistantWeapon();
			_assistantWeapon.Active();
		}
		_currentWeapon = _mainWeapon;
		if(_currentWeapon.data != null){
			_shootInterval = _currentWeapon.data.config.shootDelay;
			_animator.SetInteger("guntype" ,_currentWeapon.data.config.type);
		}else{
			_shootInterval = 1000;
		}
	}
	
	void OnCollisionEnter(Collision col){
	}
	
	void OnTriggerEnter(Collider col){
		// An idle AI bumped by an object named "Player" steps to a free spot 2 units away, trying
		// direction 1 first.
		if(!_isAI){
			return;
		}
		if(col.name.Equals("Player")
		   && _speed == 0 && _lockPosition != 1 && !_buffLocked){
			SetAIMoveTarget(GetFreePosionRound(2f, 1, 1), 0);
		}
	}
	
	private void setupMainWeapon(){
		// Instantiates the gun model in the right hand as gun index 0; weapon types above 10 also
		// get a second copy in the left hand as index 1.
		WeaponModel model = GameData.instance.configData.getWeaponModelConfig(_mainWeapon.data.config.model);
		object obj = ResManager.instance.getRes("Weapon" + model.modleID);
		GameObject modle = obj as GameObject;
		GameObject texiaoUse = Instantiate(modle, _rightHand.position, _rightHand.rotation) as GameObject;
		texiaoUse.transform.localScale = Vector3.one * model.modleScale;
		texiaoUse.layer = gameObject.layer;
		texiaoUse.transform.parent = _rightHand.transform;
		
		_mainWeapon.rightGun = texiaoUse.AddComponent<WeaponAction>();
		_mainWeapon.rightGun.Init(this, _mainWeapon.data, model, 0);
		NGUITools.SetLayer(texiaoUse, LayerMask.NameToLayer("team" + _teamid));
		
		if(_mainWeapon.data.config.type > 10){
			GameObject texiaoUse1 = Instantiate(modle, _leftHand.position, _leftHand.rotation) as GameObject;
			texiaoUse1.transform.localScale = Vector3.one * model.modleScale;
			NGUITools.SetLayer(texiaoUse1, LayerMask.NameToLayer("team" + _teamid));
			texiaoUse1.layer = gameObject.layer;
			texiaoUse1.transform.parent = _leftHand.transform;
			_mainWeapon.leftGun = texiaoUse1.AddComponent<WeaponAction>();
			_mainWeapon.leftGun.Init(this, _mainWeapon.data, model, 1);
		}
	}

	private void setupAssistantWeapon(){

		// The assistant gun is left unparented so it can float in world space; OnDestroy removes
		// it separately for that reason.
		WeaponModel model = GameData.instance.configData.getWeaponModelConfig(_assistantWeapon.data.config.model);

		object obj = ResManager.instance.getRes("Weapon" + model.modleID);
		GameObject modle = obj as GameObject;
		GameObject texiaoUse = Instantiate(modle, getAssiteBindPos(), _mTransform.rotation) as GameObject;
		NGUITools.SetLayer(texiaoUse, LayerMask.NameToLayer("team" + _teamid));
		texiaoUse.layer = gameObject.layer;
		texiaoUse.transform.parent = null;
		texiaoUse.transform.localScale = new Vector3(model.modleScale, model.modleScale, model.modleScale);
		_assistantWeapon.rightGun = texiaoUse.AddComponent<WeaponAction>();
		_assistantWeapon.rightGun.Init(this, _assistantWeapon.data, model, 0);
		_assistantWeapon.rightGun.setStreng(_assistantWeapon.data.strengthenLevel);
	}

	/// <summary>
	/// Gets the assite bind position.
	/// </summary>
	/// <returns>The assite bind position.</returns>
	public Vector3 getAssiteBindPos(){
		// Without a bind node, the shared UIManager.tmp transform is placed at the hero and
		// shifted locally 0.5 left, 1.2 up and 0.2 back.
		Vector3 pos = Vector3.zero;
		if(_weaponBind != null){
			pos = _weaponBind.position;
		}else{
			UIManager.instance.tmp.position = _mTransform.position;
			UIManager.instance.tmp.rotation = _mTransform.rotation;
			UIManager.instance.tmp.Translate(-0.5f, 1.2f, -0.2f);
			pos = UIManager.instance.tmp.position;
		}
		return pos;
	}
	
	private bool canSee(Vector3 enemyPos){
		// Sight here is distance only; no raycast is made.
		if (Vector3.Distance(_mTransform.position, enemyPos) > _scanRange) {
			return false;
		}
		return true;
	}
	
	public void castBySkillID(int skillID, bool isForce){
		// A forced cast skips canCast and starts at once; otherwise the skill is only queued
		// through readyCastSkill.
		int index = -1;
		for(int i = 0; i < _skills.Length; i++){
			if(_skills[i].data.id == skillID){
				index = i;
				break;
			}
		}
		if(index >= 0){
			if(isForce){
				castSkill(index, true);
			}else{
				readyCastSkill(index);
			}
		}else{
			Debug.LogWarning("can not find hero skill :" + skillID);
		}
	}
	
	public void castSkill(int index, bool isForced = false){
		
		// Remote heroes always cast as forced. The index and flag are stored for createSkill,
		// which may run later after a pre-delay; a cast already in progress blocks a new one.
		if(index >= _skills.Length || index < 0){
			return;
		}
		if(_isOther){
			isForced = true;
		}
		
		_tempCastSkill = index;
		_tempIsForced = isForced;
		
		if(!isForced && !_skills[index].canCast()){
			return;
		}
		if(_state == 4){
			return;
		}
		_state = 4;
		_castingEndTime = _skills[index].data.duration + Time.time;
		_lockPosition = _skills[index].data.lockPosition;
		_lockTarget = _skills[index].data.lockDirection;
		_skillMoveSpeed = _skills[index].data.moveSpeed;
		
		_aiSkillCastMaxEndTime = -1;
		_iscastPre = false;
		// With a pre-delay, a warm-up effect (effect2001 by default) plays for that long and the
		// end time includes it: duration 2 and preDelay 0.5 at time 10 give creation at 10.5 and
		// an end at 12.5.
		if(_skills[index].data.preDelay > 0){
			_iscastPre = true;
			string effectName = _skills[index].data.preEffect;
			if(string.IsNullOrEmpty(effectName)){
				effectName = "effect2001";
			}
			GameObject effectRes = ResManager.instance.getRes(effectName) as GameObject;
			if(effectRes){
				effectRes = Instantiate(effectRes, _mTransform.position, _mTransform.rotation) as GameObject;
				effectRes.transform.parent = _mTransform;
				Destroy(effectRes, _skills[index].data.preDelay);
			}
			_castSkillPresEndTime = Time.time + _skills[index].data.preDelay;
			//施法过程
			_castingEndTime = _skills[index].data.duration + _skills[index].data.preDelay + Time.time;
		}else{
			if(_animator)
				_animator.SetFloat("speed", 0f);
			createSkill();
		}
	}
	
	private bool _tempIsForced = false;
	private int _tempCastSkill = 0;
	private float _castSkillPresEndTime = 0;
	private bool _iscastPre = false;
	
	private void createSkill(){
		
		int index = _tempCastSkill;
		bool isForced = _tempIsForced;
		// canCast is checked again at creation unless forced; a missing bind point without a
		// usable defPos (at least 3 values) abandons the cast.
		if(!isForced && !_skills[index].canCast()){
			return;
		}
		Transform skillbind = getSkillPos(_skills[index]);
		Vector3 offset = getSkillPosOffset(_skills[index]);
		bool local = false;
		if(skillbind == null){
			if(_skills[index].data.defPos == null){
				return;
			}else if(_skills[index].data.defPos.Length < 3){
				return;
			}
			skillbind = _mTransform;
			local = true;
		}
		
		// Muzzle-bound skills show and aim the weapon first.
		if(_skills[index].data.position == 4 
		   && _targetEnemy != null && _currentWeapon != null){
			_currentWeapon.Active();
			_currentWeapon.Aim(_targetEnemy.position);
		}
		if(_skills[index].cast(_id, _teamid, skillbind, _attack, _lv, _critRate, 
		                       _critHitFactor, _hitAddFactor, local, offset, isForced)){
			//播放特效
			_animator.speed = _constantConfig.animiSkillSpeed;
			_hideWeapon = _skills[index].data.hideWeapon;
			if(_hideWeapon == 1){
				_currentWeapon.Hide();
			}
			_attackState = NORMAL_ATATCK;
			if(_lockPosition == 1){
				_animator.SetFloat("speed", 0);
			}else{
				_animator.SetFloat("speed", _speed);
			}
			int actionID = _skills[index].data.actionID;
			// Action ids 1 and 2 fire the matching skill animations; 3 and above play the shoot
			// animation.
			if(actionID > 0 && actionID < 3){
				_animator.SetTrigger("skill" + actionID);
				_animator.SetTrigger("downskill" + actionID);
			}
			if(actionID >= 3){
				_animator.SetTrigger("shoot");
			}
			setNormalSpeed();
		}
	}
	
	private Transform getSkillPos(Skill skill){
		// Maps skill position codes to bind transforms; codes 6 to 8 need a target and give null
		// without one, and unknown codes give null.
		switch (skill.data.position) {
		case 1:
			return _mTransform;
		case 2:
			return _rightHand;
		case 3:
			return _mTransform;
		case 4:
			return _currentWeapon.getMuzzle();
		case 5:
			return _mTransform;
		case 6:
			return _targetEnemy != null ? _targetEnemy.parent : null;
		case 7:
			return _targetEnemy != null ? _targetEnemy : null;
		case 8:
			return _targetEnemy != null ? _targetEnemy.FindChild("Head") : null;
		default:
			return null;
		}
	}
	
	public static Vector3 getSkillPosOffset(Skill skill){
		// Offsets for position codes 1, 3 and 5; every other code gets zero.
		if(skill.data.position == 1){
			return new Vector3(0, 0.1f, 0);
		} else if(skill.data.position == 3){
			return new Vector3(0, 1f, 0);
		} else if(skill.data.position == 5){
			return new Vector3(0, 1.5f, 0);
		}
		return Vector3.zero;
	}

	private void updateAI(){
		// Only idle and shooting have AI logic; movement is updated whenever the hero is alive and
		// free to move.
		switch (_state) {
		case 1:
			ai_idle();
			break;
		case 3:
			ai_shoot();
			break;
		default:
			break;
		}
		if(_lockPosition != 1 && _state != 5 && buffCanMove()){
			ai_move();
		}
	}
	
	private void ai_idle(){
		// In range the AI shoots; out of range it walks toward the target unless its position is
		// locked, in which case it tries the master's target or stops.
		if(_targetEnemy != null){
			float dis = Vector3.Distance(_mTransform.position, _targetEnemy.position);
			if(dis <= _autoShotRange){
				shoot(true);
			}else if(_lockPosition != 1){
				SetAIMoveTarget(_targetEnemy.position, 1f);
			}else{
				if(!lockMasterHerosEnemy()){
					_navAgent.Stop(true);
				}
			}
		}else{
			updateMasterDisctance();
			lockMasterHerosEnemy();
		}
	}

	private bool lockMasterHerosEnemy(){
		// Takes the master's target only if it is within the master's own scan range.
		if(_masterHero != null && _masterHero.getTargetEnemy() != null){
			Transform mTarget = _masterHero.getTargetEnemy();
			if(_masterHero.canSee(mTarget.position)){
				setTargetEnemy(mTarget);
				shoot(true);
				return true;
			}
		}
		return false;
	}
	
	private void ai_shoot(){
		// Hp triggers come first. hpMax 2000 and hp 900 give a rate of 450, which fires a row with
		// threshold 500. Only one row fires per frame, it is removed, and the rest of the frame is
		// skipped.
		if(_ai != null && _ai.skillCastHp != null && _ai.skillCastHp.Length > 0 && buffCanSkill()){
			int currHpRate = _hp * 1000 / _hpMax;
			for (int i = 0; i < _aiUnCastSkillHp.Count; i++) {
				int[] hpSkillCasts = _ai.skillCastHp[_aiUnCastSkillHp[i]];
				if(currHpRate <= hpSkillCasts[0]){
					_aiUnCastSkillHp.RemoveAt(i);
					if(hpSkillCasts[1] > 0){
						readyCastSkill(hpSkillCasts[1] - 1);
					}
					return;
				}
			}
		}
		if(_targetEnemy == null){
			shoot(false);
			updateMasterDisctance();
			return;
		}
		switch (_attackState) {
		case SKILL_ATTACK:
			shoot(false);
			if(_nextSkill < 0){
				_attackState = NORMAL_ATATCK;
				break;
			}
			ActiveSkill skillData = _skills[_nextSkill].data;
			// Skills with target type 2 make the AI close in to half the skill's approach
			// distance; the cast is forced through after the deadline set by ai_skill.
			if(skillData.target == 2){
				SetAIMoveTarget(_targetEnemy.position, skillData.approach / 2f);
				speedUpToCast();
			}
			if(_aiSkillCastMaxEndTime > 0 && Time.time > _aiSkillCastMaxEndTime
				&& buffCanSkill()){
				if(hp > 0){
					castSkill(_nextSkill, false);
				}
			}
			break;
		case NORMAL_ATATCK:
			bool isUpdateRound = false;
			// Round movement alternates between moving and staying for random times, and picks a
			// new random angle and range around the target each time the delay expires.
			if(_ai != null && _ai.enemyRange.Length > 0 && _ai.roundMoveDelay.Length > 0 && _ai.roundMoveRadio > 0){
				// round move
				_aiMoveRoundTime -= Time.deltaTime;
				if(_ai.roundMoveTime.Length > 1 && _ai.roundStadyTime.Length > 1){
					_aiMoveRoundMoveTiem -= Time.deltaTime;
					if(_aiMoveRoundMoveTiem < 0){
						_aiMoveRoundShoulMove = !_aiMoveRoundShoulMove;
						_aiMoveRoundMoveTiem = _aiMoveRoundShoulMove ? Random.Range(_ai.roundMoveTime[0], _ai.roundMoveTime[1]) : 
							Random.Range(_ai.roundMoveDelay[0],	_ai.roundMoveDelay[1]);
					}
				}
				if(_aiMoveRoundShoulMove){
					if(_aiMoveRoundTime < 0){
						_aiMoveRoundTime = Random.Range(_ai.roundMoveDelay[0],	_ai.roundMoveDelay[1]);
						_aiMoveRounRange = Random.Range(_ai.enemyRange[0], _ai.enemyRange[1]);
						_aiMoveRoundRadian = Random.Range(-_ai.roundMoveRadio, _ai.roundMoveRadio);
					}
					//if is moving, then update target
					if(_lockPosition != 1 && !_buffLocked){
						Vector3 pos = getAiMoveRoundPos();
						SetAIMoveTarget(pos, 0.1f);
						isUpdateRound = true;
					}
				}
			}
			if(isInAISequenceMode()){
				if(!updateDodgingFinished()){
					return;
				}
				if(_targetEnemy == null){
					regardHeroAsEnemyIgnoringDistance();
				}
			}
			// In range, the AI tries a skill (outside sequence mode) and stops unless it is
			// circling; out of range, it approaches to just inside scan range.
			if (canSee(_targetEnemy.position))
			{
				if(!isInAISequenceMode()){
					ai_skill();
				}
				if(!isUpdateRound && _navAgent != null){
					_navAgent.Stop(true);
				}
			}else{
				if(!isUpdateRound && _lockPosition != 1){
					SetAIMoveTarget(_targetEnemy.position, _scanRange - 0.1f);
				}
			}
			break;
		default:
			break;
		}
	}

	private void updateMasterDisctance(){
		if(_masterHero != null){
			// A same-team follower copies the master's target and walks back to within 2 once it
			// is more than 4 away.
			if(_teamid == _masterHero.teamid){
				setTargetEnemy(_masterHero._targetEnemy);
				if(Vector3.Distance(_mTransform.position, _masterHero.transform.position) > 4
				   && _lockPosition != 1 && buffCanMove()){
					SetAIMoveTarget(_masterHero.transform.position, 2f);
					return;
				}
			} 
			if(_targetEnemy == null && _masterHero.getTargetEnemy() != null){
				setTargetEnemy(_masterHero.getTargetEnemy());
			}
		}
		
	}
	
	private void ai_check_gun(){
		if(_currentWeapon == _mainWeapon){
			if(_assistantWeapon.bulletNum == _assistantWeapon.maxBulletNum && _assistantWeapon.maxBulletNum > 0){
				changeGun(1);
			}
		}else{
			if(_currentWeapon.bulletNum <= 0){
				changeGun(0);
			}
		}
	}
	
	private void auto_shoot_check_gun(float timePassed){
		// Counts time on the main weapon; after _fullFillTime seconds it refills the assistant's
		// ammo, resets the counter and requests a switch.
		if(_currentWeapon == _mainWeapon){
			_lastChangeInterval = _lastChangeInterval + timePassed;
			if(_lastChangeInterval > _fullFillTime && _assistantWeapon.maxBulletNum > 0){
				_lastChangeInterval = 0.0f;
				_assistantWeapon.bulletNum = _assistantWeapon.maxBulletNum;
				changeGun(1);
			}
		}else{
			if(_currentWeapon.bulletNum <= 0){
				changeGun(0);
			}
		}
	}

	/// <summary>
	/// Gets the random different index.
	/// </summary>
	/// <returns>The random different index.</returns>
	/// <param name="count">Count.</param>
	private int[] getRandomDifferentIndex(int count){
		// Builds a random permutation by inserting each index at a random position: for count 3,
		// possible results include [2, 0, 1].
		List<int> temp = new List<int>();
		for (int i = 0; i < count; i++) {
			int index = Random.Range(0, temp.Count + 1);
			temp.Insert(index, i);
		}
		return temp.ToArray();
	}

	private void ai_skill(){
		if(!buffCanSkill()){
			return;
		}
		float now = Time.time;
		// A random delay from the AI config spaces out AI skill attempts.
		if(now - _lastAISkillTime < _aiSkillReadyDelay){
			return;
		}
		int skillLen = _skills.Length;
		int[] randomIdx = getRandomDifferentIndex(skillLen);
		for (int i = 0; i < skillLen; i++) {
			int idx = randomIdx[i];
			// Skills reserved for hp triggers are skipped.
			if(_aiHpSkillIdx != null && _aiHpSkillIdx.Contains(idx)){
				continue;
			}
			if(_skills[idx].canCast()){
				readyCastSkill(idx);
				_lastAISkillTime = now;
				if(_ai != null && _ai.skillDelay != null && _ai.skillDelay.Length >= 2){
					_aiSkillReadyDelay = CollectionUtil.randomRange(_ai.skillDelay[0], _ai.skillDelay[1]);
				}
				// If ShouldSkill accepts, the skill is cast now; otherwise the AI approaches and
				// gets a deadline (p5 of common config 13, or 5 seconds) after which ai_shoot
				// forces the cast.
				if(ShouldSkill(_skills[idx])){
					castSkill(idx);
				}else{
					SetAIMoveTarget(_targetEnemy.position, _skills[idx].data.approach / 2f);
					speedUpToCast();
					if(_aiSkillCastMaxEndTime < 0){
						CommonConfig temp = GameData.instance.configData.getCommonConfig(13);
						_aiSkillCastMaxEndTime = Time.time + ((temp == null) ? 5.0f : temp.p5);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Gets the ai move round position.
	/// </summary>
	/// <returns>The ai move round position.</returns>
	public Vector3 getAiMoveRoundPos(){
		if(_aiMoveRoundTmp == null){
			_aiMoveRoundTmp = new GameObject().transform;
		}
		// The point is the target's position, turned by its facing plus the chosen angle (Rotate
		// takes degrees) and moved forward by the chosen range.
		_aiMoveRoundTmp.position = _targetEnemy.position;
		_aiMoveRoundTmp.LookAt(_mTransform.position);//get towards
		_aiMoveRoundTmp.eulerAngles = _targetEnemy.transform.eulerAngles;
		_aiMoveRoundTmp.Rotate(0, _aiMoveRoundRadian, 0);
		_aiMoveRoundTmp.Translate(0, 0, _aiMoveRounRange);
		return _aiMoveRoundTmp.position;
	}

	public void SetAIMoveTarget(Vector3 target, float stopDis){
		// Has no effect while the agent is missing or disabled, as it is after death; it reports
		// movement speed at once for the animator.
		if(_navAgent == null || _navAgent.enabled == false){
			return;
		}
		_navAgent.SetDestination(target);
		_navAgent.stoppingDistance = stopDis;
		_speed = _navAgent.speed;
	}

	/// <summary>
	/// Walks the straigth.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="stopDis">Stop dis.</param>
	/// <param name="walkSpeedAdd">Walk speed add.</param>
	public void walkStraigth(Vector3 target, float stopDis, float walkSpeedAdd){
		// CalProperty is called so the extra speed reaches the agent.
		SetAIMoveTarget(target, stopDis);
		_walkStraightSpeedAdd = walkSpeedAdd;
		_isWalkStraighting = true;
		CalProperty();
	}
	
	private void ai_move(){
		updataMoveSpeed();
	}
	
	private void updataMoveSpeed(){
		if(_navAgent == null){
			_speed = 0;
			return;
		}
		// A remote hero's straight walk ends within 0.1 of the stopping distance, which clears the
		// extra speed and recomputes stats; otherwise its speed follows the walk-forward angle.
		if(_isOther){
			if(_isWalkStraighting){
				float dis = _navAgent.remainingDistance - _navAgent.stoppingDistance;
				if(dis < 0.1f){
					if(_walkStraightSpeedAdd > 0){
						_walkStraightSpeedAdd = 0;
						CalProperty();
					}
					_navAgent.Stop();
					_isWalkStraighting = false;
				}
			}else{
				updateMoveSpeedByAngel();
			}

		}else{
			// For local and AI heroes, speed follows the agent's real velocity and is 0 while
			// locked.
			float sb = _navAgent.velocity.magnitude;
			if(sb > 0.1f){
				_speed = _moveSpeed;
			}else{
				_speed = 0;
			}
			if(_lockPosition == 1 || _buffLocked){
				_speed = 0;
			}
		}
	}

	private void updateMoveSpeedByAngel(){
		// Any positive walk-forward angle counts as moving.
		if(_walkFrowardAngel > 0f){
			_speed = _moveSpeed;
		}else{
			_speed = 0;
		}
	}
	
	public void setScanRage(int range){
		_scanRange = range;
	}
	
	public void setScale(float scale){
		_mTransform.localScale *= scale;
	}
	
	public void setAttackDistance(float dis){
	}
	
	public void hpToOne(){
		// Sets hp directly, with no death check or UI refresh.
		_hp = 1;
	}

	protected override void OnDestroy(){
		// The floating assistant gun and the funnel are not children of this object, so they are
		// destroyed here explicitly.
		base.OnDestroy();
		if(_assistantWeapon != null && _assistantWeapon.data != null){
			if(_assistantWeapon.rightGun != null && _assistantWeapon.rightGun.gameObject != null){
				Destroy(_assistantWeapon.rightGun.gameObject);
			}
		}
		if(_funnel != null){
			Destroy(_funnel.gameObject);
		}
	}

	private bool isInAISequenceMode(){
		// Sequence mode needs both monster use and an ActionSequenceController.
		return _isMon && GetComponent<ActionSequenceController>() != null;
	}

	public void setState(int state){
		// Unlike changeState, this sets any state, including leaving state 5.
		_state = state;
	}
}
