/*
 * Shows one dot per page. setMaxPageNum rebuilds one copy of the _unselected template per page,
 * lays the copies out with a UIGrid, and on reposition moves the _selected marker onto a dot.
 * Setting currentPage moves the marker onto that page's dot and hides the unselected dot beneath
 * it. A page set before the first layout is remembered and used when the grid first repositions.
 */
using System.Collections.Generic;
using UnityEngine;

public class PageIndicator : MonoBehaviour
{
	public GameObject _selected;

	public GameObject _unselected;

	private bool _isInited;

	private int _pageSetBeforeInited;

	private int _currentPage;

	private int _maxPageNum;

	private UIGrid _grid;

	private List<GameObject> _unseletedDots = new List<GameObject>();

	public int currentPage
	{
		get
		{
			return _currentPage;
		}
		set
		{
			if (_currentPage != value)
			{
				_currentPage = value;
				if (!_isInited)
				{
					_pageSetBeforeInited = _currentPage;
				}
				setDot();
			}
		}
	}

	public int maxPageNum => _maxPageNum;

	private void Awake()
	{
	}

	private void Start()
	{
		getGrid();
	}

	/// <summary>
	/// Adds a grid with 20-unit cells when the object has none; called from Start and from
	/// setMaxPageNum, whichever runs first.
	/// </summary>
	private void getGrid()
	{
		_grid = GetComponent<UIGrid>();
		if (_grid == null)
		{
			_grid = base.gameObject.AddComponent<UIGrid>();
			_grid.cellWidth = 20f;
		}
	}

	public void setMaxPageNum(int num)
	{
		if (_maxPageNum != num)
		{
			_maxPageNum = num;
			foreach (GameObject unseletedDot in _unseletedDots)
			{
				Object.Destroy(unseletedDot);
			}
			_unseletedDots.Clear();
			for (int i = 0; i < _maxPageNum; i++)
			{
				GameObject gameObject = NGUITools.AddChild(base.gameObject, _unselected);
				gameObject.name = "unseleted" + i;
				gameObject.SetActive(value: true);
				gameObject.transform.parent = base.transform;
				_unseletedDots.Add(gameObject);
			}
			getGrid();
			_grid.onReposition = onReposition;
			_grid.Reposition();
		}
	}

	private void onReposition()
	{
		if (!_isInited)
		{
			// The first layout places the marker on the page chosen before init; later rebuilds
			// reset it to the first dot.
			_selected.transform.position = _unseletedDots[_pageSetBeforeInited].transform.position;
		}
		else
		{
			_selected.transform.position = _unseletedDots[0].transform.position;
		}
		_isInited = true;
	}

	private void setDot()
	{
		_selected.transform.position = _unseletedDots[_currentPage].transform.position;
		foreach (GameObject unseletedDot in _unseletedDots)
		{
			unseletedDot.SetActive(value: true);
		}
		_unseletedDots[_currentPage].SetActive(value: false);
	}
}
