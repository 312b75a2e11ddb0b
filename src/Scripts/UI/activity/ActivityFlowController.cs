/// <summary>
/// 活动副本流程：打开活动准备界面，进入副本后关闭它，副本结束时结束流程
/// </summary>
public class ActivityFlowController
{
    /// <summary>
    /// Set only by this getter on the first read of instance, then reused for every later read.
    /// </summary>
    private static ActivityFlowController _instance;

    public static ActivityFlowController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ActivityFlowController();
            }
            return _instance;
        }
    }

    private const string PREPARE_WIN = "pre_ui_activity_prepare";

    /// <summary>
    /// 打开某类活动的准备界面
    /// </summary>
    public void prepareActivity(DungeonType dtype)
    {
        // The dungeon type is passed to the prepare window as its integer init data.
        UIManager.instance.loadWindow(PREPARE_WIN, (int)dtype);
    }

    /// <summary>
    /// 已请求进入活动副本，进入时关闭准备界面
    /// </summary>
    public void start()
    {
        MvcEventDispatcher.instance.addEventListener("enter_dungeon", enterHandler);
    }

    public void stop()
    {
        MvcEventDispatcher.instance.removeEventListener("enter_dungeon", enterHandler);
    }

    private void enterHandler(EventBase e)
    {
        // Removing the listener first means each start covers one dungeon entry. Later entries
        // leave the window alone unless start is called again.
        stop();
        UIManager.instance.closeWindow(PREPARE_WIN);
    }
}
