/*
 * Shows one friend entry from a PlayerFriend record. The constructor looks up optional labels,
 * sprites and buttons under the given Transform and wires them to two outward callbacks.
 * updateByData fills the labels and sets which buttons are enabled or visible. The owner can call
 * updateCDTime repeatedly to refresh the cooldown countdown and the select/cancel buttons. Every
 * child is null-checked before use, so one class serves layouts that have only some of these
 * children.
 */
using UnityEngine;
using System;

public class FriendIcon
{
    /// <summary>
    /// Receives both the icon and the button that fired, so a single handler can tell the buttons
    /// of many icons apart.
    /// </summary>
    public delegate void BtnClick(FriendIcon icon, UIButton btn);
    public delegate void Click(FriendIcon icon);

    public BtnClick onClick;
    public Click iconClick;
    public UIButton commonBtn;
    public UIButton addBtn;
    public UIButton sendHeartBtn;//贡献
    public UIButton recieveHeartBtn;//要赠送
    public UIButton applyBtn;
    public UIButton refuseBtn;
    public UIButton delBtn;
    public UIButton selectBtn;
    public UIButton secretBtn;
    public UIButton cancleBtn;

    /// <summary>
    /// 在战队中
    /// </summary>
    public Transform InTeamTf;

    /// <summary>
    /// Last record passed to updateByData; it may be null, and updateCDTime does nothing while it
    /// is.
    /// </summary>
    private PlayerFriend _data;

    private UILabel _fName;
    private UILabel _fFight;
    private UILabel _fLv;
    private UILabel _fLogin;
    private UILabel _fSend;
    private UILabel _fApply;
    private UILabel _fType;
    private UILabel _cdTime;
    private UISprite _vipIcon;
    private UISprite _heroFace;

    public UISprite called;
    private Transform _transform;

    /// <summary>
    /// Children are looked up by fixed names. Any that are absent stay null and are skipped
    /// everywhere after. Each wired button ends in clickHandler, so the owner tells them apart by
    /// the button argument, not by separate delegates.
    /// </summary>
    public FriendIcon(Transform tf)
    {
        _transform = tf;
        _fName = TransformUtil.tryGetCompoent<UILabel>(tf, "fName");
        _fFight = TransformUtil.tryGetCompoent<UILabel>(tf, "fFight");
        _fLv = TransformUtil.tryGetCompoent<UILabel>(tf, "fLv");
        _fLogin = TransformUtil.tryGetCompoent<UILabel>(tf, "fLogin");
        _fSend = TransformUtil.tryGetCompoent<UILabel>(tf, "fSend");
        _fApply = TransformUtil.tryGetCompoent<UILabel>(tf, "fApply");
        _fType = TransformUtil.tryGetCompoent<UILabel>(tf, "fType");
        _vipIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "vipIcon");
        _heroFace = TransformUtil.tryGetCompoent<UISprite>(tf, "heroIcon");
        InTeamTf  = TransformUtil.GetTransform(tf,"inTeamTf");
      

        commonBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "commonBtn");
        sendHeartBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "sendHeartBtn");
        recieveHeartBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "recieveHeartBtn");
        applyBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "applyBtn");
        refuseBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "refuseBtn");
        secretBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "secretBtn");
        delBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "delBtn");
        addBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "addBtn");
        selectBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "selectBtn");
        cancleBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "cancleBtn");
        _cdTime = TransformUtil.tryGetCompoent<UILabel>(tf, "cdTime");
        called = TransformUtil.tryGetCompoent<UISprite>(tf, "called");


        // A click on the icon's root goes to iconClick only when the root object already has a
        // UIEventListener; none is added here.
        UIEventListener click = tf.GetComponent<UIEventListener>();
        if (click)
        {
            click.onClick = iconClickHandler;
        }
        if (commonBtn)
        {
            EventDelegate.Add(commonBtn.onClick, clickHandler);
        }
        if (applyBtn)
        {
            EventDelegate.Add(applyBtn.onClick, clickHandler);
        }
        if (refuseBtn)
        {
            EventDelegate.Add(refuseBtn.onClick, clickHandler);
        }
        if (delBtn)
        {
            EventDelegate.Add(delBtn.onClick, clickHandler);
        }
        if (secretBtn)
        {
            EventDelegate.Add(secretBtn.onClick, clickHandler);
        }
        if (addBtn)
        {
            EventDelegate.Add(addBtn.onClick, clickHandler);
        }
        if (selectBtn)
        {
            EventDelegate.Add(selectBtn.onClick, clickHandler);
        }
        if (cancleBtn)
        {
            EventDelegate.Add(cancleBtn.onClick, clickHandler);
        }
    }

    public PlayerFriend data
    {
        get { return _data; }
    }

    public Transform transform
    {
        get { return _transform; }
    }

    /// <summary>
    /// A null record is stored and returns early, leaving the old label text and button states on
    /// screen.
    /// </summary>
    public void updateByData(PlayerFriend data)
    {
        _data = data;
        if (_data == null)
        {
            return;
        }

        if( _heroFace )
        {
            IconMananger.instance.updatePlayerFaceIcon(_heroFace, data.face);
        }
         
        if (_fName)
        {
            _fName.text = data.name;
        }
        if (_fFight)
        {
            _fFight.text = data.power.ToString();
        }
        if (_fLv)
        {
            _fLv.text = data.lv.ToString();
        }
        if (_fLogin)
        {
            // Spy is checked before the online flag, so a Spy entry shows its fixed label even
            // when online.
            if(_data.friendType == PlayerFriend.FriendType.Spy)
            {
                _fLogin.text = "永久";
            }
            else if (data.isLine)
            {
                _fLogin.text = "在线";
            }
            else
            {
                // Last login is measured against the server clock, while the send and apply times
                // below use the local clock.
                _fLogin.text = calTimeDiffStr(data.lastLogin, GameData.instance.serverTime);
            }
        }
        if (_fSend)
        {
            _fSend.text = calTimeDiffStr(data.lastSendHeartToMe, DateTime.Now);
        }
        if (_fApply)
        {
            _fApply.text = calTimeDiffStr(data.lastApplyTime, DateTime.Now);
        }
        if(_fType)
        {
            if(_data.friendType == PlayerFriend.FriendType.Friend)
            {
                _fType.text = "好基友";
            }else if(_data.friendType == PlayerFriend.FriendType.Spy)
            {
                _fType.text = "特工局";
            }
            else if (_data.friendType == PlayerFriend.FriendType.Unknow)
            {
                _fType.text = "冒险者";
            }
        }
        DateTime curTime = DateTime.Now;
        if (sendHeartBtn)
        {
            // Sending is disabled only when the last send falls on today's calendar date, so it
            // re-enables after local midnight rather than 24 hours later.
            sendHeartBtn.isEnabled = !(data.lastReceiveFromMe.Date == curTime.Date);
        }
        if (recieveHeartBtn)
        {
            recieveHeartBtn.isEnabled = !data.hasReceive;
        }
        if (applyBtn)
        {
            // Example: with 20 friends and maxFriendNum 20, both apply and add are disabled.
            applyBtn.isEnabled = (GameData.instance.myPlayer.friendMan.getfriends().Count < GameData.instance.myPlayer.friendMan.maxFriendNum);
        }
        if (addBtn)
        {
            addBtn.isEnabled = (GameData.instance.myPlayer.friendMan.getfriends().Count < GameData.instance.myPlayer.friendMan.maxFriendNum);
        }


        // selectBtn and the cooldown label are mutually exclusive here; updateCDTime also takes
        // the current fight selection into account.
        bool isCD = _data.isInCD();
        if (selectBtn)
        {
            NGUITools.SetActive(selectBtn.gameObject, !isCD);
        }
        if( _cdTime )
        {
            NGUITools.SetActive(_cdTime.gameObject, isCD);
        }
        
        if (_vipIcon)
        {
            // Example: vipLv 3 shows the icon with sprite name "VIP3"; zero or negative hides it.
            if(data.vipLv > 0)
            {
                NGUITools.SetActive(_vipIcon.gameObject, true);
                IconMananger.instance.updateCommon(_vipIcon, "VIP" + data.vipLv );

            }else
            {
                NGUITools.SetActive(_vipIcon.gameObject, false);
            }
        }
    }
    
    /// <summary>
    /// 计算时间差
    /// </summary>
    public string calTimeDiffStr(DateTime oldTime, DateTime relativeTime)
    {
        // Convert.ToInt32 rounds the seconds to the nearest integer and throws OverflowException
        // beyond the Int32 range. A future oldTime gives an empty string.
        int sec = Convert.ToInt32((relativeTime - oldTime).TotalSeconds);
        if (sec < 0)
        {
            return string.Empty;
        }
        else
        {
            int ss = sec / 60;
            // Minutes round up, so 90 seconds gives 2 minutes and 1 second gives 1. Exactly 3600
            // seconds gives 60 minutes, which falls through to 1 hour. Higher units divide down
            // and truncate: 23 hours 59 minutes stays in hours, and months are taken as 30 days.
            if (sec % 60 != 0)
            {
                ss++;
            }
            if (ss < 60)
            {
                return ss + "分前";
            }
            ss /= 60;
            if (ss < 24)
            {
                return ss + "小时前";
            }
            ss /= 24;
            if (ss < 30)
            {
                return ss + "天前";
            }
            ss /= 30;
            if (ss < 12)
            {
                return ss + "个月前";
            }
            ss = ss / 12;
            return ss + "年前";
        }
    }

    /// <summary>
    /// Unlike updateByData, this shows selectBtn only when the friend is not the current fight
    /// selection, and cancleBtn only when it is. It does nothing without a cooldown label or a
    /// record.
    /// </summary>
    public void updateCDTime()
    {
        if( _cdTime && _data != null )
        {
            bool isCD = _data.isInCD();
            int selectFightId = GameData.instance.myPlayer.friendMan.CurSelectFightFriend;
            if (selectBtn)
            {
                NGUITools.SetActive(selectBtn.gameObject, !isCD && selectFightId != data.id);
            }
            if (cancleBtn)
            {
                NGUITools.SetActive(cancleBtn.gameObject, !isCD && selectFightId == data.id);
            }
            if (_cdTime)
            {
                NGUITools.SetActive(_cdTime.gameObject, isCD);
            }
            if (isCD)
            {
                // Remaining cooldown is shown as hours:minutes:seconds, each padded to two digits.
                TimeSpan timeSpan = _data.cdTime - DateTime.Now;
                _cdTime.text = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }
        }
    }

    #region Actions
    void clickHandler()
    {
        if (onClick != null)
        {
            // UIButton.current is the NGUI button whose onClick is being dispatched, so it is the
            // button that was pressed.
            onClick(this, UIButton.current);
        }
    }

    void iconClickHandler(GameObject go)
    {
        if(iconClick != null)
        {
            iconClick(this);
        }
    }
    #endregion
}
