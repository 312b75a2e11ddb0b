/*
 * Handles arena server messages. Each message carries a type field that picks the data set: 1
 * selects myPlayer.pkData1 and any other value selects pkData3. regist binds each protocol number
 * to a handler. The handlers write the message fields into the chosen PlayerPKData and raise
 * string-named MVC events that the UI listens to. The opponent list and the top-50 ranking turn
 * entries with uid 0 into robot players built on the spot, with 1 hero for type 1 and 3 heroes
 * otherwise. challengeInfo and its later callback RecvChanllengInfo share _cType, because the
 * challenger's role data arrives through UIUtil after challengeInfo returns.
 */
using System.Collections.Generic;

public class JJCProtoHandler
{
    public JJCProtoHandler()
    {
    }

	public static int result = 1;

	/// <summary>
	/// Holds the type of the last challengeInfo message so RecvChanllengInfo can pick the same data
	/// set when the role data arrives. It starts at 1, so pkData1 is the default.
	/// </summary>
	static int _cType = 1;

    /// <summary>
    /// Binds each server protocol number to its handler through NetManager.registProtoCallback. The
    /// numbers must match the ids the server sends.
    /// </summary>
    public static void regist()
    {
        NetManager.instance.registProtoCallback(722u, notOpen);
        NetManager.instance.registProtoCallback(723u, info);
        NetManager.instance.registProtoCallback(725u, user);
        NetManager.instance.registProtoCallback(726u, challengeInfo);
        NetManager.instance.registProtoCallback(728u, defHeros);
        NetManager.instance.registProtoCallback(730u, defHoerOk);
        NetManager.instance.registProtoCallback(731u, sysHero);
        NetManager.instance.registProtoCallback(734u, end);
        NetManager.instance.registProtoCallback(736u, clearCDTime);
        NetManager.instance.registProtoCallback(739u, top50);
        NetManager.instance.registProtoCallback(741u, record);
        NetManager.instance.registProtoCallback(743u, resetOK);
        NetManager.instance.registProtoCallback(744u, resetError);
        NetManager.instance.registProtoCallback(746u, jjcNewRecord);

    }

    /// <summary>
    /// Setting cd to the current server time makes the cooldown end now. resetOK raises the same
    /// "pk_cd_time_clear" event.
    /// </summary>
    static void clearCDTime(DynamicObj obj)
    {
        int type = System.Convert.ToInt32(obj["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        pkData.cd = GameData.instance.serverTime;
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_cd_time_clear"));
    }

    static void notOpen(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        ToolTipManager.instance.showNormalMes("竞技场未开放");
    }

    static void info(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        // cType is the hero count given to generated robots: 1 for type 1, and 3 for any other
        // type.
        int cType = type == 1 ? 1 : 3;
        pkData.rank = System.Convert.ToInt32(msg["rank"]);
        // The "num" field is stored as pkRetainTime, which resetOK later raises by 5.
        pkData.pkRetainTime = System.Convert.ToInt32(msg["num"]);
        // cdtime arrives as a uint and DateUtil.ConvertIntDateTime turns it into the date stored
        // as cd.
        uint cd = (uint)msg["cdtime"];
        pkData.cd = DateUtil.ConvertIntDateTime(cd);

        DynamicObj[] datas = (DynamicObj[])msg["count"];
        List<PlayerPKPlayer> pkPlayers = new List<PlayerPKPlayer>();
        foreach (DynamicObj d in datas)
        {
            int uid = System.Convert.ToInt32(d["uid"]);
            int roleID = System.Convert.ToInt32(d["roleid"]);

            PlayerPKPlayer pkPlayer = null;
            // A uid of 0 marks a slot with no real player. A robot with a random role, name and
            // heroes is built for the rank the server gave.
            if (uid == 0)
            {
                if (pkData.fightHero[0] != null)
                {
                    pkPlayer = createRandomPKPlayer(cType, System.Convert.ToInt32(d["rank"]));
                }
                else
                {
                    pkPlayer = createRandomPKPlayer(cType, System.Convert.ToInt32(d["rank"]));
                }
            }
            else
            {
                List<HeroData> heros = new List<HeroData>();
                DynamicObj[] heroObjs = (DynamicObj[])d["heroCount"];
                foreach (DynamicObj hf in heroObjs)
                {
                    int h = System.Convert.ToInt32(hf["heroID"]);
                    // A heroID of 0 marks an empty hero slot and is skipped, so the heroes array
                    // can be shorter than heroCount. The heroID is passed as both the first and
                    // the last HeroData argument.
                    if (h != 0)
                    {
                        int hlv = System.Convert.ToInt32(hf["heroLv"]);
                        HeroData hd = new HeroData(h, hlv, 1, h);
                        heros.Add(hd);
                    }
                }
                // The role data is built from the same entry, so rid equals the uid.
                PlayerRoleData rd = new PlayerRoleData();
                rd.roleConfig = GameData.instance.configData.getRole(roleID);
                rd.face = System.Convert.ToInt32(d["face"]);
                rd.rName = d["name"] as string;
                rd.rid = System.Convert.ToInt32(d["uid"]);
                pkPlayer = new PlayerPKPlayer(System.Convert.ToInt32(d["uid"]), System.Convert.ToInt32(d["lv"]), System.Convert.ToInt32(d["face"]), d["name"] as string,
                                            System.Convert.ToInt32(d["rank"]), System.Convert.ToInt32(d["power"]), heros.ToArray(), rd);
            }
            pkPlayers.Add(pkPlayer);
        }
        // The whole opponent list is replaced, in the order the server sent it.
        pkData.pkPlayers = pkPlayers;
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_player_list_change"));
    }

    static void user(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        pkData.rank = System.Convert.ToInt32(msg["rank"]);
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_rank_change"));
    }

    static void challengeInfo(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        // _cType is stored before the asynchronous role request, so the callback updates the same
        // data set.
        _cType = type;
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        int challengId = System.Convert.ToInt32(msg["uid"]);
        // A uid of 0 means there is no challenger to fetch, so "pk_challenge_set" is raised at
        // once.
        if (challengId != 0)
        {
			UIUtil.sendRoleInfoAndCallBack(challengId, true, RecvChanllengInfo);
        }
        else
        {
            MvcEventDispatcher.instance.dispatch(new EventBase("pk_challenge_set"));
        }
    }

    /// <summary>
    /// Expects a PlayerRoleData and copies it, together with its otherHeroLisFromSvr heroes, into
    /// the existing pkData.challengPlayer. That object must already be set.
    /// </summary>
    static void RecvChanllengInfo(object pd)
    {
		PlayerRoleData prd = pd as PlayerRoleData;

		PlayerPKData pkData = _cType == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
		pkData.challengPlayer.roleData = prd;
		pkData.challengPlayer.heros = prd.otherHeroLisFromSvr.ToArray();
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_challenge_set"));
    }

    static void defHeros(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        DynamicObj[] hs = (DynamicObj[])msg["count"];
        // Entry i of the count array fills fightHero[i], and a heroid of 0 clears that slot. Slots
        // past the message's length keep their old values.
        for (int i = 0; i < hs.Length; ++i)
        {
            int hid = System.Convert.ToInt32(hs[i]["heroid"]);
            if (hid != 0)
            {
                // The hero is looked up among the player's own heroes by its id.
                pkData.fightHero[i] = GameData.instance.myPlayer.getHeroByID(hid);
            }
            else
            {
                pkData.fightHero[i] = null;
            }
        }
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_fight_hero_change"));
    }

    /// <summary>
    /// Changes no data and only raises "pk_fight_hero_change" so the UI refreshes.
    /// </summary>
    static void defHoerOk(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_fight_hero_change"));
    }

    /// <summary>
    /// Changes no data and only raises "pk_challenge_set".
    /// </summary>
    static void sysHero(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_challenge_set"));
    }

    /// <summary>
    /// Raises "pk_end" and then "fight_ready_end_finish", in that order, whatever the type.
    /// </summary>
    static void end(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_end"));
        MvcEventDispatcher.instance.dispatch(new EventBase("fight_ready_end_finish"));
    }

    /// <summary>
    /// Builds a robot opponent with uid 0, level 1 and power 0. Its heroes, weapon id (1101 or
    /// 1102), role config, face and name are chosen at random. For example, heroNum 3 and rank 12
    /// give a robot at rank 12 with up to 3 heroes.
    /// </summary>
    static PlayerPKPlayer createRandomPKPlayer(int heroNum, int rank)
    {
        List<HeroData> heros = createRandomHero(heroNum);
        PlayerRoleData prd = new PlayerRoleData();
        int weaponID = CollectionUtil.getRandomItem(1101, 1102);
        // Only the first weapon slot of the robot's role data is filled.
        prd.weapons[0] = new WeaponData(0, 1, weaponID);
        prd.roleConfig = CollectionUtil.getRandomItem(GameData.instance.configData.getAllRoleConfig());
        string playerName = TeamMesUI.getRandomName();
        prd.rName = playerName;
        PlayerPKPlayer pkPlayer = new PlayerPKPlayer(0, 1, CollectionUtil.randomRange(101,102), playerName, rank, 0, heros.ToArray(), prd);
        return pkPlayer;
    }

    /// <summary>
    /// Picks up to num hero configs from getHeroConfigByType(-1, 1), each at the player's current
    /// level. Each picked config is removed from the list so no hero repeats, and the loop stops
    /// when the list runs out. When a config's main weapon is not found, that pick is skipped and
    /// not retried, so fewer than num heroes can come back. For example, num 3 with only 2
    /// candidates gives at most 2 heroes.
    /// </summary>
    static List<HeroData> createRandomHero(int num)
    {
        List<HeroConfig> list = GameData.instance.configData.getHeroConfigByType(-1, 1);
        List<HeroData> heros = new List<HeroData>();
        int curLv = GameData.instance.myPlayer.playerLevel;
        for (int i = 0; i < num; ++i)
        {
            if (list.Count <= 0)
            {
                break;
            }
            HeroConfig hc = CollectionUtil.getRandomItem(list);
            int configID = hc.id;
            HeroData data = new HeroData(hc.heroID, curLv, 1, configID);
            if (GameData.instance.configData.getWeaponConfigByID(hc.main_weapon) == null)
            {
                continue;
            }
            WeaponData main = new WeaponData(hc.main_weapon, 0, hc.main_weapon);
            WeaponData slave = null;
            // Equipment slot 1 gets the main weapon and slot 2 is set to null.
            data.setEquip(1, main);
            data.setEquip(2, slave);
            heros.Add(data);
            list.Remove(hc);
        }

        return heros;
    }

    static void top50(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        int cType = type == 1 ? 1 : 3;
        // The ranking starts as 50 null slots, where slot i holds rank i + 1.
        pkData.rankPlayer = new List<PlayerPKPlayer>();
        for (int i=1;i<=50;++i)
        {
            pkData.rankPlayer.Add(null);
        }
        DynamicObj[] players = (DynamicObj[])msg["count"];
        foreach (DynamicObj d in players)
        {
            PlayerPKPlayer pkPlayer = null;
            int uid = System.Convert.ToInt32(d["uid"]);
            int rank = System.Convert.ToInt32(d["rank"]);
            if (uid != 0)
            {
                int face = System.Convert.ToInt32(d["face"]);
                string playerName = d["name"].ToString();
                int lv = System.Convert.ToInt32(d["lv"]);
                int power = System.Convert.ToInt32(d["power"]);
                List<HeroData> heros = new List<HeroData>();
                DynamicObj[] heroObjs = (DynamicObj[])d["heroCount"];
                for (int i = 0; i < heroObjs.Length; ++i)
                {
                    int hid = System.Convert.ToInt32(heroObjs[i]["heroID"]);
                    int hlv = System.Convert.ToInt32(heroObjs[i]["heroLv"]);
                    // A hero is dropped when its hero config or its main weapon config is missing.
                    HeroConfig hc = GameData.instance.configData.getHeroConfigByConfigID(hid);
                    if (hc == null)
                    {
                        continue;
                    }
                    WeaponConfig wc = GameData.instance.configData.getWeaponConfigByID(hc.main_weapon);
                    if (wc == null)
                    {
                        continue;
                    }
                    heros.Add(new HeroData(hid, hlv, 1, hid));
                }
                // Real players in the ranking get null role data, unlike the opponents built in
                // info.
                pkPlayer = new PlayerPKPlayer(uid, lv, face, playerName, rank, power, heros.ToArray(), null);
            }
            else
            {
                pkPlayer = createRandomPKPlayer(cType, rank);
            }
			// Rank 1 maps to index 0. Rank 0 or 51 falls outside the list and is only logged. When
			// two entries share a rank, the first one is kept.
			int index = rank - 1;
			if (index < 0 || index >= pkData.rankPlayer.Count)
            {
                SimpleDebug.Warning("rank error:" + rank);
            }
            else if (pkData.rankPlayer[index] == null)
            {
				pkData.rankPlayer[index] = pkPlayer;
            }
            else
            {
                SimpleDebug.Warning("rank has two player, rank:" + rank);
            }
            
        }
        //竞技场机器人
        for (int i = 0; i < pkData.rankPlayer.Count; ++i)
        {
            // Every rank the server left empty gets a robot, so the list always holds 50 players.
            // For example, if the server sends ranks 1 to 20, ranks 21 to 50 become robots.
            if (pkData.rankPlayer[i] == null)
            {
                PlayerPKPlayer pkPlayer = createRandomPKPlayer(cType, i+1);
                pkData.rankPlayer[i] = pkPlayer;
            }
        }
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_rank_list_change"));
        
    }

    static void record(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        // The history is rebuilt from scratch on each message.
        pkData.historyPlayer = new List<PlayerPKHistory>();
        DynamicObj[] recs = (DynamicObj[])msg["count"];
        foreach (DynamicObj d in recs)
        {
            int uid1 = System.Convert.ToInt32(d["uid1"]);
            int lv1 = System.Convert.ToInt32(d["lv1"]);
            int face1 = System.Convert.ToInt32(d["face1"]);
            int rank1 = System.Convert.ToInt32(d["rank1"]);
            string name1 = d["name1"].ToString();
            int uid2 = System.Convert.ToInt32(d["uid2"]);
            int lv2 = System.Convert.ToInt32(d["lv2"]);
            int face2 = System.Convert.ToInt32(d["face2"]);
            int rank2 = System.Convert.ToInt32(d["rank2"]);
            string name2 = d["name2"].ToString();
            // Each record is turned to the local player's view: when the player is uid1, the
            // opponent is side 2, otherwise side 1.
            bool isOwn = uid1 == GameData.instance.myPlayer.id;
            int uid = isOwn ? uid2 : uid1;
            int lv = isOwn ? lv2 : lv1;
            int face = isOwn ? face2 : face1;
            string uname = isOwn ? name2 : name1;
            // A robot opponent gets level 1, face 1 and a fresh random name each time the history
            // loads.
            if (uid == 0)
            {
                lv = 1;
                face = 1;
                uname = TeamMesUI.getRandomName();
            }
            PlayerPKPlayer theOne = new PlayerPKPlayer(uid, lv, face, uname, 0, 0, null, null);
            // For example, with the player as uid1, rank1 10 and rank2 7, changedRank is 3 and win
            // is true. With the player as uid2, rank1 5 and rank2 8, changedRank is 3 and win is
            // true.
            int changedRank = isOwn ? rank1 - rank2 : rank2 - rank1;
            bool win = isOwn ? rank1 > rank2 : rank2 >= rank1;
            // Only the size of the rank change is stored. The direction comes from win.
            PlayerPKHistory pkH = new PlayerPKHistory(theOne, win, UnityEngine.Mathf.Abs(changedRank));
            pkData.historyPlayer.Add(pkH);
        }
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_history_change"));
    }

    static void resetOK(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        // Adds 5 to the local count without reading a count from the message, and reuses the
        // cooldown-cleared event to refresh the UI.
        pkData.pkRetainTime += 5;
        MvcEventDispatcher.instance.dispatch(new EventBase("pk_cd_time_clear"));
    }

    static void resetError(DynamicObj msg)
    {
		// Only shows a message box. No arena data changes.
		MessageBoxManager.instance.addMes("购买次数失败");
    }

    static void jjcNewRecord(DynamicObj msg)
    {
        int type = System.Convert.ToInt32(msg["type"]);
        PlayerPKData pkData = type == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        // A hasnew value of 1 sets the flag. Any other value clears it.
        pkData.hasNewRecord = System.Convert.ToInt32(msg["hasnew"]) == 1 ? true : false;
        MvcEventDispatcher.instance.dispatch(new EventBase("jjc_new_record"));
    }
}
