/// <summary>
/// 任务类型，值即 DailyTaskConfig.taskType：1 日常 3 主线
/// </summary>
public static class DailyConst
{
    public const int DAILY_QUEST = 1;
    public const int SIDE_QUEST = 2;    // 没有调用定下，1 和 3 之间
    public const int MAIN_QUEST = 3;
}

/// <summary>
/// 每日任务目标，DailyTaskConfig.target[0]
/// </summary>
public enum DailyTaskTargetType
{
    Energy = 9,     // 领体力，同 DailyTaskUI 的 target[0] == 9
    MonthCard = 10  // 没有调用定下，排在后面
}

/// <summary>
/// 全局配置 id（getCommonConfig）
/// </summary>
public static class CommonConfigType
{
    public const int ConfigType_Skill = 7;  // 技能格解锁等级，同 RoleSkillUI
}
