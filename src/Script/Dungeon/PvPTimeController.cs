/*
 * Runs a timed PvP match between the local role with up to two heroes and a matched opponent's
 * team, which may be AI. initPoint must run after pPointPos, isFightAI, aiFghtPowrate and
 * enemyRoleData are set: it resets the score, restarts the proto queue and spawns both teams at
 * the TeamNBorn points under the scene's pvpPos object. update drains one queued proto per frame.
 * Against a real opponent it also sends the hero's position, and addMonDmg reports local hits. A
 * win or loss proto ends the match, adds the score change to the saved total and dispatches
 * fight_result.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 限时pvp（超级pvp）：和匹配到的玩家实时对战，双方的移动、技能、伤害、治疗经服务器转发；
/// 匹配到AI时本地战斗
/// </summary>
public class PvPTimeController
{
    #region"单例操作"

    private static PvPTimeController _instance;

    /// <summary>
    /// Lazily creates the single instance on first access; the private constructor blocks any other
    /// instance.
    /// </summary>
    public static PvPTimeController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PvPTimeController();
            }
            return _instance;
        }
    }

    private PvPTimeController()
    {
    }

    #endregion

    /// <summary>
    /// 我方出生点 1或2
    /// </summary>
    public int pPointPos = 1;
    /// <summary>
    /// 对手是否AI
    /// </summary>
    public bool isFightAI;
    /// <summary>
    /// AI对手的战力倍率（千分比）
    /// </summary>
    public int aiFghtPowrate = 1000;
    /// <summary>
    /// The opponent's role; its otherPvPHeroListFromSvr supplies the enemy heroes in initPoint.
    /// </summary>
    public PlayerRoleData enemyRoleData;

    /// <summary>
    /// Written only by end; initPoint clears it to 0.
    /// </summary>
    private int _scoreChange;
    /// <summary>
    /// 本场积分变化，负数为输
    /// </summary>
    public int scoreChange
    {
        get { return _scoreChange; }
    }

    ProtoQueue _protoQueue = new ProtoQueue();
    /// <summary>
    /// The opponent's role action, which receives the moves, casts and role heals from the server.
    /// </summary>
    private HeroAction _enemyRole;
    private bool _isRunning;

    public void addProto(uint protoID, DynamicObj msg)
    {
        // Only buffers the proto; update handles it later, one proto per frame.
        _protoQueue.addProto(protoID, msg);
    }

    /// <summary>
    /// 在双方出生点创建角色和英雄
    /// </summary>
    public void initPoint()
    {
        _scoreChange = 0;
        _protoQueue.reset();
        _protoQueue.start();
        _isRunning = true;

        Transform parent = GameObject.Find("/pvpPos").transform;
        // Point 2 maps to Team1Born and any other value to Team0Born, and the enemy takes the
        // other set; for example, pPointPos 2 puts me on Team1Born and the enemy on Team0Born.
        int myPoint = pPointPos == 2 ? 1 : 0;
        PlayerPvPTimeData pvp = GameData.instance.myPlayer.pvpTime;
        // The local side is always team 0; null entries among the two fight heroes are skipped by
        // createTeam.
        HeroAction me = createTeam(0, TransformUtil.getChildsByPreName(parent, "Team" + myPoint + "Born"), GameData.instance.myPlayer.role,
            new List<HeroData>() { pvp.curFightHero, pvp.curFightHero2 });
        // The controlled player is the local role action, not one of its heroes.
        DungeonSceneMan.instance.SetPlayer(me);
        // The enemy is always team 1.
        _enemyRole = createTeam(1, TransformUtil.getChildsByPreName(parent, "Team" + (1 - myPoint) + "Born"), enemyRoleData,
            enemyRoleData.otherPvPHeroListFromSvr);
        DungeonSceneMan.instance.initCamera();
        DungeonSceneMan.instance.fightUI.initCurActionState();
    }

    private HeroAction createTeam(int team, Transform[] points, PlayerRoleData role, List<HeroData> heros)
    {
        // The role stands on the first point and heroes fill the next points in order, skipping
        // nulls, until the points run out; 3 points hold at most 2 heroes.
        HeroAction roleAction = DungeonSceneMan.instance.AddHero(team, points[0].position, null, role);
        initAction(roleAction, points[0]);
        int idx = 1;
        for (int i = 0; i < heros.Count && idx < points.Length; i++)
        {
            if (heros[i] != null)
            {
                initAction(DungeonSceneMan.instance.AddHero(team, points[idx].position, heros[i]), points[idx]);
                idx++;
            }
        }
        return roleAction;
    }

    private void initAction(HeroAction ha, Transform point)
    {
        // Faces the spawn point; team 0 returns right after, so only enemies get a life bar and
        // the AI-rate or remote setup.
        ha.transform.eulerAngles = point.eulerAngles;
        if (ha.teamid == 0)
        {
            return;
        }
        ha.addLifeBar(1);
        if (isFightAI)
        {
            // The rate is per-thousand above 1000: 1200 gives +0.2, 1000 gives 0 and 800 gives
            // -0.2, and it applies to the enemy role and heroes alike.
            ha.enhanceByRate((aiFghtPowrate - 1000) / 1000.0f);
        }
        else if (ha.roleData != null)
        {
            //对手角色由服务器驱动
            ha.SetAI(false);
            ha.isOther = true;
        }
    }

    /// <summary>
    /// 出生点 idx+1 那一方的剩余血量比例 0~1（血条 0、1 对应出生点 1、2）
    /// </summary>
    public float getHpFactor(int idx)
    {
        // idx is 0-based and equals pPointPos - 1 for the local side: with pPointPos 2, idx 1
        // reads team 0 and idx 0 reads team 1.
        int teamid = idx == pPointPos - 1 ? 0 : 1;
        List<HeroAction> heros = DungeonSceneMan.instance.teams[teamid].heros;
        float hp = 0;
        float max = 0;
        // HP is summed over every action in the team, role and heroes together; 300/1000 and
        // 200/1000 give 500/2000 = 0.25.
        for (int i = 0; i < heros.Count; i++)
        {
            hp += heros[i].hp;
            max += heros[i].hpMax;
        }
        // An empty team, or one with no max HP, returns 0.
        return max > 0 ? hp / max : 0;
    }

    /// <summary>
    /// 打到对手：角色发1159，英雄发1161
    /// </summary>
    public void addMonDmg(HeroAction target, int dmg, bool isDead)
    {
        // A non-null heroData marks a hero and sends its id; the role has none and is addressed by
        // damage alone.
        if (target.heroData != null)
        {
            NetManager.instance.sendProtoParamsByLoading(1161u, false, target.heroData.id, dmg);
        }
        else
        {
            NetManager.instance.sendProtoParamsByLoading(1159u, false, dmg);
        }
    }

    public void update()
    {
        if (!_isRunning)
        {
            return;
        }
        // At most one queued proto is handled per frame.
        calProto();
        // Against AI no position is sent, because the fight runs locally.
        if (!isFightAI)
        {
            checkSendPos();
        }
    }

    Vector3 _lastPos;
    float _sendPosEndTime = 0;
    const float SEND_POS_DELAY = 0.2f;

    void checkSendPos()
    {
        HeroAction hero = DungeonSceneMan.instance.curHeroAction;
        // Same throttle as the defence dungeon: at least 0.2 s between sends and more than 0.5
        // units moved.
        if (hero == null || Time.time < _sendPosEndTime || Vector3.Distance(_lastPos, hero.transform.position) <= 0.5f)
        {
            return;
        }
        _lastPos = hero.transform.position;
        // Besides x and z, this sends the facing yaw truncated to whole degrees.
        NetManager.instance.sendProtoParamsByLoading(1155u, false, MapProtoHandler.changeToSvrPos(_lastPos.x),
            MapProtoHandler.changeToSvrPos(_lastPos.z), (int)hero.transform.eulerAngles.y);
        _sendPosEndTime = Time.time + SEND_POS_DELAY;
    }

    void calProto()
    {
        DynamicObj msg = _protoQueue.getNextProtoObj();
        if (msg == null)
        {
            return;
        }
        switch (System.Convert.ToUInt32(msg["protoid"]))
        {
            case 1154://双方就绪，开始
                // Hides the shield tip and turns on the fight UI once both sides are ready.
                ToolTipManager.instance.resObj.transform.Find("shieldTip").gameObject.SetActive(false);
                NGUITools.SetActive(DungeonSceneMan.instance.fightUI.gameObject, true);
                DungeonSceneMan.instance.fightUI.updateSkillButtonByCurHeroAction();
                break;
            case 1156://对手移动
                Vector3 p = new Vector3(MapProtoHandler.changeToClientPOs(ConvertTry.toInt32(msg["x"])), 0, MapProtoHandler.changeToClientPOs(ConvertTry.toInt32(msg["y"])));
                // Only the enemy role is moved by protos; enemy heroes keep their own AI.
                _enemyRole.walkStraigth(p, 0.1f, 0);
                break;
            case 1158://对手放技能
                _enemyRole.castBySkillID(ConvertTry.toInt32(msg["skillid"]), true);
                break;
            case 1160://我的角色受伤
                // Server-reported damage to my role; hurt clamps HP at 0 and kills the role at 0.
                hurt(DungeonSceneMan.instance.curHeroAction, ConvertTry.toInt32(msg["hurt"]));
                break;
            case 1162://我的英雄受伤
                hurt(getHero(0, ConvertTry.toInt32(msg["heroid"])), ConvertTry.toInt32(msg["hurt"]));
                break;
            case 1163://对手离开
                ToolTipManager.instance.showNormalMes("对手已离开");
                break;
            case 1164://英雄阵亡
                int heroID = ConvertTry.toInt32(msg["hero_id"]);
                // My team is searched first, then the enemy's, so an id present on both sides
                // resolves to my hero.
                HeroAction dead = getHero(0, heroID) ?? getHero(1, heroID);
                if (dead != null)
                {
                    dead.setDieImmediately(0);
                }
                break;
            case 1165://输了
                // The loss score is negated, so scoreChange is below zero after a loss.
                end(-ConvertTry.toInt32(msg["lose_score"]), 0);
                break;
            case 1166://赢了
                end(ConvertTry.toInt32(msg["win_score"]), 1);
                break;
            case 1169://对手角色治疗
                // The role heals through HeroAction.heal directly; heroes go through the
                // null-checked helper.
                _enemyRole.heal(ConvertTry.toInt32(msg["heal"]));
                break;
            case 1179://我的角色治疗
                DungeonSceneMan.instance.curHeroAction.heal(ConvertTry.toInt32(msg["heal"]));
                break;
            case 1181://对手英雄治疗
                heal(getHero(1, ConvertTry.toInt32(msg["hero_id"])), ConvertTry.toInt32(msg["heal"]));
                break;
            case 1182://我的英雄治疗
                heal(getHero(0, ConvertTry.toInt32(msg["hero_id"])), ConvertTry.toInt32(msg["heal"]));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Linear search of the team for a hero whose HeroData id matches; the role has no HeroData and
    /// is skipped, and a miss returns null.
    /// </summary>
    HeroAction getHero(int team, int heroID)
    {
        List<HeroAction> heros = DungeonSceneMan.instance.teams[team].heros;
        for (int i = 0; i < heros.Count; i++)
        {
            if (heros[i].heroData != null && heros[i].heroData.id == heroID)
            {
                return heros[i];
            }
        }
        return null;
    }

    void hurt(HeroAction ha, int num)
    {
        if (ha == null)
        {
            return;
        }
        // HP is clamped at 0: a 100 HP hero hit for 150 ends at 0 and dies at once.
        ha.hp = Mathf.Max(0, ha.hp - num);
        // Refreshes the HP display after every hit.
        DungeonSceneMan.instance.fightUI.updateHeroHP();
        if (ha.hp <= 0)
        {
            ha.setDieImmediately(0);
        }
    }

    void heal(HeroAction ha, int num)
    {
        if (ha != null)
        {
            ha.heal(num);
        }
    }

    /// <summary>
    /// 结算：积分变化，result 1赢 0输
    /// </summary>
    void end(int score, int result)
    {
        // Clearing the flag first means no further protos are handled once the result is in.
        _isRunning = false;
        _protoQueue.stop();
        _scoreChange = score;
        // The change is added to the stored score here; 1500 plus a loss of 20 gives 1480.
        GameData.instance.myPlayer.pvpTime.score += score;
        DungeonSceneMan.instance.pauseGame();
        // result comes from the caller: 1 on 1166, 0 on 1165.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_result", new FightResultData(12, result)));
    }
}
