// Stand-in for NGUI: UITextList (a label showing the last lines added, at most paragraphHistory) and
// UISpriteAnimation (steps its sprite through frames of an atlas; no atlas holds frames here, so it shows no change).
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;
    readonly List<string> _lines = new List<string>();

    public void Add(string text)
    {
        _lines.Add(text);
        if (_lines.Count > paragraphHistory) _lines.RemoveAt(0);
        if (textLabel == null) textLabel = GetComponent<UILabel>();
        if (textLabel != null) textLabel.text = string.Join("\n", _lines);
    }
}

public class UISpriteAnimation : MonoBehaviour
{
    public void Play() { }

    public void ResetToBeginning() { }
}
