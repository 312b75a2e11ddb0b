/*
 * Handles the shop replies. A goods list rebuilds the buy list of one shop from config lookups. A
 * buy success finds the bought goods and sends it in an event, and a gift buy lowers the remaining
 * count of that gift. Buy failures on both 755 and 765 show the same message box. The refresh
 * handlers have empty bodies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * 商店模块协议
 * */
public class ShopProtoHandler
{
    public ShopProtoHandler()
    {

    }
    public static void regist()
    {
        NetManager.instance.registProtoCallback(752, shopGoodsList);
        NetManager.instance.registProtoCallback(754, shopBuyOk);
        NetManager.instance.registProtoCallback(755, shopBuyError);
        NetManager.instance.registProtoCallback(757, shopRefreshOk);
        NetManager.instance.registProtoCallback(758, shopRefreshError);
        NetManager.instance.registProtoCallback(764, giftBuyOk);
        NetManager.instance.registProtoCallback(765, shopBuyError);
    }
    /// <summary>
    /// 商品列表
    /// </summary>
    /// <param name="obj"></param>
    public static void shopGoodsList(DynamicObj obj)
    {
        int shopId = Convert.ToInt32(obj["shopid"]);
        // The shop's refresh count is stored on the player, not per shop.
        GameData.instance.myPlayer.shopRefreshTimes = Convert.ToInt32(obj["refresh_num"]);
        List<PlayerShopData.PlayerShopBuyData> shopList = GameData.instance.myPlayer.shopData.getShopBuyData(shopId);
        PlayerShopData.PlayerShopBuyData temp = null;
        // The list returned for this shop is cleared and then refilled, so entries from the
        // previous reply are dropped.
        shopList.Clear();

        DynamicObj[] dataAr = obj["count"] as DynamicObj[];


        for (int i = 0; i < dataAr.Length; i++)
        {
            int id = Convert.ToInt32(dataAr[i]["id"]);
            int buyState = Convert.ToInt32(dataAr[i]["buy_state"]);

            // Each id is resolved through the goods config. Only the id and buy_state come from
            // the server.
            ShopGoodsConfig goods = GameData.instance.configData.getShopGoods(id);

            temp = new PlayerShopData.PlayerShopBuyData(goods, buyState, 1);

            shopList.Add(temp);
        }
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("shop_goods_list_change", null));
    }

    /// <summary>
    /// 购买成功
    /// </summary>
    /// <param name="obj"></param>
    public static void shopBuyOk(DynamicObj obj)
    {
        int shopId = Convert.ToInt32(obj["shopid"]);
        int goodsId = Convert.ToInt32(obj["id"]);

        List<PlayerShopData.PlayerShopBuyData> shopList = GameData.instance.myPlayer.shopData.getShopBuyData(shopId);
        PlayerShopData.PlayerShopBuyData buyedData = null;
        for (int i = 0; i < shopList.Count; i++)
        {
            // Entries without a goods config are skipped, so the id comparison never dereferences
            // null.
            if (shopList[i].shopGoods == null)
            {
                continue;
            }
            // The loop does not break, so if ids repeat, the last match is sent. If none match,
            // the event carries null.
            if (shopList[i].shopGoods.id == goodsId)
            {
                buyedData = shopList[i];
            }
        }

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("shop_goods_bought_change", buyedData));

        ToolTipManager.instance.showNormalMes("购买道具成功！");
        SoundController.instance.playUI("sound_goods");

    }

    public static void giftBuyOk(DynamicObj obj)
    {
        int id = Convert.ToInt32(obj["giftid"]);

        List<ShopGoodsGiftConfig> shopList = GameData.instance.myPlayer.shopData.curShopGift;
        
        // Every gift with the matching id loses one from buyTime. For example, a buyTime of 3
        // becomes 2.
        for (int i = 0; i < shopList.Count; i++)
        {
            if (shopList[i].id == id)
            {
                shopList[i].buyTime--;
            }
        }       
        
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("shop_gift_bought_change", null));
       
    }

    /// <summary>
    /// Registered for both protocol 755 and protocol 765.
    /// </summary>
    public static void shopBuyError(DynamicObj obj)
    {
        MessageBoxManager.instance.addMes("购买失败！", null, null, null);
    }

    /**
     * 刷新成功
     * */
    public static void shopRefreshOk(DynamicObj obj)
    {
    }
    /**
     * 刷新失败
     * */
    public static void shopRefreshError(DynamicObj obj)
    {
    }
}
