/*
 * Drives one experience slot in the result panel: a progress bar tween plus a "+N" label. playExp
 * sets the tween from the old fill fraction and counts the level-ups. Each time the tween
 * finishes, finishHandler either ends the animation or calls fullHandler to replay the bar for the
 * next level. changeHandler rescales the bar progress into the shown exp number on every bar
 * change. The preset methods fill the icon and label before the animation runs.
 */
using UnityEngine;

//加经验的视图
public class HeroAddExp
{
    public UIProgressBar expBar;
    public TweenProgressBar barTween;
    public UILabel addExp;
    public HeroData data;
    public Transform transfom;
    public GameObject upObj;
    public HeroIcon heroIcon;
    public UISprite expIcon;
    //保存总经验
    private int _addNum;
    public UILabel heroName;
    /// <summary>
    /// Level-ups still to animate. It is decremented in fullHandler, while _levelUpSaved keeps the
    /// starting count.
    /// </summary>
    private int _levelUp;
    private int _levelUpSaved;
    private float _oldBv;
    private float _newBv;
    private bool _isMax;

    public HeroAddExp(Transform tf)
    {
        transfom = tf;
        heroIcon = new HeroIcon(tf);
        expBar = tf.Find("expBar").GetComponent<UIProgressBar>();
        barTween = tf.Find("expBar").GetComponent<TweenProgressBar>();
        addExp = tf.Find("addExp").GetComponent<UILabel>();
        this.expIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "expIcon");
        upObj = tf.Find("upObj").gameObject;
        if (tf.Find("name"))
        {
            heroName = tf.Find("name").GetComponent<UILabel>();
        }
        upObj.SetActive(false);
    }

    public void reset()
    {
        this.expBar.alpha = 0f;
        this.addExp.alpha = 0f;
        upObj.SetActive(false);
    }


    public void playExp(HeroData oldData, HeroData newData)
    {
        this.expBar.alpha = 1f;
        this.addExp.alpha = 1f;
        this.expBar.gameObject.SetActive(true);

        // The old data is cloned and kept in the data field.
        data = oldData.clone();
        EventDelegate.Add(barTween.progressBar.onChange, changeHandler);
        _addNum = HeroData.calExpSpan(newData, oldData);

        heroIcon.updateByData(newData);
        _oldBv = (float)(oldData.heroExp) / (float)oldData.nextExp;
        _newBv = (float)newData.heroExp / (float)newData.nextExp;
        // Example: level 3 at 0.4 filled to level 5 at 0.2 gives 2 level-ups. The bar runs 0.4 to
        // 1, then 0 to 1, then 0 to 0.2, and finishes on the third end.
        _levelUp = newData.level - oldData.level;
        _levelUpSaved = _levelUp;
        if (newData.level >= GameData.instance.configData.getMaxHeroLv())
        {
            _newBv = 1;
        }

        barTween.from = _oldBv;
        barTween.to = 1f;
        // With no level-up, one tween runs straight from the old fraction to the new one.
        if (_levelUp == 0)
        {
            barTween.to = _newBv;
        }
        barTween.ResetToBeginning();
        barTween.PlayForward();
        barTween.tweenFactor = 0.01f;

        barTween.AddOnFinished(finishHandler);
    }

    public void playExp(int lastLv, int currentLv, int lastExp, int currentExp)
    {        
        this.expBar.alpha = 1f;
        this.addExp.alpha = 1f;        
        this.expBar.gameObject.SetActive(true);
        _isMax = currentLv == GameData.instance.configData.getMaxUserLv();
        EventDelegate.Add(barTween.progressBar.onChange, changeHandler);
        _addNum = calRoleGetExp(lastLv, currentLv, lastExp, currentExp);        

        // The fill denominator is the next level's upExp. When that level has no config, the
        // current level's config is used.
        UserLvConfig oldLv = GameData.instance.configData.getUserLv(lastLv + 1);
        if (oldLv == null) 
        {
            oldLv = GameData.instance.configData.getUserLv(lastLv);
        }
        UserLvConfig curLv = GameData.instance.configData.getUserLv(currentLv + 1);
        if (curLv == null) 
        {
            curLv = GameData.instance.configData.getUserLv(currentLv);
        }

        _oldBv = (float)lastExp / (float)oldLv.upExp;        
        _newBv = (float)currentExp / (float)curLv.upExp;
        _levelUp = currentLv - lastLv;
        _levelUpSaved = _levelUp;
        if (currentLv >= GameData.instance.configData.getMaxHeroLv())
        {
            _oldBv = 1;
        }
        if (currentLv >= GameData.instance.configData.getMaxHeroLv())
        {
            _newBv = 1;
        }

        barTween.from = _oldBv;
        barTween.to = 1f;
        if (_levelUp == 0)
        {
            barTween.to = _newBv;
        }
        barTween.ResetToBeginning();

        // At max user level no tween plays and the label shows MAX.
        if (!_isMax)
        {
            barTween.PlayForward();
            barTween.tweenFactor = 0.01f;
            barTween.AddOnFinished(finishHandler);
        }
        else
        {            
            this.addExp.text = " MAX";
        }
    }

    private int calRoleGetExp(int lastLv, int currentLv, int lastExp, int currentExp)
    {
        //calOldExp
        int oldExpSum = 0;
        // Adds upExp for levels 1 to lastLv plus the leftover exp. Example: upExp of 100 and 200,
        // level 1 with 50 exp gives 150; level 2 with 30 exp gives 330, a gain of 180.
        for (int i = 1; i <= lastLv; i++)
        {
            oldExpSum += GameData.instance.configData.getUserLv(i).upExp;
        }
        oldExpSum += lastExp;
        //cal new exp
        int newExpSum = 0;
        for (int i = 1; i <= currentLv; i++)
        {
            newExpSum += GameData.instance.configData.getUserLv(i).upExp;
        }
        newExpSum += currentExp;
        //exp span
        return Mathf.Clamp(newExpSum - oldExpSum, 0, newExpSum - oldExpSum);
    }

    /// <summary>
    /// 预设英雄状态
    /// </summary>
    /// <param name="predata"></param>
    public void presetHeroData(HeroData predata)
    {        
        heroIcon.updateByData(predata);     
        this.addExp.text = " +0";       
    }

    /// <summary>
    /// 预设玩家状态
    /// </summary>
    public void presetRoleData()
    {
        PlayerRoleData pdata = GameData.instance.myPlayer.role;
        if (heroIcon._heroIcon != null)
        {
            IconMananger.instance.updatePlayerFaceIcon(heroIcon._heroIcon, pdata.roleConfig.id);
        }
        if (heroIcon.bigIcon)
        {
            IconMananger.instance.updatePlayerFaceIconWithFrame(heroIcon.bigIcon, pdata.roleConfig.id);
        }
        // At or above max user level the label shows MAX; otherwise it shows +0 until the
        // animation runs.
        this.addExp.text = pdata.lv >= GameData.instance.configData.getMaxUserLv() ? " MAX" : " +0";
    }

    #region
    /// <summary>
    /// 不断更新经验数值
    /// </summary>
    void changeHandler()
    {
        if (_isMax)
        {
            addExp.text = " MAX";
        }else
        {
            // Progress is measured in whole bars. Example: 2 saved level-ups with a new fraction
            // of 0.5 give a total of 2.5. With one bar done and the bar at 0.5, that is
            // (0.5+1)/2.5 = 0.6, so a gain of 1000 shows +600.
            float allBv = _levelUpSaved + _newBv;
            float exp_percent = allBv == 0f ? 0f : (barTween.progressBar.value + (_levelUpSaved - _levelUp)) / (_levelUpSaved + _newBv);
            int showExp = (int)(_addNum * exp_percent);
            this.addExp.text = " +" + showExp;
        }        
    }

    void finishHandler()
    {
        // When no level-ups remain, the change listener is removed and the label is set to the
        // exact total, so any rounding from the scaled count no longer shows.
        if (_levelUp <= 0)//说明结束了
        {
            EventDelegate.Remove(barTween.progressBar.onChange, changeHandler);
            barTween.RemoveOnFinished(new EventDelegate(finishHandler));
            barTween.fullBarCallback = null;
            this.addExp.text = " +" + _addNum;
        }
        else
        {
            fullHandler();
        }
    }

    void fullHandler()
    {
        _levelUp--;
        // Every middle level starts from an empty bar and fills it. The last segment stops at the
        // new fraction.
        barTween.from = 0;
        barTween.to = 1f;
        if (_levelUp <= 0)//最后一次
        {
            barTween.to = _newBv;
        }
        TransformUtil.replayTweenThenUnActive(upObj);//播放Tween动画

        barTween.ResetToBeginning();
        barTween.PlayForward();
    }
    #endregion
}
