/*
 * Holds one funnel unit's stats and derives hp, att and def from base value, growth and level,
 * then adjusts them with passive skills and a dictionary of extra attributes. Both constructors
 * store their inputs and call initSkill. initSkill resolves each passive skill id below 3000 into
 * a PassiveSkill through GameData and keeps those ids in _pSkillIDs. The stat getters recompute on
 * every read, so setLvUp and setAttrDic take effect at once. crit, critHurt, addHurt and
 * absorbHurt come only from the attribute dictionary, under keys 4 to 7.
 */
using System.Collections.Generic;

public class FunnelData
{
    private int _serverId;
    private int _baseId;
    private int _lv;
    private int _grow;
    private int _hp;
    private int _att;
    private int _def;
    private Dictionary<int, int> _skills;
    private FunnelConfig _config;
    private Dictionary<int, int> _attrDic; // 所有的属性
    private List<PassiveSkill> _pSkillDatas; // 目前拥有的所有被动技能
    public int[] _aSkillIDs;
    public int[] _pSkillIDs;

    /// <summary>
    /// Resolves the config from GameData by baseId. pasSkills and attrDic are kept as given, not
    /// copied. Both must be non-null because initSkill and the stat getters read them.
    /// </summary>
    public FunnelData(int serverId, int baseId, int lv, int grow, int hp, int att, int def, Dictionary<int, int> pasSkills, Dictionary<int, int> attrDic, int configId)
    {
        _serverId = serverId;
        _baseId = baseId;
        _lv = lv;
        _grow = grow;
        _hp = hp;
        _att = att;
        _def = def;
        _skills = pasSkills;
        _attrDic = attrDic;
        _config = GameData.instance.configData.getFunnelConfigById(baseId);
        // 技能
        initSkill();
    }

    /// <summary>
    /// Takes the config directly instead of looking it up; clone uses this to build a copy without
    /// another GameData lookup.
    /// </summary>
    public FunnelData(int serverId, int baseId, int lv, int grow, int hp, int att, int def, Dictionary<int, int> pasSkills,
        Dictionary<int, int> attrDic, FunnelConfig config)
    {
        _serverId = serverId;
        _baseId = baseId;
        _lv = lv;
        _grow = grow;
        _hp = hp;
        _att = att;
        _def = def;
        _skills = pasSkills;
        _attrDic = attrDic;
        _config = config;

        // 技能
        initSkill();
    }

    public int serverId
    {
        get { return _serverId; }
    }

    public int baseId
    {
        get { return _baseId; }
    }

    public int lv
    {
        get { return _lv; }
    }

    public int grow
    {
        get { return _grow; }
    }

    public int hp
    {
        get
        {
            // Level 1 yields the base value, and each further level adds a twentieth of it scaled
            // by 1 + grow/100. For _hp = 200, grow = 50 and lv = 3: 10 * 1.5 * 2 + 200 = 230.
            int roundVal = UnityEngine.Mathf.RoundToInt(((float) _hp/20)*(1 + (float)_grow/100)*(_lv-1) + _hp);
            // 被动技能
            calPassiveSkill(ref roundVal, 3);

            //引导属性
            calPassiveAttr(ref roundVal, 1);

            return roundVal;
        }
    }

    public int baseHp
    {
        // Uses the same formula as hp without the skill and attribute steps, so hp minus baseHp is
        // the bonus from those two sources.
        get { return UnityEngine.Mathf.RoundToInt(((float) _hp/20)*(1 + (float)_grow/100)*(_lv-1) + _hp); }
    }

    public int att
    {
        get
        {
            // The skill type and the attribute key differ for each stat: att uses skill 1 and key
            // 2, def uses skill 2 and key 3, and hp uses skill 3 and key 1.
            int roundVal = UnityEngine.Mathf.RoundToInt(((float) _att/20)*(1 + (float) _grow/100)*(_lv-1) + _att);
            // 被动技能
            calPassiveSkill(ref roundVal, 1);
            //引导属性
            calPassiveAttr(ref roundVal, 2);

            return roundVal;
        }
    }

    public int baseAtt
    {
        get { return UnityEngine.Mathf.RoundToInt(((float) _att/20)*(1 + (float) _grow/100)*(_lv-1) + _att); }
    }

    public int def
    {
        get
        {
            int roundVal = UnityEngine.Mathf.RoundToInt(((float) _def/20)*(1 + (float) _grow/100)*(_lv-1) + _def);
            // 被动技能
            calPassiveSkill(ref roundVal, 2);

            //引导属性
            calPassiveAttr(ref roundVal, 3);
            return roundVal; 
        }
    }

    public int baseDef
    {
        get
        {
            return UnityEngine.Mathf.RoundToInt(((float) _def/20)*(1 + (float) _grow/100)*(_lv-1) + _def);
        }
    }

    public int crit
    {
        get
        {
            // Starts from 0 with no base value and no passive skill step, so crit is 0 unless the
            // attribute dictionary has key 4.
            int bm = 0;
            // 引导属性
            calPassiveAttr(ref bm, 4);
            return bm;
        }
    }

    public int critHurt
    {
        get
        {
            int bm = 0;
            //引导属性 伤害计算函数里定义
            calPassiveAttr(ref bm, 5);
            return bm;
        }
    }

    public int addHurt
    {
        get
        {
            // 引导属性
            int bm = 0;
            calPassiveAttr(ref bm, 6);
            return bm;
        }
    }

    public int absorbHurt
    {
        get
        {
            int bm = 0;
            //引导属性
            calPassiveAttr(ref bm, 7);
            return bm;

        }
    }

    public Dictionary<int, int> skills
    {
        get { return _skills; }
    }

    public FunnelConfig config
    {
        get { return _config; }
    }

    public Dictionary<int, int> attrDic
    {
        get { return _attrDic; }
    }

    public int[] aSkillIDs
    {
        // Read straight from _config, so this throws NullReferenceException when _config is null.
        get { return _config.actSkill; }
    }

    public int[] pSkillIDs
    {
        get { return _pSkillIDs; }
    }

    private void initSkill()
    {
        List<int> pList = new List<int>();
        List<int> aList = new List<int>();
        _pSkillDatas = new List<PassiveSkill>();
        foreach (int id in _skills.Keys)
        {
            // Ids of 3000 and above are left out of both _pSkillDatas and _pSkillIDs.
            if (id >= 3000)
                continue;
            // A null lookup result is still added to the list; calPassiveSkill skips null entries.
            _pSkillDatas.Add(GameData.instance.configData.getPassiveSkill(id));
            pList.Add(id);
        }

        _pSkillIDs = pList.ToArray();
    }

    /// <summary>
    /// Applies each held passive skill whose type equals the requested stat, in list order, through
    /// ActionBase.calVStatic with that skill's calType and val. Skills of other types leave bv
    /// unchanged.
    /// </summary>
    private void calPassiveSkill(ref int bv, int type)
    {
        for (int i = 0; i < _pSkillDatas.Count; i++)
        {
            PassiveSkill data = _pSkillDatas[i];
            if(data == null)
                continue;
           if(type != data.type)   
                continue;     
            float addV = data.val;
            switch (data.type)
            {
                        case (int) PassiveSkillConst.TYPE_ATT: //攻击力 1
                        ActionBase.calVStatic(ref bv, data.calType, addV);
                        break;
                        case (int) PassiveSkillConst.TYPE_DEF: //防御力 2
                        ActionBase.calVStatic(ref bv, data.calType, addV);
                        break;
                        case (int) PassiveSkillConst.TYPE_HP: //生命值 3
                        ActionBase.calVStatic(ref bv, data.calType, addV);
                        break;
                        case (int) PassiveSkillConst.TYPE_CRIT: //暴击 4
                        ActionBase.calVStatic(ref bv, data.calType, addV);
                        break;
                default:
                    break;
            }
        }
    }

    /**
     * 被动引导属性
     */
    private void calPassiveAttr(ref int attr, int type)
    {
        // A missing key adds nothing. Callers run this after the passive skill step, so calVStatic
        // never acts on this bonus.
        if (_attrDic.ContainsKey(type))
        {
            attr += _attrDic[type];
        }
    }

    /// <summary>
    /// The copy shares _skills and _attrDic with this object, so changes to either dictionary show
    /// in both, while setAttrDic on one replaces only its own reference. initSkill runs again and
    /// rebuilds the skill lists.
    /// </summary>
    public FunnelData clone()
    {
        FunnelData data = new FunnelData(_serverId, _baseId, _lv, _grow, _hp, _att, _def, _skills, _attrDic, _config);
        return data;
    }

    public void setAttrDic(Dictionary<int, int> dic)
    {
        _attrDic = dic;
    }

    /// <summary>
    /// Raises the level by one with no cap. hp, att and def grow on their next read because the
    /// getters recompute from _lv.
    /// </summary>
    public void setLvUp()
    {
        _lv++;
    }
}
