/*
 * Static helpers shared by UI screens: opening and closing windows, waiting on network messages
 * before acting, fight-power tips, quality colours, cost checks against the player's holdings,
 * number formatting and free-draw phone notifications. Several read the current player from
 * GameData.instance.myPlayer. The two message-waiting helpers register a catch-all NetManager
 * handler that removes itself on the first matching message, so each call listens only once.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIUtil
{
    //上次提示时的战斗力
    public static int _lastFight;

    //跟随在右侧打开的界面
    private static readonly string[] RIGHT_WINS = new string[] { "pre_ui_chat", "pre_ui_goods_tips" };

    //组队开放等级
    private const int TEAM_OPEN_LV = 9;

    private static GameModeController _gameMode;

    public static GameModeController getGameMode()
    {
        if (_gameMode == null)
        {
            // Found by the GameController object's name once and cached, so later calls skip the
            // lookup.
            _gameMode = GameObject.Find("GameController").GetComponent<GameModeController>();
        }
        return _gameMode;
    }

    public static void openUI(string uiName, object param = null)
    {
        UIManager.instance.loadWindow(uiName, param);
    }

    //收到协议后再打开界面
    public static void loadUIAfterProto(uint protoID, string uiName, object updateData = null, UIManager.LoadedWindowHandler loadedHandler = null, object loadedInfo = null, bool showLoadingIn = true, bool showShield = true, float alpha = 0.5f, int layer = UISortManager.LayerUI)
    {
        // Declared before it is assigned so the lambda can pass itself to removeAllCalBack;
        // messages with other ids are ignored, and the window opens on the first protoID to
        // arrive.
        NetManager.HandlAllProtoDelegate handler = null;
        handler = (id, obj) =>
        {
            if (id != protoID)
            {
                return;
            }
            NetManager.instance.removeAllCalBack(handler);
            UIManager.instance.loadWindow(uiName, updateData, loadedHandler, loadedInfo, showLoadingIn, showShield, alpha, layer);
        };
        NetManager.instance.addAllCalBack(handler);
    }

    //请求其他玩家的信息, 收全后回调 PlayerRoleData
    public static void sendRoleInfoAndCallBack(int uid, bool showLoading, SimpleDelegate.ObjDelegate callback, bool withPvPHeros = false)
    {
        // The handler waits for message 28, or 30 when PvP heroes are requested, with a matching
        // uid; other messages and replies about other players pass through.
        uint lastID = withPvPHeros ? 30u : 28u;
        NetManager.HandlAllProtoDelegate handler = null;
        handler = (id, obj) =>
        {
            if (id != lastID || System.Convert.ToInt32(obj["uid"]) != uid)
            {
                return;
            }
            NetManager.instance.removeAllCalBack(handler);
            if (callback != null)
            {
                // The callback gets the data from getOtherRole(uid) rather than from the message
                // itself.
                callback(GameData.instance.myPlayer.getOtherRole(uid));
            }
        };
        NetManager.instance.addAllCalBack(handler);
        NetManager.instance.sendProtoParamsByLoading(23u, showLoading, uid);
        NetManager.instance.sendProtoParamsByLoading(25u, showLoading, uid);
        NetManager.instance.sendProtoParamsByLoading(27u, showLoading, uid);
        if (withPvPHeros)
        {
            NetManager.instance.sendProtoParamsByLoading(29u, showLoading, uid);
        }
    }

    //战斗力变化提示（登录中到来的数据只记下战斗力）
    public static void showFightChange()
    {
        int fight = GameData.instance.myPlayer.role.fightPow;
        int change = fight - _lastFight;
        // The first call, or any call before login, only records the value. Example: 1000 then
        // 1200 shows 战斗力+200; dropping to 1100 shows 战斗力-100, with the minus coming from the
        // number itself.
        bool first = _lastFight == 0 || !SysProtoHandler.isLogined;
        _lastFight = fight;
        if (first || change == 0)
        {
            return;
        }
        ToolTipManager.instance.showNormalMes("战斗力" + (change > 0 ? "+" : string.Empty) + change);
    }

    //品质颜色 1白 2绿 3蓝 4紫 5橙
    public static Color changeColor(int quality)
    {
        // Quality 1 and any unknown value fall through to white.
        switch (quality)
        {
            case 2:
                return new Color(0.35f, 1f, 0f);
            case 3:
                return new Color(0f, 0.82f, 1f);
            case 4:
                return new Color(0.92f, 0.2f, 0.99f);
            case 5:
                return new Color(1f, 0.4f, 0f);
            default:
                return Color.white;
        }
    }

    //让特效等层级的物体总在界面的层级中显示
    public static void addAlwayLayer(Transform tf, int[] layers)
    {
        // Includes tf itself and inactive children; objects already on one of the given layers
        // keep them, and everything else takes tf's layer.
        foreach (Transform child in tf.GetComponentsInChildren<Transform>(true))
        {
            if (System.Array.IndexOf(layers, child.gameObject.layer) >= 0)
            {
                continue;
            }
            child.gameObject.layer = tf.gameObject.layer;
        }
    }

    //拥有的数量 type: 1金币 2钻石 3历练 5道具 9荣誉 11活跃 12招募币 14绑定钻
    public static int getOwnWorth(int type, int id)
    {
        PlayerData player = GameData.instance.myPlayer;
        // Types without a case return 0; only type 5 uses id, as a goods config id.
        switch (type)
        {
            case 1:
                return player.gold;
            case 2:
                return player.diamond;
            case 3:
                return player.lilian;
            case 5:
                return player.bag.getGoodsNumByConfigID(id);
            case 9:
                return player.honor;
            case 11:
                return player.active;
            case 12:
                return player.heroPoint;
            case 14:
                return player.pinkDiamond;
        }
        return 0;
    }

    //costs: [类型, id, 数量]
    public static bool canCost(int[][] costs, out string mes)
    {
        mes = null;
        // Returns false with mes naming the first short resource, or true with mes null when all
        // rows pass, including an empty array. Example: [[1,0,500]] with 300 gold gives 金币不足.
        for (int i = 0; i < costs.Length; i++)
        {
            int[] cost = costs[i];
            if (getOwnWorth(cost[0], cost[1]) < cost[2])
            {
                mes = getWorthName(cost[0], cost[1]) + "不足";
                return false;
            }
        }
        return true;
    }

    private static string getWorthName(int type, int id)
    {
        switch (type)
        {
            case 1:
                return "金币";
            case 2:
                return "钻石";
            case 3:
                return "历练石";
            case 5:
                return GameData.instance.configData.getGoodsConfigByID(id).name;
            case 9:
                return "荣誉";
            case 11:
                return "活跃值";
            case 12:
                return "招募币";
            case 14:
                return "绑定钻";
        }
        return string.Empty;
    }

    //功能是否开启 1组队
    public static bool canOpenUI(int type)
    {
        // Only type 1 is gated: players below level 9 get a tip and false, and every other type
        // returns true.
        if (type == 1 && GameData.instance.myPlayer.playerLevel < TEAM_OPEN_LV)
        {
            ToolTipManager.instance.showNormalMes(TEAM_OPEN_LV + "级开启组队");
            return false;
        }
        return true;
    }

    //加入队伍
    public static void openTeamUI(int teamID)
    {
        if (canOpenUI(1))
        {
            NetManager.instance.sendProtoParams(1105u, teamID);
        }
    }

    public static void closeRightWin()
    {
        for (int i = 0; i < RIGHT_WINS.Length; i++)
        {
            UIManager.instance.closeWindow(RIGHT_WINS[i]);
        }
    }

    public static void btnYellowLbl(UILabel lbl)
    {
        lbl.color = new Color(1f, 0.92f, 0.6f);
    }

    public static void btnBlueLbl(UILabel lbl)
    {
        lbl.color = new Color(0.75f, 0.9f, 1f);
    }

    public static void btnGreyLbl(UILabel lbl)
    {
        lbl.color = Color.gray;
    }

    //大数字转中文单位: 123456 -> 12万
    public static string chNumStr(int num)
    {
        // Values from 100000 up get 万 and from 100000000 up get 亿, using integer division: 123456
        // gives 12万, 99999 stays 99999, and 250000000 gives 2亿.
        if (num >= 100000000)
        {
            return num / 100000000 + "亿";
        }
        if (num >= 100000)
        {
            return num / 10000 + "万";
        }
        return num.ToString();
    }

    //保留小数位, trimZero时去掉末尾的0
    public static string calFloatStr(float val, int digits, bool trimZero)
    {
        // Formats with the invariant culture so the separator is always '.'.
        string str = val.ToString("F" + digits, System.Globalization.CultureInfo.InvariantCulture);
        // The '.' check keeps whole numbers intact: without it, digits 0 on 10 would trim to 1.
        // Example: 2.50 becomes 2.5 and 3.00 becomes 3.
        if (trimZero && str.IndexOf('.') >= 0)
        {
            str = str.TrimEnd('0').TrimEnd('.');
        }
        return str;
    }

    //免费抽奖的推送通知
    public static void setMobileNotify()
    {
        string[] notify = PlayerPrefs.GetString("notify_arr", "1,1,1").Split(',');
        // Existing notifications are cleared on every call, so turning the first flag off also
        // removes ones already scheduled.
        MobileControl.callCurActivity("clearNotify");
        if (notify[0] != "1")
        {
            return;
        }
        // Schedules one notification for each of draw types 1 and 2, at the whole seconds left
        // until its free draw; times already past are skipped.
        for (int type = 1; type <= 2; type++)
        {
            double sec = (GameData.instance.myPlayer.drawData.getFreeEndTime(type) - GameData.instance.serverTime).TotalSeconds;
            if (sec > 0)
            {
                MobileControl.callCurActivity("addNotify", ((int)sec).ToString(), "免费抽奖时间到了");
            }
        }
    }
}
