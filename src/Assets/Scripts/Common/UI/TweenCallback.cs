//只计时的Tween, 到时间时回调 onFinished
public class TweenCallback : UITweener
{
    protected override void OnUpdate(float factor, bool isFinished)
    {
    }
}
