/*
 * Passes defense dungeon messages to DefDungeonController.addProto, each under the message ID it
 * was registered with, so the controller does the actual work. Alongside the forwarding it keeps
 * roles, a static map from player uid to that player's member-join message. An enter result clears
 * the map and each member join fills it. Leave messages are forwarded without touching the map.
 */
using System.Collections.Generic;

public class DefDungeonProtoHandler
{
    /// <summary>
    /// Keyed by uid. The first join message for a uid is kept, and later joins for the same uid
    /// leave it in place. Entries stay until the next enter result, because leaving does not remove
    /// them.
    /// </summary>
    public static Dictionary<int, DynamicObj> roles = new Dictionary<int, DynamicObj>();
    public static void regist()
    {
        NetManager.instance.registProtoCallback(1052u, enter); //进入结果
        NetManager.instance.registProtoCallback(1053u, addMember); //玩家进入
        NetManager.instance.registProtoCallback(1054u, leaveMember); //玩家离开
        NetManager.instance.registProtoCallback(1055u, start); //开始挑战
        NetManager.instance.registProtoCallback(1057u, fightResult); // 你失败了，结束
        NetManager.instance.registProtoCallback(1060u, forbidError);
        NetManager.instance.registProtoCallback(1061u, forbidErrorNoTarget);
        NetManager.instance.registProtoCallback(1063u, monsterDie); //怪物死亡 返回进度
        NetManager.instance.registProtoCallback(1064u, baseInfo); //基地状态
        NetManager.instance.registProtoCallback(1065u, wave); //怪物刷新 波
        NetManager.instance.registProtoCallback(1066u, skill); //玩家使用技能
        NetManager.instance.registProtoCallback(1067u, endReward); //发放奖励
        NetManager.instance.registProtoCallback(1068u, endForbidEnter); //结束
        NetManager.instance.registProtoCallback(1070u, baseAttack); //基地被打
        NetManager.instance.registProtoCallback(1071u, monsterAdd); //怪物刷新 单 
        NetManager.instance.registProtoCallback(1072u, monsterAttack); //怪物攻击
        NetManager.instance.registProtoCallback(1073u, monsterHurt); //怪物受击
        NetManager.instance.registProtoCallback(1077u, operCheckError);
        NetManager.instance.registProtoCallback(1079u, playSet);
        NetManager.instance.registProtoCallback(1080u, pre);
    }

    private static void enter(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1052u, msg);
        // Clearing after forwarding drops members from an earlier session, so the map starts empty
        // for this entry.
        roles.Clear();
    }

    private static void addMember(DynamicObj msg)
    {
        int uid = ConvertTry.toInt32(msg["uid"]);
        DynamicObj role = null;
        // TryGetValue guards Add, which would throw ArgumentException for a uid already present.
        if (!roles.TryGetValue(uid,out role))
        {
            roles.Add(uid, msg);
        }
        // The join is forwarded whether or not the uid was new to roles.
        DefDungeonController.instance.addProto(1053u, msg);
    }

    private static void leaveMember(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1054u, msg);
    }

    private static void start(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1055u, msg);
    }
    private static void fightResult(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1057u, msg);
    }

    private static void monsterDie(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1063u, msg);
    }
    private static void baseInfo(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1064u, msg);
    }
    private static void wave(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1065u, msg);
    }

    private static void forbidError(DynamicObj msg)
    {
        // forbidError and forbidErrorNoTarget are registered under separate IDs and forwarded
        // under those same IDs, so the controller receives them as distinct messages.
        DefDungeonController.instance.addProto(1060u, msg);
    }

    private static void forbidErrorNoTarget(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1061u, msg);
    }

    private static void skill(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1066u, msg);
    }

    private static void endReward(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1067u, msg);
    }

    private static void endForbidEnter(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1068u, msg);
    }

    private static void baseAttack(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1070u, msg);
    }

    private static void monsterAdd(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1071u, msg);
    }

    private static void monsterAttack(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1072u, msg);
    }

    private static void monsterHurt(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1073u, msg);
    }

    private static void operCheckError(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1077u, msg);
    }
    private static void playSet(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1079u, msg);
    }

    private static void pre(DynamicObj msg)
    {
        DefDungeonController.instance.addProto(1080u, msg);
    }
}
