/// <summary>
/// Writes "current/max" into a label with NGUI color tags, choosing FULL_STYLE or NO_FULL_STYLE by
/// mode. In LimitMax mode the full style applies once currents reaches max, so 3 of 3 uses it and 2
/// of 3 does not. In Remain mode it applies only when currents is negative.
/// </summary>
public class RemainTimesLabel
{
	public enum MODE
	{
		Remain,
		LimitMax
	}

	public const string NO_FULL_STYLE = "[5aff00]{0}/[ffffff]{1}";

	public const string FULL_STYLE = "[ff1200]{0}/[ffffff]{1}";

	private MODE _m;

	private UILabel _label;

	public RemainTimesLabel(UILabel label)
	{
		_label = label;
	}

	public void setMode(MODE m)
	{
		_m = m;
	}

	public void updateTimes(int currents, int max)
	{
		if (_m == MODE.LimitMax)
		{
			if (currents >= max)
			{
				_label.text = string.Format("[ff1200]{0}/[ffffff]{1}", currents, max);
			}
			else
			{
				_label.text = string.Format("[5aff00]{0}/[ffffff]{1}", currents, max);
			}
		}
		if (_m == MODE.Remain)
		{
			if (currents >= 0)
			{
				_label.text = string.Format("[5aff00]{0}/[ffffff]{1}", currents, max);
			}
			else
			{
				_label.text = string.Format("[ff1200]{0}/[ffffff]{1}", currents, max);
			}
		}
	}
}
