/*
 * Shows a sweep result: the experience passed in as model data, the gold from the pending dungeon
 * reward, and one icon per rewarded item. Items whose config type is 6 go to the experience grid
 * and all others to the goods grid. The reward is read from DungeonSceneMan, then cleared, and the
 * sweep controller is stopped. An update without a reward therefore leaves the earlier grids and
 * gold text as they were. Closing sets the gain item manager's mode.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// @function:战斗-扫荡结果界面
/// </summary>		  
public class FightSweepResultUI : WindowBase
{
    UIGrid _expGrid;
    UIGrid _goodsGrid;
    UILabel _exp;
    UILabel _money;
    GameObject _goodsObj;

    public FightSweepResultUI()
    {

    }

    public override void initComponent()
    {
        base.initComponent();
        _expGrid = _transform.Find("expView/expGrid").GetComponent<UIGrid>();
        _goodsGrid = _transform.Find("goodsView/goodsGrid").GetComponent<UIGrid>();
        _exp = _transform.Find("exp").GetComponent<UILabel>();
        _money = _transform.Find("money").GetComponent<UILabel>();
        // The item template sits inside the goods grid in the prefab. Moving it to the window root
        // and hiding it keeps it out of destroyAllChild and the grid layout, so it can be cloned
        // again on every refresh.
        _goodsObj = _goodsGrid.transform.Find("goodsItems").gameObject;
        _goodsObj.transform.parent = _transform;
        _goodsObj.SetActive(false);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // 模型数据是经验
        _exp.text = ConvertTry.toInt32(initData).ToString();

        DungeonRewardData dungeonReward = DungeonSceneMan.instance.rewardData;
        if (dungeonReward != null) 
        {
            getRewardData(dungeonReward);  
        }

        // The reward is cleared whether or not it existed, so a later result window does not show
        // the same reward again.
        DungeonSceneMan.instance.rewardData = null;
        WipeDungeonController.instance.stop(); 
    }

    private void getRewardData(DungeonRewardData reward)
    {
        // Both grids are emptied first, so icons from an earlier sweep do not pile up.
        TransformUtil.destroyAllChild(_expGrid.transform); 
        TransformUtil.destroyAllChild(_goodsGrid.transform);

        List<GoodsChangeData> goods = new List<GoodsChangeData>(); 
        GoodsChangeData change = null;

        // 获得的金币
        _money.text = reward.goldReward.ToString();

        // 获得的物品
        if (reward.goodInfos != null) 
        { 
            for (int i = 0; i < reward.goodInfos.Count; i++)
            {
                change = reward.goodInfos[i];
                switch (change.config.type) 
                { 
                    case 6: // 经验
                        CreateGoods(_expGrid, _goodsObj, change); 
                        break; 

                    default: // 其他物品
                        CreateGoods(_goodsGrid, _goodsObj, change);
                        break; 
                } 
            } 
        }
    }

    private void CreateGoods(UIGrid parent, GameObject child, GoodsChangeData data)
    {
        // AddChild clones the inactive template, so the clone has to be activated below.
        GameObject go = NGUITools.AddChild(parent.gameObject, child);
        // Clones are named by goods id, so repeated goods share a name.
        go.name = string.Empty + data.config.goodsId;
        go.SetActive(true);
        GoodsIcon goodIcon = new GoodsIcon(go.transform);
        goodIcon.updateByConfig(data.config);
        goodIcon.itemNum.text = string.Empty + data.changeNum; 
        // This asks the grid to lay out again on its next update rather than placing each icon by
        // hand.
        parent.repositionNow = true;
    }

    public override void close()
    {
        base.close();

        //角色获得物品
        GainItemManager.instance.mode = 2;
    }
}
