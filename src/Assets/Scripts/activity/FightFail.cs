/*
 * Shows the fight-failed window: each update replays the logo, dialog and "t" background tweens,
 * and the return button closes it and leaves based on the dungeon type.
 */
using UnityEngine;

public class FightFail : WindowBase
{
	private UIButton _returnBtn;
	private TweenScale _logoTween;
	private TweenScale[] _tweens;
    private TweenScale  _dialogTween;

    private int _curType;



	public override void initComponent()
	{
		base.initComponent();
		_returnBtn = _transform.Find("returnBtn").GetComponent<UIButton>();
		_logoTween = _transform.Find("Logo").GetComponent<TweenScale>();
		_dialogTween = _transform.Find("bgs/dialog").GetComponent<TweenScale>();
		_tweens = TransformUtil.getChildComponentByPreName<TweenScale>(transform.Find("bgs"), "t", 1);
		EventDelegate.Add(_returnBtn.onClick, reMapHandler);

	}

	public override void updateByModle(object initData)
	{
		base.updateByModle(initData);

		_curType = DungeonSceneMan.instance.curType;
		resetAndPlayAni();
	}

	void resetAndPlayAni()
	{
		for (int i = 0; i < _tweens.Length; i++)
		{
			_tweens[i].resetToPlay();
		}
		_logoTween.resetToPlay();
        _dialogTween.resetToPlay();
	}
	/// <summary>
	/// Type 0 returns to the map; every other type, activity or not, goes back to main.
	/// </summary>
	void reMapHandler()
	{
		closeWin();
		if (_curType == 0)
		{
			FightUtil.returnMap();
		}
		else if (_curType == 6 || DungeonUtils.testIfTypeIsActivity(_curType))
		{
			FightUtil.backToMain();
		}
		else
		{
			FightUtil.backToMain();
		}
	}
}
