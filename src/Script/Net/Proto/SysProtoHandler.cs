/*
 * Handles system-level server messages: login, server time, guide steps, role creation, account
 * bans, server closure, sensitive words, and detailed data about another player. regist binds
 * message ids to static handlers on NetManager. Handlers either set static flags on this class or
 * write into GameData.instance. baseInfo, heroInfo, paoInfo and arenaHero each get a
 * PlayerRoleData from myPlayer.createOtherData(uid) and fill a different part of it, so one
 * player's view is assembled from several messages. All of these except paoInfo then dispatch
 * other_data_fresh with that object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class SysProtoHandler
{
     /// <summary>
     /// Set to true by needRole and back to false by sysCreateRoleOk.
     /// </summary>
     public static bool needRoleCreate = false;
     public static bool initedDataFromSvr = false;
     public SysProtoHandler()
     {
     }

     /// <summary>
     /// Set by loginOK; nothing in this class resets it.
     /// </summary>
     public static bool isLogined = false;

     /// <summary>
     /// Binds message ids to handlers. Only messages received after this call reach them.
     /// </summary>
     public static void regist()
     {
          NetManager.instance.registProtoCallback(2, loginOK);
          NetManager.instance.registProtoCallback(4, sysTime);
          NetManager.instance.registProtoCallback(6, guidStep);
          NetManager.instance.registProtoCallback(8, guidStepOk);
          NetManager.instance.registProtoCallback(4, noeEnoughDiamond);
          NetManager.instance.registProtoCallback(9, sysCreateRoleOk);
          NetManager.instance.registProtoCallback(11, needRole);
          NetManager.instance.registProtoCallback(12, createRoleError);
          NetManager.instance.registProtoCallback(21, sysAccBan);
          NetManager.instance.registProtoCallback(22, sysServerClose);
          NetManager.instance.registProtoCallback(24, baseInfo);
          NetManager.instance.registProtoCallback(26, heroInfo);
          NetManager.instance.registProtoCallback(28, paoInfo);
          NetManager.instance.registProtoCallback(30, arenaHero);
          NetManager.instance.registProtoCallback(40, illegalWord);
     }

     private static void needRole(DynamicObj obj)
     {
          needRoleCreate = true;
     }

     private static void createRoleError(DynamicObj obj)
     {
          MessageBoxManager.instance.addMes("创建角色失败！");
     }

     /// <summary>
     /// An open_time of 0 gives a plain message. Any other value goes through
     /// DateUtil.ConvertIntDateTime and is printed with D2 fields, so month 3 prints as 03. D2 is
     /// only a minimum width, so a four-digit year keeps all its digits.
     /// </summary>
     private static void sysServerClose(DynamicObj obj)
     {
          int open_time = Convert.ToInt32(obj["open_time"]);
          if (open_time == 0)
          {
               MessageBoxManager.instance.addMes(string.Format("服务器未开放！"));
          }
          else 
          {
               DateTime dt = DateUtil.ConvertIntDateTime(open_time);
               MessageBoxManager.instance.addMes(string.Format("服务器将于{0:D2}-{1:D2}-{2:D2} {3:D2}:{4:D2}开启测试！", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute));
          }
     }

     /// <summary>
     /// Unlike sysServerClose, the fields here are not padded, so month 3 prints as 3 and minute 5
     /// as 5.
     /// </summary>
     private static void sysAccBan(DynamicObj obj)
     {
          int time = Convert.ToInt32(obj["time"]);
          DateTime dt = DateUtil.ConvertIntDateTime(time);
          MessageBoxManager.instance.addMes(string.Format("帐号封停，将在{0}-{1}-{2} {3}:{4}后恢复", dt.Year,dt.Month,dt.Day,dt.Hour,dt.Minute));
     }

     /// <summary>
     /// The steps run in order. needRoleCreate is cleared and role_create is dispatched, then the
     /// creation window is closed. Map entry is sent unless GuidControl reports guide 1 running. On
     /// mobile login the creation is reported through FNSdk. Finally, message 135 is sent with the
     /// role config id.
     /// </summary>
     private static void sysCreateRoleOk(DynamicObj obj)
     {
          Debug.Log("create role ok");
          needRoleCreate = false;
          MvcEventDispatcher.instance.dispatch(new EventBase("role_create"));
          UIManager.instance.closeWindow("pre_ui_role_create");
          if (!GuidControl.instance.isRunning(1))
          {
          MapProtoHandler.sendMapEnter();
          }
          if (GameSetting.instance.mobileLogin)
          {
               // The server id is concatenated with string.Empty to pass it to the SDK as a
               // string.
               FNSdk.Instance().LogCreateRole(GameData.instance.myPlayer.suid, GameData.instance.myPlayer.userName, GameData.instance.svrData.sID + string.Empty, GameData.instance.svrData.sName);
          }
          // Message 135 is sent only when roleConfig is set. The next check logs when it is
          // missing, so exactly one of the two branches runs.
          if (GameData.instance.myPlayer.role.roleConfig != null)
          {
               //玩家创建角色
               NetManager.instance.sendProtoParamsByLoading(135u, false, GameData.instance.myPlayer.role.roleConfig.id);
          }
          if (GameData.instance.myPlayer.role.roleConfig == null)
          {
               Debug.Log("roleConfig is null!!!!!!!!!!!!!!!!!!");
          }
     }

     private static void loginOK(DynamicObj obj)
     {
          SysProtoHandler.isLogined = true;
          MvcEventDispatcher.instance.dispatch(new EventBase("login_ok"));
     }

     /// <summary>
     /// The (uint) cast unboxes, so the payload must hold a boxed uint exactly. Any other numeric
     /// type throws InvalidCastException, whereas the Convert calls used elsewhere accept it.
     /// </summary>
     private static void sysTime(DynamicObj obj)
     {
          uint time = (uint)obj["unixtime"];
          GameData.instance.setServerTime(time);
     }

     /// <summary>
     /// Merges finished guide steps into _finishGuids. Steps already present are skipped, so each
     /// appears once, and existing entries are kept, so this only ever adds.
     /// </summary>
     private static void guidStep(DynamicObj obj)
     {
          DynamicObj[] arry = (DynamicObj[])obj["count"];
          for (int i = 0; i < arry.Length; i++)
          {
               int step = Convert.ToInt32(arry[i]["step"]);
               if (!GameData.instance.myPlayer._finishGuids.Contains(step))
               {
                    GameData.instance.myPlayer._finishGuids.Add(step);
               }
          }
     }

     private static void guidStepOk(DynamicObj obj)
     {
          int step = Convert.ToInt32(obj["step"]);
     }

     private static void noeEnoughDiamond(DynamicObj obj)
     {
     }

     /// <summary>
     /// Fills the other player's profile from one message: role config, name, level, face, title,
     /// server fight power, wing, main gun and its stats, arena score, equipment, skills and hero
     /// attribute bonuses. It then dispatches other_data_fresh with the PlayerRoleData.
     /// </summary>
     private static void baseInfo(DynamicObj msg)
     {
          uint uid = Convert.ToUInt32(msg["uid"]);
          int uid_i = Convert.ToInt32(msg["uid"]);
          PlayerRoleData userdata = GameData.instance.myPlayer.createOtherData(uid_i);
          int roleid = Convert.ToInt32(msg["role_id"]);
          string name = Convert.ToString(msg["name"]);
          int faceid = Convert.ToInt32(msg["face_id"]);
          int lv = Convert.ToInt32(msg["lv"]);
          int titleid = Convert.ToInt32(msg["sign_id"]);
          int power = Convert.ToInt32(msg["power"]);
          int wingid = Convert.ToInt32(msg["wing_id"]);
          int wingLv = Convert.ToInt32(msg["wing_lv"]);
          uint gunid = Convert.ToUInt32(msg["gun_id"]);
          int gunid_i = Convert.ToInt32(msg["gun_id"]);
          int gunlv = Convert.ToInt32(msg["gun_lv"]);
          int gun1Crit = Convert.ToInt32(msg["gun_crit_hurt"]);
          int gun1Add = Convert.ToInt32(msg["gun_add_hurt"]);
          int gun1Absorb = Convert.ToInt32(msg["gun_absorb"]);
          int score = Convert.ToInt32(msg["arena_score"]);
          userdata.roleConfig = GameData.instance.configData.getRole(roleid);
          userdata.rName = name;
          userdata.lv = lv;
          userdata.face = faceid;
          // Title id 0 means no title; any other id goes through getRoleTitle.
          userdata.roleTitle = titleid ==0 ?null: GameData.instance.configData.getRoleTitle(titleid);
          userdata.otherFightPowFromSvr = power;
          // Wing id 0 adds no WingData, yet currWingId is still set to 0 below.
          if (wingid != 0)
          {
               userdata.addWingData(new WingData(wingid, wingLv, 0, wingid));
          }
          userdata.currWingId = wingid;
          // Weapon slot 0 takes the gun. An id of 0 sets it to null instead of leaving the
          // previous value.
          if (gunid_i != 0)
          {
               userdata.weapons[0] = new WeaponData(gunid_i, 1, gunid_i, 0);
          }
          else
          {
               userdata.weapons[0] = null;
          }
          userdata.gun1Lv = gunlv;
          userdata.gun1CritHurt = gun1Crit;
          userdata.gun1AddHurt = gun1Add;
          userdata.gun1Absorb = gun1Absorb;
          userdata.arenaScore = score;
          DynamicObj[] equips = (DynamicObj[])msg["equip_count"];
          // Entry i fills equips[i], with the four socket values passed as one int array. An id of
          // 0 clears that slot, and slots past the end of the message keep their previous
          // contents.
          for (int i = 0; i < equips.Length; i++)
          {
               int equipid = Convert.ToInt32(equips[i]["equip_id"]);
               int elv = Convert.ToInt32(equips[i]["equip_lv"]);
               int st1 = Convert.ToInt32(equips[i]["sock1"]);
               int st2 = Convert.ToInt32(equips[i]["sock2"]);
               int st3 = Convert.ToInt32(equips[i]["sock3"]);
               int st4 = Convert.ToInt32(equips[i]["sock4"]);
               if (equipid == 0)
               {
                    userdata.equips[i] = null;
               }
               else {
                    userdata.equips[i] = new RoleEquip(equipid, elv, 0,new int[]{st1,st2,st3,st4});
               }
          }

          // Clearing first makes this message replace the skill list rather than add to it.
          userdata.skillList.Clear();
          DynamicObj[] skills = (DynamicObj[])msg["skill_count"];
          int curSkillIdx = 0;
          for (int i = 0; i < skills.Length; i++)
          {
               uint skillID = Convert.ToUInt32(skills[i]["skill_id"]);
               int skillID_i = Convert.ToInt32(skills[i]["skill_id"]);
               int skillLv = Convert.ToInt32(skills[i]["skill_lv"]);
               // Skill id 0 produces no RoleSkill and is not listed.
               RoleSkill skill = skillID == 0 ? null : new RoleSkill(skillID_i, skillLv);
               if (skill != null)
               {
                    userdata.skillList.Add(skill);
               }
               // Ids above 2999 also go into curSkill in arrival order, starting at slot 0. For
               // example, ids 1001, 3002, 3005 put 3002 in slot 0 and 3005 in slot 1. curSkill is
               // not cleared, so later slots keep earlier values.
               if (skillID_i > 2999)
               {
                    userdata.curSkill[curSkillIdx] = skill;
                    curSkillIdx++;
               }
          }
          //英雄属性加成
          DynamicObj[] activeAttrs = (DynamicObj[])msg["attr_count"];
          // Types 1 to 4 fill heroActiveHpAdd, heroActiveAttAdd, heroActiveDefAdd and
          // heroActiveCritAdd in that order. Other types are ignored, and a repeated type keeps
          // the last value.
          for (int i = 0; i < activeAttrs.Length; i++)
          {
              int attrType = Convert.ToInt32(activeAttrs[i]["attr_type"]);
              int attrVal = Convert.ToInt32(activeAttrs[i]["attr_val"]);
              if (attrType == 1)
              {
                  userdata.heroActiveHpAdd = attrVal;
              }
              else if (attrType == 2)
              {
                  userdata.heroActiveAttAdd = attrVal;
              }
              else if (attrType == 3)
              {
                  userdata.heroActiveDefAdd = attrVal;
              }
              else if (attrType == 4)
              {
                  userdata.heroActiveCritAdd = attrVal;
              }
          }
          MvcEventDispatcher.instance.dispatch(new EventSimpleParam("other_data_fresh", userdata));
     }

     /// <summary>
     /// Rebuilds otherHeroLisFromSvr from hero_count. The list is cleared first. Entries with hero
     /// id 0, or with no HeroConfig for that id and star, are skipped. Each remaining hero becomes
     /// a HeroData with six equip flags, a military config from its step, and a level-1 WeaponData
     /// built from the config's main_weapon in equip slot 1.
     /// </summary>
     private static void heroInfo(DynamicObj msg)
     {
          uint uid = Convert.ToUInt32(msg["uid"]);
          int uid_i = Convert.ToInt32(msg["uid"]);
          PlayerRoleData userdata = GameData.instance.myPlayer.createOtherData(uid_i);
          DynamicObj[] heroObjs = (DynamicObj[])msg["hero_count"];
          userdata.otherHeroLisFromSvr.Clear();
          for (int i = 0; i < heroObjs.Length; i++)
          {
               uint heroid = Convert.ToUInt32(heroObjs[i]["hero_id"]);
               int heroid_i = Convert.ToInt32(heroObjs[i]["hero_id"]);
               if (heroid_i == 0)
                    continue;
               int lv = Convert.ToInt32(heroObjs[i]["lv"]);
               int step = Convert.ToInt32(heroObjs[i]["step"]);
               int star = Convert.ToInt32(heroObjs[i]["star"]);


               int mtlitary1 = Convert.ToInt32(heroObjs[i]["equip1"]);
               int mtlitary2 = Convert.ToInt32(heroObjs[i]["equip2"]);
               int mtlitary3 = Convert.ToInt32(heroObjs[i]["equip3"]);
               int mtlitary4 = Convert.ToInt32(heroObjs[i]["equip4"]);
               int mtlitary5 = Convert.ToInt32(heroObjs[i]["equip5"]);
               int mtlitary6 = Convert.ToInt32(heroObjs[i]["equip6"]);

               HeroConfig hc = GameData.instance.configData.getHeroConfigByHeroID(heroid_i, star);
               if (hc == null)
                    continue;
               var heroData = new HeroData(heroid_i, lv, star, hc.id, 0, 0, 0, -1);
               // Each equipN field is used as a flag: any nonzero value counts as set.
               heroData.setMilitary(1, mtlitary1 == 0 ? false : true);
               heroData.setMilitary(2, mtlitary2 == 0 ? false : true);
               heroData.setMilitary(3, mtlitary3 == 0 ? false : true);
               heroData.setMilitary(4, mtlitary4 == 0 ? false : true);
               heroData.setMilitary(5, mtlitary5 == 0 ? false : true);
               heroData.setMilitary(6, mtlitary6 == 0 ? false : true);
               // Step 0 is treated as step 1, so setMlilitaryConfig never receives 0.
               if (step == 0)
               {
                    heroData.setMlilitaryConfig(1, hc.type);
               }
               else
               {
                    heroData.setMlilitaryConfig(step, hc.type);
               }
               heroData.setEquip(1, new WeaponData(hc.main_weapon, 1, hc.main_weapon, 0));
               userdata.otherHeroLisFromSvr.Add(heroData);
          }
          MvcEventDispatcher.instance.dispatch(new EventSimpleParam("other_data_fresh", userdata));
     }

     /// <summary>
     /// A pao_id of 0 records no FunnelData but still sets curFunnelServerId to 0. For a nonzero
     /// id, skills are keyed by skill id with their type as the value, and attributes are keyed by
     /// type. Dictionary.Add throws ArgumentException on a repeated key, so each skill id and
     /// attribute type must appear once. This handler dispatches no event; it only logs the server
     /// fight power next to fightPow.
     /// </summary>
     private static void paoInfo(DynamicObj msg)
     {
          uint uid = Convert.ToUInt32(msg["uid"]);
          int uid_i = Convert.ToInt32(msg["uid"]);
          PlayerRoleData userdata = GameData.instance.myPlayer.createOtherData(uid_i);

          int paoid = Convert.ToInt32(msg["pao_id"]);
          int lv = Convert.ToInt32(msg["lv"]);
          int grow = Convert.ToInt32(msg["grow"]);
          int hp = Convert.ToInt32(msg["hp"]);
          int atk = Convert.ToInt32(msg["att"]);
          int def = Convert.ToInt32(msg["def"]);
          if (paoid != 0)
          {
               Dictionary<int, int> skills = new Dictionary<int, int>();
               Dictionary<int, int> atts = new Dictionary<int, int>();
               DynamicObj[] skillsObj = (DynamicObj[])msg["skillcount"];
               for (int i = 0; i < skillsObj.Length; i++)
               {
                    int skilltype = Convert.ToInt32(skillsObj[i]["skilltype"]);
                    uint skillid = Convert.ToUInt32(skillsObj[i]["skillid"]);
                    int skillid_i = Convert.ToInt32(skillsObj[i]["skillid"]);
                    skills.Add(skillid_i, skilltype);
               }
               DynamicObj[] attObj = (DynamicObj[])msg["attr_count"];
               for (int i = 0; i < attObj.Length; i++)
               {
                    int attType = Convert.ToInt32(attObj[i]["attr_type"]);
                    int attVal = Convert.ToInt32(attObj[i]["attr_val"]);
                    atts.Add(attType, attVal);
               }
               userdata.addFunnelData(new FunnelData(paoid, paoid, lv, grow, hp, atk, def, skills, atts, paoid));
          }
          userdata.curFunnelServerId = paoid;
          Debug.Log("svr fighow:" + userdata.otherFightPowFromSvr + " client fightpow" + userdata.fightPow);
     }

     /// <summary>
     /// Uses the same conversion as heroInfo but writes into otherPvPHeroListFromSvr, so the two
     /// hero lists are filled by different messages and do not overwrite each other.
     /// </summary>
     private static void arenaHero(DynamicObj msg)
     {
          uint uid = Convert.ToUInt32(msg["uid"]);
          int uid_i = Convert.ToInt32(msg["uid"]);
          PlayerRoleData userdata = GameData.instance.myPlayer.createOtherData(uid_i);
          DynamicObj[] heroObjs = (DynamicObj[])msg["hero_count"];
          userdata.otherPvPHeroListFromSvr.Clear();
          for (int i = 0; i < heroObjs.Length; i++)
          {
               uint heroid = Convert.ToUInt32(heroObjs[i]["hero_id"]);
               int heroid_i = Convert.ToInt32(heroObjs[i]["hero_id"]);
               if (heroid_i == 0)
                    continue;
               int lv = Convert.ToInt32(heroObjs[i]["lv"]);
               int step = Convert.ToInt32(heroObjs[i]["step"]);
               int star = Convert.ToInt32(heroObjs[i]["star"]);


               int mtlitary1 = Convert.ToInt32(heroObjs[i]["equip1"]);
               int mtlitary2 = Convert.ToInt32(heroObjs[i]["equip2"]);
               int mtlitary3 = Convert.ToInt32(heroObjs[i]["equip3"]);
               int mtlitary4 = Convert.ToInt32(heroObjs[i]["equip4"]);
               int mtlitary5 = Convert.ToInt32(heroObjs[i]["equip5"]);
               int mtlitary6 = Convert.ToInt32(heroObjs[i]["equip6"]);

               HeroConfig hc = GameData.instance.configData.getHeroConfigByHeroID(heroid_i, star);
               if (hc == null)
                    continue;
               var heroData = new HeroData(heroid_i, lv, star, hc.id, 0, 0, 0, -1);
               heroData.setMilitary(1, mtlitary1 == 0 ? false : true);
               heroData.setMilitary(2, mtlitary2 == 0 ? false : true);
               heroData.setMilitary(3, mtlitary3 == 0 ? false : true);
               heroData.setMilitary(4, mtlitary4 == 0 ? false : true);
               heroData.setMilitary(5, mtlitary5 == 0 ? false : true);
               heroData.setMilitary(6, mtlitary6 == 0 ? false : true);
               if (step == 0)
               {
                    heroData.setMlilitaryConfig(1, hc.type);
               }
               else
               {
                    heroData.setMlilitaryConfig(step, hc.type);
               }
               heroData.setEquip(1, new WeaponData(hc.main_weapon, 1, hc.main_weapon, 0));
               userdata.otherPvPHeroListFromSvr.Add(heroData);
          }
          MvcEventDispatcher.instance.dispatch(new EventSimpleParam("other_data_fresh", userdata));
     }

     /// <summary>
     /// Only shows a message box; no state changes.
     /// </summary>
     private static void illegalWord(DynamicObj msg)
     {
          MessageBoxManager.instance.addMes("存在敏感词！");
     }
}
