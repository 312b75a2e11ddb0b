/*
 * Turns chat messages from the server into PlayerChatData entries, kept per channel in
 * GameData.instance.myPlayer.ChatData, and announces them with "chat_change" events. World, guild
 * and other channels arrive as lists and share optionByList with channel keys 0, 1 and 2; team
 * chat arrives as a single message under key 3. Before an entry is stored, ChatUI.checkContains
 * tests it against its channel's list so that repeats are skipped. List entries that carry a team
 * invitation link are moved by CheckLinkContent and SendTeamChat into the world channel as a
 * system team entry.
 */
using System.Collections.Generic;
using System;
/// <summary>
/// Chat协议处理
/// </summary>
public class ChatProtoHandler
{
    public static void regist()
    {
        NetManager.instance.registProtoCallback(645u, worldMsg);
        NetManager.instance.registProtoCallback(647u, guileMsg);
        NetManager.instance.registProtoCallback(649u, ortherMsg);
        NetManager.instance.registProtoCallback(654u, teamMsg);
        NetManager.instance.registProtoCallback(655u, NoTeamMsg);
        NetManager.instance.registProtoCallback(650u, notFind);
        NetManager.instance.registProtoCallback(652u, chatSilence);
    }
    /// <summary>
    /// 禁言协议
    /// </summary>
    /// <param name="obj"></param>
    private static void chatSilence(DynamicObj obj)
    {
        Int32 endtime = Convert.ToInt32(obj["endtime"]);
        // endtime is an integer time that DateUtil.ConvertIntDateTime turns into a DateTime; the
        // event carries the DateTime, not the raw number.
        System.DateTime time = DateUtil.ConvertIntDateTime(endtime);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("chat_silence", time));
    }

    /// <summary>
    /// 用户不存在
    /// </summary>
    /// <param name="obj"></param>
    private static void notFind(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("对方不在线！");
    }

    private static void worldMsg(DynamicObj obj)
    {
        optionByList(obj, 0);

    }

    private static void guileMsg(DynamicObj obj)
    {
        optionByList(obj, 1);
    }

    private static void ortherMsg(DynamicObj obj)
    {
        optionByList(obj, 2);
    }
    /// <summary>
    /// 队伍聊天
    /// </summary>
    /// <param name="obj"></param>
    private static void teamMsg(DynamicObj obj)
    {
        // Team chat carries one message rather than a count array, so it is read field by field
        // and stored under key 3.
        List<PlayerChatData> dataList = new List<PlayerChatData>();
        Int32 uid = Convert.ToInt32(obj["uid"]);
        Int32 face = Convert.ToInt32(obj["face"]);
        Int32 targetid = Convert.ToInt32(obj["targetid"]);
        string name = Convert.ToString(obj["name"]);
        Int32 lv = Convert.ToInt32(obj["lv"]);
        Int32 time = Convert.ToInt32(obj["time"]);
        string content = Convert.ToString(obj["content"]);
        Int32 vipUtype = Convert.ToInt32(obj["utype"]);
        // A missing channel list is created and the duplicate check is skipped, since there is
        // nothing yet to repeat. Otherwise a repeat returns before anything is stored or
        // dispatched.
        if (!GameData.instance.myPlayer.ChatData.ContainsKey(3))
        {
            GameData.instance.myPlayer.ChatData.Add(3, new List<PlayerChatData>());
        }
        else if (ChatUI.checkContains(GameData.instance.myPlayer.ChatData[3], uid, content, time, 3))
        { //短时间多个重复数据 略过
            return;
        }

        PlayerChatData chat = new PlayerChatData(3, uid, face, name, lv, time, content, targetid, vipUtype);
        dataList.Add(chat);
        GameData.instance.myPlayer.ChatData[3].Add(chat);
        // chat_change gets a one-entry list, the same shape the list channels send, and
        // team_chat_change then tells team views separately.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("chat_change", dataList));
        MvcEventDispatcher.instance.dispatch(new EventBase("team_chat_change"));
    }

    private static void NoTeamMsg(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventBase("no_team_chat"));
    }



    /// <summary>
    /// type is both the channel key into ChatData and the type stored on each entry. dataList
    /// collects just the entries that were stored, and chat_change fires even when dataList ends up
    /// empty.
    /// </summary>
    private static void optionByList(DynamicObj obj, int type)
    {
        List<PlayerChatData> dataList = new List<PlayerChatData>();
        DynamicObj[] outObj = obj["count"] as DynamicObj[];
        for (int i = 0; i < outObj.Length; i++)
        {
            Int32 uid = Convert.ToInt32(outObj[i]["uid"]);
            Int32 face = Convert.ToInt32(outObj[i]["face"]);
            Int32 targetid = Convert.ToInt32(outObj[i]["targetid"]);
            string name = Convert.ToString(outObj[i]["name"]);
            Int32 lv = Convert.ToInt32(outObj[i]["lv"]);
            Int32 time = Convert.ToInt32(outObj[i]["time"]);
            string content = Convert.ToString(outObj[i]["content"]);
            Int32 vipUtype = Convert.ToInt32(outObj[i]["utype"]);
            PlayerChatData chat = new PlayerChatData(type, uid, face, name, lv, time, content, targetid, vipUtype);
            // Only channel 2 entries read uname, which goes into TargetName.
            if (type == 2)
            {
                chat.TargetName = Convert.ToString(outObj[i]["uname"]);
            }

            // Invitation links are diverted before the channel check, so they never land in their
            // own channel's list or in this call's dataList.
            if (CheckLinkContent(chat))
            {
                continue;
            }
            if (!GameData.instance.myPlayer.ChatData.ContainsKey(type))
            {
                GameData.instance.myPlayer.ChatData.Add(type, new List<PlayerChatData>());
            }
            else if (ChatUI.checkContains(GameData.instance.myPlayer.ChatData[type], uid, content, time, type))
            { //短时间多个重复数据 略过
                continue;
            }

            dataList.Add(chat);
            GameData.instance.myPlayer.ChatData[type].Add(chat);
        }
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("chat_change", dataList));

    }

    /// <summary>
    /// 判断是否邀请链接
    /// </summary>
    /// <param name="chat"></param>
    /// <returns></returns>
    private static bool CheckLinkContent(PlayerChatData chat)
    {
        // Splits on single spaces, so the text must be "@@link:", "yaoqing", content, team type
        // and team ID in that order. For example, "@@link: yaoqing Hi 2 17" sets Content to "Hi",
        // teamType to "2" and teamID to "17". Words past the fifth are ignored, and a double space
        // yields an empty word that breaks the match.
        string[] contentS = chat.Content.Split(' ');
        // contentS[0] always exists because Split returns at least one element, and Length > 4 is
        // tested before contentS[1] is read, so short texts fall through to false.
        if (
            contentS[0].Trim() == "@@link:"
            && contentS.Length > 4
            && contentS[1].Trim() == "yaoqing"
            )
        {
            chat.Content = contentS[2];
            chat.infos["teamType"] = contentS[3];
            chat.infos["teamID"] = contentS[4];
            // Returns true even when SendTeamChat declines to store the entry, so the link is
            // dropped from its own channel either way.
            SendTeamChat(chat);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 将组队邀请加入世界频道
    /// </summary>
    /// <param name="chatData"></param>
    private static void SendTeamChat(PlayerChatData chatData)
    {
        // Invitations are added only in GameMode.MAIN after login; otherwise nothing is stored or
        // dispatched.
        if (GameModeController.curState == (int)GameMode.MAIN && SysProtoHandler.isLogined)
        {
            // The world list is created if it is missing. If it exists, a repeat found by
            // ChatUI.checkContains, which is given the source entry's Type, ends the call.
            if (!GameData.instance.myPlayer.ChatData.ContainsKey((int)PlayerChatData.CHAT_TYPE.WORD))
            {
                GameData.instance.myPlayer.ChatData.Add((int)PlayerChatData.CHAT_TYPE.WORD, new List<PlayerChatData>());
            }
            else if (ChatUI.checkContains(GameData.instance.myPlayer.ChatData[(int)PlayerChatData.CHAT_TYPE.WORD], chatData.Uid, chatData.Content, chatData.Time, chatData.Type))
            {
                return;
            }
            List<PlayerChatData> dataList = new List<PlayerChatData>();
            // The stored copy has type SYSTEM_SEND_TEAM, face -100 and target 0, and takes over
            // the _infos that CheckLinkContent filled with teamType and teamID.
            PlayerChatData chat = new PlayerChatData((int)PlayerChatData.CHAT_TYPE.SYSTEM_SEND_TEAM, chatData.Uid, -100, chatData.Name, chatData.Lv, chatData.Time, chatData.Content, 0);
            chat._infos = chatData._infos;
            GameData.instance.myPlayer.ChatData[(int)PlayerChatData.CHAT_TYPE.WORD].Add(chat);
            dataList.Add(chat);
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("chat_change", dataList));
        }
    }
}
