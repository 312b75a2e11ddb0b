/*
 * Wraps one sub-type entry. UpdateBySmallConfig reads one row of config.smallType, showing its
 * second entry as the label and parsing its first entry as smallType. Clicks raise menuClick with
 * this instance.
 */
using UnityEngine;

public class DealMenuSmallIcon
{
	private Transform _tform;

	public DealSmallClick menuClick;

	private UILabel _typeName;

	private UIEventListener _listener;

	public int smallType;

	public DealMenuSmallIcon(Transform tform)
	{
		_tform = tform;
		_typeName = TransformUtil.tryGetCompoent<UILabel>(tform, "typeName");

		_listener = tform.GetComponent<UIEventListener>();
		if (_listener != null)
		{
			_listener.onClick = listenerClick;
		}
	}

	public Transform Transf
	{
		get { return _tform; }
	}

	public void UpdateBySmallConfig(int index, GoodsStyleConfig config)
	{
		if (_typeName)
		{
			_typeName.text = config.smallType[index][1];
		}

		// int.Parse throws if the first entry is not an integer; for example, "3" gives 3.
		smallType = int.Parse(config.smallType[index][0]);
	}

	private void listenerClick(GameObject obj)
	{
		if (menuClick != null)
		{
			menuClick(this);
		}
	}

	public delegate void DealSmallClick(DealMenuSmallIcon icon);
}
