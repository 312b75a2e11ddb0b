/*
 * Fills a reward slot's name label, amount label and icon sprite from a reward type code plus
 * either a config object or a raw [type, id, amount] triple. The instance path wraps one slot's
 * transform. The array overload of updateByConfig looks up the config object for types 4–7 in
 * GameData's config tables, then passes type, config and amount to the typed overload, which
 * writes the labels and calls the static updateIcon. The static methods need no instance: the int
 * overload of updateIcon packs a triple, the list overload checks its length, and updateIconAll
 * looks up configs itself and writes to whichever sprite and labels are non-null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AwardsIcon
{
	/// <summary>
	/// Root of the slot; the labels and sprite below are looked up under it by child name.
	/// </summary>
	protected Transform _transform;
	protected UILabel _awardsName;
	protected UISprite _awardsIcon;
	protected UILabel _awardsNumber;
	protected UILabel _awardsDes;
	/// <summary>
	/// Type code from the last updateByConfig call; stays 0 until the first call.
	/// </summary>
	protected int _awardsType;
	/// <summary>
	/// Config object that matches _awardsType; it is null for the currency and counter types, which
	/// need none.
	/// </summary>
	protected object _itemConfig;
	public object _data;
	/// <summary>
	/// Starts false here; DailyCheckUI sets it to true only for the slot that can be claimed today.
	/// </summary>
	public bool isCanGet;
	
	public AwardsIcon (Transform tf)
	{
		this._transform = tf;
		
		// Each reference is tested with Unity's implicit bool before updateByConfig writes to it,
		// so a slot without one of these children is skipped there.
		this._awardsName = TransformUtil.tryGetCompoent<UILabel>(tf,"awardsName");
		this._awardsIcon = TransformUtil.tryGetCompoent<UISprite>(tf,"awardsIcon");
		this._awardsNumber = TransformUtil.tryGetCompoent<UILabel>(tf,"awardsNumber");
		this._awardsDes = TransformUtil.tryGetCompoent<UILabel>(tf,"awardsDes");
		this.isCanGet = false;
	}
	
	public Transform atransform {
		get{return _transform; }
	}
	
	public UILabel awardsNum{
		get{return _awardsNumber;}
		// Setting this swaps the label that updateByConfig writes the "X" amount into.
		set{_awardsNumber=value ;}
	}
	
	public int awardsType {
		get{ return _awardsType; }
	}
	
	public object itemConfig {
		get{ return _itemConfig; }
	}
	
	public object data{ 
		get{return _data;}
		set{ _data = value ;}
	}
	
	/// <summary>
	/// 根据奖励配置信息更新数据
	/// </summary>
	/// <param name="type">具体查看奖励限定列表</param>
	/// <param name="itemConfig">具体奖励的配表数据对象</param>
	/// <param name="number">奖励数量</param>
	public void updateByConfig (int type, object itemConfig, int number)
	{
		// Both fields are stored before the switch, so they hold the latest arguments even when
		// the type matches no case.
		_awardsType = type;	
		_itemConfig = itemConfig;
		
		string rName = null;
		string rNumber = null;
		string rDes = null;
		
		// Fixed-name types use a built-in display name, and types 4–7 read the name from the
		// config cast to its class. Unlisted codes such as 10 or 13 leave both strings null, so
		// the labels are cleared. Example: type 2 with number 50 gives name 钻石 and amount text
		// "X50".
		switch (type) {
		case 1:
			rName = "金币";
			rNumber = number + "";
			break;
		case 2:
			rName = "钻石";
			rNumber = number + "";
			break;
		case 3:
			rName = "历练宝石";
			rNumber = number + "";
			break;
		case 4:
			// With a null config both strings stay null and the name and amount labels are
			// emptied.
			if (itemConfig != null) {
				var title = itemConfig as RoleTitleConfig;
				rName = title.name;
				rNumber = number + "";
			}
			break;
		case 5:
			if (itemConfig != null) {
				var goods = itemConfig as GoodsConfig;
				rName = goods.name;
				rNumber = number + "";
			}
			break;
		case 6:
			if (itemConfig != null) {
				var hero = itemConfig as HeroConfig;
				rName = hero.name;
				rNumber = number + "";
			}
			break;
		case 7:
			if (itemConfig != null) {
				var weapon = itemConfig as WeaponConfig;
				rName = weapon.name;
				rNumber = number + "";
			}
			break;
		case 8:
			rName = "主角经验";
			rNumber = number + "";
			break;
		case 9:
			rName = "竞技点数";
			rNumber = number + "";
			break;
		case 11:
			rName = "活跃值";	
			rNumber = number + "";
			break;
		case 12:
			rName = "招募币";	
			rNumber = number + "";
			break;
		case 14:
			rName = "绑定钻";	
			rNumber = number + "";
			break;
		case 15:
			rName = "扫荡次数";	
			rNumber = number + "";
			break;
		}
		
		if (_awardsName) {
			_awardsName.text = rName !=null ? rName: string.Empty;
		}
		
		if (_awardsNumber) {
			_awardsNumber.text = rNumber!=null ? "X"+rNumber:string.Empty;
			// The amount label is hidden when number is below 1. For 0, the text "X0" is set but
			// not shown.
			_awardsNumber.gameObject.SetActive(number >=1);
		}
		
		if (_awardsIcon) {
			updateIcon (type, _awardsIcon, itemConfig);
		}
	}
	
	/// <summary>
	/// 根据新的数据结构,格式[type , p1, p2 ]
	/// type: 1=金币，2=钻石，3=历练宝石,4=称号,5=道具id, 6=英雄id, 7=武器
	/// p1: 对应type的细项,如道具id
	/// p2: 数量
	/// </summary>
	/// <param name="reward">Reward.</param>
	public void updateByConfig(int[] reward){
		// Triple layout: index 0 is the type, 1 is the item id and 2 is the amount. Shorter arrays
		// are logged and change nothing. Extra elements are ignored.
		if (reward.Length < 3) {
			SimpleDebug.Warning("rewar length error:"+reward, SimpleDebug.WarnigLevel.Default);
			return;
		}
		
		// Only types 4–7 need a config lookup. A failed lookup is logged and still passed on as
		// null, which empties the labels in the typed overload.
		object config = null;
		switch (reward[0]) {
			case 4:
				config = GameData.instance.configData.getRoleTitle(reward[1]);
				if(config == null){
					SimpleDebug.Warning("RoleTitle:"+reward[1]+"is null", SimpleDebug.WarnigLevel.Default);
				}
				break;
			case 5:
				config = GameData.instance.configData.getGoodsConfigByID(reward[1]);
				if(config == null){
					SimpleDebug.Warning("GoodsConfig:"+reward[1]+"is null", SimpleDebug.WarnigLevel.Default);
				}
				break;
			case 6:
				config = GameData.instance.configData.getHeroConfigByConfigID(reward[1]);
				if(config == null){
					SimpleDebug.Warning("HeroConfig:"+reward[1]+"is null", SimpleDebug.WarnigLevel.Default);
				}
				break;
			case 7:
				config = GameData.instance.configData.getWeaponConfigByID(reward[1]);
				if(config == null){
					SimpleDebug.Warning("WeaponConfig:"+reward[1]+"is null", SimpleDebug.WarnigLevel.Default);
				}
				break;
		}
		updateByConfig(reward[0], config, reward[2]);
	}
	
	/// <summary>
	/// 更新图标
	/// </summary>
	/// <param name="type">1=金币，2=钻石，3=历练宝石,4=称号,5=道具id, 6=英雄id, 7=武器</param>
	/// <param name="sp">图标设置的UISprite</param>
	/// <param name="config">Config.</param>
	public static void updateIcon (int type, UISprite sp, object config)
	{
		// Most fixed types select their sprite by passing their own code to setRewardItem. Types 9
		// and 11 have their own setters. Types 4–7 need a config of the matching class. Unlisted
		// codes leave the sprite as it is.
		switch (type) {
		case 1:
			IconMananger.instance.setRewardItem (sp, 1);
			break;
		case 2:
			IconMananger.instance.setRewardItem (sp, 2);
			break;
		case 3:
			IconMananger.instance.setRewardItem (sp, type);
			break;
		case 4:
			var title = config as RoleTitleConfig;
			// Precondition: config must be a RoleTitleConfig, because its id is read to build the
			// sprite name.
			IconMananger.instance.updateCommon (sp, "reward_item_4_" + title.id);
			break;
		case 5:
			IconMananger.instance.updateGoods (sp, config as GoodsConfig);
			break;
		case 6:
			IconMananger.instance.updateHero (sp, config as HeroConfig);
			break;
		case 7:
			IconMananger.instance.updateWeapon (sp, config as WeaponConfig);
			break;
		case 8:
			IconMananger.instance.setRewardItem (sp, 8);
			break;
		case 9:
			IconMananger.instance.setHonor (sp);
			break;
		case 11:
			IconMananger.instance.setActiveIcon (sp);
			break;
		case 12:
			IconMananger.instance.setRewardItem (sp, 12);
			break;
		case 14:
			IconMananger.instance.setRewardItem (sp, 14);
			break;
		case 15:
			IconMananger.instance.setRewardItem (sp, 15);
			break;
		}
	}
	
	/// <summary>
	/// 更新图标
	/// </summary>
	/// <param name="reward">Reward.</param>
	/// <param name="sp">图标设置的UISprite</param>
	/// <param name="rName">图标名字的UILabel</param>
	/// <param name="rNum">图标数量的UILabel</param>
	public static void updateIconAll (IList<int> reward, UISprite sp, UILabel rName, UILabel rNum)
	{
		// reward must hold at least three elements. The list overload of updateIcon checks this,
		// but direct callers must ensure it.
		var tp = reward [0];
		var p1 = reward [1];
		var p2 = reward [2];
		
		string name = null;
		string num = null;
		string des = null;
		
		// This differs from updateByConfig: the amount text is always "X"+p2 and its label is
		// never hidden. Type 3 is named 历练石, type 9 is named 荣誉, and type 4 shows the fixed name
		// 称号. Types 4 and 11 leave the sprite untouched.
		switch (tp) {
		case 1:
			name = "金币";
			num = "X" + p2;
			if (sp) {
				IconMananger.instance.setRewardItem (sp, 1);
			}
			break;
		case 2:
			name = "钻石";
			num = "X" + p2;
			if (sp) {
				IconMananger.instance.setRewardItem (sp, 2);
			}
			break;
		case 3:
			name = "历练石";
			num = "X" + p2;
			if (sp) {
				IconMananger.instance.setRewardItem (sp, 3);
			}
			break;
		case 4:
			name = "称号";
			num = "X" + p2;
			break;
		case 5:
			// p1 must be a known goods id, because the name is read from the lookup result before
			// the sprite check.
			var goodsConfig = GameData.instance.configData.getGoodsConfigByID (p1);
			name = goodsConfig.name;
			num = "X" + p2;
			if (sp) {
				IconMananger.instance.updateGoods (sp, goodsConfig);
			}
			break;
		case 6:
			var heroConfig = GameData.instance.configData.getHeroConfigByConfigID (p1);
			name = heroConfig.name;
			num = "X" + p2;
			if (sp) {
				IconMananger.instance.updateHero (sp, heroConfig);
			}
			break;
		case 7:
			var weaponConfig = GameData.instance.configData.getWeaponConfigByID (p1);
			name = weaponConfig.name;
			num = "X" + p2;
			if (sp) {
				IconMananger.instance.updateWeapon (sp, weaponConfig);
			}
			break;
		case 8:
			name = "主角经验";
			num = "X" + p2;
			if (sp) {
				IconMananger.instance.setRewardItem (sp, 8);
			}
			break;
		case 9:
			name = "荣誉";
			num = "X" + p2;
			if (sp) {
				IconMananger.instance.setHonor (sp);
			}
			break;
		case 11:
			name = "活跃值";	
			num = "X"+p2;
			break;
		case 12:
			name = "招募币";	
			num = "X"+p2;
			if (sp) {
				IconMananger.instance.setRewardItem (sp, 12);
			}
			break;
		case 14:
			name = "绑定钻";	
			num = "X"+p2;
			if (sp) {
				IconMananger.instance.setRewardItem (sp, 14);
			}
			break;
		case 15:
			name = "扫荡次数";	
			num = "X"+p2;
			if (sp) {
				IconMananger.instance.setRewardItem (sp, 15);
			}
			break;
		}
		
		// The labels are optional. The list overload of updateIcon passes null for both, so only
		// the sprite changes.
		if (rName) {
			rName.text = name!=null? name :string.Empty;
		}
		
		if (rNum) {
			rNum.text = num!=null? num:string.Empty;
		}
	}
	
	public static void updateIcon (int type, int p1, int p2, UISprite sp)
	{
		// Packing into an array routes the call through the length check, which always passes for
		// three elements.
		int[] rewars = new int[]{type, p1 ,p2};
		updateIcon (rewars, sp);
	}
	
	public static void updateIcon (IList<int> reward, UISprite sp)
	{
		// On a short list nothing changes. Otherwise only the sprite is updated, because both
		// label arguments are null.
		if (reward.Count < 3) {
			SimpleDebug.Warning("rewar length error:"+reward, SimpleDebug.WarnigLevel.Default);
			return;
		}
		updateIconAll (reward, sp, null, null);
	}
}
