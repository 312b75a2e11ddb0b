/*
 * Fills one layer of the skill tree with up to three skill icons taken from the config for a tree
 * index. The constructor binds three fixed icons from the children skill0 to skill2. update(g)
 * shows one icon per skill and hides the rest. Only active skills the role already owns can be
 * dragged.
 */
using UnityEngine;
using System.Collections.Generic;
//用于构建技能树库中技能层，负责构建层内技能，切换显示
class SkillGrid
{
    public SkillIcon skill0, skill1,skill2;
    public GameObject bg;
    public UILabel gDes0, gDes1, gDes2;
    public Transform tf;
    /// <summary>
    /// Tree index last passed to update.
    /// </summary>
    public int gIdx;
    public List<SkillIcon> skillIcons;
    public SkillGrid(Transform tt)
    {
        tf = tt;
        bg = TransformUtil.tryGetCompoent(tf, "bg");
        gDes0 = TransformUtil.tryGetCompoent<UILabel>(tf, "gDes0");
        gDes1 = TransformUtil.tryGetCompoent<UILabel>(tf, "gDes1");
        gDes2 = TransformUtil.tryGetCompoent<UILabel>(tf, "gDes2");
        skill0 = new SkillIcon(tf.Find("skill0"));
        skill1 = new SkillIcon(tf.Find("skill1"));
        skill2 = new SkillIcon(tf.Find("skill2"));
        skillIcons = new List<SkillIcon>() { skill0, skill1, skill2 };

  }
    public void update( int g)
    {
        gIdx = g;
        List<object> skills = GameData.instance.configData.getSkillByTree(g);
        List<SkillIcon> icons = this.skillIcons;
        // The third description label is shown only when the layer holds exactly three skills.
        this.gDes2.gameObject.SetActive(skills.Count == 3);
        int learnLv = 0;
        for (int i = 0; i < icons.Count; ++i)
        {
            if (i >= skills.Count)
            {
                // Icons beyond the skill count are hidden. With two skills, skill2 is hidden.
                icons[i]._transform.gameObject.SetActive(false);
            }
            else
            {
                icons[i]._transform.gameObject.SetActive(true);
                // Dragging is reset to off first, so reused icons don't keep an earlier state.
                icons[i]._icon.GetComponent<UIDragDropItem>().enabled = false;
                if (skills[i] is ActiveSkill)
                {
                    ActiveSkill asd = skills[i] as ActiveSkill;
                    icons[i].updateByConfig(asd);
                    learnLv = asd.learnLv;
                    // Dragging is enabled only when the role already has this active skill.
                    // Passive icons stay non-draggable.
                    if (GameData.instance.myPlayer.role.getSkill(asd.id) != null)
                    {
                        icons[i]._icon.GetComponent<UIDragDropItem>().enabled = true;
                    }
                }
                else
                {
                    icons[i].updateByConfig(skills[i] as PassiveSkill);
                    learnLv = (skills[i] as PassiveSkill).learnLv;
                }
            }
        }
        RoleSkill rolesk = GameData.instance.myPlayer.role.getSkillByTree(g);
    }
}
