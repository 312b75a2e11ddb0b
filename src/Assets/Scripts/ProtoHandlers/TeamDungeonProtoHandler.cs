/*
 * Routes team-dungeon network messages into the client's battle state. regist binds fourteen
 * message codes to small handlers that push the raw message, under the same code, into
 * TeamDungeonController's protoQueue. Code 1402 also clears rolesObj and resets the queue first,
 * so it opens a fresh sequence. The public handlers read integer fields from a DynamicObj and call
 * the matching controller method for spawning, moving, retargeting, damage, healing and death.
 * resultHandler totals the rewards into DungeonSceneMan.instance.rewardData and then dispatches
 * three events in a fixed order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TeamDungeonProtoHandler
{
	/// <summary>
	/// Shared static map, keyed by int; it is emptied each time message 1402 arrives.
	/// </summary>
	public static Dictionary<int, DynamicObj> rolesObj = new Dictionary<int, DynamicObj>();

	/// <summary>
	/// NetManager.instance must already exist when this runs; each code is forwarded with the
	/// message object unchanged.
	/// </summary>
	public static void regist()
	{
		NetManager.instance.registProtoCallback(1402, addProtoHandler1);
		NetManager.instance.registProtoCallback(1403, addProtoHandler2);
		NetManager.instance.registProtoCallback(1404, addProtoHandler3);

		NetManager.instance.registProtoCallback(1406, addProtoHandler4);
		NetManager.instance.registProtoCallback(1407, addProtoHandler5);
		NetManager.instance.registProtoCallback(1409, addProtoHandler6);
		NetManager.instance.registProtoCallback(1411, addProtoHandler7);
		NetManager.instance.registProtoCallback(1413, addProtoHandler8);
		NetManager.instance.registProtoCallback(1415, addProtoHandler9);
		NetManager.instance.registProtoCallback(1417, addProtoHandler10);
		NetManager.instance.registProtoCallback(1418, addProtoHandler11);
		NetManager.instance.registProtoCallback(1420, addProtoHandler12);
		NetManager.instance.registProtoCallback(1421, addProtoHandler13);
		NetManager.instance.registProtoCallback(1422, addProtoHandler14);
	}

	private static void addProtoHandler1(DynamicObj obj)
	{
		// Clearing and resetting before enqueueing makes 1402 the first entry added after the
		// reset.
		rolesObj.Clear();
		TeamDungeonController.instance.protoQueue.reset();
		TeamDungeonController.instance.protoQueue.addProto(1402, obj);
	}

	private static void addProtoHandler2(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1403, obj);
	}

	private static void addProtoHandler3(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1404, obj);
	}

	private static void addProtoHandler4(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1406, obj);
	}

	private static void addProtoHandler5(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1407, obj);
	}

	private static void addProtoHandler6(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1409, obj);
	}

	private static void addProtoHandler7(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1411, obj);
	}

	private static void addProtoHandler8(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1413, obj);
	}

	private static void addProtoHandler9(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1415, obj);
	}

	private static void addProtoHandler10(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1417, obj);
	}

	private static void addProtoHandler11(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1418, obj);
	}

	private static void addProtoHandler12(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1420, obj);
	}

	private static void addProtoHandler13(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1421, obj);
	}

	private static void addProtoHandler14(DynamicObj obj)
	{
		TeamDungeonController.instance.protoQueue.addProto(1422, obj);
	}

	public static void enterTeamBattleHandler(DynamicObj msg)
	{
		// Enqueues under 1402 like addProtoHandler1 but without its clear and reset, so rolesObj
		// and the queue's current contents are left as they are.
		TeamDungeonController.instance.protoQueue.addProto(1402, msg);
	}

	public static void addMonHandler(DynamicObj msg)
	{
		int posID = Convert.ToInt32(msg["pos_id"]);
		int monID = Convert.ToInt32(msg["mon_id"]);
		int baseid = Convert.ToInt32(msg["base_id"]);
		TeamDungeonController.instance.createMon(monID, baseid, posID);
	}

	public static void createOtherPlayerHandler(DynamicObj msg)
	{
		int rid = Convert.ToInt32(msg["uid"]);
		// The role is looked up by the message's uid, and the player is then created with
		// roleData.rid rather than with that uid.
		PlayerRoleData roleData = GameData.instance.myPlayer.getOtherRole(rid);
		Vector3 p = Vector3.zero;
		int s_x = Convert.ToInt32(msg["x"]);
		int s_y = Convert.ToInt32(msg["y"]);
		// A server position of (0,0) counts as no position and leaves the player at Vector3.zero.
		// Otherwise both coordinates are converted and placed on the x/z plane with height 0.
		if (s_x != 0 || s_y != 0)
		{
			float x = MapProtoHandler.changeToClientPOs(s_x);
			float y = MapProtoHandler.changeToClientPOs(s_y);
			p = new Vector3(x, 0, y);
		}
		int hp = Convert.ToInt32(msg["hp"]);
		HeroAction hero = TeamDungeonController.instance.createPlayer(roleData.rid, p, roleData, hp);

		// Players created here cannot heal others with skills.
		hero.canSkillHealOther = false;
	}

	private static void createPlayerAfterProto(System.Object obj)
	{
	}

	public static void playerPosHandler(DynamicObj msg)
	{
		int rid = Convert.ToInt32(msg["uid"]);
		int s_x = Convert.ToInt32(msg["x"]);
		int s_y = Convert.ToInt32(msg["y"]);
		// Unlike createOtherPlayerHandler there is no zero check, so (0,0) is converted and used
		// as a real target.
		float x = MapProtoHandler.changeToClientPOs(s_x);
		float y = MapProtoHandler.changeToClientPOs(s_y);
		Vector3 p = new Vector3(x, 0, y);
		TeamDungeonController.instance.movePlayer(rid, p);
	}

	public static void monChangeTargetHandler(DynamicObj msg)
	{
		// This message uses the key "monid", while addMonHandler reads "mon_id".
		int mid = Convert.ToInt32(msg["monid"]);
		int toid = Convert.ToInt32(msg["uid"]);
		TeamDungeonController.instance.monChangeTarget(mid, toid);
	}

	public static void playerChangeTargetHandler(DynamicObj msg)
	{
		int rid = Convert.ToInt32(msg["uid"]);
		int mid = Convert.ToInt32(msg["monid"]);
		TeamDungeonController.instance.playerChangeTarget(rid, mid);
	}

	public static void monDmgHandler(DynamicObj msg)
	{
		// "count" holds an array of entries, applied in array order with one monDmg call each. A
		// monster listed twice is damaged twice.
		DynamicObj[] list = msg["count"] as DynamicObj[];
		for (int i = 0; i < list.Length; i++)
		{
			int mid = Convert.ToInt32(list[i]["mon_id"]);
			int dmg = Convert.ToInt32(list[i]["dmg"]);
			TeamDungeonController.instance.monDmg(mid, dmg);
		}
	}

	public static void skillHandler(DynamicObj msg)
	{
		int rid = Convert.ToInt32(msg["uid"]);
		int skill_id = Convert.ToInt32(msg["skillid"]);
		TeamDungeonController.instance.castSkill(rid, skill_id);
	}


	public static void playerHurtHandler(DynamicObj msg)
	{
		int rid = Convert.ToInt32(msg["uid"]);
		int hurt = Convert.ToInt32(msg["hurt"]);
		TeamDungeonController.instance.playerHurtHp(rid, hurt);
	}

	public static void playerHealedHandler(DynamicObj msg)
	{
		int rid = Convert.ToInt32(msg["uid"]);
		int hp = Convert.ToInt32(msg["addhp"]);
		TeamDungeonController.instance.healPlayer(rid, hp);
	}

	public static void playerdiedHandler(DynamicObj msg)
	{
		int rid = Convert.ToInt32(msg["uid"]);
		TeamDungeonController.instance.diePlayer(rid);
	}

	public static void exitHandler(DynamicObj msg)
	{
		//玩家退出副本：同阵亡，离开战场
		int rid = Convert.ToInt32(msg["uid"]);
		// Leaving the dungeon is handled exactly like dying.
		TeamDungeonController.instance.diePlayer(rid);
	}

	public static void resultHandler(DynamicObj msg)
	{
		List<GoodsChangeData> goodsList = new List<GoodsChangeData>();
		// No hero rewards are ever produced here, so an empty array is passed on.
		HeroData[] itemHero = new HeroData[0];
		int gold = 0;
		int lilian = 0;

		int success = Convert.ToInt32(msg["res"]);
		DynamicObj[] rewards = msg["rewards"] as DynamicObj[];

		for (int i = 0; i < rewards.Length; i++)
		{
			// Type 1 adds to gold, type 3 to lilian and type 5 to goods, while other types are
			// ignored. Example: entries {1, num 100}, {1, num 50} and {5, id 7, num 2}, with 3 of
			// item 7 in the bag, give gold 150 and GoodsChangeData(7, 7, 2, 5).
			int type = Convert.ToInt32(rewards[i]["type"]);
			int id = Convert.ToInt32(rewards[i]["id"]);
			int num = Convert.ToInt32(rewards[i]["num"]);
			if(type == 1)
			{
				gold += num;
			}
			if(type == 3)
			{
				lilian += num;
			}
			if(type == 5)
			{
				GoodsData gd = GameData.instance.myPlayer.bag.getGoodsDataByID(id);
				// An item not yet in the bag starts from 0. The same id appearing twice yields two
				// entries, each computed from the current bag count rather than from each other.
				int oldnum = 0;
				if(gd != null)
				{
					oldnum = gd.num;
				}
				GoodsChangeData gcd = new GoodsChangeData(id, id, num, oldnum+num);
				goodsList.Add(gcd);
			}
		}
		// rewardData is assigned before the events are dispatched, so anything reacting to them
		// sees the new data. The result event carries 14 and the server's res value, followed by
		// the reward and ready-end events.
		DungeonSceneMan.instance.rewardData = new DungeonRewardData(itemHero, goodsList, gold, lilian);
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_result", new FightResultData(14, success, 0, 0)));
		MvcEventDispatcher.instance.dispatch(new EventBase("fight_reward_result"));
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_ready_end_finish"));
	}

	public static void dieMonHandler(DynamicObj msg)
	{
		DynamicObj[] list = msg["count"] as DynamicObj[];
		for (int i = 0; i < list.Length; i++)
		{
			// Entries here use "monid", whereas monDmgHandler reads "mon_id". Each listed monster
			// is killed in array order.
			int mid = Convert.ToInt32(list[i]["monid"]);
			TeamDungeonController.instance.dieMon(mid);
		}
		Debug.LogWarning("die mon handler");
	}
}
