// Stand-in for the Unity engine (UnityEngine): Application, a desktop editor whose folders hang off <root>
// (the environment variable GAME_ROOT if set, else the current directory).
using System;
using System.IO;
namespace UnityEngine
{
    public static class Application
    {
        internal static string root { get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_ROOT") ?? Directory.GetCurrentDirectory()); } }
        // a desktop player, not the editor: the SDK steps run through the FNSdk stand-in
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static string dataPath { get { return Path.Combine(root, "Assets"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string persistentDataPath { get { return Directory.CreateDirectory(Path.Combine(root, "PersistentData")).FullName; } }
        // scenes are plain assets (see EngineLoop.cs): any scene name can be loaded
        public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
        public static AsyncOperation LoadLevelAsync(string levelName) { return EngineLoop.LoadScene(levelName); }
        public static void Quit() { Console.WriteLine("Application.Quit"); Environment.Exit(0); }
    }
    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
}
