/*
 * Sweep panel for one dungeon. setData must supply the config before onOpen, because onOpen starts
 * WipeDungeonController with the config's id. While open, the panel listens for sweep_time_updated
 * to refresh the remaining count and runs a repeating 0.25-second callback; onClose undoes both
 * and stops the controller. A sweep click checks the remaining sweeps, and in elite mode also the
 * free and buyable attempts. It may ask the player to confirm a diamond cost before sending
 * request 521.
 */
using UnityEngine;

/// <summary>
/// 扫荡面板物件
/// </summary>
class WipeDungeonObj
{
    /// <summary>
    /// At this many remaining sweeps or more, the recovery countdown shows empty instead of a time.
    /// </summary>
    public const int MAX_SWEEP_TIME = 30;

    private UIButton _wipeBtn;
    private UIButton _buyBtn;
    private UILabel _leftTimes;
    private TimeLabelUpdater _recoverTime;
    private DungeonLevelConfig _dunConfig;
    private Transform _tf;

    public WipeDungeonObj(Transform tf)
    {
        _tf = tf;
        _wipeBtn = _tf.Find("wipeBtn").GetComponent<UIButton>();
        _buyBtn = _tf.Find("buyBtn").GetComponent<UIButton>();
        _leftTimes = _tf.Find("leftTimes").GetComponent<UILabel>();
        _recoverTime = new TimeLabelUpdater(_tf.Find("recover").GetComponent<UILabel>());

        EventDelegate.Add(_wipeBtn.onClick, wipeHandler);
    }

    /// <summary>
    /// 更新免费扫荡次数
    /// </summary>
    /// <param name="e"></param>
    private void updateSweepTime(EventBase e = null)
    {
        _leftTimes.text = GameData.instance.myPlayer.dunSweepData.leftTimes.ToString();
    }

    public void updateTime()
    {
        // Seconds until the next recovery, found by subtracting the server time as an integer
        // timestamp. The result is clamped at 0, so a passed recovery time shows 0.
        float time = (float)(GameData.instance.myPlayer.dunSweepData.recoverTime - DateUtil.ConvertDateTimeInt(GameData.instance.serverTime));
        if (time < 0) time = 0;
        if (MAX_SWEEP_TIME <= GameData.instance.myPlayer.dunSweepData.leftTimes) _recoverTime.displayEmpty();
        else _recoverTime.update(time);
    }

    public void onOpen()
    {
        _tf.gameObject.SetActive(true);

        // Needs _dunConfig, so setData has to come first.
        WipeDungeonController.instance.start(1, _dunConfig.id);
        MvcEventDispatcher.instance.addEventListener("sweep_time_updated", updateSweepTime);
        TimerUtil.instance.registRepeatFunc(updateRecoverTime, 0.25f);
        // 重新计算一遍免费扫荡存留次数
        updateSweepTime();
    }

    public void setData(DungeonLevelConfig config)
    {
        _dunConfig = config;
    }

    public void onClose()
    {
        WipeDungeonController.instance.stop();
        MvcEventDispatcher.instance.removeEventListener("sweep_time_updated", updateSweepTime);
        TimerUtil.instance.unregistRepeatFunc(updateRecoverTime);
        _tf.gameObject.SetActive(false);
    }

    private void updateRecoverTime()
    {
    }

    private void wipeHandler()
    {
        if (GameData.instance.myPlayer.dunSweepData.leftTimes <= 0)
        {
            ToolTipManager.instance.showNormalMes("次数不足");
            return;
        }

        if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite)
        {
            EliteDungeonServerInfo info = GameData.instance.myPlayer.getEliteDungeonInfoByID(_dunConfig.id);
            // With no free elite attempts left, a purchasable attempt asks for confirmation,
            // priced from expense config 12 and the number of attempts already bought. With none
            // left to buy, a tip is shown instead.
            if (info.freeTime <= 0)
            {
                if (info.totalTime > 0)
                {
                    int needExpend = GameData.instance.configData.getNeedExpendByIdAndNum(12, info.buyTime);
                    string mes = "确定花费" + needExpend + "钻石扫荡吗？\n(免费挑战次数已用完,还可以花费进入" + info.totalTime + "次)";
                    // needExpend is passed back as the callback's param so the diamond check can
                    // use it.
                    MessageBoxManager.instance.addMes(mes, sendProtoToWipeHandler, needExpend, new int[] { 0, 1 });
                    return;
                }
                else
                {
                    ToolTipManager.instance.showNormalMes("挑战次数已用完,明天再来吧");
                    return;
                }
            }
        }

        sendProtoToWipe();
    }

    private void sendProtoToWipeHandler(int result, object param)
    {
        // Result 0 is the confirm choice. The combined diamond and pink diamond balance must cover
        // the cost before the sweep is sent.
        if (result == 0)
        {
            if (GameData.instance.myPlayer.diamond + GameData.instance.myPlayer.pinkDiamond - (int)param < 0)
            {
                ToolTipManager.instance.showNormalMes("钻石不足哦！");
                return;
            }
            else
            {
                sendProtoToWipe();
            }
        }
    }

    private void sendProtoToWipe()
    {
        // Sends the dungeon id, the mode as an int and 1, then restarts the controller for this
        // dungeon.
        NetManager.instance.sendProtoParams(521, new object[] { _dunConfig.id, (int)DungeonSceneMan.instance.currentMode, 1 });
        WipeDungeonController.instance.start(1, _dunConfig.id);
    }
}
