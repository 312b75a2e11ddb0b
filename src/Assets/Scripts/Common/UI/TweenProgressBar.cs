/*
 * Tweens the sibling UIProgressBar from from to to, calling fullBarCallback once the value reaches
 * 1.
 */
using UnityEngine;

//进度条的Tween
public class TweenProgressBar : UITweener
{
    public float from;
    public float to = 1f;

    //进度条满时回调
    public SimpleDelegate.VoidDelegate fullBarCallback;

    private UIProgressBar _progressBar;
    public UIProgressBar progressBar
    {
        get
        {
            if (_progressBar == null)
            {
                _progressBar = GetComponent<UIProgressBar>();
            }
            return _progressBar;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        progressBar.value = Mathf.Lerp(from, to, factor);
        // Runs on every update while the value stays at or above 1, not only the first time.
        if (progressBar.value >= 1f && fullBarCallback != null)
        {
            fullBarCallback();
        }
    }
}
