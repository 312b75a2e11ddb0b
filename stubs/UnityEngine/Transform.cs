// Stand-in for the Unity engine (UnityEngine): Transform, the place of a GameObject in the hierarchy (parent,
// children, Find by path; iterating it gives its children) and in space (local position, rotation and scale,
// world values through the parents).
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _position, _scale = Vector3.one;
        Quaternion _rotation = Quaternion.identity;

        internal Transform() { }

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if ((object)p == _parent) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                _scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            go.Sync();
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Enumerates a copy of the child list taken at the start, so children added or reparented
        /// during a foreach do not change the loop. Unity's enumerator reads the live children by
        /// index instead.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        // on a placeholder (made from a prefab or scene) each missing segment is made, as the asset held it
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string s in name.Split('/'))
            {
                Transform c = t.children.Find(k => k.go.name == s);
                if (c == null)
                {
                    // Away from a placeholder, a missing segment gives null, as Unity gives for
                    // any missing path; Unity never creates children in Find.
                    if (!t.go.placeholder) return null;
                    GameObject g = new GameObject(s) { placeholder = true };
                    g.transform.SetParent(t, false);
                    c = g.transform;
                }
                t = c;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        public Vector3 localPosition { get { return _position; } set { _position = value; } }
        public Quaternion localRotation { get { return _rotation; } set { _rotation = value; } }
        public Vector3 localScale { get { return _scale; } set { _scale = value; } }
        public Vector3 localEulerAngles { get { return _rotation.eulerAngles; } set { _rotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return _parent == null ? _position : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, _position); }
            set { _position = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return _parent == null ? _rotation : _parent.rotation * _rotation; }
            set { _rotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return _parent == null ? _scale : Vector3.Scale(_parent.lossyScale, _scale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) _rotation = _rotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
        }
    }
}
