/*
 * Builds and refreshes one hero card in the NGUI interface from a Transform whose named children
 * are optional, so one class serves many card layouts. The constructor finds the widgets and wires
 * clicks. updateByData fills the fields tied to an owned hero, then always ends in updateByConfig,
 * which fills the static hero data, starts the 3D model load and lays out skills and bonus rows.
 * Model loading runs through resource callbacks that attach weapons to hand bones once the body
 * exists. A separate static path, loadHeroModel, builds a preview model and counts outstanding
 * weapon loads before firing its finish delegate.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroIcon
{
    /// <summary>
    /// Widget references found by child name in the constructor; any of them may be null when the
    /// prefab lacks that child, so the update methods test a widget before writing to it.
    /// </summary>
    public UILabel useCount;
    UILabel _heroAt;
    UILabel _heroHp;
    UILabel _heroDf;
    UILabel _heroCrit;
    public UISprite _heroIcon;
    UISprite _iconBg;
    UISprite _bigIcon;
    UISprite _bigIconBg;
    UILabel _heroName;
    UILabel _heroType;
    UILabel _heroTypeDes;
    public UILabel _heroLv;
    UILabel _heroStrengLv;
    UILabel _fightPower;//战力
    public UISprite _heroReady;
    public UISprite _assistHeroReady;
    private UIProgressBar _heroExpBar;
    private UILabel _heroExpText;
    public UIProgressBar _starExpBar;
    public UILabel _starExpText;
    public UIProgressBar _heroChipBar;
    public UILabel _heroChipText;
    public UILabel _heroChipNum;
    UISprite _heroSkill0;
    UISprite _heroSkill1;
    UISprite _heroSkill2;
    UISprite _heroSkill3;
    UISprite _heroWeapon0;
    UIButton _heroWeaponBtn0;
    /// <summary>
    /// Parallel to _military by slot index: entry i is the placeholder shown when body part i+1 has
    /// nothing equipped.
    /// </summary>
    List<GameObject> _militaryNones;
    UISprite[] _military;
    UISprite[] _militaryCanEquip;
    UISprite[] _militaryCanCompose;
    UILabel _militaryName;
    UISprite _militaryIcon;
    UISprite _gayIcon;
    UISprite _gayIconBg;
    UILabel _gayName;
    UILabel[] _gayAddDes;
    UILabel[] _gayAdd;
    UISprite _typeIcon;
    UISprite _redPoint;
    public UISprite deadIcon;
    public UISprite selectIcon;
    public UISprite isGayIcon;
    /// <summary>
    /// Labels line up index by index with the add array built in updateByConfig (hpAdd, defAdd,
    /// attAdd, critical), so index i of one names the bonus in slot i of the other.
    /// </summary>
    static string[] gayDesStr = new string[4] { "生命值", "防御值", "攻击力", "暴击值" };

    /// <summary>
    /// Created only when the transform has a weapon0 or weapon1 child; otherwise they stay null and
    /// updateByData skips them.
    /// </summary>
    public WeaponIcon weapon0;
    public WeaponIcon weapon1;

    public GameObject canCall, called, unCall;
    public UIButton upBtn, downBtn;
    UIButton _heroWeaponAdd0;
    UIButton _heroWeaponAdd1;
    UISprite _heroActive;
    public UISprite bigIcon { get { return _bigIcon; } }
    public UISprite[] military { get { return _military; } }
    public UIButton heroWeaponAdd0 { get { return _heroWeaponAdd0; } }
    public UIButton heroWeaponAdd1 { get { return _heroWeaponAdd1; } }
    public Transform _modlePos;
    private StartNumShow _starShow;
    UIEventListener _listener;
    HeroData _data;
    public HeroData data { get { return _data; } set { _data = value; } }
    HeroConfig _config;
    public HeroConfig config { get { return _config; } }
    Transform _transform;
    public Transform transform { get { return _transform; } }
    /// <summary>
    /// Click, press and drag from the card's own UIEventListener, and clicks on upBtn or downBtn,
    /// are all re-raised through these delegates with this icon as the argument, so the receiver
    /// cannot tell which source fired a click.
    /// </summary>
    public delegate void Click(HeroIcon icon);
    public Click onClick;
    public delegate void Press(HeroIcon icon, bool state);
    public Press onPress;
    public delegate void Drag(HeroIcon icon);
    public Drag onDrag;
    private ButtonWithTips _weapon1Tips;

    const string attType = "攻击型";
    const string defype = "防御型";
    const string agiType = "敏捷型";

    string[] lvDes = new string[0];

    private UIMoveRotation _moveObj;

    private GameObject _model;

    /// <summary>
    /// Sound throttle state used by loadedModle: the voice line for _lastConfigId is not replayed
    /// until Time.time passes _soundEndTime.
    /// </summary>
    private float _soundEndTime;
    public bool playSound = true;
    /// <summary>
    /// Starts at -1 so the first loaded model always passes the same-config test in loadedModle.
    /// </summary>
    private int _lastConfigId = -1;

    /// <summary>
    /// Looks up every widget by child name under tf, registers handlers on those that exist, then
    /// activates the model anchor. Arrays looked up by name prefix are set to null when empty, so
    /// later checks of the form "!= null" mean the layout has that group.
    /// </summary>
    public HeroIcon(Transform tf)
    {
        _transform = tf;
        useCount = TransformUtil.tryGetCompoent<UILabel>(tf, "useCount");
        _heroAt = TransformUtil.tryGetCompoent<UILabel>(tf, "heroAt");
        _heroHp = TransformUtil.tryGetCompoent<UILabel>(tf, "heroHp");
        _heroDf = TransformUtil.tryGetCompoent<UILabel>(tf, "heroDf");
        _heroCrit = TransformUtil.tryGetCompoent<UILabel>(tf, "heroCrit");
        _heroIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "heroIcon");
        _iconBg = TransformUtil.tryGetCompoent<UISprite>(tf, "iconBg");
        _bigIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "bigIcon");
        _bigIconBg = TransformUtil.tryGetCompoent<UISprite>(tf, "bigIconBg");
        _heroReady = TransformUtil.tryGetCompoent<UISprite>(tf, "heroReady");
        _assistHeroReady = TransformUtil.tryGetCompoent<UISprite>(tf, "assistHeroReady");
        _heroName = TransformUtil.tryGetCompoent<UILabel>(tf, "heroName");
        _heroType = TransformUtil.tryGetCompoent<UILabel>(tf, "heroType");
        _heroTypeDes = TransformUtil.tryGetCompoent<UILabel>(tf, "heroTypeDes");
        _fightPower = TransformUtil.tryGetCompoent<UILabel>(tf, "fightPower");
        _heroLv = TransformUtil.tryGetCompoent<UILabel>(tf, "heroLv");
        _heroStrengLv = TransformUtil.tryGetCompoent<UILabel>(tf, "heroStrengLv");
        _starShow = TransformUtil.tryGetCompoent<StartNumShow>(tf, "starCount");
        _heroExpBar = TransformUtil.tryGetCompoent<UIProgressBar>(tf, "heroExpBar");
        _heroChipBar = TransformUtil.tryGetCompoent<UIProgressBar>(tf, "heroChipBar");
        _heroChipNum = TransformUtil.tryGetCompoent<UILabel>(tf, "heroChipNum");
        _heroChipText = TransformUtil.tryGetCompoent<UILabel>(tf, "heroChipText");
        _heroSkill0 = TransformUtil.tryGetCompoent<UISprite>(tf, "heroSkill0");
        _heroSkill1 = TransformUtil.tryGetCompoent<UISprite>(tf, "heroSkill1");
        _heroSkill2 = TransformUtil.tryGetCompoent<UISprite>(tf, "heroSkill2");
        _heroSkill3 = TransformUtil.tryGetCompoent<UISprite>(tf, "heroSkill3");
        _heroActive = TransformUtil.tryGetCompoent<UISprite>(tf, "heroActive");
        _heroWeapon0 = TransformUtil.tryGetCompoent<UISprite>(tf, "heroWeapon0");
        _heroWeaponAdd0 = TransformUtil.tryGetCompoent<UIButton>(tf, "heroWeaponAdd0");
        _starExpBar = TransformUtil.tryGetCompoent<UIProgressBar>(tf, "starExpBar");
        _starExpText = TransformUtil.tryGetCompoent<UILabel>(tf, "starExpText");
        _redPoint = TransformUtil.tryGetCompoent<UISprite>(tf, "redPoint");
        _heroWeaponAdd1 = TransformUtil.tryGetCompoent<UIButton>(tf, "heroWeaponAdd1");
        _heroExpText = TransformUtil.tryGetCompoent<UILabel>(tf, "heroExpText");
        _militaryName = TransformUtil.tryGetCompoent<UILabel>(tf, "militaryName");
        _militaryIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "militaryIcon");
        _typeIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "typeIcon");

        _gayIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "gayIcon");
        _gayIconBg = TransformUtil.tryGetCompoent<UISprite>(tf, "gayIconBg");
        _gayName = TransformUtil.tryGetCompoent<UILabel>(tf, "gayName");
        _gayAddDes = TransformUtil.getChildComponentByPreName<UILabel>(tf, "gayAddDes");
        // An empty array becomes null here so updateByConfig can skip the bonus rows with a single
        // null test.
        if (_gayAddDes.Length <= 0) _gayAddDes = null;
        _gayAdd = TransformUtil.getChildComponentByPreName<UILabel>(tf, "gayAdd");
        if (_gayAdd.Length <= 0) _gayAdd = null;

        selectIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "selectIcon");
        isGayIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "isGayIcon");
        deadIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "deadIcon");
        upBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "upBtn");
        downBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "downBtn");
        canCall = TransformUtil.tryGetCompoent(tf, "canCall");
        called = TransformUtil.tryGetCompoent(tf, "called");
        unCall = TransformUtil.tryGetCompoent(tf, "unCall");


        _listener = tf.GetComponent<UIEventListener>();

        // The model anchor and rotation helper live under heroModle; both stay null in layouts
        // without a 3D preview.
        _modlePos = _transform.Find("heroModle/modlePos");
        Transform objTf = _transform.Find("heroModle/moveObj");
        if (objTf != null)
        {
            _moveObj = objTf.GetComponent<UIMoveRotation>();
        }

        if (_heroWeaponAdd1) EventDelegate.Add(_heroWeaponAdd1.onClick, weaponAddHandler);

        if (tf.Find("weapon0") != null)
        {
            weapon0 = new WeaponIcon(tf.Find("weapon0"));
            weapon0.onClick = weaponClickHandler;
        }
        if (tf.Find("weapon1") != null)
        {
            weapon1 = new WeaponIcon(tf.Find("weapon1"));
            weapon1.onClick = weaponClickHandler;
            // The tip helper wraps the second add button and is created only when both weapon1 and
            // that button exist; updateAssistWeaponButtonTipsState dereferences it, so call that
            // only on such layouts.
            if (_heroWeaponAdd1 != null)
            {
                _weapon1Tips = new ButtonWithTips(_heroWeaponAdd1);
            }

        }
        if (_listener)
        {
            _listener.onClick = iconClickHandler;
            _listener.onPress = iconPressHandler;
            _listener.onDrag = iconOnDragHandler;

        }
        // Each empty-slot placeholder gets addMilitaryHandler, and its GameObject is kept in order
        // so the handler can turn a clicked object back into a slot index.
        UIEventListener[] nones = TransformUtil.getChildComponentByPreName<UIEventListener>(tf, "militaryNone");
        if (nones.Length > 0)
        {
            _militaryNones = new List<GameObject>();
            foreach (var item in nones)
            {
                item.onClick = addMilitaryHandler;
                _militaryNones.Add(item.gameObject);
            }
        }
        // Equipped-slot sprites share the same handler; addMilitaryHandler falls back to searching
        // this array when the click did not come from a placeholder.
        UISprite[] sps = TransformUtil.getChildComponentByPreName<UISprite>(tf, "military");
        if (sps.Length > 0)
        {
            foreach (var item in sps)
            {
                UIEventListener.Get(item.gameObject).onClick = addMilitaryHandler;
            }
        }
        if (sps.Length > 0) _military = sps;
        _militaryCanEquip = TransformUtil.getChildComponentByPreName<UISprite>(tf, "militaryCanEquip");
        if (_militaryCanEquip.Length <= 0) _militaryCanEquip = null;
        _militaryCanCompose = TransformUtil.getChildComponentByPreName<UISprite>(tf, "militaryCanCompos");
        if (_militaryCanCompose.Length <= 0) _militaryCanCompose = null;

        // Runs last so the anchor is active and on the UI3D layer before any model is attached to
        // it.
        resetCamera(true);
        if (upBtn) EventDelegate.Add(upBtn.onClick, btnClickHandler);
        if (downBtn) EventDelegate.Add(downBtn.onClick, btnClickHandler);
    }
    public UIProgressBar heroExpBar
    {
        get
        {
            return _heroExpBar;
        }
    }

    public UILabel heroExpText
    {
        get
        {
            return _heroExpText;
        }
    }

    void btnClickHandler()
    {
        if (onClick != null)
            onClick(this);
    }

    void iconClickHandler(GameObject go)
    {
        if (onClick != null)
            onClick(this);
    }

    void iconPressHandler(GameObject go, bool state)
    {
        if (onPress != null)
            onPress(this, state);
    }

    void iconOnDragHandler(GameObject go, Vector2 t)
    {
        if (onDrag != null)
            onDrag(this);
    }

    /// <summary>
    /// Maps the clicked slot object to a 1-based body part and opens the equip window with that
    /// part and the current hero. Example: a click on the third placeholder gives IndexOf 2, so
    /// part 3 is sent. The click position is stored in HeroUI.effcetPoint before the window loads.
    /// </summary>
    void addMilitaryHandler(GameObject go)
    {
        int index = _militaryNones.IndexOf(go);
        HeroUI.effcetPoint = go.transform.position;
        if (index >= 0)
        {
            UIManager.instance.loadWindow("pre_ui_equip_main", new object[] { index + 1, _data });
        }
        else
        {
            for (int i = 0; i < _military.Length; i++)
            {
                if (_military[i].gameObject == go)
                {
                    UIManager.instance.loadWindow("pre_ui_equip_main", new object[] { i + 1, _data });
                    break;
                }
            }
        }
    }



    /// <summary>
    /// Opens the weapon menu for the clicked weapon slot, passing the weapon's data with the card's
    /// hero data.
    /// </summary>
    void weaponClickHandler(WeaponIcon icon)
    {
        UIManager.instance.loadWindow("pre_ui_weapon_menu", new object[] { icon.data, _data });
    }

    public static void updateIcon(UISprite sp, HeroConfig config)
    {
        IconMananger.instance.updateHero(sp, config);
    }

    /// <summary>
    /// Shows or hides the model anchor; when showing, it applies the UI3D layer at once and then
    /// keeps reapplying it every 0.1 seconds through TimerUtil until setLayer removes itself.
    /// </summary>
    public void resetCamera(bool active)
    {
        if (_modlePos)
        {
            NGUITools.SetActive(_modlePos.gameObject, active);
            if (active)
            {
                setLayer();
                TimerUtil.instance.registRepeatFunc(setLayer, 0.1f, -1);

            }
        }
    }

    /// <summary>
    /// Stops its own repeat only when the anchor was already on UI3D at entry, so after a layer
    /// change it runs at least once more to confirm the layer held before unregistering.
    /// </summary>
    private void setLayer()
    {
        int oldLayer = _modlePos.gameObject.layer;
        if (_modlePos)
        {
            NGUITools.SetLayer(_modlePos.gameObject, LayerMask.NameToLayer("UI3D"));
        }
        if (oldLayer == LayerMask.NameToLayer("UI3D"))
        {
            TimerUtil.instance.unregistRepeatFunc(setLayer);
        }

    }

    /// <summary>
    /// The local data is null, so updateByData only clears _data and returns, and the card is then
    /// drawn purely from the config found by hero id, as for a hero the player does not own.
    /// </summary>
    public void updateByHeroID(int id)
    {
        HeroData data = null;
        HeroConfig config = GameData.instance.configData.getHeroConfigByHeroID(id);
        updateByData(data);
        if (data == null) updateByConfig(config);

    }

    /// <summary>
    /// Stores the hero and fills every owned-hero field; a null hero clears _data and returns
    /// without touching the widgets. It ends by calling updateByConfig, which relies on _data
    /// already being set here for the military level, skill locks and to keep the base-stat
    /// fallback from overwriting the values written above.
    /// </summary>
    public void updateByData(HeroData data)
    {
        _data = data;
        if (_data == null) return;
        if (_heroAt) _heroAt.text = data.totalAttack.ToString();
        if (_heroHp) _heroHp.text = data.life.ToString();
        if (_heroDf) _heroDf.text = data.defense.ToString();
        if (_heroCrit) _heroCrit.text = data.crit.ToString();
        // The main-ready marker covers the two main fight slots and the assist marker the third
        // and fourth, each compared against this hero's id.
        if (_heroReady) _heroReady.enabled = (GameData.instance.myPlayer.curFightHeroID == _data.id || GameData.instance.myPlayer.curFightHeroID2 == _data.id);
        if (_assistHeroReady) _assistHeroReady.enabled = (GameData.instance.myPlayer.curFightHeroID3 == _data.id || GameData.instance.myPlayer.curFightHeroID4 == _data.id);
        if (_heroExpBar)
        {
            // A nextExp of 0 marks max level and shows a full bar. Otherwise the bar is heroExp /
            // nextExp: 30 of 120 gives 0.25, and the text uses two-digit padding, so 5 of 80 reads
            // "05/80".
            _heroExpBar.value = data.nextExp == 0 ? 1 : ((float)(data.heroExp)) / data.nextExp;
        }
        if (_heroExpText)
        {
            _heroExpText.text = data.nextExp == 0 ? "满级" : string.Format("{0:00}/{1:00}", data.heroExp, data.nextExp);
        }
        if (_heroLv) _heroLv.text = data.level.ToString();
        if (_heroStrengLv) _heroStrengLv.text = data.strengthenLevel.ToString();
        if (_heroWeapon0)
        {
            // Equip slot 1 is the main weapon and slot 2 the assistant; an id of 0 means empty,
            // which hides the weapon sprite and shows the matching add button.
            int wpID = data.getEquipID(1);
            NGUITools.SetActive(_heroWeapon0.gameObject, wpID != 0);
            if (wpID != 0) IconMananger.instance.updateWeapon(_heroWeapon0, data.getMainWeaponData().config);
            if (_heroWeaponBtn0)
                _heroWeaponBtn0.normalSprite = _heroWeapon0.spriteName;
        }
        if (_heroWeaponAdd0)
        {
            int wpID = data.getEquipID(1);
            NGUITools.SetActive(_heroWeaponAdd0.gameObject, wpID == 0);
        }
        if (_heroWeaponAdd1)
        {
            int wpID = data.getEquipID(2);
            NGUITools.SetActive(_heroWeaponAdd1.gameObject, wpID == 0);
        }
        if (_starShow)
        {
            _starShow.showCount = data.starLevel;
        }
        if (_starExpBar || _starExpText)
        {
            // Star progress counts this hero's fragments in the bag against nextStarExp: 15 of 30
            // gives 0.5. The ratio is not capped here, so extra fragments push it above 1; 0 again
            // means max and shows full.
            int bagCount = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(data.config.fragmentId);
            if (_starExpBar)
            {
                _starExpBar.value = data.nextStarExp == 0 ? 1 : ((float)(bagCount)) / (data.nextStarExp);
            }
            if (_starExpText)
            {
                _starExpText.text = data.nextStarExp == 0 ? "满级" : bagCount + "/" + data.nextStarExp;
            }
        }
        if (_military != null)
        {
            // Walks the six body parts as 1-based part numbers, so _military, _militaryNones and
            // the marker arrays must each hold at least six entries in slot order. Both markers
            // are hidden first and only turned back on by the rules below.
            for (int i = 0; i < 6; i++)
            {

                GoodsConfig config = data.getMilitaryByPart(i + 1);
                if (_militaryCanEquip != null) NGUITools.SetActive(_militaryCanEquip[i].gameObject, false);
                if (_militaryCanCompose != null) NGUITools.SetActive(_militaryCanCompose[i].gameObject, false);
                if (config != null)
                {
                    NGUITools.SetActive(_military[i].gameObject, true);
                    NGUITools.SetActive(_militaryNones[i].gameObject, false);
                    // An equipped part shows the icon of the item the hero should wear for that
                    // part at its current military level, taken from config rather than from the
                    // equipped item.
                    GoodsConfig equip = GameData.instance.configData.getHeroShouldEquip(data.config.heroID, data.militaryConfig.lv, i + 1);
                    GoodsIcon.updateIcon(_military[i], equip);
                }
                else
                {
                    NGUITools.SetActive(_military[i].gameObject, false);
                    NGUITools.SetActive(_militaryNones[i].gameObject, true);
                    // For an empty part: if the bag holds the required item and the hero meets its
                    // equipLevel, the can-equip marker shows; with none in the bag, the
                    // can-compose marker shows when one copy can be composed. Having the item but
                    // too low a level shows neither.
                    GoodsConfig equip = GameData.instance.configData.getHeroShouldEquip(data.config.heroID, data.militaryConfig.lv, i + 1);
                    int count = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(equip.goodsId);
                    if (count > 0)
                    {
                        if (_militaryCanEquip != null)
                        {
                            if (_data.level >= equip.equipLevel) NGUITools.SetActive(_militaryCanEquip[i].gameObject, true);
                        }
                    }
                    else
                    {
                        if (_militaryCanEquip != null)
                        {
                            bool canCompose = GameData.instance.myPlayer.bag.canComposeGoods(equip.goodsId, 1);
                            NGUITools.SetActive(_militaryCanCompose[i].gameObject, canCompose);
                        }
                    }
                }
            }
        }
        if (_militaryName) _militaryName.text = data.militaryConfig.name;
        if (_militaryIcon) IconMananger.instance.updateCommon(_militaryIcon, "hero_military_" + data.militaryConfig.id);
        if (_fightPower) _fightPower.text = data.totalFightPower.ToString();
        if (weapon0 != null)
        {
            weapon0.updateByData(data.getMainWeaponData(), 0);
        }
        if (weapon1 != null)
        {
            // The second weapon slot is hidden entirely when there is no assistant weapon, rather
            // than drawn empty.
            if (data.getAssistantWeaponData() == null)
            {
                NGUITools.SetActive(weapon1.transform.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(weapon1.transform.gameObject, true);
                weapon1.updateByData(data.getAssistantWeaponData(), 0);
            }

        }
        if (_redPoint)
        {
            _redPoint.gameObject.SetActive(shouldShowPoint());
        }
        updateByConfig(data.config);
    }
    private bool shouldShowPoint()
    {
        return shouldShowPointStatic(_data);
    }
    /// <summary>
    /// Decides the red notice dot without needing a card, using the same rules as the military
    /// markers plus star upgrade. It returns true when fragments reach a nonzero nextStarExp (30
    /// fragments against 30 needed), or when any empty part has its item in the bag at a level the
    /// hero can equip, or has no copies but can be composed. Equipped parts are skipped.
    /// </summary>
    public static bool shouldShowPointStatic(HeroData data)
    {
        if (data == null) return false;
        int bagCount = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(data.config.fragmentId);
        if (bagCount >= data.nextStarExp && data.nextStarExp != 0) return true;

        for (int i = 0; i < 6; i++)
        {
            GoodsConfig config = data.getMilitaryByPart(i + 1);
            if (config != null)
            {
                continue;
            }
            GoodsConfig equip = GameData.instance.configData.getHeroShouldEquip(data.config.heroID, data.militaryConfig.lv, i + 1);
            int count = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(equip.goodsId);
            if (count > 0)
            {
                if (data.level >= equip.equipLevel)
                {
                    return true;
                }
            }
            else
            {
                bool canCompose = GameData.instance.myPlayer.bag.canComposeGoods(equip.goodsId, 1);
                if (canCompose) return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Fills everything derivable from the config and starts the model load. The local data is the
    /// player's own copy of this hero by hero id, separate from _data, and is used only to decide
    /// whether the activate marker shows.
    /// </summary>
    public void updateByConfig(HeroConfig config)
    {
        _config = config;
        HeroData data = GameData.instance.myPlayer.getHeroByHeroID(config.heroID);
        if (_heroName)
        {
            _heroName.color = UIUtil.changeColor(config.quality);
            _heroName.text = config.name;
        }
        if (_heroType)
        {
            _heroType.text = getTypeStrByType(config.type);
        }
        if (_heroTypeDes)
        {
            _heroTypeDes.text = config.descType;
        }
        if (_heroIcon) IconMananger.instance.loadIcon(_heroIcon, "pre_ui_com_hero_icon_atlas", "" + config.icon);
        if (_bigIcon) IconMananger.instance.loadIcon(_bigIcon, "pre_ui_com_hero_icon_atlas", "big_" + config.icon);
        // The frame background follows military level, so "bg_" plus the level; without a hero it
        // falls back to "bg_1". The large background instead uses quality plus one, so quality 2
        // loads "bigbg_3".
        int curLv = _data == null ? 1 : _data.militaryConfig.lv;
        if (_iconBg) IconMananger.instance.loadIcon(_iconBg, "pre_ui_com_hero_icon_atlas", "bg_" + curLv);
        if (_heroIcon != null && _heroIcon.transform.Find("iconBg") != null)
        {
            UISprite _heroBg = _heroIcon.transform.Find("iconBg").GetComponent<UISprite>();
            if (_heroBg)
            {
                IconMananger.instance.loadIcon(_heroBg, "pre_ui_com_hero_icon_atlas", "bg_" + curLv);
            }
        }
        if (_bigIconBg) IconMananger.instance.loadIcon(_bigIconBg, "pre_ui_com_hero_icon_atlas", "bigbg_" + (config.quality + 1));
        // Base stats from the config are written only when no hero data is set, so values from
        // updateByData stay in place.
        if (_heroAt && _data == null) _heroAt.text = HeroData.calAtt(config).ToString();
        if (_heroHp && _data == null) _heroHp.text = HeroData.calHp(config).ToString();
        if (_heroDf && _data == null) _heroDf.text = HeroData.calDef(config).ToString();
        if (_heroLv && _data == null) _heroLv.text = "1";
        if (_modlePos)
        {

            // The config id passed along lets loadedModle ignore a finished load when the card has
            // since been switched to a different config.
            ResManager.instance.load("model_hero_" + config.model, loadedModle, config.id);
        }

        int bagCount = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(config.fragmentId);

        if (_heroChipBar)
        {
            // Fragment progress uses the first entry of fragmentNum as the count needed: 12 of 40
            // gives 0.3 and the text "12/40". An entry of 0 would make this a division by zero in
            // float, giving infinity or NaN instead of an exception.
            _heroChipBar.value = (float)bagCount / (float)config.fragmentNum[0];
        }
        if (_heroChipText)
        {
            _heroChipText.text = bagCount + "/" + config.fragmentNum[0];
        }
        if (_heroChipNum)
        {
            _heroChipNum.text = bagCount.ToString();
        }
        // The activate marker shows only for a hero with no data on the card, not owned by the
        // player, and with enough fragments; canActive returns the same test.
        if (_heroActive && _data == null && bagCount >= config.fragmentNum[0] && data == null)
        {
            NGUITools.SetActive(_heroActive.gameObject, true);
        }
        else if (_heroActive)
        {
            NGUITools.SetActive(_heroActive.gameObject, false);
        }

        // Four skill slots are filled with active skills first, then passive ones. Example: two
        // active and three passive skills put active 0 and 1 in slots 0 and 1 and passive 0 and 1
        // in slots 2 and 3, leaving the third passive unshown.
        UISprite[] skills = new UISprite[4] { _heroSkill0, _heroSkill1, _heroSkill2, _heroSkill3 };

        int[] activeS = HeroData.calASkillByMili(_config.activeSkill, 99);
        int[] passiveS = HeroData.calASkillByMili(_config.passiveSkill, 99);
        int atNum = activeS.Length;
        for (int i = 0; i < skills.Length; i++)
        {

            if (skills[i])
            {
                if (i >= atNum)
                {
                    int index = i - atNum;
                    if (index < passiveS.Length)
                    {
                        //被动技能
                        PassiveSkill skill = GameData.instance.configData.getPassiveSkill(passiveS[index]);
                        if (skill != null)
                        {
                            IconMananger.instance.updateSkill(skills[i], skill);
                            ToolTipManager.instance.addSkillTip(skills[i].gameObject, skill);
                        }
                        if (_data != null)
                        {
                            // The config skill arrays are read at index*2+1 for the unlock level,
                            // so they hold pairs of entries per skill and the lists returned by
                            // calASkillByMili must keep the same order as those pairs.
                            updateSkillDetil(skills[i].transform, skill.name, _data.militaryConfig.lv, _config.passiveSkill[index * 2 + 1]);
                        }
                    }
                }
                else
                {
                    if (i < activeS.Length)
                    {
                        ActiveSkill skill = GameData.instance.configData.getActiveSkill(activeS[i]);
                        if (skill != null)
                        {
                            IconMananger.instance.updateSkill(skills[i], skill);
                        }
                        ToolTipManager.instance.addSkillTip(skills[i].gameObject, skill);
                        if (_data != null)
                        {
                            updateSkillDetil(skills[i].transform, skill.name, _data.militaryConfig.lv, _config.activeSkill[i * 2 + 1]);
                        }
                    }
                }
            }
        }
        // The partner hero's portrait, background and name are drawn only when the partner config
        // exists, and the partner background is always level 1.
        HeroConfig gayConfig = GameData.instance.configData.getHeroConfigByConfigID(config.gayID);
        if (_gayIcon && gayConfig != null) IconMananger.instance.loadIcon(_gayIcon, "pre_ui_com_hero_icon_atlas", "" + gayConfig.icon);
        if (_gayIconBg && gayConfig != null) IconMananger.instance.loadIcon(_gayIconBg, "pre_ui_com_hero_icon_atlas", "bg_" + 1);
        if (_typeIcon) IconMananger.instance.updateCommon(_typeIcon, "hero_type_" + config.type);
        if (_gayName && gayConfig != null) _gayName.text = gayConfig.name;
        if (_gayAddDes != null)
        {
            // Positive bonuses are packed into the first rows in order and the remaining rows are
            // hidden. Example: adds of 0, 50, 0, 10 with three rows show the defense label "+50",
            // then the crit label "+10", and hide the third row. _gayAdd must have at least as
            // many rows as _gayAddDes.
            int[] add = new int[4] { config.hpAdd, config.defAdd, config.attAdd, config.critical };
            int currIndex = 0;
            for (int i = 0; i < add.Length && currIndex < _gayAddDes.Length; i++)
            {
                if (add[i] > 0)
                {
                    NGUITools.SetActive(_gayAddDes[currIndex].gameObject, true);
                    NGUITools.SetActive(_gayAdd[currIndex].gameObject, true);
                    _gayAddDes[currIndex].text = gayDesStr[i];
                    _gayAdd[currIndex].text = "+" + add[i];
                    currIndex++;
                }
            }
            for (; currIndex < _gayAddDes.Length; currIndex++)
            {
                NGUITools.SetActive(_gayAddDes[currIndex].gameObject, false);
                NGUITools.SetActive(_gayAdd[currIndex].gameObject, false);
            }
        }
    }

    /// <summary>
    /// Sets the skill name under the slot and shows the lock overlay while curLv is below the
    /// unlock level lv. The lock message names the military rank of type 1 at that unlock level.
    /// </summary>
    private void updateSkillDetil(Transform tf, string name, int curLv, int lv)
    {
        UILabel name2 = TransformUtil.tryGetCompoent<UILabel>(tf, "skillName");
        if (name2)
        {
            name2.text = name;
        }
        Transform locker = tf.Find("lockObj");
        if (locker)
        {
            if (curLv >= lv)
            {
                locker.gameObject.SetActive(false);
            }
            else
            {

                locker.gameObject.SetActive(true);
                UILabel lockLabel = TransformUtil.tryGetCompoent<UILabel>(tf, "lockObj/lockMes");
                if (lockLabel)
                {
                    HeroMilitaryConfig mConfig = GameData.instance.configData.getMilitaryConfigByLvAndType(lv, 1);
                    lockLabel.text = "进阶至" + mConfig.name + "解锁";
                }
            }
        }
    }

    /// <summary>
    /// True when the card has no hero data, the player does not own this hero and the bag holds
    /// enough fragments; it reads config, so updateByConfig must have run first.
    /// </summary>
    public bool canActive()
    {
        HeroData data = GameData.instance.myPlayer.getHeroByHeroID(config.heroID);
        int bagCount = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(_config.fragmentId);
        return _data == null && bagCount >= config.fragmentNum[0] && data == null;
    }


    /// <summary>
    /// UIButton.current tells which add button fired: the first add button asks for slot 1, any
    /// other for slot 2. The trailing false is passed as the third window argument.
    /// </summary>
    void weaponAddHandler()
    {
        object[] args = new object[] { UIButton.current == _heroWeaponAdd0 ? 1 : 2, _data, false };
        UIManager.instance.loadWindow("pre_ui_weapon_equip", args);
    }

    /// <summary>
    /// Resolves the weapon in slot 1 or 2 by the pressed button and opens the weapon menu for it
    /// with this hero.
    /// </summary>
    void weaponDetailHandler()
    {
        int index = UIButton.current == _heroWeaponBtn0 ? 1 : 2;
        WeaponData data = GameData.instance.myPlayer.getWeaponDataByID(_data.getEquipID(index));
        object[] args = new object[] { data, _data };
        UIManager.instance.loadWindow("pre_ui_weapon_menu", args);
    }
    /// <summary>
    /// Types 1 and 2 map to the attack and defense labels; any other value, including 0 or
    /// out-of-range ones, gets the agility label.
    /// </summary>
    static string getTypeStrByType(int type)
    {
        if (type == 1) return attType;
        if (type == 2) return defype;
        return agiType;
    }


    /// <summary>
    /// Runs when a hero model load finishes. The voice line plays unless this same config already
    /// played within the last three seconds: a load at Time 10 plays and sets the end to 13, a
    /// reload at 11 is silent, one at 13.5 plays again. The old model is destroyed and the new one
    /// is scaled up by 360 and turned 180 degrees to face the camera.
    /// </summary>
    void loadedModle(object res, object configID)
    {
        if (_config != null && (int)configID == _config.id)
        {
            if (playSound && !(_lastConfigId == _config.id && _soundEndTime > Time.time))
            {
                _lastConfigId = _config.id;
                _soundEndTime = Time.time + 3f;
                SoundController.instance.stopUIPlay();
                SoundController.instance.playUI("sound_hero_" + _config.id);
            }
            TransformUtil.destroyAllChild(_modlePos);
            GameObject mObj = NGUITools.AddChild(_modlePos.gameObject, res as GameObject);
            mObj.transform.localPosition = Vector3.zero;
            mObj.transform.localScale = new Vector3(360, 360, 360);
            mObj.transform.eulerAngles = new Vector3(0, 180, 0);
            NGUITools.SetLayer(mObj, LayerMask.NameToLayer("UI3D"));
            _model = mObj;
            // The main weapon comes from the hero's equipped weapon when there is one, otherwise
            // from the config's default main weapon, so an unowned hero still holds a gun.
            WeaponConfig wpConfig = null;
            if (_data != null && _data.getMainWeaponData() != null)
            {
                wpConfig = _data.getMainWeaponData().config;
            }
            else
            {
                wpConfig = GameData.instance.configData.getWeaponConfigByID(_config.main_weapon);
            }
            WeaponModel modelData = GameData.instance.configData.getWeaponModelConfig(wpConfig.model);
            ResManager.instance.load("Weapon" + modelData.modleID, loadedWeaponRes);
            if (_data != null && _data.getAssistantWeaponData() != null)
            {
                WeaponConfig wpConfig2 = _data.getAssistantWeaponData().config;
                WeaponModel modelData2 = GameData.instance.configData.getWeaponModelConfig(wpConfig2.model);
                ResManager.instance.load("Weapon" + modelData2.modleID, loadedAssWeaponRes);
            }
            // The guntype parameter is set only from an equipped main weapon; every animator layer
            // is then started on the show state.
            Animator ani = _model.GetComponent<Animator>();
            if (ani != null && _data != null && _data.getMainWeaponData() != null)
            {
                ani.SetInteger("guntype", _data.getMainWeaponData().config.type);
            }
            if (ani != null)
            {
                for (int i = 0; i < ani.layerCount; i++)
                {
                    ani.Play("show", i);
                }
            }
        }
    }

    /// <summary>
    /// Places the assistant weapon beside the current model rather than on a bone: same position
    /// and rotation, scaled by the model config, parented, then moved by a fixed offset along its
    /// own axes and given the hover tween. Returns early when no model exists yet.
    /// </summary>
    void loadedAssWeaponRes(object res, object p1)
    {
        if (_model == null) return;
        GameObject wpObject = res as GameObject;
        WeaponConfig wpConfig = _data.getAssistantWeaponData().config;
        WeaponModel modelData = GameData.instance.configData.getWeaponModelConfig(wpConfig.model);
        GameObject go = GameObject.Instantiate(wpObject, _model.transform.position, _model.transform.rotation) as GameObject;
        go.transform.localScale = Vector3.one * modelData.modleScale;
        go.transform.parent = _model.transform;
        go.transform.Translate(-0.6f, 1.2f, 0.5f);
        WeaponAction.addAssitTween(go.gameObject);
        NGUITools.SetLayer(go, LayerMask.NameToLayer("UI3D"));
    }
    /// <summary>
    /// Looks for hand bones under the Bip01 naming first and falls back to Bip001. The weapon is
    /// parented to the right hand with local scale one, zero position and a fixed rotation, so the
    /// scale set before parenting does not remain.
    /// </summary>
    void loadedWeaponRes(object res, object p1)
    {
        if (_model == null) return;
        Transform rh = TransformUtil.GetTransform(_model.transform, "Bip01 R Hand");
        Transform lh = TransformUtil.GetTransform(_model.transform, "Bip01 L Hand");
        if (rh == null) rh = TransformUtil.GetTransform(_model.transform, "Bip001 R Hand");
        if (lh == null) lh = TransformUtil.GetTransform(_model.transform, "Bip001 L Hand");
        GameObject wpObject = res as GameObject;
        WeaponConfig wpConfig = (_data != null && _data.getMainWeaponData() != null) ? _data.getMainWeaponData().config : GameData.instance.configData.getWeaponConfigByID(_config.main_weapon);
        WeaponModel modelData = GameData.instance.configData.getWeaponModelConfig(wpConfig.model);
        GameObject rho = GameObject.Instantiate(wpObject, rh.position, rh.rotation) as GameObject;
        rho.transform.localScale = Vector3.one * modelData.modleScale;
        NGUITools.SetLayer(rho, LayerMask.NameToLayer("UI3D"));
        rho.transform.parent = rh.transform;
        rho.transform.localScale = Vector3.one;
        rho.transform.localPosition = Vector3.zero;
        rho.transform.localEulerAngles = new Vector3(-9f, -90, -90f);
        // Weapon types above 10 get a mirrored copy in the left hand and push that type into the
        // animator so the two-handed pose plays.
        if (wpConfig.type > 10)
        {
            //双枪
            GameObject lho = GameObject.Instantiate(wpObject, lh.position, lh.rotation) as GameObject;
            lho.transform.localScale = Vector3.one * modelData.modleScale;
            NGUITools.SetLayer(lho, LayerMask.NameToLayer("UI3D"));
            lho.transform.parent = lh.transform;
            lho.transform.localScale = Vector3.one;
            lho.transform.localPosition = Vector3.zero;
            lho.transform.localEulerAngles = new Vector3(0f, -90, 90f);
            _model.GetComponent<Animator>().SetInteger("guntype", wpConfig.type);
        }
    }

    #region 静态方法
    /// <summary>
    /// Loads a preview model into mContain without a card. The args array order is fixed:
    /// loadedHModelHandler reads container, model name, main weapon, assistant weapon, finish
    /// delegate, wing and face by index.
    /// </summary>
    public static void loadHeroModel(Transform mContain, string modelName, WeaponData wp1, FunnelData wp2, SimpleDelegate.ObjsDelegate finishs, WingData wing, string face)
    {
        object[] args = new object[] { mContain, modelName, wp1, wp2, finishs, wing, face };
        ResManager.instance.load(modelName, loadedHModelHandler, args);
    }

    /// <summary>
    /// Attaches the loaded body, then counts the weapons still to load in a one-element array that
    /// every callback shares through the infos array. Example: with both weapons the count starts
    /// at 2, the call at the end sees 2 and waits, the main weapon drops it to 1, and the assistant
    /// drops it to 0 and fires the finish delegate. With no weapons the count is 0 and finish fires
    /// at once with null weapon objects. A null body resource returns before anything is attached.
    /// </summary>
    static void loadedHModelHandler(object res, object info)
    {
        if (res == null)
        {
            return;
        }
        object[] args = info as object[];
        Transform _modlePos = args[0] as Transform;
        SimpleDelegate.ObjsDelegate finishs = args[4] as SimpleDelegate.ObjsDelegate;
        GameObject mObj = NGUITools.AddChild(_modlePos.gameObject, res as GameObject);
        mObj.transform.localPosition = Vector3.zero;
        mObj.transform.localScale = new Vector3(360, 360, 360);
        mObj.transform.eulerAngles = new Vector3(0, 180, 0);
        NGUITools.SetLayer(mObj, LayerMask.NameToLayer("UI3D"));
        WeaponData wp1 = args[2] as WeaponData;
        FunnelData wp2 = args[3] as FunnelData;
        WingData wing = args[5] as WingData;
        string face = args[6] as string;
        GameObject[] wps = new GameObject[3];
        int[] objNum = new int[1];


        if (wp1 != null)
        {
            objNum[0] += 1;
        }
        if (wp2 != null)
        {
            objNum[0] += 1;
        }
        // Slots in wps are fixed: 0 is the right-hand main weapon, 1 the assistant weapon and 2
        // the left-hand copy for dual weapons.
        object[] infos = new object[] { mObj, wps, finishs, wp1, wp2, objNum };
        if (string.IsNullOrEmpty(face) == false)
        {
            MoveAction.setRoleSkin(face, mObj.transform);
        }
        if (wp1 != null)
        {
            WeaponConfig wpConfig = wp1.config;
            WeaponModel modelData = GameData.instance.configData.getWeaponModelConfig(wpConfig.model);
            ResManager.instance.load("Weapon" + modelData.modleID, loadedMWeaponRes, infos);
        }
        if (wp2 != null)
        {
            FunnelConfig wpConfig = wp2.config;
            ResManager.instance.load("Weapon" + wpConfig.model, loadedAWeaponRes, infos);
        }
        Animator ani = mObj.GetComponent<Animator>();
        if (ani != null && wp1 != null)
        {
            ani.SetInteger("guntype", wp1.config.type);
        }
        if (wing != null)
        {
            MoveAction.setBackEffect(wing.wConfig.id, wing.starLv, mObj.transform);
        }
        finishLoadeHModel(infos);
    }

    /// <summary>
    /// Attaches the main weapon to the preview's hand bones as loadedWeaponRes does and stores it
    /// in wps slot 0, plus slot 2 for types above 10. A null resource returns before the count is
    /// decremented, so the finish delegate is not reached on that path.
    /// </summary>
    static void loadedMWeaponRes(object res, object info)
    {
        if (res == null)
        {
            return;
        }
        object[] args = info as object[];
        GameObject mObj = args[0] as GameObject;
        GameObject[] wps = args[1] as GameObject[];
        SimpleDelegate.ObjsDelegate finish = args[2] as SimpleDelegate.ObjsDelegate;
        WeaponData wpData = args[3] as WeaponData;
        int[] modelNum = args[5] as int[];
        modelNum[0] = modelNum[0] - 1;
        Transform rh = TransformUtil.GetTransform(mObj.transform, "Bip01 R Hand");
        Transform lh = TransformUtil.GetTransform(mObj.transform, "Bip01 L Hand");
        if (rh == null) rh = TransformUtil.GetTransform(mObj.transform, "Bip001 R Hand");
        if (lh == null) lh = TransformUtil.GetTransform(mObj.transform, "Bip001 L Hand");
        GameObject wpObject = res as GameObject;
        GameObject rho = GameObject.Instantiate(wpObject, rh.position, rh.rotation) as GameObject;
        NGUITools.SetLayer(rho, LayerMask.NameToLayer("UI3D"));
        rho.transform.parent = rh.transform;
        rho.transform.localScale = Vector3.one;
        rho.transform.localPosition = Vector3.zero;
        rho.transform.localEulerAngles = new Vector3(-9f, -90, -90f);
        WeaponConfig wpConfig = wpData.config;

        if (wpConfig.type > 10)
        {
            //双枪
            GameObject lho = GameObject.Instantiate(wpObject, lh.position, lh.rotation) as GameObject;
            NGUITools.SetLayer(lho, LayerMask.NameToLayer("UI3D"));
            lho.transform.parent = lh.transform;
            lho.transform.localScale = Vector3.one;
            lho.transform.localPosition = Vector3.zero;
            lho.transform.localEulerAngles = new Vector3(0f, -90, 90f);
            wps[2] = lho;
        }
        wps[0] = rho;
        finishLoadeHModel(args);
    }

    /// <summary>
    /// Places the assistant weapon at the preview root with its own config scale, a fixed offset
    /// and the hover tween, stores it in wps slot 1 and then checks for completion. A null resource
    /// returns without decrementing the count.
    /// </summary>
    static void loadedAWeaponRes(object res, object info)
    {
        if (res == null)
        {
            return;
        }
        object[] args = info as object[];
        GameObject mObj = args[0] as GameObject;
        GameObject[] wps = args[1] as GameObject[];
        FunnelData wpData = args[4] as FunnelData;
        int[] modelNum = args[5] as int[];
        modelNum[0] = modelNum[0] - 1;
        GameObject wpObject = res as GameObject;
        FunnelConfig wpConfig = wpData.config;

        GameObject go = GameObject.Instantiate(wpObject, mObj.transform.position, mObj.transform.rotation) as GameObject;
        go.transform.localScale = new Vector3(wpConfig.modleScale, wpConfig.modleScale, wpConfig.modleScale);
        go.transform.parent = mObj.transform;
        go.transform.Translate(-0.6f, 1.2f, 0.5f);
        WeaponAction.addAssitTween(go.gameObject);
        NGUITools.SetLayer(go, LayerMask.NameToLayer("UI3D"));
        wps[1] = go;
        finishLoadeHModel(args);
    }

    /// <summary>
    /// Fires the finish delegate once the pending weapon count reaches zero or below, passing the
    /// body and the three weapon slots in order.
    /// </summary>
    static void finishLoadeHModel(object[] infos)
    {
        GameObject mObj = infos[0] as GameObject;
        GameObject[] wps = infos[1] as GameObject[];
        SimpleDelegate.ObjsDelegate finish = infos[2] as SimpleDelegate.ObjsDelegate;
        int[] modelNum = infos[5] as int[];
        if (finish != null && modelNum[0] <= 0)
        {
            finish(mObj, wps[0], wps[1], wps[2]);
        }
    }
    #endregion

    /// <summary>
    /// Shows the tip on the second weapon add button only when the player owns weapons of type 2
    /// and this hero has no assistant weapon; a null or empty list hides it. Needs both
    /// _weapon1Tips and _data set.
    /// </summary>
    public void updateAssistWeaponButtonTipsState()
    {
        var wps = GameData.instance.myPlayer.getWeaponDataByType(2);
        if (wps == null)
        {
            _weapon1Tips.setShowState(false);
            return;
        }
        if (wps.Count != 0 && _data.getAssistantWeaponData() == null)
        {
            _weapon1Tips.setShowState(true);
        }
        else
        {
            _weapon1Tips.setShowState(false);
        }
    }
}
