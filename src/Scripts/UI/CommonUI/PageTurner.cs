/*
 * Slides a horizontal row of UI pages left or right with TweenPosition, in one of two modes. In
 * multi-page mode every transform that TransformUtil.getChildsByPreName returns is a real page. In
 * cycle mode two copies of a prefab are reused for any number of logical pages and refilled
 * through the PageTurnerDelegate. turnPage and setPage move the index, place and tween the pages,
 * refresh the buttons, run the callback and update the page indicator.
 */
using System;
using UnityEngine;

public class PageTurner
{
	private enum PageTurnerMode
	{
		CycleOnePage,
		MultiPage
	}

	/// <summary>
	/// Gets a page transform and the page index it should show; in cycle mode this is the only way
	/// a reused copy gets new content.
	/// </summary>
	public delegate void PageTurnerDelegate(Transform pageTf, int page);

	private PageTurnerMode _mode = PageTurnerMode.CycleOnePage;

	private int _pageNum;

	private int _maxPage;

	protected int _currentPageIndex;

	protected UIButton _prevPageBtn;

	protected UIButton _nextPageBtn;

	public GameObject duplicatedPage;

	private Transform[] _pageGroup;

	private Transform _toDisplayPage;

	private Transform _toHidePage;

	private float _pageWidth;

	/// <summary>
	/// Set only by swapTwoPage, so it stays 1 in multi-page mode; executeCallBack subtracts it to
	/// get the hidden page's index.
	/// </summary>
	private int _lastDirection = 1;

	private PageTurnerDelegate _onTurnPage;

	public PageIndicator _pageIndicator;

	public int pageNum => _pageNum;

	public int maxPage => _maxPage;

	public int currentPageIndex => _currentPageIndex;

	public PageIndicator pageIndicator
	{
		get
		{
			return _pageIndicator;
		}
		set
		{
			_pageIndicator = value;
			_pageIndicator.setMaxPageNum(_maxPage);
		}
	}

	/// <summary>
	/// _pageWidth stays 0 unless pageGroup has a UIPanel, so every page sits at page 0's position
	/// until setWidth is called.
	/// </summary>
	public PageTurner(Transform pageGroup, UIButton prevButton = null, UIButton nextButton = null)
	{
		_pageGroup = TransformUtil.getChildsByPreName(pageGroup, "page");
		_mode = PageTurnerMode.MultiPage;
		_maxPage = _pageGroup.Length;
		_pageNum = _maxPage;
		_prevPageBtn = prevButton;
		_nextPageBtn = nextButton;
		UIPanel component = pageGroup.GetComponent<UIPanel>();
		if (component != null)
		{
			_pageWidth = component.width;
		}
		init();
		arrangePages();
		configButtonState();
	}

	public PageTurner(Transform parent, GameObject pagePrefab, int pageNum, UIButton prevButton, UIButton nextButton)
	{
		_mode = PageTurnerMode.CycleOnePage;
		GameObject gameObject = NGUITools.AddChild(parent.gameObject, pagePrefab);
		gameObject.transform.parent = parent;
		GameObject gameObject2 = NGUITools.AddChild(parent.gameObject, pagePrefab);
		gameObject2.transform.parent = parent;
		_pageGroup = new Transform[2]
		{
			gameObject.transform,
			gameObject2.transform
		};
		_maxPage = pageNum;
		_pageNum = pageNum;
		_prevPageBtn = prevButton;
		_nextPageBtn = nextButton;
		UIPanel component = parent.GetComponent<UIPanel>();
		if (component != null)
		{
			_pageWidth = component.width;
		}
		init();
		arrangePages();
		configButtonState();
		_toDisplayPage = _pageGroup[0];
		// These are set only after the earlier steps, so a callback registered before any turn
		// gets page 0 on the first copy and index -1 (0 - 1) on the second.
		_toHidePage = _pageGroup[1];
	}

	public void setWidth(int width)
	{
		_pageWidth = width;
		arrangePages();
	}

	/// <summary>
	/// The callback runs at once, so the pages are filled as soon as it is registered.
	/// </summary>
	public void setOnTurnPageCallBack(PageTurnerDelegate turnPageCallBack)
	{
		_onTurnPage = turnPageCallBack;
		executeCallBack();
	}

	private void init()
	{
		// Handlers are hooked only when both buttons exist; configButtonState uses the same guard.
		if (!(_prevPageBtn == null) && !(_nextPageBtn == null))
		{
			EventDelegate.Add(_prevPageBtn.onClick, turnPageHandler);
			EventDelegate.Add(_nextPageBtn.onClick, turnPageHandler);
		}
	}

	protected virtual void turnPageHandler()
	{
		if (UIButton.current.Equals(_prevPageBtn))
		{
			turnPage(-1);
		}
		else if (UIButton.current.Equals(_nextPageBtn))
		{
			turnPage(1);
		}
	}

	/// <summary>
	/// An out-of-range move is undone and returns false with nothing else changed: with _maxPage 3
	/// at index 2, turnPage(1) gives 3, goes back to 2 and returns false.
	/// </summary>
	public bool turnPage(int pageChanged)
	{
		_currentPageIndex += pageChanged;
		if (_currentPageIndex >= _maxPage || _currentPageIndex < 0)
		{
			_currentPageIndex -= pageChanged;
			return false;
		}
		tweenForPage(pageChanged);
		// In cycle mode swapTwoPage, called from tweenForPage, has already chosen _toDisplayPage.
		if (_mode == PageTurnerMode.MultiPage)
		{
			_toDisplayPage = _pageGroup[_currentPageIndex];
		}
		configButtonState();
		executeCallBack();
		if (_pageIndicator != null)
		{
			_pageIndicator.currentPage = _currentPageIndex;
		}
		return true;
	}

	private void configButtonState()
	{
		if (!(_prevPageBtn == null) && !(_nextPageBtn == null))
		{
			_prevPageBtn.enabled = true;
			_prevPageBtn.state = UIButtonColor.State.Normal;
			_nextPageBtn.enabled = true;
			_nextPageBtn.state = UIButtonColor.State.Normal;
			// Both checks can apply; with _maxPage 1 both buttons end up disabled.
			if (_currentPageIndex == 0)
			{
				_prevPageBtn.enabled = false;
				_prevPageBtn.state = UIButtonColor.State.Disabled;
			}
			if (_currentPageIndex >= _maxPage - 1)
			{
				_nextPageBtn.enabled = false;
				_nextPageBtn.state = UIButtonColor.State.Disabled;
			}
		}
	}

	/// <summary>
	/// Jumps with a zero-length move and limits only the upper end; the indicator gets the value as
	/// passed. In cycle mode only the indicator and the event are updated.
	/// </summary>
	public void setPage(int page)
	{
		if (_mode == PageTurnerMode.MultiPage)
		{
			_currentPageIndex = ((page > _pageGroup.Length - 1) ? (_pageGroup.Length - 1) : page);
			tweenForPage(0);
			configButtonState();
			executeCallBack();
		}
		if ((bool)_pageIndicator)
		{
			_pageIndicator.currentPage = page;
		}
		MvcEventDispatcher.instance.dispatch(new EventBase("event_page_scrolled"));
	}

	/// <summary>
	/// Gives each page a disabled TweenPosition, which tweenForPage needs. It places page i at i
	/// widths right of page 0, so with width 640 the offsets are 0, 640, 1280.
	/// </summary>
	private void arrangePages()
	{
		for (int i = 0; i < _pageGroup.Length; i++)
		{
			if (_pageGroup[i].GetComponent<TweenPosition>() == null)
			{
				TweenPosition tweenPosition = _pageGroup[i].gameObject.AddComponent<TweenPosition>();
				tweenPosition.enabled = false;
			}
			_pageGroup[i].localPosition = _pageGroup[0].localPosition + new Vector3((float)i * _pageWidth, 0f, 0f);
		}
	}

	private void tweenForPage(int pageChanged)
	{
		if (_mode == PageTurnerMode.CycleOnePage)
		{
			swapTwoPage(pageChanged);
		}
		if (_mode == PageTurnerMode.MultiPage)
		{
			arrangeMultiPage(pageChanged);
		}
		Transform[] pageGroup = _pageGroup;
		foreach (Transform transform in pageGroup)
		{
			TweenPosition component = transform.GetComponent<TweenPosition>();
			component.from = transform.localPosition;
			// pageChanged 1 slides every page one width left over 0.3 seconds.
			component.to = transform.localPosition - new Vector3((float)pageChanged * _pageWidth, 0f, 0f);
			component.duration = 0.3f;
			component.ResetToBeginning();
			component.Play();
		}
	}

	/// <summary>
	/// Puts the shown copy at 0 and the incoming copy one width away on the side it enters from.
	/// Comparing x decides which copy comes in, so the two copies take turns. A direction other
	/// than 1 or -1 moves nothing.
	/// </summary>
	private void swapTwoPage(int direction)
	{
		_lastDirection = direction;
		if (direction == -1)
		{
			if (_pageGroup[0].localPosition.x < _pageGroup[1].localPosition.x)
			{
				_pageGroup[0].localPosition = Vector3.zero;
				_pageGroup[1].localPosition = new Vector3(0f - _pageWidth, 0f, 0f);
				_toDisplayPage = _pageGroup[1];
				_toHidePage = _pageGroup[0];
			}
			else
			{
				_pageGroup[1].localPosition = Vector3.zero;
				_pageGroup[0].localPosition = new Vector3(0f - _pageWidth, 0f, 0f);
				_toDisplayPage = _pageGroup[0];
				_toHidePage = _pageGroup[1];
			}
		}
		if (direction != 1)
		{
			return;
		}
		if (_pageGroup[0].localPosition.x < _pageGroup[1].localPosition.x)
		{
			_pageGroup[0].localPosition = new Vector3(_pageWidth, 0f, 0f);
			_pageGroup[1].localPosition = Vector3.zero;
			_toDisplayPage = _pageGroup[0];
			_toHidePage = _pageGroup[1];
		}
		else
		{
			_pageGroup[1].localPosition = new Vector3(_pageWidth, 0f, 0f);
			_pageGroup[0].localPosition = Vector3.zero;
			_toDisplayPage = _pageGroup[1];
			_toHidePage = _pageGroup[0];
		}
	}

	private void arrangeMultiPage(int direction)
	{
		// num is the index before the move. Moving from 1 to 2 with width 640 places the pages at
		// -640, 0 and 640, and the tween then brings page 2 to 0.
		int num = _currentPageIndex - direction;
		for (int i = 0; i < _pageGroup.Length; i++)
		{
			_pageGroup[i].localPosition = new Vector3(_pageWidth * (float)(i - num), _pageGroup[i].localPosition.y, _pageGroup[i].localPosition.z);
		}
	}

	private void executeCallBack()
	{
		if (_onTurnPage != null)
		{
			_onTurnPage(_toDisplayPage, _currentPageIndex);
			// In multi-page mode _toHidePage is never assigned, so this call passes null.
			_onTurnPage(_toHidePage, _currentPageIndex - _lastDirection);
		}
	}

	/// <summary>
	/// Caps at the number of pages and does nothing in cycle mode; it leaves the current index and
	/// the indicator as they are.
	/// </summary>
	public void setMaxPage(int maxPage)
	{
		if (_mode == PageTurnerMode.MultiPage)
		{
			_maxPage = Mathf.Min(_pageGroup.Length, maxPage);
			configButtonState();
		}
	}
}
