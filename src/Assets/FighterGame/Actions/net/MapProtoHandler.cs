/*
 * Bridges server map messages and the local map scene: regist binds incoming protocol ids to
 * static handlers, which read fields from a DynamicObj and create, move, update or remove MapHero
 * entries through MainMapControl. Positions cross the wire as integers produced by changeToSvrPos
 * and read back with changeToClientPOs, so both sides of every coordinate must go through this
 * pair. Messages about the local player's own id are skipped where the handler checks for it.
 */
using UnityEngine;

public class MapProtoHandler : MonoBehaviour
{
    public const int OFFSET = 6000;
    public MapProtoHandler()
    {
    }

    /// <summary>
    /// Must run once before map messages arrive, since a message whose id has no callback here is
    /// not routed to these handlers.
    /// </summary>
    public static void regist()
    {
        NetManager.instance.registProtoCallback(802u, enterMapOK);
        NetManager.instance.registProtoCallback(803u, newPlayer);
        NetManager.instance.registProtoCallback(806u, playerMove);
        NetManager.instance.registProtoCallback(809u, playerLeave);
        NetManager.instance.registProtoCallback(810u, mapCanEnter);
        NetManager.instance.registProtoCallback(811u, playerLvUp);
        NetManager.instance.registProtoCallback(812u, updatePlayer);
    }

    /// <summary>
    /// Scales to tenths and shifts by OFFSET so the integer stays positive for positions above
    /// -600, e.g. 12.34 gives 6123.4, rounded to 6123, and -5 gives 5950.
    /// </summary>
    public static int changeToSvrPos(float p)
    {
        return Mathf.RoundToInt(p * 10 + OFFSET);
    }

    /// <summary>
    /// Inverse of changeToSvrPos with 0.1 precision: 6123 gives 12.3, so sub-tenth detail is lost
    /// on a round trip.
    /// </summary>
    public static float changeToClientPOs(int p)
    {
        return (p - OFFSET) / 10.0f;
    }

    static void playerLvUp(DynamicObj msg)
    {
        int uid = System.Convert.ToInt32(msg["uid"]);
        int newlv = System.Convert.ToInt32(msg["newlv"]);
        playPlayerLvUp(uid, newlv);
    }

    /// <summary>
    /// Does nothing if the hero is unknown or has no moveAction, since the tip and effect are
    /// placed at its transform.
    /// </summary>
    public static void playPlayerLvUp(int uid, int newlv)
    {
        MapHero mainPlayer = MainMapControl.instance.getMapHero(uid);
        if (mainPlayer != null && mainPlayer.moveAction != null)
        {
            // The tip text is a fixed prefix followed by the new level number.
            ToolTipManager.instance.playLvUpTip(mainPlayer.moveAction.transform.position, "升级" + newlv);

            GameObject lvUpPrefab = ResManager.instance.getRes("effect922") as GameObject;
            if (lvUpPrefab != null)
            {
                lvUpPrefab = Instantiate((Object)lvUpPrefab, mainPlayer.moveAction.transform.position,
                    mainPlayer.moveAction.transform.rotation) as GameObject;
                // Parenting makes the effect follow the hero while it moves, and Destroy removes
                // it after three seconds.
                lvUpPrefab.transform.parent = mainPlayer.moveAction.transform;
                GameObject.Destroy(lvUpPrefab, 3f);
                mainPlayer.lv = newlv;
            }
        }
    }

    static void mapCanEnter(DynamicObj msg)
    {
    }

    public static void sendMapEnter()
    {
        // Falls back to the first main map config entry, taking pos[0] and pos[2] as the two map
        // coordinates.
        NpcConfig mainTownConfig = GameData.instance.configData.mainMap[0];
        int x1 = changeToSvrPos(mainTownConfig.pos[0]);
        int y1 = changeToSvrPos(mainTownConfig.pos[2]);
        // An existing main player overrides the config position, so re-entry keeps the current
        // spot.
        if (MainMapControl.instance.mainPlayer != null)
        {
            x1 = changeToSvrPos(MainMapControl.instance.mainPlayer.x);
            y1 = changeToSvrPos(MainMapControl.instance.mainPlayer.y);
        }
        NetManager.instance.sendProtoParams(801u, 1001, x1, y1);
    }

    static void enterMapOK(DynamicObj msg)
    {
        uint mid = System.Convert.ToUInt32(msg["mapid"]);
        int x = System.Convert.ToInt32(msg["x"]);
        int y = System.Convert.ToInt32(msg["y"]);
        MvcEventDispatcher.instance.dispatch(new EventBase("enter_map_ok"));

        // Assumes mainPlayer is already set; the server coordinates are converted back before
        // placing it at once.
        MainMapControl.instance.mainPlayer.setPosNow(changeToClientPOs(x), changeToClientPOs(y));
    }

    static void newPlayer(DynamicObj msg)
    {
        // The player list arrives as an array under the "count" key.
        DynamicObj[] users = (DynamicObj[])msg["count"];
        foreach (DynamicObj player in users)
        {
            uint uID = System.Convert.ToUInt32(player["uid"]);
            if (uID == GameData.instance.myPlayer.id)
            {
                continue;
            }
            string playerName = player["name"] as string;
            int titleID = System.Convert.ToInt32(player["signid"]);
            int wingID = System.Convert.ToInt32(player["wing_id"]);
            int lv = System.Convert.ToInt32(player["lv"]);
            int vip = System.Convert.ToInt32(player["vip"]);
            int roleID = System.Convert.ToInt32(player["roleid"]);
            int faceID = System.Convert.ToInt32(player["face_id"]);
            int gun1 = System.Convert.ToInt32(player["gun1"]);
            int gun2 = System.Convert.ToInt32(player["gun2"]);
            int px = System.Convert.ToInt32(player["x"]);
            int py = System.Convert.ToInt32(player["y"]);
            // A role id of 0 is replaced with 1 before the hero is created.
            if (roleID == 0)
            {
                roleID = 1;
            }
            MapHero mh = MainMapControl.instance.addMapHero(System.Convert.ToInt32(uID), playerName, lv, vip, roleID, gun1, gun2, changeToClientPOs(px), changeToClientPOs(py), 0, wingID, faceID);
            mh.title = GameData.instance.configData.getRoleTitle(titleID);
        }
    }

    static void playerMove(DynamicObj msg)
    {
        uint uID = System.Convert.ToUInt32(msg["uid"]);
        // Own moves are skipped here, and moves for heroes not on the map are ignored below.
        if (uID == GameData.instance.myPlayer.id)
        {
            return;
        }
        int x = System.Convert.ToInt32(msg["x"]);
        int y = System.Convert.ToInt32(msg["y"]);

        MapHero otherPlayer = MainMapControl.instance.getMapHero(System.Convert.ToInt32(uID));
        if (otherPlayer != null)
        {
            otherPlayer.setXY(changeToClientPOs(x), changeToClientPOs(y));
        }
    }

    static void playerLeave(DynamicObj msg)
    {
        uint uID = System.Convert.ToUInt32(msg["uid"]);
        if (uID == GameData.instance.myPlayer.id)
        {
            return;
        }
        MainMapControl.instance.removeMapHero(System.Convert.ToInt32(uID));
    }

    static void updatePlayer(DynamicObj msg)
    {
        // Updates apply only in mode state 3 while no map is loading; otherwise the message is
        // dropped.
        if (GameModeController.curState == 3
            && !GameModeController.isLoadingMap)
        {
            int uid = System.Convert.ToInt32(msg["uid"]);
            int signID = System.Convert.ToInt32(msg["sign_id"]);
            int wingID = System.Convert.ToInt32(msg["wing_id"]);
            string userName = msg["name"].ToString();
            int vip = System.Convert.ToInt32(msg["vip"]);
            // The server's gun_id and pao_id map onto the hero's gun1 and gun2.
            int gun1 = System.Convert.ToInt32(msg["gun_id"]);
            int gun2 = System.Convert.ToInt32(msg["pao_id"]);
            int faceID = System.Convert.ToInt32(msg["face_id"]);

            MapHero mh = MainMapControl.instance.getMapHero(uid);
            if (mh == null)
            {
                return;
            }
            mh.title = GameData.instance.configData.getRoleTitle(signID);
            mh.wingId = wingID;
            mh.uName = userName;
            mh.vip = vip;
            mh.gun1 = gun1;
            mh.gun2 = gun2;
            mh.uFace = faceID;
        }
    }
}
