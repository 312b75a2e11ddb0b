/*
 * Reveals a label's text over time at charsPerSecond after showStr, restarting from empty on each
 * call.
 */
using UnityEngine;

//文字逐个显示
public class TextShowTween : MonoBehaviour
{
    public float charsPerSecond = 20f;

    private UILabel _label;
    private string _str;
    private float _time;

    public void showStr(string str)
    {
        if (_label == null)
        {
            _label = GetComponent<UILabel>();
        }
        _str = str;
        _time = 0;
        _label.text = string.Empty;
    }

    void Update()
    {
        if (_str == null)
        {
            return;
        }
        _time += Time.deltaTime;
        // Shows whole characters only: at 20 per second, 0.26 s shows 5; an empty string finishes
        // on the first frame.
        int len = Mathf.Min(_str.Length, (int)(_time * charsPerSecond));
        _label.text = _str.Substring(0, len);
        if (len >= _str.Length)
        {
            _str = null;
        }
    }
}
