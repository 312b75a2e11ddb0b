/*
 * Shows how an item is composed from parts and lets the player drill down through them.
 * _clickedGoodsConfig holds the trail of visited items, shown as top icons joined by arrows; its
 * last entry is the current item. Clicking a part moves down a level, clicking a top icon cuts the
 * trail back to that icon, and back pops one level or closes the window. An item without compose
 * data shows how many the bag holds and where to get it. Composing checks the bag, sends a
 * request, and reacts to the "synthetic_info" event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComposeEquipmentBox :WindowBase
{
    private Transform _canComposeTransform;
    private Transform _cannotComposeTransform;
    /// <summary>
    /// Arrow i sits between top icons i and i+1.
    /// </summary>
    private Transform[] _arrowList;

    /// <summary>
    /// One line layout per part count; showLinesByNum shows line num-1.
    /// </summary>
    private Transform[] _lines;

    private UILabel _currentGoodNum;
    private UIGrid _composePartGrid;
    private UIButton _composeButton;
    private UIButton _backButton;
    private Transform _selelctedBox;
    private GameObject _gotPre;
    private GameObject _composeEffect;
    private float _effTime;

    private GoodsIcon _currentGoodIcon;
    /// <summary>
    /// Trail of visited items; the last entry is the item on show.
    /// </summary>
    private List<GoodsConfig> _clickedGoodsConfig = new List<GoodsConfig>();
    private List<GoodsIcon> _clickedIconList = new List<GoodsIcon>();
    private List<GoodsIcon> _composePartIconList = new List<GoodsIcon>();
    /// <summary>
    /// Count labels matching _composePartIconList by index.
    /// </summary>
    private List<UILabel> _numOfEachPart = new List<UILabel>();


    public ComposeEquipmentBox()
    {

    }

    public override void initComponent()
    {
        base.initComponent();
        this._selelctedBox = base.transform.Find("followBg");
        this._canComposeTransform = base.transform.Find("center_page/mains/synthetic");
        this._cannotComposeTransform = base.transform.Find("center_page/mains/detail");
        this._gotPre = _cannotComposeTransform.Find("pathway/gotPre").gameObject;
        this._arrowList = TransformUtil.getChildsByPreName(base.transform.Find("top_split"), "arrow");

        _composeEffect = base.transform.Find("composeEffect").gameObject;
        // The particle duration is read before the effect is hidden and later passed to
        // playParticle.
        this._effTime = this._composeEffect.GetComponentInChildren<ParticleSystem>().duration;
        _composeEffect.SetActive(false);

        Transform[] clickedIcons = TransformUtil.getChildsByPreName(base.transform.Find("top_items"), "item");
        for (int i = 0; i < clickedIcons.Length; i++)
        {
            GoodsIcon icon = new GoodsIcon(clickedIcons[i]);
            icon.onClick = this.topIconClickHandler;
            _clickedIconList.Add(icon);
        }
        this._currentGoodIcon = new GoodsIcon(base.transform.Find("center_page/currentIcon"));
        this._lines = TransformUtil.getChildsByPreName(_canComposeTransform.Find("lines"), "line");

        Transform[] composeIcons = TransformUtil.getChildsByPreName(_canComposeTransform.Find("goods"), "icon");
        for (int i = 0; i < composeIcons.Length; i++)
        {
            GoodsIcon gi = new GoodsIcon(composeIcons[i]);
            gi.onClick = this.composeIconClickHandler;
            this._composePartIconList.Add(gi);
            this._numOfEachPart.Add(composeIcons[i].Find("count").GetComponent<UILabel>());
        }

        this._currentGoodNum = _cannotComposeTransform.Find("number").GetComponent<UILabel>();
        this._composePartGrid = _canComposeTransform.Find("goods").GetComponent<UIGrid>();

        this._backButton = _cannotComposeTransform.Find("btn_return").GetComponent<UIButton>();
        this._gotPre.transform.parent = _cannotComposeTransform;
        NGUITools.SetActive(_gotPre, false);
        EventDelegate.Add(this._backButton.onClick, this.backHandler);

        this._composeButton = _canComposeTransform.Find("btn_syn").GetComponent<UIButton>();
        EventDelegate.Add(this._composeButton.onClick, this.composeHandler);
        this.addUpdateEvent("synthetic_info", SyntheticResultHandler);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);

        GoodsConfig gc = initData as GoodsConfig;
        this._currentGoodIcon.updateByConfig(gc);

        // An item already in the trail is not appended again.
        if (this._clickedGoodsConfig.IndexOf(gc) == -1)
        {
            this._clickedGoodsConfig.Add(gc);
        }
        this.showTopItemList();

        // Each composeNeed row holds the part config id at [1] and the needed count at [2].
        int[][] composeNeed = gc.composeNeed;
        if (composeNeed == null || composeNeed.Length == 0)
        {
            _canComposeTransform.gameObject.SetActive(false);
            _cannotComposeTransform.gameObject.SetActive(true);
            this.showUncomposableIconDetail();
        }
        else
        {
            _canComposeTransform.gameObject.SetActive(true);
            _cannotComposeTransform.gameObject.SetActive(false);
            this.showComposeList();
        }
        _composePartGrid.repositionNow = true;
    }

    public override void close()
    {
        // The trail is cleared on close so the next opening starts fresh.
        this._clickedGoodsConfig.Clear();
        base.close();
    }

    private void playEffect()
    {
        TransformUtil.playParticle(this._composeEffect, _effTime, null);
    }

    #region showdata

    private void showTopItemList()
    {
        // With c = 3, icons 0 to 2 and arrows 0 and 1 are shown, and the selection box moves to
        // icon 2.
        int c = this._clickedGoodsConfig.Count;
        for (int i = 0; i < this._clickedIconList.Count; i++)
        {
            if (i < c)
            {
                this._clickedIconList[i].transform.gameObject.SetActive(true);
                this._clickedIconList[i].updateByConfig(this._clickedGoodsConfig[i]);
            }
            else
            {
                this._clickedIconList[i].transform.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < this._arrowList.Length; i++)
        {
            if (i + 1 < c)
            {
                this._arrowList[i].gameObject.SetActive(true);
            }
            else
            {
                this._arrowList[i].gameObject.SetActive(false);
            }
        }
        // c is at least 1 here because updateByModle puts the item in the trail first.
        this._selelctedBox.position = _clickedIconList[c - 1].transform.position;
    }


    private void showComposeList()
    {
        // Reads the current icon's config, so updateByConfig must have run first, as it does in
        // updateByModle.
        int[][] composeNeed = this._currentGoodIcon.itemConfig.composeNeed;
        int l = composeNeed.Length;
        this.showLinesByNum(l);
        for (int i = 0; i < this._composePartIconList.Count; i++)
        {
            if (i < l)
            {
                int goodsConfigID = composeNeed[i][1];
                int needNum = composeNeed[i][2];
                NGUITools.SetActive(_composePartIconList[i].transform.gameObject, true);
                _composePartIconList[i].updateByConfig(GameData.instance.configData.getGoodsConfigByID(goodsConfigID));
                // Shown as owned/needed, for example "3/5".
                this._numOfEachPart[i].text = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(goodsConfigID) + "/" + needNum;

            }
            else
            {
                NGUITools.SetActive(_composePartIconList[i].transform.gameObject, false);

            }
        }

        // The compose button is usable only when the bag holds enough of every part.
        bool final = this.composeNeedGoodsFinished();
        this._composeButton.enabled = final;
        this._composeButton.SetState(final ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
    }

    private void showUncomposableIconDetail()
    {
        // Bag count of the current item, with the "件" suffix.
        this._currentGoodNum.text = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(_currentGoodIcon.itemConfig.goodsId).ToString() + "件";
        BagItemDetail.updateConfigDetail(_currentGoodIcon.itemConfig, _cannotComposeTransform.Find("pathway").GetComponent<UIGrid>(), _gotPre);
    }

    private void showLinesByNum(int num)
    {
        // 0 leaves the lines untouched; otherwise exactly one line layout is active, and num must
        // not exceed the number of lines.
        if (num == 0)
        {
            return;
        }
        foreach (Transform tf in this._lines)
        {
            tf.gameObject.SetActive(false);
        }
        this._lines[num - 1].gameObject.SetActive(true);
    }
    #endregion

    #region clickhandler

    private void composeIconClickHandler(GoodsIcon icon)
    {
        // The clicked part becomes the current item and is appended to the trail.
        this._currentGoodIcon.updateByConfig(icon.itemConfig);
        this.updateByModle(icon.itemConfig);
    }

    private void topIconClickHandler(GoodsIcon icon)
    {
        int index = this._clickedIconList.IndexOf(icon);
        if (index == -1)
        {
            UnityEngine.Debug.Log("error!!!");
            return;
        }
        // Drops every entry after the clicked one: trail [A,B,C,D] with index 1 gives
        // RemoveRange(2,2), leaving [A,B].
        this._clickedGoodsConfig.RemoveRange(index + 1, this._clickedGoodsConfig.Count - index - 1);
        this._currentGoodIcon.updateByConfig(icon.itemConfig);
        this.updateByModle(icon.itemConfig);
    }

    private void backHandler()
    {
        // Trail [A,B] becomes [A] and A is shown; a single entry closes the window instead.
        if (this._clickedGoodsConfig.Count >= 2)
        {
            this._clickedGoodsConfig.RemoveAt(this._clickedGoodsConfig.Count - 1);
            GoodsConfig gc = this._clickedGoodsConfig[this._clickedGoodsConfig.Count - 1];
            this._currentGoodIcon.updateByConfig(gc);
            this.updateByModle(gc);
        }
        else if (this._clickedGoodsConfig.Count == 1)
        {
            this.closeWin();
        }
    }
    #endregion

    #region synthetic
    //合成结果返回
    public void SyntheticResultHandler(EventBase e)
    {
        // The button is enabled again in every case; a non-null result refreshes the view, plays
        // the effect and closes the window.
        object state = (e as EventSimpleParam).objParams;
        this._composeButton.enabled = true;
        if (state != null)
        {
            this.updateByModle(this._currentGoodIcon.itemConfig);
            this.playEffect();
            this.closeWin();
        }
    }

    private void composeHandler()
    {

        int[][] composeNeed = this._currentGoodIcon.itemConfig.composeNeed;
        int num = 0;
        bool flag = true;
        // Stops at the first part the bag holds too few of.
        for (int i = 0; i < composeNeed.Length; i++)
        {
            num = 0;
            num = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(composeNeed[i][1]);
            if (num < composeNeed[i][2])
            {
                flag = false;
                break;
            }
        }

        if (flag)
        {
            // Disabled until SyntheticResultHandler enables it again.
            this._composeButton.enabled = false;
            NetManager.instance.sendProtoParams(435u, this._currentGoodIcon.itemConfig.goodsId);
        }
        else
        {
            MessageBoxManager.instance.addMes("请检查合成材料！");
        }
    }

    private bool composeNeedGoodsFinished()
    {
        int[][] composeNeed = this._currentGoodIcon.itemConfig.composeNeed;
        for (int i = 0, l = composeNeed.Length; i < l; i++)
        {
            int composeConfigID = composeNeed[i][1];
            int needNum = composeNeed[i][2];
            int hasNum = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(composeConfigID);
            if (hasNum < needNum)
            {
                return false;
            }
        }
        return true;
    }
    #endregion
}
