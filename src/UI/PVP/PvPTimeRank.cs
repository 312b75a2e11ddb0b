/*
 * Rank list for timed PvP: opening the window sends request 1251, and each "rank_info" event
 * rebuilds the grid from pvpTime.rankData sorted by rank. Each row shows name, score, a rank
 * sprite or number, a title icon and, when the config has one, the first reward item and its
 * count.
 */
using UnityEngine;
using LitJson;
public class PvPTimeRank : WindowBase
{
    private UIButton _closeBtn;
    private UIScrollView _view;
    private UIGrid _grid;
    private GameObject _rankIconPre;
    public override void initComponent()
    {
        base.initComponent();
        _closeBtn = _transform.Find("closeBtn").GetComponent<UIButton>();
        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _rankIconPre = _transform.Find("view/grid/rankIconPre").gameObject;
        EventDelegate.Add(_closeBtn.onClick, btnClickHandler);
        // The row template is taken out of the grid and hidden so destroyAllChild keeps it.
        _rankIconPre.transform.parent = _transform;
        _rankIconPre.gameObject.SetActive(false);
        addUpdateEvent("rank_info", rankFresh);
    }
    void rankFresh(EventBase eb)
    {
        // Nothing is redrawn until rank data exists.
        if (GameData.instance.myPlayer.pvpTime.rankData == null)
        {
            return;
        }
        TransformUtil.destroyAllChild(_grid.transform);
        // Sorts the shared list in place, ascending by rank.
        GameData.instance.myPlayer.pvpTime.rankData.Sort(rankCamper);
        for (int i = 0; i < GameData.instance.myPlayer.pvpTime.rankData.Count; i++)
        {
            PlayerPvPTimeRankData rd = GameData.instance.myPlayer.pvpTime.rankData[i];
            GameObject go = NGUITools.AddChild(_grid.gameObject, _rankIconPre);
            go.SetActive(true);
            PvPRankIcon ri = new PvPRankIcon(go.transform);
            // Ranks 1 to 3 use the sprite named "rc_" plus the rank; later ranks show the number.
            if (rd.rank > 3)
            {
                ri._rankIcon.gameObject.SetActive(false);
                ri._pRank.gameObject.SetActive(true);
                ri._pRank.text = rd.rank.ToString();
            }
            else
            {
                ri._rankIcon.gameObject.SetActive(true);
                ri._pRank.gameObject.SetActive(false);
                ri._rankIcon.spriteName = "rc_" + rd.rank;
            }
            ri._pName.text = rd.pName;
            ri._pScore.text = rd.score.ToString();
            // Title index: ranks up to 3 keep their rank, ranks 4 to 9 get 11 and rank 10 or more
            // gets 4; e.g. 2 gives 2, 5 gives 11, 12 gives 4.
            int tIndx = rd.rank <= 3 ? rd.rank : rd.rank >= 10 ? 4 : 11;
            IconMananger.instance.updateRoleTitle(ri._tIcon, tIndx);
            // Every second row shows its background, giving alternating stripes.
            ri._bg.gameObject.SetActive(i % 2 == 1);
            PKRewardConfig pr = GameData.instance.configData.getPKRewardByRank(rd.rank, 3);
            if (pr != null)
            {
                // reward[0][1] is read as the goods config ID and reward[0][2] as the count shown
                // after "X".
                IconMananger.instance.updateGoods(ri._pGoods, GameData.instance.configData.getGoodsConfigByID(pr.reward[0][1]));
                ri._pGoodsNum.text = "X" + pr.reward[0][2];
            }
        }
        // The grid repositions on its next update; the view is reset at once.
        _grid.repositionNow = true;
        _view.ResetPosition();
    }
    int rankCamper(PlayerPvPTimeRankData p1, PlayerPvPTimeRankData p2)
    {
        // The rank difference gives ascending order for List.Sort.
        return p1.rank - p2.rank;
    }
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        NetManager.instance.sendProtoParams((uint)1251,1);
    }
    public override void close()
    {
        base.close();
        // Closing removes the rows; the next rank_info event rebuilds them.
        TransformUtil.destroyAllChild(_grid.transform);
    }
    void btnClickHandler()
    {
        if (UIButton.current == _closeBtn)
        {
        }
    }
    /*
     * 单个竞技排行榜图标
    */
    public class PvPRankIcon
    {
        public Transform _transform;
        public UISprite _bg;
        public UISprite _pGoods;
        public UISprite _tIcon;
        public UILabel _pName;
        public UILabel _pScore;
        public UILabel _pRank;
        public UILabel _pGoodsNum;
        public UISprite _rankIcon;
        public PvPRankIcon(Transform tt)
        {
            _transform = tt;
            _bg = _transform.Find("bg").GetComponent<UISprite>();
            _pGoods = _transform.Find("pGoods").GetComponent<UISprite>();
            _tIcon = _transform.Find("tIcon").GetComponent<UISprite>();
            _pName = _transform.Find("pName").GetComponent<UILabel>();
            _pScore = _transform.Find("pScore").GetComponent<UILabel>();
            _pRank = _transform.Find("pRank").GetComponent<UILabel>();
            _pGoodsNum = _transform.Find("pGoodsNum").GetComponent<UILabel>();
            _rankIcon = _transform.Find("rankIcon").GetComponent<UISprite>();
        }
    }
}
