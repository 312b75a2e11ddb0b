// Stand-in for the Unity engine (UnityEngine): Debug, the log printed to the console (errors to stderr).
using System;
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("[exception] " + e); }
    }
}
