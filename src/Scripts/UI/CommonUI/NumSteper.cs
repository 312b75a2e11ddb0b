/*
 * Drives a number stepper built from a label, reduce and add buttons, and an optional max button.
 * A click steps the value by one. Holding a button waits one second, then steps every 0.2 seconds
 * until release or a bound. The max button jumps straight to maxNum. Every change goes through
 * updateAndDispatch, which clamps into [miniNum, maxNum], refreshes the label and button states,
 * then runs the onChange delegates. Setting curNum, miniNum or maxNum directly changes nothing on
 * screen until updateUI is called.
 */
using System.Collections.Generic;

public class NumSteper
{
	public delegate string CreateNumTextDelegate(NumSteper steper);

	private const float starTimerDelay = 1f;

	private const float changeTimerDelay = 0.2f;

	private UnityEngine.Transform _transform;

	private UILabel _numText;

	private UIButton _reduceNumBtn;

	private UIEventListener _reduceNumListener;

	private UIButton _addNumBtn;

	private UIButton _maxNumBtn;

	private UIEventListener _addNumListener;

	private int _curNum;

	/// <summary>
	/// Step applied on each repeat tick. Its sign is set on press (positive for add, negative for
	/// reduce), while Abs keeps the magnitude at its starting 1.
	/// </summary>
	private int _timeStepNum = 1;

	public CreateNumTextDelegate createNumText;

	private int _miniNum;

	private int _maxNum;

	public List<EventDelegate> onChange;

	public int curNum
	{
		get
		{
			return _curNum;
		}
		set
		{
			_curNum = value;
		}
	}

	public int miniNum
	{
		get
		{
			return _miniNum;
		}
		set
		{
			_miniNum = value;
		}
	}

	public int maxNum
	{
		get
		{
			return _maxNum;
		}
		set
		{
			_maxNum = value;
		}
	}

	public NumSteper(UnityEngine.Transform tf)
	{
		_transform = tf;
		_numText = TransformUtil.tryGetCompoent<UILabel>(tf, "numText");
		_reduceNumBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "reduceNumBtn");
		_addNumBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "addNumBtn");
		_reduceNumListener = UIEventListener.Get(_reduceNumBtn.gameObject);
		_addNumListener = UIEventListener.Get(_addNumBtn.gameObject);
		_maxNumBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "maxNumBtn");
		_addNumListener.onClick = clickHandler;
		_reduceNumListener.onClick = clickHandler;
		_addNumListener.onPress = pressHandler;
		_reduceNumListener.onPress = pressHandler;
		onChange = new List<EventDelegate>();
		if ((bool)_maxNumBtn)
		{
			EventDelegate.Add(_maxNumBtn.onClick, maxNumHandler);
		}
	}

	/// <summary>
	/// Clamps before drawing. With miniNum 1 and maxNum 5, a curNum of 7 becomes 5, the label shows
	/// 5, reduce stays enabled and add is disabled.
	/// </summary>
	public void updateUI()
	{
		if (_curNum > _maxNum)
		{
			_curNum = _maxNum;
		}
		if (_curNum < _miniNum)
		{
			_curNum = _miniNum;
		}
		_numText.text = getNumText();
		_reduceNumBtn.isEnabled = _curNum > _miniNum;
		_addNumBtn.isEnabled = _curNum < _maxNum;
	}

	protected string getNumText()
	{
		if (createNumText != null)
		{
			return createNumText(this);
		}
		return _curNum.ToString();
	}

	private void clickHandler(UnityEngine.GameObject obj)
	{
		if (obj == _addNumBtn.gameObject)
		{
			_curNum++;
			updateAndDispatch();
		}
		else if ((bool)_reduceNumBtn.gameObject)
		{
			_curNum--;
			updateAndDispatch();
		}
	}

	private void pressHandler(UnityEngine.GameObject obj, bool state)
	{
		if (!state)
		{
			stopTime();
		}
		else if (obj == _addNumBtn.gameObject)
		{
			_timeStepNum = System.Math.Abs(_timeStepNum);
			startAddDelay();
		}
		else if (obj == _reduceNumBtn.gameObject)
		{
			_timeStepNum = 0 - System.Math.Abs(_timeStepNum);
			startAddDelay();
		}
	}

	private void maxNumHandler()
	{
		_curNum = _maxNum;
		updateAndDispatch();
	}

	private void updateAndDispatch()
	{
		updateUI();
		EventDelegate.Execute(onChange);
	}

	/// <summary>
	/// Re-registering after unregistering keeps at most one pending delay, so repeated presses
	/// restart the one-second wait rather than stacking it.
	/// </summary>
	private void startAddDelay()
	{
		TimerUtil.instance.unregistRepeatFunc(startChandler);
		TimerUtil.instance.registRepeatFunc(startChandler, 1f, 1);
	}

	private void startChandler()
	{
		TimerUtil.instance.unregistRepeatFunc(startChandler);
		TimerUtil.instance.registRepeatFunc(timerChangeHandler, 0.2f, -1);
	}

	private void stopTime()
	{
		TimerUtil.instance.unregistRepeatFunc(startChandler);
		TimerUtil.instance.unregistRepeatFunc(timerChangeHandler);
	}

	/// <summary>
	/// Each tick moves by the signed step and stops the repeat once the value reaches either bound;
	/// updateAndDispatch then clamps any overshoot.
	/// </summary>
	private void timerChangeHandler()
	{
		_curNum += _timeStepNum;
		if (_curNum <= _miniNum || _curNum >= _maxNum)
		{
			stopTime();
		}
		updateAndDispatch();
	}
}
