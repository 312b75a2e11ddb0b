/*
 * Runs registered functions on a fixed interval measured in Time.time. regist creates an entry, or
 * resets the one found by matching the delegate. update runs entries whose nextTime has passed.
 * Event-handler overloads wrap the handler in a call with a null argument, but they are matched by
 * the handler itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定时重复调用: 由GameModeController每帧调用update()
/// </summary>
public class TimerUtil
{
    private class RepeatFunc
    {
        /// <summary>
        /// The delegate used as the key; call is what actually runs.
        /// </summary>
        public Delegate func;
        public SimpleDelegate.VoidDelegate call;
        public float interval;
        public int count;
        public float nextTime;
    }

    private static TimerUtil _instance;

    private List<RepeatFunc> _funcs = new List<RepeatFunc>();

    public static TimerUtil instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TimerUtil();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 每interval秒调用一次func, 共count次, count为-1时一直调用; 已注册的重新计时
    /// </summary>
    public void registRepeatFunc(SimpleDelegate.VoidDelegate func, float interval = 1f, int count = -1)
    {
        regist(func, func, interval, count);
    }

    //事件处理函数也可定时调用, 参数为null
    public void registRepeatFunc(EventDispatcher.EventDelegate func, float interval = 1f, int count = -1)
    {
        regist(func, delegate() { func(null); }, interval, count);
    }

    public void unregistRepeatFunc(SimpleDelegate.VoidDelegate func)
    {
        unregist(func);
    }

    public void unregistRepeatFunc(EventDispatcher.EventDelegate func)
    {
        unregist(func);
    }

    //距下次调用的时间, 未注册为0
    public float getFuncRetainTime(SimpleDelegate.VoidDelegate func)
    {
        return getRetainTime(func);
    }

    public float getFuncRetainTime(EventDispatcher.EventDelegate func)
    {
        return getRetainTime(func);
    }

    public void update()
    {
        float now = Time.time;
        // Works from a copy so callbacks can register or unregister during the loop. Entries
        // removed earlier in the same pass are skipped.
        foreach (RepeatFunc rf in _funcs.ToArray())
        {
            if (rf.nextTime > now || !_funcs.Contains(rf))
            {
                continue;
            }
            // Count 3 runs three times and the entry is removed before its last call. A count of 0
            // or -1 is never decremented, so it repeats forever.
            if (rf.count > 0 && --rf.count == 0)
            {
                _funcs.Remove(rf);
            }
            else
            {
                // Steps from the scheduled time, not from now. With interval 1, nextTime 5 and now
                // 7.5, it fires on three updates in a row (moving to 6, 7, then 8) to catch up.
                rf.nextTime += rf.interval;
            }
            rf.call();
        }
    }

    private void regist(Delegate func, SimpleDelegate.VoidDelegate call, float interval, int count)
    {
        RepeatFunc rf = getRepeatFunc(func);
        // Registering again keeps the original call wrapper and only resets the timing.
        if (rf == null)
        {
            rf = new RepeatFunc();
            rf.func = func;
            rf.call = call;
            _funcs.Add(rf);
        }
        rf.interval = interval;
        rf.count = count;
        rf.nextTime = Time.time + interval;
    }

    private void unregist(Delegate func)
    {
        RepeatFunc rf = getRepeatFunc(func);
        if (rf != null)
        {
            _funcs.Remove(rf);
        }
    }

    private float getRetainTime(Delegate func)
    {
        RepeatFunc rf = getRepeatFunc(func);
        // Mathf.Max returns 0 for a call that is already due.
        return rf == null ? 0 : Mathf.Max(0, rf.nextTime - Time.time);
    }

    private RepeatFunc getRepeatFunc(Delegate func)
    {
        return _funcs.Find(rf => rf.func.Equals(func));
    }
}
