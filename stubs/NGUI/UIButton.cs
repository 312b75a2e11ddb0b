// Stand-in for NGUI: the clickable controls. NGUI sends "OnClick" to the clicked object (UICamera.Notify): UIButton
// then runs its onClick list with UIButton.current set, UIToggle flips its value (one toggle of a group stays on).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color defaultColor = Color.white;
    protected State mState;

    public State state { get { return mState; } set { SetState(value, false); } }

    public virtual void SetState(State state, bool instant) { mState = state; }
}

public class UIButton : UIButtonColor
{
    // the button whose onClick list is running
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string pressedSprite, disabledSprite;
    string _normalSprite;
    bool _isEnabled = true;

    public bool isEnabled
    {
        get { return enabled && _isEnabled; }
        set
        {
            if (isEnabled == value) return;
            _isEnabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    // sprite shown in the normal state: at first the one of the button's sprite
    public string normalSprite
    {
        get
        {
            UISprite sp = GetComponent<UISprite>();
            if (_normalSprite == null && sp != null) _normalSprite = sp.spriteName;
            return _normalSprite;
        }
        set
        {
            _normalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        string sp = state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : null;
        SetSprite(string.IsNullOrEmpty(sp) ? normalSprite : sp);
    }

    void SetSprite(string name)
    {
        UISprite sp = GetComponent<UISprite>();
        if (sp != null && !string.IsNullOrEmpty(name)) sp.spriteName = name;
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIToggle : UIWidgetContainer
{
    static readonly List<UIToggle> _all = new List<UIToggle>();
    // the toggle whose onChange list is running
    public static UIToggle current;

    public int group;
    public bool startsActive, optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [NonSerialized] bool _active, _started;

    // before Start the value is only the starting one; Start then applies it and runs onChange
    public bool value
    {
        get { return _started ? _active : startsActive; }
        set { if (!_started || group == 0 || value || optionCanBeNone) Set(value); }
    }

    void Set(bool state)
    {
        if (!_started) { startsActive = state; return; }
        if (_active == state) return;
        if (group != 0 && state)
            foreach (UIToggle t in _all.ToArray())
                if (t != this && t.group == group) t.Set(false);
        _active = state;
        if (current != null) return;
        current = this;
        EventDelegate.Execute(onChange);
        current = null;
    }

    void OnEnable() { _all.Add(this); }
    void OnDisable() { _all.Remove(this); }

    protected virtual void Start()
    {
        if (_started) return;
        _active = !startsActive;
        _started = true;
        Set(startsActive);
    }

    protected virtual void OnClick() { if (enabled) value = !value; }
}
