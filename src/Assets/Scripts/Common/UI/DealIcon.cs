/*
 * Binds one consignment row of the market list to its widgets. The constructor looks up optional
 * child widgets and the trade button. UpdateByData fills them from a MarketData and its goods
 * config. A button click hands this row back through dealClick, so the owner can read _itemData.
 */
using UnityEngine;

//交易行的一条寄售
public class DealIcon
{
    public delegate void DealClick(DealIcon icon);

    public DealClick dealClick;
    public MarketData _itemData;

    private Transform _tform;
    private UISprite _bg;
    private UISprite _icon;
    private UILabel _name;
    private UILabel _num;
    private UILabel _price;

    public DealIcon(Transform tform)
    {
        _tform = tform;
        // Each child is optional; every later use checks for null first.
        _bg = TransformUtil.tryGetCompoent<UISprite>(tform, "bg");
        _icon = TransformUtil.tryGetCompoent<UISprite>(tform, "icon");
        _name = TransformUtil.tryGetCompoent<UILabel>(tform, "name");
        _num = TransformUtil.tryGetCompoent<UILabel>(tform, "num");
        _price = TransformUtil.tryGetCompoent<UILabel>(tform, "price");
        UIButton btn = TransformUtil.tryGetCompoent<UIButton>(tform, "dealBtn");
        if (btn != null)
        {
            EventDelegate.Add(btn.onClick, btnClick);
        }
    }

    //隔行显示底图
    public void bgSetActive(bool active)
    {
        if (_bg)
        {
            NGUITools.SetActive(_bg.gameObject, active);
        }
    }

    public void UpdateByData(MarketData data)
    {
        _itemData = data;
        // The goods config is looked up by the record's goodsId; the icon image arrives after
        // IconMananger loads the item atlas.
        GoodsConfig config = GameData.instance.configData.getGoodsConfigByID(data.goodsId);
        if (_icon)
        {
            IconMananger.instance.updateGoods(_icon, config);
        }
        if (_name)
        {
            _name.text = config.name;
            _name.color = UIUtil.changeColor(config.quality);
        }
        if (_num)
        {
            _num.text = data.num + string.Empty;
        }
        if (_price)
        {
            _price.text = data.sumPrice + string.Empty;
        }
    }

    private void btnClick()
    {
        if (dealClick != null)
        {
            dealClick(this);
        }
    }
}
