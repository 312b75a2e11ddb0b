/*
 * Shows the goods of shop 4 as an honour shop, each row with its goods icon, honour cost and
 * exchange button. initComponent must run first: it caches the widgets, takes the row template out
 * of the grid and listens for purchase changes. updateByModle rebuilds the rows. A click checks
 * the player's honour before sending message 753, and a purchase change only refreshes the honour
 * label.
 */
using System.Collections.Generic;
using UnityEngine;

// pre_ui_pk_store: PKUI's honour shop (shop 4): the goods for honour, exchanged with 753
public class PKStoreUI : WindowBase
{
    private UILabel _curHonor;
    private UIScrollView _view;
    private UIGrid _grid;
    private GameObject _itemGrid;

    public override void initComponent()
    {
        base.initComponent();
        _curHonor = _transform.Find("curHonor").GetComponent<UILabel>();
        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _itemGrid = _transform.Find("view/grid/itemGrid").gameObject;
        // The template is moved out of the grid before it is hidden, so clearing the grid's
        // children in updateByModle and close does not also remove the template that each row is
        // cloned from.
        _itemGrid.transform.parent = _transform;
        _itemGrid.SetActive(false);
        addUpdateEvent("shop_goods_bought_change", boughtHandler);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        _curHonor.text = GameData.instance.myPlayer.honor.ToString();
        TransformUtil.destroyAllChild(_grid.transform);
        List<ShopGoodsConfig> gos = GameData.instance.configData.getShopGoodsByShop(4);
        for (int i = 0; i < gos.Count; i++)
        {
            GoodsConfig config = GameData.instance.configData.getGoodsConfigByID(gos[i].goods);
            // A shop row whose goods id has no goods config gets no icon.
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
        _grid.Reposition();
        _view.ResetPosition();
    }

    public override void close()
    {
        base.close();
        TransformUtil.destroyAllChild(_grid.transform);
    }

    private void gicClick(GoodsIcon icon)
    {
        ShopGoodsConfig sg = icon.info as ShopGoodsConfig;
        // Honour equal to the cost is enough: with 100 honour and a cost of 100 the request is
        // sent, but with 99 only the message is shown.
        if (GameData.instance.myPlayer.honor < sg.cost)
        {
            ToolTipManager.instance.showNormalMes("荣誉币不足");
            return;
        }
        NetManager.instance.sendProtoParams(753, 4, sg.id, 1);
    }

    private void boughtHandler(EventBase e)
    {
        _curHonor.text = GameData.instance.myPlayer.honor.ToString();
    }
}
