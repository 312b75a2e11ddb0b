/*
 * Shows one daily-task row bound to a PlayerDailyTaskData. The constructor looks up optional child
 * widgets by name and wires the row click and the go, claim and grow-up buttons. Every widget is
 * null-checked, so one class serves row prefabs that lack some parts. updateByData then fills the
 * widgets from the task's config and state, and it must run before any handler reads data. Row
 * clicks are passed outward through onClick, while the buttons open windows or send the claim
 * request themselves.
 */
using UnityEngine;

public class DailyTaskIcon
{
    public delegate void Click(DailyTaskIcon icon);

    private UISprite _icon;
    private UILabel _dName;
    private UILabel _desc;
    private UILabel _styleName;
    private UISprite _styleBg;
    private UISprite _styleStar;
    private UIButton _getRewards;

    private UISprite _rewardIcon;
    private UIGrid _rewardsGrid;
    private Transform _rewardItem;
    /// <summary>
    /// Size of the reward sprite as laid out in the prefab. It is captured at construction so
    /// updateByData can restore it after an icon update, and it stays zero when the row has no
    /// rewardIcon.
    /// </summary>
    private UnityEngine.Vector2 _iconSize = Vector2.zero;

    private UILabel _num;
    private UILabel _curProgress;
    private UISprite _canGot;
    private UIButton _goBtn;
    private UIButton _growUpBtn;
    /// <summary>
    /// Raised with this row when the row itself is clicked, which only happens if the row object
    /// carries a UIEventListener.
    /// </summary>
    public Click onClick;

    private PlayerDailyTaskData _data;
    private Transform _transform;

    public DailyTaskIcon(Transform tf)
    {
        _transform = tf;
        _icon = TransformUtil.tryGetCompoent<UISprite>(tf, "icon");

        _dName = TransformUtil.tryGetCompoent<UILabel>(tf, "dName");
        _desc = TransformUtil.tryGetCompoent<UILabel>(tf, "desc");
        _styleName = TransformUtil.tryGetCompoent<UILabel>(tf, "StyleName");

        _styleStar = TransformUtil.tryGetCompoent<UISprite>(tf, "StyleStar");
        _styleBg = TransformUtil.tryGetCompoent<UISprite>(tf, "StyleBG");

        // The reward item serves as a template that is cloned into the rewards grid once per
        // reward entry, so the original is kept hidden.
        _rewardItem = tf.Find("rewardItem");
        if (_rewardItem != null)
        {
            _rewardItem.gameObject.SetActive(false);
        }

        _rewardIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "rewardIcon");
        if (_rewardIcon)
        {
            _iconSize = new Vector2(_rewardIcon.width, _rewardIcon.height);
        }
        _num = TransformUtil.tryGetCompoent<UILabel>(tf, "num");
        _curProgress = TransformUtil.tryGetCompoent<UILabel>(tf, "curProgress");

        _canGot = TransformUtil.tryGetCompoent<UISprite>(tf, "canGot");
        _getRewards = TransformUtil.tryGetCompoent<UIButton>(tf, "getReward");
        _goBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "goBtn");

        _rewardsGrid = TransformUtil.tryGetCompoent<UIGrid>(tf, "rewards");
        _growUpBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "growUpBtn");

        // The row click is assigned to the UIEventListener, replacing any earlier handler there,
        // while the buttons add to their own onClick lists.
        UIEventListener uil = tf.GetComponent<UIEventListener>();
        if (uil != null)
        {
            uil.onClick = clickHandler;
        }
        if (_goBtn)
        {
            EventDelegate.Add(_goBtn.onClick, goHandler);
        }
        if (_getRewards)
        {
            EventDelegate.Add(_getRewards.onClick, getReward);
        }
        if (_growUpBtn)
        {
            EventDelegate.Add(_growUpBtn.onClick, growUpHandler);
        }
    }

    public PlayerDailyTaskData data
    {
        get
        {
            return _data;
        }
    }

    public Transform transform
    {
        get
        {
            return _transform;
        }
    }

    private void clickHandler(GameObject go)
    {
        if (onClick != null)
        {
            onClick(this);
        }
    }

    private void growUpHandler()
    {
        UIManager.instance.loadWindow("pre_ui_grow_up_book", 1);
    }

    private void goHandler()
    {
        // Looks up the gain-way config by the task's taskUi value and navigates through
        // GainWayIcon, passing the grow-up book window name; nothing happens when no config
        // matches.
        if (data != null && data.config != null)
        {
            GoodsGainWayConfig gwc = GameData.instance.configData.getGoodsGainWayById(data.config.taskUi);
            if (gwc == null)
            {
                return;
            }
            // Tasks whose taskUi is 12 are blocked with a tooltip until the player's last
            // enterable dungeon ID reaches 2001.
            if (data.config.taskUi == 12 && GameData.instance.myPlayer.getLastCanEnterDungeonID() < 2001)
            {
                ToolTipManager.instance.showNormalMes("精英副本未开启哦");
                return;
            }

            GainWayIcon.gotoUIByConfig(gwc, "pre_ui_grow_up_book");
        }
    }

    private void getReward()
    {
        // Only a task in state 2 can be claimed, the same state that shows the claim button. The
        // goods tips window opens with the config reward first, and then the DAILY_TASK_YES
        // request carrying the task id is sent.
        if (_data != null && _data.config != null && _data.state == 2)
        {
            GainItemManager.instance.mode = GainItemManager.DAILY_TASK_REWORD;
            UIManager.instance.loadWindow("pre_ui_goods_tips", _data.config.reward);
            NetManager.instance.sendProtoParams(ProtoType.DAILY_TASK_YES, _data.config.id);
        }
    }

    public void setDescLabel(string desc)
    {
        if (_desc)
        {
            _desc.text = desc;
        }
    }

	/// <summary>
	/// Expects pdata and its config to be non-null, with at least one reward entry and one target
	/// value. Each reward entry is read as type at [0], config id at [1] and count at [2]. Only the
	/// first entry drives the icon and the count label, while every entry goes to the rewards grid.
	/// </summary>
	public void updateByData(PlayerDailyTaskData pdata)
	{
		_data = pdata;
		//logo
		if(_icon)
		{
            // A nonzero gIcon is treated as a goods, weapon or hero config id, chosen by the first
            // reward's type; any other type leaves the sprite unchanged. When gIcon is zero, the
            // sprite name is daily_ followed by the config icon.
            if (_data.config.gIcon != 0)
            {
                int id = _data.config.reward[0][0];
                switch (id)
                {
                    case ItemTypeConst.GOODS:
                        GoodsIcon.updateIcon(_icon, GameData.instance.configData.getGoodsConfigByID(_data.config.gIcon));
                        break;
                    case ItemTypeConst.WEAPON:
                        WeaponIcon.updateIcon(_icon, GameData.instance.configData.getWeaponConfigByID(_data.config.gIcon));
                        break;
                    case ItemTypeConst.HERO:
                        HeroIcon.updateIcon(_icon, GameData.instance.configData.getHeroConfigByConfigID(_data.config.gIcon));
                        break;
                }
            }
            else
            {
                IconMananger.instance.updateCommon(_icon, "daily_" + _data.config.icon);
            }
			
		}
		if(_styleName)
		{
            // The blue style is the default, and only a main quest switches to the yellow pair. An
            // unknown taskType keeps the blue sprites and leaves the style label text as it was.
            string styleBg = "bg_bule_duiwu";
            string styleStar = "icon_bule_star";

            if (pdata.config.taskType == DailyConst.SIDE_QUEST)
            {
                _styleName.text ="支线";
            }
            else if (pdata.config.taskType == DailyConst.MAIN_QUEST)
            {
                _styleName.text = "主线";
                styleBg = "bg_duiwu";
                styleStar = "icon_yellow_star";
            }
            else if (pdata.config.taskType == DailyConst.DAILY_QUEST)
            {
                _styleName.text = "日常";
            }

            if (_styleBg)
            {
                _styleBg.spriteName = styleBg;
            }

            if (_styleStar)
            {
                _styleStar.spriteName = styleStar;
            }
		}

		if (_dName) {
		    _dName.text = _data.config.dName;
		}
        if (_desc)
        {
            _desc.text = _data.config.desc;
        }

	    // Currency-like types get fixed common sprite names, and weapon and hero look up their
	    // configs by reward[0][1]. Any other type is treated as goods.
	    if (_rewardIcon)
	    {
	        NGUITools.SetActive(_rewardIcon.gameObject,true);
            if (_data.config.reward[0][0] == ItemTypeConst.GOLD)
            {
                IconMananger.instance.updateCommon(_rewardIcon, "gold");
            }
            else if (_data.config.reward[0][0] == ItemTypeConst.DIAMAND)
            {
                IconMananger.instance.updateCommon(_rewardIcon, "diamand");
            }
            else if (_data.config.reward[0][0] == ItemTypeConst.ENERGY)
            {
                IconMananger.instance.updateCommon(_rewardIcon, "energy");
            }
            else if (_data.config.reward[0][0] == ItemTypeConst.HONOUR)
            {
                IconMananger.instance.updateCommon(_rewardIcon,"heart");
            }
            else if (_data.config.reward[0][0] == ItemTypeConst.EXP)
            {
                IconMananger.instance.updateCommon(_rewardIcon, "exp");
            }
	        else if (_data.config.reward[0][0] == ItemTypeConst.WEAPON)
	        {
	            IconMananger.instance.updateWeapon(_rewardIcon, GameData.instance.configData.getWeaponConfigByID(_data.config.reward[0][1]));
	        }
            else if (_data.config.reward[0][0] == ItemTypeConst.HERO)
	        {
	            IconMananger.instance.updateHero(_rewardIcon, GameData.instance.configData.getHeroConfigByConfigID(_data.config.reward[0][1]));
	        }
	        else if (_data.config.reward[0][0] == ItemTypeConst.PINK_DIAMANDS)
	        {
	            IconMananger.instance.setPinkDiamandIcon(_rewardIcon);
	        }
	        else
	        {
                GoodsIcon.updateIcon(_rewardIcon, GameData.instance.configData.getGoodsConfigByID(_data.config.reward[0][1]));
	        }

            // Every type except EXP is forced back to the prefab size, so source sprites of
            // different sizes line up. EXP takes its native pixel size instead.
            if (_data.config.reward[0][0] != ItemTypeConst.EXP)
	        {
                _rewardIcon.width = Mathf.RoundToInt(_iconSize.x);
                _rewardIcon.height = Mathf.RoundToInt(_iconSize.y);
	        }
	        else
	        {
                _rewardIcon.MakePixelPerfect();
	        }
	    }

        // One clone is made per reward entry and named 0001, 0002 and so on through D4 formatting,
        // so the names sort in reward order.
        if (_rewardsGrid != null && _rewardItem != null)
        {
            GameObject item = null;
            for (int i = 0; i < pdata.config.reward.Length; i++)
            {
                item = NGUITools.AddChild(_rewardsGrid.gameObject, _rewardItem.gameObject);
                item.SetActive(true);
                item.name = string.Format("{0:D4}", 1 + i);
                AwardsIcon ai = new AwardsIcon(item.transform);
                ai.updateByConfig(pdata.config.reward[i]);
            }
            _rewardsGrid.repositionNow = true;
        }
	    if (_num)
	    {
	        if (_data.config.reward[0][0] == ItemTypeConst.GOODS)
	        {
	            _num.text = "X" + _data.config.reward[0][2];

	        }
	        else
	        {
	            _num.text = "X" + _data.config.reward[0][2];
	        }

	        if (_rewardIcon)
	        {
                // Places the count label 3 units past the reward icon's right edge; for example,
                // an icon at x 10 with width 40 puts the label at x 53.
                _num.transform.localPosition = new Vector3(_rewardIcon.transform.localPosition.x + _rewardIcon.width + 3, _num.transform.localPosition.y, 0);
	        }
	    }
		//已完成
		if(_canGot)
		{
			// The completed mark shows only for a finished task whose reward has not yet been
			// claimed.
			NGUITools.SetActive(_canGot.gameObject,!_data.isGotReward && _data.isFinish);
		}
		//领取
		if(_getRewards)
		{
			NGUITools.SetActive(_getRewards.gameObject,pdata.state == 2);
		}
        //当前进度
        if (_curProgress) {
            // target[0] selects which of the progress texts below is shown.
            int targetType = _data.config.target[0];
            if (targetType == (int)DailyTaskTargetType.Energy)
            {
                int h = GameData.instance.serverTime.Hour;
                // The time window is half-open and uses the server hour: with targetP2 of {12,
                // 14}, hours 12 and 13 show no text and hour 14 shows the not-yet message.
                if(h >= _data.config.targetP2[0] && h < _data.config.targetP2[1]){
                    _curProgress.text = string.Empty;
                }else{
                    _curProgress.text = "时间未到";
                }
            }
            else if (targetType == (int)DailyTaskTargetType.MonthCard)
            {
                // For this target, curProgress is shown as a count of remaining days, and zero or
                // less shows the not-purchased text.
                if (_data.curProgress > 0)
                {
                    if (_data.isGotReward)
                    {
                        _curProgress.text = "已领，剩余" + _data.curProgress + "天";
                    }else{
                        _curProgress.text = "剩余" + _data.curProgress + "天";
                    }
                }
                else
                    _curProgress.text = "未购买";
            }
            else if (_data.isFinish)
            {
                _curProgress.text = string.Empty;
            }
            else
            {
                //这三个任务限制一次
                if (targetType == 11 ||
                    targetType == 19 ||
                    targetType == 25)
                {
                    // For example, with target[1] 5, a curProgress of 5 gives 1/1 and any other
                    // value gives 0/1.
                    _curProgress.text = (_data.curProgress == _data.config.target[1] ? 1 : 0) + "/1";
                }
                else
                {
                    _curProgress.text = _data.curProgress + "/" + _data.config.target[1];
                }
            }

        }

        if (_goBtn) {
			// The go button is offered only for unfinished daily and side quests, while main
			// quests get the grow-up button instead.
			NGUITools.SetActive(_goBtn.gameObject,!_data.isFinish && (_data.config.taskType == DailyConst.DAILY_QUEST || _data.config.taskType == DailyConst.SIDE_QUEST));
        }

        if (_growUpBtn)
        {
            _growUpBtn.gameObject.SetActive(_data.config.taskType == DailyConst.MAIN_QUEST);
        }
	}
}
