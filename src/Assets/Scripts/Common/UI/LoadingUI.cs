/*
 * A progress bar that creeps toward MAX_AUTO on its own after replay and stops creeping on stop.
 * setValue sets it directly and may go past MAX_AUTO.
 */
using UnityEngine;

//loading进度条: 播放时自动前进到 MAX_AUTO, 也可直接设值
public class LoadingUI : MonoBehaviour
{
    public const float MAX_AUTO = 0.9f;
    public float speed = 0.5f;

    private UIProgressBar _bar;
    private bool _playing;

    private UIProgressBar bar
    {
        get
        {
            if (_bar == null)
            {
                _bar = transform.Find("bar").GetComponent<UIProgressBar>();
            }
            return _bar;
        }
    }

    void Update()
    {
        if (_playing && bar.value < MAX_AUTO)
        {
            // Each step is proportional to the distance left: at 0.5, with speed 0.5 and a 0.02 s
            // frame, the bar moves to 0.505.
            bar.value = Mathf.Min(MAX_AUTO, bar.value + Time.deltaTime * speed * (1f - bar.value));
        }
    }

    public void replay()
    {
        bar.value = 0;
        _playing = true;
    }

    public void stop()
    {
        _playing = false;
    }

    public void setValue(float value)
    {
        bar.value = value;
    }
}
