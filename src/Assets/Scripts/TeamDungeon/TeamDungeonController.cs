/*
 * Runs the client side of a team dungeon as a lazily created singleton. initConfig has to run
 * first, because ready, the position lookups and the scene name all read the editor data it
 * stores. ready sends this player's start position, spawns the local hero, sets up the map and
 * lets calProto begin. Each call to update applies one queued server message and then throttles
 * outgoing position, monster-damage and target messages. Heroes are kept in _heros by player ID
 * and used by the server-driven move, hurt, heal, skill and death methods; monsters are looked up
 * in DungeonSceneMan team 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamDungeonController
{
    #region"单例操作"

    private static TeamDungeonController _instance;

    /// <summary>
    /// 单例，获取一个TeamDungeonController对象
    /// </summary>
    public static TeamDungeonController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TeamDungeonController();
            }
            return _instance;
        }
    }

    private TeamDungeonController()
    {

    }

    #endregion

    /// <summary>
    /// Holds the server messages received for this dungeon; calProto takes one per update, and stop
    /// empties it.
    /// </summary>
    ProtoQueue _protoQueue = new ProtoQueue();

    public ProtoQueue protoQueue
    {
        get { return _protoQueue; }
    }

    TeamDungeonPosData[] _posDatas;
    DungeonMapController _mapController = new DungeonMapController();
    TeamDungeonEditorData _teamDungeonEditorData;

    bool _isRunning = false;

    public HeroAction[] _players;

    /// <summary>
    /// 准备组队副本
    /// </summary>
    public void ready()
    {
        int myIdx = getMyIdx();
        Vector3 pos = getPlayerPosByIdx(myIdx);

        // Only the world x and z are converted and sent; height is left out.
        int spos_x = MapProtoHandler.changeToSvrPos(pos.x);
        int spos_y = MapProtoHandler.changeToSvrPos(pos.z);
        NetManager.instance.sendProtoParams(1401, spos_x, spos_y);
        // Until this is set, calProto returns at once and queued messages wait.
        _isRunning = true;

        HeroAction heroAction = createSelf(pos);

        // Only the first map of the dungeon config is used, here and in the other map lookups.
        DungeonTool.DungeonMapsConfig tMaps = GameData.instance.configData.getDungeonMapsConfigByID(_teamDungeonEditorData.dungeonID);
        _mapController.setMapConfig(tMaps.maps[0]);
        _mapController.configLightWall();
    }

    /// <summary>
    /// 获取本地角色在团队副本里的顺序
    /// </summary>
    /// <returns>The my idx.</returns>
    public int getMyIdx()
    {
        // Finds the team entry whose role ID or hero ID equals the local player ID; an entry of
        // neither type keeps -1. With no match it returns 0, so the player then takes slot 0's
        // spawn point.
        object[] roleOrHeroes = GameData.instance.myPlayer.teamData.curTeam.roleOrHero;
        for (int i = 0; i < roleOrHeroes.Length; i++)
        {
            int id = -1;
            if (roleOrHeroes[i] is PlayerRoleData)
                id = (roleOrHeroes[i] as PlayerRoleData).rid;
            if (roleOrHeroes[i] is HeroData)
                id = (roleOrHeroes[i] as HeroData).id;

            if (GameData.instance.myPlayer.id == id)
            {
                return i;
            }

        }
        //没有自己
        return 0;
    }

    /// <summary>
    /// 获取角色在团队副本里的顺序
    /// </summary>
    /// <returns>The my idx.</returns>
    public int getIdxByuid(int id)
    {
        // Returns the first slot whose role or hero ID equals id, or 0 when none matches.
        object[] roleOrHeroes = GameData.instance.myPlayer.teamData.curTeam.roleOrHero;
        for (int i = 0; i < roleOrHeroes.Length; i++)
        {
            int rid = -1;
            if (roleOrHeroes[i] is PlayerRoleData && (roleOrHeroes[i] as PlayerRoleData).rid == id)
                return i;
            
            if (roleOrHeroes[i] is HeroData && (roleOrHeroes[i] as HeroData).id == id)
                return i;

            if (GameData.instance.myPlayer.id == rid)
            {
                return i;
            }

        }
        //没有自己
        return 0;
    }

    public HeroAction createSelf(Vector3 pos)
    {
        HeroAction heroAction = DungeonSceneMan.instance.initActorAt(pos);
        DungeonSceneMan.instance.setCurHeroAction(heroAction);
        DungeonSceneMan.instance.initCamera();
        DungeonSceneMan.instance.initCameraDirection(GameData.instance.configData.getDungeonMapsConfigByID(_teamDungeonEditorData.dungeonID).maps[0].cameraDirection);
        DungeonSceneMan.instance.fightUI.updateSkillButtonByCurHeroAction();

        // Registering under the local player ID is what lets checkSendPos and checkSelfHp proceed.
        // Dictionary.Add throws if the ID is already present, so createPlayer must not also add
        // the local player after this.
        _heros.Add(GameData.instance.myPlayer.id, heroAction);
        // Remote heroes get hurtByServer true in createPlayer, while the local hero keeps it
        // false; both set dieByServer.
        heroAction.hurtByServer = false;
        heroAction.dieByServer = true;
        DungeonSceneMan.instance.worldCamera.GetComponent<GameCameraAction>().setFollow(heroAction.transform);
        
        return heroAction;
    }

    Vector3 getPlayerPosByIdx(int idx)
    {
        DungeonTool.DungeonMapsConfig tMaps = GameData.instance.configData.getDungeonMapsConfigByID(_teamDungeonEditorData.dungeonID);
        Vector3 pos = TransformUtil.float3toVector3(tMaps.maps[0].playerInfo.position);
        // Team members line up along x from the map's player position: slot 2 stands 2 units
        // further along x than slot 0.
        pos = new Vector3(pos.x + idx, pos.y, pos.z);
        return pos;
    }

    Vector3 getPosByIdx(int idx)
    {
        float[] pos = null;
        // An index past the end falls back to the first entry.
        if (idx >= _posDatas.Length)
        {
            pos = _posDatas[0].pos;
        }
        else
        {
            pos = _posDatas[idx].pos;
        }

        Vector3 index = TransformUtil.float3toVector3(pos);
        return index;
    }

    /// <summary>
    /// Called from calProto when message 1402 arrives. It starts the queue, the two damage
    /// listeners and a heartbeat every 5 seconds; stop undoes each of these.
    /// </summary>
    public void start()
    {
        _protoQueue.start();
        MvcEventDispatcher.instance.addEventListener("enemy_hurt", enemyHurtHandler);
        MvcEventDispatcher.instance.addEventListener("hero_hurt", heroHurtHandler);
        TimerUtil.instance.registRepeatFunc(sendHeartBeat, 5);
    }

    public void stop()
    {
        _protoQueue.stop();
        _protoQueue.reset();
        MvcEventDispatcher.instance.removeEventListener("enemy_hurt", enemyHurtHandler);
        MvcEventDispatcher.instance.removeEventListener("hero_hurt", heroHurtHandler);
        TimerUtil.instance.unregistRepeatFunc(sendHeartBeat);
    }

    void sendHeartBeat()
    {
        NetManager.instance.sendProtoParamsByLoading(1130, false);
    }

    /// <summary>
    /// One server message is applied before the outgoing checks, so whatever is sent this frame
    /// already reflects it.
    /// </summary>
    public void update()
    {
        calProto();
        checkSendPos();
        checkSendMonDmg();
        checkSelfHp();
        checkSendTarget();
    }

    void enemyHurtHandler(EventBase e)
    {
        EventSimpleParam eventSimpleParam = e as EventSimpleParam;
        DynamicObj param = eventSimpleParam.dObjParams;
        ActionBase enemy = param["action"] as ActionBase;
        int monID = enemy.id;
        // Damage is only queued here; checkSendMonDmg sends the batch at most once per second.
        int hp = (int)param["hurt"];
        //添加到队列
        DynamicObj hurtObj = new DynamicObj();
        hurtObj["mon_id"] = monID;
        hurtObj["dmg"] = hp;
        _hurtList.Add(hurtObj);
    }

    void heroHurtHandler(EventBase e)
    {
        EventSimpleParam eventSimpleParam = e as EventSimpleParam;
        DynamicObj param = eventSimpleParam.dObjParams;
        HeroAction hero = param["action"] as HeroAction;
        int dmg = System.Convert.ToInt32(eventSimpleParam.objParams);

        // Only damage to the hero whose ID equals the local role ID is reported, sent immediately
        // for each event without batching.
        if (hero.id == GameData.instance.myPlayer.role.rid)
        {
            NetManager.instance.sendProtoParamsByLoading(1414, false, dmg);
        }
    }

    /// <summary>
    /// Must run before ready, getToLoadSceneName and every position lookup, since they read
    /// _teamDungeonEditorData and _posDatas.
    /// </summary>
    public void initConfig(int dungeonConfigID)
    {
        _teamDungeonEditorData = GameData.instance.configData.getTeamDungeonEditorDataByDungeon(dungeonConfigID);
        _posDatas = _teamDungeonEditorData.posDatas;
    }

    public string getToLoadSceneName()
    {
        DungeonTool.DungeonMapsConfig tMaps = GameData.instance.configData.getDungeonMapsConfigByID(_teamDungeonEditorData.dungeonID);
        return tMaps.maps[0].sceneName;
    }

    /// <summary>
    /// Linear search by position ID; returns null when no entry matches.
    /// </summary>
    public TeamDungeonPosData getPosDataByID(int id)
    {
        for (int i = 0; i < _posDatas.Length; i++)
        {
            if (_posDatas[i].id == id)
            {
                return _posDatas[i];
            }
        }
        return null;
    }

    public void createMon(int uniqueID, int monID, int posID)
    {
        TeamDungeonPosData posData = getPosDataByID(posID);

        Vector3 pos = TransformUtil.float3toVector3(posData.pos);
        Vector3 angle = TransformUtil.float3toVector3(posData.angle);

        ActionBase enemy = DungeonSceneMan.instance.createEnemyAt(monID, pos, angle, 0, 0);
        // The server's unique ID replaces the enemy's id, so later messages can find it through
        // getEnemy and team 1.
        enemy.id = uniqueID;
    }

    Dictionary<int, HeroAction> _heros = new Dictionary<int, HeroAction>();

    Vector3 _lastPPos;
    float _sendPosDelay;
    float _sendPosEndTime = 0;

    /// <summary>
    /// 检查是否要发送位置信息
    /// </summary>
    public void checkSendPos()
    {
        int pid = GameData.instance.myPlayer.id;
        HeroAction hero = null;
        // Nothing is sent until the local hero has been registered by createSelf or createPlayer.
        if (!_heros.TryGetValue(pid, out hero))
        {
            //不存在就不用发送了
            return;
        }

        if (hero == null)
        {
            return;
        }
        //得到最当前的位置信息
        Vector3 currentPPos = hero.transform.position;
        // Sends only when the hero has moved more than 0.5 since the last send and the delay
        // window has passed; a hero standing still sends nothing.
        if (Time.time > _sendPosEndTime && Vector3.Distance(_lastPPos, currentPPos) > 0.5f)
        {
            int spos_x = MapProtoHandler.changeToSvrPos(currentPPos.x);
            // A server x of zero or less is raised to 1 before sending; z is sent unchanged.
            if (spos_x <= 0)
                spos_x = 1;
            NetManager.instance.sendProtoParamsByLoading(1405, false, spos_x, MapProtoHandler.changeToSvrPos(currentPPos.z));
            _sendPosEndTime = Time.time + _sendPosDelay;
            _lastPPos = currentPPos;
        }
    }

    int _lastSendHp = 0;
    void checkSelfHp()
    {
        int pid = GameData.instance.myPlayer.id;
        HeroAction hero = null;
        if (!_heros.TryGetValue(pid, out hero))
        {
            return;
        }

        if (hero == null)
        {
            return;
        }
    }

    private int _lastSendTarget = 0;
    void checkSendTarget()
    {
        if (DungeonSceneMan.instance.curHeroAction != null)
        {
            Transform target = DungeonSceneMan.instance.curHeroAction.getTargetEnemy();
            int targetMonID = 0;
            if (target != null)
            {
                MonoBehaviour mono = ActionBase.getActionByTF(target);
                if (mono != null && mono is ActionBase)
                {
                    targetMonID = (mono as ActionBase).id;
                }
            }

            // Sends only on change. Losing the target (0) updates the remembered value without
            // sending, so picking the same monster again later is sent again.
            if (targetMonID != _lastSendTarget)
            {
                if (targetMonID != 0)
                {
                    NetManager.instance.sendProtoParamsByLoading(1408, false, targetMonID);
                }

                _lastSendTarget = targetMonID;
            }
        }
    }

    public HeroAction createPlayer(int uid, Vector3 pos, PlayerRoleData role, int hp)
    {
        // A zero position means the hero is placed at the team-slot spawn point for that uid.
        if (Vector3.zero == pos)
        {
            int myIdx = getIdxByuid(uid);
            pos = getPlayerPosByIdx(myIdx);
        }
        HeroAction heroAction = DungeonSceneMan.instance.AddHero(0, pos, null, role);
        heroAction.id = uid;
        heroAction.SetAI(false);
        heroAction.isOther = true;
        // A positive hp sets both max and current hp; zero or less keeps the hero's own values.
        if (hp > 0)
        {
            heroAction.hpMax = hp;
            heroAction.hp = hp;
        }
        // When the server creates the local player this way, it becomes the controlled hero rather
        // than a remote one.
        if (uid == GameData.instance.myPlayer.id)
        {
            heroAction.isOther = false;
            DungeonSceneMan.instance.setCurHeroAction(heroAction);
            DungeonSceneMan.instance.initCamera();
            DungeonSceneMan.instance.fightUI._templeTimeObj.SetActive(true);
            DungeonSceneMan.instance.fightUI.updateSkillButtonByCurHeroAction();
        }
        _heros.Add(uid, heroAction);
        heroAction.GetComponent<UnityEngine.NavMeshAgent>().radius = 0f;
        heroAction.destroyAfterDie = false;

        heroAction.hurtByServer = true;
        heroAction.dieByServer = true;
        return heroAction;
    }

    float FIX_SPEED_ADD = 5f;
    const float MAX_POS_DIFF = 3f;
    public void movePlayer(int uid, Vector3 target)
    {
        HeroAction heroAction = null;
        if (_heros.TryGetValue(uid, out heroAction))
        {
            if (heroAction == null)
            {
                return;
            }
            if (heroAction.cachTransform == null)
            {
                return;
            }
            float addSpeed = 0;
            // A hero more than MAX_POS_DIFF (3) from the target walks with 5 extra speed to catch
            // up; within 3 it walks at its normal speed.
            if (Vector3.Distance(heroAction.transform.position, target) > MAX_POS_DIFF)
            {
                addSpeed = FIX_SPEED_ADD;
            }
            heroAction.walkStraigth(target, 0.1f, addSpeed);
        }
    }

    public void playerChangeTarget(int playerID, int monID)
    {
        HeroAction heroAction = null;
        if (_heros.TryGetValue(playerID, out heroAction))
        {
            if (heroAction == null)
            {
                return;
            }
            ActionBase enemy = getEnemy(monID);
            if (enemy != null)
            {
                heroAction.setTargetEnemyForce(enemy.transform);
            }
        }
    }

    public void monChangeTarget(int monID, int playerID)
    {
        ActionBase mon = DungeonSceneMan.instance.teams[1].getAction(monID);
        if (mon != null)
        {
            HeroAction heroAction = null;
            if (_heros.TryGetValue(playerID, out heroAction))
            {
                if (heroAction == null)
                {
                    return;
                }
                mon.setTargetEnemyForce(heroAction.transform);
            }
        }
    }

    public void monDmg(int monID, int dmg)
    {
        ActionBase mon = getEnemy(monID);
        if (mon != null)
        {
            // The damage is applied locally; at 0 hp or below the monster dies at once, whichever
            // of the two action types it is.
            mon.hp -= dmg;
            if (mon.hp <= 0)
            {
                if (mon is HeroAction)
                    (mon as HeroAction).setDieImmediately(0);
                if (mon is MonAction)
                    (mon as MonAction).setDieImmediately(0);
            }
        }
    }

    ActionBase getEnemy(int mid)
    {
        return DungeonSceneMan.instance.teams[1].getAction(mid);
    }

    List<DynamicObj> _hurtList = new List<DynamicObj>();
    float _sendMonDmgEndTime = 0;
    float _sendMonDmgDelay = 1;
    void checkSendMonDmg()
    {
        // Calls sendMonDmg at most once per _sendMonDmgDelay (1) seconds; damage events in between
        // build up in _hurtList.
        if (Time.time > _sendMonDmgEndTime)
        {
            sendMonDmg();
            _sendMonDmgEndTime = Time.time + _sendMonDmgDelay;
        }
    }

    void sendMonDmg()
    {
        if (_hurtList.Count > 0)
        {
            NetManager.instance.sendProtoParamsByLoading(1410, false, _hurtList);
        }
        _sendMonDmgEndTime = Time.time + _sendMonDmgDelay;
        // The list is cleared after every attempt, so an interval with no hits sends nothing.
        _hurtList.Clear();
    }

    public void castSkill(int uid, int skillID)
    {
        HeroAction heroAction = null;
        if (_heros.TryGetValue(uid, out heroAction))
        {
            if (heroAction == null)
            {
                return;
            }
            heroAction.castBySkillID(skillID,true);
        }
    }

    public void playerHurtHp(int uid, int hp)
    {
        HeroAction heroAction = null;
        if (_heros.TryGetValue(uid, out heroAction))
        {
            if (heroAction != null)
            {
                // Server hurt messages for the local role are ignored; that hero's damage goes to
                // the server through heroHurtHandler instead.
                if (heroAction.roleData.rid == GameData.instance.myPlayer.role.rid)
                {
                    return;
                }
                heroAction.do_hurt(hp, false, null);
                DungeonSceneMan.instance.fightUI.updateHeroHP();
            }
        }
    }

    public void diePlayer(int uid)
    {
        HeroAction heroAction = null;
        if (_heros.TryGetValue(uid, out heroAction))
        {
            if (heroAction == null)
            {
                return;
            }
            heroAction.hurtByServer = false;
            // The teammate death tip is skipped for the local role and for heroes without role
            // data.
            if (GameData.instance.myPlayer.role.rid != uid && heroAction.roleData != null)
            {
                ToolTipManager.instance.showNormalMes("队友 " + heroAction.roleData.rName + " 已阵亡");
            }
            heroAction.setDieImmediately(0);
        }
        // Once the entry is removed, later move, hurt, heal and skill messages for this uid find
        // nothing and do nothing.
        _heros.Remove(uid);
    }

    public void healPlayer(int uid, int num)
    {
        HeroAction heroAction = null;
        if (_heros.TryGetValue(uid, out heroAction))
        {
            if (heroAction == null)
            {
                return;
            }
            heroAction.heal(num);
        }
    }

    public void dieMon(int monID)
    {
        ActionBase monster = DungeonSceneMan.instance.teams[1].getAction(monID);
        if (monster != null &&
        monster is MonAction)
        {
            (monster as MonAction).setDieImmediately(0);
        }
    }

    /// <summary>
    /// 解析队列中的一个协议
    /// </summary>
    void calProto()
    {
        // Nothing is processed until ready sets _isRunning; messages wait in the queue.
        if (!_isRunning)
            return;
        //从队列中拿出数据
        DynamicObj dynamicObj = _protoQueue.getNextProtoObj();
        if (dynamicObj == null)
        {
            return;
        }

        //协议id
        uint protoId = System.Convert.ToUInt32(dynamicObj["protoid"]);

        switch (protoId)
        {
            case 1402://准备进入副本
                start();
                break;
            case 1403:
                TeamDungeonProtoHandler.createOtherPlayerHandler(dynamicObj);
                break;
            case 1404:
                TeamDungeonProtoHandler.addMonHandler(dynamicObj);
                break;
            case 1406:
                TeamDungeonProtoHandler.playerPosHandler(dynamicObj);
                break;
            case 1407:
                TeamDungeonProtoHandler.monChangeTargetHandler(dynamicObj);
                break;
            case 1409:
                TeamDungeonProtoHandler.playerChangeTargetHandler(dynamicObj);
                break;
            case 1411:
                TeamDungeonProtoHandler.monDmgHandler(dynamicObj);
                break;
            case 1413:
                TeamDungeonProtoHandler.skillHandler(dynamicObj);
                break;
            case 1415:
                TeamDungeonProtoHandler.playerHurtHandler(dynamicObj);
                break;
            case 1417:
                TeamDungeonProtoHandler.playerHealedHandler(dynamicObj);
                break;
            case 1418:
                TeamDungeonProtoHandler.playerdiedHandler(dynamicObj);
                break;
            case 1420:
                TeamDungeonProtoHandler.exitHandler(dynamicObj);
                break;
            case 1421:
                // stop also resets the queue, so messages still waiting are dropped, and all
                // heroes are forgotten before the result handler runs.
                stop();
                _heros.Clear();
                TeamDungeonProtoHandler.resultHandler(dynamicObj);
                break;
            case 1422:
                TeamDungeonProtoHandler.dieMonHandler(dynamicObj);
                break;
            default:
                break;
        }
    }


}
