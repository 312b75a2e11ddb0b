/*
 * Binds one funnel's data and config to an NGUI widget tree. The constructor looks up optional
 * child widgets by path and hides the active and passive skill templates. updateByData fills
 * level, growth, fire state and the owned-skill icons, then passes data.config to updateByCofing,
 * which fills name, icon, growth range and the config's skill list, and loads a 3D model under
 * modelPos. Skill grids are cleared and rebuilt from clones of the hidden templates on every
 * update. Clicks on the root are forwarded to onClick with this icon as the argument.
 */
using UnityEngine;

public class FunnelIcon
{
    public Transform tform;
    public UIEventListener listener;
    private UILabel _paoName;
    private UILabel _paoLv;
    private UILabel _paoGrowValue;
    private UILabel _growRange;
    private UILabel _hp;
    private UILabel _att;
    private UILabel _def;
    private UISprite _paoIcon;
    private UISprite _paoState;
    private UISprite _openFire;
    private UIScrollView _skillView;
    private UIGrid _skillGrid;
    private Transform _actSkill;
    private Transform _passSkill;
    private UIScrollView _showSkillView;
    private UIGrid _showSkillGrid;
    private Transform _selected;
    public FunnelData fData;
    public FunnelConfig fConfig;
    private UISprite _applyNum;
    public delegate void IconClick(FunnelIcon icon);
    public IconClick onClick;
    private Transform _modelPos;
    /// <summary>
    /// With a null transform every field stays null, so the widget checks in later updates skip
    /// their work.
    /// </summary>
    public FunnelIcon(Transform tform)
    {
        if (tform == null)
        {
            return;
        }
        this.tform = tform;
        _paoName = TransformUtil.tryGetCompoent<UILabel>(tform, "paoName");
        _paoLv = TransformUtil.tryGetCompoent<UILabel>(tform, "paoLv");
        _paoIcon = TransformUtil.tryGetCompoent<UISprite>(tform, "paoIcon");
        _paoState = TransformUtil.tryGetCompoent<UISprite>(tform, "paoState");
        _openFire = TransformUtil.tryGetCompoent<UISprite>(tform, "openFire");
        _paoGrowValue = TransformUtil.tryGetCompoent<UILabel>(tform, "paoGrowValue");
        _applyNum = TransformUtil.tryGetCompoent<UISprite>(tform, "applyNum");
        _growRange = TransformUtil.tryGetCompoent<UILabel>(tform, "growRange");
        _hp = TransformUtil.tryGetCompoent<UILabel>(tform, "hp");
        _att = TransformUtil.tryGetCompoent<UILabel>(tform, "att");
        _def = TransformUtil.tryGetCompoent<UILabel>(tform, "def");
        _selected = tform.Find("selected");
        _skillView = TransformUtil.tryGetCompoent<UIScrollView>(tform, "SkillView");
        _showSkillView = TransformUtil.tryGetCompoent<UIScrollView>(tform, "showSkillView");
        _skillGrid = TransformUtil.tryGetCompoent<UIGrid>(tform, "SkillView/SkillGrid");
        _showSkillGrid = TransformUtil.tryGetCompoent<UIGrid>(tform, "showSkillView/showSkillGrid");
        _modelPos = tform.Find("modelPos");
        _actSkill = tform.Find("actSkill");
        // The skill children act only as templates to clone, so they are hidden and only their
        // copies appear in the grids.
        if (_actSkill != null)
        {
            _actSkill.gameObject.SetActive(false);
        }
        _passSkill = tform.Find("passSkill");
        if (_passSkill != null)
        {
            _passSkill.gameObject.SetActive(false);
        }
        listener = tform.GetComponent<UIEventListener>();
        if (listener != null)
        {
            // Plain assignment replaces any click handler already on the listener.
            listener.onClick = Onclick;
        }
    }
    /// <summary>
    /// fData is stored before the null check, so passing null clears the held data without touching
    /// the widgets.
    /// </summary>
    public void updateByData(FunnelData data)
    {
        this.fData = data;
        if (data == null)
        {
            return;
        }
        if (_paoLv)
        {
            _paoLv.text = "Lv " + data.lv;
        }
        if (_paoGrowValue)
        {
            // grow is kept in hundredths, so 1234 shows as "12.34".
            _paoGrowValue.text = string.Format("{0:f2}", data.grow / 100f);
        }
        if (_openFire)
        {
            // The open-fire mark shows only on the funnel whose serverId matches the role's
            // current funnel.
            _openFire.gameObject.SetActive(GameData.instance.myPlayer.role.curFunnelServerId == data.serverId);
        }
        if (_skillView && _skillGrid)
        {
            // The grid is emptied first so repeated updates don't pile up icons; this branch needs
            // the actSkill and passSkill templates to exist.
            TransformUtil.destroyAllChild(_skillGrid.transform);
            GameObject temp = null;
            int index = 0;
            foreach (int key in data.skills.Keys)
            {
                index++;
                // A skills value of 1 marks an active skill, which gets the active template and
                // config lookup; any other value is treated as passive.
                if (data.skills[key] == 1)
                {
                    temp = NGUITools.AddChild(_skillGrid.gameObject, _actSkill.gameObject);
                    ActiveSkill skill = GameData.instance.configData.getActiveSkill(key);
                    if (skill != null)
                    {
                        IconMananger.instance.updateSkill(temp.GetComponent<UISprite>(), skill);
                    }
                    // The tooltip is attached even when the skill lookup returned null.
                    ToolTipManager.instance.addSkillTip(temp, skill);
                }
                else
                {
                    temp = NGUITools.AddChild(_skillGrid.gameObject, _passSkill.gameObject);
                    PassiveSkill skill = GameData.instance.configData.getPassiveSkill(key);
                    if (skill != null)
                    {
                        IconMananger.instance.updateSkill(temp.GetComponent<UISprite>(), skill);
                    }
                    ToolTipManager.instance.addSkillTip(temp, skill);
                }
                // Names are a 1-based counter in the dictionary's enumeration order.
                temp.name = index + "";
                temp.SetActive(true);
            }
            // Flagging the grid and resetting the scroll view lays out the new children and
            // scrolls back to the start.
            _skillGrid.repositionNow = true;
            _skillView.ResetPosition();
        }

        if (_applyNum)
        {
            checkTipShow();
        }
        // The config part of the display is refreshed only when the data carries a config.
        if (data.config != null)
        {
            updateByCofing(data.config);
        }
    }
    /// <summary>
    /// Returns and shows the applyNum mark only when this is the current funnel, the next level
    /// does not exceed the player level, and the grow config for the current level has 1 as its
    /// first material's first value with gold covering material[0][2]. Example: lv 9, player level
    /// 10, material[0] = {1, x, 500} and 600 gold gives true. It writes _applyNum without a null
    /// check.
    /// </summary>
    public bool checkTipShow()
    {
        bool state = false;
        if (fData != null && GameData.instance.myPlayer.role.curFunnelServerId == fData.serverId)
        {
            if (fData != null && fData.lv + 1 <= GameData.instance.myPlayer.playerLevel)
            {
                FunnelGrowConfig nowIconConfig = GameData.instance.configData.getFunnelGrowByLv(fData.lv);
                if (nowIconConfig != null && nowIconConfig.material[0][0] == 1 && GameData.instance.myPlayer.gold - nowIconConfig.material[0][2] >= 0)
                {
                    state = true;
                }
            }
        }
        _applyNum.gameObject.SetActive(state);
        return state;
    }
    /// <summary>
    /// A null config is ignored and fConfig keeps its previous value.
    /// </summary>
    public void updateByCofing(FunnelConfig config)
    {
        if (config == null)
        {
            return;
        }
        this.fConfig = config;
        if (_paoName)
        {
            string qua;
            // Quality above 1 gets the coloured tag and everything else gets white; "[-]" closes
            // the NGUI colour tag.
            if (config.quality > 1)
            {
                qua = "[faea3c]";
            }
            else
            {
                qua = "[ffffff]";
            }
            _paoName.text = qua + config.name + "[-]";
        }

        if (_paoIcon)
        {
            IconMananger.instance.updateFunnel(_paoIcon, config);
        }
        if (_growRange)
        {
            // Range bounds are in hundredths, so {150, 300} shows "1.50 ~ 3.00".
            _growRange.text = string.Format("{0:f2} ~ {1:f2}", config.growRange[0] / 100f, config.growRange[1] / 100f);
        }
        if (_showSkillGrid && _showSkillView)
        {
            TransformUtil.destroyAllChild(_showSkillGrid.transform);
            GameObject temp = null;
            int index = 0;
            for (int i = 0; i < config.actSkill.Length; i++)
            {
                temp = NGUITools.AddChild(_showSkillGrid.gameObject, _actSkill.gameObject);
                // Active clones are named 0 to n-1 and passive ones start at 11, so the names stay
                // distinct while there are at most 11 active skills. Example: two active and one
                // passive give "0", "1", "11".
                temp.name = i + "";
                temp.SetActive(true);
                ActiveSkill skill = GameData.instance.configData.getActiveSkill(config.actSkill[i]);
                if (skill != null)
                {
                    IconMananger.instance.updateSkill(temp.GetComponent<UISprite>(), skill);
                }
                ToolTipManager.instance.addSkillTip(temp, skill);
            }
            for (int i = 0; i < config.passSkill.Length; i++)
            {
                temp = NGUITools.AddChild(_showSkillGrid.gameObject, _passSkill.gameObject);
                temp.name = (i + 11) + "";
                temp.SetActive(true);
                PassiveSkill skill = GameData.instance.configData.getPassiveSkill(config.passSkill[i]);
                if (skill != null)
                {
                    IconMananger.instance.updateSkill(temp.GetComponent<UISprite>(), skill);
                }
                ToolTipManager.instance.addSkillTip(temp, skill);
            }
            _showSkillGrid.repositionNow = true;
            _showSkillView.ResetPosition();
        }
        if (_modelPos)
        {
            // The old model is removed before the load starts; the new one is attached later in
            // loadedAssWeaponRes.
            TransformUtil.destroyAllChild(_modelPos);
            ResManager.instance.load("Weapon" + config.model, loadedAssWeaponRes);
        }
    }
    /// <summary>
    /// Reads fData.serverId, so updateByData must have set fData first.
    /// </summary>
    public void updateOnfireState()
    {
        if (_openFire)
        {
            _openFire.gameObject.SetActive(GameData.instance.myPlayer.role.curFunnelServerId == fData.serverId);
        }
    }
    /// <summary>
    /// Only the level label is refreshed, leaving the rest of the display unchanged.
    /// </summary>
    public void updateLvState(FunnelData data)
    {
        if (_paoLv && data != null)
        {
            _paoLv.text = "Lv " + data.lv;
        }
    }
    public void selectedIcon(bool state)
    {
        if (_selected)
        {
            _selected.gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// Asset-load callback that returns early if modelPos is gone. Otherwise it clones the asset at
    /// modelPos, parents it there 40 units down with a fixed tilt, and moves it to the UI3D layer
    /// so cameras drawing that layer render it.
    /// </summary>
    void loadedAssWeaponRes(object res,object p1)
    {
        if (_modelPos == null)
        {
            return;
        }
        GameObject source = res as GameObject;
        GameObject obj = Object.Instantiate(source, _modelPos.transform.position, _modelPos.transform.rotation) as GameObject;
        obj.transform.parent = _modelPos.transform;
        obj.transform.localPosition = new Vector3(0, -40, 0);
        obj.transform.Rotate(new Vector3(15, -145, 15));//旋转
        WeaponAction.addAssitTween(obj.gameObject);
        NGUITools.SetLayer(obj, LayerMask.NameToLayer("UI3D"));
    }
    /// <summary>
    /// Adapts the listener's GameObject callback to onClick, which receives this icon.
    /// </summary>
    void Onclick(GameObject obj)
    {
        if (onClick != null)
        {
            onClick(this);
        }
    }
}
