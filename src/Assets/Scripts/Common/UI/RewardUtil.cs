/*
 * Fills a GoodsIcon for a reward given as a type and an id.
 */
using UnityEngine;

//奖励图标
public class RewardUtil
{
    //道具按配置显示, 其他奖励类型显示对应图标
    public static void updateIconByIDAndType(GoodsIcon icon, int id, RewardType type)
    {
        // Goods use the icon's own config display and stop here.
        if (type == RewardType.Goods)
        {
            icon.updateByConfig(GameData.instance.configData.getGoodsConfigByID(id));
            return;
        }
        object config = null;
        // Types 6 and 7 have no RewardType member and load hero and weapon configs; every other
        // type passes a null config.
        if ((int)type == 6)
        {
            config = GameData.instance.configData.getHeroConfigByConfigID(id);
        }
        else if ((int)type == 7)
        {
            config = GameData.instance.configData.getWeaponConfigByID(id);
        }
        if (icon._itemIcon)
        {
            AwardsIcon.updateIcon((int)type, icon._itemIcon, config);
        }
        //名字是奖励的名字, 没有道具的价格和说明(图标复用时不留上一个道具的)
        AwardsIcon.updateIconAll(new int[] { (int)type, id, 0 }, null, icon._itemName, null);
        // Cleared by child name, skipping any label that is absent.
        foreach (string label in new string[] { "itemPrice", "itemDes" })
        {
            UILabel text = icon.transform.tryGetCompoent<UILabel>(label);
            if (text) text.text = string.Empty;
        }
    }
}
