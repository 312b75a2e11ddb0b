/*
 * Lets the player pick how many times to sweep a dungeon level and shows the cost. The plus and
 * minus buttons change the count, remaining free sweeps are subtracted, and each extra sweep costs
 * expendRMB diamonds. The level config arrives through updateByModle, which resets the count to 1.
 * The sweep button sends request 521 with the level id, current mode and count, starts
 * WipeDungeonController with the same count, and closes. The gold handler writes the received gold
 * change into DungeonSceneMan's pending reward when that reward exists.
 */
using UnityEngine;

/// <summary>
/// @function:战斗-自动战斗界面
/// </summary>		  

public class FightSweepUI : WindowBase
{
    /// <summary>
    /// Diamond price of each sweep beyond the free ones.
    /// </summary>
    public const int expendRMB = 10;
    UIButton _aBtn;
    UIButton _dBtn;
    UIButton _sweepBtn;
    UILabel _addTime;//扫荡次数（附加数字）
    UILabel _freeTime;//免费次数
    UILabel _physiCount;//体力消耗
    UILabel _diamondCount;//钻石消耗
    /// <summary>
    /// The chosen count. btnHandler changes it before calling UpdateSweepCount, which may clamp or
    /// reset it.
    /// </summary>
    int _sweepCount;
    DungeonLevelConfig _myConfig;//关卡配置数据
    WorthChange _goldChange;
    public FightSweepUI()
    {

    }

    public override void initComponent()
    {
        base.initComponent();
        _aBtn = _transform.Find("aBtn").GetComponent<UIButton>();
        _dBtn = _transform.Find("dBtn").GetComponent<UIButton>();
        _sweepBtn = _transform.Find("sweepBtn").GetComponent<UIButton>();
        _addTime = _transform.Find("addTime").GetComponent<UILabel>();
        _freeTime = _transform.Find("freeTime").GetComponent<UILabel>();
        _physiCount = _transform.Find("physiCount").GetComponent<UILabel>();
        _diamondCount = _transform.Find("diamondCount").GetComponent<UILabel>();
        EventDelegate.Add(_aBtn.onClick, btnHandler);
        EventDelegate.Add(_dBtn.onClick, btnHandler);
        EventDelegate.Add(_sweepBtn.onClick, btnHandler);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // Reset so that a gold change from an earlier sweep is not applied to this one.
        _goldChange=null;
        _myConfig = initData as DungeonLevelConfig;
        if (_myConfig != null)
        {
            InitialSweep(_myConfig);
        }
    }

    void RewardHandler(EventBase e)
    {
        if (_goldChange != null)
        {
            DungeonSceneMan.instance.rewardData.goldReward = _goldChange.change;
            closeWin();
        }
    }
    void goldChangeHandler(EventBase e)
    {
        EventSimpleParam evt = e as EventSimpleParam;
        // The change is kept even when no reward data exists yet, so RewardHandler can apply it
        // later.
        _goldChange = evt.objParams as WorthChange;
        if (DungeonSceneMan.instance.rewardData != null)
        {
            DungeonSceneMan.instance.rewardData.goldReward = _goldChange.change;
            closeWin();
        }
    }
    void InitialSweep(DungeonLevelConfig config)
    {
        _sweepCount = 1;
        UpdateSweepCount(_sweepCount);
        //免费次数
        _freeTime.text = "" + GameData.instance.myPlayer.dunSweepData.leftTimes;
        //扫荡次数减免费次数，再乘单价，等于需要消耗的钻石数
        int hasCount = _sweepCount - GameData.instance.myPlayer.dunSweepData.leftTimes;
        _diamondCount.text = "" + ((hasCount > 0 ? hasCount : 0) * expendRMB);   
    }

    void UpdateSweepCount(int count)
    {
        //当英雄试炼时
        int maxCount =-1;
        // Only Elite mode caps the count, using the VIP power's freeNum, and -1 means no cap. With
        // freeNum 3 and count 4, _sweepCount becomes 3.
        if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite)
        {
            VipPower power = GameData.instance.myPlayer.vipData.getPowerByType(8);
            maxCount = power.freeNum;
            if (count > maxCount&&maxCount!=-1)
            {
                _sweepCount = maxCount;
            }   
        }
        // A count of zero or less resets to 1 and returns before the labels are refreshed.
        if (count <= 0)
        {
            _sweepCount = 1;
            return;
        }
        _addTime.text = "" + _sweepCount;
        // For example, 4 sweeps with 1 free left shows 30 diamonds.
        if (_sweepCount - GameData.instance.myPlayer.dunSweepData.leftTimes > 0)
        {
            _diamondCount.text = "" + ((_sweepCount - GameData.instance.myPlayer.dunSweepData.leftTimes) * expendRMB);
        }
        else
        {
            _diamondCount.text = "0";
        }
    }

    void btnHandler()
    {
        if (UIButton.current == _aBtn)
        {
            // The pre-increment and pre-decrement update the field first, so count and _sweepCount
            // are equal on entry.
            UpdateSweepCount(++_sweepCount);
        }
        else if (UIButton.current == _dBtn)
        {
            UpdateSweepCount(--_sweepCount);

        }
        else if (UIButton.current == _sweepBtn)
        {
            //角色获得物品
            GainItemManager.instance.mode = 3;

            //发送扫荡请求
            NetManager.instance.sendProtoParams(521, _myConfig.id, DungeonSceneMan.instance.currentMode, _sweepCount);

            //开始扫荡
            WipeDungeonController.instance.start(_sweepCount, _myConfig.id);

            // The window closes right after the request, and the result arrives through other
            // windows and handlers.
            closeWin();
        }
    }
}
