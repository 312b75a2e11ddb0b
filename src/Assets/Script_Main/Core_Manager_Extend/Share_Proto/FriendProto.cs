/*
 * Binds friend-related server messages to handlers that fill the lists in myPlayer.friendMan and
 * announce changes through the friend_info event. The string constants are that event's payload
 * and tell listeners which list or action changed. List replies for friends, applications and
 * search results first clear their list and then add one entry per record in count, so each reply
 * replaces the previous contents. Replies without data only show a tooltip or fire friend_info
 * with their constant.
 */
using System;

public class FriendProtoHandler
{
    /// <summary>
    /// Payload values for friend_info, so a single listener can branch on what changed; Other is
    /// sent only when the application list comes back empty.
    /// </summary>
    public const string Friend = "0";				//当前好友
    public const string AddFriend = "1";				//添加好友
    public const string AgreeOk = "2";				//接受请求
    public const string RefuseOk = "3";				//拒绝请求
    public const string DelFriend = "4";				//删除好友
    public const string Apply = "5";				//好友申请
    public const string FindResults = "6";				//搜索好友
    public const string Other = "7";
    static public void regist()
    {
        NetManager.instance.registProtoCallback(682, FriendMsg);//好友列表
        NetManager.instance.registProtoCallback(686, AddFriendMsg);//添加好友
        NetManager.instance.registProtoCallback(687, AgreeOkMsg);//同意请求
        NetManager.instance.registProtoCallback(688, RefuseOkMsg);//拒绝请求
        NetManager.instance.registProtoCallback(689, OffLineMsg);//好友不在线
        NetManager.instance.registProtoCallback(691, ApplyMsg);//好友申请
        NetManager.instance.registProtoCallback(693, FindResult);//搜索好友
        NetManager.instance.registProtoCallback(694, AlreadyFriend);//已经是好友
        NetManager.instance.registProtoCallback(697, DelFriendMsg);//删除好友
		NetManager.instance.registProtoCallback(695, ApplyFull);	//超出请求上线
    }

    static public void FriendMsg(DynamicObj obj)
    {
        // Cleared first so the reply replaces the whole list; an empty count leaves the list empty
        // and the event still fires.
        GameData.instance.myPlayer.friendMan.clearFirends();
        DynamicObj[] countData = obj["count"] as DynamicObj[];
        foreach (DynamicObj newobj in countData)
        {
            int uid = Convert.ToInt32(newobj["uid"]);
            int face = Convert.ToInt32(newobj["face"]);
            string name = newobj["name"].ToString();
            int lv = Convert.ToInt32(newobj["lv"]);
            int viplv = Convert.ToInt32(newobj["viplv"]);
            int power = Convert.ToInt32(newobj["power"]);
            // Any non-zero online_state counts as online, only 0 as offline.
            bool online_state = Convert.ToInt32(newobj["online_state"]) == 0 ? false : true;
            // This is an unboxing cast, so the value must already be a boxed uint or it throws,
            // unlike the Convert.ToInt32 calls that accept other numeric types.
            uint last_online = (uint)newobj["last_online"];
            GameData.instance.myPlayer.friendMan.addFriendData(uid, name, face, online_state, power, lv, viplv, last_online);
        }
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("friend_info", Friend));
    }

	static public void ApplyFull(DynamicObj obj)
	{
		ToolTipManager.instance.showNormalMes("申请的好友数量过多！");
	}
    static public void AddFriendMsg(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("请求发送成功！");
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("friend_info", AddFriend));
    }

    static public void AgreeOkMsg(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("friend_info", AgreeOk));
    }

    static public void RefuseOkMsg(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("friend_info", RefuseOk));
    }

    static public void DelFriendMsg(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("friend_info", DelFriend));
    }

    static public void OffLineMsg(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("对方不在线！");
    }
    static public void AlreadyFriend(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("对方已经是您的好友！");
    }

    static public void ApplyMsg(DynamicObj obj)
    {
		// Cleared even when the reply is empty, so an empty reply removes every pending
		// application before Other is sent.
		GameData.instance.myPlayer.friendMan.clearApply();
        DynamicObj[] countData = obj["count"] as DynamicObj[];
		if(countData.Length > 0)
		{
	        for (int i = 0; i < countData.Length; i++)
	        {
	            DynamicObj newobj = countData[i];
	            int uid = Convert.ToInt32(newobj["uid"]);
	            string name = newobj["name"].ToString();
	            int face = Convert.ToInt32(newobj["face"]);
	            int lv = Convert.ToInt32(newobj["lv"]);
	            int power = Convert.ToInt32(newobj["power"]);
	            int vip = Convert.ToInt32(newobj["viplv"]);
	            // Applications carry no online state or last-online time, so false and 0 fill
	            // those parameters.
	            GameData.instance.myPlayer.friendMan.addApply(uid, name, face, false, power, lv,vip,0);
	        }
	        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("friend_info", Apply));
		}
		else
		{
			MvcEventDispatcher.instance.dispatch(new EventSimpleParam("friend_info", Other));
		}
    }

    static public void FindResult(DynamicObj obj)
    {
        // Old results are cleared before the count is checked, so an empty search empties the list
        // and shows the not-found tooltip instead of firing an event.
        GameData.instance.myPlayer.friendMan.clearFind();
        DynamicObj[] countData = obj["count"] as DynamicObj[];
        if (countData.Length > 0)
        {
            for (int i = 0; i < countData.Length; i++)
            {
                DynamicObj newobj = countData[i];
                int uid = Convert.ToInt32(newobj["uid"]);
                string name = newobj["name"].ToString();
                int face = Convert.ToInt32(newobj["face"]);
                int lv = Convert.ToInt32(newobj["lv"]);
                int power = Convert.ToInt32(newobj["power"]);
                int vip = Convert.ToInt32(newobj["viplv"]);
                // Search results, like applications, get offline state and a last-online time of
                // 0.
                GameData.instance.myPlayer.friendMan.addFindFriendData(uid, name, face, false, power, lv,vip, 0);
            }
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("friend_info", FindResults));
        }
        else
        {
            ToolTipManager.instance.showNormalMes("没有找到匹配的玩家！");
        }
    }

}
