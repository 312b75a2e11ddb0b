// Stand-in for the Unity engine (UnityEngine): GameObject, a node of the scene with its components.
// Assets: `GameObject.CreateAsset(name)` (internal) makes a prefab asset: an object outside the scene (not
// active in the hierarchy: no Awake, no Update, not found by Find) that is a placeholder, like every object copied
// or made from it: Find(path) makes the missing children and GetComponent<T>() adds a missing concrete T.
// Give its root components with `asset.AddComponent(type)`; Instantiate(asset) gives a live scene object.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool asset, placeholder, keep, listed;   // listed: a prefab's child whose components the plain form lists
        bool _active = true;
        readonly Transform _transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this(null) { }
        public GameObject(string name)
        {
            this.name = name ?? "New Game Object";
            _transform = new Transform();
            _transform.go = this;
            comps.Add(_transform);
            EngineLoop.objects.Add(this);
        }

        internal static GameObject CreateAsset(string name)
        {
            return new GameObject(name) { asset = true, placeholder = true };
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get { return _active && !asset && !destroyed && (_transform._parent == null || _transform._parent.go.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Sync();
        }

        // Awake / OnEnable / OnDisable after a change of activity, over the whole subtree
        internal void Sync()
        {
            foreach (Component c in comps.ToArray()) c.Sync();
            foreach (Transform t in _transform.children.ToArray()) t.go.Sync();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            Component c = AddRaw(componentType);
            c.Sync();
            return c;
        }
        internal Component AddRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour) EngineLoop.behaviours.Add((MonoBehaviour)c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in comps)
                if (type.IsInstanceOfType(c)) return c;
            // A missing concrete component is added and returned here when this object is a
            // placeholder that is not listed (an asset, or an object copied or made from one),
            // unlike Unity, which returns null.
            return Fills(type) ? AddComponent(type) : null;
        }
        bool Fills(Type t)
        {
            return placeholder && !listed && !t.IsAbstract && typeof(Component).IsAssignableFrom(t)
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in comps)
                if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            if (all.Length > 0) return all[0];
            // When nothing is found under an active placeholder, the component is likewise added
            // to this object itself, where Unity would return null.
            return activeInHierarchy && Fills(typeof(T)) ? (T)(object)AddComponent(typeof(T)) : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }
        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in comps)
                if (c is T) list.Add((T)(object)c);
            foreach (Transform t in _transform.children) t.go.Collect(list, includeInactive);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).Call(methodName, value)) found = true;
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        // an absolute path "/a/b", a path "a/b" or a name, among the active scene objects
        public static GameObject Find(string name)
        {
            bool root = name.StartsWith("/");
            string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.name != path[0] || !g.activeInHierarchy || root && g._transform._parent != null) continue;
                if (path.Length == 1) return g;
                Transform t = g._transform.Find(path[1]);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        // a copy of this subtree (no life cycle yet), every object and component in map
        internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(name) { tag = tag, layer = layer, _active = _active, placeholder = placeholder, listed = listed };
            map[this] = g;
            map[_transform] = g._transform;
            g._transform.SetParent(parent, false);
            g._transform.localPosition = _transform.localPosition;
            g._transform.localRotation = _transform.localRotation;
            g._transform.localScale = _transform.localScale;
            foreach (Component c in comps)
                if (!(c is Transform)) map[c] = g.AddRaw(c.GetType());
            foreach (Transform t in _transform.children) t.go.Copy(g._transform, map);
            return g;
        }

        internal override void Kill()
        {
            if (destroyed) return;
            foreach (Component c in comps.ToArray()) if (!(c is Transform)) c.Kill();
            foreach (Transform t in _transform.children.ToArray()) t.go.Kill();
            if (_transform._parent != null) _transform._parent.children.Remove(_transform);
            _transform.destroyed = true;
            destroyed = true;
        }
    }
}
