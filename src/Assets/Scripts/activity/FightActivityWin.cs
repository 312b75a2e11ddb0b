/*
 * Shows the end-of-fight result window: elapsed time, gold or honor points, reward goods, hero and
 * role experience bars, and a win or finished logo. initComponent finds the child widgets and
 * tweens once. Each updateByModle call reads the dungeon type from DungeonSceneMan, fills the
 * panels, presets hero icons and restarts the tweens. When the hero tween finishes, heroPlayExp
 * plays the experience gains. The return button leaves the scene along a path that depends on the
 * stored type, then rewinds the tweens and closes the window.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class FightActivityWin : WindowBase
{
    private TweenScale _expTween;
    private TweenScale _heroTween;
    private TweenScale _logoTween;
    private TweenScale _shineTween;
    private TweenScale _timeTween;
    private TweenScale _goldTween;
    private TweenScale _pvpTween;
    private TweenScale[] _goodsTween;

    private UILabel _time;
    private UILabel _gold;

    private GameObject _timeObj;
    private Transform _goldObj;
    /// <summary>
    /// One HeroAddExp per child of the hero grid whose name starts with "hero", in the order
    /// TransformUtil returns them; slot 4 doubles as the player's own role.
    /// </summary>
    private List<HeroAddExp> _heros;
    private HeroAddExp _roleUsed;
    private UISprite[] _goods;
    private UIButton _returnBtn;
    private DungeonLevelConfig _data;
    private UIGrid _grid;
    private UIGrid _heroGrid;
    private GameObject _pvpObj;
    private UILabel _honorPoint;

    private UISprite _finishedLogo;
    private UISprite _winLogo;

    /// <summary>
    /// Hero data read in pairs: slot i uses entries i*2 and i*2+1, so six entries fill slots 0 to
    /// 2.
    /// </summary>
    private IList<HeroData> _changeDatas;

    /// <summary>
    /// Public and static, so the list is shared by every instance rather than owned by one window.
    /// </summary>
    public static List<GoodsChangeData> pvpTimeGoods = new List<GoodsChangeData>();

    /// <summary>
    /// Dungeon type copied from DungeonSceneMan on each update; 6, 10, 12 and 13 pick different
    /// gold, goods and exit paths below.
    /// </summary>
    private int _curType;


    private FightWinUIData _uidata;

    public override void initComponent()
    {
        base.initComponent();
        _heros = new List<HeroAddExp>();
        _time = transform.Find("time/value").GetComponent<UILabel>();
        _goldObj = _transform.Find("gold");
        _gold = _transform.Find("gold/value").GetComponent<UILabel>();
        _returnBtn = _transform.Find("returnBtn").GetComponent<UIButton>();
        _pvpObj = _transform.Find("pvpObj").gameObject;
        _honorPoint = _pvpObj.transform.Find("value").GetComponent<UILabel>();
        _timeObj = _transform.Find("time").gameObject;
        _heroGrid = _transform.Find("heros").GetComponent<UIGrid>();

        _finishedLogo = _transform.Find("Logos/finished").GetComponent<UISprite>();
        _winLogo = _transform.Find("Logos/win").GetComponent<UISprite>();

        Transform[] heros = TransformUtil.getChildsByPreName(_heroGrid.transform, "hero");
        foreach (Transform hero in heros)
        {
            _heros.Add(new HeroAddExp(hero));
        }

        _goods = TransformUtil.getChildComponentByPreName<UISprite>(_transform.Find("goodGrids"), "goods");
        _grid = _transform.Find("goodGrids").GetComponent<UIGrid>();
        // Needs at least five hero children, or indexing throws here.
        _roleUsed = _heros[4];
        initTweens();

        EventDelegate.Add(_returnBtn.onClick, btnHandler);

        // Keeps the gold label in step when a gold_change event arrives while the window is open.
        addUpdateEvent("gold_change", goldChangeHandler);
    }


    /// <summary>
    /// Shows the scene's current gold reward, or a fixed +10 when the scene has no reward data yet.
    /// </summary>
    private void goldChangeHandler(EventBase e)
    {
        if (_gold != null)
        {
            DungeonRewardData datas = DungeonSceneMan.instance.rewardData;
            if (datas != null)
            {
                _gold.text = "+" + datas.goldReward;
            }
            else
            {
                _gold.text = "+10";
            }
        }
    }

    /// <summary>
    /// _expTween and _heroTween both take the TweenScale on "heros", so resetting or playing one
    /// moves the same component.
    /// </summary>
    private void initTweens()
    {
        _expTween = transform.Find("heros").GetComponent<TweenScale>();
        _timeTween = transform.Find("time").GetComponent<TweenScale>();
        _goldTween = transform.Find("gold").GetComponent<TweenScale>();
        _pvpTween = transform.Find("pvpObj").GetComponent<TweenScale>();
        _logoTween = transform.Find("Logos").GetComponent<TweenScale>();
        _shineTween = transform.Find("shine").GetComponent<TweenScale>();
        _heroTween = transform.Find("heros").GetComponent<TweenScale>();

        _goodsTween = TransformUtil.getChildComponentByPreName<TweenScale>(transform.Find("goodGrids"), "goods");
    }

    /// <summary>
    /// Rewinds every tween to its first frame so the next updateByModle can replay them from the
    /// start.
    /// </summary>
    private void resetAni()
    {
        _expTween.ResetToBeginning();
        _timeTween.ResetToBeginning();
        _goldTween.ResetToBeginning();
        _shineTween.ResetToBeginning();
        _logoTween.ResetToBeginning();
        _pvpTween.ResetToBeginning();
        // Clearing before adding keeps heroPlayExp subscribed once, so experience plays a single
        // time per tween run.
        _heroTween.onFinished.Clear();
        _heroTween.AddOnFinished(heroPlayExp);
        if (_roleUsed.heroName != null)
        {
            _roleUsed.heroName.text = GameData.instance.myPlayer.role.rName;
        }
        for (int i = 0; i < _goodsTween.Length; i++)
        {
            _goodsTween[i].ResetToBeginning();
        }
    }

    /// <summary>
    /// Shows a hero slot only when the even entry of its pair is non-null, and presets it from the
    /// odd entry. Slot 4 may be hidden by the loop, but the lines after it turn it back on as the
    /// player role.
    /// </summary>
    private void presetHeroIcon()
    {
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

        if (_roleUsed.heroName != null)
        {
            _roleUsed.heroName.text = GameData.instance.myPlayer.role.rName;
        }
    }

    private void playAni()
    {
        _expTween.resetToPlay();
        _timeTween.resetToPlay();
        _goldTween.resetToPlay();
        _shineTween.resetToPlay();
        _logoTween.resetToPlay();
        _pvpTween.resetToPlay();
        _heroTween.onFinished.Clear();
        _heroTween.AddOnFinished(heroPlayExp);
        for (int i = 0; i < _goodsTween.Length; i++)
        {
            _goodsTween[i].resetToPlay();
        }
    }

    /// <summary>
    /// Runs as the hero tween's onFinished callback, so the bars animate only after the slots have
    /// scaled in.
    /// </summary>
    private void heroPlayExp()
    {
        for (int i = 0; i < _heros.Count; i++)
        {
            if (i * 2 < _changeDatas.Count && _changeDatas[i * 2] != null)
            {
                NGUITools.SetActive(_heros[i].transfom.gameObject, true);
                // Passes both entries of the pair, even entry first, to playExp.
                _heros[i].playExp(_changeDatas[i * 2], _changeDatas[i * 2 + 1]);
            }
            else
            {
                NGUITools.SetActive(_heros[i].transfom.gameObject, false);
            }
        }
        NGUITools.SetActive(_roleUsed.transfom.gameObject, true);

        // For type 6 the current level and exp are passed as both start and end values, so no gain
        // is animated.
        if (_curType == 6)
        {
            _roleUsed.playExp(GameData.instance.myPlayer.playerLevel, GameData.instance.myPlayer.playerLevel,
                GameData.instance.myPlayer.exp, GameData.instance.myPlayer.exp);
        }
        else
        {
            _roleUsed.playExp(GameData.instance.myPlayer.oldPlayerLevel, GameData.instance.myPlayer.playerLevel,
                GameData.instance.myPlayer.oldExp, GameData.instance.myPlayer.exp);
        }
    }

    /// <summary>
    /// initData must be a FightWinUIData; winState is read from it with no null check. The order
    /// matters: showGoods sets _changeDatas before presetHeroIcon reads it, and the grid is
    /// repositioned only after the goods slots have been switched on or off, so hidden slots leave
    /// no gaps.
    /// </summary>
    public override void updateByModle(object initData)
    {
        _uidata = initData as FightWinUIData;

        FightResultState winstate = _uidata.winState;

        _curType = DungeonSceneMan.instance.curType;

        initComponentsByType();
        showTime();
        showGold();
        showGoods();
        _grid.Reposition();

        presetHeroIcon();

        playAni();
        selectLogo(winstate);
    }

    private void initComponentsByType()
    {
        _timeObj.SetActive(true);
        // Type 6 swaps the gold panel for the honor-point panel.
        if (_curType == 6)
        {
            _goldObj.gameObject.SetActive(false);
            _pvpObj.SetActive(true);
        }
        else
        {
            _goldObj.gameObject.SetActive(true);
            _pvpObj.SetActive(false);
        }
    }


    private void showGold()
    {
        int gold = 0;
        if (_curType == 6)
        {
            // Type 6 always shows a fixed 10 honor points and leaves the gold label untouched.
            gold = 10;
            _honorPoint.text = "+" + gold.ToString();
        }
        else
        {
            gold = _uidata != null ? Convert.ToInt32(_uidata.dungeonReward.goldReward) : 0;
            // A zero reward in the UI data falls back to the scene's reward data.
            if (gold == 0)
            {
                gold = DungeonSceneMan.instance.rewardData.goldReward;
            }
            _gold.text = "+" + gold.ToString();
        }
    }

    private void showTime()
    {
        // Convert.ToInt32 rounds to nearest while the cast below truncates: 125.7 s gives usedTime
        // 126 but shows "02:05".
        _uidata.usedTime = Convert.ToInt32(DungeonSceneMan.instance.totalTime);
        int time = (int)DungeonSceneMan.instance.totalTime;
        _time.text = string.Format("{0:00}:{1:00}", time / 60, time % 60);
    }



    private void showGoods()
    {
        // Without UI data, an empty hero array and goods list hide every slot.
        _changeDatas = _uidata != null ? _uidata.dungeonReward.heroInfo : new HeroData[0];
        IList<GoodsChangeData> GoodsList = _uidata != null ? _uidata.dungeonReward.goodInfos : new List<GoodsChangeData>();
        if (_curType == 12)
        {
            // Type 12 shows the goods in FightWin.pvpTimeGoods instead of the dungeon reward.
            GoodsList = FightWin.pvpTimeGoods;
        }
        // Slots beyond the goods count are hidden; with 3 goods and 5 slots, slots 3 and 4 go
        // inactive.
        for (int i = 0; i < _goods.Length; i++)
        {
            if (i >= GoodsList.Count)
            {
                _goods[i].gameObject.SetActive(false);
            }
            else
            {
                _goods[i].gameObject.SetActive(true);
                GoodsIcon.updateIcon(_goods[i], GoodsList[i].config);
                _goods[i].transform.Find("itemNum").GetComponent<UILabel>().text = GoodsList[i].changeNum.ToString();
                ToolTipManager.instance.addGoodsTip(_goods[i].gameObject, GoodsList[i].config);
            }
        }
    }

    void selectLogo(FightResultState winstate)
    {
        // A TimeEnd result shows the finished logo; every other state shows the win logo.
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
        // reMapHandler runs only for the return button; the tweens are rewound and the window
        // closed for any click.
        if (UIButton.current == _returnBtn)
        {
            reMapHandler();
        }
        resetAni();
        closeWin();


    }

    void reMapHandler()
    {
        closeWin();
        // Type 0 returns to the map. Types 6, 10, 12, 13, activity types and every other nonzero
        // type go back to main, and type 10 then prepares the StrikeDungeon activity.
        if (_curType == 0)
        {
            FightUtil.returnMap();
        }
        if (_curType == 6 || DungeonUtils.testIfTypeIsActivity(_curType) ||
            _curType == 12 || _curType == 13)
        {
            FightUtil.backToMain();
        }

        //如果是在副本中的秒杀副本中完成的战斗，则战斗完成后会回到then逻辑。副本关闭后会重新打开副本
        if (_curType == 10)
        {
            FightUtil.backToMain();
            ActivityFlowController.instance.prepareActivity(DungeonType.StrikeDungeon);
        }
        else if (_curType != 0)
        {
            FightUtil.backToMain();
        }
    }

    void perpareRefight()
    {
        closeWin();
        int id = GameData.instance.configData.getNextDungeonID(_data.id);
        FightUtil.rePrepareForDungeon(_data.id, DungeonSceneMan.instance.currentMode);
    }

    /// <summary>
    /// Elite mode asks the config for the elite successor; other modes use the normal next dungeon
    /// ID.
    /// </summary>
    void prepareNextDungeonHandler()
    {
        closeWin();
        int id = GameData.instance.configData.getNextDungeonID(_data.id);
        if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite)
            id = GameData.instance.configData.getEliteNextDungeon(_data.id);
        FightUtil.rePrepareForDungeon(id, DungeonSceneMan.instance.currentMode);
    }


}
