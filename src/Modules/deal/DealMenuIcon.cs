/*
 * Wraps one menu entry: UpdateByConfig shows the config's name and adds one small-icon clone of
 * childObj under the grid for each smallType row. Clicking the entry raises menuClick with this
 * instance. Clicking a child is relayed through smallClick to menuSmallClick. childObj must be set
 * before UpdateByConfig runs, or no children are built.
 */
using UnityEngine;

public class DealMenuIcon
{
	private Transform _tform;

	//buttonIcon
	private UILabel _typeName;

	//小类型的父物体
	private UIGrid _typeParent;
	private UIEventListener _listener;

	public DealMenuClick menuClick;
	public DealMenuSmallIcon.DealSmallClick menuSmallClick;

	public GameObject childObj;

	private GoodsStyleConfig _config;

	public DealMenuIcon(Transform tform)
	{
		_tform = tform;
		_typeName = TransformUtil.tryGetCompoent<UILabel>(tform, "typeName");
		_typeParent = TransformUtil.tryGetCompoent<UIGrid>(tform, "typeParent");
		_listener = tform.GetComponent<UIEventListener>();
		if (_listener != null)
		{
			// Assigning replaces any handler already on onClick rather than adding to it.
			_listener.onClick = listenerClick;
		}
	}

	public Transform Transf
	{
		get { return _tform; }
	}

	public string objName
	{
		get { return _tform.name; }
	}

	public GameObject parentObj
	{
		get
		{
			if (_typeParent == null)
			{
				return null;
			}
			return _typeParent.gameObject;
		}
	}


	public void UpdateByConfig(GoodsStyleConfig config)
	{
		_config = config;
		if (_typeName)
		{
			_typeName.text = config.name;
		}
		if (_typeParent && childObj != null)
		{
			GameObject obj = null;
			// Each row becomes one clone, named by the row's first entry.
			for (int i = 0; i < config.smallType.Length; i++)
			{
				obj = NGUITools.AddChild(_typeParent.gameObject, childObj);
				obj.name = config.smallType[i][0];
				obj.SetActive(true);
				DealMenuSmallIcon small = new DealMenuSmallIcon(obj.transform);
				small.menuClick = smallClick;
				small.UpdateBySmallConfig(i, config);
			}
			_typeParent.repositionNow = true;
			// The grid is hidden once filled, so the small types stay out of view until parentObj
			// is activated.
			_typeParent.gameObject.SetActive(false);
		}
	}

	private void smallClick(DealMenuSmallIcon icon)
	{
		if (menuSmallClick != null)
		{
			menuSmallClick(icon);
		}
	}

	private void listenerClick(GameObject obj)
	{
		if (menuClick != null)
		{
			menuClick(this);
		}
	}

	public delegate void DealMenuClick(DealMenuIcon icon);
}
