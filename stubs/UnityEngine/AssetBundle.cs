// Stand-in for the Unity engine (UnityEngine): AssetBundle and its requests, read from the bundle's plain form.
// Plain form of a bundle: a UTF-8 text file, one asset per line:
//   NAME: Comp1 Comp2 ...   a prefab: a GameObject asset NAME with these components on its root, each a type name
//                           looked up over all loaded assemblies (game classes in Game, NGUI ones in NGUI)
//   NAME: @text PATH        a TextAsset whose text/bytes are the file PATH, relative to Application.streamingAssetsPath
//   NAME/PATH: Comp1 ...    a child that the prefab NAME holds at PATH, with all its components listed (none after
//                           the colon: it has none); the children not listed are filled in as blank placeholders
//   NAME: = Comp1 ...       a prefab whose root components are all listed too (a model, not filled in as a window is)
// After a component, `field=value` sets one of its fields as Unity's inspector would: a string field to the text, a
// number or bool field to its value, any other to the object at the child path value (a GameObject, or its component
// of the field's type); a value starting with [ is JSON without spaces for a list of serializable objects (their
// public fields; a GameObject field: a child path). `active=false` in place of a component saves the object inactive.
// Blank lines and lines starting with # are skipped; the first asset is mainAsset. The engine fills in the rest of a
// prefab as a blank placeholder would (see GameObject.cs). Requests are done as soon as they are made.
using System;
using System.Collections.Generic;
using System.IO;
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly List<string> _names = new List<string>();
        readonly Dictionary<string, string> _lines = new Dictionary<string, string>();
        readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        internal AssetBundle(byte[] plain)
        {
            foreach (string raw in TextAsset.Utf8(plain).Split('\n'))
            {
                string line = raw.Trim();
                int colon = line.IndexOf(':');
                if (line.Length == 0 || line[0] == '#' || colon < 0) continue;
                string name = line.Substring(0, colon).Trim();
                if (name.IndexOf('/') < 0) _names.Add(name);
                _lines[name] = line.Substring(colon + 1).Trim();
            }
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return new AssetBundleCreateRequest(new AssetBundle(binary)); }

        public Object mainAsset { get { return _names.Count > 0 ? Load(_names[0]) : null; } }
        public bool Contains(string name) { return _names.Contains(name); }
        public Object Load(string name) { return Load(name, typeof(Object)); }
        public Object Load(string name, Type type)
        {
            Object asset;
            if (!_loaded.TryGetValue(name, out asset) && Contains(name))
            {
                _loaded[name] = asset = Make(name, _lines[name]);
                foreach (KeyValuePair<string, string> child in _lines)
                    if (child.Key.StartsWith(name + "/")) AddAll(((GameObject)asset).transform.Find(child.Key.Substring(name.Length + 1)).gameObject, child.Value, true);
            }
            return (object)asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }
        public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(Load(name, type)); }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in _loaded.Values) DestroyImmediate(o);
            _loaded.Clear();
            _lines.Clear();
            _names.Clear();
        }

        // an asset from its plain line: a TextAsset or a prefab
        internal static Object Make(string name, string line)
        {
            if (line.StartsWith("@text"))
            {
                string path = Path.Combine(Application.streamingAssetsPath, line.Substring(5).Trim());
                return new TextAsset(name, File.ReadAllBytes(path));
            }
            return AddAll(GameObject.CreateAsset(name), line.TrimStart('=').Trim(), line.StartsWith("="));
        }
        static GameObject AddAll(GameObject go, string line, bool listed)
        {
            go.listed = listed;
            Component last = null;
            foreach (string typeName in line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = typeName.IndexOf('=');
                if (typeName == "active=false") { go.SetActive(false); continue; }
                if (eq > 0 && last != null)
                {
                    var f = last.GetType().GetField(typeName.Substring(0, eq), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    string v = typeName.Substring(eq + 1);
                    if (v[0] == '[' || f.FieldType == typeof(int) || f.FieldType == typeof(float) || f.FieldType == typeof(bool))
                    {
                        var options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
                        options.Converters.Add(new ChildPath(go));
                        f.SetValue(last, System.Text.Json.JsonSerializer.Deserialize(v, f.FieldType, options));
                        continue;
                    }
                    GameObject g = f.FieldType == typeof(string) ? null : go.transform.Find(v).gameObject;
                    f.SetValue(last, g == null ? v : f.FieldType == typeof(GameObject) ? (object)g : g.GetComponent(f.FieldType));
                    continue;
                }
                Type t = FindType(typeName);
                if (t != null) last = go.AddComponent(t);
                else Debug.LogWarning("asset " + go.name + ": no component type " + typeName);
            }
            return go;
        }
        // a GameObject field inside a JSON value: the child at that path
        class ChildPath : System.Text.Json.Serialization.JsonConverter<GameObject>
        {
            readonly GameObject _root;
            public ChildPath(GameObject root) { _root = root; }
            public override GameObject Read(ref System.Text.Json.Utf8JsonReader reader, Type typeToConvert, System.Text.Json.JsonSerializerOptions options) { return _root.transform.Find(reader.GetString()).gameObject; }
            public override void Write(System.Text.Json.Utf8JsonWriter writer, GameObject value, System.Text.Json.JsonSerializerOptions options) { }
        }
        static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            // a type of an assembly not loaded yet (a plug-in the game references, e.g. EasyTouch)
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (System.Reflection.AssemblyName r in a.GetReferencedAssemblies())
                {
                    Type t = System.Reflection.Assembly.Load(r).GetType(name);
                    if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
                }
            return null;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }
        public AssetBundle assetBundle { get; private set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) { this.asset = asset; }
        public Object asset { get; private set; }
        /// <summary>
        /// Always 1 here because the request is done when made. In Unity, progress climbs from 0 to
        /// 1 while the asset loads.
        /// </summary>
        public float progress { get { return 1f; } }
    }
}
