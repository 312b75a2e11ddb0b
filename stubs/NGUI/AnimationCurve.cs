// TEMPORARY (for the lead: belongs in stubs/UnityEngine, then delete this file): Unity's AnimationCurve, the
// easing curve a tween holds (UITweener.animationCurve); this stand-in evaluates no curve.
namespace UnityEngine
{
    public class AnimationCurve { }
}
