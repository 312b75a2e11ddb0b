/// <summary>
/// 道具类型，值即 GoodsConfig.type
/// </summary>
public enum ItemType
{
    All = 0,    // 不是道具类型，表示全部
    TWO = 2,
    THREE = 3,
    FOUR = 4,
    FIVE = 5,
    SIX = 6,
    SEVEN = 7,
    EIGHT = 8,
    NINE = 9,
    TEN = 10,
    ELEVEN = 11,
    TWELVE = 12,
    THIRTEEN = 13,
    FOURTEEN = 14,
    ReMilitary = 15     // 没有调用定下，排在最后
}

/// <summary>
/// 奖励类型，格式 [type, p1, p2] 的 type（同 AwardsIcon）
/// </summary>
public static class ItemTypeConst
{
    public const int GOLD = 1;
    public const int DIAMAND = 2;
    public const int GOODS = 5;
    public const int HERO = 6;
    public const int WEAPON = 7;
    public const int EXP = 8;
    public const int HONOUR = 9;
    public const int ENERGY = 10;   // AwardsIcon 里空着的 10
    public const int PINK_DIAMANDS = 14;
}

public enum RewardType
{
    Gold = 1,
    Diamond = 2,
    Lilian = 3,     // 历练宝石
    Goods = 5,
    Exp = 8,
    Honor = 9,      // 竞技点数
    HeroPoint = 12, // 招募币
    PinkDiamond = 14    // 绑定钻
}

/// <summary>
/// 合成需要，composeNeed 的 [type, id, num]，type 同奖励类型
/// </summary>
public enum ComposeNeeds
{
    CNT_MONEY = 1,
    CNT_DIAMOND = 2,
    CNT_GOODS = 5
}

/// <summary>
/// 枪的类型，值即 WeaponConfig.type：1 单手枪 2 双手枪 11 双枪
/// </summary>
public enum GunType
{
    All = 0,
    OneHand = 1,
    TwoHand = 2,
    DoubleGun = 11,
    Main = 1,   // WeaponConfig.wMain：1 主枪 2 副枪
    Assist = 2
}

public enum HeroType
{
}

/// <summary>
/// 军备部位，EquipMilitary 的图标顺序：1 帽 2 衣 3 裤 4 手套 5 鞋 6 勋章
/// </summary>
public enum MilitaryEquipmentType
{
    Medal = 6
}

public enum BagGoodsStatus
{
    Equipment = 1   // 0 在背包，没有调用定下
}

/// <summary>
/// 武器抽奖，LotteryItem 的下标：0 金币 1 钻石 2 荣誉
/// </summary>
public enum WeaponLotteryType
{
    normal = 0,
    bronze = 1
}

/// <summary>
/// 被动技能加成类型
/// </summary>
public enum PassiveSkillConst
{
    TYPE_ATT = 1,
    TYPE_DEF = 2,
    TYPE_HP = 3,
    TYPE_CRIT = 4
}
