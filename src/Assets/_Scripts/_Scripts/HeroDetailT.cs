/*
 * Drives the hero detail window: star upgrade, military step-up, equipment refresh and feeding
 * experience items from a four-slot potion panel. Potions are applied to a local clone of the hero
 * first. goodsUse raises "hero_data_change", which heroChangeHandler turns into exp bar tweens and
 * level or star animations. The accumulated count is then sent to the server in one message
 * through callUseGoods. Holding a potion repeats use through TimerUtil, slowly and then fast.
 * Server events refresh the counts on success, or reload the hero and item count on error.
 */
using UnityEngine;

public class HeroDetailT : WindowBase
{
    /// <summary>
    /// Number of slow repeats (0.4 s apart) before holding a potion switches to fast repeats;
    /// fastTime is the repeat argument for the fast phase.
    /// </summary>
    public const int slowTime = 5;
    public const int fastTime = 999;

    private HeroIcon _hic;

    private UIButton _upStarBtn;
    private UIButton _militaryBtn;
    private UIButton _upLvBtn;

    private HeroData _data;

    private GameObject _upStarBtnEffect;
    private GameObject _upEffect;
    private GameObject _lvEffect;
    //吃药
    private int[] _itemIDs = new int[4] { 60101, 60102, 60103, 60104};
    private GameObject _equipEffect;
    private float _equipEffTime;
    private UISprite[] _itemSps;
    private UILabel[] _itemNums;
    private GameObject _yaoshuiObj;

    /// <summary>
    /// Holds the {oldData, newData} pair between starting the particle effect and the callback that
    /// opens the result window; the callback clears it.
    /// </summary>
    private object _tmpUIObj;//升星 /升阶

    private HeroData _newChangeData;//升级时增加的数据
    private TweenProgressBar _expBarTween;
    private GameObject _lvUp;

    /// <summary>
    /// Set once a hold has consumed at least one potion, so the click NGUI fires on release does
    /// not use one more.
    /// </summary>
    private bool isUseMuch;
    /// <summary>
    /// Local potion count, decremented before the server confirms; _useCount is the number used but
    /// not yet sent.
    /// </summary>
    private int _goodsCount;
    private int _useCount;
    private GoodsData _itemData;
    private int _curItemIdx;
    private Transform _useEffect;
    private float _effTime;

    public HeroDetailT():base(){
    }
    
    public override void initComponent(){
        base.initComponent();
        _hic = new HeroIcon(_transform);
        _upStarBtn = _transform.Find("starBtn").GetComponent<UIButton>();
        _militaryBtn = _transform.Find("militryBtn").GetComponent<UIButton>();
        _upLvBtn = _transform.Find("upLvBtn").GetComponent<UIButton>();
        _upStarBtnEffect = _transform.Find("upStarBtnEffect").gameObject;
        _upEffect = _transform.Find("upEffect").gameObject;
        _equipEffect = _transform.Find("equipEffect").gameObject;
        _lvEffect = _transform.Find("lvEffect").gameObject;
        _yaoshuiObj = _transform.Find("yaoshuiObj").gameObject;
        _transform.Find("yaoshuiObj/bg").GetComponent<UIEventListener>().onClick = hideShuiobj;
        _lvUp = _transform.Find("lvUp").gameObject;
        _lvUp.gameObject.SetActive(false);
        
        _itemSps = TransformUtil.getChildComponentByPreName<UISprite>(_yaoshuiObj.transform, "item");
        _itemNums = TransformUtil.getChildComponentByPreName<UILabel>(_yaoshuiObj.transform, "itemNum");

        // Cached once because equipSucceedPlay needs the effect's play length each time.
        _equipEffTime = _equipEffect.GetComponentInChildren<ParticleSystem>().duration;

        for (int i = 0; i < _itemSps.Length; i++)
        {
            UIEventListener listener = _itemSps[i].GetComponent<UIEventListener>();
            listener.onClick = iconOnClick;
            listener.onDrag = iconOnDrag;
            listener.onPress = iconOnPress;
        }

        EventDelegate.Add(_upStarBtn.onClick, btnHandler);
        EventDelegate.Add(_militaryBtn.onClick, btnHandler);
        EventDelegate.Add(_upLvBtn.onClick, btnHandler);
        addUpdateEvent("hero_data_change", heroChangeHandler);
         addUpdateEvent("hero_Equip_change", heroEquipHandler);
        addUpdateEvent("hero_dismiss_ok", dismissHandler);
        addUpdateEvent("hero_step_up", heroStepUp);
        addUpdateEvent("goods_data_error", goodsError);
        addUpdateEvent("use_goods", goodsUse);
        addUpdateEvent("goods_use_secceed", goodsUseSecceed);
    }

    private void dismissHandler(EventBase eb)
    {
        closeWin();
    }

	/// <summary>
	/// Handles both server-driven and locally raised changes, because goodsUse dispatches this same
	/// event after applying exp to the clone.
	/// </summary>
	private  void heroChangeHandler(EventBase e){
        DynamicObj objs = (e as EventSimpleParam).dObjParams;
        HeroData oldData = objs["oldData"] as HeroData;
        HeroData newData = objs["newData"] as HeroData;
        //播放升星动画
        if (newData.starLevel > oldData.starLevel)
        {
            // The pair is kept so loadUpStarUI can pass it to the result window once the 1 s
            // particle ends.
            _tmpUIObj = new object[] { oldData, newData };
            TransformUtil.playParticle(_upEffect, 1f, loadUpStarUI);
            freshCur(newData);
        }
        _expBarTween = _hic.heroExpBar.GetComponent<TweenProgressBar>();

        if (newData.level > oldData.level)
        {
            //播放升级
            _newChangeData = newData;
            _expBarTween.from = 0;
            // The float cast avoids integer division. With heroExp 30 and nextExp 120 the bar
            // fills from 0 to 0.25 after a level up.
            _expBarTween.to = (float)_newChangeData.heroExp / _newChangeData.nextExp;
            _expBarTween.ResetToBeginning();
            _expBarTween.Play();
            _hic.updateByData(_newChangeData);
            TransformUtil.replayTweenThenUnActive(_lvUp);

            // The last argument registers the callback as one-shot, so repeated feeds do not stack
            // lvUpTweenEnd handlers.
            EventDelegate.Add(_expBarTween.onFinished, lvUpTweenEnd, true);
            SoundController.instance.playUI("sound_up");

            _lvEffect.SetActive(true);
            _lvEffect.particleSystem.Play();
        }
        else
        {
            _newChangeData = null;
            //播放属性变换
            _hic.updateByData(newData);
            // Without a level change the bar tweens between the old and new fill ratios, e.g. 0.25
            // to 0.5.
            _expBarTween.from = (float)oldData.heroExp / oldData.nextExp;
            _expBarTween.to = (float)newData.heroExp / newData.nextExp;
            EventDelegate.Add(_expBarTween.onFinished, lvUpTweenEnd, true);
        }
        _expBarTween.ResetToBeginning();
        _expBarTween.Play();
	}

    private void lvUpTweenEnd()
    {
        _newChangeData = null;
    }

    private void heroStepUp(EventBase e)
    {
        DynamicObj objs = (e as EventSimpleParam).dObjParams;
        HeroData oldData = objs["oldData"] as HeroData;
        HeroData newData = objs["newData"] as HeroData;
        //播放升阶动画
        if (oldData.militaryConfig.lv < newData.militaryConfig.lv)
        {
            _tmpUIObj = new object[] { oldData, newData };
            TransformUtil.playParticle(_upEffect, 1, loadStepUpUI);
            freshCur(newData);
        }
    }

    private void loadStepUpUI()
    {
        UIManager.instance.loadWindow("pre_ui_hero_Advance", _tmpUIObj);
        _tmpUIObj = null;
    }

    private void loadUpStarUI()
    {
        UIManager.instance.loadWindow("pre_ui_hero_up_star_result", _tmpUIObj);
        _tmpUIObj = null;
    }
	
	public override void updateByModle(object initData){
        base.updateByModle(initData);
        // Effects left running from an earlier showing are hidden before the new hero is shown.
        _upEffect.SetActive(false);
        _equipEffect.SetActive(false);
        _lvEffect.SetActive(false);
        HeroData _data = initData as HeroData;
        // freshCur stores a clone in the _data field, which every later handler reads.
        freshCur(_data);
        updateYaoshui();
        _yaoshuiObj.gameObject.SetActive(false);
	}

    private void hideShuiobj(GameObject go)
    {
        _yaoshuiObj.SetActive(false);
    }

    private void updateYaoshui()
    {
        for (int i = 0; i < _itemIDs.Length; i++)
        {
            GoodsConfig config = GameData.instance.configData.getGoodsConfigByID(_itemIDs[i]);
            IconMananger.instance.updateGoods(_itemSps[i], config);

            int count = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(_itemIDs[i]);
            _itemNums[i].text = count + string.Empty;
        }
    }

    private void iconOnClick(GameObject icon)
    {
        // A hold that already used potions has sent or will send its own count on release.
        if (isUseMuch)
        {
            //是用多个 不用单个
            return;
        }
        getItemIDByObj(icon);
        //是用单个
        callUseGoods(true);
    }

    /// <summary>
    /// With isClick it uses one potion locally and sends a count of 1. Without it, it sends
    /// whatever the hold accumulated, then zeroes the count; a count of 0 sends nothing.
    /// </summary>
    private void callUseGoods(bool isClick)
    {
        if (isClick)
        {
            if (checkCanUse())
            {
                _goodsCount--;
                _useCount = 1;
                _itemNums[_curItemIdx].text = _goodsCount + string.Empty;
                goodsUse(null);
            }
            else
            {
                _useCount = 0;
            }
        }
        if (_useCount == 0)
        {
            return;
        }
        // One message carries the item's serverId, the hero id and the number used, so a long hold
        // produces a single request.
        NetManager.instance.sendProtoParams(404, _itemData.serverId, _data.id, _useCount);
        _useCount = 0;
    }

    private void iconOnDrag(GameObject icon, Vector2 dela)
    {
        // Dragging off the icon stops the repeat timers; the count gathered so far stays in
        // _useCount.
        cancelRegist();
    }

    private void iconOnPress(GameObject icon,  bool state)
    {
        if (state)
        {
            getItemIDByObj(icon);
            isUseMuch = false;
            // Starts the slow phase; usingGoodsSlow switches to the fast timer itself after
            // slowTime uses.
            TimerUtil.instance.registRepeatFunc(usingGoodsSlow, .4f, slowTime);
        }
        else
        {
            cancelRegist();
            // Releasing stops the timers and sends the batched count. After a short press with no
            // tick, _useCount is 0 and nothing is sent here, so the click handler does the single
            // use.
            callUseGoods(false);
        }
    }

    private bool checkCanUse()
    {
        if (_data == null)
        {
            return false;
        }
        if (_data.level >= GameData.instance.myPlayer.maxHeroLevel)
        {
            ToolTipManager.instance.showNormalMes("英雄等级已达上限！");
            return false;
        }
        // _goodsCount is the local count, already lowered by pending uses, so it can reach 0
        // before the bag is updated.
        if (_goodsCount - 1 < 0)
        {
            ToolTipManager.instance.showNormalMes(_itemData.config.name + ",已经用完！");
            return false;
        }
        return true;
    }

    private void goodsError(EventBase e)
    {
        object obj = (e as EventSimpleParam).objParams;
        if (obj == null)
        {
            return;
        }
        else
        {
            // A non-null error payload rolls back the local prediction. The hero is reread from
            // player data, the count reloaded from the item data, and the hold stopped.
            ToolTipManager.instance.showNormalMes(_itemData.config.name + ",使用失败！");
            HeroData newData = GameData.instance.myPlayer.getHeroByHeroID(_data.id);
            freshCur(newData);
            _goodsCount = _itemData.num;
            cancelRegist();
        }
    }

    private void goodsUse(EventBase e)
    {
        // Cloning first keeps an unmodified copy, so listeners can compare old and new level and
        // exp.
        HeroData oldData = _data.clone();
        int addExp = _itemData.config.addExp;
        _data.addExp(addExp);
        int span = HeroData.calExpSpan(_data, oldData);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_data_change", new string[] { "oldData", "newData" }, new object[] { oldData, _data }));
        playEffect();
    }

    private void goodsUseSecceed(EventBase e)
    {
        DynamicObj objs = (e as EventSimpleParam).dObjParams;
        object heroid = objs["heroid"];
        object lv = objs["lv"];
        object exp = objs["exp"];
        //成功    重选
        updateYaoshui();
        _useCount = 0;
    }

    //吃药
    private void usingGoodsSlow()
    {
        if (checkCanUse())
        {
            isUseMuch = true;
            _goodsCount--;
            _useCount++;
            _itemNums[_curItemIdx].text = _goodsCount + string.Empty;
            goodsUse(null);
            // After slowTime (5) uses the slow timer is replaced by one that fires every 0.2 s.
            if (_useCount >= slowTime )
            {
                TimerUtil.instance.unregistRepeatFunc(usingGoodsSlow);
                TimerUtil.instance.registRepeatFunc(usingGoodsFast, 0.2f, fastTime);
            }
        }
    }
    private void usingGoodsFast()
    {
        if (checkCanUse())
        {
            _goodsCount--;
            _useCount++;
            _itemNums[_curItemIdx].text = _goodsCount + string.Empty;
            goodsUse(null);
        }
    }

    private void cancelRegist()
    {
        TimerUtil.instance.unregistRepeatFunc(usingGoodsSlow);
        TimerUtil.instance.unregistRepeatFunc(usingGoodsFast);
    }

    //播放使用物品效果
    private void playEffect()
    {
        // The effect node and its particle duration are looked up once, on first use.
        if (_useEffect == null)
        {
            _useEffect = _transform.Find("useEffect");
            _effTime = _useEffect.GetChild(0).particleSystem.duration;
        }
        if (_useEffect == null)
        {
            return;
        }
        // The effect is moved onto the potion slot currently in use.
        _useEffect.transform.localPosition = _itemSps[_curItemIdx].transform.localPosition;
        TransformUtil.playParticle(_useEffect.gameObject, _effTime);
    }

    /// <summary>
    /// Finds the slot for the pressed sprite and loads its bag entry into _itemData, _goodsCount
    /// and _curItemIdx. An item not in the bag gets a zero-count GoodsData with its config, so name
    /// lookups in messages still work. An unmatched object leaves that state alone and returns the
    /// first ID.
    /// </summary>
    private int getItemIDByObj(GameObject obj)
    {
        for (int i = 0; i < _itemSps.Length; i++)
        {
            if (_itemSps[i].gameObject == obj)
            {
                //得到该物品
                _goodsCount = 0;
                _curItemIdx = i;
                _itemData = GameData.instance.myPlayer.bag.getGoodsDataByID(_itemIDs[i]);
                if (_itemData == null)
                {
                    _itemData = new GoodsData(_itemIDs[i], 0, GameData.instance.configData.getGoodsConfigByID(_itemIDs[i]));
                }
                if (_itemData != null)
                {
                    _goodsCount = _itemData.num;
                }

				return _itemIDs[i];
            }
        }

        return _itemIDs[0];
    }

    private void freshCur(HeroData data)
    {
        // A clone is stored so optimistic exp added by goodsUse does not alter the caller's
        // HeroData.
        _data = data.clone();

        //激活星级按钮
        int fragmentCount = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(data.config.fragmentId);
        // The star button glows once fragments reach nextStarExp; a nextStarExp of 0 never lights
        // it.
        bool active = data.nextStarExp != 0 && fragmentCount >= data.nextStarExp;
        NGUITools.SetActive(_upStarBtnEffect.gameObject, active);

        bool canActive = true;
        // The military button is enabled only when all six parts, numbered 1 to 6, have equipment.
        for (int i = 0; i < 6; i++)
        {
            GoodsConfig config = data.getMilitaryByPart(i + 1);
            if (config == null)
            {
                canActive = false;
                break;
            }
        }

        _militaryBtn.isEnabled = canActive;
        if (canActive)
        {
            UIUtil.btnYellowLbl(_militaryBtn.GetComponentInChildren<UILabel>());
        }
        else
        {
            UIUtil.btnGreyLbl(_militaryBtn.GetComponentInChildren<UILabel>());
        }

        _hic.updateByData(_data);
    }

    public override void topOrBottomUI(bool isTop)
    {
        base.topOrBottomUI(isTop);
        _hic.resetCamera(isTop);
    }

    private void btnHandler()
    {
        if (UIButton.current == _upStarBtn)
        {
            // Star level 5 is treated as the cap here.
            if (_data.starLevel >= 5)
            {
                ToolTipManager.instance.showNormalMes("星级已满");
                return;
            }

            //扣碎片
            int fragmentCount = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(_data.config.fragmentId);
            if (fragmentCount < _data.nextStarExp - _data.starExp)
            {
                ToolTipManager.instance.showNormalMes("碎片不足");
                return;
            }
            // The cost is 500 gold per fragment still needed. With nextStarExp 30 and starExp 10,
            // 20 fragments cost 10000 gold. That amount is passed to starClickHandler as info.
            fragmentCount = _data.nextStarExp - _data.starExp;
            int gold = fragmentCount * 500;
            MessageBoxManager.instance.addMes("确认花费" + gold + "金币进行升星？", starClickHandler, gold, new int[] { 0, 1});
        }
        else if (UIButton.current == _militaryBtn)
        {
            bool canActive = true;
            // The part count comes from _hic.military.Length here, while freshCur checks a fixed
            // six parts.
            for (int i = 0; i < _hic.military.Length; i++)
            {
                if (_data.getMilitaryByPart(i + 1) == null)
                {
                    canActive = false;
                    break;
                }
            }
            if (canActive)
            {
                NetManager.instance.sendProtoParams(204, _data.config.id);
            }
            else
            {
                MessageBoxManager.instance.addMes("装备齐了才能进阶哦！");
            }
        }
        else if (UIButton.current == _upLvBtn)
        {
            // The upgrade-level button only toggles the potion panel; using potions happens
            // through the slot listeners.
            _yaoshuiObj.SetActive(!_yaoshuiObj.activeSelf);
        }
    }

    void dismisClick(int result, object info)
    {
        // Result 0 from the message box sends the request (213) with the hero's id.
        if (result == 0)
        {
            NetManager.instance.sendProtoParams(213, _data.id);
        }
    }

    void starClickHandler(int result, object info)
    {
        if (result == 0)
        {
            // info carries the gold amount computed in btnHandler; gold is checked again at
            // confirm time before the request (207) is sent.
            int goldNeed = (int)info;
            if (GameData.instance.myPlayer.gold < goldNeed)
            {
                ToolTipManager.instance.showNormalMes("金钱不足");
                return;
            }
            NetManager.instance.sendProtoParams(207, _data.config.id);
        }   
    }

	private void heroEquipHandler(EventBase e){	
		object obj = (e as EventSimpleParam).objParams;
		
		if(obj != null)
		{
			var data = obj as HeroData;
			if(data != null)
			{
                freshCur(data);
               equipSucceedPlay();
               SoundController.instance.playUI("sound_wear");
              
			}
		}
	}

    private void equipSucceedPlay()
    {
        // HeroUI.effcetPoint is a world position, so position is set instead of localPosition.
        _equipEffect.transform.position = HeroUI.effcetPoint;
        TransformUtil.playParticle(_equipEffect, _equipEffTime);
    }
}
