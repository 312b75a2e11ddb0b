/*
 * Routes arena server messages. regist binds message IDs to static handlers on NetManager. Match
 * results become a "pvp_math_result" event carrying a PVPMatchResult value, and a run of fight
 * messages is passed unchanged to PvPTimeController.addProto under its own ID. A human opponent is
 * loaded by asking UIUtil for role info. An AI opponent is built locally from the player's role
 * with a random role config, name and hero configs. Both paths end in revEnemyData, which stores
 * the enemy on PvPTimeController before signalling OK.
 */
using System.Collections.Generic;
using System;

public class ArenaProtoHandler
{
    /// <summary>
    /// Binds each listed arena message ID to one handler on NetManager.
    /// </summary>
    public static void regist()
    {
        NetManager.instance.registProtoCallback(1152u, onMatchOk);
        NetManager.instance.registProtoCallback(1167u, onMatchFail);
        NetManager.instance.registProtoCallback(1154u, forward1154);
        NetManager.instance.registProtoCallback(1156u, forward1156);
        NetManager.instance.registProtoCallback(1158u, forward1158);
        NetManager.instance.registProtoCallback(1160u, forward1160);
        NetManager.instance.registProtoCallback(1162u, forward1162);
        NetManager.instance.registProtoCallback(1163u, forward1163);
        NetManager.instance.registProtoCallback(1164u, forward1164);
        NetManager.instance.registProtoCallback(1165u, forward1165);
        NetManager.instance.registProtoCallback(1166u, forward1166);
        NetManager.instance.registProtoCallback(1169u, forward1169);
        NetManager.instance.registProtoCallback(1179u, forward1179);
        NetManager.instance.registProtoCallback(1181u, forward1181);
        NetManager.instance.registProtoCallback(1182u, forward1182);
        NetManager.instance.registProtoCallback(1183u, onMatchNotEnough);
        NetManager.instance.registProtoCallback(1185u, onMatchTimesLimit);
        NetManager.instance.registProtoCallback(1187u, onArenaInfo);
        NetManager.instance.registProtoCallback(1188u, onAiInfo);
    }

    private static void onMatchOk(DynamicObj msg)
    {
        // pos goes into pPointPos, and TID names the opponent whose role data is requested next.
        int pos = Convert.ToInt32(msg["pos"]);
        int enemyID = Convert.ToInt32(msg["TID"]);
        // isFightAI is cleared and pPointPos is set before the role request, so the controller
        // already describes a human match when revEnemyData stores the enemy.
        PvPTimeController.instance.pPointPos = pos;
        PvPTimeController.instance.isFightAI = false;

        // revEnemyData is the callback: it receives the fetched data as an object and signals OK
        // or FAIL.
        UIUtil.sendRoleInfoAndCallBack(enemyID, true, revEnemyData, true);
    }

    private static void onAiInfo(DynamicObj msg)
    {
        // The AI path sets isFightAI and the power rate from power_rate, then picks pPointPos at
        // random from CollectionUtil.randomRange(1, 2).
        PvPTimeController.instance.isFightAI = true;
        PvPTimeController.instance.aiFghtPowrate = Convert.ToInt32(msg["power_rate"]);
        PvPTimeController.instance.pPointPos = CollectionUtil.randomRange(1, 2);
        // The opponent is built from PlayerRoleData.clone of the player's own role, then given a
        // random role config and a random name.
        PlayerRoleData pData = PlayerRoleData.clone(GameData.instance.myPlayer.role);
        pData.roleConfig = CollectionUtil.getRandomItem(GameData.instance.configData.getAllRoleConfig());
        pData.rName = TeamMesUI.getRandomName();
        // keyList is a new List copied from getHeroConfigByType(-1, 1), so removing picks from it
        // leaves the config data's own collection untouched.
        List<HeroConfig> keyList = new List<HeroConfig>(GameData.instance.configData.getHeroConfigByType(-1, 1));
        List<HeroData> heroDatas = GameData.instance.myPlayer.role.otherPvPHeroListFromSvr;
        List<HeroData> herodataList = new List<HeroData>();
        // Walks otherPvPHeroListFromSvr and skips null slots; each remaining hero is cloned and
        // given a config drawn at random from keyList.
        for (int i = 0; i < heroDatas.Count; i++)
        {
            HeroData _hd = heroDatas[i];
            if (_hd != null)
            {
                _hd = _hd.clone();
                HeroConfig _hConf = CollectionUtil.getRandomItem(keyList);
                // Removing the pick stops the same config entry from being drawn for a second
                // hero; if the pick is null, the hero keeps the config it was cloned with.
                keyList.Remove(_hConf);
                if (_hConf != null)
                {
                    _hd.config = _hConf;
                }
                herodataList.Add(_hd);
            }
        }
        // The built role goes straight to revEnemyData, the same exit as a human match, so
        // listeners see one OK event either way.
        pData.otherPvPHeroListFromSvr = herodataList;
        revEnemyData(pData);
    }

    private static void revEnemyData(object info)
    {
        // The as cast turns null, or any value that is not PlayerRoleData, into null; that case is
        // reported as FAIL and leaves enemyRoleData unchanged.
        PlayerRoleData rdata = info as PlayerRoleData;
        if (rdata == null)
        {
            UnityEngine.Debug.LogWarning("can not get pvp data from server");
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("pvp_math_result", (int)PVPMatchResult.FAIL));
            return;
        }
        // enemyRoleData is set before the OK event so that listeners can read it.
        PvPTimeController.instance.enemyRoleData = rdata;
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("pvp_math_result", (int)PVPMatchResult.OK));
    }

    /// <summary>
    /// The three failure handlers ignore the message body and only dispatch their PVPMatchResult
    /// value.
    /// </summary>
    private static void onMatchFail(DynamicObj msg)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("pvp_math_result", (int)PVPMatchResult.FAIL));
    }

    private static void onMatchNotEnough(DynamicObj msg)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("pvp_math_result", (int)PVPMatchResult.NOT_ENOUGH));
    }

    private static void onMatchTimesLimit(DynamicObj msg)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("pvp_math_result", (int)PVPMatchResult.TIMES_LIMIT));
    }
    private static void onArenaInfo(DynamicObj msg)
    {
        // The score is written to both pvpTime.score and role.arenaScore, so the two are equal
        // after each arena info message.
        int pScore = ConvertTry.toInt32(msg["score"]);
        int rewardTime = ConvertTry.toInt32(msg["reward_time"]);
        GameData.instance.myPlayer.pvpTime.score = pScore;
        GameData.instance.myPlayer.role.arenaScore = pScore;
        GameData.instance.myPlayer.pvpTime.rewarTime = rewardTime;
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("pvp_base_info"));
    }
    private static void onRankInfo(DynamicObj msg)
    {
        // Rebuilds rankData from scratch: the list is replaced before the loop, so entries from an
        // earlier call are dropped. msg["count"] must hold a DynamicObj[].
        DynamicObj[] outObj = msg["count"] as DynamicObj[];

        GameData.instance.myPlayer.pvpTime.rankData = new List<PlayerPvPTimeRankData>();
        for (int i = 0; i < outObj.Length; i++)
        {
            DynamicObj dobj = outObj[i];
            int uid = ConvertTry.toInt32(dobj["uid"]);
            int roleid = ConvertTry.toInt32(dobj["roleid"]);
            int score = ConvertTry.toInt32(dobj["score"]);
            int rank = ConvertTry.toInt32(dobj["rank"]);
            int face = ConvertTry.toInt32(dobj["face"]);
            // name is cast directly, so the field must hold a string or null.
            string rname = (string)dobj["name"];
            int lv = ConvertTry.toInt32(dobj["lv"]);
            int power = ConvertTry.toInt32(dobj["power"]);
            GameData.instance.myPlayer.pvpTime.rankData.Add(new PlayerPvPTimeRankData(uid, rank, rname, score, lv, power, face));
        }
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("pvp_time_rank_fresh"));
    }

    /// <summary>
    /// Each forwardNNNN method passes the message on under the same ID it was registered with;
    /// PvPTimeController.addProto does the handling.
    /// </summary>
    private static void forward1154(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1154u, msg);
    }
    private static void forward1156(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1156u, msg);
    }
    private static void forward1158(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1158u, msg);
    }
    private static void forward1160(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1160u, msg);
    }
    private static void forward1162(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1162u, msg);
    }
    private static void forward1163(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1163u, msg);
    }
    private static void forward1164(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1164u, msg);
    }
    private static void forward1165(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1165u, msg);
    }
    private static void forward1166(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1166u, msg);
    }
    private static void forward1169(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1169u, msg);
    }
    private static void forward1179(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1179u, msg);
    }
    private static void forward1181(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1181u, msg);
    }
    private static void forward1182(DynamicObj msg)
    {
        PvPTimeController.instance.addProto(1182u, msg);
    }
}
