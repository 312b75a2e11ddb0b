// Stand-in for the Unity engine (UnityEngine): animation as a device that plays nothing: Animator and Animation hold
// their parameters and the state last asked for. The fights rest on one part of a controller: the Animator's
// stateNames (as its controller gives them) name the state that the int parameter "state" selects, by its value;
// a state entered (by that parameter changing, or Play) runs for stateLength seconds of game time: its
// normalizedTime goes from 0 to 1 and on (an attack lands, a death ends, as the game reads them).
using System.Collections.Generic;
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        string _state;
        float _enteredAt;
        public string[] stateNames;
        public float stateLength = 1f;
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;
        public int layerCount { get { return 1; } }
        public void SetInteger(string name, int value)
        {
            object old;
            if (name == "state" && stateNames != null && value >= 0 && value < stateNames.Length
                && !(_params.TryGetValue(name, out old) && (int)old == value)) Play(stateNames[value], 0);
            _params[name] = value;
        }
        public void SetFloat(string name, float value) { _params[name] = value; }
        public void SetTrigger(string name) { _params[name] = true; }
        public void Play(string stateName, int layer) { _state = stateName; _enteredAt = Time.time; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo(_state);
            if (_state != null) info.normalizedTime = (Time.time - _enteredAt) / stateLength;
            return info;
        }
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
