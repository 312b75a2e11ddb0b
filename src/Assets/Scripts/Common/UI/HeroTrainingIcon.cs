/*
 * Controls one hero-training slot. onOpen decides from player level and the slot's training data
 * whether the slot is locked, empty or in use, then shows the matching buttons and hero name. The
 * class is not a MonoBehaviour, so Unity never calls update; the owner must call it repeatedly for
 * the countdown to tick. The buttons send train or cancel requests for this slot's position and do
 * not change _data themselves.
 */
using System;
using UnityEngine;

//英雄训练的一个位置
public class HeroTrainingIcon
{
    private Transform _transform;
    private int _pos;
    private int _openLevel;
    private HeroTrainingData _data;

    private GameObject _lock;
    private UILabel _lockLv;
    private UILabel _name;
    private UILabel _time;
    private UIButton _trainBtn;
    private UIButton _cancelBtn;

    public HeroTrainingIcon(Transform tf, int pos, int openLevel)
    {
        _transform = tf;
        _pos = pos;
        _openLevel = openLevel;
        _lock = tf.Find("lock").gameObject;
        _lockLv = TransformUtil.tryGetCompoent<UILabel>(tf, "lock/lv");
        _name = TransformUtil.tryGetCompoent<UILabel>(tf, "name");
        _time = TransformUtil.tryGetCompoent<UILabel>(tf, "time");
        _trainBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "trainBtn");
        _cancelBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "cancelBtn");
        // trainBtn and cancelBtn must exist, since they are used without a null check.
        EventDelegate.Add(_trainBtn.onClick, trainHandler);
        EventDelegate.Add(_cancelBtn.onClick, cancelHandler);
    }

    public void onOpen()
    {
        // The slot is locked when the level is below _openLevel: level 19 with 20 locks, level 20
        // opens. A locked slot drops its training data.
        bool locked = GameData.instance.myPlayer.playerLevel < _openLevel;
        _data = locked ? null : GameData.instance.myPlayer.getHeroTrainingDataByPos(_pos);
        NGUITools.SetActive(_lock, locked);
        if (_lockLv)
        {
            _lockLv.text = _openLevel + "级开启";
        }
        NGUITools.SetActive(_trainBtn.gameObject, !locked && _data == null);
        NGUITools.SetActive(_cancelBtn.gameObject, _data != null);
        if (_name)
        {
            HeroData hero = _data == null ? null : GameData.instance.myPlayer.getHeroByID(_data.heroID);
            _name.text = hero == null ? string.Empty : hero.config.name;
        }
        update();
    }

    //刷新剩余时间
    public void update()
    {
        if (_time == null)
        {
            return;
        }
        if (_data == null)
        {
            _time.text = string.Empty;
            return;
        }
        TimeSpan left = DateUtil.ConvertIntDateTime(_data.endTime) - GameData.instance.serverTime;
        if (left.TotalSeconds <= 0)
        {
            _time.text = "训练完成";
        }
        else
        {
            // Hours use TotalHours, so a wait of 26 h 5 m 9 s shows 26:05:09 rather than wrapping
            // at a day.
            _time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }
    }

    //训练第一个未在训练的英雄
    private void trainHandler()
    {
        HeroData[] heros = GameData.instance.myPlayer.untrained;
        if (heros.Length == 0)
        {
            ToolTipManager.instance.showNormalMes("没有可训练的英雄");
            return;
        }
        // Only the first untrained hero is sent, together with the slot position.
        NetManager.instance.sendProtoParams(783u, _pos, heros[0].id);
    }

    private void cancelHandler()
    {
        NetManager.instance.sendProtoParams(786u, _pos);
    }
}
