// Stand-in for the Unity engine (UnityEngine): the player loop. RunFrame() runs one frame: pending Start,
// FixedUpdate, Update, the navigation agents' steps, coroutines, Invoke timers, LateUpdate, then the destroys due at
// the end of the frame, each in object creation order. Reset() destroys every scene object and clears the engine
// state (for tests).
// LoadScene(name) (internal, for Application.LoadLevelAsync) loads a scene at the end of the frame: it destroys the
// root objects not kept by DontDestroyOnLoad, then builds the scene's plain form if there is one:
// <streamingAssetsPath>/scenes/NAME.txt, one root object a line, `ROOT: Comp1 Comp2 ...` (component type names over
// all loaded assemblies; # comments). Each root is a placeholder (see GameObject.cs). A line `ROOT/CHILD: ...` gives
// a child that the scene holds at that path; a word `@X,Y,Z` among the components gives the object's position,
// `@X,Y,Z,RX,RY,RZ` its position and euler angles.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
namespace UnityEngine
{
    public static class EngineLoop
    {
        // game seconds per frame (Time.deltaTime before timeScale)
        public static float step = 1f / 30f;

        internal static float time, timeScale = 1f;
        internal static int frame;
        internal static float deltaTime { get { return step * timeScale; } }
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();

        internal class Timer
        {
            public MonoBehaviour owner;
            public string name;
            public float due, rate;
        }

        public static void RunFrame()
        {
            frame++;
            time += deltaTime;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.on && !b.started && !b.destroyed) { b.started = true; b.Call("Start"); }
            }
            Each("FixedUpdate");
            Each("Update");
            NavMeshAgent.Step(deltaTime);
            foreach (Coroutine c in routines.ToArray()) c.Update();
            routines.RemoveAll(c => c.done);
            foreach (Timer t in timers.ToArray())
            {
                if (t.due > time || !timers.Contains(t)) continue;
                if (t.rate > 0) t.due += t.rate; else timers.Remove(t);
                if (!t.owner.destroyed) t.owner.Call(t.name);
            }
            Each("LateUpdate");
            if (_scene != null) Load();
            for (int i = 0; i < destroys.Count; i++)
                if (destroys[i].Value <= time)
                {
                    destroys[i].Key.Kill();
                    destroys.RemoveAt(i--);
                }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            timers.RemoveAll(t => t.owner.destroyed);
        }
        static void Each(string message)
        {
            for (int i = 0, n = behaviours.Count; i < n; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.on && b.started && !b.destroyed) b.Call(message);
            }
        }

        static string _scene;
        static AsyncOperation _sceneOp;
        internal static AsyncOperation LoadScene(string name)
        {
            _scene = name;
            return _sceneOp = new AsyncOperation { pending = true };
        }
        static void Load()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.asset && !g.keep && g.transform.parent == null) g.Kill();
            string path = Path.Combine(Application.streamingAssetsPath, "scenes", _scene + ".txt");
            _scene = null;
            _sceneOp.pending = false;
            if (!File.Exists(path)) return;
            foreach (string raw in File.ReadAllLines(path))
            {
                string[] parts = raw.Split(':');
                if (parts.Length < 2 || raw.TrimStart().StartsWith("#")) continue;
                string[] at = parts[0].Trim().Split(new[] { '/' }, 2);
                GameObject root = at.Length > 1 ? GameObject.Find("/" + at[0]).transform.Find(at[1]).gameObject : new GameObject(at[0]) { placeholder = true };
                foreach (string name in parts[1].Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                    if (name[0] == '@')
                    {
                        float[] xyz = Array.ConvertAll(name.Substring(1).Split(','), v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
                        root.transform.position = new Vector3(xyz[0], xyz[1], xyz[2]);
                        if (xyz.Length > 5) root.transform.eulerAngles = new Vector3(xyz[3], xyz[4], xyz[5]);
                    }
                    else foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                        if (a.GetType(name) != null) { root.AddComponent(a.GetType(name)); break; }
            }
        }

        public static void Reset()
        {
            _scene = null;
            foreach (GameObject g in objects.ToArray())
                if (!g.asset && g.transform.parent == null) g.Kill();
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            routines.Clear();
            timers.Clear();
            destroys.Clear();
            time = 0f;
            frame = 0;
            timeScale = 1f;
        }
    }
}
