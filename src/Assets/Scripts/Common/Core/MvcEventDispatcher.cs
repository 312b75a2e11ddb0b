/// <summary>
/// 全局事件派发
/// </summary>
public class MvcEventDispatcher : EventDispatcher
{
    private static MvcEventDispatcher _instance;

    /// <summary>
    /// Created on first access, so every listener and dispatcher using instance shares one listener
    /// table.
    /// </summary>
    public static MvcEventDispatcher instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MvcEventDispatcher();
            }
            return _instance;
        }
    }
}
