/*
 * Turns server replies about teams into client state. regist binds handler methods to message ids
 * on NetManager, and each bound handler reads fields from the DynamicObj it receives. Most
 * handlers update the shared PlayerTeamData under GameData.instance.myPlayer, then dispatch an MVC
 * event so views refresh, or show a tooltip; that data holds teamList, the teams known to the
 * player, and curTeam, the team the player is in. list and teamDismissHandler keep teamList keyed
 * by teamID through getIndexOfTeamID, while teamInfo, readyStarOK and kickOK rewrite curTeam's
 * slot arrays roleOrHero and readyState in place. regist has to run before these replies arrive.
 */
using System;

public class TeamProtoHandler
{
	/// <summary>
	/// Slot count of a team: it sizes the PlayerTeam built in createOK and list and bounds the
	/// slot-clearing loop in teamInfo.
	/// </summary>
	public static int TeamTotalNum = 4;

	/// <summary>
	/// Reason codes that come with a failed join; joinError maps them to messages.
	/// </summary>
	private const int REASON_NOT_EXIST = 0;
	private const int REASON_LV_LOWER = 1;
	private const int REASON_TEAM_FULL = 2;
	private const int REASON_PLAYING = 3;
	private const int REASON_HAS_TEAM = 4;

	/// <summary>
	/// The handlers are private and are reached only through these registrations, so this must be
	/// called once before the server sends team replies.
	/// </summary>
	public static void regist()
	{
		NetManager.instance.registProtoCallback(1102, createOK);
		NetManager.instance.registProtoCallback(1104, list);
		NetManager.instance.registProtoCallback(1107, teamInfo);
		NetManager.instance.registProtoCallback(1106, joinOK);
		NetManager.instance.registProtoCallback(1109, joinError);
		NetManager.instance.registProtoCallback(1110, exitOK);
		NetManager.instance.registProtoCallback(1111, exitError);
		NetManager.instance.registProtoCallback(1113, readyStarOK);
		NetManager.instance.registProtoCallback(1114, readyError);
		NetManager.instance.registProtoCallback(1116, starGameOK);
		NetManager.instance.registProtoCallback(1120, starGameError);
		NetManager.instance.registProtoCallback(1118, kickOK);
		NetManager.instance.registProtoCallback(1119, kickError);
		NetManager.instance.registProtoCallback(1122, setPsdOK);
		NetManager.instance.registProtoCallback(1123, setPsdError);
		NetManager.instance.registProtoCallback(1116, starOK);
		NetManager.instance.registProtoCallback(1125, changeTargetOK);
		NetManager.instance.registProtoCallback(1126, changeTargetError);
		NetManager.instance.registProtoCallback(1127, teamDismissHandler);

		NetManager.instance.registProtoCallback(1133, nameOK);
		NetManager.instance.registProtoCallback(1134, nameFail);

		NetManager.instance.registProtoCallback(1136, changeOwnerOK);
		NetManager.instance.registProtoCallback(1137, changeOwnerFail);
	}

	private static void changeOwnerOK(DynamicObj msg)
	{
		ToolTipManager.instance.showNormalMes("转让成功");
	}

	private static void changeOwnerFail(DynamicObj msg)
	{
		ToolTipManager.instance.showNormalMes("转让失败");
	}

	private static void nameOK(DynamicObj msg)
	{
		string name = Convert.ToString(msg["name"]);
		int tid = ConvertTry.toInt32(msg["team_id"]);
		// The new name goes both into the listed team and into curTeam, because they can be
		// different objects; the team createOK builds, for example, is never added to teamList.
		if (GameData.instance.myPlayer.teamData.getTeam(tid) != null)
		{
			GameData.instance.myPlayer.teamData.getTeam(tid).hName = name;
		}
		if(GameData.instance.myPlayer.teamData.curTeam != null && GameData.instance.myPlayer.teamData.curTeam.teamID == tid)
		{
			GameData.instance.myPlayer.teamData.curTeam.hName = name;
		}
		ToolTipManager.instance.showNormalMes("改名成功");
		MvcEventDispatcher.instance.dispatch(new EventBase("team_name_change"));
	}

	private static void nameFail(DynamicObj msg)
	{
		ToolTipManager.instance.showNormalMes("改名失败");
	}

	private static void createOK(DynamicObj msg)
	{
		int type = Convert.ToInt32(msg["type"]);
		int teamid = Convert.ToInt32(msg["teamid"]);
		int difficulty = Convert.ToInt32(msg["step"]);
		int lv = Convert.ToInt32(msg["lv"]);
		string name = Convert.ToString(msg["name"]);

		GameData.instance.myPlayer.teamData.curDungeonType = type;

		// The creator becomes owner, with member count 0, TeamTotalNum slots and no password flag
		// yet; slot 0 then gets the player's role, marked ready.
		PlayerTeam pt = new PlayerTeam(teamid, GameData.instance.myPlayer.id, lv, name, 0, TeamTotalNum, type, difficulty, 0, string.Empty, GameData.instance.myPlayer.face);
		pt.roleOrHero[0] = GameData.instance.myPlayer.role;
		pt.readyState[0] = true;
		GameData.instance.myPlayer.teamData.curTeam = pt;
		// The password is whatever TeamRoomUI.psd holds when the reply arrives; a non-empty one is
		// sent with id 1121 only now, after the server has created the team.
		pt.password = TeamRoomUI.psd;
		pt.isPassword = string.IsNullOrEmpty(TeamRoomUI.psd) ? 0 : 1;
		if (pt.isPassword == 1)
		{
			NetManager.instance.sendProtoParams(1121, pt.password);
		}
		// The detail window opens only in the city state; elsewhere the team is recorded with no
		// UI.
		if (GameModeController.curState == GameState.inCity)
		{
			UIManager.instance.loadWindow("pre_ui_team_detail", difficulty);
		}
	}

	private static void list(DynamicObj msg)
	{
		// Merges the reply into teamList by teamID: unknown ids are appended, known ones are
		// replaced by a fresh PlayerTeam and raise team_info_changed with the id. Teams missing
		// from the reply stay in teamList.
		DynamicObj[] list = msg["count"] as DynamicObj[];
		PlayerTeamData teamdata = GameData.instance.myPlayer.teamData;
		for (int i = 0; i < list.Length; i++)
		{
			int type = Convert.ToInt32(list[i]["type"]);
			int teamid = Convert.ToInt32(list[i]["teamid"]);
			int difficulty = Convert.ToInt32(list[i]["step"]);
			int owner = Convert.ToInt32(list[i]["ownerid"]);
			string name = (string)list[i]["team_name"];
			int lv = Convert.ToInt32(list[i]["team_lv"]);
			int faceid = Convert.ToInt32(list[i]["face_id"]);
			int memNum = Convert.ToInt32(list[i]["member_num"]);
			string psd = (string)list[i]["password"];
			int teamstate = Convert.ToInt32(list[i]["state"]);

			// A team counts as password-protected when its password string is non-empty.
			PlayerTeam pt = new PlayerTeam(teamid, owner, lv, name, memNum, TeamProtoHandler.TeamTotalNum, type, difficulty, string.IsNullOrEmpty(psd) ? 0 : 1, psd, faceid);
			pt.state = teamstate;
			int index = getIndexOfTeamID(teamid);
			if (index < 0)
			{
				teamdata.teamList.Add(pt);
			}
			else
			{
				teamdata.teamList[index] = pt;
				MvcEventDispatcher.instance.dispatch(new EventSimpleParam("team_info_changed", teamid));
			}

			if (GameData.instance.myPlayer.teamData.curTeam != null)
			{
				// For the player's own team, the new object takes curTeam's slot arrays and hName,
				// which this reply doesn't carry, then becomes curTeam, so curTeam and the
				// teamList entry are the same object afterwards.
				if (GameData.instance.myPlayer.teamData.curTeam.teamID == teamid)
				{
					bool[] readyState = GameData.instance.myPlayer.teamData.curTeam.readyState;
					System.Object[] copyarr = GameData.instance.myPlayer.teamData.curTeam.roleOrHero;
					string cname = GameData.instance.myPlayer.teamData.curTeam.hName;
					pt.readyState = readyState;
					pt.roleOrHero = copyarr;
					pt.hName = cname;
					GameData.instance.myPlayer.teamData.curTeam = pt;
				}
			}
		}
		// Listeners subscribe by this exact event string.
		MvcEventDispatcher.instance.dispatch(new EventBase("team_lsit_fresh"));
	}

	private static void teamInfo(DynamicObj msg)
	{
		int type = Convert.ToInt32(msg["type"]);
		int difficulty = Convert.ToInt32(msg["step"]);
		DynamicObj[] list = msg["count"] as DynamicObj[];
		PlayerTeam pt = GameData.instance.myPlayer.teamData.curTeam;
		// Ignored when the player has no curTeam.
		if (pt == null)
		{
			return;
		}
		pt.difficulty = difficulty;
		// Every slot is emptied first, so members missing from the reply disappear; readyState is
		// left as it is for slots the reply doesn't fill.
		for (int i = 0; i < TeamTotalNum; i++)
		{
			pt.roleOrHero[i] = null;
		}
		for (int i = 0; i < list.Length; i++)
		{
			{
				// pos is 1-based: a member with pos 3 lands in roleOrHero[2] and readyState[2].
				int pos = Convert.ToInt32(list[i]["pos"]);
				int rtype = Convert.ToInt32(list[i]["rtype"]);
				int heroid = Convert.ToInt32(list[i]["heroid"]);
				int roleid = Convert.ToInt32(list[i]["role_id"]);
				string rname = (string)list[i]["name"];
				int lv = Convert.ToInt32(list[i]["lv"]);
				int readystate = Convert.ToInt32(list[i]["state"]);
				int power = Convert.ToInt32(list[i]["power"]);
				bool isOwner = false;
				// rtype 1 builds a PlayerRoleData from the role config and the reply fields; any
				// other rtype builds a HeroData from heroid, with the power the server reports.
				if (rtype == 1)
				{
					PlayerRoleData pr = new PlayerRoleData();
					pr.roleConfig = GameData.instance.configData.getRole(roleid);
					pr.lv = lv;
					pr.rName = rname;
					pr.rid = heroid;
					pt.roleOrHero[pos - 1] = pr;
					// The owner is found by comparing heroid, stored as rid, with pt.ownid, so
					// only role entries can be the owner.
					isOwner = heroid == pt.ownid;
					pr.otherFightPowFromSvr = power;
				}
				else
				{
					HeroData hd = new HeroData(heroid, 1, 1, heroid, 0, 0, 0, 0);
					hd.serverFightPower = power;
					pt.roleOrHero[pos - 1] = hd;
				}
				// The owner's slot counts as ready whatever state is sent; the others are ready
				// only when state is 1.
				pt.readyState[pos - 1] = readystate == 1 || isOwner;
			}
		}
		MvcEventDispatcher.instance.dispatch(new EventBase("team_player_fresh"));
		if (GameModeController.curState == GameState.inCity)
		{
			UIManager.instance.loadWindow("pre_ui_team_detail", difficulty);
		}
	}

	private static void joinOK(DynamicObj msg)
	{
		int type = Convert.ToInt32(msg["type"]);
		int teamid = Convert.ToInt32(msg["teamid"]);

		// curTeam becomes the listed object when teamList has this id; otherwise it is a
		// placeholder holding only teamid, type and 4 slots.
		PlayerTeam pt = GameData.instance.myPlayer.teamData.getTeam(teamid);
		GameData.instance.myPlayer.teamData.curTeam = pt;
		if (pt == null)
		{
			GameData.instance.myPlayer.teamData.curTeam = new PlayerTeam(teamid, 0, 0, string.Empty, 0, 4, type, 0, 0, string.Empty, 0);
		}
	}

	private static void joinError(DynamicObj msg)
	{
		// An unknown reason code leaves errmsg as string.Empty, and that is still passed to the
		// tooltip.
		int reason = ConvertTry.toInt32(msg["reason"]);
		string errmsg = string.Empty;
		switch (reason)
		{
			case REASON_NOT_EXIST:
				errmsg = "队伍已不存在";
				break;
			case REASON_LV_LOWER:
				errmsg = "等级达不到队伍要求";
				break;
			case REASON_TEAM_FULL:
				errmsg = "队伍已满人";
				break;
			case REASON_PLAYING:
				errmsg = "队伍游戏中";
				break;
			case REASON_HAS_TEAM:
				errmsg = "你已在别的队伍";
				break;
			default:
				break;
		}
		ToolTipManager.instance.showNormalMes(errmsg);
	}

	private static void exitOK(DynamicObj msg)
	{
		// Only closes the detail window; curTeam is not cleared here.
		UIManager.instance.closeWindow("pre_ui_team_detail");
	}

	private static void exitError(DynamicObj msg)
	{
		ToolTipManager.instance.showNormalMes("退出失败");
	}

	private static void readyStarOK(DynamicObj msg)
	{
		int rid = Convert.ToInt32(msg["uid"]);
		int state = Convert.ToInt32(msg["state"]);
		PlayerTeam pt = GameData.instance.myPlayer.teamData.curTeam;
		if (pt == null)
		{
			return;
		}
		// uid is matched against rid for player roles and against id for heroes. The first
		// matching slot becomes ready when state is 1 and not ready for any other value. With no
		// match nothing changes, but the refresh still fires.
		for (int i = 0; i < pt.roleOrHero.Length; i++)
		{
			if (pt.roleOrHero[i] != null)
			{
				if (pt.roleOrHero[i] is PlayerRoleData && (pt.roleOrHero[i] as PlayerRoleData).rid == rid)
				{
					pt.readyState[i] = state == 1;
					break;
				}
				else if (pt.roleOrHero[i] is HeroData && (pt.roleOrHero[i] as HeroData).id == rid)
				{
					pt.readyState[i] = state == 1;
					break;
				}
			}
		}
		MvcEventDispatcher.instance.dispatch(new EventBase("team_player_fresh"));
	}

	private static void readyError(DynamicObj msg)
	{
		ToolTipManager.instance.showNormalMes("准备失败");
	}

	private static void starGameOK(DynamicObj msg)
	{
		PlayerTeam pt = GameData.instance.myPlayer.teamData.curTeam;
		// After a successful start, every ready flag of curTeam is cleared.
		for (int i = 0; i < pt.readyState.Length; i++)
		{
			pt.readyState[i] = false;
		}
	}

	private static void starGameError(DynamicObj msg)
	{
		ToolTipManager.instance.showNormalMes("开始失败");
	}

	private static void kickOK(DynamicObj msg)
	{
		int rid = Convert.ToInt32(msg["uid"]);
		PlayerTeam pt = GameData.instance.myPlayer.teamData.curTeam;
		if (pt == null)
		{
			return;
		}
		bool isMe = false;
		// Empties the slot whose role rid or hero id equals uid; that slot's readyState is left
		// untouched.
		for (int i = 0; i < pt.roleOrHero.Length; i++)
		{
			if (pt.roleOrHero[i] != null)
			{
				if (pt.roleOrHero[i] is PlayerRoleData && (pt.roleOrHero[i] as PlayerRoleData).rid == rid)
				{
					pt.roleOrHero[i] = null;
					// isMe can be set only by a player-role slot whose rid is the local player's
					// id; then the window closes and curTeam is dropped, and a message box is
					// queued if the player is in the city.
					if (rid == GameData.instance.myPlayer.id)
					{
						isMe = true;
					}
					break;
				}
				else if (pt.roleOrHero[i] is HeroData && (pt.roleOrHero[i] as HeroData).id == rid)
				{
					pt.roleOrHero[i] = null;
					break;
				}
			}
		}
		if (isMe)
		{
			UIManager.instance.closeWindow("pre_ui_team_detail");
			GameData.instance.myPlayer.teamData.curTeam = null;
			if (GameModeController.curState == GameState.inCity)
			{
				MessageBoxManager.instance.addMes("你已被踢出");
			}
		}
		MvcEventDispatcher.instance.dispatch(new EventBase("team_player_fresh"));
	}

	private static void kickError(DynamicObj msg)
	{
		ToolTipManager.instance.showNormalMes("踢人失败");
	}

	private static void setPsdOK(DynamicObj msg)
	{

	}

	private static void setPsdError(DynamicObj msg)
	{
		ToolTipManager.instance.showNormalMes("设置密码失败");
	}

	private static void starOK(DynamicObj msg)
	{
		// The dungeon type picks the entry path: 11 dispatches enter_dungeon at once, 14 first
		// turns curTeam.difficulty into a dungeon id through the team-dungeon config, and other
		// types do nothing.
		int dunType = GameData.instance.myPlayer.teamData.curTeam.dungeonType;
		if (dunType == 11)
		{
			MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] { "type" }, new object[] { 11 }));
		}
		if (dunType == 14)
		{
			int normalId = GameData.instance.myPlayer.teamData.curTeam.difficulty;
			int instanceId = GameData.instance.configData.getTeamDungeonConfigByDifficulty(normalId).dunID;
			// The controller is configured before the enter event is dispatched.
			TeamDungeonController.instance.initConfig(instanceId);
			MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] { "type" }, new object[] { 14 }));
		}
	}

	private static void changeTargetOK(DynamicObj obj)
	{
		int dungeonType = Convert.ToInt32(obj["type"]);
		int difficulty = Convert.ToInt32(obj["step"]);
		PlayerTeam pt = GameData.instance.myPlayer.teamData.curTeam;
		pt.difficulty = difficulty;
		pt.dungeonType = dungeonType;
		// Only members other than the leader get the message box.
		if (!TeamDetail.isTeamLeaderMe())
		{
			MessageBoxManager.instance.addMes("队长已更改目标");
		}
		MvcEventDispatcher.instance.dispatch(new EventBase("team_target_changed"));
	}

	private static void changeTargetError(DynamicObj obj)
	{
		// Even on failure, curTeam takes the type and step carried by the reply.
		int dungeonType = Convert.ToInt32(obj["type"]);
		int difficulty = Convert.ToInt32(obj["step"]);
		PlayerTeam pt = GameData.instance.myPlayer.teamData.curTeam;
		pt.difficulty = difficulty;
		pt.dungeonType = dungeonType;
		ToolTipManager.instance.showNormalMes("更换目标失败");
	}

	private static void teamDismissHandler(DynamicObj obj)
	{
		int team_id = Convert.ToInt32(obj["team_id"]);
		// team_dismiss goes out before any state changes, so listeners still see the team in
		// teamList and, if it is the player's, in curTeam.
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("team_dismiss", team_id));
		if (GameData.instance.myPlayer.teamData.curTeam != null)
		{
			if (GameData.instance.myPlayer.teamData.curTeam.teamID == team_id)
			{
				// Team windows close and curTeam is cleared only when the dismissed team is the
				// player's own.
				UIManager.instance.closeWindow("pre_ui_team_detail");
				UIManager.instance.closeWindow("pre_ui_team_friend");
				ToolTipManager.instance.showNormalMes("队伍已解散");
				GameData.instance.myPlayer.teamData.curTeam = null;
			}
		}

		// The team then leaves teamList if it is listed; the list refresh fires either way.
		int index = getIndexOfTeamID(team_id);
		if (index > -1)
		{
			GameData.instance.myPlayer.teamData.teamList.RemoveAt(index);
		}
		MvcEventDispatcher.instance.dispatch(new EventBase("team_lsit_fresh"));
	}

	/// <summary>
	/// Linear scan for the first teamList entry with this teamID; returns -1 when none matches.
	/// </summary>
	private static int getIndexOfTeamID(int teamid)
	{
		for (int i = 0; i < GameData.instance.myPlayer.teamData.teamList.Count; i++)
		{
			if (GameData.instance.myPlayer.teamData.teamList[i].teamID == teamid)
				return i;
		}
		return -1;
	}
}
