/*
 * Builds the bag window from the player's bag. initComponent takes the item template out of the
 * grid and wires the four detail buttons and four update events. updateByModle clears the
 * selection and rebuilds the list. Each goods change, sale or decomposition rebuilds the whole
 * grid, then looks the selected item up again by server id. Opening a box keeps its config in
 * _openConfig until "goods_open_ok" arrives, and that handler shows the config's rewards.
 */
using UnityEngine;

//背包: 物品列表, 选中物品的详情, 使用(宝箱开启, 经验药水到英雄界面), 出售, 分解, 产出途径
public class BagUI : WindowBase
{
	private UIGrid _grid;
	private GameObject _goodsPre;
	private GameObject _detail;
	private GoodsIcon _detailIcon;
	private GameObject _useBtn;
	private GoodsData _curData;
	private GoodsConfig _openConfig;

	public override void initComponent()
	{
		base.initComponent();
		_grid = _transform.Find("view/grid").GetComponent<UIGrid>();
		_goodsPre = _transform.Find("view/grid/goodsItem").gameObject;
		// The template moves to the window root before it is hidden, so destroyAllChild on the
		// grid in updateList cannot destroy it along with the old items.
		_goodsPre.transform.parent = _transform;
		_goodsPre.SetActive(false);
		_detail = _transform.Find("detail").gameObject;
		_detailIcon = new GoodsIcon(_detail.transform);
		_useBtn = _detail.transform.Find("useBtn").gameObject;
		EventDelegate.Add(_useBtn.GetComponent<UIButton>().onClick, useHandler);
		EventDelegate.Add(_detail.transform.Find("sellBtn").GetComponent<UIButton>().onClick, sellHandler);
		EventDelegate.Add(_detail.transform.Find("splitBtn").GetComponent<UIButton>().onClick, splitHandler);
		EventDelegate.Add(_detail.transform.Find("gotBtn").GetComponent<UIButton>().onClick, gotHandler);

		addUpdateEvent("goods_data_change", goodsChangeHandler);
		addUpdateEvent("goods_open_ok", openOkHandler);
		addUpdateEvent("goods_sell_secceed", goodsChangeHandler);
		addUpdateEvent("goods_split_secceed", goodsChangeHandler);
	}

	public override void updateByModle(object initData)
	{
		base.updateByModle(initData);
		_curData = null;
		updateList();
	}

	private void updateList()
	{
		TransformUtil.destroyAllChild(_grid.transform);
		GoodsData[] goods = GameData.instance.myPlayer.bag.getAllGoods();
		for (int i = 0; i < goods.Length; i++)
		{
			GameObject item = NGUITools.AddChild(_grid.gameObject, _goodsPre);
			// Each item is named by its server id, which makes it easy to tell items apart in the
			// grid.
			item.name = goods[i].serverId.ToString();
			item.SetActive(true);
			GoodsIcon icon = new GoodsIcon(item.transform);
			icon.updateByData(goods[i]);
			icon.addBtnHandler(item, selectHandler);
		}
		_grid.repositionNow = true;
		if (_curData != null)
		{
			// The old GoodsData is replaced after every rebuild, so the detail panel shows the
			// bag's current entry for that server id.
			_curData = GameData.instance.myPlayer.bag.getGoodsDataByID(_curData.serverId);
		}
		updateDetail();
	}

	private void selectHandler(GoodsIcon icon)
	{
		_curData = icon.itemData;
		updateDetail();
	}

	private void updateDetail()
	{
		_detail.SetActive(_curData != null);
		if (_curData == null)
		{
			return;
		}
		_detailIcon.updateByData(_curData);
		// Only boxes (a non-empty reward) and experience items (addExp above zero) show the use
		// button; useHandler splits on the same two cases.
		_useBtn.SetActive(_curData.config.reward.Length > 0 || _curData.config.addExp > 0);
	}

	private void useHandler()
	{
		if (_curData.config.reward.Length > 0)
		{
			//开宝箱: 奖励由goods_tips显示
			_openConfig = _curData.config;
			GainItemManager.instance.mode = GainItemManager.MODE_DISABLE;
			NetManager.instance.sendProtoParams(ProtoSendID.MSG_GOOD_OPEN_BOX, _curData.serverId, 1);
		}
		else
		{
			//经验药水在英雄界面使用
			UIManager.instance.closeWindow(windowName);
			UIUtil.openUI("pre_ui_hero_main");
		}
	}

	private void sellHandler()
	{
		NetManager.instance.sendProtoParams(ProtoSendID.MSG_GOOD_SELL, _curData.serverId, 1);
	}

	private void splitHandler()
	{
		NetManager.instance.sendProtoParams(ProtoSendID.MSG_GOOD_DECOMPOSE, _curData.serverId, 1);
	}

	private void gotHandler()
	{
		UIManager.instance.loadWindow("pre_ui_bag_item_detail", _curData);
	}

	private void goodsChangeHandler(EventBase e)
	{
		updateList();
	}

	private void openOkHandler(EventBase e)
	{
		if (_openConfig != null)
		{
			// The tips window gets the reward table from the box's config, not values read from
			// the server's answer.
			UIManager.instance.loadWindow("pre_ui_goods_tips", _openConfig.reward);
			_openConfig = null;
		}
	}
}
