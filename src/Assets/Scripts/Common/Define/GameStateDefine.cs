/// <summary>
/// 游戏模式，值即 GameModeController.curState（3 主城）
/// </summary>
public enum GameMode
{
    MAIN = 3,
    Dungeon = 4     // 没有调用定下，排在主城后面
}

public static class GameState
{
    public const int inCity = 3;
    public const int FIGHT = 4;
}

public static class SceneState
{
    public const int World = 3;
}

public static class GameModeState
{
    // 同 FightEndDrawBoxUI 里黑底的判断 curState == 3
    public const int DramaMode = 3;
}

/// <summary>
/// 获得物品的显示方式，值即 GainItemManager.mode
/// </summary>
public static class FlyMode
{
    public const int Delay = 1;     // MODE_SAVE_MES_NOT_SHOW 只保存不显示
    public const int Direct = 2;    // MODE_SHOW_MES 显示
}
