/*
 * Shows the gold, hero experience and item rewards for a dungeon level. initComponent caches one
 * HeroAddExp per "hero" child and the "goods" sprites. updateByModle rewinds and zeroes every
 * animated element, fills them from initData and plays the scale tweens. When the first hero's
 * tween finishes, heroPlayExp runs the experience animation again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WipeDungeonResultWindow : WindowBase
{
	private UILabel _gold;

	private List<HeroAddExp> _heros;

	private UISprite[] _goods;

	private UIButton _returnBtn;

	private DungeonLevelConfig _data;

	private UIGrid _grid;

	private HeroData[] _changeDatas;

	private WinResultProcessor _winProcess = new WinResultProcessor();

	public override void initComponent()
	{
		base.initComponent();
		_heros = new List<HeroAddExp>();
		_gold = _transform.Find("gold").GetComponent<UILabel>();
		_returnBtn = _transform.Find("returnBtn").GetComponent<UIButton>();
		Transform[] childsByPreName = TransformUtil.getChildsByPreName(_transform, "hero");
		for (int i = 0; i < childsByPreName.Length; i++)
		{
			_heros.Add(new HeroAddExp(childsByPreName[i]));
		}
		_goods = TransformUtil.getChildComponentByPreName<UISprite>(_transform.Find("goodGrids"), "goods");
		_grid = _transform.Find("goodGrids").GetComponent<UIGrid>();
		EventDelegate.Add(_returnBtn.onClick, btnHandler);
	}

	public override void updateByModle(object initData)
	{
		// Rewind the tweens first, then zero the scales, so every element stays hidden until
		// playAni.
		resetAni();
		initAni();
		// The expected layout is [0] level config, [2] gold, [3] HeroData pairs and [4] goods
		// changes; index 1 is not read. Input that is not an array returns here, leaving
		// everything at zero scale.
		object[] array = initData as object[];
		if (array == null)
		{
			return;
		}
		_data = array[0] as DungeonLevelConfig;
		int num = Convert.ToInt32(array[2]);
		_changeDatas = (array[3] as HeroData[]);
		GoodsChangeData[] array2 = array[4] as GoodsChangeData[];
		_gold.text = num.ToString();
		for (int i = 0; i < _heros.Count; i++)
		{
			// _changeDatas holds two entries per hero slot, at 2i and 2i+1; for example, slot 1
			// uses indexes 2 and 3. A null first entry hides the slot, and the array must have
			// twice as many entries as there are slots.
			if (_changeDatas[i * 2] != null)
			{
				NGUITools.SetActive(_heros[i].transfom.gameObject, true);
				_heros[i].playExp(_changeDatas[i * 2], _changeDatas[i * 2 + 1]);
			}
			else
			{
				NGUITools.SetActive(_heros[i].transfom.gameObject, false);
			}
		}
		for (int j = 0; j < _goods.Length; j++)
		{
			// Slots beyond the reward count are hidden; for example, with 5 slots and 3 rewards,
			// slots 3 and 4 are hidden.
			if (j >= array2.Length)
			{
				_goods[j].gameObject.SetActive(false);
				continue;
			}
			_goods[j].gameObject.SetActive(true);
			GoodsIcon.updateIcon(_goods[j], array2[j].config);
		}
		// Re-lays out the goods grid after slot visibility changes.
		_grid.Reposition();
		playAni();
	}

	private void btnHandler()
	{
		closeWin();
	}

	private void initAni()
	{
		foreach (HeroAddExp hero in _heros)
		{
			hero.transfom.localScale = Vector3.zero;
		}
		UISprite[] goods = _goods;
		foreach (UISprite uISprite in goods)
		{
			uISprite.transform.localScale = Vector3.zero;
		}
		_returnBtn.transform.localScale = Vector3.zero;
	}

	private void resetAni()
	{
		foreach (HeroAddExp hero in _heros)
		{
			hero.transfom.GetComponent<TweenScale>().ResetToBeginning();
			hero.reset();
		}
		UISprite[] goods = _goods;
		foreach (UISprite uISprite in goods)
		{
			uISprite.transform.GetComponent<TweenScale>().ResetToBeginning();
		}
		_returnBtn.GetComponent<TweenScale>().ResetToBeginning();
	}

	private void playAni()
	{
		// Hooking only the first hero's tween starts heroPlayExp once the pop-in ends; it assumes
		// at least one hero slot exists.
		_heros[0].transfom.GetComponent<TweenScale>().AddOnFinished(heroPlayExp);
		_returnBtn.GetComponent<TweenScale>().PlayForward();
		UISprite[] goods = _goods;
		foreach (UISprite uISprite in goods)
		{
			uISprite.transform.GetComponent<TweenScale>().PlayForward();
		}
		foreach (HeroAddExp hero in _heros)
		{
			hero.transfom.GetComponent<TweenScale>().PlayForward();
		}
	}

	/// <summary>
	/// Repeats the same show/hide and playExp pass as updateByModle, so the experience bars play
	/// after the heroes have scaled in.
	/// </summary>
	private void heroPlayExp()
	{
		for (int i = 0; i < _heros.Count; i++)
		{
			if (_changeDatas[i * 2] != null)
			{
				NGUITools.SetActive(_heros[i].transfom.gameObject, true);
				_heros[i].playExp(_changeDatas[i * 2], _changeDatas[i * 2 + 1]);
			}
			else
			{
				NGUITools.SetActive(_heros[i].transfom.gameObject, false);
			}
		}
	}
}
