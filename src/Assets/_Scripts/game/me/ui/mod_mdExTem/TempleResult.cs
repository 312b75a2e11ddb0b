/*
 * Shows the result of a temple level. updateByModle reads an int from the first element of an
 * object array. It shows the win icon when that value is 1 and the fail icon for any other value.
 * OK closes the window and then leaves the level through the dungeon scene's temple controller.
 */
using UnityEngine;

public class TempleResult : WindowBase
{
	private UISprite _failIcon;
	private UILabel _timeCost;
	private UIButton _okBtn;
	private UISprite _winIcon;
	
	private int _result;
	
	public TempleResult()
	{
	}
	
	public override void initComponent()
	{
		base.initComponent ();
		_failIcon = _transform.Find("failIcon").GetComponent<UISprite>();
		_timeCost = _transform.Find("timeCost").GetComponent<UILabel>();
		_okBtn = _transform.Find("okBtn").GetComponent<UIButton>();
		_winIcon = _transform.Find("winIcon").GetComponent<UISprite>();
		
		EventDelegate.Add(_okBtn.onClick,new EventDelegate.Callback(btnClickHandler));
	}
	
	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
		
		object[] data = initData as object[];
		// initData must be an object[] whose first element is a boxed int; any other layout makes
		// this line throw.
		_result = (int)data[0];
		
		NGUITools.SetActive(_winIcon.gameObject,_result == 1);
		NGUITools.SetActive(_failIcon.gameObject,_result != 1);
	}
	
	private void btnClickHandler()
	{
		if (UIButton.current == _okBtn)
		{
			closeWin();
			if (_result == 1)
			{
				DungeonSceneMan.instance.templeControl.quitLv(false);
			} else {
				DungeonSceneMan.instance.templeControl.quitLv(false);
			}
		}
	}
}
