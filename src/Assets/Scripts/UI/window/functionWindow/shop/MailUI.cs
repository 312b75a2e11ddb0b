/*
 * Drives the mail window: it asks the server for the mail list (proto 663) and rebuilds the icon
 * grid on each "mail_change" event. Read mails are sorted first, then newer ones, and the first
 * icon added is selected at once, which asks the server for its detail (proto 665). A
 * "mail_detial_change" event that carries a PlayerMailData fills the detail layer and its reward
 * grid. The same event with no payload shows the stored rewards and reloads the list. MailIcon
 * draws one mail row and passes its clicks back up, and EnergyTip shows the server clock,
 * refreshed on a repeating timer while it is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MailUI:WindowBase
{
    /// <summary>
    /// Template for the mail rows: it is hidden at init, and addIcon clones it under _grid for each
    /// mail.
    /// </summary>
    private GameObject _iconPre;
    private UIScrollView _view;
    private UIGrid _grid;
    private List<MailIcon> _icons;
    private GameObject _detailLayer;
    private UIScrollView _contentView;
    private UIScrollView _awardsView;
    private UIPanel _contentPanel;
    private UIGrid _goodsItems;
    private GameObject _goodsItem;
    private UIButton _getAwardsBtn;
    private GameObject _mailBg;

    /// <summary>
    /// Icon whose detail was last requested. It is set to null before each rebuild, so the first
    /// icon addIcon creates gets selected. getMailDetailHandler calls it without a null check, so a
    /// detail event must come after a selection.
    /// </summary>
    private MailIcon _clickIcon;

    private GameObject _isNull;

    /// <summary>
    /// Reward rows of the mail now shown, each as [type, id, count]. They are kept from the detail
    /// display until a detail event with no payload, which shows them and then clears them.
    /// </summary>
    private int[][] _curRewards;

    public MailUI()
    {
    }

    public override void initComponent()
    {
        base.initComponent();

        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _iconPre = _transform.Find("iconPre").gameObject;
        _goodsItem = _transform.Find("goodsItem").gameObject;
        _isNull = _transform.Find("isNull").gameObject;

        _detailLayer = _transform.Find("detailLayer").gameObject;
        _contentView = _detailLayer.transform.Find("contentView").GetComponent<UIScrollView>();
        _getAwardsBtn = _detailLayer.transform.Find("getAwardsBtn").GetComponent<UIButton>();
        _awardsView = _detailLayer.transform.Find("awardsView").GetComponent<UIScrollView>();
        _contentPanel = _detailLayer.transform.Find("contentView").GetComponent<UIPanel>();
        _mailBg = _transform.Find("leftBG").gameObject;
        _goodsItems = _awardsView.transform.Find("goodsItems").GetComponent<UIGrid>();

        _icons = new List<MailIcon>();
        NGUITools.SetActive(_iconPre, false);

        _goodsItem.transform.parent = _transform;
        // The reward template stays inactive; addItem activates each clone it makes.
        NGUITools.SetActive(_goodsItem, false);

        EventDelegate.Add(_getAwardsBtn.onClick, getAwardsHandler);

        // Both handlers only react to these events; the server replies to the 663 and 665 requests
        // are expected to raise them.
        MvcEventDispatcher.instance.addEventListener("mail_change", getMailChangeHandler, false);
        MvcEventDispatcher.instance.addEventListener("mail_detial_change", getMailDetailHandler, false);

        _isNull.SetActive(false);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);

        //init
        InitialMailData();
        // The detail layer stays hidden until a detail event arrives for the selected mail.
        _detailLayer.SetActive(false);
    }

    /// <summary>
    /// Claims the rewards of the selected mail by sending 667 with its mailID; it does nothing when
    /// no mail is selected or the icon has no data.
    /// </summary>
    private void getAwardsHandler()
    {
        if (_clickIcon != null && _clickIcon.data != null)
        {
            NetManager.instance.sendProtoParams(667u,_clickIcon.data.mailID);
        }
    }

    private void getMailChangeHandler(EventBase e)
    {
        // Old rows are destroyed and the selection is cleared, so the rebuild below selects the
        // first mail again.
        TransformUtil.destroyAllChild(_grid.transform);
        _clickIcon = null;
        List<PlayerMailData> allDatas = GameData.instance.myPlayer.mail.getAllMail();

        // An empty list shows the isNull marker and hides the list background and the detail; the
        // loop below then adds nothing.
        if (allDatas.Count < 1)
        {
            _isNull.SetActive(true);
            _mailBg.SetActive(false);
            _detailLayer.SetActive(false);
        }
        else
        {
            _isNull.SetActive(false);
            _mailBg.SetActive(true);
        }
        allDatas.Sort((d1,d2)=>mailSort(d1,d2));
        for (int i = 0; i < allDatas.Count; i++)
        {
            // Names follow the sorted order: index 0 becomes "icon100" and index 7 becomes
            // "icon107".
            addIcon(allDatas[i], "icon" + (100 + i));
        }
        // Asks the grid to lay out the new rows on its next update.
        _grid.repositionNow = true;
    }

    private void getMailDetailHandler(EventBase e)
    {
        _detailLayer.SetActive(true);
        _awardsView.ResetPosition();

        object data = (e as EventSimpleParam).objParams;
        if (data != null)
        {
            PlayerMailData mailData = data as PlayerMailData;
            if (mailData != null)
            {
                // The reward count goes to ChangeMailState so that the icon sprite changes only
                // for mails without rewards.
                _curRewards = mailData.others;
                _clickIcon.ChangeMailState(mailData.others.Length);
                updateMailDetail(mailData);
            }
        }
        else
        {
            // No payload: if rewards were stored, they open in the goods tips window with
            // GainItemManager mode 3. Then the list is requested again and the stored rewards are
            // dropped, so a second empty event opens no window.
            if (_curRewards != null)
            {
                GainItemManager.instance.mode = 3;
                UIManager.instance.loadWindow("pre_ui_goods_tips",_curRewards,null,null);
            }
            InitialMailData();
            _curRewards = null;
        }
    }

    #region 初始邮件数据
    private void InitialMailData()
    {
        NetManager.instance.sendProtoParams(663u);
    }
    #endregion

    #region 选中icon
    private void iconClick(MailIcon icon)
    {
        // The selection is set before the request, so the detail reply updates this icon.
        _clickIcon = icon;
        NetManager.instance.sendProtoParams(665u, _clickIcon.data.mailID);
    }
    #endregion

    #region 更新邮件详细
    private void updateMailDetail(PlayerMailData mailData)
    {
        UILabel content = _detailLayer.transform.Find("contentView/content").GetComponent<UILabel>();
        UILabel sendName = _detailLayer.transform.Find("sendName").GetComponent<UILabel>();
        content.text = mailData.content;
        sendName.text = mailData.senderName;

        // Each reward row is read as type, id, count. For example {5, 12, 3} looks up goods config
        // 12 and shows a count of 3.
        if (mailData.others.Length > 0)
        {
            // Clears the previous mail's reward items before new ones are added.
            TransformUtil.destroyAllChild(_goodsItems.transform);
            AwardsIcon tItem = null;

            for (int i = 0; i < mailData.others.Length; i++)
            { 
                int type = mailData.others[i][0];
                int id = mailData.others[i][1];
                int num = mailData.others[i][2];
                tItem = addItem(_goodsItems.gameObject, _goodsItem, Vector3.one);
                if (tItem != null)
                {
                    tItem.updateByConfig(type, getAwardsConfig(type,id), num);
                }
                // One coroutine starts per reward row; each one repositions the whole grid, so the
                // last one to run sees all rows.
                StartCoroutine(updateGridMethod(_goodsItems));
            }

            _awardsView.gameObject.SetActive(true);
            _contentView.ResetPosition();
            _getAwardsBtn.gameObject.SetActive(true);
        }
        else
        {
            // A mail without rewards hides both the reward list and the claim button.
            _contentView.ResetPosition();
            _awardsView.gameObject.SetActive(false);
            _getAwardsBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits one frame so the new children exist before the grid repositions, then waits another so
    /// the layout is done before the scroll view resets.
    /// </summary>
    IEnumerator updateGridMethod(UIGrid items)
    {
        yield return 0;
        items.repositionNow = true;
        yield return 0;
        _awardsView.ResetPosition();
    }

    private AwardsIcon addItem(GameObject parent,GameObject item,Vector3 scale)
    {
        GameObject go = NGUITools.AddChild(parent, item);
        go.transform.localScale = scale;
        go.SetActive(true);
        AwardsIcon icon = new AwardsIcon(go.transform);
        return icon;
    }

    /// <summary>
    /// Reward type 5 maps to goods, 6 to heroes (looked up with a second argument of 1) and 7 to
    /// weapons. Any other type returns null, which is passed on to updateByConfig unchanged.
    /// </summary>
    public object getAwardsConfig(int type,int id)
    {
        object config = null;
        switch (type)
        {
            case 5:
                config = GameData.instance.configData.getGoodsConfigByID(id);
                break;
            case 6:
                config = GameData.instance.configData.getHeroConfigByHeroID(id, 1);
                break;
            case 7:
                config = GameData.instance.configData.getWeaponConfigByID(id);
                break;
        }
        return config;
    }
    #endregion

    /// <summary>
    /// Adds icons only for mails that have no row yet; an existing row is redrawn from the data it
    /// already holds, not from the fresh list entry.
    /// </summary>
    private void freshMail()
    {
        List<PlayerMailData> allDatas = GameData.instance.myPlayer.mail.getAllMail();
        allDatas.Sort((d1, d2) => mailSort(d1, d2));
        for (int i = 0; i < allDatas.Count; i++)
        {
            // getIcon matches by mailID, so a mail already in _icons is never added twice here.
            MailIcon icon = getIcon(allDatas[i].mailID);
            if (icon == null)
            {
                addIcon(allDatas[i], "icon" + (100 + i));
            }
            else 
            {
                icon.updateByData(icon.data);
            }
        }
    }

    private void addIcon(PlayerMailData mData, string name)
    {
        // Each row is a clone of the hidden template, activated and wrapped in a MailIcon that
        // sends clicks to iconClick.
        GameObject icon = NGUITools.AddChild(_grid.gameObject, _iconPre);
        icon.name = name;
        NGUITools.SetActive(icon, true);

        MailIcon sIcon = new MailIcon(icon.transform);
        sIcon.updateByData(mData);
        sIcon.onClick = iconClick;
        _icons.Add(sIcon);
        // Only the first icon added after the selection is cleared gets selected; later rows just
        // wait for a click.
        if (_clickIcon == null)
        {
            iconClick(sIcon);
        }
    }

    public override void close()
    {
        base.close();
        clear();
    }

    /// <summary>
    /// Linear search of _icons by mailID; it returns null when no row matches.
    /// </summary>
    private MailIcon getIcon(uint mID)
    {
        for (int i = 0; i < _icons.Count; i++)
        {
            if (_icons[i].data.mailID == mID)
            {
                return _icons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Comparator for List.Sort. When read states differ, the read mail goes first: d1 read and d2
    /// unread returns -1. Otherwise the later sendTime goes first, and equal times return -1.
    /// </summary>
    private int mailSort(PlayerMailData d1, PlayerMailData d2)
    {
        if (d1.isRead != d2.isRead)
        {
            return d2.isRead == false ? -1 : 1;
        }
        return d2.sendTime > d1.sendTime ? 1 : -1;
    }

    private void clear()
    {
        // Sets GainItemManager back to mode 2 from the mode 3 used for the rewards tip, and drops
        // all rows and their wrappers.
        GainItemManager.instance.mode = 2;
        TransformUtil.destroyAllChild(_grid.transform);
        _icons.Clear();
    }
}

/// <summary>
/// One mail row. It reads its optional child widgets by name and skips any that are missing when it
/// draws.
/// </summary>
public class MailIcon
{
    private UISprite _icon;
    private UISprite _iconBg;
    private UILabel _title;
    private UILabel _sendName;
    private UILabel _date;
    private UISprite _isRead;
    private UILabel _content;
    public Click onClick;

    private Transform _transform;
    private PlayerMailData _data;

    /// <summary>
    /// Index 0 is for a read mail, 1 for an unread one, and 2 for any mail whose type is above 0.
    /// </summary>
    private string[] icons = { "icon_0","icon_1","icon_2"};

    public MailIcon(Transform tf)
    { 
        _transform = tf;
        _icon = TransformUtil.tryGetCompoent<UISprite>(tf, "icon");
        _iconBg = TransformUtil.tryGetCompoent<UISprite>(tf, "iconBg");
        _title = TransformUtil.tryGetCompoent<UILabel>(tf, "title");
        _sendName = TransformUtil.tryGetCompoent<UILabel>(tf, "sendName");
        _date = TransformUtil.tryGetCompoent<UILabel>(tf, "date");
        _isRead = TransformUtil.tryGetCompoent<UISprite>(tf, "isRead");
        _content = TransformUtil.tryGetCompoent<UILabel>(tf, "content");
        // Clicks are forwarded only if the row has a UIEventListener.
        UIEventListener icon = tf.GetComponent<UIEventListener>();
        if ((bool)(UnityEngine.Object)icon)
        {
            icon.onClick = clickHandler;
        }
    }

    public delegate void Click(MailIcon icon);

    public PlayerMailData data
    {
        get
        {
            return _data;
        }
    }

    private void clickHandler(GameObject go)
    {
        if (onClick != null)
        {
            onClick(this);
        }
    }

    /// <summary>
    /// For example, an unread mail of type 0 gets icons[1], its unread marker shown and a yellow
    /// frame, while a read one gets icons[0], no marker and a blue frame.
    /// </summary>
    public void updateByData(PlayerMailData mData)
    {
        _data = mData;
        if ((bool)(UnityEngine.Object)_icon)
        {
            if (mData.type > 0)
            {
                _icon.spriteName = icons[2];
            }
            else
            {
                _icon.spriteName = mData.isRead ? icons[0] : icons[1];
            }
        }
        if ((bool)(UnityEngine.Object)_title)
        {
            _title.text = mData.title;
        }
        if ((bool)(UnityEngine.Object)_sendName)
        {
            _sendName.text = mData.senderName;
        }
        if ((bool)(UnityEngine.Object)_date)
        {
            _date.text = mData.sendTime.ToShortDateString();
        }
        if ((bool)(UnityEngine.Object)_isRead)
        {
            NGUITools.SetActive(_isRead.gameObject,!mData.isRead);
        }
        if ((bool)(UnityEngine.Object)_iconBg)
        {
            _iconBg.spriteName = mData.isRead ? "frame_bule01":"frame_yellow01";
        }
    }
    /// <summary>
    /// Marks the row as read once its detail has opened. Hiding the marker first means the frame
    /// check below always picks the read frame. The icon sprite changes to icons[0] only when count
    /// is 0 or less, so a mail with rewards keeps its current icon.
    /// </summary>
    public void ChangeMailState(int count)
    {
        if ((bool)(UnityEngine.Object)_isRead)
        {
            NGUITools.SetActive(_isRead.gameObject,false);
        }
        if ((bool)(UnityEngine.Object)_iconBg)
        {
            _iconBg.spriteName = !_isRead.gameObject.activeSelf? "frame_bule01" : "frame_yellow01";
        }
        if (count<=0 && (bool)(UnityEngine.Object)_icon)
        {
            _icon.spriteName = !_isRead.gameObject.activeSelf ? icons[0] : icons[1];
        }
    }
}


/// <summary>
/// Shows the current server time in the curTime label while its object is active.
/// </summary>
public class EnergyTip
{
    private UILabel _buyNum;

    private UILabel _nextTime;
    private UISprite _energyTip;
    private UILabel _curTime;
    private UILabel _nextTimeTotal;
    private UILabel _interal;
    private Transform _transform;
    private DateTime _tmpDate = DateTime.Now;

    public EnergyTip(Transform tf)
    {
        _transform = tf;
        _buyNum = _transform.Find("buyNum").GetComponent<UILabel>();
        _nextTime = _transform.Find("nextTime").GetComponent<UILabel>();
        _energyTip = _transform.Find("energyTip").GetComponent<UISprite>();
        _curTime = _transform.Find("curTime").GetComponent<UILabel>();
        _nextTimeTotal = _transform.Find("nextTimeTotal").GetComponent<UILabel>();
        _interal = _transform.Find("interal").GetComponent<UILabel>();
    }
    private void update()
    {
        DateTime t = GameData.instance.serverTime;
        // 24-hour clock: 14:05:09 shows as "14:05:09".
        _curTime.text = string.Format("{0:HH:mm:ss}", t);
    }
    public void setEnble(bool state)
    {
        _transform.gameObject.SetActive(state);
        if (state)
        {
            // Updates right away so the label is correct before the first timer tick, then repeats
            // every 1.0 seconds until setEnble(false) removes the callback.
            update();
            TimerUtil.instance.registRepeatFunc(update, 1.0f, -1);
        }
        else
        {
            TimerUtil.instance.unregistRepeatFunc(update);
        }
    }
}
