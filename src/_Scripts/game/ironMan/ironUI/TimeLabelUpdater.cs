/*
 * Shows a seconds count on a label as mm:ss, with negatives shown as 00:00; for example, 125.7
 * gives 02:05.
 */
using UnityEngine;

public class TimeLabelUpdater
{
	private UILabel _label;

	public TimeLabelUpdater(UILabel label)
	{
		_label = label;
	}

	public void update(float t)
	{
		_label.text = getTimeText(t);
	}

	private string getTimeText(float t)
	{
		t = ((!(t > 0f)) ? 0f : t);
		return string.Format("{0:00}:{1:00}", (int)t / 60, (int)t % 60);
	}

	public void displayEmpty()
	{
		_label.text = "--:--";
	}
}
