/*
 * Shows a floating battle number by playing every UITweener on its object and recycling the object
 * into the pool after the slowest tween ends. Awake finds the label and position tween, picks that
 * slowest tween and hooks the finish handler to it. The handler unhooks itself when it runs, so
 * each playNum call hooks it again before restarting all tweens.
 */
using UnityEngine;

/// <summary>
/// 战斗中的浮动数字，
/// </summary>
public class FightFloaNum: MonoBehaviour
{
    public UILabel mes;
    public TweenPosition posTween;
    UITweener[] _tween;
    UITweener _endTween;
    public bool destroyAfterEnd = true;
    void Awake()
    {
        // The label is looked for on this object first, then among its children.
        if (mes == null)
        {
            mes = GetComponent<UILabel>();
            if (mes == null)
            {
                mes = GetComponentInChildren<UILabel>();
            }
        }
        if (posTween == null)
        {
            posTween = GetComponent<TweenPosition>();
        }
        initEndHandler();
    }
    /// <summary>
    /// 找到 游戏对象上 结束时间 最长的 tw ween , 设为 结束tween
    /// </summary>
    void initEndHandler()
    {
        _tween = gameObject.GetComponents<UITweener>();
        foreach (var tw in _tween)
        {
            if (_endTween == null)
            {
                _endTween = tw;
            }
            else
            {
                // The tween ending latest wins; on a tie the earlier one is kept. For example,
                // delay 0.2 plus duration 1 ends at 1.2 and beats delay 0 plus duration 1, which
                // ends at 1.0.
                if (tw.delay + tw.duration > _endTween.delay + _endTween.duration)
                {
                    _endTween = tw;
                }
            }
        }
        if (_endTween != null)
        {
            EventDelegate.Add(_endTween.onFinished, new EventDelegate(endTweenHandler));
        }
    }

    void endTweenHandler()
    {
        // Unhooking here makes the handler fire once per play; playNum hooks it again.
        EventDelegate.Remove(_endTween.onFinished, endTweenHandler);
        //回收
        if (destroyAfterEnd)
        {
            PoolObjManager.recycleGameObj(gameObject);
        }
    }

    /// <summary>
    /// 播放数值tween
    /// </summary>
    public void playNum()
    {
        // _tween is filled in Awake, so this only returns when Awake has not run yet.
        if (_tween == null)
        {
            return;
        }
        if (_endTween != null)
        {
            EventDelegate.Add(_endTween.onFinished, endTweenHandler);
        }
        for (int i = 0; i < _tween.Length; i++) {
            // A pooled object keeps its last tween values, so each tween is reset before playing
            // so it starts from its start values.
            _tween[i].ResetToBeginning ();
            _tween[i].Play ();
        }
    }
}
