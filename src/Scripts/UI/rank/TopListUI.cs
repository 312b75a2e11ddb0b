/*
 * Shows a four-tab leaderboard window. Picking a tab maps its index to a server rank type, stored
 * in _topType, and sends request 1251 with it. When the "rank_info" update event arrives, the grid
 * is rebuilt from the player's rank data by cloning the row template for that same _topType.
 * RankIcon fills each cloned row. So selectPage must run before the reply is handled, or the rows
 * use the previous type's template.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 排行榜界面
/// </summary>
public class TopListUI : WindowBase
{
    /// <summary>
    /// Tab positions in _tabs, used by selectPage's switch. They are a separate numbering from the
    /// rank type values below.
    /// </summary>
    public const int FIGHTTOP = 0;      //战力
    public const int HONORTOP = 1;      //荣誉
    public const int LADDERTOP = 2;     //天梯
    public const int SHILIANTOP = 3;    //试炼

    /// <summary>
    /// Rank type values sent to the server and compared in CreateTopList. For example, tab
    /// LADDERTOP (2) sends type 1.
    /// </summary>
    public const int SHILIANTYPE = 5;   //试炼
    public const int FIGHTTOPTYPE = 4;  //战力
    public const int HONORTOPTYPE = 2;  //荣誉
    public const int LADDERTOPTYPE = 1; //天梯

    private UIToggle[] _tabs;
    /// <summary>
    /// Index of the page last requested. It is -1 after updateByModle so that the first selection
    /// is never skipped as a repeat.
    /// </summary>
    private int _currIdx;
    private GameObject _topFight;
    private GameObject _topHonor;
    private GameObject _topLadder;
    private GameObject _topShilian;
    private UIScrollView _view;
    private UIGrid _grid;
    private GameObject _rewardItem;
    private GameObject _isNull;

    private int _topType;
    private int _changeIdx;

    public TopListUI()
        : base()
    {

    }

    /// <summary>
    /// Hides the four row templates and the empty-list marker, which serve only as clone sources.
    /// It then hooks every tab's onChange and rebuilds the list on each "rank_info" event.
    /// </summary>
    public override void initComponent()
    {
        base.initComponent();
        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _topFight = _transform.Find("topFight").gameObject;
        _topFight.SetActive(false);
        _topHonor = _transform.Find("tophonor").gameObject;
        _topHonor.SetActive(false);
        _topLadder = _transform.Find("topLadder").gameObject;
        _topLadder.SetActive(false);
        _topShilian = _transform.Find("topShilian").gameObject;
        _topShilian.SetActive(false);
        _isNull = _transform.Find("isNull").gameObject;
        _isNull.SetActive(false);

        _tabs = _transform.Find("tab").getChildComponentByPreName<UIToggle>("tab");

        //默认为false,防止某些状态下没通过触发就直接拿currentTab作为currentTabDataIndex进行显示的问题
        _tabs[0].value = false;

        if (_tabs != null)
        {
            foreach (UIToggle tab in _tabs)
            {
                EventDelegate.Add(tab.onChange, tabChangeHandler);
            }
        }
        addUpdateEvent("rank_info", initTopList);
    }

    /// <summary>
    /// initData, when it is an int, picks the starting tab; otherwise tab 0 is used.
    /// </summary>
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        _currIdx = -1;
        _changeIdx = 0;
        if (initData is int)
        {
            _changeIdx = Convert.ToInt16(initData);
        }
        // Setting a toggle that is already on raises no onChange, so the request is sent directly.
        // Otherwise turning the tab on goes through tabChangeHandler to selectPage.
        if (_tabs[_changeIdx].value)
        {
            selectPage(_changeIdx);
        }
        else
        {
            _tabs[_changeIdx].value = true;
        }
    }

    /// <summary>
    /// onChange fires for toggles turning off as well, so only the newly checked tab is handled.
    /// Reselecting the current page sends no new request.
    /// </summary>
    private void tabChangeHandler()
    {
        if (!UIToggle.current.value)
        {
            return;
        }
        int idx = _tabs.getIndexOfInArray(UIToggle.current);
        if (idx == _currIdx)
        {
            return;
        }
        selectPage(idx);
    }

    private void initTopList(EventBase e)
    {
        CreateTopList();
    }

    /// <summary>
    /// Turns a tab index into _topType and asks the server for that ranking. An index outside 0–3
    /// leaves _topType unchanged.
    /// </summary>
    private void selectPage(int index)
    {
        _currIdx = index;
        //战力
        switch(index)
        {
            case FIGHTTOP:
                _topType = FIGHTTOPTYPE;
                break;
            case HONORTOP:
                _topType = HONORTOPTYPE;
                break;
            case LADDERTOP :
                _topType = LADDERTOPTYPE;
                break;
            case SHILIANTOP:
                _topType = SHILIANTYPE;
                break;
        }
        NetManager.instance.sendProtoParams(1251, _topType);
    }

    /// <summary>
    /// Clears the grid, then adds one row per RankConfig. The marker is shown when the list is
    /// empty.
    /// </summary>
    private void CreateTopList()
    {
        List<RankConfig> _listConfig = GameData.instance.myPlayer.rankData.rankData;
        _isNull.SetActive(_listConfig.Count <= 0);
        _grid.transform.destroyAllChild();

        GameObject _topItem = null;

        // The template is chosen from _topType as set by the latest selectPage, not from the data
        // received.
        if(_topType == FIGHTTOPTYPE)
        {
            _topItem = _topFight;
        }
        else if (_topType == HONORTOPTYPE)
        {
            _topItem = _topHonor;
        }
        else if (_topType == LADDERTOPTYPE)
        {
            _topItem = _topLadder;
        }
        else if (_topType == SHILIANTYPE)
        {
            _topItem = _topShilian;
        }
        for (int i = 0; i < _listConfig.Count; i++)
        {
            _topItem = NGUITools.AddChild(_grid.gameObject, _topItem) as GameObject;
            _topItem.SetActive(true);
            // Rows are named by rank, zero-padded to three digits, so rank 7 becomes "007".
            _topItem.name = string.Format("{0:D3}", _listConfig[i].Rank);
            RankIcon icon = new RankIcon(_topItem.transform);
            icon.UpdateByConfig(_listConfig[i]);
        }
        // Repositions the grid and scrolls the view back to the start after the rows are replaced.
        _grid.repositionNow = true;
        _view.ResetPosition();
    }
}

/// <summary>
/// 排行图标
/// </summary>
public class RankIcon
{
    private Transform _tf;
    private UILabel _heroName;
    private UILabel _noLabel;
    private UILabel _power;
    private UILabel _ladderValue;
    private UILabel _honorValue;
    private UISprite _heroIcon;
    private UISprite _noIcon;
    public RankConfig rConfig;

    /// <summary>
    /// Looks up child widgets by name. Any of them may be absent, depending on which template was
    /// cloned, so every later use checks first.
    /// </summary>
    public RankIcon(Transform tf)
    {
        _tf = tf;
        _heroName = tf.tryGetCompoent<UILabel>("heroName");
        _heroIcon = tf.tryGetCompoent<UISprite>("heroIcon");
        _noLabel = tf.tryGetCompoent<UILabel>("noLabel");
        _noIcon = tf.tryGetCompoent<UISprite>("noIcon");
        _power = tf.tryGetCompoent<UILabel>("value");
        _ladderValue = tf.tryGetCompoent<UILabel>("ladderValue");
        _honorValue = tf.tryGetCompoent<UILabel>("honorValue");

        if (_noIcon)
        {
            _noIcon.gameObject.SetActive(false);
        }
        if (_noLabel)
        {
            _noLabel.gameObject.SetActive(false);
        }
    }

    public void UpdateByConfig(RankConfig config)
    {
        rConfig = config;
        if (_heroName)
        {
            _heroName.text = config.Name;
        }
        if (_power)
        {
            _power.text = "" + config.Power;
        }
        if (_ladderValue)
        {
            _ladderValue.text = "" + config.rValue;
        }
        if (_honorValue)
        {
            _honorValue.text = "" + config.rValue;
        }
        if (_heroIcon)
        {
            IconMananger.instance.updatePlayerFaceIconWithFrame(_heroIcon, config.Face);
        }
        // Ranks below 4 use a sprite, so rank 2 uses "rc_2". Higher ranks show the number as text,
        // and only the matching widget is left active.
        if (config.Rank < 4)
        {
            if (_noIcon)
            {
                _noIcon.spriteName = "rc_" + config.Rank;
            }
        }
        else
        {
            if (_noLabel)
            {
                _noLabel.text = "" + config.Rank;
            }
        }
        if (_noIcon)
        {
            _noIcon.gameObject.SetActive(config.Rank < 4);
            _noIcon.MakePixelPerfect();
        }
        if(_noLabel)
        {
            _noLabel.gameObject.SetActive(config.Rank >= 4);
        }
    }


}
