// Stand-in for the Unity engine (UnityEngine): animation as a device that plays nothing: Animator and Animation hold
// their parameters and the state last asked for; no time passes in a state.
using System.Collections.Generic;
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        string _state;
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        public int layerCount { get { return 1; } }
        public void SetInteger(string name, int value) { _params[name] = value; }
        public void SetFloat(string name, float value) { _params[name] = value; }
        public void SetTrigger(string name) { _params[name] = true; }
        public void Play(string stateName, int layer) { _state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(_state); }
    }
    public struct AnimatorStateInfo
    {
        readonly string _name;
        public AnimatorStateInfo(string name) { _name = name; normalizedTime = 0f; }
        public float normalizedTime;
        public bool IsName(string name) { return _name == name; }
    }
    public class RuntimeAnimatorController : Object { }
    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        public bool Play() { return true; }
    }
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
}
