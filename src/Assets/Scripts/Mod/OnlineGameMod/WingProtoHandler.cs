/*
 * Static handlers for wing and imprint replies update the player's role data and raise events.
 * Info replies clear the stored wings or imprints and rebuild them from the "count" array. Most
 * success replies add or update a single entry, play a sound or show the power change, and
 * dispatch an event. Most failure replies show a tip.
 */
using System;

public class WingProtoHandler 
{ 
	public WingProtoHandler() 
	{
		
	} 
	/// <summary>
	/// Every ID gets a handler, including the empty ones, so parseProtoObj finds one and does not
	/// warn.
	/// </summary>
	public static void regist() 
	{ 
		NetManager.instance.registProtoCallback(1352u, new NetManager.HandlProtoDelegate(wingInfo)); 
		NetManager.instance.registProtoCallback(1354u, new NetManager.HandlProtoDelegate(wingActiveOk)); 
		NetManager.instance.registProtoCallback(1355u, new NetManager.HandlProtoDelegate(wingActiveError)); 
		NetManager.instance.registProtoCallback(1357u, new NetManager.HandlProtoDelegate(wingStarUpOk)); 
		NetManager.instance.registProtoCallback(1358u, new NetManager.HandlProtoDelegate(wingStarUpError)); 
		NetManager.instance.registProtoCallback(1360u, new NetManager.HandlProtoDelegate(wingEquipOk)); 
		NetManager.instance.registProtoCallback(1361u, new NetManager.HandlProtoDelegate(wingEquipError)); 
		NetManager.instance.registProtoCallback(1366u, new NetManager.HandlProtoDelegate(wingImprintInfo)); 
		NetManager.instance.registProtoCallback(1363u, new NetManager.HandlProtoDelegate(wingImprintOk)); 
		NetManager.instance.registProtoCallback(1364u, new NetManager.HandlProtoDelegate(wingImprintError)); 
		NetManager.instance.registProtoCallback(1367u, new NetManager.HandlProtoDelegate(wingImprintResult)); 
		NetManager.instance.registProtoCallback(1369u, new NetManager.HandlProtoDelegate(wingImprintCancelOk)); 
	}
	
	private static void wingImprintInfo(DynamicObj obj)
	{ 
		// The stage is set before the entries are rebuilt.
		GameData.instance.myPlayer.role.ImprintStage = Convert.ToInt32(obj["cur_stage"]); 
		DynamicObj[] tmpObjs = obj["count"] as DynamicObj[]; 
		GameData.instance.myPlayer.role.clearImprintData(); 
		for (int i = 0; i < tmpObjs.Length; i++) 
		{ 
			int id = Convert.ToInt32(tmpObjs[i]["id"]); 
			int value = Convert.ToInt32(tmpObjs[i]["value"]); 
			// The id fills both the first and third constructor arguments.
			GameData.instance.myPlayer.role.addImprintData(new WingImprintData(id, value, id)); 
		} 
	}
	/// <summary>
	/// Updates the entry with this id if present, otherwise adds a new one.
	/// </summary>
	private static void wingImprintOk(DynamicObj obj)
	{ 
		int id = Convert.ToInt32(obj["id"]); 
		int value = Convert.ToInt32(obj["value"]); 
		WingImprintData d = GameData.instance.myPlayer.role.getImprintDataById(id); 
		if (d != null) 
		{ 
			d.setValue(value);
		} 
		else
		{ 
			GameData.instance.myPlayer.role.addImprintData(new WingImprintData(id, value, id)); 
		} 
		UIUtil.showFightChange(); 
		SoundController.instance.playUI("sound_raise"); 
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("wing_imprit_ok", obj)); 
	}
	private static void wingImprintResult(DynamicObj obj)
	{
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("wing_imprit_result", obj));
	}
	
	/// <summary>
	/// Empty, but registered so parseProtoObj skips its missing-handler warning for this ID.
	/// </summary>
	private static void wingImprintError(DynamicObj obj)
	{
	}
	
	private static void wingImprintCancelOk(DynamicObj obj)
	{
	}
	
	
	/// <summary>
	/// Clears the stored wings, then adds one WingData per entry with star and star_exp from the
	/// reply.
	/// </summary>
	private static void wingInfo(DynamicObj obj)
	{ 
		GameData.instance.myPlayer.role.currWingId = Convert.ToInt32(obj["cur_id"]); 
		GameData.instance.myPlayer.role.WingDataClear(); 
		DynamicObj[] tmpObjs = obj["count"] as DynamicObj[]; 
		for (int i = 0; i < tmpObjs.Length; i++) 
		{ 
			int itd = Convert.ToInt32(tmpObjs[i]["id"]); 
			WingData d = new WingData(itd, Convert.ToInt32(tmpObjs[i]["star"]), Convert.ToInt32(tmpObjs[i]["star_exp"]), itd); 
			GameData.instance.myPlayer.role.addWingData(d); 
		} 
	}
	private static void wingActiveOk(DynamicObj obj)
	{ 
		int id = Convert.ToInt32(obj["id"]); 
		WingData wd = null; 
		// An id of 0 or less adds nothing, and the event carries null.
		if (id > 0) 
		{ 
			wd = new WingData(id, 0, 0, id); 
			GameData.instance.myPlayer.role.addWingData(wd); 
		} 
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("wing_active_ok", wd)); 
	}
	
	
	private static void wingActiveError(DynamicObj obj)
	{
		ToolTipManager.instance.showNormalMes("激活失败");
	}
	private static void wingStarUpOk(DynamicObj obj)
	{ 
		SoundController.instance.playUI("sound_up"); 
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("wing_star_up_ok", obj)); 
	}
	
	private static void wingStarUpError(DynamicObj obj)
	{
		ToolTipManager.instance.showNormalMes("升星失败");
	}
	private static void wingEquipOk(DynamicObj obj)
	{ 
		// Sets the equipped wing id; the event carries no data.
		GameData.instance.myPlayer.role.currWingId = Convert.ToInt32(obj["id"]); 
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("wing_equip_ok", null)); 
		UIUtil.showFightChange(); 
	}
	private static void wingEquipError(DynamicObj obj)
	{
		ToolTipManager.instance.showNormalMes("装备失败");
	}
} 
