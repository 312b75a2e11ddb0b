/*
 * Holds the player's goods as an in-memory list of GoodsData and answers lookups over it by server
 * ID, by item type and subtype, by config ID, by a caller-supplied predicate, and by stack state.
 * Items enter through addGoodsData, which resolves their config from the global config table. They
 * leave through removeGoodsData, and their quantities change in place through changeNum.
 * canComposeGoods combines the held count with the config's compose requirements and the player's
 * gold and diamonds, recursing into ingredient goods.
 */
using System.Collections.Generic;
/// <summary>
/// Player bag.
/// 背包类，用于存储玩家所有物品以及英雄的装备
/// </summary>
public class PlayerBag
{
	private List<GoodsData> _goods;
	
	/// <summary>
	/// The server data argument is not read, so the bag always starts empty.
	/// </summary>
	public PlayerBag (object serverData)
	{
 
		_goods = new List<GoodsData> ();
	}

	public GoodsData[] getAllGoods ()
	{
		return _goods.ToArray ();
	}
	
	/// <summary>
	/// Returns null and adds nothing when configID has no config; serverID is not checked for
	/// duplicates.
	/// </summary>
	public GoodsData addGoodsData (int serverID, int num, int configID)
	{
		GoodsConfig config = GameData.instance.configData.getGoodsConfigByID(configID);

		if (config == null) {
            return null;
		}

		GoodsData gd = new GoodsData (serverID, num, config);
		_goods.Add (gd);
		return gd;
	}
	
	/// <summary>
	/// Removes only the first entry with a matching serverID; an unknown ID leaves the list
	/// unchanged.
	/// </summary>
	public void removeGoodsData (int serverID)
	{
		for (int i=0,size=_goods.Count; i<size; i++) {
			if (_goods [i].serverId == serverID) {
				_goods.RemoveAt (i);
				return;
			}
		}
	}

	public void changeNum (int serverID, int num)
	{  
		GoodsData data = getGoodsDataByID (serverID);
		if (data != null) {
			data.num = num;
		}
	}

	public GoodsData getGoodsDataByID (int id)
	{
		foreach (GoodsData data in _goods) {
			if (data.serverId == id) {
				return data;
			} 
		}
		
		return null;
	}
	
	/// <summary>
	/// ItemType.All skips the type test and a subType of -1 skips the subtype test, so
	/// getDatasByType(ItemType.All) returns every item.
	/// </summary>
	public GoodsData[] getDatasByType (ItemType type, int subType = -1)
	{
		List<GoodsData> datas = new List<GoodsData> ();
		foreach (GoodsData data in _goods) {
			if (type == ItemType.All || data.config.type == (int)type) {
				if (subType == -1 || data.config.subType == subType) {
					datas.Add (data);
				}
			}
		}
		return datas.ToArray ();
	}
	
	public GoodsData[] getGoodsDatasByConfigID (int id)
	{
		List<GoodsData> datas = new List<GoodsData> ();
		foreach (GoodsData data in _goods) {
			if (data.config.goodsId == id) {
				datas.Add (data);
			}
		}
		
		return datas.ToArray ();
	}
	
	public List<GoodsData> getGoodsCustom (GoodsDataFiltDelegate filter)
	{
		List<GoodsData> output = new List<GoodsData> ();
		foreach (GoodsData data in _goods) {
			if(filter(data))
			{
				output.Add(data);
			}
		}
		
		return output;
	} 

	public GoodsData getGoodsDataOfMaxStack1 (int configID)
	{
		for (int i=0,size=_goods.Count; i<size; i++) {
			if (_goods [i].config.goodsId == configID && _goods [i].config.stackMax == 1) {
				return _goods [i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Finds a stack of this config with room left, for example one holding 3 with stackMax 5.
	/// </summary>
	public GoodsData getFirstGoodsUnderStackByConfigID (int configID)
	{
		for (int i=0,size = _goods.Count; i<size; i++) {
			if (_goods[i].config.goodsId == configID && _goods[i].num < _goods [i].config.stackMax) {
				return _goods [i];
			}
		}
		return null;
	}

	public int getGoodsNumByConfigID (int id)
	{
		int num = 0;
		foreach (GoodsData data in _goods) {
			if (data.config.goodsId == id) {
				num += data.num;
			}
		} 
		
		return num;
	}
	
	public void updateData (object serverData)
	{ 
	}

	public delegate bool GoodsDataFiltDelegate(GoodsData gd);
	
	/// <summary>
	/// Each compose row is read as [kind, id, amount]. For example, asking for 5 while holding 2
	/// leaves a need of 3. A goods row [CNT_GOODS, id, 2] then calls canComposeGoods(id, 6). Money
	/// and diamond rows compare their amount as listed, without scaling it by need.
	/// </summary>
	public bool canComposeGoods (int configID, int num)
	{
		GoodsConfig config = GameData.instance.configData.getGoodsConfigByID (configID);
		if (config == null) {
			return false;
		}
		int allHold = getGoodsNumByConfigID (configID);
		
		if (allHold >= num) {
			return true;
		}
		if (config.composeNeed.Length<=0) {
			return false;
		}
		int need = num - allHold;
		for (int i=0; i<config.composeNeed.Length; i++) {
			if (config.composeNeed [i] [0] == (int)ComposeNeeds.CNT_GOODS) {
				// A recipe that names itself as an ingredient would recurse forever, so it logs a
				// warning and fails.
				if (configID == config.composeNeed[i][1]) {
					SimpleDebug.Warning("compose id is same:" + configID, SimpleDebug.WarnigLevel.Default);
					return false;
				}
				bool canComposeNeed = canComposeGoods (config.composeNeed [i] [1], need * config.composeNeed [i] [2]);
				if (!canComposeNeed) {
					return false;
				}
			} else if (config.composeNeed [i] [0] == (int)ComposeNeeds.CNT_MONEY) {
				if (GameData.instance.myPlayer.gold < config.composeNeed [i] [2]) {
					return false;
				}
			} else if (config.composeNeed [i] [0] == (int)ComposeNeeds.CNT_DIAMOND) {
                // Ordinary and pink diamonds are pooled when checked against the required amount.
                if (GameData.instance.myPlayer.diamond + GameData.instance.myPlayer.pinkDiamond < config.composeNeed[i][2])
                {
					return false;
				}
			}
		}
		return true;
	}
}
