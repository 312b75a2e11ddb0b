/*
 * Sets UISprite images from configs or ids. Goods, heroes, hero backgrounds and monsters go
 * through loadIcon, which loads their atlas by name and swaps it in when loading completes. Every
 * other icon only changes the sprite name and relies on whatever atlas the sprite already uses.
 * The helpers build sprite names from a prefix and an id.
 */
using UnityEngine;

//图标管理: 按配置设置图标的图集和图片名
public class IconMananger
{
    public const string ITEM_ATLAS = "pre_ui_com_item_icon_atlas";
    public const string HERO_ATLAS = "pre_ui_com_hero_icon_atlas";

    private static IconMananger _instance;
    public static IconMananger instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IconMananger();
            }
            return _instance;
        }
    }

    //加载图集后设置图片
    public void loadIcon(UISprite sp, string atlasName, string spriteName)
    {
        // Set now so the name is in place before any atlas arrives, then set again in the callback
        // after the atlas is swapped.
        sp.spriteName = spriteName;
        ResManager.instance.load(atlasName, (res, param) =>
        {
            GameObject go = res as GameObject;
            // The sprite may be destroyed before the load finishes; Unity's null check then skips
            // it.
            if (go != null && sp != null)
            {
                sp.atlas = go.GetComponent<UIAtlas>();
                sp.spriteName = spriteName;
            }
        });
    }

    //公共图集里的图片
    public void updateCommon(UISprite sp, string spriteName)
    {
        sp.spriteName = spriteName;
    }

    public void updateGoods(UISprite sp, GoodsConfig config)
    {
        loadIcon(sp, ITEM_ATLAS, config.iconId + string.Empty);
    }

    public void updateEquip(UISprite sp, string spriteName)
    {
        updateCommon(sp, spriteName);
    }

    public void updateHero(UISprite sp, HeroConfig config)
    {
        loadIcon(sp, HERO_ATLAS, config.icon + string.Empty);
    }

    //英雄军衔底框
    public void updateHerobg(UISprite sp, HeroMilitaryConfig config)
    {
        // Example: military level 3 gives "bg_3" in the hero atlas.
        loadIcon(sp, HERO_ATLAS, "bg_" + config.lv);
    }

    public void updateWeapon(UISprite sp, WeaponConfig config)
    {
        updateCommon(sp, "weapon_" + config.iconID);
    }

    public void updateSkill(UISprite sp, ActiveSkill skill)
    {
        updateCommon(sp, "skill_" + skill.iconID);
    }

    public void updateSkill(UISprite sp, PassiveSkill skill)
    {
        updateCommon(sp, "skill_" + skill.icon);
    }

    public void updateMonster(UISprite sp, MonsterConfig config)
    {
        // Monster icons share the hero atlas.
        loadIcon(sp, HERO_ATLAS, config.icon + string.Empty);
    }

    public void updateFunnel(UISprite sp, FunnelConfig config)
    {
        updateCommon(sp, "funnel_" + config.id);
    }

    public void updatePlayerFaceIcon(UISprite sp, int face)
    {
        updateCommon(sp, "face_" + face);
    }

    public void updatePlayerFaceIconWithFrame(UISprite sp, int face)
    {
        updateCommon(sp, "face_frame_" + face);
    }

    public void updatePlayerWingIcon(UISprite sp, int wingID)
    {
        updateCommon(sp, "wing_" + wingID);
    }

    public void updateRoleTitle(UISprite sp, int titleIdx)
    {
        updateCommon(sp, "title_" + titleIdx);
    }

    public void updateRoleTitle(UISprite sp, RoleTitleConfig title)
    {
        // Uses the title config's id as the index.
        updateRoleTitle(sp, title.id);
    }

    //奖励类型图标 1金币 2钻石 3历练 8经验 9荣誉 11活跃 12招募币 14绑定钻 15扫荡
    public void setRewardItem(UISprite sp, int type)
    {
        // Example: type 2 gives "reward_item_2".
        updateCommon(sp, "reward_item_" + type);
    }

    /// <summary>
    /// This helper and the next ones call setRewardItem with a fixed type: 1 here, then 2, 14, 9
    /// and 11.
    /// </summary>
    public void setGoldIcon(UISprite sp)
    {
        setRewardItem(sp, 1);
    }

    public void setDiamandIcon(UISprite sp)
    {
        setRewardItem(sp, 2);
    }

    public void setPinkDiamandIcon(UISprite sp)
    {
        setRewardItem(sp, 14);
    }

    public void setHonor(UISprite sp)
    {
        setRewardItem(sp, 9);
    }

    public void setActiveIcon(UISprite sp)
    {
        setRewardItem(sp, 11);
    }
}
