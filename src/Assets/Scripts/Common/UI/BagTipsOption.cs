/*
 * Holds back goods-gain messages until tips are switched on: once isStartTips runs, the player's
 * stored goods tips are pushed to GainItemManager, and getBagTipState reports whether that has
 * happened.
 */
using System.Collections.Generic;

//背包获得提示: 开启前获得的道具先记下, 开启时一起提示
public class BagTipsOption
{
    private static BagTipsOption _instance;
    public static BagTipsOption instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BagTipsOption();
            }
            return _instance;
        }
    }

    private bool _started;

    public bool getBagTipState()
    {
        return _started;
    }

    public void isStartTips()
    {
        _started = true;
        List<GoodsData> tips = GameData.instance.myPlayer.getAllGoodsTips();
        for (int i = 0; i < tips.Count; i++)
        {
            GainItemManager.instance.addMes(new GainItemManager.GainItem(tips[i].config, tips[i].num));
        }
        // Cleared only after every stored tip is queued, so none is lost and none is queued twice.
        GameData.instance.myPlayer.clearGoodsTips();
    }
}
