/*
 * Registers the equipment message handlers and turns each server reply into player state, UI
 * events, tooltips and sounds. EquipInfo rebuilds GameData.instance.myPlayer.role.equips from the
 * server list. Strengthen and inlay replies then edit entries in that same array by matching eID,
 * so they depend on the list having arrived first. Views learn of changes through
 * MvcEventDispatcher events whose names begin with role_equip.
 */
using System;

public class EquipProtoHandler
{
    /// <summary>
    /// Each success id is paired with a failure id; 1002, the full equipment list, is the only id
    /// without a pair.
    /// </summary>
    static public void regist()
    {
        NetManager.instance.registProtoCallback(1002, EquipInfo);	//装备信息
        NetManager.instance.registProtoCallback(1013, EquipOpenOk);	//装备位开启成功
        NetManager.instance.registProtoCallback(1014, EquipOpenError);	//装备位开启失败
        NetManager.instance.registProtoCallback(1004, EquipStrengOk);	//装备强化成功
        NetManager.instance.registProtoCallback(1005,EquipStrengError);	//装备强化失败
        NetManager.instance.registProtoCallback(1007,EquipInsetOk);	//镶嵌成功
        NetManager.instance.registProtoCallback(1008,EquipInsetError);	//镶嵌失败
        NetManager.instance.registProtoCallback(1010,EquipUnsetOk);	//卸除镶嵌成功
        NetManager.instance.registProtoCallback(1011,EquipUnsetError);	//卸除镶嵌失败
        NetManager.instance.registProtoCallback(1016,EquipUpStarOk);	//装备升星成功
        NetManager.instance.registProtoCallback(1017,EquipUpStarError);	//装备升星失败
    }

    //装备数据信息
    static public void EquipInfo(DynamicObj obj)
    {
        // count holds one record per equipment entry; if the field is not a DynamicObj array the
        // as-cast yields null and reading Length throws.
        DynamicObj[] countData = obj["count"] as DynamicObj[];
        // The array is rebuilt at the reply's size, so old entries are replaced rather than
        // merged; an empty count leaves an empty array and still fires the event.
        GameData.instance.myPlayer.role.equips = new RoleEquip[countData.Length];
        RoleEquip equip = null;
        for (int i = 0; i < countData.Length; i++)
        {
            DynamicObj newObj = countData[i];
            // Socket values go into a fixed four-slot array in the order sock1 to sock4;
            // InsetOption later overwrites these same four positions.
            int[] socks = new int[4];
            socks[0] = Convert.ToInt32(newObj["sock1"]);
            socks[1] = Convert.ToInt32(newObj["sock2"]);
            socks[2] = Convert.ToInt32(newObj["sock3"]);
            socks[3] = Convert.ToInt32(newObj["sock4"]);
            equip = new RoleEquip(Convert.ToInt32(newObj["id"]), Convert.ToInt32(newObj["lv"]), Convert.ToInt32(newObj["star"]), Convert.ToInt32(newObj["star_exp"]), socks);
            GameData.instance.myPlayer.role.equips[i] = equip;
        }

        // The payload is the array object stored on the role, so listeners holding it see later
        // in-place edits made by the strengthen and inlay handlers.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("role_equip_info", GameData.instance.myPlayer.role.equips));//装备数据返回

    }

    //装备开启成功
    static public void EquipOpenOk(DynamicObj obj)
    {
        // This reply uses the upper-case key ID, unlike the lower-case id read by the other
        // handlers.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("role_equip_open", obj["ID"]));//装备开启成功
    }

    //装备开启失败
    static public void EquipOpenError(DynamicObj obj)
    {

    }

    //装备镶嵌成功
    static public void EquipInsetOk(DynamicObj obj)
    {
        // Sockets are updated before the event fires, so listeners reading role.equips already see
        // the new values.
        InsetOption(obj);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("role_equip_inset_ok", null));//装备镶嵌成功
        UIUtil.showFightChange();
        ToolTipManager.instance.showNormalMes("镶嵌成功");
        SoundController.instance.playUI("sound_gem");
    }

    //装备镶嵌失败
    static public void EquipInsetError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("网络繁忙，请稍候");
    }

    //装备卸载镶嵌成功
    static public void EquipUnsetOk(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("role_equip_unset_ok", null));//装备宝石卸载成功
        UIUtil.showFightChange();
    }

    //装备卸载镶嵌失败
    static public void EquipUnsetError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("网络繁忙，请稍候");
    }

    //装备强化成功
    static public void EquipStrengOk(DynamicObj obj)
    {
        int id =  Convert.ToInt32(obj["id"]);
        int lv = Convert.ToInt32(obj["lv"]);

        // Every entry whose eID matches gets the new level, e.g. id 5 and lv 3 set eLv to 3 on
        // equip 5; with no match the array is unchanged but the event still fires.
        for (int i = 0; i < GameData.instance.myPlayer.role.equips.Length; i++)
        {
            if (GameData.instance.myPlayer.role.equips[i].eID == id)
            {
                GameData.instance.myPlayer.role.equips[i].eLv = lv;

            }
        }

        // The payload is an object array of id and then lv.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("role_equip_streng", new object[] {id,lv}));
        ToolTipManager.instance.showNormalMes("强化装备成功！");
        SoundController.instance.playUI("sound_up");
        UIUtil.showFightChange();
    }

    //装备强化失败
    static public void EquipStrengError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("强化材料不足");
    }

    //装备升星成功
    static public void EquipUpStarOk(DynamicObj obj)
    {
        // Star values are only passed on in the event as equip_id, new_star, new_star_exp;
        // role.equips is left as it is.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("role_equip_star",  new object[] { obj["equip_id"], obj["new_star"], obj["new_star_exp"] }));
        UIUtil.showFightChange();
        SoundController.instance.playUI("sound_raise");
    }

    //装备升星升失败
    static public void EquipUpStarError(DynamicObj obj)
    {
    }

	/// <summary>
	/// Copies the four socket values from an inlay reply into each equip whose eID equals id,
	/// writing into its existing socks array in place. The keys here are sockt1 to sockt4, spelled
	/// differently from EquipInfo's sock1 to sock4.
	/// </summary>
	static public void InsetOption(DynamicObj obj)
	{
		int id = Convert.ToInt32(obj["id"]);
		int sockt1 = Convert.ToInt32(obj["sockt1"]);
		int sockt2 = Convert.ToInt32(obj["sockt2"]);
		int sockt3 = Convert.ToInt32(obj["sockt3"]);
		int sockt4 = Convert.ToInt32(obj["sockt4"]);
		
		RoleEquip[] newobj = GameData.instance.myPlayer.role.equips;
		for (int i = 0; i< newobj.Length; i++) {
			if (newobj[i].eID == id) {
				newobj[i].socks[0] = sockt1;
				newobj[i].socks[1] = sockt2;
				newobj[i].socks[2] = sockt3;
				newobj[i].socks[3] = sockt4;
			}
		}
	}

}
