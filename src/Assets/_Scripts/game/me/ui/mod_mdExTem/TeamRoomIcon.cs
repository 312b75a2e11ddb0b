/*
 * Wraps one row of the team list: it finds the row's NGUI widgets by child name and fills them
 * from a PlayerTeam. A click on the "area" child is passed to onClick, with this row as the
 * argument.
 */
using UnityEngine;

public class TeamRoomIcon  
{
	public UILabel lv;
	public UILabel rName;
	public UILabel pNum;
	public UISprite tIcon;
	public UISprite fullIcon;
	public UISprite enterIcon;
	private UISprite lockIcon;
	public UIEventListener area;
	public PlayerTeam data;
	public Transform transform;
	
	public SimpleDelegate.TDelegate<TeamRoomIcon> onClick;
	
	/// <summary>
	/// Any lookup may come back empty when the child is missing. update checks each widget before
	/// it uses it, so a row can leave out any of them.
	/// </summary>
	public TeamRoomIcon(Transform tf)
	{
		transform = tf;
		lv = TransformUtil.tryGetCompoent<UILabel> (tf,"lv");
		rName = TransformUtil.tryGetCompoent<UILabel> (tf,"rName");
		pNum = TransformUtil.tryGetCompoent<UILabel> (tf,"pNum");
		tIcon = TransformUtil.tryGetCompoent<UISprite> (tf,"tIcon");
		fullIcon = TransformUtil.tryGetCompoent<UISprite> (tf,"fullIcon");
		enterIcon = TransformUtil.tryGetCompoent<UISprite> (tf,"enterIcon");
		lockIcon = TransformUtil.tryGetCompoent<UISprite> (tf,"lockIcon");
		
		area = TransformUtil.tryGetCompoent<UIEventListener> (tf,"area");
		
		if (area)
		{
			area.onClick = clickHandler;
		}
	}
	
	private void clickHandler(GameObject go)
	{
		if (onClick != null)
		{
			onClick(this);
		}
	}
	
	public void update(PlayerTeam pt)
	{
		data = pt;
		if (lv)
		{
			lv.text = pt.hLv.ToString();
		}
		
		if (rName)
		{
			rName.text = pt.hName;
		}
		
		if (pNum)
		{
			// For example, curNum 3 and totalNum 5 give "3/5". fullIcon shows once curNum reaches
			// totalNum and enterIcon shows otherwise, so the two are never shown together.
			pNum.text = pt.curNum + "/" + pt.totalNum;
		}
		
		if (fullIcon)
		{
			fullIcon.gameObject.SetActive(pt.curNum >=pt.totalNum);
		}
		
		if (enterIcon)
		{
			enterIcon.gameObject.SetActive(pt.curNum < pt.totalNum);
		}
		
		if (lockIcon)
		{
			// The lock shows only when isPassword is 1; any other value hides it.
			lockIcon.gameObject.SetActive(pt.isPassword == 1);
		}
	}
}
