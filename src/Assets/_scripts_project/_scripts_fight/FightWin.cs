/*
 * Shows the victory panel after a dungeon fight and drives its animations, reward labels and
 * ten-second auto close. updateByModle is the entry point. It resets and replays the tweens, reads
 * the FightWinUIData and the dungeon scene state, fills the time, gold and hero slots, and picks
 * the logo. When the hero grid tween finishes, heroPlayExp starts each slot's experience bar.
 * Closing by button or timer goes through reMapHandler, which routes by dungeon type. pvpTimeGoods
 * is static and is also read by FightWin2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗胜利框
/// </summary>
public class FightWin : WindowBase
{
    /// <summary>
    /// Shared static list. Arena dungeons show it here in place of the reward goods, and FightWin2
    /// shows its first entry.
    /// </summary>
    static public List<GoodsChangeData> pvpTimeGoods = new List<GoodsChangeData>();
    private const float CLOSE_TIME = 10f;
    private StartNumShow _starNum;
    private UILabel _time;
    private UILabel _gold;
    private List<HeroAddExp> _heros;
    private HeroAddExp _roleUsed;
    private UIButton _returnBtn;
    private DungeonLevelConfig _data;
    private UIGrid _heroGrid;
    private UISprite _finishedLogo;
    private UISprite _winLogo;
    private UILabel _closeCDText;
    /// <summary>
    /// Seconds left before auto close. It is set to CLOSE_TIME on every update and counted down in
    /// Update; at zero or below the countdown stops.
    /// </summary>
    private float _closeTime;
    private FightStarResultIcon _fightStar;
    private TweenScale[] _targetTween;
    private TweenScale[] _starTween;
    private TweenScale _expTween;
    private TweenScale _heroTween;
    private Transform _blackBg;
    private TweenScale _logoTween;
    private TweenScale _shineTween;
    private TweenScale _timeTween;
    private TweenScale _goldTween;
    /// <summary>
    /// Hero data in pairs per slot. The even index is passed to playExp as oldData and the
    /// following odd index as newData.
    /// </summary>
    private IList<HeroData> _changeDatas;
    /// <summary>
    /// Current dungeon type as an int, read from the scene in updateByModle and used later to route
    /// the close.
    /// </summary>
    private int _curType;

    //初始化组件
    public override void initComponent()
    {
        _heros = new List<HeroAddExp>();
        _blackBg = transform.Find("bgs/blackBg");

        _targetTween = TransformUtil.getComponentInChildren<TweenScale>(transform.Find("targets"));
        _expTween = transform.Find("heros").GetComponent<TweenScale>();
        _timeTween = transform.Find("time").GetComponent<TweenScale>();
        _goldTween = transform.Find("gold").GetComponent<TweenScale>();
        _logoTween = transform.Find("Logos").GetComponent<TweenScale>();
        _shineTween = transform.Find("shine").GetComponent<TweenScale>();
        _heroTween = transform.Find("heros").GetComponent<TweenScale>();
        // Star condition icons under "targets", linked to the dungeon control's win processor.
        _fightStar = new FightStarResultIcon(transform.Find("targets"), DungeonSceneMan.instance.dungeonControl.winProcessor);
        _closeCDText = transform.Find("autoClose/num").GetComponent<UILabel>();


        _time = transform.Find("time/value").GetComponent<UILabel>();
        _gold = transform.Find("gold/value").GetComponent<UILabel>();
        _returnBtn = transform.Find("returnBtn").GetComponent<UIButton>();
        _heroGrid = transform.Find("heros").GetComponent<UIGrid>();
        _finishedLogo = transform.Find("Logos/finished").GetComponent<UISprite>();
        _winLogo = transform.Find("Logos/win").GetComponent<UISprite>();
        _starTween = TransformUtil.getComponentInChildren<TweenScale>(transform.Find("starNum"));
        // Hero slots are the grid children whose names begin with "hero", in the order
        // TransformUtil returns them.
        Transform[] temp = TransformUtil.getChildsByPreName(_heroGrid.transform, "hero");
        foreach (Transform tf in temp)
        {
            _heros.Add(new HeroAddExp(tf));
        }
        // The grid needs at least five such children, or this index throws.
        _roleUsed = _heros[4]; //主角为第五个
        EventDelegate.Add(_returnBtn.onClick, btnHandler);

        // Whenever "gold_change" is dispatched, the gold label is refreshed from the scene's
        // reward data.
        addUpdateEvent("gold_change", goldChangeHandler);
    }

    void goldChangeHandler(EventBase e)
    {
        if (_gold != null)
        {
            // Uses the scene's current reward gold. With no reward data the label falls back to a
            // fixed "+10".
            DungeonRewardData data = DungeonSceneMan.instance.rewardData;
            if (data != null)
            {
                _gold.text = "+" + data.goldReward;
            }
            else
            {
                _gold.text = "+" + 10;
            }
        }
    }

    /// <summary>
    /// 给没有的经验缓存然后执行一次
    /// </summary>
    void presetHeroIcon()
    {
        // Slot i reads pair i, so slot 2 uses entries 4 and 5. A slot is hidden when its even
        // entry is missing or null. The loop also covers index 4, which the lines after it turn
        // back on and fill with the player's own data.
        for (int i = 0; i < _heros.Count; i++)
        {
            if (i * 2 < _changeDatas.Count && _changeDatas[i * 2] != null)
            {
                NGUITools.SetActive(_heros[i].transfom.gameObject, true);
                _heros[i].presetHeroData(_changeDatas[i * 2 + 1]);
            }
            else
            {
                NGUITools.SetActive(_heros[i].transfom.gameObject, false);
            }
        }

        NGUITools.SetActive(_roleUsed.transfom.gameObject, true);
        _roleUsed.presetRoleData();
    }

    /// <summary>
    /// 在播放之前进行的重置动画的工作
    /// </summary>
    private void resetAni()
    {
        _expTween.ResetToBeginning();
        for (int j = 0; j < _targetTween.Length; j++)
        {
            _targetTween[j].ResetToBeginning();
        }
        for (int j = 0; j < _starTween.Length; j++)
        {
            _starTween[j].ResetToBeginning();
        }
        _timeTween.ResetToBeginning();
        _goldTween.ResetToBeginning();
        _shineTween.ResetToBeginning();
        _logoTween.ResetToBeginning();
        // Clearing before adding keeps heroPlayExp registered only once when the window is shown
        // again.
        _heroTween.onFinished.Clear();
        _heroTween.AddOnFinished(heroPlayExp);
        if (_roleUsed.heroName != null)
        {
            _roleUsed.heroName.text = GameData.instance.myPlayer.role.rName;
        }
    }

    void heroPlayExp()
    {
        // Runs when the hero tween finishes. Each visible slot animates from its old data to its
        // new data, and the player's slot is forced visible afterwards.
        for (int i = 0; i < _heros.Count; i++)
        {
            if (i * 2 < _changeDatas.Count && _changeDatas[i * 2] != null)
            {
                NGUITools.SetActive(_heros[i].transfom.gameObject, true);
                _heros[i].playExp(_changeDatas[i * 2], _changeDatas[i * 2 + 1]);
            }
            else
            {
                NGUITools.SetActive(_heros[i].transfom.gameObject, false);
            }
        }

        NGUITools.SetActive(_roleUsed.transfom.gameObject, true);

        // In guard dungeons the same level and exp are passed twice, so the computed gain is 0 and
        // there is no level-up.
        if (_curType == (int)DungeonType.GuardDungeon)
        {
            _roleUsed.playExp(GameData.instance.myPlayer.playerLevel, GameData.instance.myPlayer.playerLevel, GameData.instance.myPlayer.exp, GameData.instance.myPlayer.exp);
        }
        else
        {
            _roleUsed.playExp(GameData.instance.myPlayer.oldPlayerLevel, GameData.instance.myPlayer.playerLevel, GameData.instance.myPlayer.oldExp, GameData.instance.myPlayer.exp);
        }
    }

    public override void updateByModle(object initData)
    {
        // The black background is shown only in drama mode.
        _blackBg.gameObject.SetActive(GameModeController.curState == GameModeState.DramaMode);

        // Restarts the auto-close countdown each time the window is updated.
        _closeTime = CLOSE_TIME;
        resetAni();
        playAni();
        if (_roleUsed.heroName != null)
        {
            _roleUsed.heroName.text = GameData.instance.myPlayer.role.rName;
        }
        for (int j = 0; j < _starTween.Length; j++)
        {
            _starTween[j].resetToPlay();
        }

        FightWinUIData wdata = initData as FightWinUIData;
        FightResultState winstate = wdata.winState;
        // Must be read before the type checks below and before reMapHandler runs.
        _curType = DungeonSceneMan.instance.curType;

        if (!GameSetting.instance.isOffLine)
        {
            int starResult = 0;
            if (_curType == (int)DungeonType.NormalDungeon)
            {
                // The dungeon config and star count are only loaded here for normal dungeons.
                _data = GameData.instance.configData.getDungeonsByID(wdata.result.dungeonID);
                starResult = wdata.result.star;
            }

            int timeNum = (int)DungeonSceneMan.instance.totalTime;
            _changeDatas = wdata == null ? new HeroData[0] : wdata.dungeonReward.heroInfo;
            IList<GoodsChangeData> goodsData = wdata == null ? new List<GoodsChangeData>() : wdata.dungeonReward.goodInfos;
            if (_curType == (int)DungeonType.ArenaDungeon)
            {
                goodsData = pvpTimeGoods;
            }

            int goldNum = 0;
            // Guard dungeons show a fixed +10 gold and leave the time label untouched.
            if (_curType == (int)DungeonType.GuardDungeon)
            {
                goldNum = 10;
                _gold.text = "+" + goldNum.ToString();
            }
            else
            {
                goldNum = wdata == null ? 0 : Convert.ToInt32(wdata.dungeonReward.goldReward);
                // Formats total seconds as mm:ss. For example, 125 seconds gives 125/60 = 2 and
                // 125%60 = 5, which shows as "02:05".
                _time.text = string.Format("{0:00}:{1:00}", timeNum / 60, timeNum % 60);

                // When the fight data carries no gold, the scene's reward gold is used instead.
                if (goldNum == 0)
                    goldNum = DungeonSceneMan.instance.rewardData.goldReward;

                _gold.text = "+" + goldNum.ToString();

                // In iron mode the gold label is overwritten with the controller's used-time text.
                if (DungeonSceneMan.instance.dungeonControl.isInIronMode)
                {
                    _gold.text = DungeonSceneMan.instance.dungeonControl.ironDungeonController.getUsedTime();
                }
            }

            configButtons();
            presetHeroIcon();
        }


        selectLogo(winstate);

        // The win-condition icons are rebuilt from the dungeon's config.
        _fightStar.updateByConfig(_data.winCondition);

        if (GameModeController.curState == GameModeState.DramaMode)
        {
            // In drama mode every star icon is lit, whatever the conditions.
            _fightStar.forceLightenAll();
        }
    }

    /// <summary>
    /// 在epxTween之后进行播放动画
    /// </summary>
    void playAni()
    {
        _expTween.resetToPlay();
        for (int j = 0; j < _targetTween.Length; j++)
        {
            _targetTween[j].resetToPlay();
        }
        for (int j = 0; j < _starTween.Length; j++)
        {
            _starTween[j].resetToPlay();
        }
        _timeTween.resetToPlay();
        _goldTween.resetToPlay();
        _shineTween.resetToPlay();
        _logoTween.resetToPlay();
        _heroTween.onFinished.Clear();
        _heroTween.AddOnFinished(heroPlayExp);
    }

    void Update()
    {
        // The timer counts down only while it is positive, so it stops once it reaches zero or
        // less.
        if (_closeTime > 0)
        {
            _closeTime -= Time.deltaTime;

            if (_closeTime < 0)
            {
                // Closes and routes exactly once: _closeTime is now negative, so this branch is
                // skipped on later frames.
                reMapHandler();
            }
            // The shown second is rounded up. For example, 9.3 left shows "10", and 0.4 left shows
            // "1".
            _closeCDText.text = ((int)_closeTime + 1).ToString();
        }
    }

    /// <summary>
    /// 选择显示的logo
    /// </summary>
    /// <param name="winstate"></param>
    void selectLogo(FightResultState winstate)
    {
        // A TimeEnd result shows the "finished" logo. Every other state shows the "win" logo.
        if (winstate == FightResultState.TimeEnd)
        {
            _winLogo.gameObject.SetActive(false);
            _finishedLogo.gameObject.SetActive(true);
        }
        else
        {
            _winLogo.gameObject.SetActive(true);
            _finishedLogo.gameObject.SetActive(false);
        }
    }

    void btnHandler()
    {
        reMapHandler();
    }

    void reMapHandler()
    {
        // Routes the close. Normal dungeons open the end-draw window with the dungeon config.
        // Drama mode stops after that, while the listed types return to main.
        closeWin();
        if (_curType == (int)DungeonType.NormalDungeon)
        {
            UIManager.instance.loadWindow("pre_ui_fight_end_draw", _data, null);
        }
        // In drama mode nothing after the window close and the optional draw window runs.
        if (GameModeController.curState == GameModeState.DramaMode)
        {
            return;
        }
        if (_curType == (int)DungeonType.GuardDungeon || DungeonUtils.testIfTypeIsActivity(_curType)
            ||  _curType == (int)DungeonType.ArenaDungeon || _curType == (int)DungeonType.BattleDragon)
        {
            FightUtil.backToMain();
        }
        // Question dungeons go back to main and then prepare the StrikeDungeon activity.
        if (_curType == (int)DungeonType.QuestionDungeon)
        {
            FightUtil.backToMain();
            ActivityFlowController.instance.prepareActivity(DungeonType.StrikeDungeon);
        }
    }

    //游戏结束的时候可以进行的选择

    private void configButtons()
    {
        // Without a dungeon config the return button is simply shown.
        if (_data == null)
        {
            _returnBtn.gameObject.SetActive(true);
            return;
        }
        
        if (_curType == 0)
        {
            if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.STEP)
            {
                int nextId = GameData.instance.configData.getNextDungeonID(_data.id);
                bool neverWinBefore = GameData.instance.myPlayer.neverWinDungeonBefore(nextId);
            }
            DungeonLevelConfig nextDungeon = GameData.instance.configData.getNextDungeon(_data.id);
        }
    }
}

public class FightWinUIData
{
    public DungeonRewardData dungeonReward;
    public FightResultData result;
    public DungeonType currentType;
    public int teamExp;
    public int thisFightStar;
    public int usedTime;
    public FightResultState winState;
    /// <summary>
    /// Builds a Win result from the given type, dungeon id and star count. The goldReward argument
    /// replaces the reward data's own gold value.
    /// </summary>
    public FightWinUIData(DungeonRewardData rewardData, DungeonType dungeonType, int goldReward, int teamExp, int fightStar, int dungeonID = 0)
    {
        this.dungeonReward = rewardData;
        this.result = new FightResultData((int)dungeonType, (int)FightResultState.Win, dungeonID, fightStar);
        this.currentType = dungeonType;
        this.dungeonReward.goldReward = goldReward;
        this.teamExp = teamExp;
        this.thisFightStar = fightStar;
        winState = FightResultState.Win;
    }

    public FightWinUIData()
    {
        // Takes the reward data currently held by the dungeon scene and marks the result as a win.
        dungeonReward = DungeonSceneMan.instance.rewardData;
        winState = FightResultState.Win;
    }
}

public class FightResultData
{
    public int dungeonID;
    /// <summary>
    /// Holds the result state as an int, as in the cast of FightResultState.Win.
    /// </summary>
    public int result;
    public DungeonType currentType;
    public int star;

    public FightResultData(int type, int result)
    {
        currentType = (DungeonType)type;
        this.result = result;
    }

    public FightResultData(int type, int result, int dungeonID)
    {
        currentType = (DungeonType)type;
        this.result = result;
        this.dungeonID = dungeonID;
    }

    /// <summary>
    /// Chains to the three-argument constructor, then adds the star count.
    /// </summary>
    public FightResultData(int type, int result, int dungeonID, int star)
        : this(type, result, dungeonID)
    {
        this.star = star;
    }

    public FightResultData()
    {

    }
}
