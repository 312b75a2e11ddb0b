/*
 * Handles hero responses: regist binds proto ids to handlers that add, remove or change HeroData
 * on GameData.instance.myPlayer and notify listeners through MvcEventDispatcher, gain popups,
 * tooltips and sounds. Handlers that change a hero clone it before editing, so their events carry
 * both the old and the new data. After the roster is loaded (heroInfo) or extended (heroActive),
 * callRolePSkill rebuilds the role's passive skill list from every hero's curPSkill. addHero and
 * callRolePSkill are public so other code can call them.
 */
using System;

public partial class HeroProtoHandler {

    public static void regist()
    {
        NetManager.instance.registProtoCallback(202u, new NetManager.HandlProtoDelegate(heroInfo));
        NetManager.instance.registProtoCallback(203u, new NetManager.HandlProtoDelegate(heroActive));
        NetManager.instance.registProtoCallback(206u, new NetManager.HandlProtoDelegate(stepUpOk));
        NetManager.instance.registProtoCallback(205u, new NetManager.HandlProtoDelegate(stepUpError));

        NetManager.instance.registProtoCallback(209u, new NetManager.HandlProtoDelegate(starUpOk));              
        NetManager.instance.registProtoCallback(208u, new NetManager.HandlProtoDelegate(starUpError));
        NetManager.instance.registProtoCallback(211u, new NetManager.HandlProtoDelegate(activeError));

        NetManager.instance.registProtoCallback(214u, new NetManager.HandlProtoDelegate(dimissOK));
        NetManager.instance.registProtoCallback(215u, new NetManager.HandlProtoDelegate(dimissError));

    }

    static void dimissOK(DynamicObj obj)
    {
        int heroId =  Convert.ToInt32(obj["heroid"]);
        HeroData hero = GameData.instance.myPlayer.getHeroByID(heroId);
        // removeHero runs only when the hero exists, but setCurFightZero and the event always run,
        // so the event payload may be null.
        if (hero != null)
        {
            GameData.instance.myPlayer.removeHero(heroId);
        }

        GameData.instance.myPlayer.setCurFightZero(heroId);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_dismiss_ok", hero));
    }

    static void dimissError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("解散失败");
    }

    /// <summary>
    /// 英雄激活失败
    /// </summary>
    static void activeError(DynamicObj obj)
    {
        MessageBoxManager.instance.addMes("获得英雄失败！");
    }

    static void starUpError(DynamicObj obj)
    {
        MessageBoxManager.instance.addMes("英雄升星失败！");
    }

    static void starUpOk(DynamicObj obj)
    {
        int heroid = Convert.ToInt32(obj["heroid"]);
        int star = Convert.ToInt32(obj["star"]);

        HeroData newData = GameData.instance.myPlayer.getHeroByID(heroid);
        // The clone is taken before starLevel changes, which gives listeners the state before the
        // upgrade. getHeroByID must return a hero here; if it does not, clone throws.
        HeroData oldData = newData.clone();
        newData.starLevel = star;

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_data_change", new string[] { "oldData", "newData" }, new object[] { oldData, newData }));

        SoundController.instance.playUI("sound_raise");

        
    }

    static void stepUpError(DynamicObj obj)
    {
        ToolTipManager.instance.showNormalMes("英雄进阶失败！");
    }

    static void stepUpOk(DynamicObj obj)
    {
        int hero = Convert.ToInt32(obj["heroid"]);
        int stepId = Convert.ToInt32(obj["step"]);

        HeroData newData = GameData.instance.myPlayer.getHeroByID(hero);
        HeroData oldData = newData.clone();
        // After the new step is applied, military flags 1 to 6 are all reset to false.
        newData.setMlilitaryConfig(stepId);
        newData.setMilitary(1, false);
        newData.setMilitary(2, false);
        newData.setMilitary(3, false);
        newData.setMilitary(4, false);
        newData.setMilitary(5, false);
        newData.setMilitary(6, false);

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_step_up", new string[] { "oldData", "newData" }, new object[] { oldData, newData }));

        SoundController.instance.playUI("sound_raise");

    }

    /// <summary>
    /// 所有英雄数据
    /// </summary>
    static void heroInfo(DynamicObj obj)
    {
        DynamicObj[] heros = obj["count"] as DynamicObj[];
        foreach (DynamicObj hero in heros)
        {
            // This is a direct unbox, so the boxed value must be exactly a uint or the cast throws
            // InvalidCastException. The other fields go through Convert instead.
            uint id = (uint)hero["id"];
            int level = Convert.ToInt32(hero["lv"]);
            int star = Convert.ToInt32(hero["star"]);
            int exp = Convert.ToInt32(hero["exp"]);
            int step = Convert.ToInt32(hero["step"]);

            int equip1 = Convert.ToInt32(hero["equip1"]);
            int equip2 = Convert.ToInt32(hero["equip2"]);
            int equip3 = Convert.ToInt32(hero["equip3"]);
            int equip4 = Convert.ToInt32(hero["equip4"]);
            int equip5 = Convert.ToInt32(hero["equip5"]);
            int equip6 = Convert.ToInt32(hero["equip6"]);

       

            
            // The config is looked up by hero id and star. Its id goes to addHeroData, and its
            // type goes to setMlilitaryConfig below.
            HeroConfig config = GameData.instance.configData.getHeroConfigByHeroID(Convert.ToInt32(id), star);
            HeroData data = GameData.instance.myPlayer.addHeroData((int)id, level, star, config.id, 0, exp, 0, -1);

            // Each equipN value matters only as zero or nonzero: a nonzero value sets military
            // flag N.
            data.setMilitary(1, equip1!=0);
            data.setMilitary(2, equip2 != 0);
            data.setMilitary(3, equip3 != 0);
            data.setMilitary(4, equip4 != 0);
            data.setMilitary(5, equip5 != 0);
            data.setMilitary(6, equip6 != 0);
            // Example: step 0 gives setMlilitaryConfig(1, config.type), and step 3 gives
            // setMlilitaryConfig(3, config.type).
            if (step == 0)
            {
                data.setMlilitaryConfig(1, config.type);
            }
            else
            {
                data.setMlilitaryConfig(step, config.type);
            }

        }

        // Called once after the loop rather than once per hero, so the passive list reflects the
        // whole roster.
        callRolePSkill();

    }
    static void heroActive(DynamicObj obj)
    {
        // The same exact-uint unbox rule as in heroInfo applies here.
        uint heroID = (uint)obj["heroid"];
        // A newly gained hero starts at level 1 and star 1, and the hero id is also passed as the
        // config id argument.
        HeroData data = GameData.instance.myPlayer.addHeroData(Convert.ToInt32(heroID), 1, 1, Convert.ToInt32(heroID), 0, 0, 0, -1);
        data.setMilitary(1, false);
        data.setMilitary(2, false);
        data.setMilitary(3, false);
        data.setMilitary(4, false);
        data.setMilitary(5, false);
        data.setMilitary(6, false);

        GainItemManager.GainHero gh = new GainItemManager.GainHero(data);
        GainItemManager.instance.addMes(gh);

        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_data_add",data));

        // Reset after the hero popup is queued. GunProtoHandler.gunActive skips its own popup
        // while this flag is true.
        GainItemManager.instance.isActiveHero = false;

        callRolePSkill();
    }

    /// <summary>
    /// 武将招募时动画播放完成后调用
    /// </summary>
    public static void addHero(int heroID)
    {
        // Uses the same defaults as heroActive, but sets no military flags and does not call
        // callRolePSkill.
        HeroData data = GameData.instance.myPlayer.addHeroData(heroID, 1, 1, heroID, 0, 0, 0, -1);
        GainItemManager.GainHero gh = new GainItemManager.GainHero(data);
        GainItemManager.instance.addMes(gh);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_data_add", data));
    }

    //角色可用的被动技能：各英雄按军衔解锁的被动技能
    public static void callRolePSkill()
    {
        PlayerRoleData role = GameData.instance.myPlayer.role;
        // The list is cleared and rebuilt from every hero on each call. An id is added only while
        // role.getPSkill(id) returns null for it.
        role.skillPassiveList.Clear();
        foreach (HeroData hero in GameData.instance.myPlayer.getAllHeros())
        {
            foreach (int id in hero.curPSkill)
            {
                if (role.getPSkill(id) == null)
                {
                    role.skillPassiveList.Add(GameData.instance.configData.getPassiveSkill(id));
                }
            }
        }
    }
	
}
