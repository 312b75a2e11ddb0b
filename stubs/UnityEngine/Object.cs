// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object: == null and bool are true
// only while alive, Destroy (at the end of the frame), DestroyImmediate, Instantiate (a deep copy of the hierarchy
// with references inside it remapped to the copies), FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
#pragma warning disable 660, 661, SYSLIB0050
    public class Object
    {
        static int _count;
        internal int id = ++_count;
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null) return !Alive(a) && !Alive(b);
            return (object)a == (object)b;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Gives the name alone, where Unity's ToString adds the type in brackets, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        internal virtual void Kill() { destroyed = true; }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj)) EngineLoop.destroys.Add(new KeyValuePair<Object, float>(obj, EngineLoop.time + t));
        }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) obj.Kill(); }
        // its root object stays when a scene loads
        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = target is Component ? ((Component)target).transform : ((GameObject)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) { return Instantiate(original, null, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, (Vector3?)position, rotation); }
        static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject go = original as GameObject;
            Component c = original as Component;
            if (c != null) go = c.gameObject;
            if (go == null)
            {
                // An object that is neither a GameObject nor a component, such as a Material, is
                // copied member by member here. The copy shares any dictionary or list of the
                // original and keeps its name, where Unity copies its data and adds (Clone) to the
                // name.
                Object o = (Object)original.MemberwiseClone();
                o.id = ++_count;
                return o;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = go.Copy(null, map);
            copy.name = go.name + "(Clone)";
            copy.transform.localPosition = position ?? go.transform.position;
            copy.transform.localRotation = position == null ? go.transform.rotation : rotation;
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            copy.Sync();
            return c != null ? map[c] : copy;
        }

        // Unity's rule: the fields it serializes (public or [SerializeField], of a serializable type); all fields
        // of the stand-in components (engine, NGUI, ...), which keep their state in private fields
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            ((Component)to).CopyState((Component)from);
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = Array.IndexOf(Stubs, t.Assembly.GetName().Name) >= 0;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (stub || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)))
                        f.SetValue(to, Map(f.GetValue(from), map));
            }
        }
        static readonly string[] Stubs = { "UnityEngine", "NGUI", "EasyTouch", "FNSdk" };
        static bool Serializable(Type t)
        {
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine" || t.IsSerializable);
        }
        static object Map(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object, c;
            if ((object)o != null) return map.TryGetValue(o, out c) ? c : o;
            IList l = v as IList;
            if (l == null || v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() != typeof(List<>)) return v;
            IList n = v is Array ? (IList)((Array)v).Clone() : (IList)Activator.CreateInstance(v.GetType());
            for (int i = 0; i < l.Count; i++)
                if (v is Array) n[i] = Map(l[i], map); else n.Add(Map(l[i], map));
            return n;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject g in EngineLoop.objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.comps)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject g in EngineLoop.objects)
                if (g.activeInHierarchy)
                    foreach (Component c in g.comps)
                        if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
    }
}
