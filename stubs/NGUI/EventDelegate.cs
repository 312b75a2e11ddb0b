// Stand-in for NGUI: EventDelegate, a callback kept in a list (a button's onClick, a toggle's onChange, a tween's
// onFinished) and run by Execute; a one-shot delegate leaves its list once run.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback _callback;
    public bool oneShot;

    public EventDelegate(Callback call) { _callback = call; }

    public void Execute() { if (_callback != null) _callback(); }

    // equal when calling the same method of the same target
    public override bool Equals(object obj)
    {
        EventDelegate d = obj as EventDelegate;
        return d != null && d._callback == _callback;
    }
    public override int GetHashCode() { return _callback == null ? 0 : _callback.GetHashCode(); }

    // runs every delegate of the list; a delegate may add or remove entries while it runs
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate d = list[i];
            if (d != null)
            {
                d.Execute();
                if (i >= list.Count) break;
                if (list[i] != d) continue;
                if (d.oneShot) { list.RemoveAt(i); continue; }
            }
            i++;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
    {
        return Add(list, new EventDelegate(callback) { oneShot = oneShot });
    }
    // a delegate already in the list is kept once
    public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
    {
        int i = list.IndexOf(ev);
        if (i >= 0) return list[i];
        list.Add(ev);
        return ev;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        return list != null && list.Remove(new EventDelegate(callback));
    }
}
