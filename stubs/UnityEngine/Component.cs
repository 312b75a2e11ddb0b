// Stand-in for the Unity engine (UnityEngine): Component (a part of a GameObject; its lookups go to the object)
// and Behaviour (a component that can be enabled).
using System;
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public ParticleSystem particleSystem { get { return go.particleSystem; } }
        public Collider collider { get { return go.collider; } }
        public Camera camera { get { return go.camera; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

        // life cycle hooks of MonoBehaviour
        internal virtual void Sync() { }
        internal virtual void CopyState(Component from) { }
        internal override void Kill()
        {
            if (destroyed) return;
            // Destroying a Transform here destroys its whole object, unlike Unity, which refuses
            // to destroy a Transform component and logs an error.
            if (this is Transform) { go.Kill(); return; }
            Disable();
            destroyed = true;
            go.comps.Remove(this);
        }
        internal virtual void Disable() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled { get { return _enabled; } set { if (_enabled != value) { _enabled = value; Sync(); } } }
        internal override void CopyState(Component from) { _enabled = ((Behaviour)from)._enabled; }
    }
}
