/*
 * Handles guild responses from the server: regist binds each proto id to a static handler, and
 * each handler reads the DynamicObj payload, updates the local player's guild state on
 * GameData.instance.myPlayer.role and reports the outcome through MvcEventDispatcher, a tooltip or
 * a message box. Handlers that change membership all dispatch the single "guild_apply_ok" event,
 * and listeners tell them apart by the first element of its object array. The createState flag
 * links two handlers: guildCreateOk sets it before sending proto 1447, and the next guildGetInfo
 * clears it and opens the guild main window instead of dispatching "guild_base_info".
 */
using System;
using System.Collections.Generic;

public class GuildProtoHandler
{
    /// <summary>
    /// Set only by guildCreateOk and cleared only by guildGetInfo, so one successful create changes
    /// exactly the next guildGetInfo call, whatever caused that call.
    /// </summary>
    static bool createState = false;

    /// <summary>
    /// Called from HandlerRegister.register. Each proto id here is bound to one handler of this
    /// class.
    /// </summary>
    public static void regist()
    {
        NetManager.instance.registProtoCallback(1448u, new NetManager.HandlProtoDelegate(guildGetInfo));
        NetManager.instance.registProtoCallback(1449u, new NetManager.HandlProtoDelegate(guildGetInfoError));
        NetManager.instance.registProtoCallback(1451u, new NetManager.HandlProtoDelegate(guildGetMemberInfo));
        NetManager.instance.registProtoCallback(1458u, new NetManager.HandlProtoDelegate(guildSetPowerOk));
        NetManager.instance.registProtoCallback(1459u, new NetManager.HandlProtoDelegate(guildSetPowerError));
        NetManager.instance.registProtoCallback(1442u, new NetManager.HandlProtoDelegate(guildList));
        NetManager.instance.registProtoCallback(1463u, new NetManager.HandlProtoDelegate(guildCreateOk));
        NetManager.instance.registProtoCallback(1464u, new NetManager.HandlProtoDelegate(guildCreateError));
        NetManager.instance.registProtoCallback(1454u, new NetManager.HandlProtoDelegate(guildApplyList));
        NetManager.instance.registProtoCallback(1445u, new NetManager.HandlProtoDelegate(guildRequestSendOk));
        NetManager.instance.registProtoCallback(1444u, new NetManager.HandlProtoDelegate(guildRequestSendError));
        NetManager.instance.registProtoCallback(1466u, new NetManager.HandlProtoDelegate(guildRefuseOk));
        NetManager.instance.registProtoCallback(1465u, new NetManager.HandlProtoDelegate(guildAcceptOk));
        NetManager.instance.registProtoCallback(1453u, new NetManager.HandlProtoDelegate(acceptError));
        NetManager.instance.registProtoCallback(1461u, new NetManager.HandlProtoDelegate(guildKickOk));
        NetManager.instance.registProtoCallback(1467u, new NetManager.HandlProtoDelegate(guildKickError));
        NetManager.instance.registProtoCallback(1470u, new NetManager.HandlProtoDelegate(guildExitOk));
        NetManager.instance.registProtoCallback(1471u, new NetManager.HandlProtoDelegate(guildExitError));
        NetManager.instance.registProtoCallback(1473u, new NetManager.HandlProtoDelegate(noticeEditOk));
        NetManager.instance.registProtoCallback(1474u, new NetManager.HandlProtoDelegate(noticeEditError));
        NetManager.instance.registProtoCallback(1446u, new NetManager.HandlProtoDelegate(guildJoinOk));
        NetManager.instance.registProtoCallback(1468u, new NetManager.HandlProtoDelegate(guildFireOk));
    }

    static void guildList(DynamicObj obj)
    {
        // The guild entries arrive under the "count" key. If that key is missing or is not a
        // DynamicObj[], the as cast gives null and list.Length throws.
        DynamicObj[] list = obj["count"] as DynamicObj[];
        List<GuildData> sList = new List<GuildData>();
        for (int i = 0; i < list.Length; i++)
        {
            sList.Add(new GuildData(Convert.ToInt32(list[i]["id"]), list[i]["name"].ToString(), Convert.ToInt32(list[i]["lv"]), Convert.ToInt32(list[i]["num"]), Convert.ToInt32(list[i]["leader_id"]), list[i]["leader"].ToString(), list[i]["notice"].ToString()
                , Convert.ToInt32(list[i]["applyed"])));
        }

        // One GuildData is built per entry, in server order. The list is dispatched as it is, even
        // when it is empty.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("all_guild_list", sList));
    }

    static void noticeEditOk(DynamicObj obj)
    {
         MvcEventDispatcher.instance.dispatch(new EventSimpleParam("notice_edit_ok", null));
    }

    static void noticeEditError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("修改失败");
    }

    static void guildExitOk(DynamicObj obj)
    {
        // Exit reuses "guild_apply_ok" with code 3. The other codes in this class are 0 accept, 1
        // kick, 2 set power, 5 fired and 6 refuse, so listeners must branch on element 0.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guild_apply_ok", new object[] { 3, 0 }));
    }

    static void guildExitError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("退出公会失败");
    }

    static void guildCreateOk(DynamicObj obj)
    {
        int guildId = Convert.ToInt32(obj["guild_id"]);
        // GuildId is set before the event, so listeners of "create_guild_ok" already see the new
        // id.
        GameData.instance.myPlayer.role.GuildId = guildId;

        // Set before 1447 is sent, so the flag is already true when the next guildGetInfo runs.
        createState = true;
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("create_guild_ok", null));
        // Requests proto 1447 with the new guild id. guildJoinOk sends the same request after the
        // player joins.
        NetManager.instance.sendProtoParams(1447u, new object[] { guildId });
    }

    /// <summary>
    /// 通知自己的审请通过
    /// </summary>
    static void guildJoinOk(DynamicObj obj)
    {
		// The handler does nothing unless GameModeController.curState is 3 and
		// SysProtoHandler.isLogined is true. guildFireOk uses the same guard, and when the guard
		// fails the role's GuildId stays as it was.
		if(GameModeController.curState != 3 || !SysProtoHandler.isLogined)
		{
			return;
		}
		
        int guildId = Convert.ToInt32(obj["guild_id"]);
        MessageBoxManager.instance.addMes("恭喜，你已成功加入公会", null);
        GameData.instance.myPlayer.role.GuildId = guildId;

        // createState is not touched here. Unless a create is still pending, the following
        // guildGetInfo dispatches "guild_base_info" rather than opening the window.
        NetManager.instance.sendProtoParams(1447u, new object[] { guildId });
    }

    static void guildAcceptOk(DynamicObj obj)
    {
        int uid = Convert.ToInt32(obj["uid"]);

        // Adjusts the member count through setNum(true), and guildKickOk calls setNum(false).
        // curGuildData must already be set by guildGetInfo; if it is null, this line throws.
        GameData.instance.myPlayer.role.curGuildData.setNum(true);

        // Code 0 at element 0, with the accepted applicant's uid at element 1.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guild_apply_ok", new Object[] { 0, uid }));
    }

    static void guildRefuseOk(DynamicObj obj)
    {
        int uid = Convert.ToInt32(obj["uid"]);

        // Refusing an applicant leaves the member count unchanged and reports code 6 with that
        // applicant's uid.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guild_apply_ok", new Object[] { 6, uid }));
    }

    static void acceptError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("请稍候再试");
    }

    static void guildCreateError(DynamicObj obj)
    {
       
    }

    static void guildKickError(DynamicObj obj)
    {
       
    }

    static void guildKickOk(DynamicObj obj)
    {
        int uid = Convert.ToInt32(obj["uid"]);


        GameData.instance.myPlayer.role.curGuildData.setNum(false);


        // Code 1 with the uid of the kicked member, after the member count has gone down.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guild_apply_ok", new Object[] { 1, uid }));
    }

    /// <summary>
    /// 通知踢出
    /// </summary>
    static void guildFireOk(DynamicObj obj)
    {
		if(GameModeController.curState != 3 || !SysProtoHandler.isLogined)
		{
			return;
		}
		
        MessageBoxManager.instance.addMes("抱歉，你已被踢出公会", null);
        // Clears both the id and the cached GuildData, so later code sees the player as having no
        // guild. guildGetInfoError also nulls curGuildData but keeps GuildId.
        GameData.instance.myPlayer.role.GuildId = 0;
        GameData.instance.myPlayer.role.curGuildData = null;

        // Code 5. Element 1 is 0 because no other member is involved.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guild_apply_ok", new Object[] { 5, 0 }));
    }

    static void guildSetPowerOk(DynamicObj obj)
    {
        int uid = Convert.ToInt32(obj["uid"]);
        int type = Convert.ToInt32(obj["type"]);

        // A power change carries three elements: code 2, the member uid and the "type" value from
        // the payload.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guild_apply_ok", new Object[] { 2, uid, type }));
    }

    static void guildSetPowerError(DynamicObj obj)
    {
        
    }

    static void guildApplyList(DynamicObj obj)
    {
        DynamicObj[] list = obj["count"] as DynamicObj[];
        List<GuildPlayerData> sList = new List<GuildPlayerData>();
        for (int i = 0; i < list.Length; i++)
        {
            // The server sends no contribution, online state or type for applicants, so fixed
            // values 0, 1 and 0 fill those slots. guildGetMemberInfo passes the real contribute,
            // online_state and type values in the same positions.
            sList.Add(new GuildPlayerData(Convert.ToInt32(list[i]["id"]), Convert.ToInt32(list[i]["role_id"]), list[i]["name"].ToString(), Convert.ToInt32(list[i]["lv"]),
                Convert.ToInt32(list[i]["power"]), 0, 1, 0));
        }

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guild_apply_list", sList));
    }

    static void guildRequestSendOk(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("申请成功");
    }

    static void guildRequestSendError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("已提交入会申请");
    }

    static void guildGetInfo(DynamicObj obj)
    {
        // Replaces curGuildData with a new GuildData. This constructor takes leader and master as
        // strings, plus resource and my_contrib, which differs from the one used in guildList.
        GameData.instance.myPlayer.role.curGuildData = new GuildData(Convert.ToInt32(obj["id"])
            , obj["name"].ToString(), Convert.ToInt32(obj["lv"]), Convert.ToInt32(obj["num"]), obj["leader"].ToString(), obj["master"].ToString(), obj["notice"].ToString(),
            Convert.ToInt32(obj["resource"]), Convert.ToInt32(obj["my_contrib"]));

        // Example: right after guildCreateOk, createState is true, so this call resets it and
        // loads "pre_ui_union_main". Any later call only dispatches "guild_base_info".
        if (createState)
        {
            createState = false;
            UIManager.instance.loadWindow("pre_ui_union_main", null, null, null, true, true, 0.5f, 3);
        }
        else
        {
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guild_base_info", null));
        }
    }

    static void guildGetInfoError(DynamicObj obj)
    {
        GameData.instance.myPlayer.role.curGuildData = null;
    }

    static void guildGetMemberInfo(DynamicObj obj)
    {
        // Same "count" rule as guildList. Each member entry must also provide contribute,
        // online_state and type.
        DynamicObj[] list = obj["count"] as DynamicObj[];
        List<GuildPlayerData> sList = new List<GuildPlayerData>();
        for (int i = 0; i < list.Length; i++)
        {
            sList.Add(new GuildPlayerData(Convert.ToInt32(list[i]["id"]), Convert.ToInt32(list[i]["role_id"]), list[i]["name"].ToString(), Convert.ToInt32(list[i]["lv"]),
                Convert.ToInt32(list[i]["power"]), Convert.ToInt32(list[i]["contribute"]), Convert.ToInt32(list[i]["online_state"]), Convert.ToInt32(list[i]["type"])));
        }

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guild_member_info", sList));
    }
}
