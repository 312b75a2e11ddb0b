/*
 * Models one hero's stats. Base values come from a HeroConfig and grow with level, the active
 * parts in militarys and the military rank config add flat bonuses, and star level scales the
 * result. updateProperty recomputes all of this and is called by each setter that changes level,
 * star, strengthen level, config or military. The two weapon slots are added on top only when
 * totalAttack or totalFightPower is read.
 */
using System;
using System.Collections.Generic;

public class HeroData : ICloneable
{
	private HeroMilitaryConfig _militaryConfig;
	private HeroConfig _config;
	private int _id;
	private int _level;
	private int _life;
	private int _lifeSet;
	private int _attack;
	private int _totalAttack;
	private int _defense;
	private int _crit;
	private int _starLv;
	private int _strengthenLevel;
	private int _heroExp;
	private int _nextExp;
	private int _starExp;
	private int _nextStarExp;
	private int _fightIdx = -1;
	private int _fiightPower;
	private int _totalFightPower;
	/// <summary>
	/// Index 0 is the main weapon and index 1 the assistant, so the type argument of the equip
	/// methods is 1 or 2.
	/// </summary>
	private int[] _equipedID = new int[2];
	private WeaponData[] _equipData = new WeaponData[2];
	/// <summary>
	/// Keyed by part; a null value means the part is present but inactive and adds nothing.
	/// </summary>
	private Dictionary<int, GoodsConfig> _militarys = new Dictionary<int, GoodsConfig> ();
	public int serverFightPower;

	private int _luckValue;
	
	/// <summary>
	/// 是否使用属性对调后的魔物做玩家
	/// </summary>
	private bool _isUseAsMon;

	private int _monAtt;
	private int _monDef;
	
	public HeroData (int id, int level, int starLv, int configID, int luckValue = 0, int exp = 0, int starExp = 0, int fightIdx = -1)
	{
		_id = id;
		_level = level;
		_starLv = starLv;
		_luckValue = luckValue;
		_heroExp = exp;
		_config = GameData.instance.configData.getHeroConfigByConfigID (configID);
		_starExp = starExp;
		_fightIdx = fightIdx;
		_militaryConfig = GameData.instance.configData.getInitMilitaryConfigByType (_config.type);
		updateProperty ();
	}
	
	public HeroData (int id, int level,int starLv, int configID,int luckValue, int exp, int starExp,int fightIdx,
	                 int militaryConfigID):this(id,level,starLv,configID,luckValue,exp,starExp,fightIdx)
	{
		_militaryConfig = GameData.instance.configData.getMilitaryConfigByID (militaryConfigID);
		updateProperty();
	}
	
	/// <summary>
	/// 魔物拓英雄
	/// </summary>
	/// <param name="id"></param>
	/// <param name="toHeroMon"></param>
	/// <param name="weapon"></param>
	public HeroData (int id,MonsterConfig toHeroMon,int weapon)
	{ 
		// Stats are copied straight from the monster config and updateProperty is not run, so the
		// military config stays null (curASkill and curPSkill return empty arrays) and only the
		// main weapon slot is filled.
		_id = id;
		_level = toHeroMon.lv;
		_luckValue = luckValue;
		_config = GameData.instance.configData.getHeroConfigByConfigID (ConvertTry.toInt32 (toHeroMon.model));

        _life = toHeroMon.hp;
		_attack = toHeroMon.attack;
		 
		WeaponConfig wepCom = GameData.instance.configData.getWeaponConfigByID (weapon);
		_equipData [0] = new WeaponData (0, _level, wepCom, (int)BagGoodsStatus.Equipment);
		 
		WeaponData main = getMainWeaponData ();
		WeaponData assist = getAssistantWeaponData ();
		_totalAttack = _attack + (main == null ? 0 : main.attack) + (assist == null ? 0 : assist.attack);
		_defense = toHeroMon.defence;
		_crit = toHeroMon.crticalRate;
	} 

	public HeroMilitaryConfig militaryConfig {
		get {
			return _militaryConfig;
		}

		set {
			_militaryConfig = value;
			updateProperty ();
		}
	}
	
	public void setMlilitaryConfig (int mid)
	{
		_militaryConfig = GameData.instance.configData.getMilitaryConfigByID (mid);
		updateProperty ();
	}
	
	public void setMlilitaryConfig (int lv, int type)
	{
        _militaryConfig = GameData.instance.configData.getMilitaryConfigByLvAndType (lv, type);
		updateProperty ();
	}

	public HeroConfig config {
		get {
			return _config;
		}
		set {
			_config = value;
			updateProperty ();
		}
	}

	public int id {
		get {
			return _id;
		}
		set { _id = value;}
	}

	public int level {
		get {
			return _level;
		}
		set {
			_level = value;
			updateProperty ();
		}
	}

	public int life {
		get {
			return _life;
		}
		// A non-zero value pins life, so later recalculations skip the level and bonus terms while
		// the star multiplier still applies; setting 0 returns life to the computed value on the
		// next recalculation.
		set {
			_lifeSet = value;
			_life = value;
		}
	}

	public int attack {
		get {
			return _attack;
		}
	}
	
	public int totalAttack {
		get {
			WeaponData mainWepData = getMainWeaponData ();
			WeaponData assiWepData = getAssistantWeaponData ();
			_totalAttack = _attack + (mainWepData == null ? 0 : mainWepData.attack) + (assiWepData == null ? 0 : assiWepData.attack);
			return _totalAttack;
		}
	}

	public int defense {
		get {
			return _defense;
		}
	}

	public int crit {
		get {
			return _crit;
		}
	}

	public int starLevel{
		get
		{
			return _starLv;
		}
		
		set
		{
			_starLv = value;
			updateProperty ();
		}
	}
	
	public int strengthenLevel{
		get
		{
			return _strengthenLevel;
		}
		
		set
		{
			_strengthenLevel = value;
			updateProperty ();
		}
	}

	public int heroExp {
		get {
			return _heroExp;
		}
		set {
			_heroExp = value;
		}
	}

	public int nextExp {
		get {
			return _nextExp;
		}
	}

	public int starExp {
		get {
			return _starExp;
		}
		set {
			_starExp = value;
		}
	}

	/// <summary>
	/// Star level 5 or higher needs 0; otherwise fragmentNum is indexed by the current star level,
	/// so star 2 reads fragmentNum[2].
	/// </summary>
	public int nextStarExp {
		get {
			if (_starLv >= 5) {
				_nextStarExp = 0;
			} else {
				_nextStarExp = _config.fragmentNum [_starLv + 1 - 1];
			}
			return _nextStarExp;
		}
	}

	public int fightIdx {
		get {
			return _fightIdx;
		}
		set {
			_fightIdx = value;
		}
	}

	private int fiightPower {
		get {
			return _fiightPower;
		}
	}

	public int totalFightPower {
			get {
			WeaponData mainWepData = getMainWeaponData ();
			WeaponData assiWepData = getAssistantWeaponData ();
			_totalFightPower = _fiightPower + (mainWepData == null ? 0 : mainWepData.fightPower) + (assiWepData == null ? 0 : assiWepData.fightPower);
			return _totalFightPower;
		}
	}

	public Dictionary<int ,GoodsConfig> militarys {
		get {
			return _militarys;
		}
		
	}

	public int luckValue {
		get {
			return _luckValue;
		}
		set {
			_luckValue = value;
		}
	}
	
	public int[] curASkill{
		get {
			if (_militaryConfig == null) {
				return new int[]{};
			}
			
			return calASkillByMili (_config.activeSkill, _militaryConfig.lv);
		}
	}
	
	public int[] curPSkill{
		get {
			if (_militaryConfig == null) {
				return new int[]{};
			}
			return calASkillByMili (_config.passiveSkill, _militaryConfig.lv);
		}
	}

	/// <summary>
	/// akills is read as pairs of skill id and required military level: {101,1,102,3} with mlv 2
	/// gives [101]. A trailing unpaired entry is ignored.
	/// </summary>
	public static int[] calASkillByMili (int[] akills, int mlv)
	{
		List<int> skill = new List<int> ();
		for (int i=1; i< akills.Length; i+=2) {
			if (mlv >= akills [i]) {
				skill.Add (akills [i - 1]);
			}

		}

		return skill.ToArray ();
	}

	
	public void initWeapons ()
	{
		if(_config.main_weapon != 0)
		{
			_equipData [0] = new WeaponData (_config.main_weapon, 0, _config.main_weapon, 0);
		}
		
		if(_config.assist_weapon != 0)
		{
			_equipData [1] = new WeaponData (_config.assist_weapon, 0, _config.assist_weapon, 0);
		}
	}
	
	/// <summary>
	/// Each stat starts as the config base plus per-level growth times (level minus one), with no
	/// growth at level 0 or 1. Part and rank bonuses are then added, and the total is multiplied by
	/// 1 + 0.2 per star above 1, with each gain truncated. For example, star 3 gives a plus of 0.4,
	/// turning attack 100 into 140.
	/// </summary>
	private void updateProperty ()
	{ 

		if (_lifeSet == 0) {
			_life = _config.constitution + _config.conUp * Math.Max (0, _level - 1);
		} else {
			_life = _lifeSet;
		}

		_attack = _config.power + _config.powUp * Math.Max (0, _level - 1);

		// Monster mode replaces only the level-based attack; part, rank and star bonuses are still
		// added on top.
		if (_isUseAsMon) {
			_attack = _monAtt;
		}

		_defense = _config.defend + _config.defendUp * Math.Max (0, _level - 1);
		_crit = _config.agile + _config.agiUp * Math.Max (0, _level - 1);
		
		foreach (KeyValuePair<int,GoodsConfig> pair in _militarys) {
			GoodsConfig config = pair.Value;
			if (config != null) {
				if (_lifeSet == 0) {
					_life += config.hpAdd;
				}

				_attack += config.attAdd;
				_defense += config.defAdd;
				_crit += config.critical;
			}
		}

		if (_lifeSet == 0) {
			_life += _militaryConfig.hpAdd;
		}
		_attack += _militaryConfig.attAdd;
		_defense += _militaryConfig.defAdd;
		_crit += _militaryConfig.critical;
		
		if (_starLv > 1) {
			float plus = 0.2f * (_starLv - 1);

            _life = _life + (int)(_life * plus);
			_attack = _attack + (int)(_attack * plus);
			_defense = _defense + (int)(_defense * plus);
			_crit = _crit + (int)(_crit * plus);
		}
		
		_nextExp = GameData.instance.configData.getHeroNextLvExp (_level);

		WeaponData mainWep = getMainWeaponData ();
		WeaponData assistantWep = getAssistantWeaponData ();
		_totalAttack = _attack + (mainWep == null ? 0 : mainWep.attack) + (assistantWep == null ? 0 : assistantWep.attack);

		float cr = PlayerRoleData.calCritRate (_crit);
		// totalAttack + life×0.08 + defense×0.8 + totalAttack×0.5×critRate; for example, attack
		// 200, life 1000, defense 50 and a rate of 0.1 give 200+80+40+10 = 330, which excludes
		// weapon fight power.
		_fiightPower = (int)(_totalAttack + _life * 0.08f + _defense * 0.8f + _totalAttack * 0.5 * cr);
		_totalFightPower = _fiightPower;
	}
	
	public int getEquipID (int type)
	{
		return _equipedID [type - 1];
	}
	
	public WeaponData getMainWeaponData ()
	{
		return _equipData [0];
	}
	
	public WeaponData getAssistantWeaponData ()
	{
		return _equipData [1];
	}
	
	/// <summary>
	/// Stores the id, then resolves the weapon from the player's data, treating 0 or less as none;
	/// setEquip then rewrites the stored id from the result, so it becomes 0 if the lookup returns
	/// null.
	/// </summary>
	public void setEqipID (int type, int equipID)
	{
		_equipedID [type - 1] = equipID;
		setEquip (type, equipID > 0 ? GameData.instance.myPlayer.getWeaponDataByID (equipID) : null);
	}
	
	/// <summary>
	/// The weapon's own wMain picks the slot, overriding type after a warning if they differ, and a
	/// null weapon clears slot type. No recalculation is done because the total getters read the
	/// slots directly.
	/// </summary>
	public void setEquip (int type, WeaponData weapon)
	{
		if (weapon != null && weapon.config.wMain != type) {
			SimpleDebug.Warning ("weapon type to setup error type:" + type + ",configID:" + weapon.config.id, SimpleDebug.WarnigLevel.Default);
		}
		
		if (weapon != null) {
			type = weapon.config.wMain;
		}
		_equipData [type - 1] = weapon;
		_equipedID [type - 1] = weapon == null ? 0 : weapon.serverID;
	}

	/// <summary>
	/// Levels up while the added experience covers the next threshold, never past maxHeroLv. For
	/// example, level 5 with 30 exp and thresholds of 100 then 120, adding 150: 180 ≥ 100 gives
	/// level 6 with 80 left, and since 80 &lt; 120, heroExp ends at 80.
	/// </summary>
	public void addExp (int expAdd)
	{
		int herolimitlv = GameData.instance.myPlayer.curLvConfig.maxHeroLv;
		
		while (expAdd > 0 && _level <= herolimitlv) {
			int span = GameData.instance.configData.getHeroNextLvExp (_level);
			if (expAdd + _heroExp >= span  && _level != herolimitlv) {
				expAdd -= span - _heroExp;
				_heroExp = 0;
				_level++;
			} else {
				if (expAdd > span && _level == herolimitlv) {
					_heroExp = span;
				} else {
					_heroExp += expAdd;
				}
				expAdd = 0;
			}
		}
		updateProperty ();
	}
	
	/// <summary>
	/// Stops at star 5 or when heroNext is 0. Each level-up goes through the starLevel setter, so
	/// stats are recalculated and nextStarExp reads the new star level; leftover experience is
	/// dropped at star 5.
	/// </summary>
	public void addStarExp (int expAdd)
	{  
		int heroStarLimitLv = 5;
		while (expAdd > 0 && _starLv < heroStarLimitLv && _config.heroNext != 0) {
			if (expAdd + _starExp >= nextStarExp) {
				expAdd -= (nextStarExp - _starExp);
				_starExp = 0;
				starLevel++;
			} else {
				_starExp += expAdd;
				expAdd = 0;
			}
		}
		
		if (_starLv >= heroStarLimitLv) {
			_starExp = 0;
		}
	}

	/// <summary>
	/// Activating looks up this part's item for the hero and military level, logging a warning and
	/// storing null if none exists; deactivating stores null but keeps the key.
	/// </summary>
	public void setMilitary (int part, bool active)
	{
		GoodsConfig config = null;
		if (active) {
			config = GameData.instance.configData.getHeroShouldEquip (_config.heroID, _militaryConfig.lv, part);

			if (config == null) {
				SimpleDebug.Warning ("can not fin hero equip " + _config.heroID + "," + _militaryConfig.lv + "," + part, SimpleDebug.WarnigLevel.Default);
			}
		} 

		_militarys [part] = config;
		updateProperty ();
	}
	
	public GoodsConfig getMilitaryByPart (int part)
	{
		GoodsConfig config = null;
		_militarys.TryGetValue (part, out config);
		return config;
	}
	
	/// <summary>
	/// Requires hero level of at least equipLevel and a military level exactly equal to
	/// equipRequireMilitary, plus either a ReMilitary item or a matching hero type.
	/// </summary>
	public bool canEquipMilitary (GoodsConfig config)
	{
		if (_level >= config.equipLevel && _militaryConfig.lv == config.equipRequireMilitary) {
			if (config.type == (int)ItemType.ReMilitary || config.equipHeroType == _config.type) {
				return true;
			}
		}
		
		return false;
	}

	public object Clone ()
	{
		return clone ();
	}

	/// <summary>
	/// Rebuilds the hero through the constructor, so stats are recalculated, not copied, and
	/// strengthenLevel bypasses the setter. The copy shares the same WeaponData objects, looks the
	/// parts up again from config, and leaves the life override, monster mode and serverFightPower
	/// at their defaults.
	/// </summary>
	public HeroData clone ()
	{
		HeroData heroData = new HeroData (_id, _level, _starLv, _config.id, _luckValue, _heroExp, _starExp, _fightIdx, _militaryConfig.id);
		heroData._strengthenLevel = _strengthenLevel;

		heroData.setEquip (1, getMainWeaponData ());
		heroData.setEquip (2, getAssistantWeaponData ());
		
		//重新计算初始装备的属性加成
		foreach (KeyValuePair<int,GoodsConfig> pair in _militarys) {
			heroData.setMilitary (pair.Key, !(pair.Value == null));
		}
		
		return heroData;
	}
	
	public static int calHp (HeroConfig config)
	{
		return config.constitution * 60;
	}
		 
	public static int calAtt (HeroConfig config)
	{
		return config.power * 5;
	}
	 
	public static int calDef (HeroConfig config)
	{
		return config.constitution * 2;
	}
	 
	public static int calCrit (HeroConfig config)
	{
		return config.constitution * 50;
	}

	public static int calExpSpan (HeroData d1, HeroData d2)
	{
		return calTotalExp (d1) - calTotalExp (d2);
	}

	/// <summary>
	/// Sums the thresholds of level 1 up to level minus one and adds current exp; level 3 with 20
	/// exp gives need(1) + need(2) + 20.
	/// </summary>
	public static int calTotalExp (HeroData data)
	{
		int totalExp = 0;
		for (int i=1; i<data.level; i++) {
			totalExp += GameData.instance.configData.getHeroNextLvExp (i);
		}
		return totalExp + data.heroExp;
	}

	public bool isUseAsMon {
		get {
			return _isUseAsMon;
		}
		set {
			_isUseAsMon = value;
		}
	}
	
	public void setMonAttack (int att)
	{
		_monAtt = att;
	}

	public void setMonDef (int att)
	{
		_monDef = att;
	}
}
