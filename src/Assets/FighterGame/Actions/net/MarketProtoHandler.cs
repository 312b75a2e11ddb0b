
/// <summary>
/// Turns market replies into GameData updates, tooltips and events. marketInfo forwards the whole
/// raw message as the "market_info" payload for listeners to read. marketBuyOk raises the same
/// event with a null payload, so listeners get either a message or null. marketMySellInfo rebuilds
/// the player's own listings, and the sell and cancel successes raise their own events.
/// </summary>
public class MarketProtoHandler
{
    public MarketProtoHandler()
    {
    }

    public static void regist()
    {
        NetManager.instance.registProtoCallback(1382u, marketInfo); //寄售行数据分配
        NetManager.instance.registProtoCallback(1390u, marketMySellInfo);  //出售信息
        NetManager.instance.registProtoCallback(1384u, marketBuyOk);  //购买信息
        NetManager.instance.registProtoCallback(1385u, marketBuyError);  //购买失败
        NetManager.instance.registProtoCallback(1387u, marketSellOk);  //出售信息
        NetManager.instance.registProtoCallback(1388u, marketSellError);
        NetManager.instance.registProtoCallback(1392u, marketCancelOk);
        NetManager.instance.registProtoCallback(1393u, marketCancelError);
    }

    static void marketInfo(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("market_info", obj));
    }

    static void marketMySellInfo(DynamicObj obj)
    {
        DynamicObj[] attachs = obj["count"] as DynamicObj[];
        // The list is cleared first so it mirrors only the latest message. An empty count array
        // leaves it empty.
        GameData.instance.myPlayer.MarketData.Clear();

        for (int i = 0; i < attachs.Length; i++)
        {
            // Each listing takes its id, good id, quantity, unit price and end time, in that
            // order.
            GameData.instance.myPlayer.MarketData.Add(new MarketData(System.Convert.ToInt32(attachs[i]["id"]),
                                                                        System.Convert.ToInt32(attachs[i]["goodid"]),
                                                                        System.Convert.ToInt32(attachs[i]["num"]),
                                                                        System.Convert.ToInt32(attachs[i]["single_price"]),
                                                                        System.Convert.ToInt32(attachs[i]["end_time"])));
        }
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("market_my_info", null));
    }

    static void marketBuyOk(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("购买道具成功！");
        // The null payload tells "market_info" listeners that no market data comes with this
        // event.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("market_info", null));
    }

    static void marketBuyError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("物品已售");
    }

    static void marketSellOk(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventBase("market_sell_ok"));
    }

    static void marketSellError(DynamicObj obj)
    {
    }

    static void marketCancelOk(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("market_cancel_ok", null));
    }

    static void marketCancelError(DynamicObj obj)
    {
    }

}
