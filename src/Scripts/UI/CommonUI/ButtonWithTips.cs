/*
 * Wraps a button's "applyNum" child as a tip marker. The marker is hidden on construction;
 * setShowState shows or hides it and plays its particle system when one is attached.
 */
using UnityEngine;

public class ButtonWithTips
{
	private UIButton _btn;

	private Transform _tips;

	public ButtonWithTips(UIButton btn)
	{
		_tips = btn.transform.Find("applyNum");
		_tips.gameObject.SetActive(value: false);
	}

	public ButtonWithTips(Transform btn)
	{
		_tips = btn.Find("applyNum");
		_tips.gameObject.SetActive(value: false);
	}

	public void setShowState(bool state)
	{
		if (state)
		{
			_tips.gameObject.SetActive(value: true);
			ParticleSystem particleSystem = _tips.particleSystem;
			if (particleSystem != null)
			{
				particleSystem.Play();
			}
		}
		else
		{
			_tips.gameObject.SetActive(value: false);
		}
	}

	public void hide()
	{
	}
}
