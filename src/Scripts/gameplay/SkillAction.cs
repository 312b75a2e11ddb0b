/*
 * Applies one cast of a configured active skill to the fighters in DungeonSceneMan's teams. Init
 * stores the caster's stats and finds the particle system and hit effect. FixedUpdate then waits
 * for the particles to play. It either schedules BeginSkill, which fires Effect once and registers
 * repeats through TimerUtil, or, for particle-driven areas, polls particles every 0.1 s with
 * partCheck or partCheck2. Each tick finds a center, selects fighters with a line, circle, cone,
 * rectangle or sector test, and routes them through SkillEffect, which damages, heals or buffs and
 * recurses into sub-skills. After _endTime the base object and hit effect are destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System;

public class SkillAction : MonoBehaviour
{
    /// <summary>
    /// Shape codes for ActiveSkill.effectArea; codes 4 to 8 are matched as literals in FixedUpdate
    /// and doEffect.
    /// </summary>
    private const int AREA_LINE = 1;
    private const int AREA_CIRCLE = 2;
    private const int AREA_CONE = 3;

    /// <summary>
    /// Values of ActiveSkill.target read by shouldEffect: 1 matches the caster's own team, 2 any
    /// other team.
    /// </summary>
    private const int MY_SIDE = 1;
    private const int ENEMY_SIDE = 2;

    public ActiveSkill _data;

    /// <summary>
    /// Caster stats are captured in Init and handed unchanged to SkillHit, SkillHeal and addbuff on
    /// each target; _skilllv also raises the power factor and selects the summon tier.
    /// </summary>
    private int _att;
    private int _level;
    private int _skilllv;
    private float _critRate;
    private float _critHitFactor;
    private float _hitAddFactor;
    private int _teamid;

    /// <summary>
    /// Time.time after which the cast is torn down; set once, when FixedUpdate starts the skill.
    /// </summary>
    private float _endTime;
    private bool _isStarted = false;
    private GameObject _baseObj;
    /// <summary>
    /// Point the current tick's shapes are measured from, recomputed at the start of each doEffect;
    /// SkillEffect also uses it as the hit-back origin, and sectorEffect uses it as the apex.
    /// </summary>
    private Vector3 _center;
    /// <summary>
    /// True when the script sits on the base object itself or has no particle system; doEffect then
    /// centers on this transform instead of on the first particle.
    /// </summary>
    private bool _isBaseSkill;
    private int _id;
    private Transform _transform;
    private HitAction _hit;
    private ParticleSystem _mParticleSystem;
    /// <summary>
    /// Filled only by effectInCircle when isPartEff is true, so partCheck damages each fighter once
    /// per cast; SkillCircleRound clears it to allow a second hit.
    /// </summary>
    public List<GameObject> _hitedObj; //技能粒子释放会多次判定 

    public bool canSkillHealOther = true;
    private ActionBase _owner;
    public ActionBase owner
    {
        get 
        {
            return _owner;    
        }
    }

    private List<DynamicObj> _monDmgs;
    //一般是普通攻击 的分身技能 ，会被多次调用攻击特效，需要记录时第几次调用
    private int _idx;
    public int idx
    {
        get
        {
            return _idx;
        }
    }
    /// <summary>
    /// Must run before the first FixedUpdate, which reads _data and _mParticleSystem. The particle
    /// system comes from this object or, failing that, from its child named "part"; the hit effect
    /// is searched under baseObj and may be null.
    /// </summary>
    public void Init(int idx, int belongerId,int Teamid, ActiveSkill data, int playerAttack,int level,float critRate ,float critHitFactor, float hitAddFactor, int skilllv,GameObject baseObj,ActionBase owner)
    {
        _idx = idx;
        _id = belongerId;
        _teamid = Teamid;
        _data = data;
        _level = level;
        _skilllv = skilllv;
        _critRate = critRate;
        _att = playerAttack;
        _critHitFactor = critHitFactor;
        _hitAddFactor = hitAddFactor;
        _baseObj = baseObj;
        _owner = owner;

        _isBaseSkill = _baseObj.Equals(gameObject);
        _mParticleSystem = particleSystem;
        if (_mParticleSystem == null)
        {
            Transform partT = transform.Find("part");
            if (partT != null) { _mParticleSystem = partT.particleSystem; }
        }
        // Without particles there is no particle position to aim at, so the cast is centered on
        // this transform.
        if (_mParticleSystem == null) { _isBaseSkill = true; }
        _hit = TransformUtil.getComponentInChild<HitAction>(_baseObj.transform);
        _transform = transform;
        _monDmgs = new List<DynamicObj>();
    }
	
    void FixedUpdate()
    {
        // Start-up happens once. While the particle system exists but is not yet playing and the
        // area is not 4, 7 or 8, _isStarted stays false and the check repeats on the next fixed
        // step.
        if (!_isStarted)
        {
            if (_mParticleSystem != null)
            {
                if (_data.effectArea == 4)//粒子碰撞
                {
                    _isStarted = true;
                    _hitedObj = new List<GameObject>();
                    // The lifetime covers the whole particle emission plus a 0.3 s margin;
                    // partCheck, not the end check below, destroys the base object for this area.
                    _endTime = Time.time + _mParticleSystem.duration + _mParticleSystem.startDelay + _mParticleSystem.startLifetime + 0.3f;
                    TimerUtil.instance.registRepeatFunc(partCheck,0.1f,-1);
                    return;
                }
                else if (_data.effectArea == 7) //延时范围爆炸
                {
                    _isStarted = true;
                    // No tick is scheduled here; the object just lives 3 s past the particles'
                    // lifetime and is removed by the end check below.
                    _endTime = Time.time + _mParticleSystem.duration + _mParticleSystem.startDelay + _mParticleSystem.startLifetime + 3.0f;
                    return;

                }else if (_data.effectArea == 8) //粒子触碰范围爆炸
                {
                    _isStarted = true;
                    _endTime = Time.time + _mParticleSystem.duration + _mParticleSystem.startDelay + _mParticleSystem.startLifetime + 3.0f;
                    // partCheck2 removes the base object at _endTime, and the end check below also
                    // applies to this area.
                    TimerUtil.instance.registRepeatFunc(partCheck2,0.1f,-1);
                    return;
                }
            }

            // Without particles, ticks start after effectDelay. If effectRate is 0 or less,
            // nothing is scheduled and _endTime keeps its initial 0, so the end check destroys the
            // object on this same step.
            if(_mParticleSystem == null) 
            { //特效为空 
                _isStarted = true;
                if (_data.effectRate > 0)
                {
                    _endTime = Time.time + _data.effectDelay + _data.duration;
                    Invoke("BeginSkill", _data.effectDelay);
                }
                return;
            }
            else if (_mParticleSystem.isPlaying)
            {
                _isStarted = true;
                // Ticks are scheduled only when effectRate is positive or type is 5; otherwise
                // _endTime stays 0 and the object is destroyed on this step.
                if (_data.effectRate > 0 || _data.type == 5)
                {
                    float partdur = _mParticleSystem.duration;
                    // Time from the first tick to the last, plus 0.1 s. For example, effectRate 3
                    // and effectInterval 0.5 give 3 * 0.5 - 0.5 + 0.1 = 1.1 s; the longer of this
                    // and the particle duration sets the lifetime.
                    float durall = _data.effectRate * _data.effectInterval - _data.effectInterval + 0.1f;
                    if (durall > partdur) 
                    {
                        SimpleDebug.Warning("skill effect dration is longer than particle duration, id:" + _data.id + "d1:" + partdur + " d2:" + durall, SimpleDebug.WarnigLevel.Default);
                    }
                    float dura = Mathf.Max(partdur, durall);

                    // The first tick waits for both the configured delay and the particle's own
                    // startDelay, so the ticks line up with the visible particles.
                    _endTime = Time.time + _data.effectDelay + _mParticleSystem.startDelay + dura;

                    float delay = _data.effectDelay + _mParticleSystem.startDelay;
                    Invoke("BeginSkill", _data.effectDelay + _mParticleSystem.startDelay);
                }
            }
        }
        // Area 4 is excluded because partCheck ends that cast itself.
        if (_isStarted && _data.effectArea != 4 && Time.time >= _endTime)
        {

            // Teardown is postponed while TimerUtil still reports time left for BeginSkill. The
            // hit effect may have been unparented in doEffect, so it is destroyed separately.
            if(TimerUtil.instance.getFuncRetainTime(BeginSkill) == 0)
            {
                if (_hit != null)
                {
                    Destroy(_hit.gameObject);
                }
                Destroy(_baseObj);
            }

        }
    }
    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the scheduling. It shows the UI effect
    /// once, runs the first tick immediately and registers effectRate - 1 more; for example,
    /// effectRate 3 with effectInterval 0.5 ticks at 0, 0.5 and 1.0 s.
    /// </summary>
    [Obfuscation(Exclude = true)]
    void BeginSkill()
    {

        if (_data.uiEffect > 0)
        {
            DungeonSceneMan.instance.fightNum.playSkillUI(_data.uiEffect);
        }
        Effect();
        if (_data.effectRate > 1)
        {
            TimerUtil.instance.registRepeatFunc(Effect, _data.effectInterval, (int)(_data.effectRate - 1));
        }
    }
    /// <summary>
    /// One tick: an optional camera shake, then the area and summon work in doEffect.
    /// </summary>
    void Effect()
    {
        if (_data.shakeType > 0)
        {
            DungeonSceneMan.instance.worldCamera.GetComponent<GameCameraAction>().shake(_data.shakeDuration, _data.shakePower, _data.shakeType);
        }
        doEffect();
    }

    /// <summary>
    /// Stops the Effect repeats and partCheck polling so TimerUtil does not call into this
    /// component after it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        TimerUtil.instance.unregistRepeatFunc(Effect);
        TimerUtil.instance.unregistRepeatFunc(partCheck);
    }

    /// <summary>
    /// Counts ticks so that the HitType 0 hit effect is placed and played only on the first one.
    /// </summary>
    private int effTime = 0;
    void doEffect()
    {
        effTime = effTime + 1;
        if (_isBaseSkill)
        {
            _center = _transform.position;
        }
        else
        {

            // The center is the first particle's position. In local simulation space it is
            // converted to world space by placing a scratch transform at this object's pose and
            // translating by the local offset, which applies rotation as well as position.
            ParticleSystem.Particle[] particles = new ParticleSystem.Particle[16];
            _mParticleSystem.GetParticles(particles);
            _center = particles[0].position;
            if(_mParticleSystem != null)
            {
                if (_mParticleSystem.simulationSpace == ParticleSystemSimulationSpace.Local)
                {
                    TransformUtil.tmpTF.position = _transform.position;
                    TransformUtil.tmpTF.rotation = _transform.rotation;
                    TransformUtil.tmpTF.Translate(_center);
                    _center = TransformUtil.tmpTF.position;
                }
            }
        }
        //fire hitpart
        
        if (_hit != null && effTime == 1)
        {
            if (_hit.HitType == 0)
            {
                _hit.transform.position = _center;
                _hit.transform.parent = null;
                _hit.gameObject.SetActive(true);
                _hit.Play();
            }
        }
        
        if (_data.effectArea == AREA_LINE)
        {
            // Ray from the center along this transform's forward, reaching effectRange; every
            // collider hit is tried, and team filtering is left to SkillEffect.
            Ray curRay = new Ray(_center, _transform.forward);
            RaycastHit[] hits;

            hits = Physics.RaycastAll(curRay, _data.effectRange);
            lineEffect(hits, _data);
        }
        else if (_data.effectArea == AREA_CIRCLE)
        {
             //以发射体为坐标中心
            float range = _data.effectRange;
            effectInCircle(_center, range, _data, false);

        }else if (_data.effectArea == AREA_CONE) 
        {
            // 0.577 is tan 30°, so the two far corners sit 30° either side of forward and the
            // triangle is a 60° wedge whose far edge lies effectRange ahead.
            Vector3 v0 = _transform.position;
            Vector3 v1 = _transform.position + (_transform.forward + _transform.right * 0.577f) * _data.effectRange;
            Vector3 v2 = _transform.position + (_transform.forward - _transform.right * 0.577f) * _data.effectRange;
            coneEffect(v0, v1, v2, _data);
        }
        else if(_data.effectArea == 5)//以玩家为坐标中心的矩形区域
        {
            // Rectangle effectRange2 wide, centered on this transform and extending effectRange
            // forward. The near corners are half the width to each side, and the far corners add
            // the forward length; they are passed in cyclic order far-left, far-right, near-right,
            // near-left.
            Quaternion rotation = _transform.rotation;
            Vector3 leftEnd = (_transform.position + rotation * Vector3.left * _data.effectRange2 / 2) + (rotation * Vector3.forward * 0);
            Vector3 rightEnd = (_transform.position + rotation * Vector3.right *  _data.effectRange2 / 2) + (rotation * Vector3.forward * 0);
            Vector3 right = leftEnd + (rotation*Vector3.forward)*_data.effectRange;//技能持续长度 
            Vector3 left = rightEnd + (rotation * Vector3.forward) * _data.effectRange;
            rectEffect(right, left,  rightEnd, leftEnd, _data); 
        }else if (_data.effectArea == 6)
        {
            //以玩家为坐标中心的扇形区域
            float eAngle = _data.effectRange2/2;
            Vector3 progress = _transform.forward;
            sectorEffect(progress, eAngle, _data);
        }

        // Summoning runs on every tick, after the area effects. monsterID is read as triples of
        // minimum skill level, monster id and lifetime; a length not divisible by 3 stops here
        // with a warning.
        if (_data.monsterID.Length > 0)
        {
            int callMonsterID = 0;
            float callMonLastTime = 0;
            Debug.Log("skill call monster call len:" + _data.monsterID.Length);
            if (_data.monsterID.Length % 3 != 0)
            {
                Debug.LogWarning("skill call monster call error len:" + _data.monsterID.Length);
                return;
            }

            // Scans the triples from the end and takes the first whose level threshold the skill
            // level reaches. For example, [1,101,10, 5,102,15] with skill level 4 skips the
            // level-5 tier and picks monster 101 with lifetime 10.
            for (int i = _data.monsterID.Length - 1; i >= 0; i -= 3)
            {
                if (_skilllv >= _data.monsterID[i - 2])
                {
                    callMonsterID = _data.monsterID[i - 1];
                    callMonLastTime = _data.monsterID[i];
                    break;
                }
            }
            if (callMonsterID > 0)
            {
                MonsterConfig mcfg = GameData.instance.configData.getMonsterConfigByID(callMonsterID);
                if (mcfg == null)
                {
                    Debug.LogWarning("can not find call monster , skill:" + _data.id);
                    return;
                }
                float range = _data.callRang;
                
                for (int i = 0; i < _data.callNum; i++)
                {
                    
                    // Each summon lands at a random offset inside a square of half-size callRang
                    // around this transform, joins the caster's team and gets the tier's lifetime
                    // as _callEndTime.
                    Vector3 callcent = new Vector3(UnityEngine.Random.Range(-range, range), 0, UnityEngine.Random.Range(-range, range)) + _transform.position;
                    ActionBase a = DungeonSceneMan.instance.createEnemyAt(callMonsterID, _teamid, callcent, Vector3.zero, 0, 0);
                    a._callEndTime = callMonLastTime;
                }
                Debug.Log("skill call monster:" + callMonsterID);
            }
            else
            {
                 Debug.LogWarning("can not find call monster , skill:" + _data.id);
            }
        }
    }

    /// <summary>
    /// Polled every 0.1 s for area 4. It stops when the base object or particle system is gone and
    /// destroys the base object at _endTime. Each live particle is a circle of radius effectRange;
    /// isPartEff makes effectInCircle skip and record fighters in _hitedObj, so a fighter takes one
    /// hit until the list is cleared.
    /// </summary>
    void partCheck()
    {
        if (_baseObj == null || _mParticleSystem == null)
        {
            TimerUtil.instance.unregistRepeatFunc(partCheck);
            return;
        }
        if(Time.time >= _endTime)
        {
            TimerUtil.instance.unregistRepeatFunc(partCheck);
            _hitedObj = null;
            Destroy(_baseObj);
            return;
        }
        // The buffer is sized once to maxParticles and shared with partCheck2; GetParticles
        // returns how many entries are valid.
        if (particles == null)
        {
            particles = new ParticleSystem.Particle[_mParticleSystem.maxParticles];
        }
        int pLen = _mParticleSystem.GetParticles(particles);
       
        bool isparentSpaceLocal = _mParticleSystem.simulationSpace == ParticleSystemSimulationSpace.Local;
        for (int i = 0; i < pLen;i++ )
        {
            Vector3 center = particles[i].position;
            // Local particle positions are offset by the particle system's world position.
            if(isparentSpaceLocal)
            {
                center = center + _mParticleSystem.transform.position;
            }
            float range = _data.effectRange;
            effectInCircle(center, range, _data,true);
        }
    }

    /// <summary>
    /// Polled every 0.1 s for area 8. Unlike partCheck, it keeps no per-fighter memory, so a
    /// fighter can be hit once per touching particle per poll; instead, every particle that hits
    /// something is removed.
    /// </summary>
    void partCheck2()
    {
        if (_baseObj == null || _mParticleSystem == null)
        {
            TimerUtil.instance.unregistRepeatFunc(partCheck2);
            return;
        }
        if (Time.time >= _endTime)
        {
            TimerUtil.instance.unregistRepeatFunc(partCheck2);
            _hitedObj = null;
            Destroy(_baseObj);
            return;
        }
        if (particles == null)
        {
            particles = new ParticleSystem.Particle[_mParticleSystem.maxParticles];
        }
        int pLen = _mParticleSystem.GetParticles(particles);

        bool isparentSpaceLocal = _mParticleSystem.simulationSpace == ParticleSystemSimulationSpace.Local;
        bool hasHit = false;
        int rlen = pLen;
        for (int i = 0; i < pLen; i++)
        {
            Vector3 center = particles[i].position;
            if (isparentSpaceLocal)
            {
                center = center + _mParticleSystem.transform.position;
            }
            float range = _data.effectRange;
            // True when any scanned fighter was in range, even if SkillEffect then skipped it.
            bool hited = effectInCircle(center, range, _data, false);
            if (hited)
            {
                hasHit = true;
                //killdump
                particles[i].lifetime = 0;
                particles[i].position = Vector3.zero;
                rlen--;
            }
        }
        if (hasHit)
        {
            _mParticleSystem.SetParticles(particles, pLen);
        }
    }
    /// <summary>
    /// Lazily allocated by partCheck or partCheck2.
    /// </summary>
    private ParticleSystem.Particle[] particles;

    /// <summary>
    /// Requires _hitedObj to be allocated, which FixedUpdate does only for area 4.
    /// </summary>
    bool hasHited(GameObject hurtObj)
    {
        return _hitedObj.Contains(hurtObj);
    }

    /// <summary>
    /// Each hit collider is passed as a HeroAction when it has one, otherwise as a MonAction;
    /// colliders with neither reach SkillEffect as null and are ignored there.
    /// </summary>
    void lineEffect(RaycastHit[] hits, ActiveSkill cfg)
    {
        int lens = hits.Length;
        for (int i = 0; i < lens; i++)
        {
            HeroAction h = hits[i].collider.GetComponent<HeroAction>();
            if (h != null)
            {
                SkillEffect(h, cfg);
            }
            else
            {
                SkillEffect(hits[i].collider.GetComponent<MonAction>(), cfg);
            }
        }
    }

    //标准算法 获取 某个坐标 给定范围内 的 所有目标
    bool effectInCircle(Vector3 pos, float range, ActiveSkill cfg,bool isPartEff)
    {
        // Team index j doubles as the team id compared with _teamid. With sub-skills every team is
        // scanned, because SkillEffect re-checks the side for the parent and for each sub-skill
        // separately. Returns true when any fighter was in range; partCheck2 uses this to remove
        // particles.
        bool isHit = false; //for blast
        for (int j = 0; j < DungeonSceneMan.instance.teams.Length; j++)
        {
            //考虑 存在 派生技能的情况
            if ((cfg.subSkill != null && cfg.subSkill.Length > 0) || shouldEffect(j, cfg.target))
            {
                Team t = DungeonSceneMan.instance.teams[j];
                int len = t.mons.Count;
                for (int i = 0; i < len; i++)
                {
                    // In particle mode, fighters already hit during this cast are skipped and
                    // newly hit ones are recorded.
                    if(isPartEff)
                    {
                        if(hasHited(t.mons[i].gameObject))
                        {
                            continue;
                        }
                    }
                    if (isInRange(pos, t.mons[i].transform.position, range))
                    {
                        SkillEffect(t.mons[i], cfg);
                        isHit = true;
                        if(isPartEff) 
                        {
                            _hitedObj.Add(t.mons[i].gameObject);
                        }
                    }
                }
                len = t.heros.Count;
                for (int i = 0; i < len; i++)
                {
                    if (isPartEff)
                    {
                        if (hasHited(t.heros[i].gameObject))
                        {
                            continue;
                        }
                    }

                    if (isInRange(pos, t.heros[i].transform.position, range))
                    {
                        SkillEffect(t.heros[i], cfg);
                        isHit = true;
                        if (isPartEff)
                        {
                            _hitedObj.Add(t.heros[i].gameObject);
                        }
                    }
                }
            }
        }
        return isHit;
    }
 
    /// <summary>
    /// Same team scan as effectInCircle, but with the XZ triangle test and no hit memory.
    /// </summary>
    void coneEffect(Vector3 v0, Vector3 v1, Vector3 v2, ActiveSkill cfg)
    {
        for (int j = 0; j < DungeonSceneMan.instance.teams.Length; j++)
        {
            if ((cfg.subSkill != null && cfg.subSkill.Length > 0) || shouldEffect(j, cfg.target))
            {
                int len = DungeonSceneMan.instance.teams[j].mons.Count;
                for (int i = 0; i < len; i++)
                {
                    if (isINTriangle(DungeonSceneMan.instance.teams[j].mons[i].transform.position, v0, v1, v2))
                    {
                        SkillEffect(DungeonSceneMan.instance.teams[j].mons[i],cfg);
                    }
                }
                len = DungeonSceneMan.instance.teams[j].heros.Count;
                for (int i = 0; i < len; i++)
                {
                    if (isINTriangle(DungeonSceneMan.instance.teams[j].heros[i].transform.position, v0, v1, v2))
                    {
                        SkillEffect(DungeonSceneMan.instance.teams[j].heros[i],cfg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Corners must arrive in cyclic order around the rectangle, because isINRect treats v0-v1 and
    /// v3-v2, and v3-v0 and v2-v1, as opposite edges; doEffect supplies far-left, far-right,
    /// near-right, near-left.
    /// </summary>
    void rectEffect(Vector3 leftEnd, Vector3 rightEnd,Vector3 right,Vector3 left, ActiveSkill cfg)
    {
        for (int j = 0; j < DungeonSceneMan.instance.teams.Length; j++)
        {
            if ((cfg.subSkill != null && cfg.subSkill.Length > 0) || shouldEffect(j, cfg.target))
            {
                int len = DungeonSceneMan.instance.teams[j].mons.Count;
                for (int i = 0; i < len; i++)
                {
                    if (isINRect(DungeonSceneMan.instance.teams[j].mons[i].transform.position, leftEnd,rightEnd,right,left))
                    {
                        SkillEffect(DungeonSceneMan.instance.teams[j].mons[i],cfg);
                    }
                }
                len = DungeonSceneMan.instance.teams[j].heros.Count;
                for (int i = 0; i < len; i++)
                {
                    if (isINRect(DungeonSceneMan.instance.teams[j].heros[i].transform.position, leftEnd, rightEnd, right, left))
                    {
                        SkillEffect(DungeonSceneMan.instance.teams[j].heros[i],cfg);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The apex is _center rather than a parameter, and the radius is _data.effectRange even when
    /// cfg is a sub-skill.
    /// </summary>
    void sectorEffect(Vector3 centerForwrd, float eAngle, ActiveSkill cfg)
    {
        for (int j = 0; j < DungeonSceneMan.instance.teams.Length; j++)
        {
            if ((cfg.subSkill != null && cfg.subSkill.Length > 0) || shouldEffect(j, cfg.target))
            {
                int len = DungeonSceneMan.instance.teams[j].mons.Count;
                for (int i = 0; i < len; i++)
                {
                    if (isInSector(_center, DungeonSceneMan.instance.teams[j].mons[i].transform.position, centerForwrd, _data.effectRange, eAngle))
                    {
                        SkillEffect(DungeonSceneMan.instance.teams[j].mons[i],cfg);
                    }
                }
                len = DungeonSceneMan.instance.teams[j].heros.Count;
                for (int i = 0; i < len; i++)
                {
                    if (isInSector(_center, DungeonSceneMan.instance.teams[j].heros[i].transform.position, centerForwrd, _data.effectRange, eAngle))
                    {
                        SkillEffect(DungeonSceneMan.instance.teams[j].heros[i],cfg);
                    }
                }
            }
        }

    }

    //cfg 用作派生技能 ，大部分情况下 普通技能派生的技能 范围，buff 等 
    //都同父技能相同，根据后台配置就行
    bool shouldEffect(int teamid, int targetType)
    {
        // Also called with a fighter's teamid from SkillEffect, so team indices and team ids must
        // share one numbering. Any target value other than 1 or 2 matches nothing.
        if ((teamid == _teamid && targetType == MY_SIDE)
            || (teamid != _teamid && targetType == ENEMY_SIDE))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies one skill to one monster, then does the same for each sub-skill id looked up in
    /// config. A sub-skill is applied even when the parent's side check failed, so a sub-skill can
    /// reach the other side. Monsters still appearing are skipped.
    /// </summary>
    public void SkillEffect(MonAction ma,ActiveSkill cfg)
    {
        ActiveSkill data = _data;
        if (cfg != null)
        {
            data = cfg;//used for subskill
        }
        if (ma == null)
        {
            return;
        }
        if (shouldEffect(ma.teamid, cfg.target))
        {
            if (ma.isAppearFinish)
            {
                switch (data.type)
                {
                    case 1:
                    case 4://自爆技能和普通技能一样 
                        // Types 1 and 4 deal damage scaled by curPowFactor. hitBack pushes the
                        // monster away from the current center; for example, a monster at (3,0,4)
                        // with the center at the origin is pushed along (3,0,4).
                        int dmg = ma.SkillHit(_id, _att, curPowFactor(data), _level, _critRate, _critHitFactor, _hitAddFactor,_owner);
                        if (data.hitBack > 0)
                        {
                            Vector3 dir = ma.transform.position - _center;
                            ma.setHitBack(dir, data.hitBack, 1000);
                        }
                        break;
                    case 2:
                        break;
                    case 3:
                         // Healing monsters is gated by this skill's own canSkillHealOther flag,
                         // while the hero overload checks the hero's flag.
                         if(canSkillHealOther)
                        { 
                            ma.SkillHeal(_id, _att, curPowFactor(data), _level); 
                        }
                        break;
                }

                // Buffs apply for every type, including type 2, whose switch case does nothing.
                if (data.buffID > 0)
                {
                    ma.addbuff(data.buffID, _id, _att, _level,_owner,_skilllv);
                }
                PlayHitEffect(ma);
            }
        }
        if (data.subSkill != null)
        {
            for (int i = 0; i < data.subSkill.Length; i++)
            {
                ActiveSkill subSkill = GameData.instance.configData.getActiveSkill(data.subSkill[i]);
                SkillEffect(ma,subSkill);
            }
            
        }
    }

    /// <summary>
    /// Power grows linearly from level 1 as powFactor + powGrow * (skilllv - 1); for example,
    /// powFactor 1000, powGrow 50 and level 3 give 1100. This cast's _skilllv is used even for
    /// sub-skills.
    /// </summary>
    private int curPowFactor(ActiveSkill skillData)
    {
       return skillData.powFactor + skillData.powGrow * _skilllv - skillData.powGrow;
        
    }
    /// <summary>
    /// Hero counterpart of the monster overload, without the appearance check or hit-back.
    /// </summary>
    public void SkillEffect(HeroAction ha, ActiveSkill cfg)
    {
        ActiveSkill data = _data;
        if (cfg != null)
        {
            data = cfg;//used for subskill
        }
        if (ha == null)
        {
            return;
        }
        if (shouldEffect(ha.teamid, cfg.target))
        {
            switch (data.type)
            {
                case 1:
                case 4:
                    int dmg = ha.SkillHit(_id, _att, curPowFactor(data), _level, _critRate, _critHitFactor, _hitAddFactor, _owner);
                    break;
                case 2:
                    break;
                case 3:
                    if(ha.canSkillHealOther)
                    {
                        print(ha.id + " : " + ha.canSkillHealOther);
                        ha.SkillHeal(_id, _att, curPowFactor(data), _level);
                    }
                    
                    break;
            }
            if (data.buffID > 0)
            {
                ha.addbuff(data.buffID, _id, _att, _level,_owner, _skilllv);
            }
            PlayHitEffect(ha);
        }
        if (data.subSkill != null)
        {
            for (int i = 0; i < data.subSkill.Length; i++)
            {
                ActiveSkill subSkill = GameData.instance.configData.getActiveSkill(data.subSkill[i]);
                SkillEffect(ha, subSkill);
            }
        }
    }

    /// <summary>
    /// True only when the scene's curType is 11 and this skill's owner is the scene's current hero.
    /// </summary>
    bool isShoudSendDmg()
    {
        return DungeonSceneMan.instance.curType == 11 && _owner != null&& 
        (_owner == DungeonSceneMan.instance.curHeroAction);
    }

    /// <summary>
    /// A positive HitType moves and replays the single shared hit effect one unit above each
    /// affected target.
    /// </summary>
    void PlayHitEffect(MonAction a)
    {
        if (_hit == null)
        {
            return;
        }
        if (_hit.HitType > 0)
        {
            _hit.transform.position = a.transform.position + Vector3.up;
            _hit.Play();
        }
    }
    void PlayHitEffect(HeroAction a)
    {
        if (_hit == null)
        {
            return;
        }

        if (_hit.HitType > 0)
        {
            _hit.transform.position = a.transform.position + Vector3.up;
            _hit.Play();
        }
    }
    void PlayHitEffect(Transform tf)
    {
        if (_hit == null)
        {
            return;
        }
     
    }

    /// <summary>
    /// 根据向量积 判断三角形面积
    /// </summary>
    public static float triangleArea(float v0x,float v0y,float v1x,float v1y,float v2x,float v2y) {
        // Shoelace formula: half the absolute cross product of two edges, in the XZ plane since
        // callers pass x and z.
        return Mathf.Abs((v0x * v1y + v1x * v2y + v2x * v0y - v1x * v0y - v2x * v1y - v0x * v2y) / 2);
    }

    /// <summary>
    /// The point lies in the triangle when the three sub-triangles it forms add up to the
    /// triangle's area, within 0.01. For example, triangle (0,0),(2,0),(0,2) has area 2; point
    /// (0.5,0.5) gives 0.5 + 0.5 + 1 = 2, inside, while point (2,2) gives 2 + 2 + 2 = 6, outside.
    /// Heights are ignored.
    /// </summary>
    public static bool isINTriangle(Vector3 point, Vector3 v0, Vector3 v1, Vector3 v2)
    {
        float a = point.x;
        float b = point.z;
        float x0 = v0.x;
        float z0 = v0.z;
        float x1 = v1.x;
        float z1 = v1.z;
        float x2 = v2.x;
        float z2 = v2.z;

        float c = triangleArea(x0, z0, x1, z1, x2, z2);
        float s = triangleArea(x0, z0, x1, z1, a, b) + triangleArea(x0, z0, a, b, x2, z2) + triangleArea(a, b, x1, z1, x2, z2);
        if (Mathf.Abs(c - s) <= 0.01f) return true;
        return false;
    }

    /// <summary>
    /// Uses horizontal distance only, strictly less than dis; for example, center at the origin,
    /// target (3, y, 4) and dis 5 give 25 &lt; 25, so the target is outside.
    /// </summary>
    public static bool isInRange(Vector3 center, Vector3 target, float dis)
    {
        float xj = target.x - center.x;
        float zj = target.z - center.z;
        if (xj * xj + zj * zj < dis * dis)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passes when the target is within the XZ radius and no more than angle degrees from forward;
    /// Vector3.Angle uses the full 3D vectors, so height differences count in the angle.
    /// </summary>
    public static bool isInSector(Vector3 center,Vector3 target,Vector3 forward,float radiu,float angle)
    {
        
        if (isInRange(center, target, radiu))
        {
            float res = Vector3.Angle(target - center, forward);
            if (res <= angle)
            {
                return true;
            }
        }
        return false; 
    }

    /// <summary>
    /// 2D cross product of (p1 - p0) and (p2 - p0); its sign tells which side of the line through
    /// p0 and p2 the point p1 lies on, and it is zero when they are collinear.
    /// </summary>
    private float Multiply(float p1x, float p1y, float p2x, float p2y, float p0x, float p0y)
    {
        return ((p1x - p0x) * (p2y - p0y) - (p2x - p0x) * (p1y - p0y));
    }
    private bool isINRect(Vector3 point,Vector3 v0,Vector3 v1,Vector3 v2,Vector3 v3)
    {
        float mypx = point.x;
        float mypy = point.z;

        float _x0 = v0.x;
        float _z0 = v0.z;
        float _x1 = v1.x;
        float _z1 = v1.z;
        float _x2 = v2.x;
        float _z2 = v2.z;
        float _x3 = v3.x;
        float _z3 = v3.z;
        // The point is inside, or on the border, when it is not strictly on the same side of both
        // edges in each opposite pair: the first product covers edges v0-v1 and v3-v2, the second
        // covers v3-v0 and v2-v1.
        if (Multiply(mypx, mypy, _x0, _z0, _x1, _z1) * Multiply(mypx, mypy, _x3, _z3, _x2, _z2) <= 0 && Multiply(mypx, mypy, _x3, _z3, _x0, _z0) * Multiply(mypx, mypy, _x2, _z2, _x1, _z1) <= 0)
        {
            return true;
        }
        return false;
    }
}

/// <summary>
/// Names for ActiveSkill.type as SkillEffect switches on it: 1 deals damage, 2 has no direct action
/// so only the buff applies, 3 heals, and 4 is handled like 1.
/// </summary>
public class SkillEffectType
{
    public const int HIT = 1;
    public const int BUFF = 2;
    public const int HEAL = 3;
    public const int SUICIDE_BOMB = 4;
}
