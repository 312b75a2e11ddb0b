// Stand-in for NGUI: the tweens. UITweener moves a factor from 0 to 1 (or back) over `duration` seconds of game time,
// after `delay`, once, looping or ping-ponging, eased by `method`; each frame OnUpdate applies it, and at the end of
// a Once tween the onFinished list runs with UITweener.current set. TweenPosition, TweenScale, TweenAlpha and
// TweenColor apply it to the local position, local scale, UIRect alpha and UIWidget color of their object.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    // the tween whose onFinished list is running
    public static UITweener current;

    public Method method;
    public Style style;
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay, duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [NonSerialized] bool _started;
    [NonSerialized] float _startTime, _factor, _direction = 1f;

    public float tweenFactor { get { return _factor; } set { _factor = Mathf.Clamp01(value); } }

    protected virtual void Start() { Update(); }

    protected virtual void Update()
    {
        if (!_started)
        {
            _started = true;
            _startTime = Time.time + delay;
        }
        if (Time.time < _startTime) return;
        _factor += (duration > 0f ? 1f / duration : 1000f) * _direction * Time.deltaTime;
        if (style == Style.Loop)
        {
            if (_factor > 1f) _factor -= (float)Math.Floor(_factor);
        }
        else if (style == Style.PingPong)
        {
            if (_factor > 1f) { _factor = 1f - (_factor - (float)Math.Floor(_factor)); _direction = -_direction; }
            else if (_factor < 0f) { _factor = -_factor; _factor -= (float)Math.Floor(_factor); _direction = -_direction; }
        }
        if (style == Style.Once && (duration == 0f || _factor > 1f && _direction > 0f || _factor < 0f && _direction < 0f))
        {
            _factor = Mathf.Clamp01(_factor);
            Sample(_factor, true);
            enabled = false;
            UITweener before = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = before;
        }
        else Sample(_factor, false);
    }

    void OnDisable() { _started = false; }

    // applies the eased factor
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
        else if (method == Method.EaseInOut) val -= Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
        OnUpdate(val, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public void Play(bool forward = true)
    {
        _direction = forward ? 1f : -1f;
        enabled = true;
        Update();
    }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    // plays on from where it is, the other way
    public void Toggle()
    {
        _direction = _factor > 0f ? -_direction : 1f;
        enabled = true;
    }

    // back to the start of the current direction (delay counted again)
    public void ResetToBeginning()
    {
        _started = false;
        _factor = _direction < 0f ? 1f : 0f;
        Sample(_factor, false);
    }

    // from the start, forward
    public void resetToPlay()
    {
        ResetToBeginning();
        PlayForward();
    }

    public virtual void SetStartToCurrentValue() { }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        EventDelegate.Add(onFinished, del);
    }
    public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }
    public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    public override void SetStartToCurrentValue() { from = value; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    // the alpha of the widget or panel on the object
    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = new Color(Mathf.Lerp(from.r, to.r, factor), Mathf.Lerp(from.g, to.g, factor),
            Mathf.Lerp(from.b, to.b, factor), Mathf.Lerp(from.a, to.a, factor));
    }
}
