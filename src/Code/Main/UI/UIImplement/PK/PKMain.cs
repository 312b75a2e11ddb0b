/*
 * Runs a ranked-challenge window in two variants, with three tabs: opponents to challenge, a
 * ranking list and an honor-currency exchange shop. updateByModle picks which PlayerPKData to use
 * from the opening argument, fills the header labels and shows tab 0. Tabs 0 and 1 send a server
 * request and fill their rows only when the matching update event arrives; tab 2 builds its rows
 * at once from local config. Three hidden row templates are cloned into the grid once per entry. A
 * once-per-second timer, registered on open and removed on close, keeps the attempts and cooldown
 * labels current.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PKMain: WindowBase
{
    private GameObject _curObj;
    private UILabel _curHonor;
    private UILabel _pReward1;
    private UILabel _pReward2;
    private UIButton _closeBtn;

    private UIScrollView _view;
    private UIGrid _grid;
    private GameObject _changeGrid;
    private UILabel _pLv;
    private UILabel _pRank;
    private UILabel _pName;

    private GameObject _rankGrid;
    private UILabel _pFight;
    private UIButton _pkBtn;
    private UISprite _pIcon;
    private UISprite _pIconBg;
    private UISprite _rankIcon;
    private UILabel _honor;

    private GameObject _itemGrid;
    private UILabel _itemName;
    private UILabel _itemDes;
    private UIButton _exBtn;
    private UISprite _itemIcon;

    private GameObject _starObj;
    private UILabel _retainTime;
    private UILabel _cdTime;
    private UIButton _resetBtn;
    private UIButton _freshBtn;
    private UILabel _rank;

    private UIButton _tab2;
    private UIButton _tab1;
    private UIButton _tab0;

    private int _idx;
    private int _type;

    /// <summary>
    /// Each updateCD overwrites this from VIP data, so 5 shows only until the first refresh; it is
    /// the right-hand number of the "power/max" attempts label.
    /// </summary>
    public int maxTime = 5;
    /// <summary>
    /// Both diamond prices are checked locally against diamond plus pinkDiamond before a request is
    /// sent; resetDimand also appears in the reset confirmation text.
    /// </summary>
    public int buyDimand = 50;
    public int resetDimand = 20;
    /// <summary>
    /// Every button goes to the single btnClickHandler, which tells them apart through
    /// UIButton.current.
    /// </summary>
    public override void initComponent()
    {
        base.initComponent();
        _curObj = _transform.Find("curObj").gameObject;
        _curHonor = _transform.Find("curObj/curHonor").GetComponent<UILabel>();

        _pReward1 = _transform.Find("pReward1").GetComponent<UILabel>();
        _pReward2 = _transform.Find("pReward2").GetComponent<UILabel>();
        _closeBtn = _transform.Find("closeBtn").GetComponent<UIButton>();

        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _changeGrid = _transform.Find("view/grid/changeGrid").gameObject;
        _pLv = _transform.Find("view/grid/changeGrid/pLv").GetComponent<UILabel>();
        _pRank = _transform.Find("view/grid/changeGrid/pRank").GetComponent<UILabel>();
        _pName = _transform.Find("view/grid/changeGrid/pName").GetComponent<UILabel>();

        _rankGrid = _transform.Find("view/grid/rankGrid").gameObject;
        _pLv = _transform.Find("view/grid/rankGrid/pLv").GetComponent<UILabel>();
        _pRank = _transform.Find("view/grid/rankGrid/pRank").GetComponent<UILabel>();
        _rankIcon = _transform.Find("view/grid/rankGrid/rankIcon").GetComponent<UISprite>();
        _pName = _transform.Find("view/grid/rankGrid/pName").GetComponent<UILabel>();
        _pFight = _transform.Find("view/grid/rankGrid/pFight").GetComponent<UILabel>();
        _pIcon = _transform.Find("view/grid/rankGrid/pIcon").GetComponent<UISprite>();
        _pIconBg = _transform.Find("view/grid/rankGrid/pIconBg").GetComponent<UISprite>();

        _itemGrid = _transform.Find("view/grid/itemGrid").gameObject;
        _itemName = _transform.Find("view/grid/itemGrid/itemName").GetComponent<UILabel>();
        _itemDes = _transform.Find("view/grid/itemGrid/itemDes").GetComponent<UILabel>();
        _honor = _transform.Find("view/grid/itemGrid/honor").GetComponent<UILabel>();
        _exBtn = _transform.Find("view/grid/itemGrid/exBtn").GetComponent<UIButton>();
        _itemIcon = _transform.Find("view/grid/itemGrid/itemIcon").GetComponent<UISprite>();

        _starObj = _transform.Find("starObj").gameObject;
        _retainTime = _transform.Find("starObj/retainTime").GetComponent<UILabel>();
        _cdTime = _transform.Find("starObj/cdTime").GetComponent<UILabel>();
        _resetBtn = _transform.Find("starObj/resetBtn").GetComponent<UIButton>();
        _freshBtn = _transform.Find("starObj/freshBtn").GetComponent<UIButton>();

        _rank = _transform.Find("rank").GetComponent<UILabel>();

        _tab2 = _transform.Find("tab2").GetComponent<UIButton>();
        _tab1 = _transform.Find("tab1").GetComponent<UIButton>();
        _tab0 = _transform.Find("tab0").GetComponent<UIButton>();

        EventDelegate.Add(_closeBtn.onClick, btnClickHandler);
        EventDelegate.Add(_resetBtn.onClick, btnClickHandler);
        EventDelegate.Add(_freshBtn.onClick, btnClickHandler);
        EventDelegate.Add(_tab2.onClick, btnClickHandler);
        EventDelegate.Add(_tab1.onClick, btnClickHandler);
        EventDelegate.Add(_tab0.onClick, btnClickHandler);

        // Moving the row templates out of view/grid before hiding them keeps destroyAllChild on
        // the grid (clearView, close) from destroying them, and keeps Reposition from laying them
        // out as rows.
        _changeGrid.transform.parent = _transform;
        _changeGrid.SetActive(false);
        _rankGrid.transform.parent = _transform;
        _rankGrid.SetActive(false);
        _itemGrid.transform.parent = _transform;
        _itemGrid.SetActive(false);
        // The opponent and rank grids are rebuilt only from these events, and gold_change
        // refreshes only the honor label.
        this.addUpdateEvent("pk_player_list_change", pkPlayerChangeHandler);
        this.addUpdateEvent("pk_rank_list_change", pkRankChangeHandler);
        this.addUpdateEvent("pk_history_change", pkHistoryChangeHandler);
        this.addUpdateEvent("pk_cd_time_clear", pkUpdateCd);
        this.addUpdateEvent("gold_change", updateCurHonor);
    }

    private void pkUpdateCd(EventBase e)
    {
        updateCD();
    }

    /// <summary>
    /// Besides rebuilding the opponent rows, it refreshes the honor, rank-reward and cooldown
    /// labels, which read the same _pkData.
    /// </summary>
    private void pkPlayerChangeHandler(EventBase e)
    {
        updateCurHonor(null);
        updateCurRank();
        updateCD();
        updatePKPlayer();
    }

    private void pkRankChangeHandler(EventBase e)
    {
        updateRankList();
    }

    private void pkHistoryChangeHandler(EventBase e)
    {
    }

    public override void open()
    {
        base.open();
        // updateCD repeats every second until close unregisters it.
        TimerUtil.instance.registRepeatFunc(updateCD, 1, -1);
    }

    public override void close()
    {
        base.close();
        TimerUtil.instance.unregistRepeatFunc(updateCD);
        // Destroying the cloned rows here means the next open starts with an empty grid.
        TransformUtil.destroyAllChild(_grid.transform);
    }

    PlayerPKData _pkData;
    /// <summary>
    /// An initData of 1 selects pkData1 and any other value selects pkData3 (PKMode passes 1 or 2).
    /// _idx is reset to -1 so the same-tab guard in show does not skip show(0) when the window is
    /// reopened.
    /// </summary>
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        _type = Convert.ToInt32(initData);
        if (_type == 1)
        {
            _pkData = GameData.instance.myPlayer.pkData1;
        }
        else
        {
            _pkData = GameData.instance.myPlayer.pkData3;
        }
        _idx = -1;
       
        updateCurHonor(null);
        updateCurRank();
        updateCD();
        show(0);
    }

    private void updateCurHonor(EventBase eb)
    {
        _curHonor.text = GameData.instance.myPlayer.honor.ToString();
    }

    private void updateCurRank()
    {
        _rank.text = _pkData.rank.ToString();
        // When no reward config exists for this rank and type, both labels read X0. Otherwise each
        // label reads index 2 of one of the first two reward entries: for example, reward[0] = {a,
        // b, 30} gives "X30".
        PKRewardConfig info = GameData.instance.configData.getPKRewardByRank(_pkData.rank, _type);
        if (info == null)
        {
            _pReward1.text = "X0";
            _pReward2.text =  "X0";
        }
        else
        {
            _pReward1.text = "X"+ info.reward[0][2].ToString();
            _pReward2.text =  "X" + info.reward[1][2].ToString();
        }
    }

    /// <summary>
    /// Clicking the active tab again does nothing, so no request is resent. The active tab is
    /// disabled with a yellow label and the others are enabled with blue labels. starObj, which
    /// holds the attempts and cooldown widgets, is visible only on tab 0. The grid is cleared
    /// before 721 or 738 is sent with _type, so old rows do not linger while the event is awaited.
    /// </summary>
    private void show(int idx)
    {
        if (_idx == idx)
            return;
        _idx = idx;

        UIButton[] btns = new UIButton[] { _tab0, _tab1, _tab2 };
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].isEnabled = i == idx ? false : true;
            if (btns[i].isEnabled == false)
            {
                UIUtil.btnYellowLbl(btns[i].GetComponentInChildren<UILabel>());
            }
            else
            {
                UIUtil.btnBlueLbl(btns[i].GetComponentInChildren<UILabel>());
            }
        }

        _starObj.SetActive(idx == 0);
        clearView();
        if (_idx == 0)
        {
            NetManager.instance.sendProtoParams(721, _type);
        }
        else if (_idx == 1)
        {
            NetManager.instance.sendProtoParams(738, _type);
        }
        else if (_idx == 2)
        {
            updateItem();
        }
    }

    /// <summary>
    /// Reads the goods of shop 4 and skips any entry whose goods id has no GoodsConfig. Each row
    /// shows the entry's cost, and its info holds the ShopGoodsConfig that gicClick reads back.
    /// </summary>
    private void updateItem()
    {
        List<ShopGoodsConfig> gos = GameData.instance.configData.getShopGoodsByShop(4);
        for (int i = 0; i < gos.Count; i++)
        {
            GoodsConfig config = GameData.instance.configData.getGoodsConfigByID(gos[i].goods);
            if (config == null)
                continue;
            GameObject obj = NGUITools.AddChild(_grid.gameObject, _itemGrid);
            obj.SetActive(true);
            GoodsIcon item = new GoodsIcon(obj.transform);
            item.updateByConfig(config);
            item.info = gos[i];
            item.transform.Find("honor").GetComponent<UILabel>().text = gos[i].cost.ToString();
            item.addBtnHandler(item.transform.Find("exBtn").gameObject, gicClick);
        }
        resetView();
    }

    /// <summary>
    /// Honor equal to the cost is enough: with honor 50 and cost 50 the request goes out. The
    /// request carries shop 4, the goods id and a quantity of 1.
    /// </summary>
    private void gicClick(GoodsIcon icon)
    {
        ShopGoodsConfig sg = icon.info as ShopGoodsConfig;
        if (GameData.instance.myPlayer.honor < sg.cost)
        {
            ToolTipManager.instance.showNormalMes("荣誉币不足");
            return;
        }
        NetManager.instance.sendProtoParams(753, 4, sg.id, 1);
    }

    /// <summary>
    /// Creates one changeGrid clone per opponent, and all rows share picHandler.
    /// </summary>
    private void updatePKPlayer()
    {
        clearView();
        List<PlayerPKPlayer> pkp = _pkData.pkPlayers;
        for (int i = 0; i < pkp.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(_grid.gameObject, _changeGrid);
            obj.SetActive(true);
            PKUI.PKPlayerIcon item = new PKUI.PKPlayerIcon(obj.transform);
            item.updateByData(pkp[i],_type);
            item.btnClick = picHandler;
        }
        resetView();
    }

    /// <summary>
    /// Fills the grid in the same way from rankPlayer, using the rankGrid template.
    /// </summary>
    private void updateRankList()
    {
        clearView();
        List<PlayerPKPlayer> pkp = _pkData.rankPlayer;
        for (int i = 0; i < pkp.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(_grid.gameObject, _rankGrid);
            obj.SetActive(true);
            PKUI.PKPlayerIcon item = new PKUI.PKPlayerIcon(obj.transform);
            item.updateByData(pkp[i],_type);
            item.btnClick = picHandler;
        }
        resetView();
    }

    private PKUI.PKPlayerIcon _currPkIcon;
    /// <summary>
    /// _currPkIcon is stored because the paid path finishes later in gotoChallegeHandler. When free
    /// attempts remain (power &gt; 0), the challenge is sent directly. If none are free but total
    /// is above zero, a diamond-cost confirmation is shown. If total is at or below zero, the
    /// attempts-used-up message is shown.
    /// </summary>
    private void picHandler(PKUI.PKPlayerIcon icon)
    {
        if (UIButton.current == icon.pkBtn)
        {
            _currPkIcon = icon;
            TimeSpan cd = _pkData.cd - GameData.instance.serverTime;
            int power = GameData.instance.myPlayer.vipData.getPowerTime(4);
            int total = GameData.instance.myPlayer.vipData.getTotalTime(4);


            if (power > 0)
            {
                // The listener is added per attempt and challengSet removes it, so each
                // confirmation event handles one challenge; challengPlayer is set before 724 is
                // sent with type, opponent id and rank.
                MvcEventDispatcher.instance.addEventListener("pk_challenge_set", challengSet, false);
                _pkData.challengPlayer = icon.data;
                NetManager.instance.sendProtoParams(724, _type, icon.data.id, icon.data.rank);
            }
            else if (total > 0)
            {
                MessageBoxManager.instance.addMes("确定花费" + GameData.instance.myPlayer.vipData.getCostByType(4) + "钻石，继续挑战吗？", gotoChallegeHandler, null, new int[] { 0, 1 });
            }
            else if (total <= 0)
            {
                MessageBoxManager.instance.addMes("今日挑战次数已经用完！", null, null, null);
            }
            else
            {
                MessageBoxManager.instance.addMes("冷却时间中，不能挑战", null, null, null);
            }
        }
        else if (UIButton.current == icon._showBtn)
        {
        }
    }

    /// <summary>
    /// Only result 0 proceeds. Both diamond kinds count: with a cost of 20, diamond 10 and
    /// pinkDiamond 15, the total of 25 is enough.
    /// </summary>
    private void gotoChallegeHandler(int result, object param)
    {
        if (result == 0)
        {
            if(GameData.instance.myPlayer.vipData.getCostByType(4) > GameData.instance.myPlayer.diamond+ GameData.instance.myPlayer.pinkDiamond)
            {
                ToolTipManager.instance.showNormalMes("钻石不足哦！");
                return;
            }
            MvcEventDispatcher.instance.addEventListener("pk_challenge_set", challengSet, false);
            _pkData.challengPlayer = _currPkIcon.data;
            NetManager.instance.sendProtoParams(724, _type, _currPkIcon.data.id, _currPkIcon.data.rank);
        }
    }

    /// <summary>
    /// The handler removes itself first, so a later pk_challenge_set without a new challenge does
    /// not re-enter. pkType tells the dungeon which variant to use before enter_dungeon is
    /// dispatched with dungeonID 1 and PvP.
    /// </summary>
    void challengSet(EventBase e)
    {
        MvcEventDispatcher.instance.removeEventListener("pk_challenge_set", challengSet);
        DungeonSceneMan.instance.pkType = _type;
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] { "dungeonID", "type" }, new object[] { 1, DungeonType.PvP }));
    }

    /// <summary>
    /// The cooldown is the server time subtracted from _pkData.cd. It shows only the Minutes and
    /// Seconds parts, so 1h05m30s displays as 05:30. The cooldown label and reset button are shown
    /// only while power &gt; 0, and freshBtn is hidden in both reachable cases.
    /// </summary>
    private void updateCD()
    {
        TimeSpan cd = _pkData.cd - GameData.instance.serverTime;
        int power = GameData.instance.myPlayer.vipData.getPowerTime(4);
        maxTime = GameData.instance.myPlayer.vipData.getMaxFreeTime(4);
        _retainTime.text = power + "/" + maxTime;
        if (power > 0)
        {
            _cdTime.gameObject.SetActive(true);
            NGUITools.SetActive(_freshBtn.gameObject, false);
            _cdTime.text = string.Format("{0:00}:{1:00}", cd.Minutes, cd.Seconds);
            _resetBtn.gameObject.SetActive(true);
            
        }
        else if (power <= 0)
        {
            _cdTime.gameObject.SetActive(false);
			NGUITools.SetActive(_freshBtn.gameObject, false);
            _resetBtn.gameObject.SetActive(false);
        }
        else
        {
            _cdTime.gameObject.SetActive(false);
			NGUITools.SetActive(_freshBtn.gameObject, true);
            _resetBtn.gameObject.SetActive(false);
        }
    }
    private void clearView()
    {
        TransformUtil.destroyAllChild(_grid.transform);
    }

    /// <summary>
    /// Reposition lays the new clones out, and ResetPosition scrolls the view back to its start.
    /// </summary>
    private void resetView()
    {
        _grid.Reposition();
        _view.ResetPosition();
    }

    private void btnClickHandler()
    {
        if (UIButton.current == _closeBtn)
        {
        }
        else if (UIButton.current == _resetBtn)
        {
            // The confirmation goes to resetCDClick; freshBtn resends the opponent request 721.
            MessageBoxManager.instance.addMes("是否花费"+resetDimand+"钻石重置时间？", resetCDClick, null, new int[] { 0,1});
        }
        else if (UIButton.current == _freshBtn)
        {
            NetManager.instance.sendProtoParams(721, _type);
        }
        else if (UIButton.current == _tab2)
        {
            show(2);
        }
        else if (UIButton.current == _tab1)
        {
            show(1);
        }
        else if (UIButton.current == _tab0)
        {
            show(0);
        }
    }

    /// <summary>
    /// The player needs diamond plus pinkDiamond of at least buyDimand: 30 + 20 = 50 passes. After
    /// that, 742 is sent with _type.
    /// </summary>
    private void buyClick(int result, object info)
    {
        if (result == 0)
        {
            if (GameData.instance.myPlayer.diamond + GameData.instance.myPlayer.pinkDiamond < buyDimand)
            {
                MessageBoxManager.instance.addMes("钻石不足", null, null, null);
            }
            else
            {
                NetManager.instance.sendProtoParams(742, _type);
            }
        }
    }

    /// <summary>
    /// The request is refused only when the total falls short of the price: 15 + 4 − 20 = −1 is
    /// refused, and exactly 20 passes, after which 735 is sent.
    /// </summary>
    private void resetCDClick(int result, object info)
    {
        if (result == 0)
        {
            if (GameData.instance.myPlayer.diamond + GameData.instance.myPlayer.pinkDiamond - resetDimand < 0)
            {
                MessageBoxManager.instance.addMes("钻石不够哦", null, null, null);
            }
            else
            {
                NetManager.instance.sendProtoParams(735, _type);
            }
        }
    }
}
