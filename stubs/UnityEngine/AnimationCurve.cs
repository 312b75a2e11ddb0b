// Stand-in for the Unity engine (UnityEngine): AnimationCurve, the tween curve NGUI's UITweener holds (UIManager
// copies it from tween to tween); nothing evaluates it.
namespace UnityEngine
{
    public class AnimationCurve { }
}
