/*
 * Binds gift-package messages: the info reply rebuilds the daily task's gift reward states and
 * fires gift_info, and a successful claim fires gift_get_ok.
 */
using System;
using UnityEngine;
public class GiftProtoHandler
{

    static public void regist()
    {
        NetManager.instance.registProtoCallback(1202, giftInfo);//礼包信息
        NetManager.instance.registProtoCallback(1204, rewardOk);//领取礼包成功
        NetManager.instance.registProtoCallback(1205, rewardError);//领取礼包失败
    }

    static private void giftInfo(DynamicObj obj)
    {
        DynamicObj[] countData = obj["count"] as DynamicObj[];
        if (countData != null || countData.Length > 1)
        {
            GameData.instance.myPlayer.dailyTask.clearGiftRewards();
        }
        for (int i = 0; i < countData.Length; i++)
        {
            // Each record maps a gift_id to its state, stored through setGiftRewards.
            GameData.instance.myPlayer.dailyTask.setGiftRewards(Convert.ToInt32(countData[i]["gift_id"]), Convert.ToInt32(countData[i]["state"]));
        }
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("gift_info", null));
    }

    static private void rewardOk(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("gift_get_ok",null));
    }

    static private void rewardError(DynamicObj obj)
    {
    }
}
