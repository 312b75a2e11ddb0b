// Stand-in for NGUI: the value controls. UIInput (a text field: value, onChange, onSubmit), UIPopupList (a choice among items), UIProgressBar/UISlider/UIScrollBar (a value 0..1).
// Each runs its onChange list when its value changes, with `current` set where NGUI has it.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public string defaultText = "";
    public List<EventDelegate> onSubmit = new List<EventDelegate>(), onChange = new List<EventDelegate>();
    string _value = "";

    public string value
    {
        get { return _value; }
        set
        {
            value = value ?? "";
            if (_value == value) return;
            _value = value;
            if (current != null) return;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public class UIPopupList : UIWidgetContainer
{
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string _value;

    public string value
    {
        get { return _value; }
        set
        {
            if (_value == value) return;
            _value = value;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float _value = 1f;

    public float value
    {
        get { return _value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (_value == v) return;
            _value = v;
            if (current != null) return;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    // the alpha of the bar's foreground
    public float alpha
    {
        get { return foregroundWidget != null ? foregroundWidget.alpha : 1f; }
        set { if (foregroundWidget != null) foregroundWidget.alpha = value; }
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }
