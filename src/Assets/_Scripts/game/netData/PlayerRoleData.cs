using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerRoleData
{

    public RoleConfig roleConfig;

    public int rid;
    public string rName;

    public RoleTitleConfig roleTitle;
    public WeaponData[] weapons;
    public RoleEquip[] equips;

    public int otherFightPowFromSvr;
    public List<HeroData> otherHeroLisFromSvr = new List<HeroData>();
    public List<HeroData> otherPvPHeroListFromSvr = new List<HeroData>();
    public int face;
    public string faceName { get { return GameData.instance.configData.getSkinName(face.ToString()); } }

    private int _curFunnelID;//当前使用的炮台ID;
    public int curFunnelServerId { get { return _curFunnelID; } set { _curFunnelID = value; } }

    private int _currWingServerId;
    public int currWingId { get { return _currWingServerId; } set { _currWingServerId = value; } }

    private GuildData _curGuildData;
    public GuildData curGuildData { get { return _curGuildData; } set { _curGuildData = value; } }

    private int _guildId;
    public int GuildId { get { return _guildId; } set { _guildId = value; } }

    private List<WingImprintData> _wImprintData;
    private int _imprintStage;
    public int ImprintStage
    {
        get { return _imprintStage; }
        set
        {
            _imprintStage = value;
            if (_imprintStage > 5)
            {
                _imprintStage = 5;
            }
        }
    }

    public int lv = 1;

    public int heroActiveHpAdd;
    public int heroActiveDefAdd;
    public int heroActiveAttAdd;
    public int heroActiveCritAdd;

    //荣誉值
    public int arenaScore;
    public RoleSkill[] curSkill;

    private List<FunnelData> _funnelDatas;
    private List<WingData> _wingDatas;
    public PassiveSkill[] curPassiveSkill;
    private List<RoleTitle> _roleTitleList;
    private List<RoleSkill> _skillList;
    public List<RoleSkill> skillList
    {
        get { return _skillList; }
    }
    public List<RoleSkill> pSkillLis
    {
        get
        {
            List<RoleSkill> retLis = new List<RoleSkill>();
            for (int i = 0; i < _skillList.Count; i++)
            {
                if (_skillList[i].skill2 != null)
                {
                    retLis.Add(_skillList[i]);
                }
            }
            return retLis;
        }
    }

    private List<PassiveSkill> _skillPassiveList;
    public List<PassiveSkill> skillPassiveList
    {
        get { return _skillPassiveList; }
    }
    public List<RoleTitle> roleTitleList
    {
        get { return _roleTitleList; }
    }

    public int fightPow
    {
        get
        {
            if (this.roleConfig == null)
            {
                this.roleConfig = GameData.instance.configData.getRole(1);
            }

            float a1 = this.att;
            float d1 = this.def;
            float c = this.critRate;
            float k = this.critHitFactor;
            float a2 = this.hitAdd;
            float d2 = this.hitSub;

            float attackAdd = (hitAdd / (2500 + 1.02f * hitAdd)) * att;//命中带来的攻击力
            float defAdd = (hitSub / (2500 + 1.02f * hitSub)) * def;//闪避带来的防御力
            float critAdd = att * (k - 1) * c;
            float powFactor = att + (hp * 0.1f) + def + attackAdd + defAdd + critAdd;

            float retVal = (powFactor);

            int retVal2 = Mathf.RoundToInt(retVal);

            for (int i = 0; i < curSkill.Length; i++)
            {
                if (curSkill[i] == null)
                {
                    continue;
                }
                retVal2 += (curSkill[i].skill.fightAdd + (curSkill[i].lv - 1) * curSkill[i].skill.fightAddGrow);
            }

            for (int i = 0; i < _skillList.Count; i++)
            {
                if (_skillList[i].skill2 != null)
                {
                    retVal2 += (_skillList[i].skill2.fight + (_skillList[i].lv - 1) * _skillList[i].skill2.fightGrow);
                }
            }
            return retVal2;
        }
    }

    public static int calFightPow(float att, float hp, float def, float crit, float critHit, float hitAdd, float hitSub)
    {
        float critRate = calCritRate(crit);
        float critHitFactor = (critHit + 2500) / 2550 + 0.5f;
        float hitAddFactor = hitAdd / (2500 + 1.02f * hitAdd) * att;
        float hitSubFactor = hitSub / (2500 + 1.02f * hitSub) * def;
        float critAdd = att * (critHitFactor - 1) * critRate;
        float powFactor = att + (hp * 0.1f) + def + hitAddFactor + hitSubFactor + critAdd;
        return (int)powFactor;
    }

    /// <summary>
    /// 角色攻击力
    /// </summary>
    public int att
    {
        get
        {
            float retVal = roleConfig.att + roleConfig.attGrow * (lv - 1);
            int task = 0;
            calPassiveSkill(ref task, 1);
            retVal += task;


            FunnelData funnelData = this.curFunnel;
            retVal += (weapons[0] != null ? (weapons[0].attack + weapons[0].config.strengGrow * gun1Lv) : 0) + (funnelData != null ? funnelData.att : 0) + (this.roleTitle != null ? this.roleTitle.att : 0);

            for (int i = equips.Length - 1; i >= 0; --i)
            {
                if (equips[i] != null && equips[i].gcf != null)
                {
                    retVal += equips[i].att;
                }
            }

            WingData wData = this.curWingData;
            retVal += wData != null ? wData.wingAtt : 0;
            retVal += heroActiveAttAdd;
            retVal += getImprintFightByType(2);

            return Mathf.RoundToInt(retVal);
        }
    }

    /// <summary>
    /// 角色防御力
    /// </summary>
    public int def
    {
        get
        {
            float retVal = roleConfig.def + roleConfig.defGrow * (lv - 1);

            int task = 0;
            calPassiveSkill(ref task, 2);
            FunnelData funnelData = this.curFunnel;
            retVal += task;
            retVal += (this.roleTitle != null ? this.roleTitle.def : 0) + (funnelData != null ? funnelData.def : 0);
            for (int i = equips.Length - 1; i >= 0; --i)
            {
                if (equips[i] != null && equips[i].gcf != null)
                {
                    retVal += equips[i].def;
                }
            }

            WingData wData2 = this.curWingData;
            retVal += wData2 != null ? wData2.wingDef : 0;
            retVal += heroActiveDefAdd;
            retVal += getImprintFightByType(3);

            return Mathf.RoundToInt(retVal);
        }
    }

    public int hp
    {
        get
        {
            float retVal = roleConfig.hp + roleConfig.hpGrow * (lv - 1);

            int task = 0;
            calPassiveSkill(ref task, 3);
            FunnelData funnelData = this.curFunnel;
            retVal += task;
            retVal += (this.roleTitle != null ? this.roleTitle.hp : 0) + (funnelData != null ? funnelData.hp : 0);
            for (int i = equips.Length - 1; i >= 0; --i)
            {
                if (equips[i] != null && equips[i].gcf != null)
                {
                    retVal += equips[i].hp;
                }
            }

            WingData wData2 = this.curWingData;
            retVal += wData2 != null ? wData2.wingHp : 0;
            retVal += heroActiveHpAdd;
            retVal += getImprintFightByType(1);

            return Mathf.RoundToInt(retVal);
        }
    }

    public int crit
    {
        get
        {
            float retVal = roleConfig.crit + roleConfig.critGrow * (lv - 1);
            int task = 0;
            calPassiveSkill(ref task, 4);
            FunnelData funnelData = this.curFunnel;
            retVal += task;
            retVal += (this.roleTitle != null ? this.roleTitle.crit : 0) + (funnelData != null ? funnelData.crit : 0);

            for (int i = equips.Length - 1; i >= 0; --i)
            {
                if (equips[i] != null && equips[i].gcf != null)
                {
                    retVal += equips[i].crit;
                }
            }

            WingData wData2 = this.curWingData;
            retVal += wData2 != null ? wData2.wingCrit : 0;
            retVal += heroActiveCritAdd;
            retVal += getImprintFightByType(4);

            return Mathf.RoundToInt(retVal);
        }
    }


    public int critHit
    {
        get
        {
            int retVal = roleConfig.critHit + roleConfig.critHitGrow * (lv - 1) + (this.roleTitle != null ? this.roleTitle.critHit : 0);

            FunnelData funnelData = this.curFunnel;

            retVal += (funnelData != null ? funnelData.critHurt : 0) + gun1CritHurt + gun2CritHurt;
            retVal += getImprintFightByType(5);
            return retVal;
        }
    }


    public int hitAdd
    {
        get
        {
            int retVal = roleConfig.hitAdd + roleConfig.hitAddGrow * (lv - 1) + (this.roleTitle != null ? this.roleTitle.hitAdd : 0);
            retVal += gun1AddHurt + gun2AddHurt;
            FunnelData funnelData = this.curFunnel;
            retVal += funnelData != null ? funnelData.addHurt : 0;
            retVal += getImprintFightByType(6);
            return retVal;
        }
    }

    public int hitSub
    {
        get
        {
            int retVal = roleConfig.hitSub + roleConfig.hitSubGrow * (lv - 1) + (this.roleTitle != null ? this.roleTitle.hitSub : 0);
            retVal += gun1Absorb + gun2Absorb;
            FunnelData funnelData = this.curFunnel;
            retVal += funnelData != null ? funnelData.absorbHurt : 0;
            retVal += getImprintFightByType(7);
            return retVal;
        }
    }

    public float critRate
    {
        get
        {
            float retVal = this.crit;
            float retVal2 = calCritRate(retVal);

            return retVal2;
        }
    }

    public static float calCritRate(float tCrit)
    {
        float retVal2 = tCrit / (2500 + 1.02f * tCrit);

        return retVal2;
    }

    public float critHitFactor
    {
        get
        {
            float retVal = (critHit + 2500f) / 2550f + 0.5f;
            return retVal;
        }
    }

    public float hitAddFactor
    {
        get
        {
            float cacheVal = hitAdd;
            float retVal = cacheVal / (2500 + 1.02f * cacheVal);
            return retVal;
        }
    }

    public float hitSubFactor
    {
        get
        {
            float cacheVal = hitSub;
            float retVal = cacheVal / (2500 + 1.02f * cacheVal);
            return retVal;
        }
    }


    public int gun1Lv
    {
        get;
        set;
    }

    public int gun2Lv
    {
        get;
        set;
    }

    public int gun1CritHurt
    {
        get;
        set;
    }

    public int gun2CritHurt
    {
        get;
        set;
    }

    public int gun1AddHurt
    {
        get;
        set;
    }

    public int gun2AddHurt
    {
        get;
        set;
    }

    public int gun1Absorb
    {
        get;
        set;
    }

    public int gun2Absorb
    {
        get;
        set;
    }

    public void calHeroActive(List<HeroData> datas)
    {
        heroActiveHpAdd = 0;
        heroActiveDefAdd = 0;
        heroActiveAttAdd = 0;
        heroActiveCritAdd = 0;
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i] == null)
            {
                continue;
            }
            heroActiveHpAdd += datas[i].config.aHpAdd;
            heroActiveDefAdd += datas[i].config.aDefAdd;
            heroActiveAttAdd += datas[i].config.aAttAdd;
            heroActiveCritAdd += datas[i].config.aCritAdd;
        }
    }

    public RoleSkill getSkill(int id)
    {
        for (int i = 0; i < _skillList.Count; i++)
        {
            if ((_skillList[i].skill != null && _skillList[i].skill.id == id) || (_skillList[i].skill2 != null && _skillList[i].skill2.id == id))
            {
                return _skillList[i];
            }
        }
        return null;
    }

    public RoleSkill getSkillByTree(int tree)
    {
        for (int i = 0; i < _skillList.Count; i++)
        {
            if ((_skillList[i].skill != null && _skillList[i].skill.skillTree == tree) || (_skillList[i].skill2 != null && _skillList[i].skill2.skillTree == tree))
            {
                return _skillList[i];
            }
        }
        return null;
    }

    public PassiveSkill getPSkill(int id)
    {
        for (int i = 0; i < _skillPassiveList.Count; i++)
        {
            if (_skillPassiveList[i].id == id)
            {
                return _skillPassiveList[i];
            }
        }
        return null;
    }

    public RoleSkill getCurSkill(int id)
    {
        for (int i = 0; i < curSkill.Length; i++)
        {
            if (curSkill[i] != null && curSkill[i].skill.id == id)
            {
                return curSkill[i];
            }
        }
        return null;
    }

    public PassiveSkill getCurPSkill(int id)
    {
        for (int i = 0; i < curPassiveSkill.Length; i++)
        {
            if (curPassiveSkill[i] != null && curPassiveSkill[i].id == id)
            {
                return curPassiveSkill[i];
            }
        }
        return null;
    }

    public int[][] getCurSkillIDS()
    {
        int[][] retVal = new int[2][];
        List<int> task = new List<int>();
        List<int> task2 = new List<int>();
        for (int i = 0; i < curSkill.Length; i++)
        {
            if (curSkill[i] != null && curSkill[i].skill != null)
            {
                task.Add(curSkill[i].skill.id);
                task2.Add(curSkill[i].lv);
            }
        }
        retVal[0] = task.ToArray();
        retVal[1] = task2.ToArray();
        return retVal;
    }

    public int[][] getCurPSkillIDS()
    {
        List<int> task = new List<int>();
        List<int> task2 = new List<int>();
        for (int i = 0; i < _skillList.Count; i++)
        {
            if (_skillList[i].skill2 != null)
            {
                task.Add(_skillList[i].skill2.id);
                task2.Add(_skillList[i].lv);
            }
        }
        return new int[][] { task.ToArray(), task2.ToArray() };
    }


    public bool gotTitle(int id)
    {
        for (int i = 0; i < _roleTitleList.Count; i++)
        {
            if (_roleTitleList[i].title.id == id)
            {
                return true;
            }
        }
        return false;
    }

    public RoleTitle getTitle(int id)
    {
        for (int i = 0; i < _roleTitleList.Count; i++)
        {
            if (_roleTitleList[i].title.id == id)
            {
                return _roleTitleList[i];
            }
        }
        return null;
    }

    public void removeTitle(int id)
    {
        if (this.roleTitle != null && this.roleTitle.id == id)
        {
            this.roleTitle = null;
        }
        for (int i = 0; i < _roleTitleList.Count; i++)
        {
            if (_roleTitleList[i].title.id == id)
            {
                _roleTitleList.RemoveAt(i);
                break;
            }
        }
    }

    private void calPassiveSkill(ref int bv, int type)
    {
        List<RoleSkill> task = pSkillLis;
        for (int i = 0; i < task.Count; i++)
        {
            PassiveSkill task2 = task[i].skill2;
            if (task2 == null)
            {
                continue;
            }
            if (type != task2.type)
            {
                continue;
            }
            float taskValue = ((task[i].lv - 1) * task2.val);
            switch (task2.type)
            {
                case 1:
                    ActionBase.calVStatic(ref bv, task2.calType, taskValue);
                    break;
                case 2:
                    ActionBase.calVStatic(ref bv, task2.calType, taskValue);
                    break;
                case 3:
                    ActionBase.calVStatic(ref bv, task2.calType, taskValue);
                    break;
                case 4:
                    ActionBase.calVStatic(ref bv, task2.calType, taskValue);
                    break;
                default:
                    break;
            }
        }
    }

    public void addFunnelData(FunnelData data)
    {
        _funnelDatas.Add(data);
    }

    public void funnelRemoveById(int id)
    {
        FunnelData task = null;
        for (int i = 0; i < _funnelDatas.Count; i++)
        {
            if (_funnelDatas[i].serverId == id)
            {
                task = _funnelDatas[i];
                break;
            }
        }
        if (task != null)
        {
            _funnelDatas.Remove(task);
        }
    }


    public void FunnelDataClear()
    {
        _funnelDatas.Clear();
    }

    public FunnelData getFunnelDataById(int id)
    {
        if (id <= 0)
        {
            return null;
        }
        for (int i = 0; i < _funnelDatas.Count; i++)
        {
            if (_funnelDatas[i].serverId == id)
            {
                return _funnelDatas[i];
            }
        }
        return null;
    }

    public void addImprintData(WingImprintData data)
    {
        if (_wImprintData.Contains(data))
        {
            return;
        }
        _wImprintData.Add(data);
    }

    public List<WingImprintData> getImprintDataByStage(int stage)
    {
        List<WingImprintData> retVal = new List<WingImprintData>();
        for (int i = 0; i < _wImprintData.Count; i++)
        {
            if (_wImprintData[i].iConfig == null)
            {
                continue;
            }
            if (_wImprintData[i].iConfig.stage == stage)
            {
                retVal.Add(_wImprintData[i]);
            }
        }
        return retVal;
    }

    public WingImprintData getImprintDataById(int id)
    {
        for (int i = 0; i < _wImprintData.Count; i++)
        {
            if (_wImprintData[i].serverId == id)
            {
                return _wImprintData[i];
            }
        }
        return null;
    }

    public void clearImprintData()
    {
        _wImprintData.Clear();
    }

    public int getWingImprintCount()
    {
        return _wImprintData.Count;
    }

    public int getImprintFightByType(int type)
    {
        int retVal = 0;
        for (int i = 0; i < _wImprintData.Count; i++)
        {
            if (_wImprintData[i].iConfig.attrType == type)
            {
                retVal += _wImprintData[i].attrValue;
            }
        }
        return retVal;
    }

    public FunnelData curFunnel
    {
        get { return getFunnelDataById(this._curFunnelID); }
    }

    public WingData curWingData
    {
        get { return getWingDataById(this._currWingServerId); }
    }

    public List<FunnelData> getAllFunnelData()
    {
        return _funnelDatas;
    }

    public void addWingData(WingData data)
    {
        _wingDatas.Add(data);
    }

    public void removeWing(int id)
    {
        for (int i = 0; i < _wingDatas.Count; i++)
        {
            if (_wingDatas[i].serverId == id)
            {
                _wingDatas.RemoveAt(i);
                return;
            }
        }
    }

    public void WingDataClear()
    {
        _wingDatas.Clear();
    }

    public WingData getWingDataById(int id)
    {
        if (id <= 0)
        {
            return null;
        }
        for (int i = 0; i < _wingDatas.Count; i++)
        {
            if (_wingDatas[i].serverId == id)
            {
                return _wingDatas[i];
            }
        }
        return null;
    }

    public List<WingData> getAllWingData()
    {
        return _wingDatas;
    }


    private static List<HeroData> cloneHarr(IList<HeroData> arr)
    {
        List<HeroData> retVal = new List<HeroData>();
        for (int i = 0; i < arr.Count; i++)
        {
            if (arr[i] != null)
            {
                retVal.Add(arr[i].clone());
            }
            else
            {
                retVal.Add(null);
            }
        }
        return retVal;
    }

    /// <summary>
    /// 用戶数据拷贝
    /// </summary>
    public static PlayerRoleData clone(PlayerRoleData source)
    {
        return new PlayerRoleData()
        {
            rid = source.rid,
            rName = source.rName,
            roleConfig = source.roleConfig,
            roleTitle = source.roleTitle,
            weapons = source.weapons,
            gun1Lv = source.gun1Lv,
            gun1AddHurt = source.gun1AddHurt,
            gun1Absorb = source.gun1Absorb,
            gun1CritHurt = source.gun1CritHurt,
            gun2Lv = source.gun2Lv,
            gun2AddHurt = source.gun2AddHurt,
            gun2Absorb = source.gun2Absorb,
            gun2CritHurt = source.gun2CritHurt,
            equips = source.equips,
            otherFightPowFromSvr = source.otherFightPowFromSvr,
            otherHeroLisFromSvr = cloneHarr(source.otherHeroLisFromSvr),
            otherPvPHeroListFromSvr = cloneHarr(source.otherPvPHeroListFromSvr),
            lv = source.lv,
            face = source.face,

            heroActiveHpAdd = source.heroActiveHpAdd,
            heroActiveDefAdd = source.heroActiveDefAdd,
            heroActiveAttAdd = source.heroActiveAttAdd,
            heroActiveCritAdd = source.heroActiveCritAdd,
            arenaScore = source.arenaScore,
            curSkill = source.curSkill,
            _curFunnelID = source._curFunnelID,
            _currWingServerId = source._currWingServerId,
            _curGuildData = source._curGuildData,
            _guildId = source._guildId,
            _funnelDatas = source._funnelDatas,
            _wingDatas = source._wingDatas,
            _roleTitleList = source._roleTitleList,
            _skillList = source._skillList,
            _wImprintData = source._wImprintData,
            _imprintStage = source._imprintStage,
            _skillPassiveList = source._skillPassiveList,
            curPassiveSkill = source.curPassiveSkill,
        };
    }

    public PlayerRoleData()
    {
        weapons = new WeaponData[2];
        _funnelDatas = new List<FunnelData>();
        _wImprintData = new List<WingImprintData>();
        _wingDatas = new List<WingData>();
        _roleTitleList = new List<RoleTitle>();
        curSkill = new RoleSkill[4];
        curPassiveSkill = new PassiveSkill[4];
        _skillList = new List<RoleSkill>();
        _skillPassiveList = new List<PassiveSkill>();
        equips = new RoleEquip[6];
    }
}

public class RoleSkill
{
    public int lv;
    public ActiveSkill skill;
    public PassiveSkill skill2;
    public RoleSkill(ActiveSkill p1, int p2)
    {
        this.skill = p1;
        this.lv = p2;
    }

    public RoleSkill(PassiveSkill p1, int p2)
    {
        this.skill2 = p1;
        this.lv = p2;
    }

    public RoleSkill(int skillID, int slv)
    {
        if (skillID > 2999)
        {
            skill = GameData.instance.configData.getActiveSkill(skillID);
        }
        else
        {
            skill2 = GameData.instance.configData.getPassiveSkill(skillID);
        }

        this.lv = slv;
    }

    public static RoleSkill clone(RoleSkill source)
    {
        return new RoleSkill(source.skill != null ? source.skill.id : source.skill2.id, source.lv);
    }
}

public class RoleTitle
{
    public RoleTitleConfig title;
    public uint time;
    public RoleTitle()
    { }
}

public class RoleEquip
{
    public GoodsConfig gcf;
    public EquipGrowConfig egc;

    public int eID;
    public int eLv;
    public int starLv;
    public int starExp;
    public int[] socks;

    public RoleEquip(int id, int lv, int starLv, int[] socks)
    {
        this.gcf = GameData.instance.configData.getGoodsConfigByID(id + 10000);
        this.egc = GameData.instance.configData.getEquipGrowById(id + 10000);
        this.eID = id;
        this.eLv = lv;
        this.starLv = starLv;
        this.socks = socks;
    }

    public RoleEquip(int id, int lv, int starLv, int starExp, int[] socks)
    {
        this.gcf = GameData.instance.configData.getGoodsConfigByID(id + 10000);
        this.egc = GameData.instance.configData.getEquipGrowById(id + 10000);
        this.eID = id;
        this.eLv = lv;
        this.starExp = starExp;
        this.starLv = starLv;
        this.socks = socks;
    }

    public float hp
    {
        get
        {
            equipmentStarConfig cstar = GameData.instance.configData.getEquipStarByLv(this.starLv);

            float retVal = Mathf.RoundToInt((this.gcf.hpAdd + this.eLv * this.egc.hp) * ((100 + cstar.grow) / 100.0f));
            for (int i = 0; i < socks.Length; i++)
            {
                if (socks[i] == 0) { continue; }
                GoodsConfig stone = GameData.instance.configData.getGoodsConfigByID(socks[i]);
                retVal += stone.hpAdd;
            }
            return retVal;
        }
    }
    public float att
    {
        get
        {
            float retVal = 0;
            for (int i = 0; i < socks.Length; i++)
            {
                if (socks[i] == 0) { continue; }
                GoodsConfig stone = GameData.instance.configData.getGoodsConfigByID(socks[i]);
                retVal += stone.attAdd;
            }
            return retVal;
        }
    }
    public float def
    {
        get
        {
            equipmentStarConfig cstar = GameData.instance.configData.getEquipStarByLv(this.starLv);
            float retVal = Mathf.RoundToInt((this.gcf.defAdd + this.eLv * this.egc.def) * ((100 + cstar.grow) / 100.0f));
            for (int i = 0; i < socks.Length; i++)
            {
                if (socks[i] == 0) { continue; }
                GoodsConfig stone = GameData.instance.configData.getGoodsConfigByID(socks[i]);
                retVal += stone.defAdd;
            }
            return retVal;
        }
    }

    public float crit
    {
        get
        {
            equipmentStarConfig cstar = GameData.instance.configData.getEquipStarByLv(this.starLv);
            float retVal = Mathf.RoundToInt((this.gcf.critical + this.eLv * this.egc.crit) * ((100 + cstar.grow) / 100.0f));
            for (int i = 0; i < socks.Length; i++)
            {
                if (socks[i] == 0) { continue; }
                GoodsConfig stone = GameData.instance.configData.getGoodsConfigByID(socks[i]);
                retVal += stone.critical;
            }
            return retVal;
        }
    }

    public static RoleEquip clone(RoleEquip source)
    {
        return new RoleEquip(source.eID, source.eLv, source.starLv, CollectionUtil.cloneArr(source.socks));
    }
}


#if DUPLICATE_COPIES // WingImprintData, WingData and FunnelData are built from src_new/Data/WingData.cs and UserData/FunnelData.cs
public class WingImprintData
{
    public int attrValue;
    public int serverId;
    public WingImprintUpConfig iConfig;
    public WingImprintData(WingImprintUpConfig icf)
    {
        this.iConfig = icf;
    }
}


public class WingData
{
    public int wingAtt;
    public int wingDef;
    public int wingHp;
    public int wingCrit;

    public int exp;
    public int[] socks;
    public int serverId;

    public WingData(int[] p_sockIds_)
    {

        this.socks = p_sockIds_;
    }


}


public class FunnelData
{
    public FunnelConfig fcf;
    public int att;
    public int def;
    public int hp;
    public int crit;
    public int critHurt;
    public int addHurt;
    public int absorbHurt;
    public int serverId;

    public int exp;
    public int[] socks;

    public FunnelData(int id, int att, int def, int hp, int crit, int crithur, int addHurt, int absorbHurt, int[] socks)
    {
        this.att = att;
        this.def = def;
        this.hp = hp;
        this.crit = crit;
        this.critHurt = crithur;
        this.addHurt = addHurt;
        this.absorbHurt = absorbHurt;
        this.socks = socks;
        this.fcf = GameData.instance.configData.getFunnel(id);
    }

    public FunnelData(int tSID, int id, int exp, int att, int def, int hp, int crit, int crithur, int addHurt, int absorbHurt, int[] socks)
    {
        this.serverId = tSID;
        this.att = att;
        this.def = def;
        this.hp = hp;
        this.crit = crit;
        this.critHurt = crithur;
        this.addHurt = addHurt;
        this.absorbHurt = absorbHurt;
        this.socks = socks;
        this.fcf = GameData.instance.configData.getFunnel(id);
        this.exp = exp;
    }
}
#endif

/// <summary>
/// 玩家商城数据
/// </summary>
public class PlayerShopData
{
    /// <summary>
    /// 折扣卡ID
    /// </summary>
    private List<int> _boughtsCard;

    /// <summary>
    /// 已经购买的商品链表
    /// </summary>
    private List<int> _boughtsShopGift;

    /// <summary>
    /// 购买过的物品
    /// </summary>
    private Dictionary<int, List<PlayerShopBuyData>> _buyData;

    /// <summary>
    /// 每种商品的最后刷新时间
    /// </summary>
    private Dictionary<int, int> _shopLastRefreshTime;

    /// <summary>
    /// 刷新的 次数
    /// </summary>
    private Dictionary<int, int> _freshTimes;

    private List<ShopGoodsGiftConfig> _curShopGift;

    /// <summary>
    /// 上次的整点刷取时间
    /// </summary>
    private int _lastGiftRefreshHour;

    /// <summary>
    /// 整点刷新的获取
    /// </summary>
    public int lastGiftRefreshHour
    {
        get { return _lastGiftRefreshHour; }
        set { _lastGiftRefreshHour = value; }
    }

    public List<ShopGoodsGiftConfig> curShopGift
    {
        get { return _curShopGift; }
        set { _curShopGift = value; }
    }

    public static int[] giftRefreshHourPoint = new int[]{
        9,
        12,
        18,
        21
    };


    public PlayerShopData()
    {
        _boughtsCard = new List<int>();
        _boughtsShopGift = new List<int>();

        _curShopGift = new List<ShopGoodsGiftConfig>();
        _buyData = new Dictionary<int, List<PlayerShopBuyData>>();
        _shopLastRefreshTime = new Dictionary<int, int>();
        _freshTimes = new Dictionary<int, int>();
    }


    /// <summary>
    /// 特定商店 购买的物品链表
    /// </summary>
    /// <returns></returns>
    public List<PlayerShopBuyData> getShopBuyData(int type)
    {

        if (!_buyData.ContainsKey(type))
        {
            _buyData[type] = new List<PlayerShopBuyData>();
        }
        return _buyData[type];
    }

    public int getLastRefreshTime(int type)
    {
        if (!_shopLastRefreshTime.ContainsKey(type))
        {
            _shopLastRefreshTime[type] = 0;
        }

        return _shopLastRefreshTime[type];
    }

    public void setLastRefreshTime(int type, int hour)
    {
        _shopLastRefreshTime[type] = hour;
    }

    public bool shouldFresh(int type)
    {
        int lastRef = getLastRefreshTime(type);
        int curHour = GameData.instance.serverTime.Hour;

        ShopFreshTimeConfig sftc = GameData.instance.configData.getShopFreshTimeByShop(type);
        if (sftc == null)
        {
            return false;
        }

        if (lastRef >= sftc.times[sftc.times.Length - 1] && curHour < sftc.times[sftc.times.Length - 1] && curHour >= sftc.times[0])
        {
            return true;
        }

        for (int i = 0; i < sftc.times.Length; i++)
        {
            if (curHour >= sftc.times[i] && lastRef < sftc.times[i])
            {
                return true;
            }
        }
        return false;
    }

    public int getNextFreshHour(int type)
    {
        int curHour = GameData.instance.serverTime.Hour;
        ShopFreshTimeConfig sftc = GameData.instance.configData.getShopFreshTimeByShop(type);

        if (sftc == null)
        {
            return -1;
        }

        if (curHour >= sftc.times[sftc.times.Length - 1] && sftc.times.Length > 0)
        {
            return sftc.times[0];
        }

        for (int i = 0; i < sftc.times.Length; i++)
        {
            if (curHour < sftc.times[i])
            {
                return sftc.times[i];
            }
        }
        return -1;
    }

    public int getFreshTimes(int type)
    {
        if (!_freshTimes.ContainsKey(type))
        {
            _freshTimes[type] = 0;
        }
        return _freshTimes[type];
    }

    public void setFreshTimes(int type, int t)
    {
        _freshTimes[type] = t;
    }

    public void addBuyCard(int id)
    {
        if (!_boughtsCard.Contains(id))
        {
            _boughtsCard.Add(id);
        }
    }

    public bool hasBoughtCard(int id)
    {
        return _boughtsCard.Contains(id);
    }

    public void clearBuyCard()
    {
        _boughtsCard.Clear();
    }

    /// <summary>
    /// 增加购买的物品
    /// </summary>
    /// <param name="id"></param>
    public void addBuyShopGift(int id)
    {
        _boughtsShopGift.Add(id);
    }

    /// <summary>
    /// 获取已经购买的礼包的数量
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int getBoughtGiftNum(int id)
    {
        int retVal = 0;
        for (int i = 0; i < _boughtsShopGift.Count; i++)
        {
            if (_boughtsShopGift[i] == id)
            {
                retVal++;
            }
        }
        return retVal;
    }

    public void clearBuyShopGift()
    {
        for (int i = _boughtsShopGift.Count - 1; i >= 0; i--)
        {
            ShopGoodsGiftConfig sgcf = GameData.instance.configData.getShopGiftByID(_boughtsShopGift[i]);
            if (sgcf == null || sgcf.refresh == 1)
            {
                _boughtsShopGift.RemoveAt(i);
            }
        }
    }

    public int getNextGiftRefreshHour()
    {
        int curHour = GameData.instance.serverTime.Hour;
        for (int i = 0; i < giftRefreshHourPoint.Length; i++)
        {
            if (_lastGiftRefreshHour < giftRefreshHourPoint[i] && curHour >= giftRefreshHourPoint[i])
            {
                return giftRefreshHourPoint[i];
            }
        }
        return giftRefreshHourPoint[0];
    }

    public bool shouldGiftReresh()
    {
        System.DateTime cTime = GameData.instance.serverTime;
        int nextHour = getNextGiftRefreshHour();
        int lastPoint = giftRefreshHourPoint[giftRefreshHourPoint.Length - 1];

        if (cTime.Hour >= nextHour && (_lastGiftRefreshHour < nextHour || (_lastGiftRefreshHour >= lastPoint && cTime.Hour < lastPoint)))
        {
            return true;
        }
        return false;
    }

    public static int getWorth(int costType)
    {
        if (costType == 1)
        {
            return GameData.instance.myPlayer.gold;
        }
        if (costType == 2)
        {
            return GameData.instance.myPlayer.diamond;
        }
        if (costType == 9)
        {
            return GameData.instance.myPlayer.honor;
        }
        if (costType == 3)
        {
            return GameData.instance.myPlayer.lilian;
        }
        return 0;
    }

    public static string getWorthDes(int costType)
    {
        if (costType == 1)
        {
            return "金币";
        }
        if (costType == 2)
        {
            return "钻石";
        }
        if (costType == 9)
        {
            return "荣誉值";
        }
        if (costType == 3)
        {
            return "历练宝石";
        }
        if (costType == 14)
        {
            return "钻石";
        }
        return null;
    }

    public static bool getWorthCost(int costType, int cost)
    {
        switch (costType)
        {
            case 1:
                return GameData.instance.myPlayer.gold - cost < 0;
            case 2:
                return GameData.instance.myPlayer.diamond + GameData.instance.myPlayer.pinkDiamond - cost < 0;
            case 9:
                return GameData.instance.myPlayer.honor - cost < 0;
            case 3:
                return GameData.instance.myPlayer.lilian - cost < 0;
            case 14:
                return GameData.instance.myPlayer.pinkDiamond + GameData.instance.myPlayer.diamond - cost < 0;
            default:
                return false;
        }

    }

    public class PlayerShopBuyData
    {
        public ShopGoodsConfig shopGoods;
        public int buyCount;
        public int num;
        public PlayerShopBuyData(ShopGoodsConfig scf, int count, int n)
        {
            shopGoods = scf;
            buyCount = count;
            num = n;
        }
    }
}



/// <summary>
/// 玩家组队数据
/// </summary>
public class PlayerTeamData
{
    /// <summary>
    /// 当前的副本类型(用于刷新列表)
    /// </summary>
    public int curDungeonType;

    /// <summary>
    /// 队伍数据列表
    /// </summary>
    private List<PlayerTeam> _teamList;

    /// <summary>
    /// 当前的队伍
    /// </summary>
    public PlayerTeam curTeam;

    /// <summary>
    /// 领取组队奖励的时间
    /// </summary>
    public int rewardTime;

    public int teamNum;

    public List<PlayerTeam> teamList
    {
        get { return _teamList; }
    }

    public PlayerTeamData()
    {
        _teamList = new List<PlayerTeam>();
    }

    /// <summary>
    /// 获取指定的队伍
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public PlayerTeam getTeam(int id)
    {
        for (int i = 0; i < _teamList.Count; i++)
        {
            if (_teamList[i].teamID == id)
            {
                return _teamList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 通过关卡类型，难度获取队伍列表
    /// </summary>
    /// <param name="dType"></param>
    /// <param name="difficulty"></param>
    /// <returns></returns>
    public List<PlayerTeam> getPlayerTeamsByDuntypeAndDifficulty(DungeonType dType, int difficulty)
    {
        List<PlayerTeam> retVal = new List<PlayerTeam>();
        for (int i = 0; i < _teamList.Count; i++)
        {
            if (_teamList[i].difficulty == difficulty || difficulty == 0)
            {
                if (_teamList[i].dungeonType == (int)dType)
                {
                    retVal.Add(_teamList[i]);
                }
            }
        }
        return retVal;
    }
}
