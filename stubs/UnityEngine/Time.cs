// Stand-in for the Unity engine (UnityEngine): Time, game time advanced by EngineLoop (a fixed step per frame) and
// real time from a stopwatch.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return EngineLoop.deltaTime; } }
        public static float time { get { return EngineLoop.time; } }
        public static float timeSinceLevelLoad { get { return EngineLoop.time; } }
        public static int frameCount { get { return EngineLoop.frame; } }
        public static float timeScale { get { return EngineLoop.timeScale; } set { EngineLoop.timeScale = value; } }
        public static float realtimeSinceStartup { get { return (float)EngineLoop.clock.Elapsed.TotalSeconds; } }
    }
}
