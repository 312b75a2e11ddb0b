/// <summary>
/// 扫荡：发出扫荡请求后等副本奖励(507)，到了就打开扫荡结果界面
/// </summary>
public class WipeDungeonController
{
    private static WipeDungeonController _instance;

    public static WipeDungeonController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WipeDungeonController();
            }
            return _instance;
        }
    }

    private const string RESULT_WIN = "pre_ui_fight_sweep_result";

    /// <summary>
    /// Sweep count and dungeon are kept from start for the exp sum.
    /// </summary>
    private int _times;
    private int _dungeonID;

    /// <summary>
    /// 开始等待扫荡结果：times 扫荡次数
    /// </summary>
    public void start(int times, int dungeonID)
    {
        _times = times;
        _dungeonID = dungeonID;
        // The listener stays until the reward event arrives or stop is called.
        MvcEventDispatcher.instance.addEventListener("fight_reward_result", rewardHandler);
    }

    public void stop()
    {
        MvcEventDispatcher.instance.removeEventListener("fight_reward_result", rewardHandler);
    }

    private void rewardHandler(EventBase e)
    {
        // Unsubscribes first so one sweep opens the result window only once.
        stop();
        //经验 = 副本经验 * 扫荡次数（精英副本有加成）
        DungeonLevelConfig config = GameData.instance.configData.getDungeonsByID(_dungeonID);
        // Example: exps[0] 100 and 5 sweeps give 500; in elite mode with eliteValueUp 0.2 it
        // becomes 600, passed to the window as an int. A missing config or exps yields 0.
        float exp = config == null || config.exps == null ? 0 : config.exps[0] * _times;
        if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite && config != null)
        {
            exp *= 1f + config.eliteValueUp;
        }
        UIManager.instance.loadWindow(RESULT_WIN, (int)exp);
    }
}
