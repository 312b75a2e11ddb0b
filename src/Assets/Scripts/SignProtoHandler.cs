/*
 * Handles the title protocols (头衔). signInfo rebuilds the role's owned titles and its current
 * title, and may light the title red point on the main UI. changeSignOk sets the player's own
 * title and copies it onto the map player. mapChangeSign updates another player's title on the
 * map.
 */
using UnityEngine;
using System;

/**
 * 头衔模块协议
 * */
public class SignProtoHandler : MonoBehaviour
{
    private static bool _firstRev = true;

    public static void regist()
    {
        NetManager.instance.registProtoCallback(901, signInfo);
        NetManager.instance.registProtoCallback(904, changeSignOk);
        NetManager.instance.registProtoCallback(905, changeSignError);
        NetManager.instance.registProtoCallback(906, mapChangeSign);
    }

    /**
     * 头衔列表
    */ 
    private static void signInfo(DynamicObj msg)
    {
        int curSignID = Convert.ToInt32(msg["cur_sign"]);

        // The count is taken before Clear. Comparing it with the new count shows whether titles
        // appeared where there were none.
        int oldCnt = GameData.instance.myPlayer.role.roleTitleList.Count;
        GameData.instance.myPlayer.role.roleTitleList.Clear();

        DynamicObj[] dataAr = msg["count"] as DynamicObj[];

        for (int i = 0; i < dataAr.Length; i++)
        {
            int signID = Convert.ToInt32(dataAr[i]["sign_id"]);
            // A sign_id of 0 is skipped, so it never becomes a list entry.
            if (signID == 0)
            {
                continue;
            }

            RoleTitle roleTile = new RoleTitle();
            roleTile.title = GameData.instance.configData.getRoleTitle(signID);

            GameData.instance.myPlayer.role.roleTitleList.Add(roleTile);
        }

        // A cur_sign of 0 means no title is worn.
        if (curSignID == 0)
        {
            GameData.instance.myPlayer.role.roleTitle = null;
        }
        else
        {
            RoleTitle tileObj = GameData.instance.myPlayer.role.getTitle(curSignID);
            // If the current title is not among the owned ones, a placeholder entry with time 0 is
            // added, so the list always contains the worn title.
            if (tileObj == null)
            {
                Debug.LogWarning("cur title not in in list id:" + curSignID);
                RoleTitle tmpTileObj = new RoleTitle();
                tmpTileObj.title = GameData.instance.configData.getRoleTitle(curSignID);
                tmpTileObj.time = Convert.ToUInt32(0);
                GameData.instance.myPlayer.role.roleTitleList.Add(tmpTileObj);
                tileObj = tmpTileObj;
            }

            GameData.instance.myPlayer.role.roleTitle = tileObj.title;
        }

        // The red point is shown only when the list went from empty to non-empty after the initial
        // server data has loaded. For example, oldCnt 0, a new count of 2 and initedDataFromSvr
        // true turn the point on. The same change during the initial load does not.
        if (GameData.instance.myPlayer.role.roleTitleList.Count > oldCnt && oldCnt == 0 && SysProtoHandler.initedDataFromSvr)
        {
            RoleMesUI.showTitilePoint = true;
            // Unity's object-to-bool check skips the refresh when the main UI is absent.
            if (UIManager.instance.mainUI)
            {
                UIManager.instance.mainUI.updateUI();
            }
        }

    }


    /**
     * 切换头衔成功
     * */
    private static void changeSignOk(DynamicObj msg)
    {
        int signId = Convert.ToInt32(msg["sign_id"]);
        GameData.instance.myPlayer.role.roleTitle = GameData.instance.configData.getRoleTitle(signId);

        // The title is copied onto the main player's map object so the shown title changes too.
        MainMapControl.instance.mainPlayer.title = GameData.instance.myPlayer.role.roleTitle;
        UIUtil.showFightChange();
    }
    /**
     * 切换头衔失败
     * */
    private static void changeSignError(DynamicObj msg)
    {
        ToolTipManager.instance.showNormalMes("更改称号失败");
    }

    /**
     * 其他玩家切换头衔成功
     * */
    private static void mapChangeSign(DynamicObj msg)
    {
        int uid = Convert.ToInt32(msg["uid"]);

        int newSignId = Convert.ToInt32(msg["sign_id"]);

        // If the player with this uid is not on the current map, the reply is ignored.
        MapHero hero = MainMapControl.instance.getMapHero(uid);
        if (hero != null)
        {
            hero.title = GameData.instance.configData.getRoleTitle(newSignId);
        }
    }
}
