/*
 * Binds item-related server messages to handlers that cover use, equipping, draws, mintage,
 * selling, combining, decomposing and boxes; most only show a tooltip or fire an
 * MvcEventDispatcher event. The handlers that change state write into GameData.instance.myPlayer:
 * bag contents, hero level and equip flags, mintageCount and draw timers. goodUpdate is the main
 * path for inventory changes: it sets the server's new count, works out the gain from the old
 * count, queues gain notices and fires goods_data_change with a GoodsChangeData. addGoods adds
 * items from client code under its own key and fires the same event.
 */
using System;
using UnityEngine;
public class GoodsProtoHandler
{
	static public void regist()
	{
		NetManager.instance.registProtoCallback(402, goodInfo);	//道具信息
		NetManager.instance.registProtoCallback(403, goodUpdate);	//道具更新
		NetManager.instance.registProtoCallback(410, goodHaveNull);	//道具不存在
		NetManager.instance.registProtoCallback(411, goodUseError);	//道具不可使用

		NetManager.instance.registProtoCallback(405, useSucceed);	//经验丹使用成功
		
		NetManager.instance.registProtoCallback(414, equipOK);	//装备成功
		NetManager.instance.registProtoCallback(413, equipError);	//装备失败

		NetManager.instance.registProtoCallback(419, goodDrawInfo);	//抽奖信息
		NetManager.instance.registProtoCallback(421, goodDrawResult);	//抽奖成功
		NetManager.instance.registProtoCallback(422, goodDrawError);	//抽奖失败

		NetManager.instance.registProtoCallback(426, goodMinTInfo);	//铸币信息
		NetManager.instance.registProtoCallback(428, goodMinTOk);	//铸币成功
		NetManager.instance.registProtoCallback(429, goodMinTError);	//铸币失败
		
		NetManager.instance.registProtoCallback(432, goodsSellOk);	//道具出售成功
		NetManager.instance.registProtoCallback(433, goodsSellError);	//道具出售失败

        NetManager.instance.registProtoCallback(436, goodsMakeOk);	//道具合成成功
        NetManager.instance.registProtoCallback(437, goodsMakeError);	//道具合成失败
        NetManager.instance.registProtoCallback(441, goodsDecomposeOk);	//道具分解成功
        NetManager.instance.registProtoCallback(442, goodsDecomposeError);	//道具分解失败

        NetManager.instance.registProtoCallback(444, goodsOpenBoxOk);	//开启宝箱成功

	}
    static private void goodsOpenBoxOk(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("goods_open_ok", null));
    }
    static private void goodsDecomposeOk(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("goods_split_secceed", null));
    }
    static private void goodsDecomposeError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("分解失败，请稍后再试");
    }


    static private void goodsMakeOk(DynamicObj obj)
    {
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("synthetic_info", "Succeed"));
		SoundController.instance.playUI("sound_raise");
    }
    static private void goodsMakeError(DynamicObj obj)
    {

		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("synthetic_info", null));
    }

	static private void goodsSellOk(DynamicObj obj)
	{
		ToolTipManager.instance.showNormalMes("出售成功！");
		SoundController.instance.playUI("sound_sell");
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("goods_sell_secceed", null));
	}
	
	static private void goodsSellError(DynamicObj obj)
	{
		ToolTipManager.instance.showNormalMes("出售失败！");
	}

	static private void goodMinTInfo(DynamicObj obj)
	{
		// Convert.ToInt16 throws OverflowException if time lies outside the short range.
		GameData.instance.myPlayer.mintageCount = Convert.ToInt16(obj["time"]);
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("mintage_info", null));
	}

	static private void goodMinTOk(DynamicObj obj)
	{
		DynamicObj[] countData = obj["count"] as DynamicObj[];
		DynamicObj newObj = null;
		string[] results = new string[countData.Length];
		for (int i = 0; i < countData.Length; i++)
		{
			newObj = countData[i];
			 // Each result is packed as text cost,rate,gold, e.g. cost 10, rate 2 and gold 500
			 // give "10,2,500", so listeners must split on commas.
			 results[i] = Convert.ToInt16(newObj["cost"]) + "," + Convert.ToInt32(newObj["rate"]) +  "," + Convert.ToInt32(newObj["gold"]);
		}
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("mintage_result", results));
	}

	static private void goodMinTError(DynamicObj obj)
	{
		// Failure reuses the mintage_result event with a null payload, so listeners tell success
		// from failure by the payload.
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("mintage_result", null));
	}

	static private void goodDrawInfo(DynamicObj obj)
	{
		DynamicObj[] countData = obj["count"] as DynamicObj[];
		for (int i = 0; i < countData.Length; i++)
		{
			// For each draw type the remaining count and the next free time are stored;
			// nextFreeTime arrives as an int and is converted by DateUtil.ConvertIntDateTime.
			int type = Convert.ToInt16(countData[i]["drawType"]);
			int num = Convert.ToInt32(countData[i]["num"]);
			int endTime = Convert.ToInt32(countData[i]["nextFreeTime"]);
			GameData.instance.myPlayer.drawData.setRetainTime(type,num);
			GameData.instance.myPlayer.drawData.setFreeEndTime(type,DateUtil.ConvertIntDateTime(endTime));
		}
        UIUtil.setMobileNotify();
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("draw_info_change", null));
	}

	static private void goodDrawResult(DynamicObj obj)
	{
		int type = Convert.ToInt16(obj["drawType"]);

		DynamicObj[] countData = obj["count"] as DynamicObj[];
		GoodsConfig gconfig = new GoodsConfig();
		string[] dataList = new string[countData.Length];
		for (int i = 0; i < countData.Length; i++)
		{
			int t = Convert.ToInt16(countData[i]["type"]);
			int id = Convert.ToInt32(countData[i]["id"]);
			int num = Convert.ToInt32(countData[i]["num"]);
			// Each prize becomes text type,id,num, e.g. type 1, id 2003 and num 5 give "1,2003,5".
			dataList[i] = t + "," + id + "," + num;
		}
        // The event carries named fields: type holds the draw type and data the prize strings.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("draw_result_change", new String[] { "type", "data" }, new object[] { type, dataList }));
		SoundController.instance.playUI("sound_prize");

	}

	static private void goodDrawError(DynamicObj obj)
	{
		ToolTipManager.instance.showNormalMes("抽奖失败！");
	}

	static private void equipError(DynamicObj obj)
	{
		ToolTipManager.instance.showNormalMes("装备失败！");
	}

	static private void equipOK(DynamicObj obj)
	{
		int heroid = Convert.ToInt32(obj["heroid"]);
		int equip1 = Convert.ToInt32(obj["equip1"]);
		int equip2 = Convert.ToInt32(obj["equip2"]);
		int equip3 = Convert.ToInt32(obj["equip3"]);
		int equip4 = Convert.ToInt32(obj["equip4"]);
		int equip5 = Convert.ToInt32(obj["equip5"]);
		int equip6 = Convert.ToInt32(obj["equip6"]);

		// heroid is treated as a config id: the hero config is found first and its id is used to
		// find the player's hero.
		HeroConfig hconfig = GameData.instance.configData.getHeroConfigByConfigID(heroid);
		HeroData hdata = GameData.instance.myPlayer.getHeroByConfigID(hconfig.id);
		if (hdata != null) {
			// Each of the six slots is flagged true when its equip value is non-zero.
			hdata.setMilitary(1, equip1 != 0);
			hdata.setMilitary(2, equip2 != 0);
			hdata.setMilitary(3, equip3 != 0);
			hdata.setMilitary(4, equip4 != 0);
			hdata.setMilitary(5, equip5 != 0);
			hdata.setMilitary(6, equip6 != 0);
		}
		MvcEventDispatcher.instance.dispatch( new EventSimpleParam("hero_Equip_change",hdata));
	}


	static private void useSucceed(DynamicObj obj)
	{
		int heroID = Convert.ToInt32(obj["heroid"]);
		int heroLv = Convert.ToInt16(obj["lv"]);
		int heroExp = Convert.ToInt32(obj["exp"]);
		// Here heroid goes to getHeroByID directly, unlike equipOK, which resolves it through the
		// hero config.
		HeroData hero = GameData.instance.myPlayer.getHeroByID(heroID);
		hero.level = heroLv;
		hero.heroExp = heroExp;
		
		// Both events are sent after the hero's level and exp are set; the second passes the same
		// updated hero object as both oldData and newData.
		MvcEventDispatcher.instance.dispatch( new EventSimpleParam("goods_use_secceed",new string[]{"heroid","lv","exp"}, new object[]{heroID,heroLv,heroExp}));
		//英雄的等级和经验以服务器为准，通知列出英雄的界面
		MvcEventDispatcher.instance.dispatch( new EventSimpleParam("hero_data_change",new string[]{"oldData","newData"}, new object[]{hero,hero}));
	}

	static private void goodHaveNull(DynamicObj obj)
	{

		MvcEventDispatcher.instance.dispatch( new EventSimpleParam("goods_data_error",null));
	}

	static private void goodUseError(DynamicObj obj)
	{
		// A string payload of error marks an unusable item, while a missing item sends null on the
		// same event.
		object stype = "error";
		MvcEventDispatcher.instance.dispatch( new EventSimpleParam("goods_data_error",stype));
	}

	static private void goodInfo(DynamicObj obj)
	{
		// One bag entry is added per record, with the server id also passed as the config id; the
		// bag is not cleared first and no event fires.
		DynamicObj[] countData = obj["count"] as DynamicObj[];
		for (int i = 0, len1 = countData.Length; i < len1; i++)
		{
			DynamicObj newObj = countData[i];
			int serverid = Convert.ToInt32(newObj["id"]);
			int num = Convert.ToInt32(newObj["num"]);
			GameData.instance.myPlayer.bag.addGoodsData(serverid, num, serverid);
		}

	}

	static private void goodUpdate(DynamicObj obj)
	{
		int goodid = Convert.ToInt32(obj["goodid"]);
		int num = Convert.ToInt32(obj["num"]);
        
        // Lookup is by server id; a missing entry is created with num, so oldNum stays 0 and the
        // whole count counts as gained.
        GoodsData newData = GameData.instance.myPlayer.bag.getGoodsDataByID(goodid);
		int oldNum = 0;
		if(newData == null)
		{
			newData = GameData.instance.myPlayer.bag.addGoodsData(goodid, num,goodid);
        }
        else
        {
            oldNum = newData.num;
            newData.num = num;
        }
        // If no entry could be found or created, nothing more runs.
        if (newData == null)
            return;
		// A zero count removes the entry from the bag, but newData is still used below for notices
		// and the change event.
		if(num == 0)
		{
			GameData.instance.myPlayer.bag.removeGoodsData(goodid);
		}

		// Only increases raise notices, e.g. oldNum 3 and num 8 give a gain of 5; decreases only
		// fire the change event.
		if(num > oldNum)
		{
            newData.isNew = true;
            // Items of config type 2 or 7 are always recorded through addGoodsTips and shown by
            // GainItemManager only when getBagTipState is true, otherwise isStartTips is called;
            // other types always get a gain message.
            if (newData.config.type == 2 || newData.config.type == 7)
            {
				GameData.instance.myPlayer.addGoodsTips(new GoodsData(newData.config.goodsId, newData.num - oldNum,newData.config));
                if (BagTipsOption.instance.getBagTipState())
                {
                    GainItemManager.instance.addMes(new GainItemManager.GainItem(newData.config, num - oldNum));
                } else
				{
					BagTipsOption.instance.isStartTips();
				}
            }
            else
            {
                GainItemManager.instance.addMes(new GainItemManager.GainItem(newData.config, num - oldNum));
            }
        }
        // The third argument is the change, negative on a loss, and the fourth the new count.
        GoodsChangeData stype = new GoodsChangeData(newData.serverId, newData.config, num - oldNum, newData.num);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("goods_data_change", stype));

        // When curType is 12, changes to items 21001 and 21002 are also collected in
        // FightWin.pvpTimeGoods.
        if (DungeonSceneMan.instance.curType == 12)
        {
            if (newData.serverId == 21001 || newData.serverId == 21002)
            {
                FightWin.pvpTimeGoods.Add(stype);
            }
        }
	}
	/// <summary>
	/// Adds num of a config item on the client side: it tops up the stack found by
	/// getFirstGoodsUnderStackByConfigID, or creates an entry keyed by the goods count times 10
	/// plus 1, e.g. 4 goods give key 41. It then shows a gain message, fires goods_data_change and
	/// returns the entry.
	/// </summary>
	public static GoodsData addGoods(int configID, int num)
	{
        GoodsData newData = GameData.instance.myPlayer.bag.getFirstGoodsUnderStackByConfigID(configID);
		if(newData == null)
		{
            int newKey = GameData.instance.myPlayer.bag.getAllGoods().Length * 10 + 1;
            newData = GameData.instance.myPlayer.bag.addGoodsData(newKey, num, configID);

		}
		else
		{
			newData.num +=num;
		}
        GainItemManager.instance.addMes(new GainItemManager.GainItem(newData.config, num));
        GoodsChangeData stype = new GoodsChangeData(newData.serverId, newData.config, num, newData.num);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("goods_data_change",stype));
		return newData;
	}
}
