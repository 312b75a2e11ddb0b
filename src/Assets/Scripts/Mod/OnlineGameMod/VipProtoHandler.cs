/*
 * Static handlers keep the player's VIP data in step with server replies: daily reward state,
 * level and experience, total charge, per-type remaining counts and month card info.
 * Reward-success replies turn their item list into [type, id, num] triples for the goods tips
 * window. Failure replies only show a tip. Level, count and reward-success updates dispatch an
 * event so views can refresh.
 */
using UnityEngine;
using System;

public class VipProtoHandler : MonoBehaviour {

	public VipProtoHandler () {
		
	}
	/// <summary>
	/// Method groups convert to HandlProtoDelegate here; each ID maps to one handler.
	/// </summary>
	public static void regist()
	{
		NetManager.instance.registProtoCallback(1603,GetDailyRewardInfo); 
		NetManager.instance.registProtoCallback(1606,getDailyRewardOk); 
		NetManager.instance.registProtoCallback(1605,getDailyRewardError); 
		
		NetManager.instance.registProtoCallback(1601,VIPUpdateLv); 
		
		NetManager.instance.registProtoCallback(1608,chargeChange); 
		
		NetManager.instance.registProtoCallback(1610,getAllVipNum); 
		NetManager.instance.registProtoCallback(1611,updataVipNum); 
		
		NetManager.instance.registProtoCallback(1613,getMonthCardInfo); 
		NetManager.instance.registProtoCallback(1615,getRewardOk); 
		NetManager.instance.registProtoCallback(1616,getRewardError); 
		
	}
	
	
	//领取VIP奖励信息
	private static void GetDailyRewardInfo(DynamicObj msg){
		// Stores can_get as an int flag; getDailyRewardOk later sets it to 1.
		GameData.instance.myPlayer.vipData.isGot= Convert.ToInt32(msg["can_get"]);
	}
	//领取VIP奖励成功
	private static void getDailyRewardOk(DynamicObj msg){
		GainItemManager.instance.mode=3;
		DynamicObj[] data=msg["count"] as DynamicObj[];
		// Example: entries {type 1, id 20, num 5} and {type 2, id 0, num 100} give
		// [[1,20,5],[2,0,100]].
		int[][] rewardArr=new int[data.Length][];
		int[] arr=null;
		for (int i = 0; i < data.Length; i++) {
			arr=new int[3];
			arr[0] = Convert.ToInt32(data[i]["type"]);
			arr[1] = Convert.ToInt32(data[i]["id"]);
			arr[2] =Convert.ToInt32(data[i]["num"]);
			rewardArr[i] = arr;
		}
		UIManager.instance.loadWindow("pre_ui_goods_tips",rewardArr);
		// Marks the daily reward as claimed locally, without waiting for a new info reply.
		GameData.instance.myPlayer.vipData.isGot=1;
		
		MvcEventDispatcher.instance.dispatch(new EventBase("vip_reward_ok"));
	}
	//领取VIP奖励失败
	private static void getDailyRewardError(DynamicObj msg){
		ToolTipManager.instance.showNormalMes("领取失败！");
	}
	
	//VIP升级信息返回
	private static void VIPUpdateLv(DynamicObj msg){
		GameData.instance.myPlayer.vipData.vipLv=Convert.ToInt32(msg["vip_lv"]);
		GameData.instance.myPlayer.vipData.exp=Convert.ToInt32(msg["vip_exp"]);
		MvcEventDispatcher.instance.dispatch(new EventBase("vip_change"));
	}
	//充值总数获取返回
	private static void chargeChange(DynamicObj msg){
		GameData.instance.myPlayer.vipData.chargeSum=Convert.ToInt32(msg["num"]);
	}
	//VIP剩余次数信息返回
	private static void getAllVipNum(DynamicObj msg){
		DynamicObj[] data=msg["count"] as DynamicObj[];
		// Cleared first so the stored list matches the reply exactly.
		GameData.instance.myPlayer.vipData.power.Clear();
		for (int i = 0; i < data.Length; i++) {
				GameData.instance.myPlayer.vipData.power.Add(new VipPower(Convert.ToInt32(data[i]["type"]),
																		Convert.ToInt32(data[i]["free_num"]),
																		Convert.ToInt32(data[i]["tt_num"]),
																		Convert.ToInt32(data[i]["buy_num"])
				                                                      ));
		}
		MvcEventDispatcher.instance.dispatch(new EventBase("vip_change"));
	}
	//VIP单个剩余次数修改
	private static void updataVipNum(DynamicObj msg){
		int type=Convert.ToInt32(msg["type"]);
		// An unknown type leaves the data unchanged, but vip_change still fires.
		VipPower vipPower=GameData.instance.myPlayer.vipData.getPowerByType(type);
		if(vipPower!=null){
		vipPower.freeNum=Convert.ToInt32(msg["free_num"]);
		vipPower.totalNum=Convert.ToInt32(msg["tt_num"]);
		vipPower.buyNum=Convert.ToInt32(msg["buy_num"]);
		}
		MvcEventDispatcher.instance.dispatch(new EventBase("vip_change"));
	}
	
	//VIP月卡信息返回
	private static void getMonthCardInfo(DynamicObj msg){
		GameData.instance.myPlayer.vipData.monthCardId=Convert.ToInt32(msg["yueka_type"]);
		GameData.instance.myPlayer.vipData.monthCardDayMask=Convert.ToInt32(msg["day_mask"]);
		// end_time goes through setMonthCardDate rather than being stored as is.
		GameData.instance.myPlayer.vipData.setMonthCardDate(Convert.ToInt32(msg["end_time"]));
	}
	//VIP月卡领取奖励成功
	private static void getRewardOk(DynamicObj msg){
		GainItemManager.instance.mode=3;
		DynamicObj[] data=msg["count"] as DynamicObj[];
		
		// Built the same way as the daily reward triples, but isGot is left unchanged.
		int[][] rewardArr=new int[data.Length][];
		int[] arr=null;
		for (int i = 0; i < data.Length; i++) {
			arr=new int[3];
			arr[0] = Convert.ToInt32(data[i]["type"]);
			arr[1] = Convert.ToInt32(data[i]["id"]);
			arr[2] =Convert.ToInt32(data[i]["num"]);
			rewardArr[i] = arr;
		}

		UIManager.instance.loadWindow("pre_ui_goods_tips",rewardArr);
		
		MvcEventDispatcher.instance.dispatch(new EventBase("vip_monthcard_reward_ok"));
	}
	//VIP月卡领取奖励失败
	private static void getRewardError(DynamicObj msg){
		ToolTipManager.instance.showNormalMes("已经领过了哦！");
	}
	
}
