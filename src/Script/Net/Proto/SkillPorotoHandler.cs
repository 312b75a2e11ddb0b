/*
 * Handles the server's replies about the local player's role skills. regist binds each message id
 * to a static handler on NetManager. Each handler reads fields from the DynamicObj payload,
 * updates GameData.instance.myPlayer.role (skillList, curSkill or a skill's level and parts), and
 * then either dispatches an MVC event so views redraw or shows a message box on failure. The
 * handlers keep no state of their own, so everything they touch lives in the role data. regist
 * must run before these messages arrive. The change, upgrade and tree handlers resolve ids through
 * role.getSkill, so they depend on skills already held by the role.
 */
using System;


public class SkillPorotoHandler
{
     public SkillPorotoHandler()
     {
     }

     /// <summary>
     /// Binds message ids to their handlers. Only messages received after this call reach them.
     /// </summary>
     public static void regist()
     {
          NetManager.instance.registProtoCallback(952, skillInfo);
          NetManager.instance.registProtoCallback(955, changeSkillError);
          NetManager.instance.registProtoCallback(956, changeASkillOK);
          NetManager.instance.registProtoCallback(959, upGradeAskilOK);
          NetManager.instance.registProtoCallback(962, upGradeSkillError);
          NetManager.instance.registProtoCallback(964, learnASkillOK);
          NetManager.instance.registProtoCallback(965, learnASkillError);
          NetManager.instance.registProtoCallback(967, changeTreeOK);
          NetManager.instance.registProtoCallback(968, changeTreeError);
     }

     /// <summary>
     /// Appends every entry of skill_count to skillList as a new RoleSkill, then fills the equipped
     /// slots from cskill_count. The second loop stops at whichever is shorter, the message array
     /// or curSkill, so extra entries are ignored and slots past the message keep their old value.
     /// For example, 5 entries with 4 slots set slots 0 to 3 only.
     /// </summary>
     private static void skillInfo(DynamicObj msg)
     {
          DynamicObj[] skillil = (DynamicObj[])msg["skill_count"];
          for (int i = 0; i < skillil.Length; i++)
          {
               uint skillID = Convert.ToUInt32(skillil[i]["skill_id"]);
               int lv = Convert.ToInt32(skillil[i]["skill_lv"]);
               RoleSkill skill = new RoleSkill((int)skillID, lv);
               GameData.instance.myPlayer.role.skillList.Add(skill);
          }

          DynamicObj[] cskillis = (DynamicObj[])msg["cskill_count"];
          for (int i = 0; i < cskillis.Length && i < GameData.instance.myPlayer.role.curSkill.Length; i++)
          {
               uint id = Convert.ToUInt32(cskillis[i]["cskill_id"]);
               // An id of 2999 or lower empties the slot. A larger id is stored as whatever
               // getSkill returns for it.
               GameData.instance.myPlayer.role.curSkill[i] = id <= 2999 ? null : GameData.instance.myPlayer.role.getSkill((int)id); ;
          }
          // callRolePSkill runs before role_skill_fresh is dispatched, so listeners see the state
          // after that call.
          HeroProtoHandler.callRolePSkill();
          MvcEventDispatcher.instance.dispatch(new EventBase("role_skill_fresh"));
     }

     /// <summary>
     /// Only shows a message box, and curSkill is left as it was.
     /// </summary>
     private static void changeSkillError(DynamicObj msg)
     {
          MessageBoxManager.instance.addMes("更换技能失败");
     }

     /// <summary>
     /// Applies the new equipped list slot by slot: entry i goes into curSkill[i], and the entry is
     /// skipped when CollectionUtil.isIdxIvalid(i, length) returns false. An id of 2999 or lower
     /// empties the slot.
     /// </summary>
     private static void changeASkillOK(DynamicObj msg)
     {
          DynamicObj[] changeds = (DynamicObj[])msg["count"];
          for (int i = 0; i < changeds.Length; i++)
          {
               int skillid = Convert.ToInt32(changeds[i]["skillid"]);
               RoleSkill[] arry = GameData.instance.myPlayer.role.curSkill;
               if (!CollectionUtil.isIdxIvalid(i, arry.Length))
               {
                    continue;
               }
               if (skillid <= 2999)
               {
                    arry[i] = null;
               }
               else
               {
                    // Any slot already holding the same skill id is cleared before the skill is
                    // placed in slot i, so the skill ends up in slot i only. For example, moving
                    // 3005 from slot 2 to slot 0 empties slot 2.
                    for (int j = 0; j < arry.Length; j++)
                    {
                         if (arry[j] != null && arry[j].skill != null && arry[j].skill.id == skillid)
                         {
                              arry[j] = null;
                         }
                    }
                    arry[i] = GameData.instance.myPlayer.role.getSkill(skillid);
               }
          }
          MvcEventDispatcher.instance.dispatch(new EventBase("role_skill_fresh"));
     }

     private static void changePSkillOK(DynamicObj msg)
     {
          DynamicObj[] cnpds = (DynamicObj[])msg["count"];
          for (int i = 0; i < cnpds.Length; i++)
          {
               int skillid = Convert.ToInt32(cnpds[i]["skillid"]);
               PassiveSkill[] arry = GameData.instance.myPlayer.role.curPassiveSkill;
               if (skillid == 0)
               {
                    arry[i] = null;
               }
               else
               {
                    for (int j = 0; j < arry.Length; j++)
                    {
                         if (arry[j] != null && arry[j].id == skillid)
                         {
                              arry[j] = null;
                         }
                    }
                    arry[i] = GameData.instance.myPlayer.role.getPSkill(skillid);
               }
          }
          MvcEventDispatcher.instance.dispatch(new EventBase("role_skill_fresh"));
     }

     /// <summary>
     /// The level is written into the existing RoleSkill in place. If getSkill returns null nothing
     /// is stored, yet the tooltip, sound and role_skill_lv_up event still fire, with a null
     /// parameter.
     /// </summary>
     private static void upGradeAskilOK(DynamicObj msg)
     {
          int skillid = Convert.ToInt32(msg["skillid"]);
          int newlv = Convert.ToInt32(msg["lv"]);
          RoleSkill skill = GameData.instance.myPlayer.role.getSkill(skillid);
          if (skill != null)
          {
               skill.lv = newlv;
          }
          ToolTipManager.instance.showNormalMes("升级技能成功！");
          //升级成功
          SoundController.instance.playUI("sound_up");
          MvcEventDispatcher.instance.dispatch(new EventSimpleParam("role_skill_lv_up", skill));
     }

     private static void upGradeSkillError(DynamicObj msg)
     {
          MessageBoxManager.instance.addMes("升级技能失败");
     }

     /// <summary>
     /// A learned skill always starts at level 1. It is appended to skillList but not put into
     /// curSkill, and the event carries the new RoleSkill.
     /// </summary>
     private static void learnASkillOK(DynamicObj msg)
     {
          int skillid = Convert.ToInt32(msg["skillid"]);
          RoleSkill skill = new RoleSkill(skillid, 1);
          GameData.instance.myPlayer.role.skillList.Add(skill);
          ToolTipManager.instance.showNormalMes("技能学习成功！");
          //学习成功；
          SoundController.instance.playUI("sound_raise");
          MvcEventDispatcher.instance.dispatch(new EventSimpleParam("role_skill_add", skill));
     }

     private static void learnASkillError(DynamicObj msg)
     {
          MessageBoxManager.instance.addMes("学习技能失败");
          SoundController.instance.playUI("sound_wrong");
     }

     /// <summary>
     /// skillid1 selects the role skill and skillid2 gives its new part. A value above 2999 is
     /// looked up as an active skill and stored in skill.skill; otherwise it is looked up as a
     /// passive skill and stored in skill.skill2. For example, skillid2=3010 replaces skill, and
     /// skillid2=15 sets skill2. If the role has no skill with id skillid1, nothing changes, but
     /// role_skill_fresh is still sent.
     /// </summary>
     private static void changeTreeOK(DynamicObj msg)
     {
          uint skillid1 = Convert.ToUInt32(msg["skillid1"]);
          int rSkill = Convert.ToInt32(msg["skillid1"]);
          uint skillid2 = Convert.ToUInt32(msg["skillid2"]);
          int passiveSkill = Convert.ToInt32(msg["skillid2"]);
          RoleSkill skill = GameData.instance.myPlayer.role.getSkill(rSkill);
          if (skill != null)
          {
               if (passiveSkill > 2999)
               {
                    skill.skill = GameData.instance.configData.getActiveSkill(passiveSkill);
               }
               else
               {
                    skill.skill2 = GameData.instance.configData.getPassiveSkill(passiveSkill);
               }
          }

          MvcEventDispatcher.instance.dispatch(new EventBase("role_skill_fresh"));
     }

     /// <summary>
     /// Uses the same message text as learnASkillError but plays no sound.
     /// </summary>
     private static void changeTreeError(DynamicObj msg)
     {
          MessageBoxManager.instance.addMes("学习技能失败");
     }
}
