// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in <root>/PlayerPrefs.txt (beside Assets),
// one `KEY<TAB>i|f|s<TAB>VALUE` line each, written on every Set and on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _prefs;
        static string file { get { return Path.Combine(Path.GetDirectoryName(Application.dataPath), "PlayerPrefs.txt"); } }
        static Dictionary<string, object> prefs
        {
            get
            {
                if (_prefs != null) return _prefs;
                _prefs = new Dictionary<string, object>();
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] p = line.Split(new[] { '\t' }, 3);
                        if (p.Length < 3) continue;
                        if (p[1] == "i") _prefs[p[0]] = int.Parse(p[2], CultureInfo.InvariantCulture);
                        else if (p[1] == "f") _prefs[p[0]] = float.Parse(p[2], CultureInfo.InvariantCulture);
                        else _prefs[p[0]] = p[2].Replace("\\n", "\n");
                    }
                }
                return _prefs;
            }
        }
        /// <summary>
        /// Unity keeps Set values in memory until Save or a normal quit, while here each Set
        /// rewrites the whole file at once.
        /// </summary>
        static void Set(string key, object value) { prefs[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in prefs)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                lines.Add(kv.Key + "\t" + t + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value).Replace("\n", "\\n"));
            }
            File.WriteAllLines(file, lines);
        }
    }
}
