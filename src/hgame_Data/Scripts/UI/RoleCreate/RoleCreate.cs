/*
 * Runs the character creation window. initComponent finds the UI nodes, builds one preview Skill
 * on the model anchor for each button whose name starts with "skill", and routes all clicks to
 * skillClick or BtnHandler. updateByModle loads the role configs and shows the first one. showRole
 * swaps the 3D preview and its junior or senior gear, replays the left panel tween, and schedules
 * updateP to refresh the markers and description partway through it. The OK button validates the
 * name, stores the role and name on the player and sends proto 10. The loaded* callbacks place a
 * loaded model or weapon on the UI3D layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleCreate : WindowBase
{
    private GameObject _model;
    private GameObject _modelPos;
    private RoleConfig[] _roles;
    private RoleConfig _currRole;
    private UILabel _desc;
    private UIInput _roleName;
    private UIButton _manBtn;
    private UIButton _womenBtn;
    private UIButton _okBtn;
    private UIButton _randomBtn;
    private GameObject _select0;
    private GameObject _select1;
    private GameObject _prepoty0;
    private GameObject _prepoty1;
    private UIButton _showBtn0;
    private UIButton _showBtn1;

    //选择的是男孩还是女孩
    private bool isMan = false;

    private UIButton[] _skillBtns;
    private List<Skill> _skillAction;
    private TweenPosition _tnleft;
    /// <summary>
    /// Senior preview gear read by showRole: index 0 is a weapon id, 1 a funnel id, 2 a wing id,
    /// and 0 means none. Index 3 is not read here.
    /// </summary>
    public int[] _seniorPei = new int[] { 1102, 1005, 201, 59 };
    /// <summary>
    /// Junior preview gear in the same layout: only weapon 1101.
    /// </summary>
    public int[] _juniorPei = new int[] { 1101, 0, 0, 0 };
    /// <summary>
    /// Preview tier currently shown (0 junior, 1 senior). -1 means nothing has been shown yet.
    /// </summary>
    private int curSen = -1;
    public RoleCreate()
    {
    }

    public override void initComponent()
    {
        base.initComponent();

        _modelPos = _transform.Find("role/modelPos").gameObject;
        _desc = _transform.Find("left/tn/desc").GetComponent<UILabel>();
        _tnleft = _transform.Find("left/tn").GetComponent<TweenPosition>();
        _roleName = _transform.Find("roleName").GetComponent<UIInput>();
        _manBtn = _transform.Find("manBtn").GetComponent<UIButton>();
        _womenBtn = _transform.Find("womenBtn").GetComponent<UIButton>();
        _okBtn = _transform.Find("okBtn").GetComponent<UIButton>();
        _randomBtn = _transform.Find("randomBtn").GetComponent<UIButton>();
        _select0 = _transform.Find("select0").gameObject;
        _select1 = _transform.Find("select1").gameObject;
        _prepoty0 = _transform.Find("left/tn/prepoty0").gameObject;
        _prepoty1 = _transform.Find("left/tn/prepoty1").gameObject;
        _showBtn0 = _transform.Find("showBtn0").GetComponent<UIButton>();
        _showBtn1 = _transform.Find("showBtn1").GetComponent<UIButton>();

        // Collects the buttons under left/tn whose names carry the "skill" prefix.
        UIButton[] btns = TransformUtil.getChildComponentByPreName<UIButton>(_transform.Find("left/tn").transform, "skill", -1);
        _skillBtns = btns;
        _skillAction = new List<Skill>();
        for (int i = 0; i < btns.Length; i++)
        {
            // The skill id is the name after its first five characters. For example, "skill1005"
            // gives 1005. A non-numeric suffix makes Convert.ToInt32 throw.
            int skillID = System.Convert.ToInt32(btns[i].name.Substring(5));
            IconMananger.instance.updateSkill(btns[i].GetComponent<UISprite>(), GameData.instance.configData.getActiveSkill(skillID));

            EventDelegate.Add(btns[i].onClick, skillClick);

            // Each Skill sits on the model anchor at the same index as its button. skillClick and
            // Update pair buttons with skills by position only.
            Skill skill = _modelPos.AddComponent<Skill>();
            skill.Init(i, skillID, 0, 1, null);
            skill.isOnlyShow = true;
            _skillAction.Add(skill);
        }




        EventDelegate.Add(_manBtn.onClick, BtnHandler);
        EventDelegate.Add(_womenBtn.onClick, BtnHandler);
        EventDelegate.Add(_okBtn.onClick, BtnHandler);
        EventDelegate.Add(_randomBtn.onClick, BtnHandler);
        EventDelegate.Add(_showBtn0.onClick, BtnHandler);
        EventDelegate.Add(_showBtn1.onClick, BtnHandler);


        // changNamOk has an empty body, so "name_change" events have no effect here.
        addUpdateEvent("name_change", changNamOk);
    }

    private void skillClick()
    {
        // UIButton.current is the button firing this click. Its slot in _skillBtns selects the
        // matching Skill, and -1 is ignored.
        int index = Array.IndexOf(_skillBtns, UIButton.current);
        if (index >= 0 && _skillAction[index].canCast())
        {
            _skillAction[index].cast(1, 0, _modelPos.transform, 0, 0, 0f, 0f, 0f, false
                , HeroAction.getSkillPosOffset(_skillAction[index]), false);
            Animator animator = _modelPos.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                int aID = _skillAction[index].data.actionID;
                // actionID 1 or 2 fires both "skillN" and "downskillN". 3 or more fires "shoot". 0
                // or below casts with no animator trigger.
                if (aID > 0 && aID < 3)
                {
                    animator.SetTrigger("skill" + aID);
                    animator.SetTrigger("downskill" + aID);
                }
                if (aID >= 3)
                {
                    animator.SetTrigger("shoot");
                }
            }
        }
    }

    void Update()
    {
        if (_skillBtns == null || _skillAction == null)
        {
            return;
        }
        for (int i = 0; i < _skillBtns.Length; i++)
        {
            // Fill runs from 1 down to 0 over onlyShowDelay seconds since the last cast. For
            // example, with a delay of 2 and 0.5 s elapsed, 1 - 0.25 = 0.75. After the delay the
            // computed value goes below zero.
            float amou = 1f - (Time.time - _skillAction[i].lastSkillTime) / _skillAction[i].onlyShowDelay;
            _skillBtns[i].transform.Find("shield").GetComponent<UISprite>().fillAmount = amou;
        }

    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        _roles = GameData.instance.configData.getAllRoleConfig();

        // Index 0 is treated as the male role and index 1 as the female role, so at least two
        // configs are expected.
        showRole(_roles[0], 0);
        isMan = true;

        // Set after showRole has restarted the tween, so on open the panel tween continues from
        // its midpoint.
        _tnleft.tweenFactor = 0.5f;
    }

    void changNamOk(EventBase e)
    {
    }

    // btn hand////////////////////////////////////////////////////////////////////////////////
    private void BtnHandler()
    {
        // Dispatches by comparing the clicked button against each stored button.
        if (UIButton.current == _manBtn)
        {
            // Clicking the gender already shown does nothing, which avoids reloading the model and
            // replaying sounds.
            if (isMan)
            {
                return;
            }
            isMan = true;
            showRole(_roles[0], 0);
        }
        else if (UIButton.current == _womenBtn)
        {
            if (!isMan)
            {
                return;
            }
            isMan = false;
            showRole(_roles[1], 0);
        }
        else if (UIButton.current == _randomBtn)
        {
            _roleName.value = TeamMesUI.getRandomName();
        }
        else if (UIButton.current == _okBtn)
        {

            // The name must be non-empty and at most 6 characters. The limit counts UTF-16 chars,
            // so each Chinese character counts as one.
            if (string.IsNullOrEmpty(_roleName.value))
            {
                ToolTipManager.instance.showNormalMes("请输入姓名");
                return;
            }
            if (_roleName.value.Length > 6)
            {
                ToolTipManager.instance.showNormalMes("名字长度不能超过6");
                return;
            }

            // Role and name are written to the local player before proto 10 is sent with the role
            // id and name.
            GameData.instance.myPlayer.role.roleConfig = _currRole;

            GameData.instance.myPlayer.name = _roleName.value;
            NetManager.instance.sendProtoParams(10u, _currRole.id, _roleName.value);
        }
        else if (UIButton.current == _showBtn0)
        {
            // Both show buttons keep the current role and switch between the junior (0) and senior
            // (1) preview.
            showRole(_currRole, 0);
        }
        else if (UIButton.current == _showBtn1)
        {
            showRole(_currRole, 1);
        }
    }

    private void showRole(RoleConfig role, int senior)
    {
        // The same role and tier are a no-op: no sound and no model reload.
        if (_currRole == role && curSen == senior)
        {
            return;
        }
        SoundController.instance.stopUIPlay();
        SoundController.instance.playUI("sound_role");
        // Role id 1 gets one hero voice and every other id gets the other.
        if (role.id == 1)
        {
            SoundController.instance.playUI("sound_hero_1002");
        }
        else
        {
            SoundController.instance.playUI("sound_hero_1101");
        }
        string skinName = string.Empty;
        // A senior skin is looked up only for role ids 1 and 2 at tier 1. Otherwise skinName stays
        // empty.
        if (role.id == 2 && senior == 1)
        {
            skinName = GameData.instance.configData.getSkinName("250");
        }
        if (role.id == 1 && senior == 1)
        {
            skinName = GameData.instance.configData.getSkinName("150");
        }
        _currRole = role;
        curSen = senior;
        // The button for the tier being shown is disabled and the other is enabled.
        _showBtn0.isEnabled = (curSen == 0) == false;
        _showBtn1.isEnabled = (curSen == 1) == false;

        // Zero entries become null gear. For example, junior {1101,0,0,0} yields weapon 1101 with
        // no funnel or wing.
        int[] pei = senior == 0 ? _juniorPei : _seniorPei;
        WeaponData w = pei[0] != 0 ? new WeaponData(pei[0], 1, pei[0], 0) : null;
        FunnelData f = pei[1] != 0 ? new FunnelData(pei[1], 1, 1, 0, 0, 0, 0, new Dictionary<int, int>(), new Dictionary<int, int>(), GameData.instance.configData.getFunnelConfigById(pei[1])) : null;
        WingData wi = pei[2] != 0 ? new WingData(pei[2], 1, 0, pei[2]) : null;

        // The previous preview is destroyed first so only one model sits under the anchor.
        TransformUtil.destroyAllChild(_modelPos.transform);
        HeroIcon.loadHeroModel(_modelPos.transform, "model_hero_" + role.model, w, f, null, wi, skinName);

        _tnleft.resetToPlay();
        // Unregistering first means rapid switching leaves a single pending refresh. It is timed
        // at half the tween duration, so the text and markers change midway through the panel
        // animation.
        TimerUtil.instance.unregistRepeatFunc(updateP);
        TimerUtil.instance.registRepeatFunc(updateP, _tnleft.duration / 2, 1);

    }

    private void updateP()
    {
        if (_currRole == null)
        {
            return;
        }
        // The markers and attribute panels are keyed to role ids 1 and 2. Any other id hides all
        // four.
        _select0.SetActive(_currRole.id == 1);
        _select1.SetActive(_currRole.id == 2);
        _prepoty0.SetActive(_currRole.id == 1);
        _prepoty1.SetActive(_currRole.id == 2);
        _desc.text = _currRole.des;
    }

    /// <summary>
    /// Loaded-model callback. It adds the prefab under the anchor at scale 360, turned 180 degrees
    /// on Y and on the UI3D layer. It then loads the model of weapon 1101 with loadedWeaponRes as
    /// the callback and plays "skill_1" on every animator layer.
    /// </summary>
    private void loadedModle(object res, object configID)
    {
        TransformUtil.destroyAllChild(_modelPos.transform);
        GameObject meg = NGUITools.AddChild(_modelPos.gameObject, res as GameObject);
        meg.transform.localPosition = Vector3.zero;
        meg.transform.localScale = new Vector3(360, 360, 360);
        meg.transform.localEulerAngles = new Vector3(0, 180, 0);
        NGUITools.SetLayer(meg, LayerMask.NameToLayer("UI3D"));
        _model = meg;

        //动画只有武器表现
        WeaponConfig config = GameData.instance.configData.getWeaponConfigByID(1101);
        WeaponModel wmc = GameData.instance.configData.getWeaponModelConfig(config.model);
        ResManager.instance.load("Weapon" + wmc.modleID, loadedWeaponRes, null, null, null);

        Animator animator = _model.GetComponent<Animator>();
        for (int i = 0; i < animator.layerCount; i++)
        {
            animator.Play("skill_1", i);
        }
    }

    private void loadedWeaponRes(object res, object p1)
    {
        // The model may be gone by the time the asynchronous load returns.
        if (_model == null)
        {
            return;
        }
        Transform handWeapon = TransformUtil.GetTransform(_model.transform, "Bip01 R Hand");
        Transform handWeapon2 = TransformUtil.GetTransform(_model.transform, "Bip01 L Hand");
        // Each hand bone is searched under the "Bip01" naming first, then "Bip001".
        if (handWeapon == null)
        {
            handWeapon = TransformUtil.GetTransform(_model.transform, "Bip001 R Hand");
        }
        if (handWeapon2 == null)
        {
            handWeapon2 = TransformUtil.GetTransform(_model.transform, "Bip001 L Hand");
        }

        GameObject datam = res as GameObject;

        // The weapon is instantiated at the right hand, parented to it, and its local transform is
        // reset to a fixed rotation.
        GameObject meg = UnityEngine.Object.Instantiate(datam, handWeapon.position, handWeapon.rotation) as GameObject;
        NGUITools.SetLayer(meg, LayerMask.NameToLayer("UI3D"));
        meg.transform.parent = handWeapon.transform;
        meg.transform.localScale = Vector3.one;
        meg.transform.localPosition = Vector3.zero;
        meg.transform.localEulerAngles = new Vector3(-9, -90, -90);

        //武器
        PlayerRoleData playerRole = GameData.instance.myPlayer.role;
        if (playerRole.weapons[0] != null)
        {
            WeaponConfig config = playerRole.weapons[0].config;
            // Melee types put a second copy of the same weapon in the left hand with its own
            // rotation. The animator's "guntype" is set to the type value.
            if (config.type > 10)     //近战类型
            {
                GameObject meg2 = UnityEngine.Object.Instantiate(datam, handWeapon2.position, handWeapon2.rotation) as GameObject;
                NGUITools.SetLayer(meg2, LayerMask.NameToLayer("UI3D"));
                meg2.transform.parent = handWeapon2.transform;
                meg2.transform.localScale = Vector3.one;
                meg2.transform.localPosition = Vector3.zero;
                meg2.transform.localEulerAngles = new Vector3(0, -90, 90);
                _model.GetComponent<Animator>().SetInteger("guntype", config.type);
            }
        }



    }

    /// <summary>
    /// Assist-weapon callback. It scales the loaded object by the modleScale of weapons[1]'s model
    /// and parents it to the model.
    /// </summary>
    private void loadedAssWeaponRes(object res, object p1)
    {
        if (_model == null)
        {
            return;
        }
        GameObject datam = res as GameObject;

        PlayerRoleData playerRole = GameData.instance.myPlayer.role;
        WeaponConfig wConfig = playerRole.weapons[1].config;
        WeaponModel ass = GameData.instance.configData.getWeaponModelConfig(wConfig.model);
        GameObject meg = UnityEngine.Object.Instantiate(datam, _model.transform.position, _model.transform.rotation) as GameObject;
        meg.transform.localScale = new Vector3(ass.modleScale, ass.modleScale, ass.modleScale);
        meg.transform.parent = _model.transform;

        // Translate works in the object's own axes after parenting, offsetting it beside the model
        // before the assist tween is attached.
        meg.transform.Translate(-0.6f, 1.2f, 0.5f);
        WeaponAction.addAssitTween(meg.gameObject);

        NGUITools.SetLayer(meg, LayerMask.NameToLayer("UI3D"));
    }



}
