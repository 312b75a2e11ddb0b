// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, a game script with Unity's life cycle (Awake when
// its object is first active, OnEnable/OnDisable, Start before the first Update, OnDestroy), messages called by
// name (public or not), coroutines and Invoke timers on game time; and Coroutine, one running coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, on;

        internal override void Sync()
        {
            if (destroyed || go == null) return;
            if (!awoken && go.activeInHierarchy) { awoken = true; Call("Awake"); }
            if (!go.activeInHierarchy) StopAllCoroutines();
            bool want = enabled && go.activeInHierarchy;
            if (want == on) return;
            on = want;
            Call(want ? "OnEnable" : "OnDisable");
        }
        internal override void Disable()
        {
            if (on) { on = false; Call("OnDisable"); }
            StopAllCoroutines();
            CancelInvoke();
            if (awoken) Call("OnDestroy");
        }

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> _methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        // the instance method of that name with 0 or 1 parameter, public or not, here or in a base class
        static MethodInfo Method(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    x => x.Name == name && x.GetParameters().Length <= 1);
            return _methods[key] = m;
        }
        // calls a message; false when this script has no such method
        internal bool Call(string name, object value = null)
        {
            object result;
            return Call(name, value, out result);
        }
        /// <summary>
        /// A message method that returns an IEnumerator, such as a Start written as a coroutine, is
        /// only called here and its iterator never steps, while Unity runs such a Start as a
        /// coroutine.
        /// </summary>
        bool Call(string name, object value, out object result)
        {
            result = null;
            MethodInfo m = Method(GetType(), name);
            if (m == null) return false;
            try { result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
            return true;
        }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            object e;
            Call(methodName, value, out e);
            return Begin(e as IEnumerator, methodName);
        }
        Coroutine Begin(IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = this, routine = routine, name = name };
            if (routine == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started on " + go.name);
                c.done = true;
                return c;
            }
            EngineLoop.routines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineLoop.routines)
                if (c.owner == this && c.name == methodName) c.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.routines)
                if (c.owner == this) c.done = true;
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.timers.Add(new EngineLoop.Timer { owner = this, name = methodName, due = EngineLoop.time + time, rate = repeatRate });
        }
        public void CancelInvoke() { EngineLoop.timers.RemoveAll(t => t.owner == this); }
        public void CancelInvoke(string methodName) { EngineLoop.timers.RemoveAll(t => t.owner == this && t.name == methodName); }
        public bool IsInvoking(string methodName) { return EngineLoop.timers.Exists(t => t.owner == this && t.name == methodName); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        object _wait;
        int _frame;
        float _until;

        internal override bool KeepWaiting { get { return !done; } }

        // runs to the next yield once what it waits on is over (the next frame at least)
        internal void Update()
        {
            if (done) return;
            if (owner.destroyed || !owner.go.activeInHierarchy) { done = true; return; }
            if (EngineLoop.frame <= _frame || EngineLoop.time < _until) return;
            if (_wait is YieldInstruction && ((YieldInstruction)_wait).KeepWaiting) return;
            Step();
        }
        internal void Step()
        {
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e) { done = true; Debug.LogException(e); return; }
            _wait = routine.Current;
            _frame = EngineLoop.frame;
            _until = _wait is WaitForSeconds ? EngineLoop.time + ((WaitForSeconds)_wait).seconds : 0f;
            if (_wait is IEnumerator) _wait = owner.StartCoroutine((IEnumerator)_wait);
        }
    }
}
