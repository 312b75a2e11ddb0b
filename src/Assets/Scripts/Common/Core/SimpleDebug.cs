/*
 * Thin wrappers over Unity's Debug. The LogType and WarnigLevel arguments are ignored. Assert only
 * logs an error and never throws or stops.
 */
using UnityEngine;

public static class SimpleDebug
{
    public enum LogType
    {
        Default
    }

    public enum WarnigLevel
    {
        Default
    }

    public static void Log(string mes, LogType type = LogType.Default)
    {
        Debug.Log(mes);
    }

    public static void Warning(string mes, WarnigLevel level = WarnigLevel.Default)
    {
        Debug.LogWarning(mes);
    }

    //条件不成立时打印错误
    public static void Assert(bool condition, string mes)
    {
        if (!condition)
        {
            Debug.LogError(mes);
        }
    }
}
