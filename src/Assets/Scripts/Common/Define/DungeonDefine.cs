/// <summary>
/// 副本类型，值即 DungeonSceneMan.curType 和进副本协议里的 type
/// </summary>
public enum DungeonType
{
    NormalDungeon = 0,
    DramaDungeon = 0,
    TYPE_NORMAL = 0,
    PvP = 6,
    TYPE_PVP = 6,
    GuardDungeon = 6,   // 6 和 13 是 FightActivityWin 回主城的两种，哪个是哪个没有调用定下
    MoneyDungeon = 8,
    TYPE_GOLD = 8,
    IronDungeon = 9,
    StrikeDungeon = 10,
    TYPE_STRIKE = 10,
    QuestionDungeon = 10,   // 打完后重开秒杀副本，同 FightActivityWin 的 10
    DefDungeon = 11,
    TYPE_GROUP = 11,
    DEFEND = 11,
    ArenaDungeon = 12,
    TYPE_CHAOS = 12,
    BattleDragon = 13,
    TeamBattle = 14,
    TYPE_DOUBLE = 14,
    TYPE_WORLD = 15     // 没有调用定下，排在最后
}

/// <summary>
/// 组队房间的副本类型，同 DungeonType
/// </summary>
public enum Dungeon
{
    DefDungeon = 11,
    TeamBattle = 14
}

/// <summary>
/// 剧情副本模式：0 普通 1 精英（同协议 DngType）
/// </summary>
public enum DramaDungeonMode
{
    Normal = 0,
    Elite = 1,
    STEP = 2    // 没有调用定下，按顺序
}

public static class MatchMode
{
    // 竞技场不是剧情副本模式，currentMode 不会等于它
    public const DramaDungeonMode Arena = (DramaDungeonMode)3;
}

public enum DungeonControlMode
{
    Normal,
    NormalElite,
    IronDungeon,
    BoxDungeon
}

/// <summary>
/// 战斗结果：0 输 1 赢（同 FightResultData.result）
/// </summary>
public enum FightResultState
{
    Lose = 0,
    Win = 1,
    TimeEnd = 2
}

/// <summary>
/// DungeonSceneMan.teams 的下标
/// </summary>
public enum DungeonTeam
{
    FIGHT = 0
}

public static class DungeonTeamType
{
    public const int ME = 0;
    public const int OTHER = 1;
}

/// <summary>
/// 伤害类型，0（默认）为普通伤害
/// </summary>
public enum HurtMode
{
    ByPercentage = 1
}

/// <summary>
/// 怪物状态，也是动画机的 state 参数（1 待机 3 攻击 4 施法 5 死亡，同 HeroAction）
/// </summary>
public static class StateDefined
{
    public const int state_idle = 1;
    public const int state_walk = 2;
    public const int state_attacking = 3;
    public const int state_casting = 4;
    public const int state_die = 5;
    public const int state_tracing = 6;     // 6、7 没有调用定下，按顺序
    public const int state_disappear = 7;
}

/// <summary>
/// 怪物变异加成类型，同 VariationConfig.valueUp 的第一项
/// </summary>
public static class VariationPropDefine
{
    public const int MaxHp = 1;
    public const int Defence = 2;
    public const int Attack = 3;
    public const int Crit = 4;
    public const int Speed = 5;
}

/// <summary>
/// pvp_math_result 事件的值，PvPTImeUI：1 进副本 2 匹配失败 3 匹配中 4 取消匹配
/// </summary>
public enum PVPMatchResult
{
    OK = 1,
    FAIL = 2,
    NOT_ENOUGH = 3,     // 1183 匹配中(人数还不够)
    TIMES_LIMIT = 4     // 1185 取消匹配成功
}
