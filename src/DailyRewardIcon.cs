/*
 * Controls one vitality reward slot. It shows the amount from the config's first reward entry.
 * Before the player's daily activity reaches the slot's threshold, pressing it shows a reward tip.
 * Once the threshold is reached, a click records the claim locally and sends message 625 with the
 * config id. Every child lookup is optional and null-checked before use.
 */
using UnityEngine;


public class DailyRewardIcon
{
    public Transform transform;
    private UILabel _num;
    private UIButton _enter;
    private UIEventListener _enterEvent;
    private Transform _empty, _getIt;
    public ActiveConfig _myConfig;
    public DailyRewardIcon(Transform tf)
    {
        transform = tf;
        _num = tf.tryGetCompoent<UILabel>("num");
        _enter = tf.tryGetCompoent<UIButton>("enter");
        _enterEvent = tf.tryGetCompoent<UIEventListener>("enter");
        _empty = tf.Find("empty");
        _getIt = tf.Find("getIt");
        if (_enter) { EventDelegate.Add(_enter.onClick, getRewardHandler); }
        if (_enterEvent) { _enterEvent.onPress = ShowTip; }
        resetState();
    }

    public void UpdateByData(ActiveConfig config)
    {
        _myConfig = config;
        if (_num) { _num.text = config.reward[0][2]+"蓝钻"; }
    }

    public void resetState()
    {
        if (_empty) { _empty.gameObject.SetActive(false); }
        if (_getIt) { _getIt.gameObject.SetActive(false); }
    }

    /// <summary>
    /// true shows the "empty" child and hides "getIt"; false does the reverse, and resetState first
    /// clears both.
    /// </summary>
    public void geted(bool state)
    {
        resetState();
        if (_getIt) { _getIt.gameObject.SetActive(!state); }
        if (_empty) { _empty.gameObject.SetActive(state); }
    }
    public void ShowTip(GameObject obj,bool state)
    {
        // A press opens the tip window with the reward list and the pressed object, and the
        // release closes it; nothing happens once the threshold is met.
        if (GameData.instance.myPlayer.dayActive < this._myConfig.active)
        {
            if (state)
            {
                UIManager.instance.loadWindow("pre_ui_vitality_tips", new object[] { _myConfig.reward, obj });
            }
            else 
            {
                UIManager.instance.closeWindow("pre_ui_vitality_tips");

            }
        }
    }
    public void getRewardHandler() {
        // Below the threshold a click is ignored, so no state changes and nothing is sent.
        if (GameData.instance.myPlayer.dayActive < _myConfig.active)
        {
            return;
        }
        DailyVitalityUI.curActive = _myConfig;
        DailyVitalityUI.curRewardId = _myConfig.id;
        GameData.instance.myPlayer.dailyTask.setRewards(_myConfig.id);
        this.geted(false);
        NetManager.instance.sendProtoParams(625u, new object[] { _myConfig.id });
    }
}
