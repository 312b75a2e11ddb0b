/*
 * Drives the pre-entry window for a dungeon activity. updateByModle takes a dungeon type and fills
 * the description, the remaining-count label and the reward icons, then hands the type to the page
 * container. Each page scroll raises event_page_scrolled, and updateunLockLevel uses it to turn
 * the page into the 1-based _selectLv and look up its required level. The enter button checks that
 * level and the free entries left, and offers a paid entry through a message box when none remain;
 * enter() then starts the dungeon for the type. Subclasses override updateunLockLevel and enter
 * and share the protected fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityPrepareUI : WindowBase {

	protected ActivityScrollViewContainer _container;
	UIButton _enterBtn;
	UIButton _rankBtn;
	UILabel _desc;
	protected UILabel _leftCount;
	List<GoodsIcon> _icons;
    protected DungeonType _type;
	UIButton _closeBtn;
	UILabel _title;
	Transform[] _goodsSprites;
	/// <summary>
	/// 1-based level or difficulty of the selected page; it is kept when the window reopens with
	/// the same type.
	/// </summary>
	protected int _selectLv=1;
	GameObject _boxObj;
	UIToggle _noBox;
	UIButton _cancleBtn;
	UIButton _okBtn;
	public override void initComponent()
	{
		base.initComponent();
		_rankBtn = transform.Find("rankBtn").GetComponent<UIButton>();
		_container = transform.Find("pages/scroll").GetComponent<ActivityScrollViewContainer>();
		_desc =transform.Find("desc").GetComponent<UILabel>();
		_title =transform.Find("title").GetComponent<UILabel>();
		_leftCount = transform.Find("leftCount").GetComponent<UILabel>();
		_enterBtn = transform.Find("enterBtn").GetComponent<UIButton>();
		_closeBtn = transform.Find("closeBtn").GetComponent<UIButton>();
		_boxObj = transform.Find("boxObj").gameObject;
		_noBox = transform.Find("boxObj/noBox").GetComponent<UIToggle>();
		_cancleBtn = transform.Find("boxObj/cancleBtn").GetComponent<UIButton>();
		_okBtn = transform.Find("boxObj/okBtn").GetComponent<UIButton>();
		_icons = new List<GoodsIcon>();
		_goodsSprites = TransformUtil.getChildsByPreName(transform, "gic");
		_openLevelText = transform.Find("openObj/lv").GetComponent<UILabel>();
		for (int i = 0; i < _goodsSprites.Length; i++) {
			_icons.Add(new GoodsIcon(_goodsSprites[i].transform));
		}
		// All four buttons share one handler, which tells them apart with UIButton.current.
		EventDelegate.Add(_enterBtn.onClick,onClickHandler);
		EventDelegate.Add(_cancleBtn.onClick,onClickHandler);
		EventDelegate.Add(_okBtn.onClick,onClickHandler);
		EventDelegate.Add (_rankBtn.onClick, onClickHandler);
		// The container dispatches this after every turnPage, so the selected level and the icons
		// follow the scroll.
		addUpdateEvent("event_page_scrolled",updateunLockLevel);
	}

	/// <summary>
	/// Static, so the values outlive any window instance; keyed by dungeon type and written on the
	/// confirm box's OK as the inverse of the noBox toggle.
	/// </summary>
	static Dictionary<int,bool> showTip = new Dictionary<int, bool>();
	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
		// The confirm box and its toggle start hidden and unchecked on every open.
		_boxObj.SetActive(false);
		_noBox.value = false;
        if ((int)_type != (int)initData)
        {
            _type = (DungeonType)(int)initData;
            _selectLv = 1;
        }
        // Reset first so a type with no VIP mapping counts as having zero entries left.
        _retainTime = 0;
        _rankBtn.gameObject.SetActive(_type == DungeonType.IronDungeon);
		ActivityDescriptionConfig config = GameData.instance.configData.getActivityDescriptionConfigByType(_type);
		_desc.text = string.Empty;
		if (config != null && config.UIDesc != null) {
				_desc.text = config.UIDesc;
				_title.text = config.title;
		}

		int vipType = ActivityPrepareUI.getAcitvityType (_type);
		if (vipType > 0) {
			_vipType = vipType;
			int maxTime = GameData.instance.configData.getVipRightTemplateByIndex (vipType).fCount;
			int retainTime = GameData.instance.myPlayer.vipData.getPowerTime (vipType);
			_retainTime = retainTime;
			// Shown as remaining/maximum, e.g. 2 left of 3 reads "2/3".
			_leftCount.text = _retainTime + "/" + maxTime;
			updateIcon ();
		} else {
			Debug.LogWarning ("no vip type:" + vipType);	
		}
		// Done last: the container rebuilds only when the type changed, and its turnPage(0) then
		// raises the scroll event that sets _openLv and the icons.
		_container.updateByType (_type);
	}

	/// <summary>
	/// 根据活动类型定义Vip表里对应的类型
	/// </summary>
	/// <returns>The acitvity type.</returns>
	/// <param name="type">Type.</param>
	public static int getAcitvityType(DungeonType type)
	{
		switch (type) {
		case DungeonType.MoneyDungeon:
			return 1;
		case DungeonType.StrikeDungeon:
			return 5;
		case DungeonType.IronDungeon:
			return 3;
		default:
			return -1;
		}
	}
	protected int _openLv;
	protected int _retainTime;
	protected int _vipType;
	UILabel _openLevelText;
	protected virtual void updateunLockLevel(EventBase e)
	{
		// Page index 0 maps to level 1, matching the 1-based config IDs used below.
		_selectLv = _container.currentPage + 1;
		if (_type == DungeonType.MoneyDungeon) {
			_openLv = GameData.instance.configData.getMoneyDungeonConfigByID (_selectLv).lv;
		}else if (_type == DungeonType.IronDungeon) {
            _openLv = GameData.instance.configData.getIronDungeonSettingByID(_selectLv).lv;
		}else if(_type == DungeonType.DefDungeon){
			// DefDungeon levels come from a fixed array, so _selectLv - 1 indexes it.
			_openLv = DefDungeonController.DEF_LEVELS[_selectLv-1];
		}else if (_type == DungeonType.StrikeDungeon){
		    _openLv = GameData.instance.configData.getTempleConfigByDifficultyAndLevel(_selectLv,1).enterLevel;
		}
		// Types without a branch above keep the previous _openLv; TeamBattleUI sets it before
		// calling this.
		if (GameData.instance.myPlayer.playerLevel >= _openLv) {
			_openLevelText.color = Color.white;
		}else{
			_openLevelText.color = Color.red;
		}
		_openLevelText.text=_openLv.ToString();
		updateIcon ();
	}

	void onClickHandler()
	{
		if (UIButton.current == _enterBtn) {
			// The level gate comes first, so a player who could not enter anyway never sees a
			// purchase prompt.
			if(GameData.instance.myPlayer.playerLevel < _openLv)
			{
				ToolTipManager.instance.showNormalMes("等级达到"+_openLv+"级开放");
				return;
			}
			
			// With no free entries left, a paid entry is offered only if the VIP power still
			// allows purchases.
			if(_retainTime<=0){
				VipPower power = GameData.instance.myPlayer.vipData.getPowerByType(_vipType);
				if(power!=null&&power.totalNum>0)
				{
					int cost = 0;
					VIPRightTemplateConfig template = GameData.instance.configData.getVipRightTemplateByIndex(_vipType);
					if(template!=null){
						// Cost is indexed by purchases already made and clamped to the last tier:
						// with cost {10,20,50}, buyNum 1 costs 20 and buyNum 5 costs 50.
						if(power.buyNum>=template.cost.Length){
							cost = template.cost[template.cost.Length -1];
						}else{
							cost= template.cost[power.buyNum];
						}
						// The cost travels as the message-box parameter so JoinHandler can recheck
						// it against the balance.
						MessageBoxManager.instance.addMes("确定花费"+cost+"钻石进入游戏吗？",JoinHandler,cost,new int[]{0,1});
					}
				}else{
					ToolTipManager.instance.showNormalMes("当天次数已用完！");
				}
			}else{
				enter();
			}
		}else if (UIButton.current == _cancleBtn) {
			_boxObj.SetActive(false);
		}else if (UIButton.current == _okBtn) {
			_boxObj.SetActive(false);
			showTip[(int)_type] = !_noBox.value;
			enter();
		}else if(UIButton.current == _rankBtn){
			UIManager.instance.loadWindow ("pre_ui_top_list",3,null,null);
		}
	}

	void JoinHandler(int result,object param)
	{
		// Only result 0, the first of the two message-box buttons, proceeds.
		if(result==0)
		{
			// Both diamond kinds count toward the price: 30 plus 15 against a cost of 50 falls
			// short, so entry is refused. Nothing is deducted here.
			if((GameData.instance.myPlayer.diamond+GameData.instance.myPlayer.pinkDiamond) - (int)param <0)
			{
				ToolTipManager.instance.showNormalMes("钻石不足哦！");
				return;
			}
			enter();
		}
	}
	/// <summary>
	/// Starts the selected dungeon by type; every branch except the MoneyDungeon level refusal
	/// reaches ActivityFlowController.start at the end.
	/// </summary>
	protected virtual void enter()
	{
		if(_type == DungeonType.DefDungeon)
		{
			UIManager.instance.loadWindow("pre_ui_team_room",new TeamRoomUIData(DungeonType.DefDungeon,_selectLv));
			closeWin();
		}
		else if (_type == DungeonType.StrikeDungeon) {
			DungeonSceneMan.instance.templeControl.setDifficulty(_selectLv);
			NetManager.instance.sendProtoParams(705,_selectLv);
		}
		else if (_type == DungeonType.MoneyDungeon) {
			// Rechecks the selected entrance item's own enter level, independent of _openLv.
			if (!_container.getCurrentSelectedEntranceItem ().canEnter ()) {
				int lv = GameData.instance.configData.getMoneyDungeonConfigByID (_selectLv).lv;
				ToolTipManager.instance.showNormalMes ("等级到达" + lv + "级开放");
				return;
			}
			DungeonSceneMan.instance.moneyDungeonController.init (_selectLv);
			DungeonSceneMan.instance.moneyDungeonController.sendStartProto ();
		} else if (_type == DungeonType.IronDungeon) {
            IronDungeonSettingConfig  config =  GameData.instance.configData.getIronDungeonSettingByID(_container.pageTurner.currentPageIndex+1);
            int dunId = config.dunID;
            DungeonSceneMan.instance.dungeonControl.ironDungeonController.init(_selectLv);
            NetManager.instance.sendProtoParams(503, _selectLv, (int)_type, DungeonSceneMan.instance.fightHeroManager.getAllHeroProtoSendObj());
		} else if(_type == DungeonType.TeamBattle) {
            closeWin();
		} else {
			// Any other type enters a dungeon picked at random from the type's activity-limit
			// config.
			int dungeonId = RandomUtil.getRandomElementInArray(GameData.instance.configData.getActivityLimitByID((int)_type).dungeons);
			NetManager.instance.sendProtoParams(503, dungeonId, (int)_type, DungeonSceneMan.instance.fightHeroManager.getAllHeroProtoSendObj());	
		}
		ActivityFlowController.instance.start ();

	}
	/// <summary>
	/// Fills the GoodsIcon slots with the rewards for _type and _selectLv. Slots past the reward
	/// count are flagged isNull, and rewards beyond the slot count are not shown.
	/// </summary>
	void updateIcon()
	{
		if(_type == DungeonType.MoneyDungeon)
		{
			MoneyDungeonConfig config = GameData.instance.configData.getMoneyDungeonConfigByID(_selectLv);

			// Money rewards merge big-monster, small-monster and boss drops, then repeated
			// currency entries are removed.
			List<int[]> rewards = new List<int[]>();
			rewards.AddRange(config.bigMonDrop);
			rewards.AddRange(config.smallMonDrop);
			rewards.AddRange(config.bossDrop);

			rewards = deleteExtraReward(rewards);
			for (int i = 0; i < _icons.Count; i++) {
				_icons [i].isNull = ((i >= rewards.Count));
				if(i<rewards.Count)
					RewardUtil.updateIconByIDAndType(_icons[i],rewards[i][0],(RewardType)rewards[i][3]);
			}
		}else if (_type == DungeonType.TeamBattle){
			int[][] rewards = GameData.instance.configData.getTeamDungeonConfigByDifficulty(_selectLv).reward;
			for (int i = 0; i < _icons.Count; i++) {
				if (i>=rewards.Length)
				{
					_icons[i].isNull = true;
					continue;
				}
				else
				{
					_icons[i].isNull = false;
					// Team and Iron reward rows are read as [type, id].
					RewardUtil.updateIconByIDAndType(_icons [i],rewards[i][1],(RewardType)rewards[i][0]);
				}
  			}
		}
		else if (_type == DungeonType.IronDungeon)
		{
			int[][] rewards = GameData.instance.configData.getIronDunAwardByDiff(_selectLv);
			for (int i = 0; i < _icons.Count; i++) {
				if (i>=rewards.Length)
				{
					_icons[i].isNull = true;
					continue;
				}
				else
				{
					_icons[i].isNull = false;
					
					RewardUtil.updateIconByIDAndType(_icons [i],rewards[i][1],(RewardType)rewards[i][0]);
				}
			}
		}else {
			ActivityDescriptionConfig config = GameData.instance.configData.getActivityDescriptionConfigByType(_type);
			
			for (int i = 0; i < _icons.Count; i++) {
				_icons [i].isNull = (i >= config.rewards.Length);
				
				if(i < config.rewards.Length){
					RewardType type = (RewardType)config.rewards [i] [0];
					RewardUtil.updateIconByIDAndType(_icons[i],config.rewards [i] [1],type);
				}
		}
	}
	}

	/// <summary>
	/// Keeps the first entry of each currency type (Gold, Exp, Diamond, Lilian), reading element 0
	/// as the type, plus every other entry, in order: [Gold, Exp, Gold, item] becomes [Gold, Exp,
	/// item].
	/// </summary>
	List<int[]> deleteExtraReward(List<int[]> rewards)
	{
		List<int[]> newRewards = new List<int[]>();

		for(int i=0;i<rewards.Count;i++)
		{
			RewardType type = (RewardType)rewards[i][0];
			if(newRewards.Count == 0 || 
				!listHasNoneGoodsType(newRewards,rewards[i])
			   )
				newRewards.Add(rewards[i]);
		}
		return newRewards;
	}

	/// <summary>
	/// True only when item is one of the four currency types and rewards already holds an entry
	/// with the same element 0. Any other type gives false, so it is always kept.
	/// </summary>
	bool listHasNoneGoodsType(List<int[]> rewards,int[] item)
	{
		RewardType type = (RewardType)item[0];
		if(type == RewardType.Gold||
			type == RewardType.Exp||
			type == RewardType.Diamond||
			type == RewardType.Lilian
		   )
		{
			for(int i=0;i< rewards.Count;i++)
			{
				if(rewards[i][0] == (int)type){
					return true;
				}
			}
		}
		return false;
	}

}
