/*
 * Handles the leaderboard reply, protocol 1252. It clears the player's rankData list and refills
 * it with one RankConfig per entry in "count". When type is 1, it also rebuilds the PvP time rank
 * list and works out the player's own rank there. Then it dispatches rank_info.
 */
using UnityEngine;
using System;

/**
 * 排行榜模块协议
 * */
public class RankProtoHandler
{
    public static void regist()
    {
        NetManager.instance.registProtoCallback(1252, rankInfo);
    }

    /**
     * 排行榜信息
     * */
    public static void rankInfo(DynamicObj obj)
    {
        GameData.instance.myPlayer.rankData.rankData.Clear();
        int type = Convert.ToInt32(obj["type"]);
        GameData.instance.myPlayer.rankData.type = type;
        // For type 1, the PvP list is replaced and the rank is reset to 0. If the player is absent
        // from the reply, the rank stays 0.
        if (type == 1)
        {
            GameData.instance.myPlayer.pvpTime.rankData = new System.Collections.Generic.List<PlayerPvPTimeRankData>();
            GameData.instance.myPlayer.pvpTime.rank = 0;
        }
        DynamicObj[] rankDataAr = obj["count"] as DynamicObj[];
        RankConfig temp = null;
        for (int i = 0; i < rankDataAr.Length; i++)
        {
            temp = new RankConfig();
            temp.Uid = Convert.ToInt32(rankDataAr[i]["uid"]);
            temp.Roleid = Convert.ToInt32(rankDataAr[i]["roleid"]);
            temp.rValue = Convert.ToInt32(rankDataAr[i]["value"]);
            temp.Rank = Convert.ToInt32(rankDataAr[i]["rank"]);
            temp.Face = Convert.ToInt32(rankDataAr[i]["face"]);
            temp.Name = rankDataAr[i]["name"].ToString();
            temp.Lv = Convert.ToInt32(rankDataAr[i]["lv"]);
            temp.Power = Convert.ToInt32(rankDataAr[i]["power"]);

            GameData.instance.myPlayer.rankData.rankData.Add(temp);
            if (type == 1)
            {
                PlayerPvPTimeRankData rankItemData = new PlayerPvPTimeRankData(temp.Uid, temp.Rank, temp.Name, temp.rValue, temp.Lv,temp.Power,temp.Face);
                GameData.instance.myPlayer.pvpTime.rankData.Add(rankItemData);
                // The entry whose uid matches the player's id gives the player's own rank. For
                // example, uid 1001 with rank 5 sets pvpTime.rank to 5.
                if (temp.Uid == GameData.instance.myPlayer.id)
                {
                    GameData.instance.myPlayer.pvpTime.rank = temp.Rank;
                }
            }
        }
        // Dispatched after every type, with no payload.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("rank_info", null));
    }
}
