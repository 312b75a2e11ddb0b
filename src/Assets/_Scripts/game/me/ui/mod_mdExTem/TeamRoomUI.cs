/*
 * Lists teams for one dungeon type and difficulty and lets the player create or enter one. Once
 * updateByModle sets _data, it sends 1103, and it repeats that every 5 seconds while the window is
 * on top. Each "team_lsit_fresh" event rebuilds the icons from the player's team data and enables
 * quick enter only when some team qualifies. Create sends 1101 with the typed password, and
 * entering sends 1105 with a team id.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamRoomUI : WindowBase 
{
	/// <summary>
	/// Static, so the last password sent with a create request outlives this window instance.
	/// </summary>
	public static string psd;
	private UIInput _psd ;
	private UISprite _Background;
	private UILabel _dungeonName;
	private UILabel _teamNum;
	private UIButton _createBtn;
	private UILabel _rewardTime;
	private UIScrollView _view;
	private UIGrid _grid;
	private GameObject _icon;
	private UIButton _quickEnter;
	
	private TeamRoomUIData _data;
	private bool _isTop ;
		
	public TeamRoomUI()
	{
	}
		
	public override void initComponent()
	{
		base.initComponent ();
		_psd = _transform.Find ("psd").GetComponent<UIInput> ();
		_Background = _transform.Find ("psd/Background").GetComponent<UISprite> ();
		_dungeonName = _transform.Find ("dungeonName").GetComponent<UILabel> ();
		_teamNum = _transform.Find ("teamNum").GetComponent<UILabel> ();
		_createBtn = _transform.Find ("createBtn").GetComponent<UIButton> ();
		_rewardTime = _transform.Find ("rewardTime").GetComponent<UILabel> ();
		_view = _transform.Find ("view").GetComponent<UIScrollView> ();
		_grid = _transform.Find ("view/grid").GetComponent<UIGrid> ();
		_icon = _transform.Find ("view/grid/icon").gameObject;
		_quickEnter = _transform.Find ("quickEnter").GetComponent<UIButton>();
		
		EventDelegate.Add (_createBtn.onClick,new EventDelegate.Callback(btnClickHandler));
		EventDelegate.Add (_quickEnter.onClick,new EventDelegate.Callback(btnClickHandler));
		// _icon is a template moved out of the grid and hidden, so destroyAllChild on the grid
		// never removes it before it is cloned.
		_icon.transform.parent = _transform;
		_icon.gameObject.SetActive(false);
		
		addUpdateEvent("team_lsit_fresh",new EventDispatcher.EventDelegate(updateListHandler));
	}
	
	private void btnClickHandler()
	{
		if (UIButton.current == _createBtn)
		{
			psd = _psd.value;
			NetManager.instance.sendProtoParams(1101,(int)_data.dunType,_data.difficulty,1,GameData.instance.myPlayer.name + "的队伍",psd);
		} else if (UIButton.current == _quickEnter)
		{
			int id = getCanEnterRoom();
			if (id > 0)
			{
				NetManager.instance.sendProtoParams(1105,id);
			}  else  
			{
				MessageBoxManager.instance.addMes("找不到合适房间",null,null,null);
			}
		}
	}
	
	/// <summary>
	/// Returns the first team in list order that is not full and has isPassword equal to 0, or -1
	/// when none matches or the list is empty.
	/// </summary>
	private int getCanEnterRoom()
	{
		int id = -1;
		PlayerTeamData data = GameData.instance.myPlayer.teamData;
		List<PlayerTeam> teams = data.getPlayerTeamsByDuntypeAndDifficulty(_data.dunType,_data.difficulty);
		for (int i = 0 ; i < teams.Count ; i ++)
		{
			if (teams[i].curNum < teams[i].totalNum && teams[i].isPassword == 0)
			{
				id = teams[i].teamID;
				break;
			}
		}
		return id;
	}
	
	private void updateListHandler(EventBase e)
	{
		udpateCurData();
		_quickEnter.isEnabled = getCanEnterRoom() > 0;
	}
	
	public override void close ()
	{
		base.close ();
		TimerUtil.instance.unregistRepeatFunc(sendP);
		_isTop = false;
	}
	
	public override void topOrBottomUI (bool isTop)
	{
		base.topOrBottomUI (isTop);
		// Repeated notices of the same state are ignored so sendP is registered once; close clears
		// _isTop so the next top state registers again.
		if (_isTop == isTop)
		{
			return;
		}
		_isTop = isTop;
		if (isTop)
		{
			sendP();
			TimerUtil.instance.registRepeatFunc(sendP,5,-1);
		} else 
		{
			TimerUtil.instance.unregistRepeatFunc(sendP);
		}
	}
	
	private void sendP()
	{
		if (_data != null)
		{
			NetManager.instance.sendProtoParams(1103,(int)_data.dunType);
		}
	}
	
	public override void updateByModle (object data)
	{
		base.updateByModle (data);
		// A null argument keeps the _data from an earlier call.
		if (data != null)
		{
			_data = data as TeamRoomUIData;
		}
		
		_dungeonName.text = getDungeonTypeName(_data.dunType);
				
		sendP();
	}
	
	private void udpateCurData()
	{
		PlayerTeamData ptd = GameData.instance.myPlayer.teamData;
		List<PlayerTeam> teams = ptd.getPlayerTeamsByDuntypeAndDifficulty(_data.dunType,_data.difficulty);
		_teamNum.text = teams.Count.ToString();
		// Activity data is keyed by type times 100 plus difficulty, so type value 2 with
		// difficulty 3 looks up 203; if nothing is found, the label keeps its old text.
		ActivityStoreData activityD = GameData.instance.myPlayer.getActivityStoreDataByType((int)_data.dunType * 100 + _data.difficulty);
		if (activityD!= null)
		{
			int sum  = activityD.rewardTime;
			_rewardTime.text = sum.ToString() + string.Empty;
		}
		
		TransformUtil.destroyAllChild(_grid.transform);
		for (int i = 0 ; i < teams.Count; i ++)
		{
			GameObject icon = NGUITools.AddChild(_grid.gameObject,_icon);
			icon.SetActive(true);
			TeamRoomIcon ic = new TeamRoomIcon(icon.transform);
			ic.onClick = iconClick;
			ic.update(teams[i]);
			
		}
		resetView();
	}
	
	private void resetView()
	{
		_grid.Reposition();
		_view.ResetPosition();
	}
	
	private void iconClick(TeamRoomIcon icon)
	{
		// This check uses the password string, while quick enter uses isPassword.
		if (string.IsNullOrEmpty(icon.data.password))
		{
			NetManager.instance.sendProtoParams(1105,icon.data.teamID);
		} else 
		{
			UIManager.instance.loadWindow("pre_ui_team_psd",icon.data,null,null,true,true,0.5f,3);
		}
	}
	
	public static string getDungeonTypeName(DungeonType type)
	{
		if (type == DungeonType.DefDungeon)
		{
			return "守卫水晶";
		} else if (type == DungeonType.StrikeDungeon)
		{
			return "精英突袭";
		} else if (type == DungeonType.TeamBattle)
		{
			return "组队副本";
		}
		// Any dungeon type other than these three gets an empty name.
		return string.Empty;
	}
}

public class TeamRoomUIData 
{
	public DungeonType dunType;
	public int difficulty;

	public TeamRoomUIData(DungeonType t,int diffLv)
	{
		dunType = t;
		difficulty = diffLv;
	}
}
