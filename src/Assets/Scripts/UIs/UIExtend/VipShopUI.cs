/*
 * Shop window with tabs, a VIP progress header, a VIP privileges page and a purchase confirmation
 * box. updateByModle picks a tab, then refreshes the VIP info. Tab 0 redirects to tab 1. Tab 1
 * asks the server for gift goods and fills the grid when the list-change event arrives. Tab 2
 * builds its goods from local config. Clicking an item opens the request box, where add and sub
 * keep _calcCount between 1 and _maxCount before ok sends the purchase. _currType tells these
 * paths which shop is showing. _calcNum, _vipCount and _currVipPage tie the VIP page position to
 * the slider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;


public class VipShopUI:WindowBase
{
    private UIToggle[] _tabs;
    private GameObject _vip;
    private UIButton _vipBtn;

    private UIScrollView _view;
    private UIGrid _grid;
    private GameObject _payPre;
    private GameObject _giftPre;
    private GameObject _goodsPre;
    private UILabel _currVip;
    private UILabel _nextVip;
    private UILabel _needMoney;
    private UILabel _proBarValue;
    private UIProgressBar _proBar;

    private GameObject _requestBox;
    private UIButton _addBtn;
    private UIButton _subBtn;
    private UIButton _okBtn;
    private UIButton _cancelBtn;

    private UILabel _rbPrice;
    private UILabel _rbNum;
    private UILabel _rbName;
    private UISprite _rbIcon;
    private UILabel _rbCount;
    /// <summary>
    /// Upper bound for _calcCount, set by InitialRequestBox each time the box opens.
    /// </summary>
    private int _maxCount;
    /// <summary>
    /// Quantity chosen in the request box. It is reset to 1 when the box opens, and shopGoodsBought
    /// subtracts it from the bought item's remaining count.
    /// </summary>
    private int _calcCount=1;

    /// <summary>
    /// Shop type on display: 2 for tab 1 and 1 for tab 2. It is sent with purchase requests and
    /// used to read buy data.
    /// </summary>
    private int _currType;


    private GameObject _vipPage;
    private UISlider _vipProgressBar;
    private UIButton _vipPageClose;
    private UIScrollView _vipView;
    private GameObject _vipItem;
    private UIGrid _vipGrid;

    private UICenterOnChild _centerFix;

    private UIButton _leftBtn;
    private UIButton _rightBtn;

    /// <summary>
    /// Number of VIP configs, set when the VIP page is first built.
    /// </summary>
    private float _vipCount;
    /// <summary>
    /// Slider step between neighbouring VIP pages, 1 / (_vipCount - 1). For example, 5 configs give
    /// 0.25.
    /// </summary>
    private float _calcNum;
    /// <summary>
    /// Zero-based index of the centred VIP page, stored as a float.
    /// </summary>
    private float _currVipPage;

    private List<ShopIcon> _listIcon;
    /// <summary>
    /// The item whose purchase box is open. The add, sub and ok branches of btnHandler read it.
    /// </summary>
    private ShopIcon _currVipIcon;

    private VIPRightConfig _nextVipConfig;

    public override void initComponent()
    {
        base.initComponent();
        
        _vipPage = _transform.Find("VipPage").gameObject;
        _vipPage.SetActive(false);

        _vipPageClose = _vipPage.transform.Find("closeBtn").GetComponent<UIButton>();

        _vipItem = _vipPage.transform.Find("vipItem").gameObject;
        _vipItem.SetActive(false);

        _vipView = _vipPage.transform.Find("view").GetComponent<UIScrollView>();

        _vipGrid = _vipPage.transform.Find("view/vipGrid").GetComponent<UIGrid>();

        _centerFix = _vipGrid.transform.GetComponent<UICenterOnChild>();
        // When centring ends, vipShowFinish works out the page index again from the slider value.
        _centerFix.onFinished = vipShowFinish;

        _leftBtn = _vipPage.transform.Find("leftBtn").GetComponent<UIButton>();
        _rightBtn = _vipPage.transform.Find("rightBtn").GetComponent<UIButton>();

        _vipProgressBar = _vipPage.transform.Find("progressBar").GetComponent<UISlider>();


        _vip = _transform.Find("vip").gameObject;

        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _payPre = _transform.Find("payPre").gameObject;
        _payPre.SetActive(false);

        _giftPre = _transform.Find("giftPre").gameObject;
        _giftPre.SetActive(false);

        _goodsPre = _transform.Find("goodsPre").gameObject;
        _goodsPre.SetActive(false);


        _requestBox = _transform.Find("requestBox").gameObject;
        _addBtn = _requestBox.transform.Find("addBtn").GetComponent<UIButton>();
        _subBtn = _requestBox.transform.Find("subBtn").GetComponent<UIButton>();
        _okBtn = _requestBox.transform.Find("okBtn").GetComponent<UIButton>();
        _cancelBtn = _requestBox.transform.Find("cancelBtn").GetComponent<UIButton>();

        _rbPrice = _requestBox.transform.Find("price").GetComponent<UILabel>();
        _rbNum = _requestBox.transform.Find("num").GetComponent<UILabel>();
        _rbName = _requestBox.transform.Find("name").GetComponent<UILabel>();
        _rbIcon = _requestBox.transform.Find("icon").GetComponent<UISprite>();
        _rbCount = _requestBox.transform.Find("count").GetComponent<UILabel>();


        _currVip = _vip.transform.Find("currVip").GetComponent<UILabel>();
        _nextVip = _vip.transform.Find("nextVip").GetComponent<UILabel>();
        _needMoney = _vip.transform.Find("cost").GetComponent<UILabel>();
        _proBar = _vip.transform.Find("proBar").GetComponent<UIProgressBar>();
        _proBarValue = _vip.transform.Find("proBarValue").GetComponent<UILabel>();
        _vipBtn = _vip.transform.Find("vipBtn").GetComponent<UIButton>();


        // Toggles are collected by name prefix under "tab". Their array order gives the indexes
        // that selectPage switches on.
        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("tab"), "tab");
        _listIcon = new List<ShopIcon>();

        _tabs[0].value = false;

        if (_tabs != null)
        {
            foreach (UIToggle t in _tabs)
            {
                // onChange fires when a toggle turns on and when it turns off. tabChangeHandler
                // ignores the off case.
                EventDelegate.Add(t.onChange, tabChangeHandler);
            }
        }

        // A list change refills the gift grid. A purchase refreshes the bought item's icon.
        addUpdateEvent("shop_goods_list_change", this.shopGoodsHandler);
        addUpdateEvent("shop_goods_bought_change", this.shopGoodsBought);

        addUpdateEvent("vip_reward_ok", vipRewardOk);
       

        #region button

        EventDelegate.Add(_vipPageClose.onClick, btnHandler);
        EventDelegate.Add(_addBtn.onClick, this.btnHandler);
        EventDelegate.Add(_subBtn.onClick, this.btnHandler);
        EventDelegate.Add(_okBtn.onClick, this.btnHandler);
        EventDelegate.Add(_cancelBtn.onClick, this.btnHandler);
        EventDelegate.Add(_vipBtn.onClick, btnHandler);

        EventDelegate.Add(_leftBtn.onClick, btnHandler);
        EventDelegate.Add(_rightBtn.onClick, btnHandler);

        #endregion
    }
  
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);


        object[] initArg = initData as object[];

        // Tab 1 is the default when initData is not an object array.
        int currSelect = 1;

        if (initArg != null)
        {
            currSelect = (int)initArg[0];
        }

        // If the toggle is already on, setting it true again raises no change, so the page is
        // loaded directly. Otherwise turning it on fires tabChangeHandler, which calls selectPage.
        if (_tabs[currSelect].value)
        {
            selectPage(currSelect);
        }
        else
        {
            _tabs[currSelect].value = true;
        }


        InitialVipInfo();

    }

    /// <summary>
    /// tab切换事件  
    /// </summary>
    private void tabChangeHandler()
    {
        if (!UIToggle.current.value)
        {
            return;
        }

        // The page index is the position of the toggle that raised the event within _tabs.
        int index = CollectionUtil.getIndexOfInArray(_tabs,UIToggle.current);

        selectPage(index);
    }

    public void selectPage(int pageIndex)
    {
        switch (pageIndex)
        {
            case 0:

                // Tab 0 has no page of its own. Turning on tab 1 reaches selectPage(1) through
                // that toggle's onChange.
                _tabs[1].value = true;

                break;
            case 1:

                _currType = 2;

                // Gift goods come from the server. The grid is filled later in shopGoodsHandler.
                sendProto(2);


                break;
            case 2:


                _currType = 1;

                // Goods for type 1 are built locally, without a request.
                getShopGoodsByConfig(1);


                break;

        }
    }

    private void getShopGoodsByConfig(int type)
    {
        List<ShopGoodsConfig> shopConfig = GameData.instance.configData.getShopGoodsByShop(type);

        List<PlayerShopData.PlayerShopBuyData> shopData = GameData.instance.myPlayer.shopData.getShopBuyData(type);

        PlayerShopData.PlayerShopBuyData shopBuyData = null;

        // The player's buy list for this type is emptied and refilled with one entry per config
        // row, each passing the row's num.
        shopData.Clear();

        for (int i = 0; i < shopConfig.Count; i++)
        {
            shopBuyData = new PlayerShopData.PlayerShopBuyData(shopConfig[i],0, shopConfig[i].num);

            shopData.Add(shopBuyData);
        }
        
        
        CreateGoodsCount(shopData);
    }

    

    #region vip处理
    
    private void InitialVipInfo()
    {
        _currVip.text = "VIP" + GameData.instance.myPlayer.vipData.vipLv;

        // This is null when no config exists for the next level.
        _nextVipConfig = GameData.instance.configData.getVipRightConfigBylv(GameData.instance.myPlayer.vipData.vipLv + 1);

        if (_nextVipConfig != null)
        {
            _proBarValue.text = GameData.instance.myPlayer.vipData.exp + "/" + _nextVipConfig.exp;

            // Example: exp 300 against a next-level need of 500 shows "300/500" and a cost of 200,
            // and sets the bar to 0.6.
            _needMoney.text = "" + (_nextVipConfig.exp - GameData.instance.myPlayer.vipData.exp);

            _proBar.value = (float)GameData.instance.myPlayer.vipData.exp / (float)_nextVipConfig.exp;

            _nextVip.text = "VIP" + _nextVipConfig.lv;
        }
        else
        {
            // The current level's config is shown as full. _nextVipConfig is reassigned here, so
            // the checks below see it as non-null whenever this config exists.
            _nextVipConfig = GameData.instance.configData.getVipRightConfigBylv(GameData.instance.myPlayer.vipData.vipLv);

            _proBarValue.text = _nextVipConfig.exp + "/" + _nextVipConfig.exp;

            _proBar.value = 1;
        }

        _nextVip.gameObject.SetActive(_nextVipConfig!=null);
        _needMoney.gameObject.SetActive(_nextVipConfig != null);

        // The same coroutine also runs when the VIP button opens the privileges page.
        StartCoroutine(showVipPower());
    }

    private void InitialPay()
    {
        // Rebuilds the grid from diamond top-up configs using the pay template, naming each child
        // by config id.
        TransformUtil.destroyAllChild(_grid.transform);

        _listIcon.Clear();

        DiamondAddConfig[] configs = GameData.instance.configData.getDiamondAdds();

        GameObject child = null;

        for (int i = 0; i < configs.Length; i++)
        {
            child = NGUITools.AddChild(_grid.gameObject, _payPre);
            child.name = configs[i].id + "";
            child.SetActive(true);

            ShopIcon t = new ShopIcon(child.transform);

            t.UpdatePay(configs[i]);

            _listIcon.Add(t);
        }

        _grid.repositionNow = true;

        _view.ResetPosition();
    }

    private void sendProto(int shopType)
    {
        NetManager.instance.sendProtoParams((int)ProtoGC.GC_SHOP_GOODS_llIST, shopType);
    }

    private void shopGoodsHandler(EventBase e)
    {
        // Buy data is read for the current shop, but only type 2 rebuilds the grid here.
        List<PlayerShopData.PlayerShopBuyData> datas=GameData.instance.myPlayer.shopData.getShopBuyData(_currType);

        // 目前只用于礼包界面打开
        if (_currType == 2)
        {
            CreateGiftCount(datas);
        }
    }

   
    private void shopGoodsBought(EventBase e)
    {
        // objParams should be the bought PlayerShopBuyData. Icons are matched to it by reference
        // below.
        object data = (e as EventSimpleParam).objParams;

        PlayerShopData.PlayerShopBuyData shopData = null;

        if (data != null)
        {
            shopData = data as PlayerShopData.PlayerShopBuyData;
        }


        // 购买减少次数处理
        if (shopData.buyCount > 0)
        {
            // Only positive counts are reduced, by the quantity chosen in the box. For example, 5
            // left with 2 bought leaves 3.
            shopData.buyCount -= _calcCount;
        }

        for (int i = 0; i < _listIcon.Count; i++)
        {
            if (_listIcon[i].shopData == shopData)
            {
                // Only the first icon holding this same data object is refreshed.
                _listIcon[i].UpdateByShopConfig(shopData);
                break;
            }
        }

    }

    private void vipRewardOk(EventBase e)
    {
    }

    #endregion

    #region 商品内容处理

    /// <summary>
    /// 生成礼包界面内容
    /// </summary>
    /// <param name="buyData"></param>
    private void CreateGiftCount(List<PlayerShopData.PlayerShopBuyData> buyData)
    {
        // The gift page uses the _goodsPre template.
        CreateItemsInfo(buyData, _goodsPre);
    }


    /// <summary>
    /// 生成商品界面内容
    /// </summary>
    /// <param name="buyData"></param>
    private void CreateGoodsCount(List<PlayerShopData.PlayerShopBuyData> buyData)
    {
        // The goods page uses the _giftPre template.
        CreateItemsInfo(buyData, _giftPre);
    }

     /// <summary>
    /// 生成商品界面内容
    /// </summary>
    /// <param name="buyData"></param>
    private void CreateItemsInfo(List<PlayerShopData.PlayerShopBuyData> buyData,GameObject child)
    {
        // Old children and icons are dropped first. Then one child is added per entry with
        // non-null shopGoods, named by goods id; the purchase request later sends that name.
        TransformUtil.destroyAllChild(_grid.transform);

        _listIcon.Clear();

        GameObject obj = null;

        for (int i = 0; i < buyData.Count; i++)
        {
            if (buyData[i].shopGoods == null)
            {
                continue;
            }
            obj = NGUITools.AddChild(_grid.gameObject, child);
            obj.name = buyData[i].shopGoods.id + "";

            obj.SetActive(true);

            ShopIcon icon = new ShopIcon(obj.transform);

            icon.click = buyGiftClick;

            icon.UpdateByShopConfig(buyData[i]);

            _listIcon.Add(icon);
        }

        // repositionNow lays out the new children, and ResetPosition scrolls the view back to its
        // start.
        _grid.repositionNow = true;

        _view.ResetPosition();

    }


    #endregion

    #region 处理点击功能


    /// <summary>
    /// 按钮点击事件
    /// </summary>
    private void btnHandler()
    {
        if (UIButton.current == _addBtn)
        {
            _calcCount += 1;

            // Clamped to _maxCount. With a max of 3, pressing add at 3 stays at 3.
            if (_maxCount < _calcCount)
            {
                _calcCount = _maxCount;
            }

            updateBuyCount(_calcCount, _currVipIcon.shopConfig.cost);
        }

        if (UIButton.current == _subBtn)
        {
            _calcCount -= 1;

            // Never below 1, so the price shown is at least one unit's cost.
            if (_calcCount < 1)
            {
                _calcCount = 1;
            }

            updateBuyCount(_calcCount, _currVipIcon.shopConfig.cost);
        }


        if (UIButton.current == _okBtn)
        {
            // The daily limit is checked only when the item's shop is not 1.
            if (_currVipIcon.shopData.buyCount <= 0 && _currVipIcon.shopConfig.shop!=1)
            {
                ToolTipManager.instance.showNormalMes("今日购买次数已达上限！");
                return;
            }

            //消息发送
            if (PlayerShopData.getWorthCost(_currVipIcon.shopConfig.costType, (_currVipIcon.shopConfig.cost * _calcCount)))
            {
                ToolTipManager.instance.showNormalMes(PlayerShopData.getWorthDes(_currVipIcon.shopConfig.costType) + "不足");
                return;
            }

            // Sends the shop type, the icon object's name (the goods id) and the quantity. The box
            // closes without waiting for the reply, and the count update arrives through
            // "shop_goods_bought_change".
            NetManager.instance.sendProtoParams((int)ProtoGC.GC_SHOP_GOODS_BUY, _currType, _currVipIcon.tform.name, _calcCount);

            _requestBox.SetActive(false);
        }

        if (UIButton.current == _cancelBtn)
        {
            _requestBox.SetActive(false);
        }

        if (UIButton.current == _vipPageClose)
        {
            _vipPage.SetActive(false);
        }

        if (UIButton.current == _vipBtn)
        {
            _vipPage.SetActive(true);

            StartCoroutine(showVipPower());
        }

        if (UIButton.current == _leftBtn)
        {
            // The page stays at 0 or above. The slider moves to page × step, then Recenter centres
            // the grid.
            if (_currVipPage > 0)
            {
                _currVipPage -= 1;
            }
            else
            {
                _currVipPage = 0;
            }

            _vipProgressBar.value = _calcNum * _currVipPage;

            _centerFix.Recenter();
        }

        if (UIButton.current == _rightBtn)
        {
            // The page stays at or below _vipCount - 1. With 5 configs, page 2 sets the slider to
            // 0.5.
            if (_currVipPage < _vipCount -1)
            {
                _currVipPage += 1;
            }
            else
            {
                _currVipPage = _vipCount-1;
            }


            _vipProgressBar.value = _calcNum * _currVipPage;

            _centerFix.Recenter();
        }

    }

    private IEnumerator showVipPower()
    {
        // The first call builds one item per VIP config. Later calls only show the reward button
        // again for the current level while isGot is 0.
        if (_vipGrid.transform.childCount <= 0)
        {
            GameObject obj = null;

            VIPRightConfig[] config=GameData.instance.configData.getAllVipRightConfig();

            _vipCount = config.Length;

            UIButton btn = null;

            for (int i = 0; i < config.Length; i++)
            {
                obj = NGUITools.AddChild(_vipGrid.gameObject, _vipItem);

                obj.name = "vip" + config[i].lv;

                obj.SetActive(true);
                btn = obj.transform.Find("okBtn").GetComponent<UIButton>();


                EventDelegate.Add(btn.onClick, vipGetRewardHandler);


                // The reward button is shown only on the item matching the player's level, and
                // only while isGot is at most 0.
                if (GameData.instance.myPlayer.vipData.vipLv == config[i].lv && GameData.instance.myPlayer.vipData.isGot <= 0)
                {
                    btn.gameObject.SetActive(true);
                }
                else
                {
                    btn.gameObject.SetActive(false);
                }


                obj.transform.Find("vipLv").GetComponent<UILabel>().text = "VIP " + config[i].lv;
                obj.transform.Find("power").GetComponent<UILabel>().text = getVipPowerDesc(config[i]);
            }
            // Waits one frame after adding the children before asking the grid to lay them out.
            yield return 0;
            _vipGrid.repositionNow = true;
           
        }
        else
        {
            if (GameData.instance.myPlayer.vipData.isGot == 0)
            {
                Transform tf = _vipGrid.transform.Find("vip" + GameData.instance.myPlayer.vipData.vipLv);

                if (tf != null)
                {
                    tf.Find("okBtn").gameObject.SetActive(true);
                }
            }
        }

        yield return 0;

        // The step depends on _vipCount, which is set only when the page is built.
        _calcNum = 1.0f / (_vipCount - 1);

        yield return 0;

        if (GameData.instance.myPlayer.vipData.vipLv > 0)
        {
            // Level L maps to page L - 1. For example, level 3 with step 0.25 gives 0.5. Levels 0
            // and 1 both give 0.
            _vipProgressBar.value = _calcNum * (GameData.instance.myPlayer.vipData.vipLv-1);
        }
        else
        {
            _vipProgressBar.value = 0;
        }

    }

    private void vipGetRewardHandler()
    {
        // The clicked button is hidden at once. showVipPower shows it again only while isGot is 0.
        GainItemManager.instance.mode = 3;

        (UIButton.current as UIButton).gameObject.SetActive(false);

        NetManager.instance.sendProtoParams((int)ProtoGC.GC_RECEIVE_VIP_REWARD);
    }

    private void vipShowFinish()
    {
        // This reverses the page mapping. A slider at 0.5 with step 0.25 rounds to page 2.
        _currVipPage = Mathf.RoundToInt(_vipProgressBar.value / _calcNum);
    }

    private string getVipPowerDesc(VIPRightConfig vip)
    {
        string desc = string.Empty;

        if (vip != null)
        {
            VIPRightTemplateConfig temp = null;

            for (int i = 0; i < vip.xType.Length; i++)
            {
                temp=GameData.instance.configData.getVipRightTemplateByIndex(vip.xType[i][0]);

                if (temp != null)
                {
                    // Each xType entry is [template index, value]. Every '#' in the template is
                    // replaced by the value, one line per entry, so "x#" with 10 becomes "x10".
                    desc += Regex.Replace(temp.template, @"\#", vip.xType[i][1] + "") + "\n";
                }
            }
        }

        return desc;
    }

    
    private void buyGiftClick(ShopIcon icon)
    {

        // Shop types 1 and 2 open the same box. Any other type does nothing.
        if (_currType == 1)
        {
            _requestBox.SetActive(true);

            InitialRequestBox(icon);
        }
        else
        {

            if (_currType == 2)
            {
                _requestBox.SetActive(true);

                InitialRequestBox(icon);
            }
        }

    }

    #endregion

    #region 确认购买处理

    /// <summary>
    /// 确认购买界面处理
    /// </summary>
    private void InitialRequestBox(ShopIcon icon)
    {
        _calcCount = 1;

        _currVipIcon = icon;

        _rbName.text = icon.goodsConfig.name;

        IconMananger.instance.updateGoods(_rbIcon, icon.goodsConfig);
        _rbNum.text = "" + GameData.instance.myPlayer.bag.getGoodsNumByConfigID(icon.goodsConfig.goodsId);

        _rbCount.text = _calcCount + "";

        _rbPrice.text = "" + icon.shopConfig.cost;

        // 当商店为超市时,不限制购买数量
        if (icon.shopConfig.shop == 1)
        {
            // Shop 1 allows up to 99. Elsewhere the cap is the remaining buyCount, or 1 when none
            // is left; ok then rejects the purchase through the limit check.
            _maxCount = 99;
        }
        else
        {
            _maxCount = icon.shopData.buyCount > 0 ? icon.shopData.buyCount : 1;
        }

    }


    private void updateBuyCount(int count,int price)
    {
        _rbCount.text = "" + count;
        // The price label shows the total, for example 3 × 20 = 60.
        _rbPrice.text = ""+count * price;
    }

    #endregion
}
