/*
 * Keeps listener lists per event type. dispatch calls a type's listeners in the order they were
 * added, from a copy of the list.
 */
using System.Collections.Generic;

/// <summary>
/// 事件派发: 按事件类型保存监听函数, dispatch时依次调用
/// </summary>
public class EventDispatcher
{
    public delegate void EventDelegate(EventBase e);

    /// <summary>
    /// A type's list stays in the dictionary even after it becomes empty.
    /// </summary>
    private Dictionary<string, List<EventDelegate>> _listeners = new Dictionary<string, List<EventDelegate>>();

    //useCapture: 没有捕获阶段, 只与调用处保持一致
    public void addEventListener(string type, EventDelegate listener, bool useCapture = false)
    {
        List<EventDelegate> list;
        if (!_listeners.TryGetValue(type, out list))
        {
            list = new List<EventDelegate>();
            _listeners[type] = list;
        }
        // Delegates with the same method and target count as duplicates and are added once.
        if (!list.Contains(listener))
        {
            list.Add(listener);
        }
    }

    public void removeEventListener(string type, EventDelegate listener)
    {
        List<EventDelegate> list;
        if (_listeners.TryGetValue(type, out list))
        {
            list.Remove(listener);
        }
    }

    public void dispatch(EventBase e)
    {
        List<EventDelegate> list;
        if (!_listeners.TryGetValue(e.type, out list))
        {
            return;
        }
        //监听函数可能在回调中移除自己
        foreach (EventDelegate listener in list.ToArray())
        {
            // Skips listeners removed earlier in the same dispatch. Listeners added during
            // dispatch only run on the next one.
            if (list.Contains(listener))
            {
                listener(e);
            }
        }
    }
}
