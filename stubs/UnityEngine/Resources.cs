// Stand-in for the Unity engine (UnityEngine): Resources.Load from <dataPath>/Resources: PATH.prefab (the component
// type names of a prefab's root, whitespace-separated, as in a bundle line, see AssetBundle.cs) for a GameObject, or
// PATH.txt / PATH.bytes / PATH.json for a TextAsset; null when none exists.
using System;
using System.IO;
namespace UnityEngine
{
    public class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string name = Path.GetFileName(path);
            Object asset = null;
            if (File.Exists(file + ".prefab")) asset = AssetBundle.Make(name, File.ReadAllText(file + ".prefab"));
            else
                foreach (string ext in new[] { ".txt", ".bytes", ".json" })
                    if (asset == null && File.Exists(file + ext)) asset = new TextAsset(name, File.ReadAllBytes(file + ext));
            return (object)asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
    }
}
