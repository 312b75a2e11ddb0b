/*
 * Binds one equipment slot view built from NGUI widgets under a given transform to a RoleEquip
 * record and forwards its click and press events through the public delegates. The constructor
 * looks up child widgets by path, and any of them may be absent, so each refresh step checks its
 * widget first. UpdateByData fills name, icon, strengthen level, jewel summary, stat lines, score
 * and star row from config lookups keyed by the equipment id. UpdateInsetItem instead shows a
 * single socket of that equipment, and OperateShow switches which of three status widgets is
 * visible.
 */
using UnityEngine;

public class RoleEquipIcon
{

	public Transform tf;
	private UIGrid _stars;
	private UISprite _star;
	private UISprite _icon;
	private UISprite _iconBg;
	private UILabel _name;
	private UILabel _jewelName;
	private UILabel _strengLv;
	private UISprite _tips;
	private UIGrid _grid;
	private UILabel _lv;
	private UILabel _att;
	private UILabel _def;
	private UILabel _life;
	private UILabel _score;
	public delegate void Click(RoleEquipIcon icon);
	public delegate void Press(RoleEquipIcon icon, bool state);
	public Click onClick;
	public Press onPress;
	private UIEventListener _jewelIcon;
	private UILabel _canSet;
	private UILabel _lock;
	private UILabel _insetName;
	private UILabel _insetAdd;
	public bool isInset;
	public bool canSetDown;
	public RoleEquip equip;
	private UIEventListener _listener;
	public GoodsConfig goodsConfig;
	/// <summary>
	/// Strengthen-level thresholds used to pick a display name. The name only changes when the
	/// comma-separated name list has exactly as many entries as this array.
	/// </summary>
	private int[] levelRange = new int[] { 0, 10, 20, 30, 40, 50 };
	
	public RoleEquipIcon(Transform tf)
	{
		this.tf = tf;
		
		_stars = TransformUtil.tryGetCompoent<UIGrid>(tf, "stars");
		_star = TransformUtil.tryGetCompoent<UISprite>(tf, "star");
		// The single star sprite is a template: it stays hidden, and createStar clones it into the
		// stars grid and activates the clones.
		if (_star) {
			_star.gameObject.SetActive(false);
		}
		_icon = TransformUtil.tryGetCompoent<UISprite>(tf, "icon");
		_iconBg = TransformUtil.tryGetCompoent<UISprite>(tf, "iconBg");
		_tips = TransformUtil.tryGetCompoent<UISprite>(tf, "tips");
		_name = TransformUtil.tryGetCompoent<UILabel>(tf, "name");
		_jewelName = TransformUtil.tryGetCompoent<UILabel>(tf, "jewelName");
		_strengLv = TransformUtil.tryGetCompoent<UILabel>(tf, "StrengLv");
		_grid = TransformUtil.tryGetCompoent<UIGrid>(tf, "grid");
		_lv = TransformUtil.tryGetCompoent<UILabel>(tf, "grid/1lv");
		_att = TransformUtil.tryGetCompoent<UILabel>(tf, "grid/2crit");
		_def = TransformUtil.tryGetCompoent<UILabel>(tf, "grid/3def");
		_life = TransformUtil.tryGetCompoent<UILabel>(tf, "grid/4life");
		_score = TransformUtil.tryGetCompoent<UILabel>(tf, "grid/5score");
		_canSet = TransformUtil.tryGetCompoent<UILabel>(tf, "canSet");
		_insetName = TransformUtil.tryGetCompoent<UILabel>(tf, "insetName");
		_insetAdd = TransformUtil.tryGetCompoent<UILabel>(tf, "insetAdd");
		_lock = TransformUtil.tryGetCompoent<UILabel>(tf, "lock");

		// The three status widgets are registered only when all of them exist. Otherwise
		// equipState stays null and OperateShow does nothing.
		if (_stars != null && _jewelName != null && _strengLv != null)
		{
			equipState = new GameObject[3];
			equipState[0] = _strengLv.gameObject;
			equipState[1] = _stars.gameObject;
			equipState[2] = _jewelName.gameObject;
		}
					
		// The icon child and the root transform both forward clicks to Onclick, so a click on
		// either raises onClick with this instance.
		_jewelIcon = TransformUtil.tryGetCompoent<UIEventListener>(tf, "icon");
		if (_jewelIcon) {
			_jewelIcon.onClick = Onclick;
		}
		
		_listener = tf.GetComponent<UIEventListener>();
		if (_listener)
		{
			_listener.onClick = Onclick;
			_listener.onPress = OnPress;
		}


	}
	
	public UISprite icon
	{
		get
		{
			return _icon;
		}
	}
	
	public UISprite tips
	{
		get
		{
			return _tips;
		}
		set
		{
			_tips = value;
		}
	}
	
	public void Onclick(GameObject icon)
	{
		if (onClick != null)
		{
			onClick.Invoke(this);
		}
	}
	
	public void OnPress(GameObject icon, bool state)
	{
		if (onPress != null)
		{
			onPress.Invoke(this, state);
		}
	}
	
	public void UpdateByData(RoleEquip equipment, int type = 0)
	{
		equip = equipment;
		// Equipment ids are offset by 10000 to reach the goods and growth config ids. For example,
		// eID 5 looks up 10005 in both tables.
		int serverGoodId = equip.eID + 10000;
		goodsConfig = GameData.instance.configData.getGoodsConfigByID(serverGoodId);
		EquipGrowConfig growConfig = GameData.instance.configData.getEquipGrowById(serverGoodId);
		
		if (_icon)
		{
			IconMananger.instance.updateEquip(_icon, getEquipIcon(goodsConfig, equip.eLv));
		}
		
		if (_name)
		{
			string[] names = goodsConfig.name.Split(',');
			// Scans from the highest threshold down and takes the first one not above eLv. For eLv
			// 25, index 2 (threshold 20) wins, so names[2] is shown.
			for(int i = levelRange.Length - 1; i >= 0; i--)
			{
				if(names.Length == levelRange.Length && levelRange[i] <= equipment.eLv)
				{
					_name.text = names[i];
					break;
				}
			}
		}
		
		if (_jewelName) {
			bool hasJewel = false;
			int socks = 0;
			// Keeps the largest positive socket id. For example, socks {0, 3002, 3005} yields
			// 3005, whose quality sets the level shown in the label.
			for (int i = 0; i < equip.socks.Length; i++) {
				if(equip.socks[i] > 0)
				{
					if (socks <= 0)
					{
						socks = equip.socks[i];
					}
					else if(equip.socks[i] > socks)
					{
						socks = equip.socks[i];
					}
					hasJewel = true;
				}
			}
			if (hasJewel) {
				GoodsConfig goods = GameData.instance.configData.getGoodsConfigByID(socks);
				if(goods == null)
				{
					_jewelName.text = "已镶有芯片";
				}
				else
				{
					_jewelName.text = "镶有" + (goods.quality + 1) + "级芯片";
				}
			} else {
				_jewelName.gameObject.SetActive(false);
			}
		}

		if (_strengLv) {
			_strengLv.text = "强化等级" +  equip.eLv;
		}
		
		// config comes from starLv - 1 and drives the background icon and the star row. config1
		// comes from starLv and supplies the growth percent suffix and the score multiplier.
		equipmentStarConfig config = GameData.instance.configData.getEquipStarByLv(equip.starLv - 1);
		
		string bottom = string.Empty;
		string top = string.Empty;
		// NGUI color markup. Type 1 shows the stat value in green and the suffix in white, type 2
		// swaps the two colors, and any other type adds no color.
		if (type == 1) {
			bottom = "[32CD32]";
			top = "[-][ffffff]";
		} else if (type == 2) {
			bottom = "[ffffff]";
			top = "[-][32CD32]";
		}
		string begin = null;
		equipmentStarConfig config1 = GameData.instance.configData.getEquipStarByLv(equip.starLv);
		if(config1 == null)
		{
			begin = string.Empty;
		}
		else
		{
			begin = config1.grow == 0 ? string.Empty : "+" + config1.grow + "%";  
		}
        if (_iconBg)
        {
			IconMananger.instance.updateEquip(_iconBg, config == null ? "equip_1" : config.bgIcon);
		}
		
		if(_lv)
		{
			_lv.text = equip.eLv + "级";
		}
		
		if (_att)
		{
			// Each stat line is hidden when the base value is zero or less. Its value is the base
			// plus eLv times the per-level growth.
			_att.gameObject.SetActive(goodsConfig.critical > 0);
			_att.text = bottom + (goodsConfig.critical + equip.eLv * growConfig.crit) + top + begin;
		}
		
		if (_def)
		{
			_def.gameObject.SetActive(goodsConfig.defAdd > 0);
			_def.text = bottom + (goodsConfig.defAdd + equip.eLv * growConfig.def) + top + begin;
		}
		
		if (_life)
		{
			_life.gameObject.SetActive(goodsConfig.hpAdd > 0);
			_life.text = bottom + (goodsConfig.hpAdd + equip.eLv * growConfig.hp) + top + begin;
		}
		
		if(_score)
		{
			_score.text = calcEquipFightPower(goodsConfig, config1, growConfig).ToString("0.0");
		}
		
		if (_star != null && _stars != null) {
			createStar(config);
		}
		
		if (_grid)
		{
			// Requests a layout pass so the grid closes gaps left by the stat lines that were
			// hidden.
			_grid.repositionNow = true;
		}
	}
	
	private string getEquipIcon(GoodsConfig config, int lv)
	{
		int[] levelRange = new int[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 };
		for(int i = levelRange.Length - 1; i >= 0; i--)
		{
			if(levelRange[i] <= lv)
			{
				// Uses the highest threshold from 10 to 100 that does not exceed lv, combined with
				// goodsId. Levels below 10 use goodsId alone.
				return config.goodsId + levelRange[i] + string.Empty;
			}
		}
		return config.goodsId + string.Empty;
	}
	
	public void UpdateInsetItem(int index, RoleEquip ep)
	{
		equip = ep;
		int goodId = ep.socks[index];
		
		if (_lock)
		{
			// The socket is locked while the player's level is below the unlock level configured
			// for this socket index.
			_lock.gameObject.SetActive(RoleEquipOption.limitLv[index] > GameData.instance.myPlayer.playerLevel);
		}
		
		if (_canSet) {
			// The empty-slot hint appears only for a socket that is unlocked and holds no gem.
			_canSet.gameObject.SetActive(!_lock.gameObject.activeSelf && goodId <= 0);
		}
				
		if (_icon && goodId > 0)
		{
			GoodsConfig data = GameData.instance.configData.getGoodsConfigByID(goodId);
			if(data != null)
			{
				IconMananger.instance.updateGoods(_icon, data);
                if (_insetAdd)
                {
                    // Subtypes 1, 2 and 3 show the gem's hp, attack or defence bonus. Any other
                    // subtype leaves the previous text unchanged.
                    switch (data.subType)
                    {
                        case 1:
							_insetAdd.text = "生命 + " + data.hpAdd;
                            break;
                        case 2:
							_insetAdd.text = "攻击 + " + data.attAdd;
							break;
                        case 3:
							_insetAdd.text = "防御 + " + data.defAdd;
							break;
                    }
                }
                if (_insetName)
                {
					_insetName.text = data.name;
                }
			}
			
		} else {
			ResetIcon();
		}

		_insetAdd.gameObject.SetActive(_icon && goodId > 0);
		_insetName.gameObject.SetActive(_icon && goodId > 0);
        // canSetDown marks a socket whose gem can be removed, and isInset marks an open empty
        // socket that can take a gem.
        canSetDown = goodId > 0;
		if (_canSet) {
			isInset = _canSet.gameObject.activeSelf && goodId <= 0;
		}
	}
	
	private GameObject[] equipState;
	public void OperateShow(int showIdx)
	{
		if(equipState == null)
			return;
		for(int i = 0 ; i < equipState.Length; i++)
		{
			// Activates only the widget at showIdx, in the order strengthen level, stars, jewel
			// name. An index outside 0..2 hides all three.
			equipState[i].SetActive(i == showIdx);
		}
	}
	
	public void createStar(equipmentStarConfig config)
	{
		// Removes the previous clones first, so repeated refreshes do not stack stars.
		if (_stars.transform.childCount > 0) {
			TransformUtil.destroyAllChild(_stars.transform);
		}

		if (config == null) {
			return;
		}

		int level = equip.starLv;

		_star.spriteName = config.icon;

		GameObject go = null;
		// Shows starLv modulo 8, and a full 8 when starLv is a multiple of 8. For example, 11
		// gives 3 stars and 16 gives 16/2 = 8.
		level = level % 8 == 0 ? level / (level / 8) : level % 8;

		for (int i = 0; i < level; i++) {
			go = NGUITools.AddChild(_stars.gameObject, _star.gameObject);
			go.SetActive(true);
		}
		_stars.repositionNow = true;
	}
	
	/// <summary>
	///计算出装备的战斗力 
	/// </summary>
	public float calcEquipFightPower(GoodsConfig config, equipmentStarConfig starConfig, EquipGrowConfig growConfig)
	{
		// Stats are built the same way as in the stat lines, then scaled by the star growth
		// percent and weighted 0.5 for crit, 1 for defence and 0.1 for hp. For example, crit 10,
		// def 20, hp 100 and growth 10 give 5.5 + 22 + 11 = 38.5.
		float fightPower = 0;
		float baoji = config.critical + equip.eLv * growConfig.crit;
		float def = config.defAdd + equip.eLv * growConfig.def;
		float hp = config.hpAdd + equip.eLv * growConfig.hp;
		float addPercent = 0;
		if(starConfig != null)
			addPercent = starConfig.grow * 0.01f;
		
		fightPower += ((baoji + baoji * addPercent) * 0.5f);
		fightPower += (def + def * addPercent);
		fightPower += ((hp + hp * addPercent) * 0.1f);
		return fightPower;
	}
	
	public void ResetIcon()
	{
		// Replaces the sprite name so that an empty socket no longer shows an earlier gem's icon.
		_icon.spriteName = "asfjkldv";
	}
}
