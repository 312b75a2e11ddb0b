/// <summary>
/// Registers handlers for the hero training replies. The info reply rebuilds the player's training
/// list and signals a refresh. The success and exit replies raise an event and request the info
/// again with proto 781. The failure reply shows a tip.
/// </summary>
public class TrainingProtoHandler 
{ 
	public TrainingProtoHandler() 
	{
		
	} 
	public static void regist() 
	{ 
		NetManager.instance.registProtoCallback(782u, new NetManager.HandlProtoDelegate(trainInfoHandler)); 
		NetManager.instance.registProtoCallback(784u, new NetManager.HandlProtoDelegate(failHandler)); 
		NetManager.instance.registProtoCallback(785u, new NetManager.HandlProtoDelegate(trainOKHandler)); 
		NetManager.instance.registProtoCallback(787u, new NetManager.HandlProtoDelegate(exitOkHandler)); 
	} 
	/// <summary>
	/// Each entry of the "count" array becomes one HeroTrainingData, and the whole list is passed
	/// to updateHeroTrainingData.
	/// </summary>
	private static void trainInfoHandler(DynamicObj obj)
	{ 
		DynamicObj[] tmpObjs = obj["count"] as DynamicObj[]; 
		System.Collections.Generic.List<HeroTrainingData> datas = new System.Collections.Generic.List<HeroTrainingData>(); 
		
		for (int i = 0; i < tmpObjs.Length; i++) 
		{ 
			int pos = ConvertTry.toInt32(tmpObjs[i]["pos_id"]); 
			int hid = ConvertTry.toInt32(tmpObjs[i]["hero_id"]); 
			int stime = ConvertTry.toInt32(tmpObjs[i]["start_time"]); 
			int etime = ConvertTry.toInt32(tmpObjs[i]["end_time"]); 
			datas.Add(new HeroTrainingData(pos, hid, stime, etime)); 
		} 
		GameData.instance.myPlayer.updateHeroTrainingData(datas); 
		MvcEventDispatcher.instance.dispatch(new EventBase("refresh_training_info")); 
	}
	private static void failHandler(DynamicObj obj) 
	{
		ToolTipManager.instance.showNormalMes("训练失败");
	}
	private static void trainOKHandler(DynamicObj obj)
	{ 
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_train_ok", obj["hero_id"])); 
		// Loading is false, so this follow-up request does not raise the pending-reply count or
		// show the loading indicator.
		NetManager.instance.sendProtoParamsByLoading(781u, false); 
	}
	private static void exitOkHandler(DynamicObj obj)
	{ 
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_train_cancel", obj["pos_id"])); 
		NetManager.instance.sendProtoParamsByLoading(781u, false); 
	} 
} 
