/*
 * Runs the client side of a server-driven crystal defence dungeon. initPoint must be called first:
 * it finds the monster spawn points under the scene's defPos object, wipes state from the previous
 * run and starts the proto queue. addProto only buffers incoming protos, and update drains one per
 * frame through calProto, which spawns players and monsters, moves and kills them, and tracks the
 * wave and crystal HP. Outgoing traffic is the local hero's position, sent at most every 0.2 s,
 * and batched monster damage. A win or fail proto stops the queue, flushes damage, pauses the game
 * and dispatches a fight_result event.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 守卫水晶（组队防守副本）：服务器驱动，协议进队列后每帧处理一个
/// </summary>
public class DefDungeonController
{
    #region"单例操作"

    private static DefDungeonController _instance;

    /// <summary>
    /// Lazily creates the single instance on first access; the private constructor keeps other code
    /// from making more.
    /// </summary>
    public static DefDungeonController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DefDungeonController();
            }
            return _instance;
        }
    }

    private DefDungeonController()
    {
    }

    #endregion

    /// <summary>
    /// 各难度的开放等级
    /// </summary>
    public static int[] DEF_LEVELS = new int[] { 20, 40 };
    /// <summary>
    /// 各难度名称
    /// </summary>
    public static string[] DEF_LEVELS_NAME = new string[] { "简单", "困难" };
    /// <summary>
    /// 队伍人数(1~4)的奖励加成(%)
    /// </summary>
    public static int[] ADDITION = new int[] { 0, 10, 20, 30 };

    /// <summary>
    /// Holds protos between addProto and update; initPoint resets and starts it, end stops it.
    /// </summary>
    ProtoQueue _protoQueue = new ProtoQueue();

    /// <summary>
    /// 结算(1067)：count 排名(pos,sumkill,smsumkill)，rewardCount 奖励
    /// </summary>
    public DynamicObj rewardObj;
    /// <summary>
    /// 各位置(1~4)的玩家
    /// </summary>
    public PlayerRoleData[] _roleDatas = new PlayerRoleData[4];
    /// <summary>
    /// Last wave number from proto 1066; initPoint sets it back to 0.
    /// </summary>
    public int _wave;
    /// <summary>
    /// Current crystal HP; end treats any value above zero as a victory.
    /// </summary>
    public int _crystalHp;
    /// <summary>
    /// Largest HP value received so far, used as the denominator of the crystal bar.
    /// </summary>
    private int _crystalMaxHp;

    /// <summary>
    /// Spawn transforms, chosen by addMon as (pos - 1) modulo their count.
    /// </summary>
    private Transform[] _monPoints;
    /// <summary>
    /// Hero actions keyed by server position id 1~4, filled by addPlayer.
    /// </summary>
    private Dictionary<int, HeroAction> _players = new Dictionary<int, HeroAction>();
    /// <summary>
    /// Gates update: false before initPoint and after end.
    /// </summary>
    private bool _isRunning;
    /// <summary>
    /// This client's position from proto 1052; addPlayer also uses it to recognise the local
    /// player.
    /// </summary>
    private int _myPos;

    /// <summary>
    /// 进副本前：找场景中的刷怪点，清空上一场的数据
    /// </summary>
    public void initPoint()
    {
        // The loaded scene must have a root object named defPos, otherwise .transform throws here.
        _monPoints = TransformUtil.getChildsByPreName(GameObject.Find("/defPos").transform, "monPos");
        _players.Clear();
        // Clearing pending hits keeps damage from the last run from being sent in this one.
        _hurtList.Clear();
        _roleDatas = new PlayerRoleData[4];
        rewardObj = null;
        _wave = 0;
        _crystalHp = 0;
        _crystalMaxHp = 0;
        _myPos = 0;
        _protoQueue.reset();
        _protoQueue.start();
        _isRunning = true;
    }

    public void addProto(uint protoID, DynamicObj msg)
    {
        // Only buffers the proto; nothing is applied until update takes it off the queue.
        _protoQueue.addProto(protoID, msg);
    }

    public void update()
    {
        if (!_isRunning)
        {
            return;
        }
        // At most one queued proto is handled per frame, so a burst of messages is spread over
        // several frames.
        calProto();
        checkSendPos();
        // Fires about once per second, because sendMonDmg pushes the deadline SEND_DMG_DELAY ahead
        // each time, even when nothing was queued.
        if (Time.time > _sendMonDmgEndTime)
        {
            sendMonDmg();
        }
    }

    #region 发送

    /// <summary>
    /// Pending hits, one {mon_id, dmg} entry per hit; several hits on the same monster stay
    /// separate entries rather than being summed.
    /// </summary>
    List<DynamicObj> _hurtList = new List<DynamicObj>();
    float _sendMonDmgEndTime = 0;
    const float SEND_DMG_DELAY = 1;

    /// <summary>
    /// 怪物受伤，攒一秒发一次(1058)，打死时马上发
    /// </summary>
    public void addMonDmg(int monID, int dmg, bool isDead)
    {
        DynamicObj hurtObj = new DynamicObj();
        hurtObj["mon_id"] = monID;
        hurtObj["dmg"] = dmg;
        _hurtList.Add(hurtObj);
        // A kill flushes at once, together with every other hit still queued, and restarts the
        // one-second window.
        if (isDead)
        {
            sendMonDmg();
        }
    }

    void sendMonDmg()
    {
        if (_hurtList.Count > 0)
        {
            // A copy of the list is sent, so clearing the field right after does not empty the
            // payload.
            NetManager.instance.sendProtoParamsByLoading(1058u, false, new List<DynamicObj>(_hurtList));
            _hurtList.Clear();
        }
        // The deadline moves even when the list was empty, which keeps a steady one-second rhythm.
        _sendMonDmgEndTime = Time.time + SEND_DMG_DELAY;
    }

    /// <summary>
    /// Last position sent; it starts at the origin, so a hero standing within 0.5 of it is not
    /// reported until it moves away.
    /// </summary>
    Vector3 _lastPos;
    float _sendPosEndTime = 0;
    const float SEND_POS_DELAY = 0.2f;

    void checkSendPos()
    {
        HeroAction hero = DungeonSceneMan.instance.curHeroAction;
        // Sends only when a hero exists, at least 0.2 s have passed and it moved more than 0.5
        // units since the last send; a 0.4 unit step is held back until the total passes 0.5.
        if (hero == null || Time.time < _sendPosEndTime || Vector3.Distance(_lastPos, hero.transform.position) <= 0.5f)
        {
            return;
        }
        _lastPos = hero.transform.position;
        // Only x and z go out, converted to server units; toClientPos later rebuilds the height as
        // 0.
        NetManager.instance.sendProtoParamsByLoading(1056u, false, MapProtoHandler.changeToSvrPos(_lastPos.x), MapProtoHandler.changeToSvrPos(_lastPos.z));
        _sendPosEndTime = Time.time + SEND_POS_DELAY;
    }

    #endregion

    #region 接收

    void calProto()
    {
        DynamicObj msg = _protoQueue.getNextProtoObj();
        if (msg == null)
        {
            return;
        }
        switch (System.Convert.ToUInt32(msg["protoid"]))
        {
            case 1052://进入结果：自己的位置
                // The position check in addPlayer only helps once this has arrived before the
                // player's own 1053; the uid check works either way.
                _myPos = ConvertTry.toInt32(msg["pos"]);
                break;
            case 1053://玩家进入
                addPlayer(ConvertTry.toInt32(msg["posid"]), ConvertTry.toInt32(msg["uid"]), ConvertTry.toInt32(msg["hp"]), toClientPos(msg));
                break;
            case 1054://刷怪
            // 1068 spawns a monster exactly like 1054.
            case 1068:
                addMon(ConvertTry.toInt32(msg["pos"]), ConvertTry.toInt32(msg["mon_id"]), ConvertTry.toInt32(msg["baseid"]));
                break;
            case 1055://玩家移动
                HeroAction mover = getPlayer(ConvertTry.toInt32(msg["posid"]));
                if (mover != null)
                {
                    // Remote heroes walk straight to the server point, at height 0.
                    mover.walkStraigth(toClientPos(msg), 0.1f, 0);
                }
                break;
            case 1060://怪物受到其他玩家的伤害
                // Each entry carries one monster id and a damage amount; ids no longer found in
                // the enemy team are skipped.
                DynamicObj[] list = msg["count"] as DynamicObj[];
                for (int i = 0; i < list.Length; i++)
                {
                    ActionBase mon = getMon(ConvertTry.toInt32(list[i]["mon_id"]));
                    if (mon != null)
                    {
                        // HP is lowered with no death check here; within this class only proto
                        // 1063 calls setDieImmediately on a monster.
                        mon.hp -= ConvertTry.toInt32(list[i]["dmg"]);
                    }
                }
                break;
            case 1061://玩家换目标
                HeroAction player = getPlayer(ConvertTry.toInt32(msg["posid"]));
                ActionBase target = getMon(ConvertTry.toInt32(msg["mon_id"]));
                if (player != null && target != null)
                {
                    // Both sides must exist; if the target is already gone, the player's target
                    // stays as it was.
                    player.setTargetEnemyForce(target.transform);
                }
                break;
            case 1063://怪物死亡
                // The as-cast yields null for anything that is not a MonAction, and such ids are
                // ignored.
                MonAction dead = getMon(ConvertTry.toInt32(msg["mon_id"])) as MonAction;
                if (dead != null)
                {
                    dead.setDieImmediately(0);
                }
                break;
            case 1064://基地状态
            case 1070://基地被打
                // Both protos carry an absolute HP value, not a damage amount.
                setCrystalHp(ConvertTry.toInt32(msg["hp"]));
                break;
            case 1065://玩家使用技能
                HeroAction caster = getPlayer(ConvertTry.toInt32(msg["posid"]));
                if (caster != null)
                {
                    caster.castBySkillID(ConvertTry.toInt32(msg["skillid"]), true);
                }
                break;
            case 1066://怪物刷新 波
                _wave = ConvertTry.toInt32(msg["wave"]);
                ToolTipManager.instance.showNormalMes("第" + _wave + "波");
                break;
            case 1067://发放奖励，结束
                // Kept for the result screen; end still decides win or loss from _crystalHp.
                rewardObj = msg;
                end();
                break;
            case 1057://你失败了，结束
                // Forcing HP to 0 makes end report a loss.
                setCrystalHp(0);
                end();
                break;
            case 1072://玩家阵亡
                // This proto uses the key pos_id, not posid like the other player protos.
                HeroAction died = getPlayer(ConvertTry.toInt32(msg["pos_id"]));
                if (died != null)
                {
                    died.setDieImmediately(0);
                }
                break;
            default:
                break;
        }
    }

    Vector3 toClientPos(DynamicObj msg)
    {
        // Server x and y map to client x and z, with height fixed at 0.
        return new Vector3(MapProtoHandler.changeToClientPOs(ConvertTry.toInt32(msg["x"])), 0, MapProtoHandler.changeToClientPOs(ConvertTry.toInt32(msg["y"])));
    }

    HeroAction getPlayer(int pos)
    {
        HeroAction hero = null;
        _players.TryGetValue(pos, out hero);
        return hero;
    }

    ActionBase getMon(int monID)
    {
        // Monsters live in the enemy team and are found by the server mon_id that addMon assigned.
        return DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID].getAction(monID);
    }

    void addPlayer(int pos, int uid, int hp, Vector3 p)
    {
        // The player is this client if either the uid or the position from 1052 matches.
        bool isMe = uid == GameData.instance.myPlayer.id || pos == _myPos;
        PlayerRoleData role = isMe ? GameData.instance.myPlayer.role : GameData.instance.myPlayer.getOtherRole(uid);
        // Positions are 1-based, so pos 1 fills index 0; only 1~4 fit the array.
        _roleDatas[pos - 1] = role;
        // Every player, local or remote, joins team 0 as a role with null HeroData.
        HeroAction hero = DungeonSceneMan.instance.AddHero(0, p, null, role);
        hero.id = uid;
        _players[pos] = hero;
        // The local player takes over the camera and skill buttons and keeps its own HP; remote
        // players skip this block.
        if (isMe)
        {
            DungeonSceneMan.instance.SetPlayer(hero);
            DungeonSceneMan.instance.initCamera();
            DungeonSceneMan.instance.fightUI.initCurActionState();
            DungeonSceneMan.instance.fightUI.updateSkillButtonByCurHeroAction();
            return;
        }
        // Remote heroes get their AI turned off and are flagged as other players hurt by the
        // server, because their moves and skills arrive through 1055 and 1065.
        hero.SetAI(false);
        hero.isOther = true;
        hero.hurtByServer = true;
        // An hp of 0 or less leaves the HP the role already had.
        if (hp > 0)
        {
            hero.hpMax = hp;
            hero.hp = hp;
        }
    }

    void addMon(int pos, int monID, int baseID)
    {
        // Server positions wrap over the spawn points: with 3 points, pos 4 uses index 0 and pos 5
        // uses index 1.
        Transform point = _monPoints[(pos - 1) % _monPoints.Length];
        ActionBase mon = DungeonSceneMan.instance.createEnemyAt(baseID, point.position, point.eulerAngles, 0, 0);
        mon.id = monID;
        mon.autoFindEnemy = true;
        (mon as MonAction).dieByServer = true;
    }

    void setCrystalHp(int hp)
    {
        // The max only grows: a first value of 5000 becomes the max, and a later 3000 shows the
        // bar at 0.6.
        if (_crystalMaxHp < hp)
        {
            _crystalMaxHp = hp;
        }
        _crystalHp = hp;
        // Guards against division by zero while the max is still 0.
        DungeonSceneMan.instance.fightUI._shuijingbar.value = _crystalMaxHp > 0 ? (float)hp / _crystalMaxHp : 0;
    }

    /// <summary>
    /// 结束：水晶还在为胜利
    /// </summary>
    void end()
    {
        // Clearing the flag first keeps update from taking more protos after the result.
        _isRunning = false;
        _protoQueue.stop();
        // Flushes pending hits before pausing so the last damage still reaches the server.
        sendMonDmg();
        DungeonSceneMan.instance.pauseGame();
        // The result is 1 while crystal HP is above zero, otherwise 0.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_result", new FightResultData(11, _crystalHp > 0 ? 1 : 0)));
    }

    #endregion
}
