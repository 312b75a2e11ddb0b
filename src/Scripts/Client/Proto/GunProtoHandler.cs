/*
 * Handles weapon (gun) responses: regist binds proto ids to static handlers that update the
 * player's owned weapons, equipped weapon and gun stats on GameData.instance.myPlayer, then notify
 * the UI through MvcEventDispatcher, tooltips and UI sounds. gunInfo loads the owned weapons from
 * a full list, gunActive adds one weapon, and gunEquipOk and strengOK act on slot 0 of
 * role.weapons and on the gun level. gunActive reads GainItemManager.isActiveHero, and
 * HeroProtoHandler.heroActive resets that flag to false.
 */
using System;
public class GunProtoHandler
{
    public static void regist()
    {
        NetManager.instance.registProtoCallback(302u, new NetManager.HandlProtoDelegate(gunInfo));
        NetManager.instance.registProtoCallback(305u, new NetManager.HandlProtoDelegate(strengFail));
        NetManager.instance.registProtoCallback(306u, new NetManager.HandlProtoDelegate(strengOK));
        NetManager.instance.registProtoCallback(303u, new NetManager.HandlProtoDelegate(gunActive));

        NetManager.instance.registProtoCallback(308u, new NetManager.HandlProtoDelegate(gunEquipOk));
        NetManager.instance.registProtoCallback(309u, new NetManager.HandlProtoDelegate(gunEquipFail));

        NetManager.instance.registProtoCallback(311u, new NetManager.HandlProtoDelegate(gunResearchOk));
        NetManager.instance.registProtoCallback(314u, new NetManager.HandlProtoDelegate(gunResearchError));
        NetManager.instance.registProtoCallback(316u, new NetManager.HandlProtoDelegate(gunActiveError));
        NetManager.instance.registProtoCallback(317u, new NetManager.HandlProtoDelegate(gunResearchFinal));
        NetManager.instance.registProtoCallback(318u, new NetManager.HandlProtoDelegate(gunResearchCancel));
    }

    static void gunActiveError(DynamicObj obj)
    {
         ToolTipManager.instance.showNormalMes("购买失败");
    }

    static void gunResearchFinal(DynamicObj obj)
    {
       
    }
    static void gunResearchCancel(DynamicObj obj)
    {
       
    }
    /// <summary>
    /// 成功返回
    /// </summary>
    static void gunResearchOk(DynamicObj obj)
    {
        // The research results are absolute values. They overwrite WeaponDetail's static fields
        // rather than being added to them, and this happens before the tooltip and the event.
        int critHurt = Convert.ToInt32(obj["crit_hurt"]);
        int addHurt = Convert.ToInt32(obj["add_hurt"]);
        int absorb = Convert.ToInt32(obj["absorb"]);

        WeaponDetail.critHurt = critHurt;
        WeaponDetail.addHurt = addHurt;
        WeaponDetail.absorbHurt = absorb;

        ToolTipManager.instance.showNormalMes("钻研成功！");
        SoundController.instance.playUI("sound_raise");
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guns_research_ok"));
    }

    /// <summary>
    /// 失败返回
    /// </summary>
    static void gunResearchError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("钻研失败，请稍候再试");
    }


    static void gunActive(DynamicObj obj)
    {
        int id = Convert.ToInt32(obj["id"]);

        WeaponConfig weaponC = GameData.instance.configData.getWeaponConfigByID(id);
        // An id with no weapon config is dropped quietly: no weapon is added and no event is sent.
        if (weaponC == null)
        {
            return;
        }

        // The WeaponData returned here is used both for the gain popup and as the event payload.
        WeaponData weaponD = GameData.instance.myPlayer.addWeapon(id, 0, id, 0);

        // The gain popup is skipped while isActiveHero is true. HeroProtoHandler.heroActive sets
        // the flag back to false after queuing its own hero popup.
        if (!GainItemManager.instance.isActiveHero)
        {
            GainItemManager.instance.addMes(weaponD);
        }

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("guns_active_succeed", weaponD));
    }

    /// <summary>
    /// 装备武器成功
    /// </summary>
    static void gunEquipOk(DynamicObj obj)
    {
        int gunId = Convert.ToInt32(obj["gun_id"]);


        // Equipping always targets slot 0 and the map player's gun1. Slot 0 receives whatever
        // getWeaponDataByID returns, so the weapon should already be owned through gunInfo or
        // gunActive.
        GameData.instance.myPlayer.role.weapons[0] = GameData.instance.myPlayer.getWeaponDataByID(gunId);
        MainMapControl.instance.mainPlayer.gun1 = gunId;

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("weapon_equip_change", gunId));
        UIUtil.showFightChange();
        SoundController.instance.playUI("sound_gunfight");
    }

    static void gunEquipFail(DynamicObj obj)
    {
        // On failure the same event is sent with a null payload, so listeners of
        // "weapon_equip_change" must handle null.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("weapon_equip_change", null));
    }




    static void gunInfo(DynamicObj obj)
    {
        // The gun level and stats are stored on the role, separately from the WeaponDetail statics
        // written by gunResearchOk.
        GameData.instance.myPlayer.role.gun1Lv = Convert.ToInt32(obj["gun_lv"]);
        GameData.instance.myPlayer.role.gun1CritHurt = Convert.ToInt32(obj["gun_crit_hurt"]);
        GameData.instance.myPlayer.role.gun1AddHurt = Convert.ToInt32(obj["gun_add_hurt"]);
        GameData.instance.myPlayer.role.gun1Absorb = Convert.ToInt32(obj["gun_absorb"]);
        //武器抽奖的下次免费时间(金币、钻石、荣誉；没有协议带来)：现在就免费
        GameData.instance.myPlayer.setWeaponDrawFreeTime(new uint[3]);

        // Each gun_id that has a config is passed to addWeapon, and ids without a config are
        // skipped. Weapons already held are not cleared first, so what a repeat call does depends
        // on addWeapon.
        DynamicObj[] list = obj["count"] as DynamicObj[];
        DynamicObj gObj = null;
        for (int i = 0; i < list.Length; i++)
        {
            gObj = list[i];
            int gunId = Convert.ToInt32(gObj["gun_id"]);
            
            WeaponConfig weaponC = GameData.instance.configData.getWeaponConfigByID(gunId);
            if (weaponC != null)
            {
                GameData.instance.myPlayer.addWeapon(gunId, 0, weaponC, 0);
            }
        }
    }



    static void strengFail(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventBase("weapon_data_streng_fail"));
    }

    static void strengOK(DynamicObj obj)
    {
        // The payload's "lv" is the new gun level and overwrites gun1Lv before the change event,
        // tooltip and sound.
        int heroLevel = Convert.ToInt32(obj["lv"]);
        GameData.instance.myPlayer.role.gun1Lv = heroLevel;
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("weapon_data_change", new string[] { "oldData", "newData" }, new object[] { GameData.instance.myPlayer.role.weapons[0], GameData.instance.myPlayer.role.weapons[0] }));
        ToolTipManager.instance.showNormalMes("强化成功！");
        UIUtil.showFightChange();
        SoundController.instance.playUI("sound_up");
    }

}
