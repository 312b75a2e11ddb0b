/*
 * Loads configuration tables lazily from the config folder under StreamingAssets and caches each
 * parsed table by file name for the object's lifetime. load does the reading and caching, while
 * rows, bin and json decide how the text is parsed; each public getter goes through one of them,
 * so the first call for a table pays for reading the file. Lookups scan the cached list. Find
 * returns the first matching row or null, while FindAll and ToArray build new collections that can
 * be sorted without touching the cache.
 */
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// 配置表数据：StreamingAssets/config/ 下每张表一个文件，第一次用到时读入
/// </summary>
public class ConfigData
{
    /// <summary>
    /// Keys are file names with their extension and values are the parsed tables; nothing in this
    /// class removes an entry, so each file is read at most once.
    /// </summary>
    private Dictionary<string, object> _tables = new Dictionary<string, object>();

    //--------读表--------

    private object load(string file, System.Func<string, object> make)
    {
        object t;
        // On a miss, a missing file is logged and make receives null. Its result is still stored,
        // so a missing table is not searched for again and stays empty.
        if (!_tables.TryGetValue(file, out t))
        {
            string path = Application.streamingAssetsPath + "/config/" + file;
            string text = null;
            if (File.Exists(path))
            {
                text = File.ReadAllText(path);
            }
            else
            {
                Debug.LogWarning("config not found:" + path);
            }
            _tables[file] = t = make(text);
        }
        return t;
    }

    //文本表：每行一条，'|'分隔，由 X.instance 解析
    private List<T> rows<T>(System.Func<string, T> parse)
    {
        // The cache key is the row type's name plus .txt, so HeroConfig reads HeroConfig.txt. The
        // parse delegate only matters on the first call for that type.
        return (List<T>)load(typeof(T).Name + ".txt", text =>
        {
            List<T> list = new List<T>();
            if (text != null)
            {
                foreach (string line in text.Split('\n'))
                {
                    // Empty and whitespace-only lines are skipped, and a trailing carriage return
                    // is removed so files with Windows line ends parse; other spaces reach parse
                    // unchanged.
                    if (line.Trim().Length > 0)
                    {
                        list.Add(parse(line.TrimEnd('\r')));
                    }
                }
            }
            return list;
        });
    }

    //二进制表：十六进制文本，由 DataUtil.readXConfig 解析
    private List<T> bin<T>(System.Func<byte[], List<T>> read)
    {
        // The whole file, trimmed, is one hex text that is turned into bytes and handed to the
        // reader; a missing file gives an empty list. Binary tables share the .txt naming with
        // text tables.
        return (List<T>)load(typeof(T).Name + ".txt", text => text == null ? new List<T>() : read(DataUtil.strToByteArr(text.Trim())));
    }

    //编辑器数据：json
    private T json<T>(string name)
    {
        // A missing file yields default(T), which is null for the list and class types read here,
        // so callers that call Find on the result need the file to exist.
        return (T)load(name + ".json", text => text == null ? default(T) : JsonMapper.ToObject<T>(text));
    }

    private static int maxOf<T>(List<T> list, System.Func<T, int> val)
    {
        // Starting at 0 makes an empty list return 0 and keeps the result at least 0; the values
        // 3, 7, 5 give 7.
        int max = 0;
        foreach (T t in list)
        {
            max = Mathf.Max(max, val(t));
        }
        return max;
    }

    private static int minOf<T>(List<T> list, System.Func<T, int> val)
    {
        int min = int.MaxValue;
        foreach (T t in list)
        {
            min = Mathf.Min(min, val(t));
        }
        // Starting at int.MaxValue lets the first value win, and an empty list returns 0 instead
        // of int.MaxValue; the values 20, 15 give 15.
        return list.Count > 0 ? min : 0;
    }

    //--------英雄--------

    private List<HeroConfig> heros { get { return rows<HeroConfig>(HeroConfig.instance); } }

    public HeroConfig getHeroConfigByConfigID(int id)
    {
        return heros.Find(c => c.id == id);
    }

    public HeroConfig getHeroConfigByHeroID(int heroID, int star = 1)
    {
        // A hero has one row per star, so the star must match as well; with the default, the
        // 1-star row is returned.
        return heros.Find(c => c.heroID == heroID && c.star == star);
    }

    /// <summary>
    /// type为-1取全部类型
    /// </summary>
    public List<HeroConfig> getHeroConfigByType(int type = -1, int star = 1)
    {
        // The star filter still applies when type is -1.
        return heros.FindAll(c => (type == -1 || c.type == type) && c.star == star);
    }

    public int getHeroNextLvExp(int lv)
    {
        HeroLvExpConfig c = rows<HeroLvExpConfig>(HeroLvExpConfig.instance).Find(e => e.lv == lv);
        // A level with no row, such as one past the last level, gives 0.
        return c == null ? 0 : c.nextExp;
    }

    public int getMaxHeroLv()
    {
        return maxOf(rows<HeroLvExpConfig>(HeroLvExpConfig.instance), c => c.lv);
    }

    /// <summary>
    /// 英雄在某军衔某部位应穿的装备：HeroConfig.militaryGoods[军衔-1][部位-1]
    /// </summary>
    public GoodsConfig getHeroShouldEquip(int heroID, int militaryLv, int part)
    {
        // Takes the first row for the hero, whatever its star. Level and part are 1-based, so
        // militaryLv 2 and part 3 read militaryGoods[1][2], and out-of-range values give null.
        HeroConfig hc = heros.Find(c => c.heroID == heroID);
        if (hc == null || militaryLv < 1 || militaryLv > hc.militaryGoods.Length || part < 1 || part > hc.militaryGoods[militaryLv - 1].Length)
        {
            return null;
        }
        return getGoodsConfigByID(hc.militaryGoods[militaryLv - 1][part - 1]);
    }

    private List<HeroMilitaryConfig> militarys { get { return rows<HeroMilitaryConfig>(HeroMilitaryConfig.instance); } }

    public HeroMilitaryConfig getMilitaryConfigByID(int id)
    {
        return militarys.Find(c => c.id == id);
    }

    public HeroMilitaryConfig getMilitaryConfigByLvAndType(int lv, int heroType)
    {
        return militarys.Find(c => c.lv == lv && c.heroType == heroType);
    }

    public HeroMilitaryConfig getInitMilitaryConfigByType(int heroType)
    {
        List<HeroMilitaryConfig> list = militarys.FindAll(c => c.heroType == heroType);
        // Sorting the FindAll copy leaves the cached table order alone. The row with the lowest lv
        // for the hero type is the starting rank, or null when there is none.
        list.Sort((a, b) => a.lv.CompareTo(b.lv));
        return list.Count > 0 ? list[0] : null;
    }

    public HeroMilitaryConfig getMilitaryConfigByCoreGoodID(int goodsId)
    {
        // Returns the first military row whose needed core goods is goodsId, or null.
        return militarys.Find(c => c.needCore == goodsId);
    }

    //--------角色--------

    public RoleConfig getRole(int id)
    {
        return rows<RoleConfig>(RoleConfig.instance).Find(c => c.id == id);
    }

    public RoleConfig[] getAllRoleConfig()
    {
        return rows<RoleConfig>(RoleConfig.instance).ToArray();
    }

    public RoleTitleConfig getRoleTitle(int id)
    {
        return rows<RoleTitleConfig>(RoleTitleConfig.instance).Find(c => c.id == id);
    }

    public RoleTitleConfig[] getAllToleTitle()
    {
        return rows<RoleTitleConfig>(RoleTitleConfig.instance).ToArray();
    }

    public UserLvConfig getUserLv(int lv)
    {
        return rows<UserLvConfig>(UserLvConfig.instance).Find(c => c.lv == lv);
    }

    public int getMaxUserLv()
    {
        return maxOf(rows<UserLvConfig>(UserLvConfig.instance), c => c.lv);
    }

    public PlayerHeadConfig[] getAllPlayerHead()
    {
        return rows<PlayerHeadConfig>(PlayerHeadConfig.instance).ToArray();
    }

    /// <summary>
    /// 某角色的全部皮肤
    /// </summary>
    public List<PlayerHeadConfig> getAllPlayerHeadById(int roleId)
    {
        // Several rows share a role id, so FindAll returns each of them.
        return rows<PlayerHeadConfig>(PlayerHeadConfig.instance).FindAll(c => c.id == roleId);
    }

    /// <summary>
    /// 皮肤资源名，skinID = 角色ID + 皮肤头像
    /// </summary>
    public string getSkinName(string skinID)
    {
        return "skin_" + skinID;
    }

    public AIConfig getAIConfig(int id)
    {
        return rows<AIConfig>(AIConfig.instance).Find(c => c.id == id);
    }

    public ConstantConfig getConstant()
    {
        List<ConstantConfig> list = rows<ConstantConfig>(ConstantConfig.instance);
        // Only the first row of the constant table is used.
        return list.Count > 0 ? list[0] : null;
    }

    public CommonConfig getCommonConfig(int id)
    {
        return rows<CommonConfig>(CommonConfig.instance).Find(c => c.id == id);
    }

    /// <summary>
    /// 颜色表：每行 id|[r,g,b,a]
    /// </summary>
    public Color getColor(int id)
    {
        // Colour rows are cached under the Color.txt key as a dictionary instead of a list, which
        // gives direct lookup by id.
        Dictionary<int, Color> colors = (Dictionary<int, Color>)load("Color.txt", text =>
        {
            Dictionary<int, Color> dic = new Dictionary<int, Color>();
            foreach (string line in (text ?? "").Split('\n'))
            {
                string[] arr = line.Trim().Split('|');
                // Lines without a '|' are skipped. A later line with the same id overwrites an
                // earlier one, and a value with three numbers gets alpha 1.
                if (arr.Length > 1)
                {
                    float[] c = DataUtil.strToFloatArr(arr[1]);
                    dic[DataUtil.strToInt(arr[0])] = new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
                }
            }
            return dic;
        });
        Color color;
        // An id with no row comes back as white.
        return colors.TryGetValue(id, out color) ? color : Color.white;
    }

    //--------技能 / BUFF--------

    public ActiveSkill getActiveSkill(int id)
    {
        return rows<ActiveSkill>(ActiveSkill.instance).Find(c => c.id == id);
    }

    public PassiveSkill getPassiveSkill(int id)
    {
        return rows<PassiveSkill>(PassiveSkill.instance).Find(c => c.id == id);
    }

    /// <summary>
    /// 技能树上的主动和被动技能，按学习等级排
    /// </summary>
    public List<object> getSkillByTree(int tree)
    {
        List<object> list = new List<object>();
        // Active and passive skills of the tree are merged into one object list, so callers must
        // test the type of each entry.
        list.AddRange(rows<ActiveSkill>(ActiveSkill.instance).FindAll(c => c.skillTree == tree));
        list.AddRange(rows<PassiveSkill>(PassiveSkill.instance).FindAll(c => c.skillTree == tree));
        // List.Sort is not stable, so skills with the same learn level may come out in any order.
        list.Sort((a, b) => learnLv(a).CompareTo(learnLv(b)));
        return list;
    }

    private static int learnLv(object skill)
    {
        // Anything that is not an ActiveSkill is treated as a PassiveSkill.
        return skill is ActiveSkill ? (skill as ActiveSkill).learnLv : (skill as PassiveSkill).learnLv;
    }

    public DataBuff getBuff(int id)
    {
        return rows<DataBuff>(DataBuff.instance).Find(c => c.id == id);
    }

    public VariationConfig getVariationConfigByType(int type)
    {
        return rows<VariationConfig>(VariationConfig.instance).Find(c => c.type == type);
    }

    //--------怪物--------

    public MonsterConfig getMonsterConfigByID(int id)
    {
        return rows<MonsterConfig>(MonsterConfig.instance).Find(c => c.id == id);
    }

    public SceneDropConfig getSceneDropConfigByID(int id)
    {
        return rows<SceneDropConfig>(SceneDropConfig.instance).Find(c => c.id == id);
    }

    //--------物品--------

    private List<GoodsConfig> goods { get { return bin<GoodsConfig>(DataUtil.readGoodsConfig); } }

    public GoodsConfig getGoodsConfigByID(int id)
    {
        return goods.Find(c => c.goodsId == id);
    }

    /// <summary>
    /// 按类型取物品，subType为0不限子类型
    /// </summary>
    public List<GoodsConfig> getGoodsConfigByType(ItemType type, int subType = 0)
    {
        // ItemType.All skips the type test and subType 0 skips the subtype test, so the pair (All,
        // 0) returns every goods row.
        return goods.FindAll(c => (type == ItemType.All || c.type == (int)type) && (subType == 0 || c.subType == subType));
    }

    public List<GoodsConfig> getGoodsConfigByTypeAndEquipLevel(ItemType type, int equipLevel)
    {
        return goods.FindAll(c => (type == ItemType.All || c.type == (int)type) && c.equipLevel == equipLevel);
    }

    public GoodsGainWayConfig getGoodsGainWayById(int id)
    {
        return rows<GoodsGainWayConfig>(GoodsGainWayConfig.instance).Find(c => c.id == id);
    }

    public GoodsStyleConfig[] getAllGoodsStyleConfig()
    {
        return rows<GoodsStyleConfig>(GoodsStyleConfig.instance).ToArray();
    }

    public EquipGrowConfig getEquipGrowById(int goodsId)
    {
        return rows<EquipGrowConfig>(EquipGrowConfig.instance).Find(c => c.goodsId == goodsId);
    }

    public equipmentStarConfig getEquipStarByLv(int lv)
    {
        return rows<equipmentStarConfig>(equipmentStarConfig.instance).Find(c => c.lv == lv);
    }

    public equipmentStrengthenConfig getEquipStrengLv(int lv)
    {
        return rows<equipmentStrengthenConfig>(equipmentStrengthenConfig.instance).Find(c => c.lv == lv);
    }

    //--------抽奖--------

    public GoodsDrawCostConfig getDrawCost(int id)
    {
        return rows<GoodsDrawCostConfig>(GoodsDrawCostConfig.instance).Find(c => c.id == id);
    }

    /// <summary>
    /// 按权重随机抽num个，goodsLv大于等于0时只抽不低于该档次的；抽不到返回null
    /// </summary>
    public GoodsDrawConfig[] getRandomInGoodsDraw(int num, int type, int goodsLv = -1)
    {
        // goodsLv keeps only rows at or above it; the default -1 lets through every row whose
        // goodsLv is -1 or more.
        List<GoodsDrawConfig> pool = rows<GoodsDrawConfig>(GoodsDrawConfig.instance).FindAll(c => c.type == type && c.goodsLv >= goodsLv);
        int sum = 0;
        foreach (GoodsDrawConfig c in pool)
        {
            sum += c.rate;
        }
        // A pool with no rows, or with a total weight of zero, returns null rather than an array.
        if (sum <= 0)
        {
            return null;
        }
        GoodsDrawConfig[] res = new GoodsDrawConfig[num];
        for (int i = 0; i < num; i++)
        {
            // Each pick is independent, so the same row can be drawn more than once. Random.Range
            // excludes sum, and the loop subtracts weights until r drops below 0. With rates 10
            // and 30, r from 0 to 9 picks the first row and r from 10 to 39 the second; r 25
            // becomes 15, then -15.
            int r = Random.Range(0, sum);
            foreach (GoodsDrawConfig c in pool)
            {
                r -= c.rate;
                if (r < 0)
                {
                    res[i] = c;
                    break;
                }
            }
        }
        return res;
    }

    //--------武器--------

    private List<WeaponConfig> weapons { get { return rows<WeaponConfig>(WeaponConfig.instance); } }

    public WeaponConfig getWeaponConfigByID(int id)
    {
        return weapons.Find(c => c.id == id);
    }

    /// <summary>
    /// 按枪类型取，按品质排
    /// </summary>
    public WeaponConfig[] getWeaponConfigByTypeAndStar(GunType type)
    {
        List<WeaponConfig> list = weapons.FindAll(c => type == GunType.All || c.type == (int)type);
        // Rows are ordered by quality, then by id within equal quality, so the order is the same
        // on every call.
        list.Sort((a, b) => a.quality != b.quality ? a.quality.CompareTo(b.quality) : a.id.CompareTo(b.id));
        return list.ToArray();
    }

    public List<WeaponConfig> getGunsByWMainAndLockLv(int wMain, int unlock)
    {
        return weapons.FindAll(c => c.wMain == wMain && c.unlock == unlock);
    }

    public WeaponModel getWeaponModelConfig(int id)
    {
        return rows<WeaponModel>(WeaponModel.instance).Find(c => c.id == id);
    }

    public WeaponSuccessConfig getWeaponSuccess(int lv)
    {
        return rows<WeaponSuccessConfig>(WeaponSuccessConfig.instance).Find(c => c.lv == lv);
    }

    public int getWeaponSuccessMax()
    {
        return maxOf(rows<WeaponSuccessConfig>(WeaponSuccessConfig.instance), c => c.lv);
    }

    public int getWeaponMaxLv()
    {
        // The maximum weapon level is the highest lv in the success table.
        return getWeaponSuccessMax();
    }

    public float getWeaponStrengPriceRate(int quality)
    {
        // The row whose ID equals the quality is used, and a missing quality gives 0;
        // getWeaponSellBasePrice reads the price of the same row.
        WeaponStrenPriceRate c = rows<WeaponStrenPriceRate>(WeaponStrenPriceRate.instance).Find(r => r.ID == quality);
        return c == null ? 0 : c.multiplying;
    }

    public int getWeaponSellBasePrice(int quality)
    {
        WeaponStrenPriceRate c = rows<WeaponStrenPriceRate>(WeaponStrenPriceRate.instance).Find(r => r.ID == quality);
        return c == null ? 0 : c.price;
    }

    public WeaponUnlockConfig getWeaponUnlockById(int id)
    {
        return rows<WeaponUnlockConfig>(WeaponUnlockConfig.instance).Find(c => c.id == id);
    }

    public WeaponUnlockConfig[] getAllWeaponUnlock()
    {
        return rows<WeaponUnlockConfig>(WeaponUnlockConfig.instance).ToArray();
    }

    /// <summary>
    /// 取等级不超过value的最高一档
    /// </summary>
    public WeaponSpecialtyConfig getSpecialtyConfigByRange(int value)
    {
        WeaponSpecialtyConfig res = null;
        foreach (WeaponSpecialtyConfig c in rows<WeaponSpecialtyConfig>(WeaponSpecialtyConfig.instance))
        {
            // The first row seeds res unconditionally. A later row replaces it only if its lv is
            // at most value and above the current one. With rows lv 1, 5, 10 in that order and
            // value 7: 1, then 5, while 10 is rejected, giving 5. An empty table gives null.
            if (res == null || (c.lv <= value && c.lv > res.lv))
            {
                res = c;
            }
        }
        return res;
    }

    //--------翅膀 / 浮游炮--------

    public WingConfig getWingByConfigId(int id)
    {
        return rows<WingConfig>(WingConfig.instance).Find(c => c.id == id);
    }

    public WingConfig[] getAllWingConfig()
    {
        return rows<WingConfig>(WingConfig.instance).ToArray();
    }

    public WingUpStarConfig getWingUpStarByLv(int lv)
    {
        return rows<WingUpStarConfig>(WingUpStarConfig.instance).Find(c => c.lv == lv);
    }

    public WingImprintConfig getWingImprintConfigById(int id)
    {
        return rows<WingImprintConfig>(WingImprintConfig.instance).Find(c => c.id == id);
    }

    public WingImprintConfig getWingImprintConfigByStageAndPos(int stage, int position)
    {
        return rows<WingImprintConfig>(WingImprintConfig.instance).Find(c => c.stage == stage && c.position == position);
    }

    public FunnelConfig getFunnelConfigById(int id)
    {
        return rows<FunnelConfig>(FunnelConfig.instance).Find(c => c.id == id);
    }

    public List<FunnelConfig> getAllFunnelConfig()
    {
        // Returns the cached list itself, so a change made by a caller shows in every later
        // lookup.
        return rows<FunnelConfig>(FunnelConfig.instance);
    }

    public FunnelGrowConfig getFunnelGrowByLv(int lv)
    {
        return rows<FunnelGrowConfig>(FunnelGrowConfig.instance).Find(c => c.lv == lv);
    }

    public PaoAttrConfig getFunnelAttrByType(int type)
    {
        return rows<PaoAttrConfig>(PaoAttrConfig.instance).Find(c => c.type == type);
    }

    //--------剧情副本--------

    private List<DungeonLevelConfig> dungeons { get { return rows<DungeonLevelConfig>(DungeonLevelConfig.instance); } }

    public DungeonLevelConfig getDungeonsByID(int id)
    {
        return dungeons.Find(c => c.id == id);
    }

    public int getDungeonTypeByID(int id)
    {
        DungeonLevelConfig c = getDungeonsByID(id);
        // An unknown id gives type 0, the same value that story dungeons are filtered on elsewhere
        // here.
        return c == null ? 0 : c.type;
    }

    /// <summary>
    /// 一章的剧情副本，按ID排
    /// </summary>
    public DungeonLevelConfig[] getDungeonLevelConfigsByChapter(int chapter)
    {
        // Rows of the chapter with a type other than 0 are left out.
        List<DungeonLevelConfig> list = dungeons.FindAll(c => c.chapter == chapter && c.type == 0);
        list.Sort((a, b) => a.id.CompareTo(b.id));
        return list.ToArray();
    }

    /// <summary>
    /// 下一个副本：前置副本是id的那个
    /// </summary>
    public DungeonLevelConfig getNextDungeon(int id)
    {
        // The id != 0 test means id 0 never has a next dungeon, even where rows have preDungeon 0.
        return dungeons.Find(c => c.preDungeon == id && id != 0);
    }

    public int getNextDungeonID(int id)
    {
        DungeonLevelConfig c = getNextDungeon(id);
        return c == null ? 0 : c.id;
    }

    /// <summary>
    /// 之后第一个有精英模式（有精英掉落）的副本
    /// </summary>
    public int getEliteNextDungeon(int id)
    {
        DungeonLevelConfig c = getNextDungeon(id);
        // Follows the preDungeon chain to the first dungeon with elite end drops. After 101, if
        // 102 has none and 103 has some, 103 is returned; the end of the chain gives 0. The chain
        // must not loop back on itself, or this loop does not end.
        while (c != null && c.eliteEndingDrawing.Length == 0)
        {
            c = getNextDungeon(c.id);
        }
        return c == null ? 0 : c.id;
    }

    public int getMaxDungeonID()
    {
        // Only type 0 rows count, and an empty result gives 0 through maxOf.
        return maxOf(dungeons.FindAll(c => c.type == 0), c => c.id);
    }

    public GainStarConditionConfig getGainStarConditionByID(int id)
    {
        return rows<GainStarConditionConfig>(GainStarConditionConfig.instance).Find(c => c.id == id);
    }

    public List<DramaDungeonRewardConfig> getDramaDungeonRewardByChapter(int chapter, DramaDungeonMode mode)
    {
        return rows<DramaDungeonRewardConfig>(DramaDungeonRewardConfig.instance).FindAll(c => c.chapter == chapter && c.mode == (int)mode);
    }

    public DramaDungeonRewardConfig getDramaDungeonRewardByID(int id)
    {
        return rows<DramaDungeonRewardConfig>(DramaDungeonRewardConfig.instance).Find(c => c.id == id);
    }

    public DungeonTool.DungeonMapsConfig getDungeonMapsConfigByID(int dungeonID)
    {
        return bin<DungeonTool.DungeonMapsConfig>(DataUtil.readDungeonMapConfig).Find(c => c.dungeonID == dungeonID);
    }

    /// <summary>
    /// 副本购买次数的花费（VIP权限模板）
    /// </summary>
    public int getNeedExpendByIdAndNum(int type, int num)
    {
        VIPRightTemplateConfig c = getVipRightTemplateByIndex(type);
        if (c == null || c.cost.Length == 0)
        {
            return 0;
        }
        // num is clamped into the cost list, so later purchases reuse the last price: with costs
        // 10, 20, 50, num 5 gives 50 and num -1 gives 10.
        return c.cost[Mathf.Clamp(num, 0, c.cost.Length - 1)];
    }

    public int getMaxFreeTime(int type)
    {
        VIPRightTemplateConfig c = getVipRightTemplateByIndex(type);
        // A missing template gives 0 free times.
        return c == null ? 0 : c.fCount;
    }

    //--------活动副本--------

    private List<ActivityDescriptionConfig> activitys { get { return rows<ActivityDescriptionConfig>(ActivityDescriptionConfig.instance); } }

    public ActivityDescriptionConfig getActivityDescriptionConfigByType(DungeonType type)
    {
        return activitys.Find(c => c.type == (int)type);
    }

    public ActivityDescriptionConfig getActivityLimitByID(int type)
    {
        // Same lookup as by DungeonType, for callers that hold the raw int.
        return activitys.Find(c => c.type == type);
    }

    public ActivityDungeonLevelConfig[] getActivityDungeonConfigByType(DungeonType type)
    {
        return rows<ActivityDungeonLevelConfig>(ActivityDungeonLevelConfig.instance).FindAll(c => c.type == (int)type).ToArray();
    }

    public MoneyDungeonConfig getMoneyDungeonConfigByID(int id)
    {
        return rows<MoneyDungeonConfig>(MoneyDungeonConfig.instance).Find(c => c.id == id);
    }

    public int getMoneyDungeonLevelNum()
    {
        // The level count is the number of rows in the money dungeon table.
        return rows<MoneyDungeonConfig>(MoneyDungeonConfig.instance).Count;
    }

    public TreasureBoxPosInfo treasureBoxPosInfo
    {
        get { return json<TreasureBoxPosInfo>("TreasureBoxPosInfo"); }
    }

    private List<IronDungeonSettingConfig> irons { get { return rows<IronDungeonSettingConfig>(IronDungeonSettingConfig.instance); } }

    public IronDungeonSettingConfig getIronDungeonSettingByID(int id)
    {
        return irons.Find(c => c.id == id);
    }

    public IronDungeonSettingConfig getIronDungeonSettingByDungeonID(int dunID)
    {
        return irons.Find(c => c.dunID == dunID);
    }

    public int[][] getIronDunAwardByDiff(int lv)
    {
        IronDungeonSettingConfig c = irons.Find(s => s.id == lv);
        // The difficulty is matched against id, and a missing one gives an empty reward array
        // rather than null.
        return c == null ? new int[0][] : c.rewards;
    }

    public int getIronDungeonMaxLv()
    {
        // The highest setting id is the maximum level, or 0 for an empty table.
        return maxOf(irons, c => c.id);
    }

    public int getIronDungeonMinEnterLv()
    {
        return minOf(irons, c => c.enterLevel);
    }

    public IronDungeonRewardConfig getIronRewardByID(int id)
    {
        return rows<IronDungeonRewardConfig>(IronDungeonRewardConfig.instance).Find(c => c.id == id);
    }

    private List<TempleConfig> temples { get { return rows<TempleConfig>(TempleConfig.instance); } }

    /// <summary>
    /// 某难度的第level层（按ID排）
    /// </summary>
    public TempleConfig getTempleConfigByDifficultyAndLevel(int difficulty, int level)
    {
        List<TempleConfig> list = temples.FindAll(c => c.difficulty == difficulty);
        list.Sort((a, b) => a.id.CompareTo(b.id));
        // level is 1-based within the difficulty: ids 205, 201, 203 sort to 201, 203, 205, so
        // level 2 gives 203, while level 0 or 4 gives null.
        return level >= 1 && level <= list.Count ? list[level - 1] : null;
    }

    public int getTempleMaxDifficulty()
    {
        return maxOf(temples, c => c.difficulty);
    }

    public int getTempleMinEnterLv()
    {
        // The smallest enterLevel over the temple rows, or 0 when the table is empty.
        return minOf(temples, c => c.enterLevel);
    }

    public HeroChallengeConfig getHeroChallengeConfigByID(int id)
    {
        return rows<HeroChallengeConfig>(HeroChallengeConfig.instance).Find(c => c.id == id);
    }

    //--------组队 / 守卫 / PK--------

    private List<TeamDungeonConfig> teamDungeons { get { return rows<TeamDungeonConfig>(TeamDungeonConfig.instance); } }

    public TeamDungeonConfig getTeamDungeonConfigByDifficulty(int difficulty)
    {
        // The difficulty is compared with the lv field.
        return teamDungeons.Find(c => c.lv == difficulty);
    }

    /// <summary>
    /// 进入等级在[minLv, maxLv]内的组队副本，按难度排
    /// </summary>
    public List<TeamDungeonConfig> getTeamDungeonsByDiff(int minLv, int maxLv)
    {
        // Both bounds are inclusive.
        List<TeamDungeonConfig> list = teamDungeons.FindAll(c => c.enterLv >= minLv && c.enterLv <= maxLv);
        list.Sort((a, b) => a.lv.CompareTo(b.lv));
        return list;
    }

    public int getTeamDungeonNum()
    {
        return teamDungeons.Count;
    }

    public int getTeamDungeonMinEnterLv()
    {
        return minOf(teamDungeons, c => c.enterLv);
    }

    public TeamDungeonEditorData getTeamDungeonEditorDataByDungeon(int dungeonID)
    {
        return json<List<TeamDungeonEditorData>>("TeamDungeonEditorData").Find(c => c.dungeonID == dungeonID);
    }

    public DefDungeonConfig getDefDungeonConfigByDegreeAndLv(int difficulty, int lv)
    {
        return rows<DefDungeonConfig>(DefDungeonConfig.instance).Find(c => c.difficulty == difficulty && c.lv == lv);
    }

    public List<DefDungeonConfig> getDefDungeonConfigByDiff(int difficulty)
    {
        return rows<DefDungeonConfig>(DefDungeonConfig.instance).FindAll(c => c.difficulty == difficulty);
    }

    public PKMapConfig getPkMapConfigByID(int id)
    {
        // Like the other json lookups, this needs PKMapConfig.json to exist, since a missing file
        // gives null.
        return json<List<PKMapConfig>>("PKMapConfig").Find(c => c.id == id);
    }

    /// <summary>
    /// 排名奖励：lv为该档的最后名次，取第一个 rank &lt;= lv 的档
    /// </summary>
    public PKRewardConfig getPKRewardByRank(int rank, int type)
    {
        List<PKRewardConfig> list = pkRewards(type);
        // Tiers are sorted by lv ascending, so this is the first tier whose last place is at or
        // after rank: with tiers 1, 3, 10, rank 5 gets tier 10 and rank 11 gets null.
        return list.Find(c => rank <= c.lv);
    }

    /// <summary>
    /// [上一档(没有为null), 名次所在档]，名次不在任何档时为null
    /// </summary>
    public List<PKRewardConfig> getPKRewardRange(int rank, int type)
    {
        List<PKRewardConfig> list = pkRewards(type);
        int i = list.FindIndex(c => rank <= c.lv);
        // With the same tiers, rank 5 gives [tier 3, tier 10], rank 1 gives [null, tier 1], and
        // rank 11 gives null.
        return i < 0 ? null : new List<PKRewardConfig> { i > 0 ? list[i - 1] : null, list[i] };
    }

    private List<PKRewardConfig> pkRewards(int type)
    {
        List<PKRewardConfig> list = rows<PKRewardConfig>(PKRewardConfig.instance).FindAll(c => c.type == type);
        // Sorting the FindAll copy keeps the cached table untouched while giving both callers
        // ascending lv.
        list.Sort((a, b) => a.lv.CompareTo(b.lv));
        return list;
    }

    //--------任务 / 日常--------

    public DailyTaskConfig getDailyTask(int id)
    {
        return rows<DailyTaskConfig>(DailyTaskConfig.instance).Find(c => c.id == id);
    }

    public ActiveConfig[] getAllActiveConfig()
    {
        return rows<ActiveConfig>(ActiveConfig.instance).ToArray();
    }

    /// <summary>
    /// 某月（yyyyMM）的签到，按天排
    /// </summary>
    public DailyConfig[] getDailyCheck(string month)
    {
        List<DailyConfig> list = rows<DailyConfig>(DailyConfig.instance).FindAll(c => c.month == month);
        // month must equal the row's string exactly, and the result is ordered by day.
        list.Sort((a, b) => a.day.CompareTo(b.day));
        return list.ToArray();
    }

    public MainQuestConfig getMainQuestById(int id)
    {
        return rows<MainQuestConfig>(MainQuestConfig.instance).Find(c => c.id == id);
    }

    public NPCQuestInfoConfig getQuestInfoByNpcId(int npcId)
    {
        return rows<NPCQuestInfoConfig>(NPCQuestInfoConfig.instance).Find(c => c.npcid == npcId);
    }

    public GuidConfig getGuidConfig(int id)
    {
        return rows<GuidConfig>(GuidConfig.instance).Find(c => c.id == id);
    }

    public GuidStepConfig getGuidStep(int gid, int idx)
    {
        return rows<GuidStepConfig>(GuidStepConfig.instance).Find(c => c.gid == gid && c.idx == idx);
    }

    public List<GrowUpBookConfig> getAllGrowUpBookConfig(int type)
    {
        return rows<GrowUpBookConfig>(GrowUpBookConfig.instance).FindAll(c => c.type == type);
    }

    public SpeakConfig getSpeakConfigByRandom()
    {
        List<SpeakConfig> list = rows<SpeakConfig>(SpeakConfig.instance);
        // Random.Range with ints excludes the upper bound, so every index can be chosen; an empty
        // table gives null.
        return list.Count > 0 ? list[Random.Range(0, list.Count)] : null;
    }

    public List<NpcConfig> mainMap
    {
        get { return json<List<NpcConfig>>("mainMap"); }
    }

    //--------商店 / 充值 / VIP--------

    public ShopGoodsConfig getShopGoods(int id)
    {
        return rows<ShopGoodsConfig>(ShopGoodsConfig.instance).Find(c => c.id == id);
    }

    public List<ShopGoodsConfig> getShopGoodsByShop(int shop)
    {
        // Returns a new list of the shop's rows in file order; the honour shop screen asks for
        // shop 4.
        return rows<ShopGoodsConfig>(ShopGoodsConfig.instance).FindAll(c => c.shop == shop);
    }

    public ShopFreshTimeConfig getShopFreshTimeByShop(int shop)
    {
        return rows<ShopFreshTimeConfig>(ShopFreshTimeConfig.instance).Find(c => c.shop == shop);
    }

    public ShopGoodsGiftConfig getShopGiftByID(int id)
    {
        return rows<ShopGoodsGiftConfig>(ShopGoodsGiftConfig.instance).Find(c => c.id == id);
    }

    public DiamondAddConfig[] getDiamondAdds()
    {
        return rows<DiamondAddConfig>(DiamondAddConfig.instance).ToArray();
    }

    public List<DiamondAddConfig> getDiamondAddByType(int type)
    {
        return rows<DiamondAddConfig>(DiamondAddConfig.instance).FindAll(c => c.type == type);
    }

    public DiamondAddConfig getMonthCardById(int id)
    {
        // Month cards are rows of the diamond top-up table, found by id.
        return rows<DiamondAddConfig>(DiamondAddConfig.instance).Find(c => c.id == id);
    }

    /// <summary>
    /// 第time次点金的钻石，超出表的次数按最后一档
    /// </summary>
    public int BuyGoldConfigByTime(int time)
    {
        BuyGoldConfig res = null;
        foreach (BuyGoldConfig c in rows<BuyGoldConfig>(BuyGoldConfig.instance))
        {
            // Takes the highest tier whose time is at most time, seeded with the first row: tiers
            // 1, 3, 6 give 6 for time 10 and 3 for time 4, and an empty table gives 0.
            if (res == null || (c.time <= time && c.time > res.time))
            {
                res = c;
            }
        }
        return res == null ? 0 : res.diamond;
    }

    public VIPRightConfig getVipRightConfigBylv(int lv)
    {
        return rows<VIPRightConfig>(VIPRightConfig.instance).Find(c => c.lv == lv);
    }

    public VIPRightConfig[] getAllVipRightConfig()
    {
        return rows<VIPRightConfig>(VIPRightConfig.instance).ToArray();
    }

    public VIPRightTemplateConfig getVipRightTemplateByIndex(int type)
    {
        return rows<VIPRightTemplateConfig>(VIPRightTemplateConfig.instance).Find(c => c.type == type);
    }

    public UnionConfig getUnionConfigByLv(int lv)
    {
        return rows<UnionConfig>(UnionConfig.instance).Find(c => c.lv == lv);
    }
}
