/*
 * Handles the server replies for the turret module (炮塔). regist binds each protocol number to a
 * callback. Each callback reads its DynamicObj payload, updates the FunnelData list on the
 * player's role, and announces the change through MvcEventDispatcher. gunInfo rebuilds the whole
 * list, activePao adds one entry, washResult and UpLvOk change an entry found by id, and SplitOk
 * removes one. The role's curFunnelServerId holds the equipped turret id: gunInfo and equipOk set
 * it, and the wash and upgrade handlers compare against it to decide whether to show the fight
 * change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * 炮塔模块协议
 * */
public class PaoProtoHandler
{
    /// <summary>
    /// Callbacks only fire after this registration. Protocols 1281 and 1284 are bound to handlers
    /// whose bodies are empty.
    /// </summary>
    public static void regist()
    {
        NetManager.instance.registProtoCallback(1272, gunInfo);
        NetManager.instance.registProtoCallback(1274, equipOk);
        NetManager.instance.registProtoCallback(1275, activePao);
        NetManager.instance.registProtoCallback(1278, washResult);//洗练返回
        NetManager.instance.registProtoCallback(1280, SplitOk);//拆解返回
        NetManager.instance.registProtoCallback(1281, SplitError);//拆解返回
        NetManager.instance.registProtoCallback(1283, UpLvOk);//升级返回
        NetManager.instance.registProtoCallback(1284, UpLvError);//升级返回
    }

    private static void gunInfo(DynamicObj obj)
    {
        // The list is cleared first, so this reply replaces the turrets held before rather than
        // merging with them.
        GameData.instance.myPlayer.role.FunnelDataClear();
        GameData.instance.myPlayer.role.curFunnelServerId = Convert.ToInt32(obj["cur_id"]);
        DynamicObj[] sAr = obj["count"] as DynamicObj[];

        DynamicObj[] skillar = null;
        DynamicObj[] attCountAr = null;
        DynamicObj temp = null;
        Dictionary<int, int> skillDic = null;
        Dictionary<int, int> attDic = null;

        for (int i = 0; i < sAr.Length; i++)
        {
            // Each entry gets new dictionaries, so no two FunnelData objects share the same skill
            // or attribute map.
            skillDic = new Dictionary<int, int>();
            attDic = new Dictionary<int, int>();

            temp = sAr[i];

            skillar = temp["skillcount"] as DynamicObj[];
            attCountAr = temp["attr_count"] as DynamicObj[];

            if (skillar != null)
            {
                for (int j = 0; j < skillar.Length; j++)
                {
                    // Keyed by skillid. Dictionary.Add throws ArgumentException if one entry
                    // repeats a skill id.
                    skillDic.Add(Convert.ToInt32(skillar[j]["skillid"]), Convert.ToInt32(skillar[j]["skillType"]));
                }
            }

            if (attCountAr != null)
            {
                for (int j = 0; j < attCountAr.Length; j++)
                {
                    // attr_type is read as Int16 and then widened to the int key. Convert.ToInt16
                    // throws OverflowException for values outside -32768..32767.
                    attDic.Add(Convert.ToInt16(attCountAr[j]["attr_type"]), Convert.ToInt32(attCountAr[j]["attr_val"]));
                }
            }
            int id = Convert.ToInt32(temp["id"]);
            // The server id is passed both as the first and as the last constructor argument. lv,
            // grow, hp, att and def are narrowed to Int16.
            GameData.instance.myPlayer.role.addFunnelData(new FunnelData(id
                , Convert.ToInt32(temp["base_id"])
                , Convert.ToInt16(temp["lv"])
                , Convert.ToInt16(temp["grow"])
                , Convert.ToInt16(temp["hp"])
                , Convert.ToInt16(temp["att"])
                , Convert.ToInt16(temp["def"])
                , skillDic
                , attDic
            , id));
        }
    }

    /// <summary>
    /// The server's cur_id becomes the equipped turret. The sound, the fight change and then the
    /// event with no payload follow.
    /// </summary>
    private static void equipOk(DynamicObj obj)
    {
        GameData.instance.myPlayer.role.curFunnelServerId = Convert.ToInt32(obj["cur_id"]);
        SoundController.instance.playUI("sound_gunfight");
        UIUtil.showFightChange();

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("funnel_equip_ok", null));
    }

    /// <summary>
    /// Activation carries one turret at the top level of the payload, not wrapped in a "count"
    /// array as in gunInfo.
    /// </summary>
    private static void activePao(DynamicObj obj)
    {
        Dictionary<int, int> skillDic = new Dictionary<int, int>();
        Dictionary<int, int> attDic = new Dictionary<int, int>();

        DynamicObj[] skillar = obj["skillcount"] as DynamicObj[];
        DynamicObj[] attCountAr = obj["attr_count"] as DynamicObj[];

        if (skillar != null)
        {
            for (int j = 0; j < skillar.Length; j++)
            {
                skillDic.Add(Convert.ToInt32(skillar[j]["skillid"]), Convert.ToInt32(skillar[j]["skillType"]));
            }
        }

        if (attCountAr != null)
        {
            for (int j = 0; j < attCountAr.Length; j++)
            {
                attDic.Add(Convert.ToInt16(attCountAr[j]["attr_type"]), Convert.ToInt32(attCountAr[j]["attr_value"]));
            }
        }

        int id = Convert.ToInt32(obj["id"]);
        FunnelData fdata = new FunnelData(id
            , Convert.ToInt32(obj["base_id"])
            , Convert.ToInt16(obj["lv"])
            , Convert.ToInt16(obj["grow"])
            , Convert.ToInt16(obj["hp"])
            , Convert.ToInt16(obj["att"])
            , Convert.ToInt16(obj["def"])
            , skillDic
            , attDic
            , id);
		
        GameData.instance.myPlayer.role.addFunnelData(fdata);

		// The gain popup is queued only when none of the hero, weapon or wing activation flags on
		// GainItemManager is set.
		if(!GainItemManager.instance.isActiveHero && !GainItemManager.instance.isActiveWeapon && !GainItemManager.instance.isActiveWing)
		{
        	GainItemManager.instance.addMes(fdata);
		}
        // The event payload is the new turret's id.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("funnel_active_ok", id));
    }



    /// <summary>
    /// A wash replaces only the attribute map of an existing turret. Level and base stats stay as
    /// they were.
    /// </summary>
    private static void washResult(DynamicObj obj)
    {
        int id = Convert.ToInt32(obj["id"]);
        DynamicObj[] sAr = obj["attr_count"] as DynamicObj[];

        Dictionary<int, int> attDic = new Dictionary<int, int>();
        for (int i = 0; i < sAr.Length; i++)
        {
            // Each value passes through Convert.ToInt16 before the cast to int, so it must lie
            // within -32768..32767.
            attDic.Add(Convert.ToInt16(sAr[i]["attr_type"]), (int)Convert.ToInt16(sAr[i]["attr_value"]));
        }

        FunnelData data = GameData.instance.myPlayer.role.getFunnelDataById(id);
        // For an unknown id, nothing is changed, yet the tip, the sound and the event still
        // follow, and the event carries null.
        if (data != null)
        {
            data.setAttrDic(attDic);
        }

        // The fight change is shown only when the washed turret is the equipped one. For example,
        // cur id 7 and washed id 7 shows it, while washed id 3 does not.
        if (id == GameData.instance.myPlayer.role.curFunnelServerId)
        {
            UIUtil.showFightChange();
        }

        ToolTipManager.instance.showNormalMes("洗练成功！");

        SoundController.instance.playUI("sound_raise");
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("funnel_wash_ok", data));
    }

    /**
     * 拆解成功
     * */
    private static void SplitOk(DynamicObj obj)
    {
        int id = Convert.ToInt32(obj["id"]);

        ToolTipManager.instance.showNormalMes("拆解成功！");

        // The turret is removed by id after the success tip. The event carries no payload.
        GameData.instance.myPlayer.role.funnelRemoveById(id);

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("funnel_split_ok", null));
    }

    private static void SplitError(DynamicObj obj)
    {

    }

    /// <summary>
    /// 升级成功
    /// </summary>
    /// <param name="obj"></param>
    private static void UpLvOk(DynamicObj obj)
    {
        // Only the id is read from the reply. The level change itself is applied locally through
        // setLvUp.
        int id = Convert.ToInt32(obj["id"]);

        FunnelData fdata = GameData.instance.myPlayer.role.getFunnelDataById(id);
        if (fdata != null)
        {
            fdata.setLvUp();
        }

        if (id == GameData.instance.myPlayer.role.curFunnelServerId)
        {
            UIUtil.showFightChange();
        }

        ToolTipManager.instance.showNormalMes("升级成功！");
        
        SoundController.instance.playUI("sound_up");
        // The payload is fdata, which is null when the id was not found.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("funnel_grow_ok", fdata));
    }

    /// <summary>
    /// 升级失败
    /// </summary>
    /// <param name="obj"></param>
    private static void UpLvError(DynamicObj obj)
    {

    }
}
