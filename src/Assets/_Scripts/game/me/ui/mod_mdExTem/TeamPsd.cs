/*
 * Handles joining a password-protected team. updateByModle stores the PlayerTeam it is given. The
 * OK button compares the typed text with that team's password and sends message 1105 with the team
 * ID when they match. The window closes in both cases.
 */
using UnityEngine;

public class TeamPsd : WindowBase 
{	
	private UIInput _psdInput;
	
	private UIButton _okBtn;
	
	private PlayerTeam _team;
	
	public TeamPsd()
	{
		
	}
	
	public override void initComponent()
	{
		base.initComponent ();
		_psdInput = _transform.Find ("psdInput").GetComponent<UIInput> ();
		_okBtn = _transform.Find ("okBtn").GetComponent<UIButton> ();
		
		EventDelegate.Add (_okBtn.onClick,new EventDelegate.Callback(clickHandler));
	}
	
	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
		PlayerTeam pt = initData as PlayerTeam;
		_team = pt;
	}
	
	private void clickHandler()
	{
		// The typed text must match the password exactly. _team is set only in updateByModle, so
		// the window needs a PlayerTeam before OK is pressed.
		if (_team.password == _psdInput.value)
		{
			NetManager.instance.sendProtoParams(1105u,_team.teamID);
			closeWin();
		} 
		else 
		{   			
			MessageBoxManager.instance.addMes("密码错误",null,null,null);
			closeWin(); 
		}
	}
}
