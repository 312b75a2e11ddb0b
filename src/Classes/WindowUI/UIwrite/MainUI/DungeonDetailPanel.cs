/*
 * Manages one dungeon's detail panel. showDungeonDetail binds a DungeonLevelConfig and fills the
 * name, rewards, recommended power, drop icons and win targets. setShowState shows or hides the
 * panel together with the wipe section. The mode property reads and writes DungeonSceneMan's
 * current mode, so this panel shares that scene-wide state. The enter button sends an enter
 * request at once, except in elite mode once free entries are used up, when a diamond cost has to
 * be confirmed first. showDungeonDetail must run before setShowState(true), entering or
 * refreshing, because all of them read _currentDungeon.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonMapDetailPanel
{
    private Transform _tranform;
    private UIButton _closeBtn;
    private UILabel _levelName;
    private UIButton _enterBtn;
    private UILabel _moneyReward;
    private UILabel _expReward;
    private UILabel _desc;
    private UISprite[] _goodsIcons;
    private UIGrid _grid;
    private Transform _eliteObj;
    private UILabel _leftTimeText;
    private int _freeEnterTime;
    private DungeonLevelConfig _currentDungeon;
    private DungeonMapFightPowerObj _fightPowerObj;
    private WipeDungeonObj _wipeDungeonObj;
    private FightStarResultIcon _fightTarget;


    public DungeonMapDetailPanel(Transform tf)
    {
        _tranform = tf;
        _fightTarget = new FightStarResultIcon(tf.Find("targets"),null);
        _fightPowerObj = new DungeonMapFightPowerObj(_tranform.Find("fightPowerObj"));
        _wipeDungeonObj = new WipeDungeonObj(_tranform.Find("wipeObj"));
        _closeBtn = _tranform.Find("closeBtn").GetComponent<UIButton>();
        _levelName = _tranform.Find("levelName").GetComponent<UILabel>();
        _enterBtn = _tranform.Find("enterBtn").GetComponent<UIButton>();
        _moneyReward = _tranform.Find("money").GetComponent<UILabel>();
        _expReward = _tranform.Find("exp").GetComponent<UILabel>();
        _desc = _tranform.Find("desc").GetComponent<UILabel>();
        // The goods-prefixed children of goodGrids; the last one is kept for the first-clear drop
        // and the rest are for regular drops.
        _goodsIcons = TransformUtil.getChildComponentByPreName<UISprite>(_tranform.Find("goodGrids"), "goods", false);
        _grid = _tranform.Find("goodGrids").GetComponent<UIGrid>();
        _eliteObj = _tranform.Find("EliteTimesObj");
        _leftTimeText = _eliteObj.Find("eliteTimes").GetComponent<UILabel>();


        EventDelegate.Add(_closeBtn.onClick, mainBtnHandler);
        EventDelegate.Add(_enterBtn.onClick, mainBtnHandler);

    }


    private void mainBtnHandler()
    {
        if (UIButton.current == this._closeBtn)
        {
            setShowState(false);
        }
        else if (UIButton.current == this._enterBtn)
        {
            enterDungeon();
        }
       
    }

    private void enterDungeon()
    {
        // Elite mode goes to the server as 1, every other mode as 0.
        int isElite = DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite ? 1 : 0;

        EliteDungeonServerInfo elInfo = GameData.instance.myPlayer.getEliteDungeonInfoByID(_currentDungeon.id);
        // The paid path applies only in elite mode when server info exists and free entries are 0
        // or less; with no server info, entry is sent directly.
        if (isElite == 1 && elInfo != null && elInfo.freeTime <= 0)
        {
            if (elInfo.totalTime <= 0)
            {
                ToolTipManager.instance.showNormalMes("次数已用完！");
                return;
            }

            // The price is looked up from expense entry 12 by elInfo.buyTime.
            int needCost = GameData.instance.configData.getNeedExpendByIdAndNum(12, elInfo.buyTime);
            // needCost travels as the callback parameter so DungeonRequestBegin can check diamonds
            // against it.
            MessageBoxManager.instance.addMes("确定花费" + needCost + "钻石挑战吗？\n(免费次数已用完,还可以花费进入" + elInfo.totalTime + "次)",
              DungeonRequestBegin,
              needCost,
               new int[] { 0, 1 }
              );
        }
        else
        {
            NetManager.instance.sendProtoParams((uint)Proto.MessageType.C_ENTER_DUNGEON,
            _currentDungeon.id, isElite, DungeonSceneMan.instance.fightHeroManager.getAllHeroProtoSendObj());
        }
    }

    private void DungeonRequestBegin(int result, object param)
    {
        // Result 0 is confirm; any other result does nothing.
        if (result == 0) //确认
        {
            //测试钻石是否够用
			if(GameData.instance.myPlayer.diamond + GameData.instance.myPlayer.pinkDiamond - (int)param < 0)
			{
				// Both diamond kinds count: 30 plus 20 against a cost of 60 leaves -10, so this
				// tip shows instead of the request.
				ToolTipManager.instance.showNormalMes("钻石不足哦！");
			}
			else
			{
				// Sends the same hero payload as the direct path.
				NetManager.instance.sendProtoParams((uint)Proto.MessageType.C_ENTER_DUNGEON, _currentDungeon.id, DungeonSceneMan.instance.currentMode, DungeonSceneMan.instance.fightHeroManager.getAllHeroProtoSendObj());
			}
        }
    }

    /// <summary>
    /// 设置详情面板的显示状态
    /// </summary>
    /// <param name="isShow"></param>
    public void setShowState(bool isShow)
    {
        _tranform.gameObject.SetActive(isShow);
        if (isShow)
        {
            // The wipe section shows only for a fully cleared dungeon: score 3 on the elite record
            // in elite mode, otherwise 3 stars on the normal record; a missing record hides it.
            bool isShowOnekeyClean = false;
            if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite)
            {
                isShowOnekeyClean = GameData.instance.myPlayer.getEliteDungeonInfoByID(_currentDungeon.id) != null && GameData.instance.myPlayer.getEliteDungeonInfoByID(_currentDungeon.id).score == 3;
            }
            else
            {
                isShowOnekeyClean = GameData.instance.myPlayer.getDungeonServerDataByID(_currentDungeon.id)  != null && GameData.instance.myPlayer.getDungeonServerDataByID(_currentDungeon.id).stars == 3;
            }
            if (isShowOnekeyClean)
            {
                _wipeDungeonObj.setData(_currentDungeon);
                _wipeDungeonObj.onOpen();
            }
            else
            {
                _wipeDungeonObj.onClose();
            }
        }
        else {
            // Hiding the panel always closes the wipe section too.
            _wipeDungeonObj.onClose();
        }
    }


    public void showDungeonDetail(DungeonLevelConfig config)
    {
        _currentDungeon = config;
        _levelName.text = config.dName;
        _desc.text = config.desc;
        _expReward.text = "+" + config.exps[0];
        // Elite experience is scaled by 1 + eliteValueUp, so 100 exp with 0.5 shows +150; coins
        // show the first entry unscaled.
        if (mode == DramaDungeonMode.Elite)
        {
            _expReward.text = "+" + (config.exps[0] * (1f + config.eliteValueUp));
        }
        _moneyReward.text = "+" + config.coins[0];

        // Mode 0 uses the normal recommended power; any other mode uses the elite one and also
        // refreshes the elite entry counter.
        if ((int)DungeonSceneMan.instance.currentMode == 0)
        {
            _fightPowerObj.updateData(_currentDungeon.recommendFightPower);
        }
        else
        {
            _fightPowerObj.updateData(_currentDungeon.eliteRecommendFightPower);
            refreshEliteDungeonInfo();
        }
        updateGoods();
        _fightTarget.updateByConfig(_currentDungeon.winCondition);
        _fightTarget.forceLightenAll();
    }

    /// <summary>
    /// Removes duplicates but keeps first-seen order: [10001, 10002, 10001] gives [10001, 10002].
    /// </summary>
    private List<int> mergeGoods(List<int> oldData)
    {
        List<int> tmp = new List<int>();
        for (int i = 0; i < oldData.Count; i++)
        {
            if (tmp.IndexOf(oldData[i]) == -1)
            {
                tmp.Add(oldData[i]);
            }
        }
        return tmp;
    }

    private void updateGoods()
    {
        // 只是清除图片
        foreach (UISprite s in _goodsIcons)
        {
            // Every icon's sprite is cleared and its rate label set from the mode before the code
            // below decides which icons stay visible.
            s.spriteName = string.Empty;
            Transform ratelv = s.transform.Find("ratelv");
            if (ratelv)
            {
                ratelv.GetComponent<UILabel>().text = mode == DramaDungeonMode.Normal ? "低概率" : "高概率";
            }
        }

        List<int> drops = new List<int>();

        if (_currentDungeon.normalEndingDrawing != null)
        {
            for (int i = 0; i < _currentDungeon.normalEndingDrawing.Length; i++)
            {
                // Only entries whose first value is above 9999 are collected as drops.
                if (_currentDungeon.normalEndingDrawing[i][0] > 9999)
                {
                    drops.Add(_currentDungeon.normalEndingDrawing[i][0]);
                }
            }
        }

        // Elite mode lists normal and elite drops together.
        if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite && _currentDungeon.eliteEndingDrawing != null)
        {
            for (int i = 0; i < _currentDungeon.eliteEndingDrawing.Length; i++)
            {
                if (_currentDungeon.eliteEndingDrawing[i][0] > 9999)
                {
                    drops.Add(_currentDungeon.eliteEndingDrawing[i][0]);
                }
            }
        }

        int j = 0;
        drops = mergeGoods(drops)   ;
        // Fills regular slots up to one short of the icon count, and drops beyond that are not
        // shown; 5 icons with 6 drops show 4.
        for (; j < drops.Count && j < _goodsIcons.Length - 1; j++)
        {
            NGUITools.SetActive(_goodsIcons[j].gameObject,true);
            GoodsConfig gc = GameData.instance.configData.getGoodsConfigByID(drops[j]);
            GoodsIcon.updateIcon(_goodsIcons[j], gc);
            ToolTipManager.instance.addGoodsTip(_goodsIcons[j].gameObject, gc);
        }

        // The last icon shows the first firstDropGoods entry only in mode 0; otherwise it is
        // hidden.
        if (_currentDungeon.firstDropGoods.Length > 0 && (int)mode == 0)
        {
            NGUITools.SetActive(_goodsIcons[_goodsIcons.Length - 1].transform.gameObject,true);
            GoodsConfig gc = GameData.instance.configData.getGoodsConfigByID(_currentDungeon.firstDropGoods[0]);
            GoodsIcon.updateIcon(_goodsIcons[_goodsIcons.Length - 1], gc);
            ToolTipManager.instance.addGoodsTip(_goodsIcons[_goodsIcons.Length - 1].gameObject, gc);
        }
        else {
            NGUITools.SetActive(_goodsIcons[_goodsIcons.Length - 1].transform.gameObject, false);
        }

        // Picks up where the fill loop stopped and hides the unused regular slots.
        for (; j < _goodsIcons.Length-1; j++)
        { 
            NGUITools.SetActive(_goodsIcons[j].gameObject,false);
        }
        // Lays the grid out again after the visibility changes.
        _grid.repositionNow = true;
        _grid.Reposition();
    }

    public DramaDungeonMode mode
    {
        get { return DungeonSceneMan.instance.currentMode;}
        set { DungeonSceneMan.instance.currentMode = value; }
    }

    public void sendProtoHandler(int btn, object param2)
    {
        // Only button 0 sends the sweep request for the current dungeon.
        if (btn == 0)
        {
            NetManager.instance.sendProtoParams((uint)Proto.MessageType.C_SWEEP_DUNGEON, _currentDungeon.id);
        }
    }


    public void newDungeonFinishHandler(EventBase e)//用于更新挑战次数
    {
        refreshEliteDungeonInfo();
    }

    public void refreshEliteDungeonInfo(EventBase e = null)//用于更新挑战次数
    {
        // The counter is visible only in elite mode; without server info it shows the configured
        // maximum free count for entry 12.
        NGUITools.SetActive(this._eliteObj.gameObject, mode == DramaDungeonMode.Elite);
        if (mode == DramaDungeonMode.Elite)
        {
            EliteDungeonServerInfo info = GameData.instance.myPlayer.getEliteDungeonInfoByID(_currentDungeon.id);
            if (info != null)
            {
                this._leftTimeText.text = info.freeTime + "";
                this._freeEnterTime = info.freeTime;
            }
            else
            {
                this._leftTimeText.text = "" + GameData.instance.configData.getMaxFreeTime(12);
                this._freeEnterTime = GameData.instance.configData.getMaxFreeTime(12);
            }
        }
    }

    public void update()
    {
        // Forwards the owner's update call so the wipe section's timer advances.
        _wipeDungeonObj.updateTime();
    }
	
}
