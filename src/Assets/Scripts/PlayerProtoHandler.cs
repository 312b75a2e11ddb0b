/*
 * Keeps the local player's state in GameData in step with server messages about the player.
 * `regist` maps protocol IDs to static handlers on NetManager, and each handler reads named fields
 * from a DynamicObj and writes them into GameData.instance.myPlayer. After writing, most handlers
 * tell the rest of the game through MvcEventDispatcher events, tooltips, the map avatar or a main
 * UI refresh. `baseInfo` fills in the whole player and starts a repeating timer, while the other
 * handlers apply single-value updates against what `baseInfo` stored. The currency handlers
 * compute a change as the new total minus the stored old total.
 */
using UnityEngine;
using System;

/**
 * 玩家模块协议
 * */
public class PlayerProtoHandler
{
    /// <summary>
    /// Set by `needName` and never cleared here, so it stays true for the rest of the session once
    /// a rename is requested.
    /// </summary>
    public static bool isGuidStart = false;	//纯函三进入引导副本
    /// <summary>
    /// Set by `needName` when the server asks for a new name. Nothing in this class reads or clears
    /// it.
    /// </summary>
    public static bool isNeedNewName = false;
    /// <summary>
    /// Handlers only run for messages that arrive after this registration, so it must be called
    /// before the server sends player data. Each ID is bound to exactly one handler.
    /// </summary>
    public static void regist()
    {
        NetManager.instance.registProtoCallback(103, needName);
        NetManager.instance.registProtoCallback(105, changeNameOK);
        NetManager.instance.registProtoCallback(106, changeNameError);
        NetManager.instance.registProtoCallback(102, baseInfo);
        NetManager.instance.registProtoCallback(121, attGold);
        NetManager.instance.registProtoCallback(122, attDiamond);
        NetManager.instance.registProtoCallback(123, attHonor);
        NetManager.instance.registProtoCallback(124, attExp);
        NetManager.instance.registProtoCallback(125, isUsedName);
        NetManager.instance.registProtoCallback(126, AttrActive);
        NetManager.instance.registProtoCallback(127, AttrHeroPoint);
        NetManager.instance.registProtoCallback(128, AttrPink);

        NetManager.instance.registProtoCallback(136, playerFaceChangeOk);
        NetManager.instance.registProtoCallback(120, attrLilian);
        
        NetManager.instance.registProtoCallback(138, setWarPosOK);
        NetManager.instance.registProtoCallback(139, setWarPosError);
    }

    private static void attrLilian(DynamicObj obj)
    {
        // Overwrites the stored value with no change event, unlike the currency handlers below.
        GameData.instance.myPlayer.lilian = Convert.ToInt32(obj["lilian"]);
    }


    /// <summary>
    /// 头像更换返回
    /// </summary>
    /// <param name="obj"></param>
    private static void playerFaceChangeOk(DynamicObj obj)
    {
        // The new face ID is stored before the event is dispatched, so listeners of
        // "player_icon_change" read the updated value.
        GameData.instance.myPlayer.face = Convert.ToInt32(obj["faceid"]);
        MvcEventDispatcher.instance.dispatch(new EventBase("player_icon_change"));
        // The map avatar may not exist yet, for example outside the main map, so it is only
        // updated when present.
        if (MainMapControl.instance.mainPlayer != null)
        {
            MainMapControl.instance.mainPlayer.uFace = GameData.instance.myPlayer.face;
        }
    }
    /// <summary>
    /// 英雄点变更
    /// </summary>
    /// <param name="obj"></param>
    private static void AttrHeroPoint(DynamicObj obj)
    {
        // The old value is read before the overwrite so the difference can be reported.
        int oldHeroPoint = GameData.instance.myPlayer.heroPoint;

        // The field must fit in a 16-bit integer, because Convert.ToInt16 throws on larger values.
        GameData.instance.myPlayer.heroPoint = Convert.ToInt16(obj["heropoint"]);

        // For example, going from 40 to 55 gives changeNum 15. A drop gives a negative number.
        int changeNum = GameData.instance.myPlayer.heroPoint - oldHeroPoint;

        // WorthChange carries the reward type, the delta and the new total. Listeners of
        // "gold_change" tell currencies apart by this type.
        WorthChange worthChange = new WorthChange(RewardType.HeroPoint, changeNum, GameData.instance.myPlayer.heroPoint);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("gold_change", worthChange));

        // The first element selects the gain-message kind, here distinct from the gold, diamond,
        // honor and pink calls. The last element is the signed delta.
        GainItemManager.instance.addMes(new int[]{ 12, 0, changeNum});
    }
    /// <summary>
    /// 改名失败,名字已被使用
    /// </summary>
    /// <param name="obj"></param>
    private static void isUsedName(DynamicObj obj)
    {
        // Only shows a tooltip. No player data changes when the name is taken.
        ToolTipManager.instance.showNormalMes("名字已存在！");
    }
    //活力信息
    private static void AttrActive(DynamicObj obj)
    {
        int activeNum = Convert.ToInt32(obj["active"]);
        int dayActiveNum = Convert.ToInt32(obj["day_active"]);
        // Both active and dayActive are replaced before "active_changed" fires. The event carries
        // no payload, so listeners re-read myPlayer.
        GameData.instance.myPlayer.active = activeNum;

        GameData.instance.myPlayer.dayActive = dayActiveNum;
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam ("active_changed", null));
    }

    private static void needName(DynamicObj obj)
    {

        // The rename window opens right away only when curState is 3. In every case the flags
        // below are still set.
        if (GameModeController.curState == 3)
        {
            openChangeNameUI();
        }
        PlayerProtoHandler.isNeedNewName = true;
        isGuidStart = true;	//纯函三进入引导副本
    }

    /**
     * 打开重命名界面
     * */
    public static void openChangeNameUI()
    {
        // The flag is set before the window loads so the window can see it is in rename mode.
        // `changeNameOK` clears it again.
        TeamMesUI.isResetName = true;

        UIManager.instance.loadWindow("pre_ui_role_create", null, null, null, true, true, 0.5f, 3);
    }
    /// <summary>
    /// Expects `win` to be a TeamMesUI. The `as` cast yields null for any other window type.
    /// </summary>
    static void loadedMesHandler(WindowBase win, System.Object info)
    {

        TeamMesUI mesUI = win as TeamMesUI;
        mesUI.showRename(true);
    }
    /**
     * 改名成功
     * */
    private static void changeNameOK(DynamicObj obj)
    {
        TeamMesUI.isResetName = false;

        // The name is stored first so that "name_change" listeners, the map avatar and the main UI
        // all read the new value.
        string name = obj["name"] as string;
        GameData.instance.myPlayer.name = name;
        ToolTipManager.instance.showNormalMes("改名成功！");

        MvcEventDispatcher.instance.dispatch(new EventBase("name_change"));

        //更新地图人物名称
        if (MainMapControl.instance.mainPlayer != null)
        {
            MainMapControl.instance.mainPlayer.uName = name;
        }

        // The role info panel may not be open. When it is, its rename input is hidden.
        RoleMesUI mesUI = UIManager.instance.getWiondowBase("pre_ui_role_mes") as RoleMesUI;
        if (mesUI != null)
        {
            mesUI.setCNameShow(false);
        }

        if (UIManager.instance.mainUI)
        {
            UIManager.instance.mainUI.updateUI();
        }
    }

    /**
     * 改名失败
     * */
    private static void changeNameError(DynamicObj obj)
    {
        // Hides the loading indicator shown while the request was pending, then reports the
        // failure.
        int reasonId = Convert.ToInt32(obj["reason_id"]);
        UIManager.instance.hideLoading();
        ToolTipManager.instance.showNormalMes("改名失败！");

        RoleMesUI mesUI = UIManager.instance.getWiondowBase("pre_ui_role_mes") as RoleMesUI;
        if (mesUI != null)
        {
            mesUI.setCNameShow(false);
        }
    }

    /**
     * 玩家取得经验改变
     * */
    private static void attExp(DynamicObj obj)
    {
        // The level is captured before the overwrite because the level-up check below compares
        // against it.
        int sceOldLv = GameData.instance.myPlayer.playerLevel;
        int sceNewLv = Convert.ToInt32(obj["tlv"]);
        uint texp = (uint)obj["texp"];
        // The old level and old experience are kept in myPlayer alongside the new values for other
        // code to compare.
        GameData.instance.myPlayer.oldPlayerLevel = GameData.instance.myPlayer.playerLevel;
        GameData.instance.myPlayer.playerLevel = sceNewLv;
        GameData.instance.myPlayer.oldExp = GameData.instance.myPlayer.exp;
        GameData.instance.myPlayer.exp = Convert.ToInt32(texp);

        // In any of these states, or while the daily vitality panel is flagged open, the flag is
        // reset to false.
        if (GameModeController.curState == 6 || GameModeController.curState == 5 || GameModeController.curState == 8 || GameModeController.curState == 9 || DailyVitalityUI.isDailyVitalityOpen)
        {
            DailyVitalityUI.isDailyVitalityOpen = false;
        }

        if (MainMapControl.instance.mainPlayer != null)
        {
            MainMapControl.instance.mainPlayer.lv = sceNewLv;
        }
        // Called on every experience update, whether or not the level changed.
        UIUtil.showFightChange();

        // An old level of 0 means no level was stored yet, so no level-up effects play. For
        // example, old 5 and new 6 fires "lv_change", the sound and the map effect, while old 6
        // and new 6 only updates the experience.
        if (sceOldLv != 0 && sceNewLv != sceOldLv)
        {

            MvcEventDispatcher.instance.dispatch(new EventBase("lv_change"));

            if (GameModeController.curState == 3)
            {

                // The level-up tip is only animated when curState is 3. It shows the new level
                // number and is deactivated once its tween finishes.
                GameObject lvTip = ToolTipManager.instance.resObj.transform.Find("lvTip").gameObject;

                UILabel labelMes = lvTip.transform.Find("mes").GetComponent<UILabel>();
                labelMes.text = sceNewLv + "";

                TransformUtil.replayTweenThenUnActive(lvTip);
            }
            SoundController.instance.playUI("sound_levelup");

            MapProtoHandler.playPlayerLvUp(GameData.instance.myPlayer.id, sceNewLv);
        }
    }

    /**
     * 玩家金币改变
     * */
    private static void attGold(DynamicObj obj)
    {
        uint gold = (uint)obj["gold"];
        {
            // The signed difference is taken before the overwrite. For example, stored 100 and
            // received 150 gives 50, and a purchase from 150 to 90 gives -60.
            int change = (int)gold - GameData.instance.myPlayer.gold;
            // Records the gold delta on the dungeon reward data only when such data exists.
            if (DungeonSceneMan.instance.rewardData != null)
                DungeonSceneMan.instance.rewardData.goldReward = change;

            GameData.instance.myPlayer.gold = Convert.ToInt32(gold);

            WorthChange worthChange = new WorthChange(RewardType.Gold, change, GameData.instance.myPlayer.gold);
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("gold_change", worthChange));

            GainItemManager.instance.addMes(new int[]{ 1, 0, change});
            UIManager.instance.mainUI.updateUI();
        }
    }
    /**
     * 玩家钻石改变
     * */
    private static void attDiamond(DynamicObj obj)
    {
        uint diamond = (uint)obj["diamond"];
        {
            // Same delta scheme as gold. For example, 500 to 480 gives -20, reported with
            // RewardType.Diamond.
            int change = (int)diamond - GameData.instance.myPlayer.diamond;

            GameData.instance.myPlayer.diamond = Convert.ToInt32(diamond);

            WorthChange worthChange = new WorthChange(RewardType.Diamond, change, GameData.instance.myPlayer.diamond);
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("gold_change", worthChange));

            GainItemManager.instance.addMes(new int[]{ 2, 0, change});
            UIManager.instance.mainUI.updateUI();
        }
    }

    /**
     * 玩家荣誉改变
     * */
    private static void attHonor(DynamicObj obj)
    {
        uint honor = (uint)obj["honor"];
        // The delta is measured against sumHonor, not honor. Both fields are set to the same
        // received value.
        int oldSumHonor = GameData.instance.myPlayer.sumHonor;
        GameData.instance.myPlayer.honor = (int)honor;
        GameData.instance.myPlayer.sumHonor = Convert.ToInt32(honor);

        // For example, stored sumHonor 300 and received 320 gives 20.
        int changeNum  = GameData.instance.myPlayer.sumHonor - oldSumHonor;

        GainItemManager.instance.addMes(new int[]{ 9, 0, changeNum});

        WorthChange worthChange = new WorthChange(RewardType.Honor, changeNum, GameData.instance.myPlayer.sumHonor);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("gold_change", worthChange));
    }

    /**
     * 钻石抽奖改变
     * */
    private static void AttrPink(DynamicObj obj)
    {
        uint pink = (uint)obj["pink"];
        // Uses the same delta scheme, but dispatches "pink_change" instead of "gold_change".
        int change = (int)pink - GameData.instance.myPlayer.pinkDiamond;
        GameData.instance.myPlayer.pinkDiamond = Convert.ToInt32(pink);

        WorthChange worthChange = new WorthChange(RewardType.PinkDiamond, change, GameData.instance.myPlayer.pinkDiamond);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("pink_change", worthChange));

        GainItemManager.instance.addMes(new int[]{ 14, 0, change});
        UIManager.instance.mainUI.updateUI();
    }

    /**
     * 玩家基本数据
     * */
    private static void baseInfo(DynamicObj obj)
    {
        // All fields are read up front. A missing key or wrong type fails here, before any of
        // myPlayer is written.
        uint uid = (uint)obj["uid"];
        string name = (string)obj["name"];
        int lv = Convert.ToInt32(obj["lv"]);
        int exp = Convert.ToInt32(obj["exp"]);
        int gold = Convert.ToInt32(obj["gold"]);
        int pink = Convert.ToInt32(obj["pink"]);
        int diamond = Convert.ToInt32(obj["rmb"]);
        int vip_lv = Convert.ToInt32(obj["vip"]);
        int vipExp = Convert.ToInt32(obj["vip_exp"]);
        int lilian = Convert.ToInt32(obj["lilian"]);
        int honor = Convert.ToInt32(obj["honor"]);
        int sumHonor = Convert.ToInt32(obj["t_honor"]);
        int active = Convert.ToInt32(obj["active"]);
        int daily_active = Convert.ToInt32(obj["day_active"]);
        int isYear = Convert.ToInt32(obj["type"]);
        int faceid = Convert.ToInt32(obj["face"]);
        int heroPoint = Convert.ToInt32(obj["heropoint"]);
        int roleid = Convert.ToInt32(obj["role_id"]);
        int gun1 = Convert.ToInt32(obj["gun1"]);
        int gun2 = Convert.ToInt32(obj["gun2"]);
        int onlineTime = Convert.ToInt32(obj["today_online"]);

        int guild_id = Convert.ToInt32(obj["guild_id"]);

        GameData.instance.myPlayer.id = (int)uid;
        GameData.instance.myPlayer.name = name;

        GameData.instance.myPlayer.playerLevel = lv;
        // oldPlayerLevel is set equal to the level so later level comparisons start from this
        // value.
        GameData.instance.myPlayer.oldPlayerLevel = lv;
        GameData.instance.myPlayer.gold = gold;
        GameData.instance.myPlayer.role.GuildId = guild_id;
        GameData.instance.myPlayer.diamond = diamond;
        GameData.instance.myPlayer.vipData.vipLv = vip_lv;
        GameData.instance.myPlayer.exp = exp;
        GameData.instance.myPlayer.vipData.exp = vipExp;
        GameData.instance.myPlayer.lilian = lilian;
        GameData.instance.myPlayer.honor = honor;
        GameData.instance.myPlayer.sumHonor = sumHonor;
        GameData.instance.myPlayer.active = active;
        GameData.instance.myPlayer.dayActive = daily_active;
        GameData.instance.myPlayer.baseType = isYear;
        GameData.instance.myPlayer.heroPoint = heroPoint;
        GameData.instance.myPlayer.onlineTime = onlineTime;
        GameData.instance.myPlayer.pinkDiamond = pink;



        int fight1 = Convert.ToInt32(obj["fightpos1"]);
        int fight2 = Convert.ToInt32(obj["fightpos2"]);
        int fight3 = Convert.ToInt32(obj["fightpos3"]);
        int fightpos4 = Convert.ToInt32(obj["fightpos4"]);

        GameData.instance.myPlayer.firstFightHeroID = fight1;
        // Re-reads fightpos2 instead of using fight2; the stored value is the same.
        GameData.instance.myPlayer.secondFightHeroID = Convert.ToInt32(obj["fightpos2"]);
        GameData.instance.myPlayer.role.roleConfig = GameData.instance.configData.getRole(roleid);
        // Falls back to role config 1 when roleid has no config, so roleConfig is set whenever
        // config 1 exists.
        if (GameData.instance.myPlayer.role.roleConfig == null)
        {
            GameData.instance.myPlayer.role.roleConfig = GameData.instance.configData.getRole(1);
        }

        // A gun ID of 0 leaves the existing weapon slot untouched instead of clearing it.
        if (gun1 != 0)
        {
            GameData.instance.myPlayer.role.weapons[0] = GameData.instance.myPlayer.getWeaponDataByID(gun1);
        }


        if (gun2 != 0)
        {
            GameData.instance.myPlayer.role.weapons[1] = GameData.instance.myPlayer.getWeaponDataByID(gun2);
        }

        GameData.instance.myPlayer.face = faceid;
        // The four current fight slots come from fightpos1 to fightpos4. `setWarPosOK` later
        // replaces them.
        GameData.instance.myPlayer.curFightHeroID = fight1;
        GameData.instance.myPlayer.curFightHeroID2 = fight2;

        GameData.instance.myPlayer.curFightHeroID3 = fight3;
        GameData.instance.myPlayer.curFightHeroID4 = fightpos4;
        
        // Starts a timer that calls `calcOnlineTime` every second with a repeat count of -1,
        // counting on from today_online.
        TimerUtil.instance.registRepeatFunc(calcOnlineTime, 1f, -1);
    }

    private static void calcOnlineTime()
    {
        // Adds one second per timer tick to the value `baseInfo` loaded.
        GameData.instance.myPlayer.onlineTime++;
    }

	static void sendEProto(){

	}

	/// <summary>
	/// Replaces all four current fight slots with the confirmed positions. firstFightHeroID and
	/// secondFightHeroID keep the values `baseInfo` set.
	/// </summary>
	static void setWarPosOK(DynamicObj msg){
		int curfight1 = Convert.ToInt32(msg["pos1"]);
		int curfight2 = Convert.ToInt32(msg["pos2"]);
        int curfight3 = Convert.ToInt32(msg["pos3"]);
        int curfight4 = Convert.ToInt32(msg["pos4"]);


        GameData.instance.myPlayer.curFightHeroID = curfight1;
        GameData.instance.myPlayer.curFightHeroID2 = curfight2;
        GameData.instance.myPlayer.curFightHeroID3 = curfight3;
        GameData.instance.myPlayer.curFightHeroID4 = curfight4;
	}

	static void setWarPosError(DynamicObj msg)
	{
		// Only shows a tooltip. The current fight slots stay as they were.
		ToolTipManager.instance.showNormalMes("出战设置失败");
	}

	private static bool _addEnergyFunc = false;
}
