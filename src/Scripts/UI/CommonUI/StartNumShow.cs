/*
 * Gives the first showCount child sprites named with the "star" prefix the showSpriteName and the
 * rest hideSpriteName. For example, showCount 2 over five stars lights two. When either name is
 * left empty, init copies it from the first or second star, so the prefab's initial look supplies
 * both names.
 */
using UnityEngine;

public class StartNumShow : MonoBehaviour
{
	private bool _inited;

	private UISprite[] sprites;

	public string showSpriteName = string.Empty;

	public string hideSpriteName = string.Empty;

	private int _showCount = -1;

	public int showCount
	{
		get
		{
			return _showCount;
		}
		set
		{
			if (_showCount != value)
			{
				// Calling init here lets showCount be set before Awake has run and still find the
				// sprites.
				init();
				_showCount = value;
				for (int i = 0; i < sprites.Length; i++)
				{
					if (i >= value)
					{
						sprites[i].spriteName = hideSpriteName;
					}
					else
					{
						sprites[i].spriteName = showSpriteName;
					}
				}
			}
		}
	}

	private void Awake()
	{
		init();
	}

	private void Start()
	{
		init();
	}

	public void init()
	{
		if (!_inited)
		{
			sprites = TransformUtil.getChildComponentByPreName<UISprite>(base.transform, "star");
			if (string.IsNullOrEmpty(showSpriteName))
			{
				showSpriteName = sprites[0].spriteName;
			}
			if (string.IsNullOrEmpty(hideSpriteName))
			{
				hideSpriteName = sprites[1].spriteName;
			}
			_inited = true;
		}
	}
}
