/*
 * Drives the skill window: it lists the role's skill trees, shows four equipped-skill slots, fills
 * a detail panel for the selected skill, and sends learn, level-up, relearn and slot-layout
 * requests to the server. initComponent caches the scene nodes and wires buttons and events.
 * updateByModle snapshots the equipped layout and calls show(0), which builds the slots, the tree
 * grid and the detail panel in that order. Equip and unequip actions (buttons or drag and drop)
 * only edit the role's slot arrays locally. The changed layout is sent when the close button is
 * pressed and the slots differ from the snapshot, while server events trigger a redraw through
 * updateList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoleSkillUI : WindowBase
{
    /// <summary>
    /// Caption per tree, indexed by the tree number used in updateView. Entry 0 is empty because
    /// trees are counted from 1, so these ten entries cover trees 1 to 9.
    /// </summary>
    private static string[] gDesList1 = { "", "初阶一", "初阶二", "中阶一", "中阶二", "被动技能", "高阶一", "高阶二", "高阶三", "高阶四" };
    /// <summary>
    /// Second caption per tree; updateView replaces "%s" with the learn level taken from the tree's
    /// icons.
    /// </summary>
    private static string[] gDesList2 = { "", "初阶自带", "%s级可学", "%s级可学", "%s级可学", "%s级可学", "%s级可学", "%s级可学", "%s级可学", "%s级可学" };

    private UIScrollView _atView;
    private UIGrid _atGrid;
    private GameObject _atIcon;

    private UIButton _closeBtn;

    private GameObject _atObj;
    private UILabel _des;
    private UILabel _needGold;
    private UIButton _lvUpBtn;
    private UIButton _learnBtn;
    private UILabel _curGold;

    private GameObject _curSkillObj;
    private GameObject _curSkill0;
    private GameObject _iconObj;
    private GameObject _lockObj;
    private UILabel _lockLv;
    private GameObject _curSkill1;
    private GameObject _curSkill2;
    private GameObject _curSkill3;
    private UILabel _curSkillName;
    private List<LockIcon> _lockIcons;

    private List<SkillGrid> _icons;

    /// <summary>
    /// Snapshot of equipped skill ids (0 for an empty slot), plus the first equipped passive id if
    /// there is one. It is compared with a fresh snapshot when the close button is pressed.
    /// </summary>
    private List<int> _oldCur1;

    private GameObject _upEffect;

    private GameObject _checkObj;
    private UIButton _cancleBtn;
    private UIButton _okBtn;
    private UILabel _checkMes;
    private string _checkStr;

    /// <summary>
    /// Holds either an ActiveSkill or a PassiveSkill, so every reader tells the two apart with
    /// is/as. Null means nothing is selected, and updateCurSelect then does nothing.
    /// </summary>
    private object _curSelectSkill;
    /// <summary>
    /// -1 means nothing is shown yet. show() returns early when asked for the index already shown,
    /// so this is reset to -1 to force a rebuild.
    /// </summary>
    private int _showIdx = -1;

    /// <summary>
    /// Effect label per ActiveSkill.type, read through getStrArrAt so that an unknown type falls
    /// back to entry 1.
    /// </summary>
    private static string[] effDesStr = { "", "伤害", "", "攻击力", "" };
    /// <summary>
    /// Label per PassiveSkill.type. An entry containing a comma is split: the first part labels the
    /// value row and the second labels the rate row.
    /// </summary>
    private static string[] effDesStr2 = { "", "攻击增加", "防御增加", "生命增加", "暴击增加", "反弹,概率", "恢复,概率", "控制时间", "", "", "" };

    /// <summary>
    /// Label per buff type. updateCurSelect uses the last character as the unit appended to the
    /// values and the rest as the label, so an entry ending in "%" shows its values as percentages.
    /// </summary>
    private static string[] buffDesStr = { "", "攻击减少%", "防御减少%", "速度减少%", "定身时间秒", "持续伤害%", "护盾血量 ", "狂暴秒", "霸体秒", "免伤害秒", "机制血%", "机制攻%", "引力秒", "霸体时间秒", "净化时间秒", "眩晕时间秒", "沉默时间秒", "缴枪时间秒", " ", "", "", "攻击增加%", "防御增加%", "", "", "生命恢复%", "速度增加%", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

    public override void initComponent()
    {
        base.initComponent();

        _atView = _transform.Find("atView").GetComponent<UIScrollView>();
        _atGrid = _transform.Find("atView/atGrid").GetComponent<UIGrid>();
        _atIcon = _transform.Find("atView/atGrid/atIcon").gameObject;

        _effect = _transform.Find("effect").gameObject;

        _closeBtn = _transform.Find("closeBtn").GetComponent<UIButton>();

        _atObj = _transform.Find("atObj").gameObject;
        _des = _transform.Find("atObj/des").GetComponent<UILabel>();
        _effDes0 = _transform.Find("atObj/effDes0").GetComponent<UITable>();
        _effDes1 = _transform.Find("atObj/effDes1").GetComponent<UITable>();
        _needGold = _transform.Find("atObj/needGold").GetComponent<UILabel>();
        _lvUpBtn = _transform.Find("atObj/lvUpBtn").GetComponent<UIButton>();
        _learnBtn = _transform.Find("atObj/learnBtn").GetComponent<UIButton>();
        _curGold = _transform.Find("atObj/curGold").GetComponent<UILabel>();

        _curSkillObj = _transform.Find("curSkillObj").gameObject;
        _curSkill0 = _transform.Find("curSkillObj/curSkill0").gameObject;
        _iconObj = _transform.Find("curSkillObj/curSkill0/iconObj").gameObject;
        _lockObj = _transform.Find("curSkillObj/curSkill0/lockObj").gameObject;
        _lockLv = _transform.Find("curSkillObj/curSkill0/lockObj/lockLv").GetComponent<UILabel>();
        _curSkill1 = _transform.Find("curSkillObj/curSkill1").gameObject;
        _iconObj = _transform.Find("curSkillObj/curSkill1/iconObj").gameObject;
        _lockObj = _transform.Find("curSkillObj/curSkill1/lockObj").gameObject;
        _lockLv = _transform.Find("curSkillObj/curSkill1/lockObj/lockLv").GetComponent<UILabel>();
        _curSkill2 = _transform.Find("curSkillObj/curSkill2").gameObject;
        _iconObj = _transform.Find("curSkillObj/curSkill2/iconObj").gameObject;
        _lockObj = _transform.Find("curSkillObj/curSkill2/lockObj").gameObject;
        _lockLv = _transform.Find("curSkillObj/curSkill2/lockObj/lockLv").GetComponent<UILabel>();
        _curSkill3 = _transform.Find("curSkillObj/curSkill3").gameObject;
        _iconObj = _transform.Find("curSkillObj/curSkill3/iconObj").gameObject;
        _lockObj = _transform.Find("curSkillObj/curSkill3/lockObj").gameObject;
        _lockLv = _transform.Find("curSkillObj/curSkill3/lockObj/lockLv").GetComponent<UILabel>();

        _checkObj = _transform.Find("checkObj").gameObject;
        _cancleBtn = _transform.Find("checkObj/cancleBtn").GetComponent<UIButton>();
        _okBtn = _transform.Find("checkObj/okBtn").GetComponent<UIButton>();
        _checkMes = _transform.Find("checkObj/checkMes").GetComponent<UILabel>();
        // Keeps the untouched template that contains "%s", so each confirmation rebuilds its
        // message from the template instead of from text that was already replaced.
        _checkStr = _checkMes.text;

        _curSkillName = _transform.Find("curSkillName").GetComponent<UILabel>();
        _upEffect = _transform.Find("equipEffect").gameObject;

        // Slots are added in index order 0 to 3. Each LockIcon's idx is the index used in
        // role.curSkill and curPassiveSkill, so this order must match those arrays.
        _lockIcons = new List<LockIcon>();
        _lockIcons.Add(new LockIcon(_curSkill0.transform, 0));
        _lockIcons.Add(new LockIcon(_curSkill1.transform, 1));
        _lockIcons.Add(new LockIcon(_curSkill2.transform, 2));
        _lockIcons.Add(new LockIcon(_curSkill3.transform, 3));
        for (int i = 0; i < _lockIcons.Count; i++)
        {
            _lockIcons[i].skillIcon.onClick = curSkillClick;
            // The ParamMono carries the LockIcon, which lets iconDragEnd and iconDrop get the slot
            // back from a bare GameObject. The next line expects a UIEventListener to already be
            // on the icon.
            ParamMono p = _lockIcons[i].skillIcon._transform.gameObject.AddComponent<ParamMono>();
            p.p5 = _lockIcons[i];
            _lockIcons[i].skillIcon._transform.gameObject.GetComponent<UIEventListener>().onDrop = iconDrop;
        }

        _icons = new List<SkillGrid>();
        EventDelegate.Add(_closeBtn.onClick, btnClickHandler);
        EventDelegate.Add(_lvUpBtn.onClick, btnClickHandler);
        EventDelegate.Add(_learnBtn.onClick, btnClickHandler);
        EventDelegate.Add(_okBtn.onClick, btnClickHandler);
        EventDelegate.Add(_cancleBtn.onClick, btnClickHandler);

        // The template is moved out of the grid and hidden, so destroyAllChild in updateView
        // cannot destroy it and Reposition does not lay it out. Each tree row is cloned from it.
        _atIcon.transform.parent = _transform;
        _atIcon.SetActive(false);
        // The original button positions are saved because updateCurSelect swaps the two buttons
        // depending on whether the selected skill is already learned.
        _btnPos1 = _lvUpBtn.transform.localPosition;
        _btnPos2 = _learnBtn.transform.localPosition;
        // The original world positions are saved so effDes1 can be reset each time and can take
        // effDes0's place when effDes0 is hidden.
        _effDes0Pos = _effDes0.transform.position;
        _effDes1Pos = _effDes1.transform.position;

        // Server-side skill changes arrive through these events. Adding and levelling up share one
        // handler, and both handlers fully refresh the list.
        addUpdateEvent("role_skill_fresh", roleSkillFreshHandler);
        addUpdateEvent("role_skill_add", roleSkillChangeHandler);
        addUpdateEvent("role_skill_lv_up", roleSkillChangeHandler);
    }
    public override void open()
    {
        base.open();
        // The drag-end event is static, so the handler is added on open and removed on close.
        // Without the removal, a closed window would still clear slots when something is dragged.
        CustomUIEvent.staticDragEnd += iconDragEnd;
    }
    public override void close()
    {
        base.close();
        CustomUIEvent.staticDragEnd -= iconDragEnd;
    }
    private void roleSkillFreshHandler(EventBase e)
    {
        int k = _showIdx;
        // An id of -1 means "every skill", so every visible slot and tree row is redrawn.
        updateList(-1, -1);

        UIUtil.showFightChange();
    }
    private void roleSkillChangeHandler(EventBase e)
    {
        RoleSkill skill = (e as EventSimpleParam).objParams as RoleSkill;

        updateList(-1, -1);
        UIUtil.showFightChange();
    }

    /// <summary>
    /// Redraws the list only while the active-skill trees are shown (_showIdx 0). With id &lt; 0
    /// everything is redrawn; otherwise only the slots and tree rows that hold that skill id are
    /// redrawn. Slots are refreshed only while their lock overlay is active and they hold skill1.
    /// </summary>
    private void updateList(int id, int effid)
    {
        if (_showIdx == 0)
        {
            for (int i = 0; i < _lockIcons.Count; i++)
            {
                if (_lockIcons[i].lockObj.activeSelf && _lockIcons[i].skill1 != null)
                {
                    if (id < 0 || id == _lockIcons[i].skill1.id)
                    {
                        _lockIcons[i].update(_lockIcons[i].skill1);
                    }
                }
            }

            // Id of the current selection. The upgrade effect is placed on whichever tree icon
            // shows it, whatever id was refreshed, so a level-up of the selected skill plays the
            // effect on its icon.
            int ID = -1;
            if (_curSelectSkill is ActiveSkill) ID = (_curSelectSkill as ActiveSkill).id;
            if (_curSelectSkill is PassiveSkill) ID = (_curSelectSkill as PassiveSkill).id;

            for (int i = 0; i < _icons.Count; i++)
            {
                bool needUpdate = false;
                for (int j = 0; j < _icons[i].skillIcons.Count; j++)
                {
                    SkillIcon skill = _icons[i].skillIcons[j];
                    if (skill._transform.gameObject.activeSelf)
                    {
                        if (id < 0 || (skill._activeSkill != null && skill._activeSkill.id == id) || (skill._passiveSkill != null && skill._passiveSkill.id == id))
                        {
                            needUpdate = true;
                        }
                    }

                    if ((skill._activeSkill != null && skill._activeSkill.id == ID) || (skill._passiveSkill != null && skill._passiveSkill.id == ID))
                    {
                        _upEffect.transform.position = skill._icon.transform.position;
                        _upEffect.gameObject.SetActive(true);
                        TransformUtil.playParticle(_upEffect, -1f, null);
                    }
                }
                // A row is redrawn once, from its own tree index, even if several of its icons
                // matched.
                if (needUpdate)
                {
                    _icons[i].update(_icons[i].gIdx);
                }
            }

            updateCurSelect();
        }
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // The snapshot is taken before anything can change the slots, so that closing can detect
        // edits made in this session.
        initOldCur();
        _upEffect.SetActive(false);
        _checkObj.SetActive(false);
        _showIdx = -1;
        show(0);
    }
    private void curSkillClick(SkillIcon icon, GameObject go)
    {
        // Clicks on an empty slot (icon hidden) are ignored, so the selection never becomes null
        // through this path.
        if (icon._icon.gameObject.activeSelf)
        {
            if (_showIdx == 0)
            {
                _curSelectSkill = icon._activeSkill;
            }
            else
            {
                _curSelectSkill = icon._passiveSkill;
            }
            updateCurSelect();
        }
    }

    /// <summary>
    /// Rebuilds _oldCur1. It has one entry per slot plus at most one passive id. Example: slots [A,
    /// null, B, null] with passive ids [[7]] give [A.id, 0, B.id, 0, 7]. The code expects
    /// getCurPSkillIDS() to return at least one inner array.
    /// </summary>
    private void initOldCur()
    {
        _oldCur1 = new List<int>();
        RoleSkill[] rs = GameData.instance.myPlayer.role.curSkill;
        for (int i = 0; i < rs.Length; i++)
        {
            if (rs[i] != null)
            {
                _oldCur1.Add(rs[i].skill.id);
            }
            else
            {
                _oldCur1.Add(0);
            }
        }
        int[][] pt = GameData.instance.myPlayer.role.getCurPSkillIDS();
        if (pt[0].Length > 0)
        {
            _oldCur1.Add(pt[0][0]);
        }
    }

    private void show(int idx)
    {
        // Setting _curSelectSkill to null first lets updateCurSkill pick the first equipped skill.
        // If no slot holds a skill, updateView picks the first visible tree icon instead, and only
        // then does updateCurSelect render.
        if (idx == _showIdx) return;
        _showIdx = idx;
        _curSelectSkill = null;
        updateCurSkill();
        updateView();
        updateCurSelect();
    }

    private void updateView()
    {
        // Every row is destroyed and rebuilt, so _icons is cleared to match the new rows.
        TransformUtil.destroyAllChild(_atGrid.transform);
        _icons.Clear();

        if (_showIdx == 0)
        {
            // No upper bound: trees are read from tree 1 upward until the config returns an empty
            // list for the next tree number.
            for (int i = 1; ; i++)
            {
                if (GameData.instance.configData.getSkillByTree(i).Count <= 0)
                {
                    break;
                }

                GameObject grid = NGUITools.AddChild(_atGrid.gameObject, _atIcon);
                grid.SetActive(true);
                grid.name = "tree" + i;
                SkillGrid sg = new SkillGrid(grid.transform);
                sg.gDes0.text = gDesList1[i];
                sg.update(i);

                int lv = 0;
                // Only tree 5 keeps its ptObj child. It is removed from every other row.
                if (i != 5)
                {
                    UnityEngine.Object.Destroy(grid.transform.Find("ptObj").gameObject);
                }
                for (int j = 0; j < sg.skillIcons.Count; j++)
                {
                    SkillIcon skill = sg.skillIcons[j];

                    if (skill._transform.gameObject.activeSelf)
                    {
                        skill.onClick = skillHandler;
                        ParamMono.getParamMono(skill._icon.gameObject).p5 = skill;
                        skill._icon.GetComponent<UIEventListener>().onClick = skill.clickHandler;

                        grid.AddComponent<ParamMono>().p5 = skill;

                        if (_curSelectSkill == null)
                        {
                            if (skill._activeSkill != null)
                            {
                                _curSelectSkill = skill._activeSkill;
                            }
                            else
                            {
                                _curSelectSkill = skill._passiveSkill;
                            }
                        }

                        // lv ends up as the learn level of the last visible icon holding a skill.
                        // For example, icons with learnLv 10 and 15 give the caption "15" in place
                        // of "%s".
                        if (skill._activeSkill != null)
                        {
                            lv = skill._activeSkill.learnLv;
                        }
                        else if (skill._passiveSkill != null)
                        {
                            lv = skill._passiveSkill.learnLv;
                        }
                    }
                }
                sg.gDes1.text = gDesList2[i].Replace("%s", lv + "");
                _icons.Add(sg);
            }
        }
        _atGrid.Reposition();
        _atView.ResetPosition();
    }

    /// <summary>
    /// Comparison that orders active skills by learnLv, lowest first: the result is negative when
    /// k1 unlocks earlier.
    /// </summary>
    private int aSkillCampare(ActiveSkill k1, ActiveSkill k2)
    {
        return k1.learnLv - k2.learnLv;
    }

    /// <summary>
    /// Overload used after drag and drop. It redraws the slots, then redraws every tree icon from
    /// its own skill config, without the id filter or the effect used by the two-argument version.
    /// </summary>
    private void updateList()
    {
        updateCurSkill();
        for (int i = 0; i < _icons.Count; i++)
        {
            for (int j = 0; j < _icons[i].skillIcons.Count; j++)
            {
                if (_icons[i].skillIcons[j]._activeSkill != null)
                {
                    _icons[i].skillIcons[j].updateByConfig(_icons[i].skillIcons[j]._activeSkill);
                }
                else if (_icons[i].skillIcons[j]._passiveSkill != null)
                {
                    _icons[i].skillIcons[j].updateByConfig(_icons[i].skillIcons[j]._passiveSkill);
                }
            }
        }
    }

    private void skillHandler(SkillIcon icon, GameObject btn)
    {
        // The equip button puts the skill into the first empty slot. Slots unlock in order by the
        // level thresholds in cc.p2, so the loop stops at the first slot the player's level has
        // not reached. Example: p2 {1,10,20,30} at level 15 allows slots 0 and 1; if both are
        // full, nothing changes. The change is local and is sent to the server on close.
        if (icon.upBtn != null && btn == icon.upBtn.gameObject)//放在空位
        {
            if (_showIdx == 0)
            {
                RoleSkill[] rs = GameData.instance.myPlayer.role.curSkill;
                CommonConfig cc = GameData.instance.configData.getCommonConfig(7);
                for (int i = 0; i < rs.Length; i++)
                {
                    if (GameData.instance.myPlayer.playerLevel < cc.p2[i])
                    {
                        break;
                    }
                    if (rs[i] == null)
                    {
                        rs[i] = GameData.instance.myPlayer.role.getSkill(icon._activeSkill.id);
                        break;
                    }
                }
                icon.updateByConfig(icon._activeSkill);
            }
            else
            {
                PassiveSkill[] rs = GameData.instance.myPlayer.role.curPassiveSkill;
                CommonConfig cc = GameData.instance.configData.getCommonConfig(7);
                for (int i = 0; i < rs.Length; i++)
                {
                    if (GameData.instance.myPlayer.playerLevel < cc.p2[i])
                    {
                        break;
                    }
                    if (rs[i] == null)
                    {
                        rs[i] = icon._passiveSkill;
                        break;
                    }
                }
                icon.updateByConfig(icon._passiveSkill);
            }
            updateCurSkill();
        }
        else if (icon.downBtn != null && btn == icon.downBtn.gameObject)//卸下
        {
            // Unequip clears only the first slot holding this skill id, then redraws the icon and
            // the slots.
            if (_showIdx == 0)
            {
                RoleSkill[] rs = GameData.instance.myPlayer.role.curSkill;
                for (int i = 0; i < rs.Length; i++)
                {
                    if (rs[i] != null && rs[i].skill.id == icon._activeSkill.id)
                    {
                        rs[i] = null;
                        break;
                    }
                }
                icon.updateByConfig(icon._activeSkill);
            }
            else
            {
                PassiveSkill[] rs = GameData.instance.myPlayer.role.curPassiveSkill;
                for (int i = 0; i < rs.Length; i++)
                {
                    if (rs[i] != null && rs[i].id == icon._passiveSkill.id)
                    {
                        rs[i] = null;
                        break;
                    }
                }
                icon.updateByConfig(icon._passiveSkill);
            }
            updateCurSkill();
        }
        else//选中
        {
            // Any other click selects the icon's skill. An icon with no active skill selects its
            // passive skill.
            if (icon._activeSkill != null)
            {
                _curSelectSkill = icon._activeSkill;
            }
            else
            {
                _curSelectSkill = icon._passiveSkill;
            }

            updateCurSelect();
        }
    }

    private Vector3 _btnPos1;
    private Vector3 _btnPos2;
    private UITable _effDes0;
    private Vector3 _effDes0Pos;
    private UITable _effDes1;
    private Vector3 _effDes1Pos;

    private void updateCurSelect()
    {
        if (_curSelectSkill == null)
            return;

        _curGold.text = GameData.instance.myPlayer.gold.ToString();

        // Comment above: the skill as the role has it, or null when it is not learned.
        RoleSkill rs = null;//角色身上的技能

        ActiveSkill ss = _curSelectSkill as ActiveSkill;
        PassiveSkill ps = _curSelectSkill as PassiveSkill;

        // Both default to 1. lastSkillTree actually holds the level of the role's skill in the
        // selected tree, so when that tree has nothing learned, the growth terms (level - 1) are
        // zero.
        int selSkillTree = 1;
        int lastSkillTree = 1;


        if (ss != null)
        {
            rs = GameData.instance.myPlayer.role.getSkill(ss.id);
            selSkillTree = ss.skillTree;
        }
        if (ps != null)
        {
            rs = GameData.instance.myPlayer.role.getSkill(ps.id);
            selSkillTree = ps.skillTree;
        }

        RoleSkill lastSkill =  GameData.instance.myPlayer.role.getSkillByTree(selSkillTree);
        if (lastSkill != null)
        {
            lastSkillTree = lastSkill.lv;
        }
        
        if (rs == null)
        {
            // The cost shown is the learn price when the skill is unknown, otherwise the level-up
            // price for the skill's current level from the user-level config.
            int learnGold = ss != null ? ss.learnGold : ps.learnGold;
            _needGold.text = learnGold + "";
        }
        else
        {
            UserLvConfig conf = GameData.instance.configData.getUserLv(rs.lv);
            _needGold.text = conf.skillLvGold.ToString();
        }
        // Whichever button fits the state takes _btnPos1: level-up for a learned skill, learn for
        // an unlearned one.
        _lvUpBtn.transform.localPosition = (rs != null ? _btnPos1 : _btnPos2);
        _learnBtn.transform.localPosition = (rs == null ? _btnPos1 : _btnPos2);

        // The panel is reset every time: the second table is hidden and put back in its own place
        // before the selected skill decides what to show.
        _effDes1.gameObject.SetActive(false);
        _effDes0.gameObject.SetActive(true);
        _effDes1.transform.position = _effDes1Pos;

        if (_curSelectSkill is ActiveSkill)
        {
            _curSkillName.text = ss.name;
            _des.text = ss.desc;

            // Integer math shows the current and next-level power. Example: powFactor 1200,
            // powGrow 50, level 3 gives (1200 + 100) / 10 = 130, shown as "130%", with next level
            // 130 + 50/10 = "135%".
            int eff = ss.powFactor;
            eff += (lastSkillTree - 1) * ss.powGrow;
            eff /= 10;

            UILabel[] us = TransformUtil.getComponentInChildren<UILabel>(_effDes0.transform);
            us[0].text = getStrArrAt(effDesStr, ss.type);
            us[1].text = eff + "%";
            us[2].text = (eff + (ss.powGrow / 10)) + "%";
            // "%s1" in the description text is replaced with the current power value.
            _des.text = _des.text.Replace("%s1", eff + "");

            //附加buff数值
            if (ss.buffID > 0)
            {
                DataBuff buff = GameData.instance.configData.getBuff(ss.buffID);
                // Values for the current and next level. Abs shows negative buffs as positive
                // numbers. Example: val -10, valGrow -2, level 3 give eff1 = |-14| = 14 and eff2 =
                // |-16| = 16.
                float eff1 = buff.valGrow * (lastSkillTree - 1) + buff.val;
                float eff2 = buff.valGrow * (lastSkillTree) + buff.val;
                eff1 = Mathf.Abs(eff1);
                eff2 = Mathf.Abs(eff2);
                _des.text = _des.text.Replace("%s2", eff1 + "");

                _effDes1.gameObject.SetActive(buff.valGrow != 0);

                UILabel[] us_1 = TransformUtil.getComponentInChildren<UILabel>(_effDes1.transform);
                string sss = getStrArrAt(buffDesStr, buff.type);
                // An empty label becomes a single space so both Substring calls stay in range. The
                // result is an empty label and a space as the unit.
                if (string.IsNullOrEmpty(sss))
                {
                    sss = " ";
                }
                us_1[0].text = sss.Substring(0, sss.Length - 1);
                us_1[1].text = eff1 + sss.Substring(sss.Length - 1, 1);
                us_1[2].text = eff2 + sss.Substring(sss.Length - 1, 1);
                _effDes1.Reposition();
            }
            _effDes0.Reposition();
            // The power row is hidden when the skill has no power factor. The check at the end of
            // this method then moves the buff row into its place.
            _effDes0.gameObject.SetActive(ss.powFactor > 0);
        }
        else
        {
            _curSkillName.text = ps.name;
            _des.text = ps.desc;
            // Passive values grow per level. Example: val 5, growVal 0.5, level 3 give 6, shown as
            // "6%" with "6.5%" next. rate is in tenths: rate 50, growRate 10, level 3 give 70,
            // shown as "7%" with "8%" next.
            float eff1 = ps.val;
            int eff2 = ps.rate;
            eff1 += (lastSkillTree - 1) * ps.growVal;
            eff2 += (lastSkillTree - 1) * ps.growRate;
            string[] str1 = getStrArrAt(effDesStr2, ps.type).Split(',');
            UILabel[] us = TransformUtil.getComponentInChildren<UILabel>(_effDes0.transform);
            us[0].text = str1[0];
            us[1].text = eff1 + "%";
            us[2].text = (eff1 + ps.growVal) + "%";
            // For type 7 the value is shown as a time with the seconds suffix instead of a
            // percentage.
            if (ps.type == 7)
            {
                us[1].text = UIUtil.calFloatStr(eff1, 1, true) + "秒";
                us[2].text = UIUtil.calFloatStr(eff1 + ps.growVal, 1, true) + "秒";
            }
            _effDes0.Reposition();

            // The rate row appears only when the type's label contained a comma.
            if (str1.Length >= 2)
            {
                _effDes1.gameObject.SetActive(true);
                UILabel[] us_1 = TransformUtil.getComponentInChildren<UILabel>(_effDes1.transform);
                us_1[0].text = str1[1];
                us_1[1].text = (eff2 / 10f) + "%";
                us_1[2].text = ((eff2 + ps.growRate) / 10f) + "%";
                _effDes1.Reposition();
            }

            _des.text = _des.text.Replace("%s1", eff1 + "");
            _des.text = _des.text.Replace("%s2", (eff2 / 10f) + "");
        }

        // The highlight is shown only on tree icons whose skill id matches the selection, and only
        // for the same kind of skill (active or passive).
        for (int i = 0; i < _icons.Count; i++)
        {
            for (int j = 0; j < _icons[i].skillIcons.Count; j++)
            {
                SkillIcon skillIcon = _icons[i].skillIcons[j];
                if (_curSelectSkill is ActiveSkill)
                {
                    skillIcon.selectIcon.gameObject.SetActive(skillIcon._activeSkill != null && skillIcon._activeSkill.id == (_curSelectSkill as ActiveSkill).id);
                }
                else if (_curSelectSkill is PassiveSkill)
                {
                    skillIcon.selectIcon.gameObject.SetActive(skillIcon._passiveSkill != null && skillIcon._passiveSkill.id == (_curSelectSkill as PassiveSkill).id);
                }
            }
        }

        // When the power row is hidden, the second row moves up to its position, so the panel has
        // no gap.
        if (!_effDes0.gameObject.activeSelf)
        {
            _effDes1.transform.position = _effDes0Pos;
        }

    }

    /// <summary>
    /// Index lookup that never throws. An out-of-range index returns entry 1, or entry 0 if that is
    /// the only one, or an empty string for an empty list. Example: effDesStr has 5 entries, so
    /// type 9 returns entry 1.
    /// </summary>
    private string getStrArrAt(IList<string> arr, int idx)
    {
        if (idx < 0 || idx >= arr.Count)
        {
            if (arr.Count > 1)
            {
                return arr[1];
            }
            else if (arr.Count > 0)
            {
                return arr[0];
            }
            else
            {
                return string.Empty;
            }
        }
        else
        {
            return arr[idx];
        }
    }

    /// <summary>
    /// Pushes the role's slot arrays into the four slot icons, up to the smaller of the two counts.
    /// If nothing is selected yet, it selects the first equipped skill.
    /// </summary>
    private void updateCurSkill()
    {
        if (_showIdx == 0)
        {
            RoleSkill[] rs = GameData.instance.myPlayer.role.curSkill;
            for (int i = 0; i < rs.Length && i < _lockIcons.Count; i++)
            {
                if (rs[i] != null)
                {
                    _lockIcons[i].update(rs[i].skill);
                    if (_curSelectSkill == null)
                    {
                        _curSelectSkill = rs[i].skill;
                    }
                }
                else
                {
                    // A typed null picks the ActiveSkill overload of update, so the slot is drawn
                    // empty.
                    ActiveSkill zero = null;
                    _lockIcons[i].update(zero);
                }
            }
        }
        else
        {
            PassiveSkill[] rs = GameData.instance.myPlayer.role.curPassiveSkill;
            for (int i = 0; i < rs.Length && i < _lockIcons.Count; i++)
            {
                _lockIcons[i].update(rs[i]);
                if (rs[i] != null && _curSelectSkill == null)
                {
                    _curSelectSkill = rs[i];
                }
            }
        }
    }

    private GameObject _effect;

    /// <summary>
    /// Handles only drags that started on a slot, whose ParamMono holds a LockIcon. The slot is
    /// cleared first. Dropped on another slot, iconDrop equips the skill there, which turns the
    /// drag into a move and replaces that slot's skill. Dropped anywhere else, the skill stays
    /// removed and a tip is shown.
    /// </summary>
    private void iconDragEnd(GameObject go)
    {
        UnityEngine.Debug.Log("drag end :" + go.name + " hover:" + (UICamera.hoveredObject == null ? "null" : UICamera.hoveredObject.name));
        if (UIDragDropItem.current == null)
        {
            return;
        }
        ParamMono pm = UIDragDropItem.current.gameObject.GetComponent<ParamMono>();
        if (pm == null)
        {
            return;
        }
        LockIcon skillIcon = pm.p5 as LockIcon;
        if (skillIcon == null)
        {
            return;
        }

        if (_showIdx == 0)
        {
            GameData.instance.myPlayer.role.curSkill[skillIcon.idx] = null;
        }
        else
        {
            GameData.instance.myPlayer.role.curPassiveSkill[skillIcon.idx] = null;
        }

        if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent<ParamMono>() && UICamera.hoveredObject.GetComponent<ParamMono>().p5 is LockIcon)//托动到锁定栏
        {
            iconDrop(UICamera.hoveredObject, go);
        }
        else
        {
            ToolTipManager.instance.showNormalMes("技能卸下成功！");
            UIUtil.showFightChange();
        }
        updateList();
    }

    /// <summary>
    /// The dragged item may be a tree icon (SkillIcon) or a slot (LockIcon, whose inner icon is
    /// used), and the target must be a slot. Any slot already holding this skill is cleared first,
    /// so a skill occupies one slot at most. The skill then goes into the target slot.
    /// </summary>
    private void iconDrop(GameObject go, GameObject g2)
    {
        UnityEngine.Debug.Log("drop :" + go.name + "," + g2.name);
        if (UIDragDropItem.current == null)
        {
            return;
        }
        ParamMono pm = UIDragDropItem.current.gameObject.GetComponent<ParamMono>();
        if (pm == null)
        {
            return;
        }
        SkillIcon skillIcon = pm.p5 as SkillIcon;
        if (skillIcon == null)
        {
            LockIcon lockIcon = pm.p5 as LockIcon;
            skillIcon = lockIcon.skillIcon;
        }

        if (skillIcon == null || skillIcon._activeSkill == null)
        {
            return;
        }

        ParamMono pm2 = go.GetComponent<ParamMono>();
        if (pm2 == null)
        {
            return;
        }
        LockIcon dskillIcon = pm2.p5 as LockIcon;
        if (dskillIcon == null)
        {
            return;
        }

        if (_showIdx == 0)
        {
            RoleSkill[] rs = GameData.instance.myPlayer.role.curSkill;
            for (int i = 0; i < rs.Length; i++)
            {
                if (rs[i] != null && rs[i].skill.id == skillIcon._activeSkill.id)
                {
                    rs[i] = null;
                }
            }
            GameData.instance.myPlayer.role.curSkill[dskillIcon.idx] = GameData.instance.myPlayer.role.getSkill(skillIcon._activeSkill.id);
            ToolTipManager.instance.showNormalMes("技能上阵成功！");

            SoundController.instance.playUI("sound_skillfight");

            // The equip effect and sound play at the target slot's position.
            _effect.transform.position = dskillIcon.tf.position;
            _effect.particleSystem.Play();

        }
        else
        {
            if (GameData.instance.myPlayer.role.getPSkill(skillIcon._passiveSkill.id) == null)
            {
                ToolTipManager.instance.showNormalMes("该技能未解锁");
                return;
            }

            PassiveSkill[] rs = GameData.instance.myPlayer.role.curPassiveSkill;
            for (int i = 0; i < rs.Length; i++)
            {
                if (rs[i] != null && rs[i].id == skillIcon._passiveSkill.id)
                {
                    rs[i] = null;
                }
            }
            GameData.instance.myPlayer.role.curPassiveSkill[dskillIcon.idx] = GameData.instance.myPlayer.role.getPSkill(skillIcon._passiveSkill.id);

        }

        updateList();
        // Other listeners are notified through the named event after every drop that reached this
        // point.
        MvcEventDispatcher.instance.dispatch(new EventBase("guid_5"));

        UIUtil.showFightChange();
    }

    private void btnClickHandler()
    {
        if (UIButton.current == _closeBtn)
        {
            // The old snapshot is kept, then compared with a fresh one. Only when the helper
            // reports a difference are the non-zero ids sent as a list, in slot order. Example:
            // [3,0,5,0] becoming [5,0,3,0] sends [5,3].
            List<int> aa = _oldCur1;
            initOldCur();
            if (!CollectionUtil.isArryEquipOrder<int>(aa, _oldCur1))
            {
                List<DynamicObj> list = new List<DynamicObj>();
                for (int i = 0; i < _oldCur1.Count; i++)
                {
                    if (_oldCur1[i] == 0)
                    {
                        continue;
                    }
                    DynamicObj info = new DynamicObj(new object[] { "skillid", _oldCur1[i] });
                    list.Add(info);
                }
                DynamicObj parma = new DynamicObj(new object[] { "count", list });
                NetManager.instance.sendProto(953, parma, true);
            }
        }
        else if (UIButton.current == _lvUpBtn)
        {
            // Level-up needs a learned skill, enough gold, and a player level above the skill's
            // level. When it fails, the first failing condition picks the tip. Example: skill
            // level 20 at player level 20 shows the level tip.
            ActiveSkill ss = _curSelectSkill as ActiveSkill;
            PassiveSkill ps = _curSelectSkill as PassiveSkill;
            if (ss == null && ps == null)
                return;
            int id = ss != null ? ss.id : ps.id;
            RoleSkill rs = GameData.instance.myPlayer.role.getSkill(id);
            if (rs == null)
                return;
            UserLvConfig conf = GameData.instance.configData.getUserLv(rs.lv);
            _needGold.text = conf.skillLvGold.ToString();
            if (GameData.instance.myPlayer.gold >= conf.skillLvGold &&
                GameData.instance.myPlayer.playerLevel > rs.lv)
            {
                NetManager.instance.sendProtoParams(958, id);
            }
            else if (GameData.instance.myPlayer.gold < conf.skillLvGold)
            {
                ToolTipManager.instance.showNormalMes("金钱不足");
            }
            else if (GameData.instance.myPlayer.playerLevel <= rs.lv)
            {
                ToolTipManager.instance.showNormalMes("技能等级不能超过玩家等级");
            }
        }
        else if (UIButton.current == _learnBtn)
        {
            ActiveSkill ss = _curSelectSkill as ActiveSkill;
            PassiveSkill ps = _curSelectSkill as PassiveSkill;
            if (ss == null && ps == null)
            {
                return;
            }
            int id = ss != null ? ss.id : ps.id;
            int learnGold = ss != null ? ss.learnGold : ps.learnGold;
            int learnLv = ss != null ? ss.learnLv : ps.learnLv;
            int selSkillTree = ss != null ? ss.skillTree : ps.skillTree;

            // rs is the role's current skill in the same tree. When one exists, learning becomes a
            // relearn: the gold check is skipped and a confirmation box is shown instead. The
            // level check applies in both cases.
            RoleSkill rs = GameData.instance.myPlayer.role.getSkillByTree(selSkillTree);
            RoleSkill last = GameData.instance.myPlayer.role.getSkillByTree(selSkillTree - 1);

            if (GameData.instance.myPlayer.gold < learnGold && rs == null)
            {
                ToolTipManager.instance.showNormalMes("金钱不足");
            }
            else if (GameData.instance.myPlayer.playerLevel < learnLv)
            {
                ToolTipManager.instance.showNormalMes("等级不足");
            }
            else if (rs != null)
            {
                MessageBoxManager.instance.addMes("重新学习该阶的技能需要消耗一个[00ff00]技能重置勋章[-]确定继续吗？", learnClickHandler, null, new int[] { 0, 1 });
            }
            else
            {
                string des = ss != null ? ss.name : ps.name;
                _checkMes.text = _checkStr.Replace("%s", des);
                // Trees above 2 need the confirmation panel; trees 1 and 2 send the learn request
                // at once.
                if (selSkillTree > 2)
                {
                    _checkObj.SetActive(true);
                }
                else
                {
                    sendLearn();
                }
            }

        }
        else if (UIButton.current == _okBtn)
        {
            sendLearn();
        }
        else if (UIButton.current == _cancleBtn)
        {
            _checkObj.SetActive(false);
        }
    }

    /// <summary>
    /// Shared by the direct learn path and the confirmation button. It sends the selected skill's
    /// id and hides the confirmation panel.
    /// </summary>
    private void sendLearn()
    {
        ActiveSkill ss = _curSelectSkill as ActiveSkill;
        PassiveSkill ps = _curSelectSkill as PassiveSkill;
        if (ss == null && ps == null)
        {
            return;
        }
        int id = ss != null ? ss.id : ps.id;

        NetManager.instance.sendProtoParams(963, id);

        _checkObj.SetActive(false);
    }

    /// <summary>
    /// Config id of the item counted in the bag before a relearn request is sent.
    /// </summary>
    private int changeSkillItemID = 60201;

    /// <summary>
    /// Only result 0 sends a request. It checks that the bag holds the item, then sends the id of
    /// the skill currently learned in the tree (skill, or skill2 when skill is null) together with
    /// the selected skill's id.
    /// </summary>
    private void learnClickHandler(int result, object info)
    {
        if (result == 0)
        {
            int num = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(changeSkillItemID);
            GoodsConfig goods = GameData.instance.configData.getGoodsConfigByID(changeSkillItemID);
            if (num <= 0)
            {
                ToolTipManager.instance.showNormalMes(goods.name + "不足");
                return;
            }
           

            ActiveSkill ss = _curSelectSkill as ActiveSkill;
            PassiveSkill ps = _curSelectSkill as PassiveSkill;
            if (ss == null && ps == null)
            {
                return;
            }
            int id = ss != null ? ss.id : ps.id;
            int selSkillTree = ss != null ? ss.skillTree : ps.skillTree;

            RoleSkill rs = GameData.instance.myPlayer.role.getSkillByTree(selSkillTree);
            int rid = rs.skill != null ? rs.skill.id : rs.skill2.id;

            NetManager.instance.sendProtoParams(966, new object[] { rid, id });
        }
    }



}
