/*
 * Wraps one weapon icon prefab instance. The constructor looks up optional child widgets by name,
 * and every fill step checks that its widget exists, so one class serves both small list icons and
 * full detail panels. updateByData stores the WeaponData and works out level, attack, equipped,
 * locked and owned state from the player's data, then calls updateByConfig for the fields that
 * depend only on the config. isCanBuy and isCanEquip read the flags set there, so they are
 * meaningful only after updateByData. Clicks on the root's UIEventListener are forwarded to
 * onClick with this icon.
 */
using System;
using UnityEngine;

public class WeaponIcon
{
    public delegate void IconClick(WeaponIcon icon);

    private Transform _transform;
	private UISprite _icon;
	private StartNumShow _starCount;
	private UILabel _lv;
	private UILabel _att;
	private UIProgressBar _detailExpBar;
	private UIProgressBar _itemExpBar;  //升级经验道具进度条
	private UIProgressBar _starExpBar;
	private UILabel _itemExpText;
	private UILabel _detailExpText;
	private UILabel _starExpText;
	private UILabel _name;
    public UILabel _twoName;
	private UILabel _power;
	private UILabel _shootDelay;
	private UILabel _shootDis;
	private UILabel _strengGrow;
    private UILabel _factorGrow;
    private UILabel _wType;
    private UILabel _effectName;
	private UILabel _des;
	private UISprite _mainIcon;
	private UISprite _mainBg;
	private UILabel _mainName;
    private UILabel _fragmentNum;
    public UISprite _isEquip;
    public UISprite _notBuy;
    private UISprite _unLock;
    private UILabel _effDes;
    private UILabel _typeName;
    private UILabel _sellPrice;
	public UISprite selectIcon;

    private UIEventListener _listener;
    private WeaponData _data;
    private WeaponConfig _config;
    public bool isShowLv;
    public int gunLv;

    /// <summary>
    /// True when the player owns no weapon of the shown config; it is set in updateByData.
    /// </summary>
    private bool _isNoBuy;

    public WeaponIcon(Transform tf)
    {
        _transform = tf;
        _icon = TransformUtil.tryGetCompoent<UISprite>(tf, "icon");
        _starCount = TransformUtil.tryGetCompoent<StartNumShow>(tf, "starCount");
        _lv = TransformUtil.tryGetCompoent<UILabel>(tf, "lv");
        _att = TransformUtil.tryGetCompoent<UILabel>(tf, "att");
        _detailExpBar = TransformUtil.tryGetCompoent<UIProgressBar>(tf, "expBar");
        _itemExpBar = TransformUtil.tryGetCompoent<UIProgressBar>(tf, "itemExpBar");
        _starExpBar = TransformUtil.tryGetCompoent<UIProgressBar>(tf, "starExpBar");
        _itemExpText = TransformUtil.tryGetCompoent<UILabel>(tf, "itemExpText");
        _detailExpText = TransformUtil.tryGetCompoent<UILabel>(tf, "expText");
        _starExpText = TransformUtil.tryGetCompoent<UILabel>(tf, "starExpText");
        _name = TransformUtil.tryGetCompoent<UILabel>(tf, "name");
        _twoName = TransformUtil.tryGetCompoent<UILabel>(tf, "twoName");
        _power = TransformUtil.tryGetCompoent<UILabel>(tf, "power");
        _shootDelay = TransformUtil.tryGetCompoent<UILabel>(tf, "shootDelay");
        _strengGrow = TransformUtil.tryGetCompoent<UILabel>(tf, "strengGrow");
        _factorGrow = TransformUtil.tryGetCompoent<UILabel>(tf, "factorGrow");
        _wType = TransformUtil.tryGetCompoent<UILabel>(tf, "wType");
        _effectName = TransformUtil.tryGetCompoent<UILabel>(tf, "effectName");
        _des = TransformUtil.tryGetCompoent<UILabel>(tf, "des");
        _mainIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "mainIcon");
        _mainBg = TransformUtil.tryGetCompoent<UISprite>(tf, "mainBg");
        _mainName = TransformUtil.tryGetCompoent<UILabel>(tf, "mainName");
        _isEquip = TransformUtil.tryGetCompoent<UISprite>(tf, "isEquip");
        _notBuy = TransformUtil.tryGetCompoent<UISprite>(tf, "notBuy");
        _unLock = TransformUtil.tryGetCompoent<UISprite>(tf, "unLock");
        _effDes = TransformUtil.tryGetCompoent<UILabel>(tf, "effDes");
        _typeName = TransformUtil.tryGetCompoent<UILabel>(tf, "typeName");
        _sellPrice = TransformUtil.tryGetCompoent<UILabel>(tf, "sellPrice");
        _fragmentNum = TransformUtil.tryGetCompoent<UILabel>(tf, "fragmentNum");
		selectIcon = TransformUtil.tryGetCompoent<UISprite> (tf, "selectIcon");

        // Clicks are wired only when the root carries a UIEventListener; otherwise onClick is
        // never raised.
        _listener = _transform.GetComponent<UIEventListener>();

        if (_listener != null)
        {
            _listener.onClick = listenerClick;
        }
    }

    public Transform transform
    {
        get { return _transform; }
    }

	public UILabel lv
	{
		get{return _lv;}
	}
    public UILabel power
    {
        get { return _power; }
        set { _power = value; }
    }

    public bool isCanBuy
    {
        // Means not locked and not owned. It reads _unLock directly, so the prefab must have an
        // unLock child.
        get { return !_unLock.gameObject.activeSelf && _isNoBuy; }
    }

    public bool isCanEquip
    {
        // Means owned, not shown as equipped and not locked; this needs both the isEquip and
        // unLock children.
        get { return !_isNoBuy && !_isEquip.gameObject.activeSelf && !_unLock.gameObject.activeSelf; }
    }

    public UILabel sellPrice
    {
        get { return _sellPrice; }
    }

    public UIEventListener listener
    {
        get { return _listener; }
    }

    public WeaponData data
    {
        get { return _data; }
    }

    public WeaponConfig config
    {
        get { return _config; }
    }

    public void updateByData(WeaponData data, int isNext = 0)
    {
        _data = data;
        // Null data is stored and the method returns early, so every widget keeps its previous
        // values.
        if (_data == null)
        {
            return;
        }

        // isNext offsets the level, for example by 1. The base level here is gun1Lv for every
        // slot.
        gunLv = GameData.instance.myPlayer.role.gun1Lv + isNext;
        if (_lv)
        {
            _lv.text = "+" + gunLv.ToString();
            // Unless isShowLv is set, the level label is hidden for weapons with strengthenLevel
            // 0.
            if (isShowLv == false)
            {
                NGUITools.SetActive(_lv.gameObject, data.strengthenLevel == 0 ? false : true);
            }
        }

        if (_att)
        {
            // Attack is the weapon's attack plus gunLv times strengGrow: attack 100, gunLv 3 and
            // strengGrow 5 show 115.
            _att.text = "" + (data.attack + gunLv * data.config.strengGrow);
        }
        if (_starExpText)
        {
            _starExpText.text = data.starExp.ToString();
        }

        WeaponUnlockConfig wuConfig = null;

		if(_isEquip)
		{
            // role.weapons is indexed by slot minus one, so wMain 1 reads entry 0. The badge shows
            // when that slot holds a weapon with the same config id.
            WeaponData wdata = GameData.instance.myPlayer.role.weapons[data.config.wMain - 1];
			NGUITools.SetActive(_isEquip.gameObject,  wdata != null && wdata.config.id == data.config.id);
		}

        if (_unLock)
        {
            wuConfig = GameData.instance.configData.getWeaponUnlockById(data.config.unlock);
            // Locked while the player level is below the level in the unlock config.
            _unLock.gameObject.SetActive(GameData.instance.myPlayer.playerLevel < wuConfig.unlock);

            WeaponData myWData = GameData.instance.myPlayer.getWeaponDataByConfigID(data.config.id);

            if ( myWData == null )
            {
                // Refreshed only when the icon has an unLock child; otherwise _isNoBuy keeps its
                // previous value.
                _isNoBuy = true;
            }else
            {
                _isNoBuy = false;
            }
            
            if (_notBuy)
            {
                _notBuy.gameObject.SetActive(_isNoBuy);
            }
        }

        updateByConfig(data.config, isNext);
    }

    public void updateByConfig(WeaponConfig config, int isNext = 0)
    {
        _config = config;

		if (_icon)
		{
            updateIcon(_icon, config);
		}

		if (_name)
		{
			_name.color = UIUtil.changeColor(config.quality);
			_name.text = config.name;
            if (_twoName)
            {
                _twoName.text = _name.text;
                _twoName.color = _name.color;
            }
		}
		if (_shootDelay)
		{
			// The rate is the reciprocal of the delay, shown to one decimal: a shootDelay of 0.25
			// shows 4.0.
			_shootDelay.text = string.Format("{0:0.0}发/秒", 1/config.shootDelay);
		}
		if (_strengGrow)
		{
			_strengGrow.text = config.strengGrow.ToString();
		}
        if (_wType)
        {
            _wType.text = getStrByType(config.type);
        }
        if (_effectName)
        {
            // Types other than 1 and 11 leave the label's previous text.
            if (config.type == 1)
            {
                _effectName.text = "普通";
            }
            else if (config.type == 11)
            {
                _effectName.text = "双枪";
            }
        }
        if (_sellPrice)
        {
            // Shown only for weapons that are not owned. An entry whose first value is 1 shows a
            // gold amount from its third value, and any other entry shows the goods named by its
            // second value. Each entry overwrites the text, so the last entry is the one seen. The
            // bracketed hex codes are NGUI colour markup.
            _sellPrice.gameObject.SetActive(_isNoBuy);
            for (int i = 0; i < config.price.Length; i++)
            {
                if (config.price[i][0] == 1)
                {
                    _sellPrice.text = "[fff8a8][ 金币 ] X " + config.price[i][2] + "[-]";
                }
                else
                {
                    GoodsConfig goodsConfig = GameData.instance.configData.getGoodsConfigByID(config.price[i][1]);
                    if (goodsConfig == null)
                    {
                        _sellPrice.text = string.Empty;
                    }
                    else
                    {
                        _sellPrice.text = "[ff6600][" + goodsConfig.name + "] X " + config.price[i][2] + "[-]";
                    }
                }
            }
        }
        if (_effDes)
        {
            _effDes.text = config.effectDesc;
        }
        if (_typeName)
        {
            _typeName.text = config.effectName;
        }
		if (_des)
		{
			_des.text = config.desc;
		}
		if (_power)
		{
            // The level is chosen by slot: gun1Lv for wMain 1 and gun2Lv otherwise. Power is
            // (powFactor + factorGrow * level) / 10 as a double, so powFactor 120, factorGrow 5
            // and level 1 show 12.5%.
            int gunLv = config.wMain == 1 ? GameData.instance.myPlayer.role.gun1Lv + isNext : GameData.instance.myPlayer.role.gun2Lv + isNext;
            _power.text = Convert.ToDouble (config.powFactor + config.factorGrow * gunLv) / 10 + "%";
		}
        if (_factorGrow)
        {
            _factorGrow.text = config.factorGrow + "%";
        }
		if (_mainIcon)
		{
			// Slot sprites and the slot label are keyed by wMain.
			IconMananger.instance.updateCommon(_mainIcon, "weapon_main_" + config.wMain);
		}
		if (_mainBg)
		{
			IconMananger.instance.updateCommon(_mainBg, "weapon_bg_" + config.wMain);
		}
		if (_mainName)
		{
			_mainName.text = config.wMain == 1 ? "主枪" : "副枪";
		}
    }


    private void updateIcon()
    {
        if (_icon == null)
        {
            return;
        }
            
        if (GameData.instance.myPlayer.getWeaponNumByConfigID(_config.id) == 0)
        {
            DisplayUtil.setGreyFilter(_icon, true);
        }
        else
        {
            DisplayUtil.setGreyFilter(_icon, false);
        }
    }

    private void listenerClick(GameObject go)
    {
        // With no handler assigned, the click is ignored.
        if (onClick != null)
        {
            onClick(this);
        }
    }

	private static string getStrByType(int type)
	{
		if (type == 1) return "单手枪";
		else if ( type == 2 ) return "双手枪";
        return "双抢";
	}

    public override string ToString()
    {
        // Requires updateByConfig to have run, since it reads _config.
        return string.Format("[WeaponIcon: configID={0}, name={1}", _config.id, _config.name);
    }

    public IconClick onClick;

    /// <summary>
    /// Static so that a weapon sprite can be set without a WeaponIcon instance; updateByConfig uses
    /// it for the icon widget.
    /// </summary>
    public static void updateIcon(UISprite sp, WeaponConfig config)
    {
        IconMananger.instance.updateWeapon(sp, config);
    }
}
