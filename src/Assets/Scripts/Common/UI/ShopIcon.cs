/*
 * Binds one shop cell to its widgets in two modes. UpdateByShopConfig shows a shop item from
 * PlayerShopBuyData and stores it in the public fields. UpdatePay shows a top-up entry and sets
 * none of those fields, nor the cost and count labels. A click on the root object passes this icon
 * to click.
 */
using UnityEngine;

//商店的一个商品或充值项
public class ShopIcon
{
    public delegate void ShopClick(ShopIcon icon);

    public ShopClick click;
    public Transform tform;
    public PlayerShopData.PlayerShopBuyData shopData;
    public ShopGoodsConfig shopConfig;
    public GoodsConfig goodsConfig;

    private UISprite _icon;
    private UILabel _name;
    private UILabel _num;
    private UILabel _price;
    private UISprite _costIcon;
    private UILabel _count;

    public ShopIcon(Transform tf)
    {
        tform = tf;
        _icon = TransformUtil.tryGetCompoent<UISprite>(tf, "icon");
        _name = TransformUtil.tryGetCompoent<UILabel>(tf, "name");
        _num = TransformUtil.tryGetCompoent<UILabel>(tf, "num");
        _price = TransformUtil.tryGetCompoent<UILabel>(tf, "price");
        _costIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "costIcon");
        _count = TransformUtil.tryGetCompoent<UILabel>(tf, "count");
        // Assigns rather than adds, so this replaces any other onClick handler on the root.
        UIEventListener.Get(tf.gameObject).onClick = clickHandler;
    }

    public void UpdateByShopConfig(PlayerShopData.PlayerShopBuyData data)
    {
        shopData = data;
        shopConfig = data.shopGoods;
        goodsConfig = GameData.instance.configData.getGoodsConfigByID(shopConfig.goods);
        if (_icon)
        {
            IconMananger.instance.updateGoods(_icon, goodsConfig);
        }
        if (_name)
        {
            _name.text = goodsConfig.name;
        }
        if (_num)
        {
            // Example: num 5 shows "X5".
            _num.text = "X" + shopConfig.num;
        }
        if (_price)
        {
            _price.text = shopConfig.cost + string.Empty;
        }
        if (_costIcon)
        {
            // costType is a reward type, so 2 picks the "reward_item_2" icon.
            IconMananger.instance.setRewardItem(_costIcon, shopConfig.costType);
        }
        if (_count)
        {
            //超市不限购
            _count.text = shopConfig.shop == 1 ? string.Empty : "剩余" + data.buyCount + "次";
        }
    }

    //充值项
    public void UpdatePay(DiamondAddConfig config)
    {
        if (_icon)
        {
            // Example: icon 3 gives "card3".
            IconMananger.instance.updateCommon(_icon, "card" + config.icon);
        }
        if (_name)
        {
            _name.text = config.name;
        }
        if (_num)
        {
            bool hasBought = GameData.instance.myPlayer.shopData.hasBoughtCard(config.id);
            // Type 1 entries switch to des2 once that card id has been bought; all others show
            // des1.
            _num.text = (config.type == 1 && hasBought) ? config.des2 : config.des1;
        }
        if (_price)
        {
            _price.text = config.cost + string.Empty;
        }
    }

    private void clickHandler(GameObject go)
    {
        if (click != null)
        {
            click(this);
        }
    }
}
