/*
 * Runs one battle scene as a singleton created on first access. It keeps two teams (index 0 for
 * the player side, 1 for the opposing side), the hero the player controls, up to two assist
 * heroes, the fight UI and one controller per mode. The caller runs ready(type) to build the UI
 * and spawn actors for the mode picked by the integer type, then start() to unpause and launch
 * that mode's logic, then update(t) every frame. update(t) forwards to the active mode's
 * controller and prunes destroyed actors from both teams. Deaths go through checkIsWin, which
 * decides the result for each mode and dispatches "fight_result"; cleanMap and exitMap tear the
 * battle down.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonSceneMan {
    /// <summary>
    /// Directions are quarter turns: initCameraDirection multiplies the value by 90 to get the
    /// camera yaw, so north is 0°, east 90°, south 180° and west 270°.
    /// </summary>
    public const int DIRECTION_NORTH = 0;
    public const int DIRECTION_EAST = 1;
    public const int DIRECTION_SOUTH = 2;
    public const int DIRECTION_WEST = 3;

    /// <summary>
    /// Created on first access of instance and not reset here, so fields such as _isInitUI and the
    /// mode controllers live across battles.
    /// </summary>
    private static DungeonSceneMan _instance;

    /// <summary>
    /// Always two entries, built in the constructor: team 0 holds the player's hero and assists,
    /// team 1 the other side (enemyTeamID defaults to 1).
    /// </summary>
    private Team[] _teams;
    private HeroData _curFightHero;
    private DungeonLevelConfig _curDungeon;
    public DramaDungeonMode currentMode;

    /// <summary>
    /// Set by SetPlayer or setCurHeroAction; checkIsWin compares a dead actor against it by
    /// reference to detect the main hero's death.
    /// </summary>
    private HeroAction _curHeroAction; //玩家当前操作的英雄；
    private HeroData _curHeroData; //玩家当前操作的英雄；
    private HeroData _currentActivityHeroData; //当前把守关卡打怪的英雄数据

    /// <summary>
    /// Rebuilt in ready from the first two fight-hero slots with nulls removed; callFriend removes
    /// entries from the front as it summons them, so each entry is spawned once per battle.
    /// </summary>
    public List<HeroData> _friendHeroData; //援助的英雄数据；
    private HeroAction _friendHeroAction; //援助的英雄；

    /// <summary>
    /// Third and fourth fight-hero slots; callFriend uses this list only once _friendHeroData is
    /// empty.
    /// </summary>
    private List<HeroData> _friendHeroData2; //第二个援助的英雄数据；
    private HeroAction _friendHeroAction2; //第二个援助的英雄；

    private FightUI _fightUI;
    private FightNumManager _fightNum;

    private List<DungeonBuffConfig> _curBuffers; //当前副本buffer;

    private DungeonController _dungeonControl; //副本控制器；
    private NewChapterOpenDetector _chapterOpenDetector = new NewChapterOpenDetector();
    private TempleController _templeControl = new TempleController();
    private HeroChallengeController _heroChallengeController = new HeroChallengeController();
    private MoneyDungeonController _moneyDungeonController = new MoneyDungeonController(); //金币副本控制器
    public FightingHeroManager _fightHeroManager = new FightingHeroManager(); //记录英雄的战斗次数
    private int _pkType;
    public DungeonRewardData rewardData;
    public bool autoBatch = true; // 是否自动批处理
    private bool _hasCallFriend = false;
    /// <summary>
    /// Guards initUI so the fight UI prefabs are instantiated once for the singleton's lifetime,
    /// not once per battle.
    /// </summary>
    private bool _isInitUI = false;
    /// <summary>
    /// True between start/resumeGame and a pause or result; it gates time accumulation and makes
    /// monsters added while false start paused.
    /// </summary>
    private bool _isRuning = false;
    public int enemyTeamID = 1; // 战斗双方的队伍号0，1;
    /// <summary>
    /// Cleared by ready and set once a result is decided; checkIsWin and pvpTimeOver return early
    /// while it is set, so later deaths or the timer cannot report a second result.
    /// </summary>
    private bool _hasResult = false;
    /// <summary>
    /// Accumulated from Time.deltaTime in update while running and reset to 0 by start.
    /// </summary>
    private float _totalTime = 0;
    private GameObject _gameLight;
    private List<GoodsChangeData> _dngGotGoods;

    public DungeonSceneMan() {
        _teams = new Team[2];

        for (int i = 0, il = _teams.Length; i < il; i++) {
            _teams[i] = new Team();
        }
        _dungeonControl = new DungeonController();
        _curBuffers = new List<DungeonBuffConfig>();
        // The "GameController/gameLight" object must exist when the singleton is first touched;
        // its yaw is later matched to the camera's.
        _gameLight = GameObject.Find("GameController/gameLight").gameObject;
    }

    public static DungeonSceneMan instance {
        get {
            if (_instance == null) {
                _instance = new DungeonSceneMan();
            }
            return _instance;
        }
    }
    public Team[] teams {
        get { return _teams; }
    }

    public HeroData curFightHero {
        get { return _curFightHero; }
        set { _curFightHero = value; }
    }
    public DungeonLevelConfig curDungeon {
        get { return _curDungeon; }
        set { _curDungeon = value; }
    }

    public HeroAction curHeroAction {
        get { return _curHeroAction; }
    }

    public HeroData currentActivityHeroData {
        get { return _currentActivityHeroData; }
        set { _currentActivityHeroData = value; }
    }
    public HeroAction friendHeroAction {
        get { return _friendHeroAction; }
    }
    public HeroAction friendHeroAction2 {
        get { return _friendHeroAction2; }
    }

    public FightUI fightUI {
        get { return _fightUI; }
    }
    public FightNumManager fightNum {
        get { return _fightNum; }
    }
    public List<DungeonBuffConfig> curBuffers {
        get { return _curBuffers; }
    }

    /// <summary>
    /// 获取副本控制器；
    /// </summary>
    public DungeonController dungeonControl {
        get { return _dungeonControl; }
    }

    public TempleController templeControl {
        get { return _templeControl; }
    }

    public HeroChallengeController heroChallengeController {
        get { return _heroChallengeController; }
    }
    /// <summary>
    /// 金币副本控制器
    /// </summary>
    public MoneyDungeonController moneyDungeonController {
        get { return _moneyDungeonController; }
        set { _moneyDungeonController = value; }
    }
    /// <summary>
    /// 英雄战斗记录
    /// </summary>
    public FightingHeroManager fightHeroManager {
        get { return _fightHeroManager; }
    }
    /// <summary>
    /// 副本是否在进行；
    /// </summary>
    public bool isRuning {
        get { return _isRuning; }
    }
    public float totalTime {
        get { return _totalTime; }
    }

    //TeamID 表示添加到的队列；
    public void RemoveHero(int TeamID, HeroAction ha) {
        _teams[TeamID].Remove(ha);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enemy_died", ha));
    }

    //对于pk类型，1表示1v1，2表示3v3
    public int pkType {
        get { return _pkType; }
        set { _pkType = value; }
    }

    public void showDungeonOpenInfo() {
        _chapterOpenDetector.showDungeonOpenInfo();
    }

    private int _curType;
    public int curType {
        get { return _curType; }
        set { _curType = value; }
    }
    private bool _isCalledFriend;
    public bool isCalledFriend {
        get { return _isCalledFriend; }
        set { _isCalledFriend = value; }
    }

    private int _calledAssitNum = 0; //调过的援助数量

    /// <summary>
    /// 副本主入口  开启打斗1   2   3 4 pvp
    /// </summary>
    public void ready(int type) {
        _curType = type;
        _isCalledFriend = false;
        _hasResult = false;
        _calledAssitNum = 0;
        _chapterOpenDetector.ready();

        initUI();

        // instance is this singleton, so this reads the _curType just assigned.
        if (instance.curType != 6) {
            _fightHeroManager.ready();
        }
        _friendHeroData = new List<HeroData>() { GameData.instance.myPlayer.curFightHero, GameData.instance.myPlayer.curFightHero2 };
        _friendHeroData2 = new List<HeroData>() { GameData.instance.myPlayer.curFightHero3, GameData.instance.myPlayer.curFightHero4 };

        CollectionUtil.removeNullInArr<HeroData>(_friendHeroData);
        CollectionUtil.removeNullInArr<HeroData>(_friendHeroData2);

        //作战的次数冲掉1次
        ActivityStoreData activityData = GameData.instance.myPlayer.getActivityStoreDataByType(type);
        if (activityData != null) {
            activityData.rewardTime--;
        }

        _fightUI.initByModle();

        switch (_curType) {
            case 0:
                readyForDungeon();
                break;
            case 6:
                readyForPVP();
                break;
            case 10:
                readyForTemple();
                break;
            case 11:
                readyForDefDungeon();
                break;
            case 12:
                readyfForPvPTime();
                break;
            case 8:
                readyForMoneyDungeon();
                break;
            case 13:
                _heroChallengeController.ready();
                break;
            case 14:
                TeamDungeonController.instance.ready();
                break;
            default:
                break;
        }

        NGUITools.SetActive(_fightUI.gameObject, false);
        NGUITools.SetActive(_fightNum.gameObject, true);
        // Auto shooting is off only in treasure box mode.
        GameSetting.instance.autoShoot = !dungeonControl.isInTreasureBoxMode;
    }

    public void freshCurHeroData() {
    }

    private void readyForDungeon() {
        // The player is spawned first because callFriend returns early while _curHeroAction is
        // null, and initCamera follows _curHeroAction.
        Vector3 startPos = _dungeonControl.getPlayerSpawnPoint();
        initActorAt(startPos);
        _dungeonControl.setStartingHeroHpData();

        //拖尾斯塔克宝藏模式不要援助
        if(instance.curType != 8) {
            initFriend();
        }

        _fightUI.initCurActionState();
        initCamera();
    }

    /// <summary>
    /// pvp要初始化pvp角色
    /// </summary>
    private void readyForPVP() {
        // pkType 1 takes the 1v1 data, any other value the 3v3 data.
        PlayerPKData pkd = _pkType == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        int pkT = _pkType == 1 ? 1 : 3;
        HeroData[] heros = pkd.fightHero;

        _pvpRole1 = GameData.instance.myPlayer.role;
        _pvpRole2 = pkd.challengPlayer.roleData;

        // Copies are made because createPvPPlayer removes heroes from the front of these lists; in
        // 1v1 each later call draws the next hero.
        _pvpData1 = new List<HeroData>(heros);
        _pvpData2 = new List<HeroData>(pkd.challengPlayer.heros);

        // Reset before spawning; createPvPPlayer adds each spawned actor's hpMax, giving the
        // denominator used by getPvPHpProgress.
        _pvpHp1 = 0;
        _pvpHp2 = 0;

        createPvPPlayer(0);
        createPvPPlayer(1);

        // Pairs each team-0 actor with the same-index team-1 actor and adds 10000 hate toward each
        // other; an actor without a counterpart at its index gets none.
        for (int i = 0; i < _teams[0].heros.Count; i++) {
            int otherTeam = 1;
            if (_teams[otherTeam].heros.Count <= i) {
                continue;
            }
            ActionBase a = _teams[0].heros[i];
            ActionBase b = _teams[otherTeam].heros[i];

            a.AddHate(b.id, 10000);
            b.AddHate(a.id, 10000);
        }

        initCamera();
        // Points the camera at the first living hero, scanning team 0 first.
        freshCameraFllow();

        CommonConfig cg = GameData.instance.configData.getCommonConfig(5);
    }

    /// <summary>
    /// Adds the role's hp and the life of each non-null hero, e.g. role hp 500 plus heroes 300 and
    /// null gives 800.
    /// </summary>
    public float calPVPHP(PlayerRoleData role, List<HeroData> heros) {
        float v = 0;
        v += role.hp;
        for (int i = 0; i < heros.Count; i++) {
            if (heros[i] != null) {
                v += heros[i].life;
            }
        }
        return v;
    }

    /// <summary>
    /// 时间到了，分胜负
    /// </summary>
    private void pvpTimeOver() {
        TimerUtil.instance.unregistRepeatFunc(pvpTimeOver);
        if (_hasResult) {
            return;
        }
        pauseGame();
        _isRuning = false;
        _hasResult = true;

        int fr = 0;

        JJCProtoHandler.result = fr;
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_result", new FightResultData(_curType, fr)));
    }

    /// <summary>
    /// Current hp of the team's listed actors divided by the total hpMax spawned for that side,
    /// e.g. actors at 600 and 400 against a total of 2000 give 0.5. It returns 0 for an empty team
    /// or a non-positive total.
    /// </summary>
    public float getPvPHpProgress(int teamid) {
        if (_teams[teamid].heros.Count <= 0) {
            return 0;
        }
        float t = (teamid == 0 ? _pvpHp1 : _pvpHp2);
        float c = 0;
        for (int i = 0, il = _teams[teamid].heros.Count; i < il; i++) {
            c += _teams[teamid].heros[i].hp;
        }
        if (t <= 0) {
            return 0;
        }
        return c / t;
    }
    private float _pvpHp1;
    private float _pvpHurt1;
    private float _pvpHp2;
    private float _pvpHurt2;
    private PlayerRoleData _pvpRole1;
    private PlayerRoleData _pvpRole2;
    private List<HeroData> _pvpData1;
    private List<HeroData> _pvpData2;
    /// <summary>
    /// 创建pvp角色
    /// </summary>
    private int createPvPPlayer(int team) {
        HeroAction ha = null;
        Transform parent = GameObject.Find("/pvpPos").transform;
        Transform[] trs = TransformUtil.getChildsByPreName(parent, team == 0 ? "Team0Born" : "Team1Born");
        int total = _pkType == 1 ? 1 : 3;
        List<HeroData> data = team == 0 ? _pvpData1 : _pvpData2;
        List<HeroData> other = team == 0 ? _pvpData2 : _pvpData1;
        int teamIndex = 0;

        PlayerRoleData role = (team == 0 ? _pvpRole1 : _pvpRole2);
        PlayerRoleData oth = (team == 0 ? _pvpRole2 : _pvpRole1);

        if (role != null) {
            ha = AddHero(team, trs[teamIndex].position, null, role);
            ha.transform.eulerAngles = trs[teamIndex].eulerAngles;
            ha.addLifeBar(team);
            // The player role uses AI config 2; heroes below use their own config's jAi.
            AIConfig ai = GameData.instance.configData.getAIConfig(2);
            ha.ai = ai;
            teamIndex++;
            if (team == 0) {
                _pvpHp1 += ha.hpMax;
            } else {
                _pvpHp2 += ha.hpMax;
            }

            if (team == 0) {
                _pvpRole1 = null;
            } else {
                _pvpRole2 = null;
            }
        }
        while (data.Count > 0 && teamIndex < total) {
            HeroData hd = data[0];
            data.RemoveAt(0);
            // A null entry is consumed without taking a slot.
            if (hd == null) {
                continue;
            }
            ha = AddHero(team, trs[teamIndex].position, hd);
            ha.transform.eulerAngles = trs[teamIndex].eulerAngles;
            ha.addLifeBar(team);
            AIConfig ai = GameData.instance.configData.getAIConfig(hd.config.jAi);
            ha.ai = ai;
            teamIndex++;
            if (team == 0) {
                _pvpHp1 += ha.hpMax;
            } else {
                _pvpHp2 += ha.hpMax;
            }
        }
        return teamIndex;
    }

    /// <summary>
    /// 钱金币副本准备
    /// </summary>
    private void readyForMoneyDungeon() {
        _moneyDungeonController.ready();
    }
    /// <summary>
    /// 准备神殿战斗
    /// </summary>
    private void readyForTemple() {
        _templeControl.ready();
    }
    /// <summary>
    /// 准备防守战斗
    /// </summary>
    private void readyForDefDungeon() {
        // A throwaway HeroAction is built for the role only to read its hpMax; it is not added to
        // any team. Its GameObject is destroyed right after, and proto 1051 is sent with that hp.
        currentCameraDirection = DIRECTION_NORTH;
        DefDungeonController.instance.initPoint();
        GameObject tofind = new GameObject();
        HeroAction roleheroaction = tofind.AddComponent<HeroAction>();
        roleheroaction.init(null, false, 0, GameData.instance.myPlayer.role, 0);//为了得到主角的总血量而初始化的变量
        int hp = roleheroaction.hpMax;
        UnityEngine.Object.Destroy(tofind);
        NetManager.instance.sendProtoParams(1051u, hp);//发送没有实例出防守关victorybuildingwindow开启时的英雄总血量
    }
    /// <summary>
    /// 准备限时pvp
    /// </summary>
    private void readyfForPvPTime() {
        // Timed PVP starts with the camera facing south (180°) and clears the goods collected by
        // the previous timed battle.
        currentCameraDirection = DIRECTION_SOUTH;
        FightWin.pvpTimeGoods.Clear();
        PvPTimeController.instance.initPoint();
    }

    /// <summary>
    /// 英雄序列里下一个当前操作的英雄
    /// </summary>
    public void setCurHeroAction(HeroAction ha) {
        _curHeroAction = ha;
    }


    public void start() {
        _isRuning = true;
        resumeGame();
        _totalTime = 0;
        // resumeGame has already shown the fight UI for every type except 6; this block also
        // refreshes the skill buttons for the types not listed.
        if (_curType != 6 && _curType != 10 && _curType != 12 && _curType != 13) {
            NGUITools.SetActive(_fightUI.gameObject, true);
            _fightUI.updateSkillButtonByCurHeroAction();
        }

        _fightUI.resetJoyStick();
        _fightUI.updateDungeonName();

        if (_curHeroAction != null) {
            // The current hero starts each battle with shooting off.
            _curHeroAction.shoot(false);
        }

        if (_curType == 0) {
            _dungeonControl.start(_curType);
            if (_curDungeon != null) {
                _fightUI.playDngNameTip(_curDungeon.dName);
            }

            if (dungeonControl.isInIronMode) {
                _fightUI.playDngNameTip("钢铁试炼");
            }
            if (dungeonControl.isInTreasureBoxMode) {
                _fightUI.playDngNameTip("斯塔克宝藏");
            }

        } else if (_curType == 6) {
            NGUITools.SetActive(_fightUI.gameObject, true);
            _fightUI.playDngNameTip("竞技场");
            // Registered with TimerUtil using 180 and -1; it is unregistered by pvpTimeOver itself
            // or by checkIsWin when a team loses.
            TimerUtil.instance.registRepeatFunc(pvpTimeOver, 180, -1);
        } else if (_curType == 10) {
            _templeControl.start();
            _fightUI.playDngNameTip("精英突袭");
        } else if (_curType == 8) {
            _moneyDungeonController.start();
        } else if (_curType == 13) {
            
        } else if (_curType == 12) {
            // Timed PVP shows the shield tip and sends 1153; against AI it also queues proto 1154
            // on the PvPTimeController.
            ToolTipManager.instance.resObj.transform.Find("shieldTip").gameObject.SetActive(true);
            NetManager.instance.sendProtoParamsByLoading (1153u, false);
            if (PvPTimeController.instance.isFightAI) {
                PvPTimeController.instance.addProto (1154u, new DynamicObj ("protoid", 1154u));
            }
        }
    }

    public void quit() {
        if (_templeControl != null) {
            _templeControl.quit();
        }
    }
    /// <summary>
    /// t goes to the dungeon controller and some mode controllers, while totalTime uses
    /// Time.deltaTime. The dungeon controller is checked in every mode.
    /// </summary>
    public void update(float t) {
        _dungeonControl.check(t);
        if (_isRuning) {
            _totalTime += Time.deltaTime;
        }

        updateClickTarget();

        if (_curType == 11) {
            DefDungeonController.instance.update();
        }
        if (_curType == 14) {
            TeamDungeonController.instance.update();
        }
        if (_curType == 12) {
            PvPTimeController.instance.update();
        }
        if (_curType == 8) {
            _moneyDungeonController.update(t);
        }
        if (_curType == 13) {
            _heroChallengeController.update(t);
        }
        //方法在最后面
        clearNullInTeam(0);
        clearNullInTeam(1);
    }
    /// <summary>
    /// Iterates backwards so RemoveAt does not skip the next entry. Unity's overloaded == treats
    /// destroyed objects as null, so destroyed actors are dropped as well as null entries.
    /// </summary>
    private void clearNullInTeam(int idx) {
        for (int i = _teams[idx].heros.Count - 1; i >= 0; i--) {
            if (_teams[idx].heros[i] == null) {
                _teams[idx].heros.RemoveAt(i);
            }
        }
        for (int i = _teams[idx].mons.Count - 1; i >= 0; i--) {
            if (_teams[idx].mons[i] == null) {
                _teams[idx].mons.RemoveAt(i);
            }
        }
        for (int i = _teams[idx].building.Count - 1; i >= 0; i--) {
            if (_teams[idx].building[i] == null) {
                _teams[idx].building.RemoveAt(i);
            }
        }
    }

    private void updateClickTarget() {
    }

    /// <summary>
    /// 过关时获取主角对象全身的总血量
    /// </summary>
    /// <returns>The hero total hp.</returns>
    public int getHerosTotalHp() {
        int hp = 0;
        if (_curHeroAction == null) {
            SimpleDebug.Log("cur hero action is null", SimpleDebug.LogType.Default);
        }
        hp = _curHeroAction.hpMax;
        return hp;
    }
    /// <summary>
    /// 暂停
    /// </summary>
    public void pauseGame() {
        for (int i = 0, il = _teams.Length; i < il; i++) {
            _teams[i].Pause();
        }
        if (_curType == 0) {
            _dungeonControl.stop();
        }
        if (_curType == 8) {
            _moneyDungeonController.stop();
        }
        if (_curType == 10) {
            _templeControl.pause();
        }
        float time = totalTime;
        _isRuning = false;
    }
    /// <summary>
    /// 重新开始
    /// </summary>
    public void resumeGame() {
        _isRuning = true;
        for (int i = 0, il = _teams.Length; i < il; i++) {
            _teams[i].Resume();
        }
        if (_curType == 0) {
            _dungeonControl.resume();
        }
        if (_curType != 6) {
            NGUITools.SetActive(_fightUI.gameObject, true);
        }

        if (_curType == 10) {
            _templeControl.resume();
        }
    }

    #region 初始化当前副本地图信息

    /// <summary>
    /// 初始化UI
    /// </summary>
    public void initUI() {
        if (!_isInitUI) {
            GameObject parent = UIManager.instance.uiParent;
            _fightNum = NGUITools.AddChild(parent, ResManager.instance.getRes("pre_ui_fight_num_man") as GameObject).GetComponent<FightNumManager>();
            _fightUI = NGUITools.AddChild(parent, ResManager.instance.getRes("pre_ui_fight_ui") as GameObject).GetComponent<FightUI>();
            _isInitUI = true;
        }
    }

    Camera _worldCamera;
    public Camera worldCamera {
        get { return _worldCamera; }
    }

    public int currentCameraDirection = DIRECTION_NORTH;

    /// <summary>
    /// 初始化摄像机??
    /// </summary>
    public void initCamera() {
        _worldCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
        GameCameraAction ca = _worldCamera.GetComponent<GameCameraAction>();

        if (ca != null) {
            if (_curHeroAction != null) {
                ca.setFollow(_curHeroAction.transform);
            }

            if (_curType == 6) {
            } else if (_curType == 10) {
            } else if (_curType == 11) {
            }else if(_curType == 12) {
            } else if (_curDungeon != null) {

                ca.setHeight(_curDungeon.cameraHeight);
            } else {
                ca.setHeight(ca.transform.position.y);
            }
        }
        /*               x方向
                   0
                   |
        90-----------------  y方向
                   |
                   |180
         */
        Vector3 rot = _gameLight.transform.eulerAngles;
        // Copying the camera yaw onto the light keeps the lighting angle relative to the view the
        // same for any camera direction.
        rot.y = _worldCamera.transform.eulerAngles.y;
        _gameLight.transform.eulerAngles = rot;
    }

    /// <summary>
    /// Follows the first hero with hp above 0, checking team 0 before team 1. If no hero is alive
    /// the camera keeps its target. It needs _worldCamera from initCamera.
    /// </summary>
    public void freshCameraFllow() {
        HeroAction ha = null;
        for (int i = 0; i < _teams.Length; i++) {
            List<HeroAction> heros = _teams[i].heros;
            for (int j = 0; j < heros.Count; j++) {
                if (heros[j].hp > 0) {
                    ha = heros[j];
                    break;
                }
            }
            if (ha != null) {
                break;
            }
        }
        if (ha != null) {
            _worldCamera.GetComponent<GameCameraAction>().setFollow(ha.transform);
        }
    }

    /// <summary>
    /// 退出地图的时候
    /// </summary>
    public void exitMap() {

        // The temple (type 10) sends proto 710 on exit; every other type sends 511.
        if (_curType != 10) {
            NetManager.instance.sendProtoParams(511u);
        } else {
            NetManager.instance.sendProtoParams(710u);
        }

        _fightHeroManager.end();
    }

    /// <summary>
    /// 当结束副本要清理当前的地图信息。玩家信息退回；
    /// </summary>
    public void cleanMap() {
        for (int i = 0, il = _teams.Length; i < il; i++) {
            _teams[i].Clear();
        }
        _curBuffers.Clear();
        _hasCallFriend = false;
        _friendHeroAction = null;
        _curHeroAction = null;

        _isRuning = false;
    }

    /// <summary>
    /// 给队列放一个怪
    /// </summary>
    public void AddMon(int teamid, MonAction ma) {
        _teams[teamid].Add(ma);
        if (!_isRuning) {
            ma.pause();
        }
    }

    public void RemoveMon(int teamid, MonAction ma) {
        _teams[teamid].Remove(ma);
    }

    public int GetTeamNum(int Teamid) {
        return _teams[Teamid].Count();
    }

    public void AddBuilding(int teamid, BuildingAction ba) {
        _teams[teamid].Add(ba);
    }

    public void RemoveBuilding(int teamid, BuildingAction ba) {
        _teams[teamid].Remove(ba);
    }
    /// <summary>
    /// Always forces a new hero. In treasure box mode it spawns from _currentActivityHeroData;
    /// otherwise it spawns from the player's role.
    /// </summary>
    public HeroAction initActorAt(Vector3 pos) {
        if (_dungeonControl.isInTreasureBoxMode) {
            return initActor(pos, true, _currentActivityHeroData);
        } else {
            return initActor(pos, true, null);
        }
    }

    /// <summary>
    /// TeamID:0 left,1 right;
    /// </summary>
    public HeroAction AddHero(int TeamID, Vector3 pos, HeroData data, PlayerRoleData role = null) {
        GameObject go = new GameObject("Player");
        pos = TransformUtil.getNearMeshPos(pos);
        go.transform.position = pos;
        if (_curType == 0) {
            go.transform.eulerAngles = _dungeonControl.getPlayerSpawnerRotation();
        }
        HeroAction ha = go.AddComponent<HeroAction>();
        ha.init(data, true, TeamID, role, 0);
        _teams[TeamID].Add(ha);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enemy_created", ha));
        return ha;
    }

    /// <summary>
    /// Registers an action that is already initialised, for example one built by createEnemyAt.
    /// </summary>
    public void AddHero(int TeamID, HeroAction heroAction) {
        _teams[TeamID].Add(heroAction);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enemy_created", heroAction));
    }

    /// <summary>
    /// Turns AI off so input drives the hero, keeps its object after death, and gives it a team-0
    /// life bar.
    /// </summary>
    public void SetPlayer(HeroAction ha) {
        _curHeroAction = ha;
        _curHeroAction.SetAI(false);
        _curHeroAction.destroyAfterDie = false;//给英雄设置不摧毁
        _curHeroAction.addLifeBar(0);
    }



    // 在pos位置创建英雄对象；
    public HeroAction initActor(Vector3 pos, bool force, HeroData hd = null) {
        if (_curHeroAction == null || force) {
            HeroAction ha = null;

            ha = hd != null ? AddHero(0, pos, hd) : AddHero(0, pos, null, GameData.instance.myPlayer.role);
            ha.gameObject.AddComponent<OutScreenEnemyIndicator>();
            
            SetPlayer(ha);
        }
        return _curHeroAction;
    }

    #endregion

    /// <summary>
    /// 检测是否胜利
    /// </summary>
    public void checkIsWin(HeroAction deadAction) {
        if (_hasResult) {//已经弄清楚输赢来着
            return;
        }
        if (_curType == 0 || _curType == 10 || _curType == 8) {
            if (_dungeonControl.isInIronMode) {//在钢铁试练状态下，总是不退出；
                return;
            }
            if (deadAction == null) {
                return;
            }
            // The main hero's death is a loss (result 0) reported with the dungeon id. A live
            // first assist is killed with 9999999 damage as the battle closes.
            if (isMainAction(deadAction)) {
                _isRuning = false;
                _hasResult = true;

                if (_friendHeroAction != null) {
                    //当援助关闭的时候，援助英雄为被杀死
                    _friendHeroAction.do_hurt(9999999, false, null, false);
                }
                MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_result", new FightResultData(_curType, 0, _dungeonControl.getDungeonID())));
            } else {
                dieFriend(deadAction);
            }
        } else if (_curType == 6) {
            int lostTeamIndex = -1;

            for (int i = 0; i < _teams.Length; i++) {
                if (_teams[i].isAllHeroDead()) {
                    bool teamOver = true;

                    // In 1v1 a wiped side is not finished while createPvPPlayer can still spawn a
                    // reserve for it.
                    if (_pkType == 1) {//1v1 战败补英雄；
                        int num = createPvPPlayer(i);
                        if (num > 0) {
                            teamOver = false;
                        }
                    }

                    _teams[i].Die();
                    if (!teamOver) {
                        continue;
                    }
                    TimerUtil.instance.unregistRepeatFunc(pvpTimeOver);
                    _isRuning = false;
                    _hasResult = true;
                    lostTeamIndex = i;
                    // fr is 0 when team 0 lost and 1 when team 1 lost; e.g. the enemy side wiped
                    // with no reserves gives 1.
                    int fr = i == 0 ? 0 : 1;

                    JJCProtoHandler.result = fr;
                    MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_result", new FightResultData(_curType, fr)));
                    break;
                }
            }

            if (lostTeamIndex >= 0) {
                // Each hero on the surviving side gets isDady set once a losing team is found.
                for (int i = 0; i < _teams.Length; i++) {
                    if (i != lostTeamIndex) {
                        for (int j = 0; j < _teams[i].heros.Count; j++) {
                            _teams[i].heros[j].isDady = true;
                        }
                    }
                }
            }
            // In arena mode every reported death switches the camera to move type 1 and re-targets
            // the first living hero, even when no side has lost yet.
            _worldCamera.GetComponent<GameCameraAction>()._moveType = 1;
            freshCameraFllow();
        } else if (_curType == 12&&PvPTimeController.instance.isFightAI) {
            if (_teams[0].isAllHeroDead()) {
                _hasResult = true;
                NetManager.instance.sendProtoParams (1189u, 0);
            } else if (_teams[1].isAllHeroDead()) {
                _hasResult = true;
                NetManager.instance.sendProtoParams (1189u, 1);
            }
        }
    }

    /// <summary>
    /// 有一个援助死亡了
    /// </summary>
    private void dieFriend(HeroAction friend) {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_died", friend));
        if (friend == _friendHeroAction || friend == _friendHeroAction2) {
            callFriend();
        }
    }


    /// <summary>
    ///初始化援助英雄，
    /// </summary>
    public void initFriend() {
        callFriend();
    }
    /// <summary>
    /// 添加一个助战
    /// </summary>
    private void addAssitHero() {
        Vector3 pose = _curHeroAction.GetFreePosionRound(1, 1, 1);
        AddHero(0, pose, GameData.instance.myPlayer.curFightHero3);
    }

    /// <summary>
    /// 召唤援助英雄
    /// </summary>
    public void callFriend() {
        if (instance.curType == 8) {//拖尾斯塔克宝藏模式不要援助
            return;
        }
        Debug.Log("call friend");
        if (_friendHeroAction != null && _friendHeroAction.hp > 0) {
            return;
        }
        if (_friendHeroAction2 != null && _friendHeroAction2.hp > 0) {
            return;
        }
        if (_curHeroAction == null) {//还没有主角的情况下不能初始化援助英雄；
            return;
        }
        List<HeroData> friends = _friendHeroData;

        if (friends == null || friends.Count <= 0) {
            friends = _friendHeroData2;
        }

        if (friends == null || friends.Count <= 0) {
            return;
        }
        HeroData hd = null;
        int index = 1;
        int totalCall = 0;
        while (friends.Count > 0) {
            hd = friends[0];
            if (hd != null) {
                // index starts at 1 and grows per hero, so two assists get positions 1 and 2
                // around the main hero.
                Vector3 assPos = _curHeroAction.GetFreePosionRound(1, index, 1);
                index++;

                HeroAction friend = AddHero(0, assPos, hd);
                MvcEventDispatcher.instance.dispatch(new EventSimpleParam("call_friend", hd));
                friend.transform.LookAt(_curHeroAction.transform.position);
                friend.masterHero = _curHeroAction;
                // The first hero summoned in a call becomes _friendHeroAction; each later one
                // overwrites _friendHeroAction2. UI state slots start at 1.
                if (totalCall == 0) {
                    _friendHeroAction = friend;
                }
                else {
                    _friendHeroAction2 = friend;
                }
                _fightUI.initHeroState(totalCall + 1, null, friend);
                totalCall++;
            }
            friends.RemoveAt(0);
        }
    }

    #region GM test

    /// <summary>
    /// Spawns entry pos of list 0 or 1 next to the main hero without removing it from the list, so
    /// repeated calls spawn copies.
    /// </summary>
    private void callFriendByTeamAndPos(int team, int pos) {
        List<HeroData> tmpData = null;
        if (team == 0) {
            tmpData = _friendHeroData;
        }
        if (team == 1) {
            tmpData = _friendHeroData2;
        }
        if (tmpData.Count > pos) {
            HeroData hd = tmpData[pos];

            if (hd != null) {
                Vector3 pose = _curHeroAction.GetFreePosionRound(1, 1, 1);
                AddHero(0, pose, hd);
                MvcEventDispatcher.instance.dispatch(new EventSimpleParam("call_friend", hd));
            }
        }
    }

    #endregion

    private void initFriendHero() {
        // An ID of 0 or below means no friend is selected; otherwise the friend's first hero
        // spawns on the main hero's team at the main hero's position.
        if (GameData.instance.myPlayer.friendMan.CurSelectFightFriend <= 0) return;
        PlayerFriend pf = GameData.instance.myPlayer.friendMan.getFriendByID(GameData.instance.myPlayer.friendMan.CurSelectFightFriend);
        _friendHeroAction = AddHero(_curHeroAction.teamid, _curHeroAction.transform.position, pf.firstHero);
    }

    /// <summary>
    /// 设置摄像机的镜头,和追踪哪个特体
    /// </summary>
    public void setCameraFollow(HeroAction ha) {
        GameCameraAction cameraAction = _worldCamera.GetComponent<GameCameraAction>();
        if (cameraAction != null) {
            cameraAction.setFollow(ha.transform);
        }
    }

    /// <summary>
    /// Reference comparison; returns false while no main hero is set.
    /// </summary>
    private bool isMainAction(HeroAction action) {
        return _curHeroAction != null && _curHeroAction == action;
    }

    public void DieAll(int teamid) {
        _teams[teamid].Die();
    }

    #region 副本状态测试

    public void winQuickTest() {
        _dungeonControl.winAndQuitTest();
        cleanMap();
    }

    #endregion

    /// <summary>
    /// Keeps the camera's pitch and roll and sets its yaw to dir × 90, e.g. dir 2 gives 180°. The
    /// light is then given the same yaw.
    /// </summary>
    public void initCameraDirection(int dir) {
        currentCameraDirection = dir;
        GameObject cameraObj = GameObject.Find("GameCamera");
        if (cameraObj != null)
        {
            Vector3 euler = cameraObj.transform.rotation.eulerAngles;
            cameraObj.transform.rotation = Quaternion.Euler(new Vector3(euler.x, dir * 90, euler.z));
        }

        //调整光照方向和视角方向的夹角为0
        Vector3 gLight = _gameLight.transform.eulerAngles;
        gLight.y = cameraObj.transform.eulerAngles.y;
        _gameLight.transform.eulerAngles = gLight;
    }

    /// <summary>
    /// Spawns on the team held in enemyTeamID, 1 by default.
    /// </summary>
    public ActionBase createEnemyAt(int enemyID, Vector3 pos, Vector3 rotation, int groupIndex, int isHero) {
        int tID = instance.enemyTeamID;
        ActionBase ba = createEnemyAt(enemyID, tID, pos, rotation, groupIndex, isHero);
        return ba;
    }

    /// <summary>
    /// The position is snapped to the nearest NavMesh point within 100 units over all areas, and
    /// kept as given if none is found. The config's isHero, not the parameter, decides between a
    /// monster and a hero actor.
    /// </summary>
    public ActionBase createEnemyAt(int enemyID, int teamID, Vector3 pos, Vector3 rotation, int groupIndex, int isHero) {
        GameObject go = new GameObject("enemy");
        MonsterConfig mc = GameData.instance.configData.getMonsterConfigByID(enemyID);
        go.transform.eulerAngles = rotation;
        NavMeshHit hit;
        NavMesh.SamplePosition(pos, out hit, 100f, -1);
        if (hit.hit) {
            pos = hit.position;
        }
        go.transform.position = pos;
        if (mc.isHero == 0) {
            MonAction ma = go.AddComponent<MonAction>();
            // Monsters play the "effect901" spawn effect at their position, finish their
            // appearance at once and look up their attack group. Through AddMon they start paused
            // if the battle is not running.
            Object obj = ResManager.instance.getRes("effect901") as Object;
            Object.Instantiate(obj, ma.transform.position, ma.transform.rotation);      
            ma.Active(enemyID, teamID, groupIndex);
            ma.AppearFinish();
            ma.searchMyAttackGroupWhenBorn();
            ma.enabled = true;
            instance.AddMon(teamID, ma);
            return ma;
        }
        else {//英雄类型动态刷入


            // Hero-type entries get HeroData built from the monster config and its weapon, the
            // config's scan range and skills. They are registered through the AddHero overload,
            // which dispatches "enemy_created".
            HeroData data = new HeroData(enemyID, mc, mc.weapon);
            HeroAction ha = go.AddComponent<HeroAction>();
            ha.setScanRage(mc.scanRange);
            ha.init(data, true, teamID, null, groupIndex);
            ha.initSkill(mc.skill);
            instance.AddHero(teamID, ha);
            return ha;
        }
    }
}
