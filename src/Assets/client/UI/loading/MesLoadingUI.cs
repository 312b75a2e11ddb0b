/*
 * Every delay seconds, cycles a label through the str messages, wrapping at the end.
 */
using UnityEngine;

public class MesLoadingUI : MonoBehaviour
{
    public string[] str;
    public float delay = 0.5f;

    private UISprite _bg;
    private UILabel _mes;

    private float _endTime;
    private int _curIdx;

	void Start ()
    {
       _bg = TransformUtil.tryGetCompoent<UISprite>(transform, "bg");
       _mes = TransformUtil.tryGetCompoent<UILabel>(transform, "mes");
       _endTime = Time.time + delay;
	}
	

	void Update () 
    {
        // With fewer than two messages the label is left as it is.
        if (str == null || str.Length <= 1)
        {
            return;
        }
        if (Time.time >= _endTime)
	    {
            _endTime = Time.time + delay;
            this._curIdx++;
            // Wraps the index: with 3 messages it goes 1, 2, 0, 1 and so on.
            this._curIdx = this._curIdx % this.str.Length;
            if(_mes)
            {
                this._mes.text = this.str[_curIdx];
            }
	    }
	}
}
