/*
 * Handles the daily sign-in and reward messages. info stores today's sign-in flag and the number
 * of signed days on GameData.instance.myPlayer, then raises "sign_info_change". rewardResult turns
 * the granted rewards into triples for the "pre_ui_goods_tips" window. rewardResultError shows a
 * tooltip for the known failure reasons.
 */
using System;
using UnityEngine;

public class DailyCheckProtoHandler
{
    public DailyCheckProtoHandler()
    {
    }

    public static void regist()
    {
        NetManager.instance.registProtoCallback(602u, info);
        NetManager.instance.registProtoCallback(606u, rewardResult);
        NetManager.instance.registProtoCallback(607u, rewardResultError);
    }

    /// <summary>
    /// 领取奖励的 返回
    /// </summary>
    /// <param name="obj"></param>
    private static void rewardResult(DynamicObj obj)
    {
        int reason = Convert.ToInt32(obj["type"]);
        DynamicObj[] objs = obj["count"] as DynamicObj[];
        // _itemData holds one [rewardtype, rewardid, rewardnum] triple per reward, so two rewards
        // give a 2-by-3 jagged array. An empty count array still opens the window, with an empty
        // array.
        int[][] _itemData = new int[objs.Length][];
        int[] outObj = null;
        for (int i = 0; i < objs.Length; i++)
        {
            outObj = new int[3];
            outObj[0] = Convert.ToInt32(objs[i]["rewardtype"]);
            outObj[1] = Convert.ToInt32(objs[i]["rewardid"]);
            outObj[2] = Convert.ToInt32(objs[i]["rewardnum"]);
            _itemData[i] = outObj;
        }
        UIManager.instance.loadWindow("pre_ui_goods_tips", _itemData, null, null, true, true, 0.5f, 3);
    }

    /// <summary>
    /// 领取奖励错误返回
    /// </summary>
    /// <param name="obj"></param>
    private static void rewardResultError(DynamicObj obj)
    {
        int reason = Convert.ToInt32(obj["reason"]);
        // Reasons 1 to 3 each map to a tooltip; any other reason is ignored without feedback.
        switch (reason)
        {
            case 1:
                ToolTipManager.instance.showNormalMes("无效激活码！");
                break;
            case 2:
                ToolTipManager.instance.showNormalMes("激活码已被使用！");
                break;
            case 3:
                ToolTipManager.instance.showNormalMes("已领取过类型奖励！");
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// 首次连接返回数据
    /// </summary>
    /// <param name="obj"></param>
    private static void info(DynamicObj obj)
    {
        /**今天是否已经签到 0 未签到，1 已经签到*/
        Int32 todaycheck = Convert.ToInt32(obj["todaycheck"]);
        /**已经签到天数*/
        Int32 checked1 = Convert.ToInt32(obj["checked"]);
        // Both values are stored before the event so that listeners read the new state.
        GameData.instance.myPlayer.todayCheckFlag = todaycheck;
        GameData.instance.myPlayer.dailyCheckDay = checked1;
        MvcEventDispatcher.instance.dispatch(new EventBase("sign_info_change"));
    }
}
