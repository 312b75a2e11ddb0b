/*
 * Shows the outcome of a draw. A particle effect plays first, and the result panel appears later
 * from a timer callback. Reward strings are parsed into goods, hero or weapon data and loaded into
 * DrawGoodsIcon slots, which are revealed one at a time through their TweenScale finish callbacks.
 * Hero and weapon slots pause the chain on a GainItemManager display and resume it from that
 * display's completion callback. While a multi-slot reveal runs, _isPlaying makes the buttons
 * ignore clicks; otherwise each button sends a message and closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrawResultUI : WindowBase {

    private int _type = 1;//1单抽 2十连抽
    private int _type2 = 1;
    private UISprite _goldIcon;
    private UILabel _cost;
    private UISprite _closeBtn;
    private GameObject _one;

    private UIButton _oneBuy;
    private GameObject _ten;
    private UIButton _tenBuy;
    private UIButton _okBtn;
    private DrawGoodsIcon _icon1;
    private List<DrawGoodsIcon> _icons;
    private bool _isPlaying;//正在播放抽奖动画
    /// <summary>
    /// Index of the slot being revealed; playDraw resets it to 0 and showNextDraw advances it.
    /// </summary>
    private int _curShowIdx;
    /// <summary>
    /// Number of parsed rewards; the reveal stops at this count or at the slot count, whichever is
    /// smaller.
    /// </summary>
    private int _drawCount;
    private GameObject _effect;
    private GameObject _contain;
    /// <summary>
    /// getData reads this config's reward array to filter entries, so delayShow must load it before
    /// parsing.
    /// </summary>
    private GoodsDrawCostConfig gdc;
    private object _initData;

    public override void initComponent() {
        base.initComponent();
        _effect = _transform.Find("effect").gameObject;
        _contain = _transform.Find("contain").gameObject;
        _goldIcon = _transform.Find("contain/goldIcon").GetComponent<UISprite>();
        _cost = _transform.Find("contain/cost").GetComponent<UILabel>();
        _one = _transform.Find("contain/one").gameObject;
        _oneBuy = _transform.Find("contain/one/oneBuy").GetComponent<UIButton>();
        _okBtn = _transform.Find("contain/okBtn").GetComponent<UIButton>();
        _ten = _transform.Find("contain/ten").gameObject;
        _tenBuy = _transform.Find("contain/ten/tenBuy").GetComponent<UIButton>();
        _icon1 = new DrawGoodsIcon(_transform.Find("contain/one/gd0"));

        // Children of "contain/ten" whose names start with "gd"; their order is the reveal order.
        Transform[] ts = TransformUtil.getChildsByPreName(_transform.Find("contain/ten"), "gd", 0);
        _icons = new List<DrawGoodsIcon>();
        for (int i = 0; i < ts.Length; i++) {
            DrawGoodsIcon icon = new DrawGoodsIcon(ts[i]);
            NGUITools.SetActive(icon.transform.gameObject, false);
            // Each slot starts with showNextDraw as its finish callback, so a goods slot advances
            // the sequence with no extra wiring.
            icon.tween.AddOnFinished(showNextDraw);
            _icons.Add(icon);
        }
        _icon1.tween.AddOnFinished(showNextDraw);
        EventDelegate.Add(_oneBuy.onClick, btnClickHandler);
        EventDelegate.Add(_tenBuy.onClick, btnClickHandler);
        EventDelegate.Add(_okBtn.onClick, btnClickHandler);
    }
    //初始化
    /// <summary>
    /// initData: object[], 三个参数依次代表玩家选择的是单抽还是十连抽、玩家选择的是使用金钱或者抽卡券抽卡、返回的奖品信息words[]结构
    /// </summary>
    /// <param name="initData"></param>
    public override void updateByModle(object initData) {
        // The data is only stored here; parsing waits for delayShow so the effect plays while the
        // panel is hidden.
        base.updateByModle(initData);
        _initData = initData;
        _effect.particleSystem.Play();
        _contain.SetActive(false);
        TimerUtil.instance.registRepeatFunc(delayShow, 1.5f, 1);
    }

    private void delayShow() {
        _contain.SetActive(true);
        _isPlaying = false;
        // Expects three elements: draw mode, currency and the reward string array.
        object[] datas = _initData as object[];
        _type = (int)datas[0];//1 单抽 2 十连抽
        _type2 = (int)datas[1];//1 金币 2 符
        NGUITools.SetActive(_one, _type == 1);
        NGUITools.SetActive(_ten, _type != 1);

        int price = 0;
        gdc = GameData.instance.configData.getDrawCost(_type2);

        // The label shows what getOwnWorth returns for the first pair in cost1.
        price = UIUtil.getOwnWorth(gdc.cost1[0][0], gdc.cost1[0][1]);

        _cost.text = price.ToString();
        if (_type2 == 1) {
            IconMananger.instance.setGoldIcon(_goldIcon);
        } else {
            IconMananger.instance.setPinkDiamandIcon(_goldIcon);

        }
        playDraw(this.getData(datas[2] as string[]));

        MvcEventDispatcher.instance.dispatch(new EventBase("guid_next_step"));
    }

    /// <summary>
    /// Each string is "type,id,count"; for example "5,1001,3" looks up goods config 1001 and yields
    /// GoodsChangeData with count 3. Types other than 5, 6 or 7 produce no object and are dropped.
    /// Null or empty input returns null, not an empty list.
    /// </summary>
    private List<object> getData(string[] data) {
        List<object> list = null;
        string[] ss = null;
        object o = null;
        if (data != null && data.Length > 0) {
            list = new List<object>();
            for (int i = 0; i < data.Length; i++) {
                ss = data[i].Split(',');
                // Skips an entry whose id equals the second element of gdc.reward when its count
                // is 10 or more.
                if (this.gdc.reward[1] == Convert.ToInt32(ss[1]) && Convert.ToInt32(ss[2]) >= 10) continue;
                o = this.getAwardsConfig(Convert.ToInt32(ss[0]), Convert.ToInt32(ss[1]));

                if (o is GoodsConfig) {
                    GoodsConfig gc = o as GoodsConfig;
                    list.Add(new GoodsChangeData(gc.goodsId, gc, Convert.ToInt32(ss[2]), 0));
                } else if (o is HeroConfig) {
                    HeroConfig hero = o as HeroConfig;
                    // Hero and weapon entries ignore the count field.
                    list.Add(new HeroData(hero.heroID, 1, 1, hero.id, 0, 0, 0, 1));
                } else if (o is WeaponConfig) {
                    WeaponConfig weapon = o as WeaponConfig;
                    list.Add(new WeaponData(weapon.id, 0, weapon, 0));
                }
            }
        }
        return list;
    }

    public object getAwardsConfig(int type, int id) {
        object o = null;
        switch (type) {
            case 5:
                o = GameData.instance.configData.getGoodsConfigByID(id);
                break;
            case 6:
                o = GameData.instance.configData.getHeroConfigByConfigID(id);
                break;
            case 7:
                o = GameData.instance.configData.getWeaponConfigByID(id);
                break;
        }
        return o;
    }

    /// <summary>
    /// Called from a tween finish or from showSpecialComplete; with _type 1 the sequence always
    /// ends after the one slot.
    /// </summary>
    private void showNextDraw() {
        _curShowIdx++;
        if (_curShowIdx >= _icons.Count || _curShowIdx >= _drawCount || _type == 1) {
            _isPlaying = false;
            Debug.Log("draw play end");
            MvcEventDispatcher.instance.dispatch(new EventBase("draw_play_end"));
        } else {
            replayIcon(_icons[_curShowIdx]);
            SoundController.instance.playUI("sound_wear");          
        }
    }

    /// <summary>
    /// More than two entries use the row of slots; unused slots stay hidden, and entries beyond the
    /// slot count are never shown.
    /// </summary>
    private void playDraw(IList<object> datas) {
        _curShowIdx = 0;
        _drawCount = datas.Count;
        if (datas.Count > 2) {
            // Only this branch sets _isPlaying, so a single reveal does not block the buttons.
            _isPlaying = true;
            for (int i = 0; i < _icons.Count && i < datas.Count; i++) {
                _icons[i].update(datas[i]);
                // Slots are hidden after filling and shown one by one by replayIcon.
                NGUITools.SetActive(_icons[i].transform.gameObject, false);
            }
            replayIcon(_icons[0]);
        } else if (datas.Count >= 1) {
            // The single slot takes the entry at index 1.
            _icon1.update(datas[1]);
            replayIcon(_icon1);
        }
    }

    /// <summary>
    /// Hero and weapon slots swap showNextDraw for tweenSpEnd, so the sequence waits on a gain
    /// display. Goods slots keep showNextDraw.
    /// </summary>
    private void replayIcon(DrawGoodsIcon icon) {
        NGUITools.SetActive(icon.transform.gameObject, true);
        if (icon.gData is WeaponData || icon.gData is HeroData) {
            _tmpIcon = icon;
            // A new EventDelegate around the same method identifies the entry to remove.
            icon.tween.RemoveOnFinished(new EventDelegate(showNextDraw));
            icon.tween.AddOnFinished(tweenSpEnd);
        } else {
            icon.tween.AddOnFinished(showNextDraw);
        }
        // Resetting before Play restarts the scale tween on a slot that has already played.
        icon.tween.ResetToBeginning();
        icon.tween.Play();
    }

    /// <summary>
    /// Reads _tmpIcon because the finish callback takes no argument; slots reveal one at a time, so
    /// only one special slot is pending.
    /// </summary>
    private void tweenSpEnd() {
        DrawGoodsIcon icon = _tmpIcon;
        object data = null;
        if (icon.gData is HeroData) {
            data = new GainItemManager.GainHero(icon.gData as HeroData);
        } else {
            data = icon.gData;
        }
        // Unhooking here stops a later replay of this slot from opening the gain display again;
        // the chain continues through showSpecialComplete.
        icon.tween.RemoveOnFinished(new EventDelegate(tweenSpEnd));
        GainItemManager.instance.showGainObject(data, showSpecialComplete);
    }

    private void showSpecialComplete() {
        _tmpIcon = null;
        showNextDraw();
    }

    /// <summary>
    /// Each button sends its own message ID, with the currency type for the buy buttons, and then
    /// the window closes.
    /// </summary>
    private void btnClickHandler() {
        if (_isPlaying) return;

        if (UIButton.current == _oneBuy) {
            NetManager.instance.sendProtoParams(420, new object[] { _type2 });
        } else if (UIButton.current == _tenBuy) {
            NetManager.instance.sendProtoParams(423, new object[] { _type2 });
        } else if (UIButton.current == _okBtn) {
            NetManager.instance.sendProtoParams(418);
        }
        closeWin();
    }
    /// <summary>
    /// The hero or weapon slot waiting on its gain display; set in replayIcon and cleared in
    /// showSpecialComplete.
    /// </summary>
    private DrawGoodsIcon _tmpIcon;
    /// <summary>
    /// One result slot with three alternative views, the highlight effect and the reveal tween.
    /// </summary>
    private class DrawGoodsIcon {
        public HeroIcon hero;
        public GoodsIcon good;
        public WeaponIcon weapon;
        public Transform transform;
        public TweenScale tween;
        //current icon type
        public object gData;
        public GameObject effect;

        public DrawGoodsIcon(Transform tf) {
            transform = tf;
            hero = new HeroIcon(tf.Find("hero"));
            good = new GoodsIcon(tf.Find("good"));
            weapon = new WeaponIcon(tf.Find("weapon"));
            effect = tf.Find("effect").gameObject;
            tween = tf.GetComponent<TweenScale>();
        }

        /// <summary>
        /// Hides all views, then shows the one matching the data type; any other type leaves every
        /// view hidden and the effect unchanged.
        /// </summary>
        public void update(object ndata) {
            gData = ndata;
            NGUITools.SetActive(hero.transform.gameObject, false);
            NGUITools.SetActive(good.transform.gameObject, false);
            NGUITools.SetActive(weapon.transform.gameObject, false);

            if (ndata is GoodsChangeData) {
                NGUITools.SetActive(good.transform.gameObject, true);
                GoodsChangeData gd = ndata as GoodsChangeData;
                good.updateByConfig(gd.config);
                // A count of 1 shows no number; a count of 10 or more also turns on the effect.
                if (gd.changeNum > 1) {
                    good.itemNum.text = gd.changeNum.ToString();
                } else {
                    good.itemNum.text = string.Empty;
                }
                effect.SetActive(gd.changeNum >= 10);
            } else if (ndata is HeroData) {
                NGUITools.SetActive(hero.transform.gameObject, true);
                HeroData hd = ndata as HeroData;
                hero.updateByData(hd);
                // Hero and weapon rewards always turn on the effect.
                effect.SetActive(true);
            } else if (ndata is WeaponData) {
                NGUITools.SetActive(weapon.transform.gameObject, true);
                WeaponData wd = ndata as WeaponData;
                weapon.updateByData(wd, 0);
                effect.SetActive(true);
            }
        }
    }
}
