/*
 * Holds the local player's client-side state: account fields from the SDK, currencies and
 * counters, the hero roster with four fight slots, owned weapons, dungeon progress, and
 * sub-objects for shop, mail, tasks and PvP. Most members are plain getters and setters, and the
 * constructor builds most lists and sub-objects up front. Setting name, id, face or playerLevel
 * also copies the value into the PlayerRoleData held in role, so that summary stays in step.
 * Lookups are linear scans that return the first match or null, and several members read config
 * and the player object through GameData.instance. getLastCanEnterDungeonID works out the next
 * enterable dungeon from the won-dungeon and elite lists plus config chains.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

//用户数据
public class PlayerData
{
    //第三方SDK数据
    public string userName;   //客户端平台帐号ID
    public string timestamp; //时间戳
    public string signStr;
    public string suid;           //SDK的平台id和编号
    public string targetServerID;
    public string comeFrom; //来自哪个渠道

    /// <summary>
    /// Role summary that the name, id and face setters write through to; it is created once in the
    /// constructor and exposed read-only by role.
    /// </summary>
    private PlayerRoleData _role;
    private string _name;
    private int _id;
    private int _face;

    public bool isFirstPay;
    private int _playerLevel;
    private int _oldPlayerLevel;
    private int _oldExp;
    public int enargy;
    private int _firstFightHeroID;
    private int _secondFightHeroID;
    private List<MainQuestData> _allQuestData;
    private MainQuestData _currQuestData;
    private RankData _rankData;

    public string ext;

    private List<HeroData> _heros;
    private List<MarketData> _marketDatas;
    private List<WeaponData> _weaponDatas;
    /// <summary>
    /// One free-draw DateTime per entry, rebuilt in received order by setWeaponDrawFreeTime.
    /// </summary>
    private List<DateTime> _weaponDrawFreeTime;
    private PlayerBag _bag;
    private List<GoodsData> _goodsTipsData;
    private PlayerFriendMan _friendMan;
    private int _diamond;
    private int _gold;
    private int _pinkDiamond;
    private int _honor;
    private int _sumHonor;   //peakarena
    private int _active; //总活力值
    private int _dayActive;  //活力值 每日重置为0
    private int _guildId;
    private int _lilian;        //体力

    private DateTime _energyCD;
    private int _buyEnergyTime;
    private int _shopRefreshTimes;
    private int _exp;
    private int _baseType;  //默认的细胞
    /// <summary>
    /// Chat messages grouped by an int key; left null until the ChatData getter first creates it.
    /// </summary>
    private Dictionary<int, List<PlayerChatData>> _chatData;
    private int _pkPoint;
    private int _heroPoint;

    //在线时间
    private int _onlineTime;

    private PlayerPvPTimeData _pvpTime;

    private PlayerPKData _pkData1;
    private PlayerPKData _pkData3;
    private PlayerTempleData _templeData;
    private PlayerTeamData _teamData;  //封神榜数据
    private PlayerTeamData _flagTeamData;  //插旗战斗数据

    private PlayerShopData _shopData;
    private PlayerVipData _vipData;
    private PlayerDailyTask _dailyTask;
    private PlayerOfferData _offerTask;
    private PlayerMail _mail;
    public int wingStarLv = 1;
    private int _mintageCount;
    private int _todayCheckFlag;
    private int _dailyCheckDay;

    /// <summary>
    /// The four fight slots hold hero server IDs and become 0 when cleared; their setters and
    /// setCurFightHero keep a non-zero ID in at most one slot.
    /// </summary>
    private int _curFightHeroID;
    public List<int> _finishGuids = new List<int>();
    private int _curFightHeroID2;
    private int _curFightHeroID3;
    private int _curFightHeroID4;

    private PlayerDrawData _drawData;

    //世界boss今日免费次数
    private int _worldFreeCount = 10;

    /// <summary>
    /// Cache of other players' role data, kept in least-to-most recently requested order and capped
    /// at 100 by createOtherData.
    /// </summary>
    private List<PlayerRoleData> _otherRoleData;
    private DunSweepData _dunSweepData = new DunSweepData();

    /// <summary>
    /// Creates the lists and sub-objects so the read-only getters return usable objects right after
    /// construction; chat data is the one collection left for lazy creation.
    /// </summary>
    public PlayerData()
    {
        _bag = new PlayerBag(new object());
        _heros = new List<HeroData>();
        _weaponDatas = new List<WeaponData>();
        _marketDatas = new List<MarketData>();
        _weaponDrawFreeTime = new List<DateTime>();
        _goodsTipsData = new List<GoodsData>();
        _allQuestData = new List<MainQuestData>();
        _currQuestData = new MainQuestData();
        _friendMan = new PlayerFriendMan();
        _shopData = new PlayerShopData();
        _vipData = new PlayerVipData();
        _dailyTask = new PlayerDailyTask();
        _offerTask = new PlayerOfferData();
        _mail = new PlayerMail();
        _templeData = new PlayerTempleData();
        _drawData = new PlayerDrawData();

        _role = new PlayerRoleData();

        _pkData1 = new PlayerPKData(3);
        _pkData3 = new PlayerPKData(3);
        _teamData = new PlayerTeamData();
        _flagTeamData = new PlayerTeamData();
        _pvpTime = new PlayerPvPTimeData();
        _rankData = new RankData();
        _otherRoleData = new List<PlayerRoleData>();
    }
    #region role data

    public PlayerRoleData role { get { return _role; } }
    /// <summary>
    /// The setter copies the name into role.rName; id and face copy into rid and face the same way.
    /// </summary>
    public string name { get { return _name; } set { _name = value; _role.rName = this._name; } }
    public int id { get { return _id; } set { _id = value; _role.rid = value; } }

    public int face { get { return _face; } set { _face = value; _role.face = this._face; } }

    public string faceStr
    {
        // Looks up the skin name in config using the face number as a string key, e.g. face 12 is
        // looked up as "12".
        get { return GameData.instance.configData.getSkinName(_face.ToString()); }
    }

    public int maxHeroLevel
    {
        // Read from the user-level config row for the current player level, so it changes as
        // playerLevel rises.
        get { return GameData.instance.configData.getUserLv(_playerLevel).maxHeroLv; }
    }

    //玩家等级
    public int playerLevel { get { return _playerLevel; } set { _playerLevel = value; _role.lv = this._playerLevel; } }

    public int oldPlayerLevel { get { return _oldPlayerLevel; } set { _oldPlayerLevel = value; } }
    public int oldExp { get { return _oldExp; } set { _oldExp = value; } }

    //战斗英雄ID
    public int firstFightHeroID { get { return _firstFightHeroID; } set { _firstFightHeroID = value; curFightHeroID = _firstFightHeroID; } }
    /// <summary>
    /// The second fight hero goes to slot 3 through curFightHeroID3, while firstFightHeroID fills
    /// slot 1; both use the slot setters, so the hero is first cleared from any other slot.
    /// </summary>
    public int secondFightHeroID { get { return _secondFightHeroID; } set { _secondFightHeroID = value; curFightHeroID3 = _secondFightHeroID; } }
    public MainQuestData currQuestData { get { return _currQuestData; } set { this._currQuestData = value; } }
    public RankData rankData { get { return _rankData; } }

    public List<MarketData> MarketData { get { return _marketDatas; } }

    public PlayerFriendMan friendMan { get { return _friendMan; } }

    public int diamond { get { return _diamond; } set { this._diamond = value; } }
    public int gold { get { return _gold; } set { this._gold = value; } }
    public int pinkDiamond { get { return _pinkDiamond; } set { this._pinkDiamond = value; } }
    public int honor { get { return _honor; } set { this._honor = value; } }
    public int sumHonor { get { return _sumHonor; } set { _sumHonor = value; } }
    public int active { get { return _active; } set { this._active = value; } }
    public int dayActive { get { return this._dayActive; } set { this._dayActive = value; } }
    public int GuildId { get { return _guildId; } set { _guildId = value; } }

    public DunSweepData dunSweepData { get { return _dunSweepData; } set { this._dunSweepData = value; } }

    public int lilian { get { return _lilian; } set { this._lilian = value; } }
    public DateTime energyCD { get { return _energyCD; } set { this._energyCD = value; } }
    public int buyEnergyTime { get { return _buyEnergyTime; } set { this._buyEnergyTime = value; } }
    public int shopRefreshTimes { get { return _shopRefreshTimes; } set { this._shopRefreshTimes = value; } }
    public int exp { get { return _exp; } set { this._exp = value; } }
    public int baseType { get { return _baseType; } set { this._baseType = value; } }
    public PlayerBag bag { get { return _bag; } }
    /// <summary>
    /// The getter creates an empty dictionary on first use, and again after the setter is given
    /// null, so callers always get a dictionary.
    /// </summary>
    public Dictionary<int, List<PlayerChatData>> ChatData
    {
        get
        {
            if (_chatData == null)
            {
                _chatData = new Dictionary<int, List<PlayerChatData>>();
            }
            return _chatData;
        }
        set
        {
            _chatData = value;
        }
    }
    public int pkPoint { get { return _pkPoint; } set { this._pkPoint = value; } }

    public int heroPoint { get { return _heroPoint; } set { this._heroPoint = value; } }

    public int onlineTime { get { return _onlineTime; } set { this._onlineTime = value; } }

    public PlayerPvPTimeData pvpTime { get { return _pvpTime; } }
    public PlayerPKData pkData1 { get { return _pkData1; } }
    public PlayerPKData pkData3 { get { return _pkData3; } }

    public PlayerTempleData templeData { get { return _templeData; } }
    public PlayerTeamData teamData { get { return _teamData; } }
    public PlayerTeamData flagTeamData { get { return _flagTeamData; } }
    public PlayerShopData shopData { get { return _shopData; } }
    public PlayerVipData vipData { get { return _vipData; } }
    public PlayerDailyTask dailyTask { get { return _dailyTask; } }
    public PlayerOfferData offerTask { get { return _offerTask; } }
    public PlayerMail mail { get { return _mail; } }

    public int mintageCount { get { return _mintageCount; } set { this._mintageCount = value; } }
    public int worldFreeCount { get { return _worldFreeCount; } set { this._worldFreeCount = value; } }

    public int todayCheckFlag { get { return _todayCheckFlag; } set { this._todayCheckFlag = value; } }
    public int dailyCheckDay { get { return _dailyCheckDay; } set { this._dailyCheckDay = value; } }

    /// <summary>
    /// Clears every slot already holding this ID, then stores it here; e.g. if slot 2 holds 7 and 7
    /// is set here, slot 2 becomes 0.
    /// </summary>
    public int curFightHeroID { get { return _curFightHeroID; } set { setCurFightZero(value); _curFightHeroID = value; } }

    public HeroData curFightHero
    {
        get
        {
            // Null when no roster hero has this slot's ID.
            return getHeroByID(_curFightHeroID);
        }
    }

    public int curFightHeroID2 { get { return _curFightHeroID2; } set { setCurFightZero(value); _curFightHeroID2 = value; } }

    public HeroData curFightHero2
    {
        get
        {
            return getHeroByID(_curFightHeroID2);
        }
    }


    public int curFightHeroID3 { get { return _curFightHeroID3; } set { setCurFightZero(value); _curFightHeroID3 = value; } }

    public HeroData curFightHero3
    {
        get
        {
            return getHeroByID(_curFightHeroID3);
        }
    }


    public int curFightHeroID4 { get { return _curFightHeroID4; } set { setCurFightZero(value); _curFightHeroID4 = value; } }

    public HeroData curFightHero4
    {
        get
        {
            return getHeroByID(_curFightHeroID4);
        }
    }

    /// <summary>
    /// Zeroes each of the four slots equal to id, which is what keeps one hero ID out of two slots
    /// at once.
    /// </summary>
    public void setCurFightZero(int id)
    {
        if (_curFightHeroID == id) { _curFightHeroID = 0; }
        if (_curFightHeroID2 == id) { _curFightHeroID2 = 0; }
        if (_curFightHeroID3 == id) { _curFightHeroID3 = 0; }
        if (_curFightHeroID4 == id) { _curFightHeroID4 = 0; }
    }

    /// <summary>
    /// Places a hero in slot pos from 1 to 4; any other pos only clears the hero from its old slot
    /// without placing it anywhere.
    /// </summary>
    public void setCurFightHero(int pos, int id)
    {
        setCurFightZero(id);

        if (pos == 1) { _curFightHeroID = id; }
        if (pos == 2) { _curFightHeroID2 = id; }
        if (pos == 3) { _curFightHeroID3 = id; }
        if (pos == 4) { _curFightHeroID4 = id; }
    }

    public HeroData getCurFightHero(int pos)
    {
        if (pos == 1) { return curFightHero; }
        if (pos == 2) { return curFightHero2; }
        if (pos == 3) { return curFightHero3; }
        if (pos == 4) { return curFightHero4; }

        // Positions outside 1 to 4 give null.
        return null;
    }

    public List<HeroData> getCurFightHeros()
    {
        // Always returns four entries in slot order; empty slots and IDs not found in the roster
        // appear as null, so callers must skip nulls.
        List<HeroData> datas = new List<HeroData>();
        datas.Add(curFightHero);
        datas.Add(curFightHero2);
        datas.Add(curFightHero3);
        datas.Add(curFightHero4);

        return datas;
    }

    public PlayerDrawData drawData
    {
        get { return _drawData; }
    }

    #endregion

    #region other player
    /// <summary>
    /// Linear search by rid; null when that player is not cached.
    /// </summary>
    public PlayerRoleData getOtherRole(int id)
    {
        for (int i = 0; i < _otherRoleData.Count; i++)
        {
            if (_otherRoleData[i].rid == id)
            {
                return _otherRoleData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the cached role for id, or a new one with rid set, and moves it to the end so the
    /// list runs from least to most recently requested.
    /// </summary>
    public PlayerRoleData createOtherData(int id)
    {
        PlayerRoleData roleData = getOtherRole(id);
        if (roleData == null)
        {
            roleData = new PlayerRoleData();
            roleData.rid = id;
        }
        else
        {
            _otherRoleData.Remove(roleData);
        }

        _otherRoleData.Add(roleData);

        // Keeps at most 100 entries by dropping index 0; e.g. the 101st distinct id evicts the
        // role requested longest ago.
        if (_otherRoleData.Count > 100)
        {
            _otherRoleData.RemoveAt(0);
        }

        return roleData;
    }
    #endregion

    #region hero
    /// <summary>
    /// Builds a HeroData, equips its configured main and assist weapons, adds it to the roster,
    /// then recalculates role activity and shows the fight-power change.
    /// </summary>
    public HeroData addHeroData(int serverID, int level, int star, int configID, int lucky, int exp, int starExp, int fightIdx)
    {
        // A duplicate only logs a warning; the hero is still added below.
        if (getHeroByID(GameData.instance.configData.getHeroConfigByConfigID(configID).id) != null)
        {
            SimpleDebug.Warning("has hero before add ,configID:" + configID);
        }

        HeroConfig heroConfig = GameData.instance.configData.getHeroConfigByConfigID(configID);

        HeroData data = new HeroData(serverID, level, star, configID, lucky, exp, starExp, fightIdx);

        //主武器
        if (heroConfig.main_weapon != 0)
        {
            // The fallback weapon uses the config weapon ID as both server ID and config ID with
            // strengthen level 0, and is kept only when the player owns no weapon whose server ID
            // equals that ID.
            WeaponData weaponData = new WeaponData(heroConfig.main_weapon, 0, heroConfig.main_weapon, 0);
            //玩家有这把枪时英雄拿的就是玩家的枪(同HeroData.setEqipID)
            weaponData = getWeaponDataByID(heroConfig.main_weapon) ?? weaponData;
            data.setEquip((int)GunType.Main, weaponData);
        }

        //副武器
        if (heroConfig.assist_weapon != 0)
        {
            WeaponData weaponData = new WeaponData(heroConfig.assist_weapon, 0, heroConfig.assist_weapon, 0);
            weaponData = getWeaponDataByID(heroConfig.assist_weapon) ?? weaponData;
            data.setEquip((int)GunType.Assist, weaponData);
        }
        // The roster is updated before calHeroActive, which is passed the full list.
        _heros.Add(data);
        _role.calHeroActive(_heros);
        //战斗力变化
        UIUtil.showFightChange();

        return data;
    }

    /// <summary>
    /// Removes only the first hero with that server id and stops; role activity is not recalculated
    /// here.
    /// </summary>
    public void removeHero(int hid)
    {
        for (int i = 0; i < _heros.Count; i++)
        {
            if (_heros[i].id == hid)
            {
                _heros.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// This overload takes a military ID and adds the hero without equipping weapons, recalculating
    /// role activity or showing the fight-power change.
    /// </summary>
    public HeroData addHeroData(int serverID, int level, int star, int configID, int lucky, int exp, int starExp, int fightIdx, int militaryID)
    {
        if (getHeroByID(GameData.instance.configData.getHeroConfigByConfigID(configID).id) != null)
        {
            SimpleDebug.Warning("has hero before add ,configID:" + configID);
        }

        HeroData data = new HeroData(serverID, level, star, configID, lucky, exp, starExp, fightIdx, militaryID);

        _heros.Add(data);


        return data;
    }


    /// <summary>
    /// Updates an existing hero found by server ID; with none it warns and changes nothing. The
    /// config entry is replaced, so a different configID switches the hero's config.
    /// </summary>
    public void changeHeroData(int serverID, int level, int strengLv, int configID, int lucky)
    {
        HeroData hero = getHeroByID(serverID);
        if (hero == null)
        {
            SimpleDebug.Warning("can not find hero , id:" + serverID);
            return;
        }


        hero.level = level;
        hero.strengthenLevel = strengLv;
        hero.luckValue = lucky;

        hero.config = GameData.instance.configData.getHeroConfigByConfigID(configID);
    }


    public UserLvConfig curLvConfig { get { return GameData.instance.configData.getUserLv(_playerLevel); } }
    /// <summary>
    /// Spends expAdd across level-ups, re-reading curLvConfig on each pass so every level uses its
    /// own upExp; e.g. level 5 with exp 30, upExp 100 and expAdd 150 gives 150 - 70 = 80 left at
    /// level 6, which stays as exp if level 6 needs more than 80.
    /// </summary>
    public void addExp(int expAdd)
    {
        int leftExp = expAdd;
        int maxLevel = GameData.instance.configData.getMaxUserLv();
        while (leftExp > 0 && _playerLevel < maxLevel)
        {
            if (leftExp + _exp >= curLvConfig.upExp)
            {
                leftExp -= curLvConfig.upExp - _exp;
                _exp = 0;
                // The field is incremented directly, so the playerLevel setter and its role.lv
                // copy are bypassed.
                ++_playerLevel;
            }
            else
            {
                _exp += leftExp;
                leftExp = 0;
            }
        }

        // At max level the exp is zeroed and any remaining expAdd is discarded.
        if (_playerLevel >= maxLevel)
        {
            _exp = 0;
        }
    }

    /// <summary>
    /// A negative type means all heroes; the result is always a new list, while getAllHeros returns
    /// the live roster.
    /// </summary>
    public List<HeroData> getHerosByType(int type = -1)
    {
        List<HeroData> heros = new List<HeroData>();
        foreach (HeroData data in _heros)
        {
            if (type < 0 || data.config.type == type)
            {
                heros.Add(data);
            }
        }
        return heros;
    }

    public List<HeroData> getAllHeros()
    {
        return _heros;
    }

    /// <summary>
    /// Matches on the hero's server id, not its config id or heroID.
    /// </summary>
    public HeroData getHeroByID(int serverID)
    {
        foreach (HeroData data in _heros)
        {
            if (data.id == serverID)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first hero whose config.heroID matches.
    /// </summary>
    public HeroData getHeroByHeroID(int heroID)
    {
        foreach (HeroData data in _heros)
        {
            if (data.config.heroID == heroID)
            {
                return data;
            }
        }

        return null;
    }

    public HeroData getHeroByConfigID(int id)
    {
        foreach (HeroData data in _heros)
        {
            if (data.config.id == id)
            {
                return data;
            }
        }

        return null;
    }


    /// <summary>
    /// Walks backward so RemoveAt does not shift unvisited items, removing every hero with that
    /// heroID.
    /// </summary>
    void removeByHeroID(int id)
    {
        for (int i = _heros.Count - 1; i >= 0; i--)
        {
            if (_heros[i].config.heroID == id)
            {
                _heros.RemoveAt(i);
            }
        }
    }

    public bool hasHeroByHeroID(int id)
    {
        bool has = getHeroByHeroID(id) != null;

        return has;
    }
    #endregion

    #region Weapon
    /// <summary>
    /// Matches weapon serverID and returns null when not owned, which addHeroData uses to fall back
    /// to a default weapon.
    /// </summary>
    public WeaponData getWeaponDataByID(int id)
    {
        foreach (WeaponData data in _weaponDatas)
        {
            if (data.serverID == id)
            {
                return data;
            }
        }
        return null;
    }

    public WeaponData getWeaponDataByConfigID(int id)
    {
        foreach (WeaponData data in _weaponDatas)
        {
            // Weapons with no config are skipped here and in the other config-based searches.
            if (data.config == null) { continue; }

            if (data.config.id == id)
            {
                return data;
            }
        }
        return null;
    }

    public WeaponData[] getAllWeapon()
    {
        return _weaponDatas.ToArray();
    }

    /// <summary>
    /// -1 for mainType and GunType.All for type act as wildcards; e.g. (-1, GunType.All) returns
    /// every weapon that has a config.
    /// </summary>
    public List<WeaponData> getWeaponDataByType(int mainType, GunType type)
    {
        List<WeaponData> datas = new List<WeaponData>();
        foreach (WeaponData data in _weaponDatas)
        {
            if (data.config == null) { continue; }

            if (mainType != -1)
            {
                if (data.config.wMain != mainType)
                {
                    continue;
                }
            }

            if (type != GunType.All)
            {
                if (data.config.type != ((int)type))
                {
                    continue;
                }
            }

            datas.Add(data);
        }
        return datas;
    }



    //获取可装备的武器
    public List<WeaponData> getWeaponDataByType(int mainType)
    {
        // Lists weapons of one main type that no hero holds as main or assist, checked through
        // GameData.instance.myPlayer rather than this instance.
        List<WeaponData> datas = new List<WeaponData>();

        foreach (WeaponData data in _weaponDatas)
        {
            if (data.config == null) { continue; }

            if (data.config.wMain != mainType) { continue; }

            if (GameData.instance.myPlayer.getWeaponEquiper(data.serverID) != null) { continue; }

            datas.Add(data);
        }

        return datas;
    }

    /// <summary>
    /// Counts owned copies sharing one config ID, e.g. two weapons built from config 5 give 2.
    /// </summary>
    public int getWeaponNumByConfigID(int configID)
    {
        int num = 0;

        foreach (WeaponData data in _weaponDatas)
        {
            if (data.config == null) { continue; }

            if (data.config.id == configID)
            {
                ++num;
            }
        }
        return num;
    }

    public WeaponData addWeapon(int serverID, int strengLv, WeaponConfig config, int starExp)
    {
        WeaponData data = new WeaponData(serverID, strengLv, config, starExp);
        _weaponDatas.Add(data);
        return data;
    }

    public WeaponData addWeapon(int serverID, int strengLv, int configID, int starExp)
    {
        WeaponData data = new WeaponData(serverID, strengLv, configID, starExp);
        _weaponDatas.Add(data);
        return data;
    }

    /// <summary>
    /// Does nothing when no weapon has that server ID.
    /// </summary>
    public void removeWeaponByServerID(int id)
    {
        WeaponData data = getWeaponDataByID(id);
        if (data != null)
        {
            _weaponDatas.Remove(data);
        }
    }

    /// <summary>
    /// Returns the first hero whose main or assist equip ID matches; a weapon held by none gives
    /// null.
    /// </summary>
    public HeroData getWeaponEquiper(int weaponID)
    {
        foreach (HeroData data in _heros)
        {
            if (data.getEquipID((int)GunType.Main) == weaponID
                || data.getEquipID((int)GunType.Assist) == weaponID)
            {
                return data;
            }
        }
        return null;
    }

    //武器抽取
    public void setWeaponDrawFreeTime(uint[] timeoffset)
    {
        // The list is rebuilt in the order of the received offsets, and these indices are what the
        // single-entry overload writes to.
        _weaponDrawFreeTime.Clear();
        foreach (uint offset in timeoffset)
        {
            // DateTime ticks are 100 nanoseconds, so each offset unit becomes 1,000,000,000 ticks,
            // 100 seconds; offset 36 gives a time one hour after the DateTime origin.
            DateTime time = new DateTime(Convert.ToInt64(offset) * 1000000000L);
            _weaponDrawFreeTime.Add(time);
        }
    }

    public void setWeaponDrawFreeTime(uint timeOffset, int idx)
    {
        DateTime time = new DateTime(Convert.ToInt64(timeOffset) * 1000000000L);
        // idx must be an existing index from the last full set, or the list indexer throws
        // ArgumentOutOfRangeException.
        _weaponDrawFreeTime[idx] = time;
    }

    public List<DateTime> getWeaponDrawFreeTime()
    {
        return _weaponDrawFreeTime;
    }
    #endregion

    #region dungeon

    private List<DungeonData> _winedDungeonData = new List<DungeonData>();
    public List<DungeonData> winedDungeonData
    {
        get
        {
            return _winedDungeonData;
        }
    }

    /// <summary>
    /// A dungeon never won gives 0 stars.
    /// </summary>
    public int getDungeonMaxStar(int id)
    {
        DungeonData data = getDungeonServerDataByID(id);
        if (data != null)
        {
            return data.stars;
        }
        return 0;
    }

    /// <summary>
    /// Sweeping needs a three-star result: stars from won normal dungeons, or score from elite
    /// server info; an elite dungeon with no info returns false.
    /// </summary>
    public bool canDungeonByWiped(int dungeonID, bool isElite = false)
    {
        if (!isElite)
        {
            if (getDungeonMaxStar(dungeonID) >= 3)    //得到过三星助威才开启扫荡按钮
            {
                return true;
            }
        }
        else
        {
            if (getEliteDungeonInfoByID(dungeonID) == null)
            {
                return false;
            }
            else
            {
                if (getEliteDungeonInfoByID(dungeonID).score >= 3)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public DungeonData getDungeonServerDataByID(int id)
    {
        foreach (DungeonData data in _winedDungeonData)
        {
            if (data.dungeonID == id)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// ID 0 counts as already won and returns false.
    /// </summary>
    public bool neverWinDungeonBefore(int id)
    {
        if (id == 0) { return false; }
        foreach (DungeonData data in _winedDungeonData)
        {
            if (data.dungeonID == id)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Finds an existing entry with List.IndexOf, so matching follows DungeonData's Equals; a found
    /// entry is replaced only by a higher score, and no event is dispatched here.
    /// </summary>
    public void winDungeon(DungeonData dungeon)
    {
        int i = _winedDungeonData.IndexOf(dungeon);
        if (i == -1)
        {
            _winedDungeonData.Add(dungeon);
        }
        else if (dungeon.score > _winedDungeonData[i].score)
        {
            _winedDungeonData[i] = dungeon;
        }
    }

    /// <summary>
    /// Always replaces any record for id with a new one at the end of the list, even with fewer
    /// stars; only a first win can raise the event.
    /// </summary>
    public void winDungeon(int id, int star)
    {
        DungeonData exist = getDungeonServerDataByID(id);
        DungeonData dateNew = new DungeonData(id, star);
        if (exist != null)
        {
            _winedDungeonData.Remove(exist);
            _winedDungeonData.Add(dateNew);
        }
        else
        {
            _winedDungeonData.Add(dateNew);
            //推送通知
            if (!DungeonProtoHandler.firstInitedDungeonResult)
            {
                // Dispatched only while DungeonProtoHandler.firstInitedDungeonResult is false.
                MvcEventDispatcher.instance.dispatch(new EventSimpleParam("new_dungeon_finish", dateNew));
            }
        }
    }

    /// <summary>
    /// Takes the chapter of the last enterable normal dungeon and counts it complete only if every
    /// level config in it has won data; e.g. that dungeon in chapter 3 with one level unwon gives
    /// 2.
    /// </summary>
    private int getCompletedMaxNormalChapter()
    {
        int lastDungeonID = getLastCanEnterDungeonID(false);
        int curChapter = GameData.instance.configData.getDungeonsByID(lastDungeonID).chapter;

        DungeonLevelConfig[] levelConfigs = GameData.instance.configData.getDungeonLevelConfigsByChapter(curChapter);

        bool lastLevelInThisChapter = true;
        foreach (DungeonLevelConfig dlc in levelConfigs)
        {
            if (GameData.instance.myPlayer.getDungeonServerDataByID(dlc.id) == null)
            {
                lastLevelInThisChapter = false;
                break;
            }
        }
        return lastLevelInThisChapter ? curChapter : curChapter - 1;
    }

    /// <summary>
    /// Orders elite info by ascending id for getLastCanEnterDungeonID.
    /// </summary>
    int eliteDungeonInfoSortFunction(EliteDungeonServerInfo a, EliteDungeonServerInfo b)
    {
        return a.id.CompareTo(b.id);
    }
    /// <summary>
    /// 获取可以进入的最后一个副本的ID
    /// </summary>
    /// <returns></returns>
    public int getLastCanEnterDungeonID(bool isElite = false)
    {
        // Both branches find the frontier: the first won ID, in ascending order, whose configured
        // next dungeon is not won.
        int maxDungeonID = 0;
        if (isElite)
        {
            // Sorts the shared elite list in place, so its order stays changed for every other
            // reader.
            _eliteDungeonInfo.Sort(eliteDungeonInfoSortFunction);
            List<int> dungeonIDs = new List<int>();
            for (int i = 0; i < _eliteDungeonInfo.Count; i++)
            {
                dungeonIDs.Add(_eliteDungeonInfo[i].id);
            }

            if (dungeonIDs.Count == 0) { maxDungeonID = 0; }

            for (int i = 0; i < dungeonIDs.Count; ++i)
            {
                int nextID = GameData.instance.configData.getNextDungeonID(dungeonIDs[i]);
                // Reaching the configured max dungeon ends the walk.
                if (dungeonIDs[i] == GameData.instance.configData.getMaxDungeonID())
                {
                    maxDungeonID = dungeonIDs[i];
                    break;
                }
                if (dungeonIDs.IndexOf(nextID) < 0)
                {
                    maxDungeonID = _eliteDungeonInfo[i].id;
                    break;
                }
            }
            //最后一张副本
            if (maxDungeonID != 0 && GameData.instance.configData.getEliteNextDungeon(maxDungeonID) == 0)
            {
                // An elite dungeon with no elite successor is returned as is.
                return maxDungeonID;
            }

            int nextDungeonID = GameData.instance.configData.getNextDungeonID(maxDungeonID);

            // Below 1001, including no elite progress (0), 1001 is returned.
            if (maxDungeonID < 1001)
            {
                return 1001;
            }
            //如果下一个精英副本是要下一章普通副本才能解锁，则不能进入下一个精英副本
            if (GameData.instance.configData.getDungeonsByID(nextDungeonID).chapter > getCompletedMaxNormalChapter())
            {
                // Blocks the next elite dungeon when its chapter is past the highest fully won
                // normal chapter, e.g. next in chapter 4 while only chapter 3 is complete.
                return maxDungeonID;
            }
            // A next dungeon whose enterLevel is above playerLevel keeps the player on the current
            // one.
            if (GameData.instance.configData.getDungeonsByID(nextDungeonID).enterLevel > playerLevel)
            {
                return maxDungeonID;
            }

            return GameData.instance.configData.getEliteNextDungeon(maxDungeonID);
        }


        List<int> dungeons = new List<int>();
        for (int i = 0; i < _winedDungeonData.Count; ++i)
        {
            dungeons.Add(_winedDungeonData[i].dungeonID);
        }

        // Ascending order lets the walk stop at the first gap; e.g. won 1001, 1002, 1004, with
        // config giving 1003 after 1002, stops at 1002.
        dungeons.Sort();

        if (dungeons.Count == 0) { maxDungeonID = 0; }

        for (int i = 0; i < dungeons.Count; ++i)
        {
            int nextID = GameData.instance.configData.getNextDungeonID(dungeons[i]);
            // Here matching the max ID does not break; the gap check below still runs.
            if (dungeons[i] == GameData.instance.configData.getMaxDungeonID())
            {
                maxDungeonID = dungeons[i];
            }
            if (dungeons.IndexOf(nextID) < 0)
            {
                maxDungeonID = dungeons[i];
                break;
            }
        }

        // No wins (0) or IDs below 1001 give 1001.
        if (maxDungeonID < 1001)
        {
            return 1001;
        }

        // A dungeon with no configured next one is returned itself.
        if (maxDungeonID != 0 && GameData.instance.configData.getNextDungeonID(maxDungeonID) == 0)
        {
            return maxDungeonID;
        }

        if (GameData.instance.configData.getNextDungeon(maxDungeonID).enterLevel > playerLevel)
        {
            return maxDungeonID;
        }

        // Otherwise the next dungeon is returned; in the example above, 1003 once playerLevel
        // meets its enterLevel.
        return GameData.instance.configData.getNextDungeonID(maxDungeonID);
    }

    #endregion


    #region 活动商店
    private List<ActivityStoreData> _activityStoreData = new List<ActivityStoreData>();

    /// <summary>
    /// Keeps the caller's list reference rather than copying it.
    /// </summary>
    public void updateActivityStoreData(List<ActivityStoreData> datas)
    {
        _activityStoreData = datas;
    }

    public ActivityStoreData getActivityStoreDataByType(int type)
    {
        foreach (ActivityStoreData data in _activityStoreData)
        {
            if (data.activityType == type)
            {
                return data;
            }
        }
        return null;
    }
    #endregion

    #region hero training
    private List<HeroTrainingData> _heroTrainingData = new List<HeroTrainingData>();
    public List<HeroTrainingData> heroTrainingData
    {
        get { return _heroTrainingData; }
    }

    public void updateHeroTrainingData(List<HeroTrainingData> datas)
    {
        _heroTrainingData = datas;
    }

    public HeroTrainingData getHeroTrainingDataByPos(int pos)
    {
        foreach (HeroTrainingData data in _heroTrainingData)
        {
            if (data.pos == pos)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the pos of the first entry whose heroID matches, 0 when none; training and untrained
    /// treat a pos above 0 as in training.
    /// </summary>
    public int getHeroTrainingPosByHeroID(int heroID)
    {
        foreach (HeroTrainingData data in _heroTrainingData)
        {
            if (data.heroID == heroID)
            {
                return data.pos;
            }
        }
        return 0;
    }

    public HeroData[] training
    {
        get
        {
            List<HeroData> result = new List<HeroData>();
            // Reads heroes and training data through GameData.instance.myPlayer and passes each
            // hero's server id as the heroID.
            List<HeroData> allHeros = GameData.instance.myPlayer.getHerosByType(-1);

            foreach (HeroData data in allHeros)
            {
                if (GameData.instance.myPlayer.getHeroTrainingPosByHeroID(data.id) > 0)
                {
                    result.Add(data);
                }
            }

            return result.ToArray();
        }
    }

    public HeroData[] untrained
    {
        get
        {
            List<HeroData> result = new List<HeroData>();
            List<HeroData> allHeros = GameData.instance.myPlayer.getHerosByType(-1);

            foreach (HeroData data in allHeros)
            {
                if (GameData.instance.myPlayer.getHeroTrainingPosByHeroID(data.id) == 0)
                {
                    result.Add(data);
                }
            }

            return result.ToArray();
        }
    }
    #endregion

    #region elite dungeon
    private List<EliteDungeonServerInfo> _eliteDungeonInfo = new List<EliteDungeonServerInfo>();

    public List<EliteDungeonServerInfo> eliteDungeonInfo
    {
        get { return _eliteDungeonInfo; }
    }

    public void updateEliteDungeonInfo(List<EliteDungeonServerInfo> info)
    {
        _eliteDungeonInfo = info;
    }

    /// <summary>
    /// An entry with the same id is replaced in place with no event; only a new id is appended and
    /// raises new_dungeon_finish, with no firstInitedDungeonResult check.
    /// </summary>
    public void addEliteDungeonInfo(EliteDungeonServerInfo info)
    {
        for (int i = 0; i < _eliteDungeonInfo.Count; i++)
        {
            if (_eliteDungeonInfo[i].id == info.id)
            {
                _eliteDungeonInfo[i] = info;
                return;
            }
        }

        _eliteDungeonInfo.Add(info);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("new_dungeon_finish", info));
    }

    public EliteDungeonServerInfo getEliteDungeonInfoByID(int id)
    {
        foreach (EliteDungeonServerInfo data in _eliteDungeonInfo)
        {
            if (data.id == id)
            {
                return data;
            }
        }

        return null;
    }
    #endregion

    #region star reward

    private List<int> _gotStarRewardIDs = new List<int>();
    public List<int> gotStarRewardIDs
    {
        get { return _gotStarRewardIDs; }
        set { _gotStarRewardIDs = value; }
    }

    #endregion

    #region goods tips
    public void addGoodsTips(GoodsData data)
    {
        // Entries with no data or no config are ignored, so every stored tip has a config.
        if (data == null || data.config == null) { return; }

        _goodsTipsData.Add(data);
    }

    public List<GoodsData> getAllGoodsTips()
    {
        return _goodsTipsData;
    }

    public void clearGoodsTips()
    {
        _goodsTipsData.Clear();
    }
    #endregion

    #region 小怪进入愤怒战场
    private List<HeroChallengeData> _heroChallengeData = new List<HeroChallengeData>();

    public void addHeroChallengeData(HeroChallengeData data)
    {
        _heroChallengeData.Add(data);
    }

    public void clearAllHeroChallengeDatas()
    {
        _heroChallengeData.Clear();
    }

    public List<HeroChallengeData> getHeroChallengeDatas()
    {
        return _heroChallengeData;
    }

    public HeroChallengeData getHeroChallengeDataByID(int id)
    {
        for (int i = 0; i < _heroChallengeData.Count; i++)
        {
            if (_heroChallengeData[i].id == id)
            {
                return _heroChallengeData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Hero challenge counters are public fields with no logic in this class.
    /// </summary>
    public int heroChallengeLeftTimes;

    public int heroChallengeBuyTimes;
    #endregion


    /// <summary>
    /// Contains uses MainQuestData's Equals, so the same entry is stored only once.
    /// </summary>
    public void addQuestData(MainQuestData data)
    {
        if (_allQuestData.Contains(data))
        {
            return;
        }
        _allQuestData.Add(data);
    }

    /// <summary>
    /// Searches all stored quests by config.id and returns the first match or null.
    /// </summary>
    public MainQuestData getCurrQuestDataById(int id)
    {
        for (int i = 0; i < _allQuestData.Count; i++)
        {
            if (_allQuestData[i].config.id == id)
            {
                return _allQuestData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Removes one matching entry; data not in the list is ignored.
    /// </summary>
    public void deleteQuestDataByData(MainQuestData data)
    {
        if (_allQuestData.Contains(data))
        {
            _allQuestData.Remove(data);
        }
    }
}
