/*
 * Window with create, quick, search and close buttons plus a title, description and background.
 * initComponent finds each child by name and sends all four button clicks to the same
 * btnClickHandler.
 */
using UnityEngine;

public class FlagReady : WindowBase
{
	private UIButton _createBtn;

	private UIButton _quickBtn;

	private UILabel _title;

	private UIButton _closeBtn;

	private UILabel _desc;

	private UIButton _searchBtn;

	private UISprite _bg;

	public override void initComponent()
	{
		base.initComponent();
		// Each lookup needs the named child and component to exist; a missing child makes
		// GetComponent throw on a null Transform.
		_createBtn = _transform.Find("createBtn").GetComponent<UIButton>();
		_quickBtn = _transform.Find("quickBtn").GetComponent<UIButton>();
		_title = _transform.Find("title").GetComponent<UILabel>();
		_closeBtn = _transform.Find("closeBtn").GetComponent<UIButton>();
		_desc = _transform.Find("desc").GetComponent<UILabel>();
		_searchBtn = _transform.Find("searchBtn").GetComponent<UIButton>();
		_bg = _transform.Find("bg").GetComponent<UISprite>();
		EventDelegate.Add(_createBtn.onClick, btnClickHandler);
		EventDelegate.Add(_quickBtn.onClick, btnClickHandler);
		EventDelegate.Add(_closeBtn.onClick, btnClickHandler);
		EventDelegate.Add(_searchBtn.onClick, btnClickHandler);
	}

	private void btnClickHandler()
	{
	}

	public override void updateByModle(object initData)
	{
		base.updateByModle(initData);
	}
}
