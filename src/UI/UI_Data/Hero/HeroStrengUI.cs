/*
 * Strengthening screen that lists the player's heroes, shows the selected one with its success
 * rate, luck and gold cost, and rolls the outcome locally in strengHandler. Rates come from the
 * serialized _strengConfig entry whose lv is one above the current level, in tenths of a percent.
 * A win raises strengthenLevel, clears luck on the player's own HeroData and raises
 * "hero_data_change". A loss adds luck and raises "hero_streng_result_fail". Both handlers refresh
 * the view and open the result window. _heroData is always a clone, so changes go to the object
 * fetched by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroStrengUI : WindowBase {
  private const int MAX_STRENG_LV = 5;

  [Serializable]
  public class StrengConfig {
    public int lv;
    public int cost;
    public int baseSucces;
    public int addSucces;
    public int luckAdd;
  }

  public GameObject itemPre;
  public StrengConfig[] _strengConfig;
  private HeroData _heroData;
  private HeroIcon _heroIcon;
  private UIButton _strengBtn;
  private UILabel _strengGold;
  private UILabel _strengRate;
  private UILabel _strengRate1;
  private UIGrid _itemGrid;
  private UIScrollView _itemView;
  private UILabel _luckValue;
  private List<HeroIcon> _icons;
  private int _curCost;

  public override void initComponent() {
    base.initComponent();
    _heroIcon = new HeroIcon(_transform.Find("heroMes"));
    _strengBtn = _transform.Find("strengBtn").GetComponent<UIButton>();
    _strengGold = _transform.Find("strengGold").GetComponent<UILabel>();
    _strengRate = _transform.Find("strengRate").GetComponent<UILabel>();
    _strengRate1 = _transform.Find("strengRate1").GetComponent<UILabel>();
    _itemGrid = _transform.Find("itemView/Grid").GetComponent<UIGrid>();
    _itemView = _transform.Find("itemView").GetComponent<UIScrollView>();
    _luckValue = _transform.Find("luckValue").GetComponent<UILabel>();
    _icons = new List<HeroIcon>();
    EventDelegate.Add(_strengBtn.onClick, strengHandler);
    addUpdateEvent("hero_data_change", heroChangeHandler);
    addUpdateEvent("hero_streng_result_fail", strengFailHandler);
  }

  public void strengHandler() {
    int sucSum = calSumSuccess();
    // Gold is checked again here because the result window's retry calls this method directly,
    // ignoring the button's enabled state. The success sum is computed first and needs a config
    // for the next level.
    if (_curCost > GameData.instance.myPlayer.gold) {
      MessageBoxManager.instance.addMes("金钱不足");
      return;
    }
    bool isWin = CollectionUtil.hitInRandom(sucSum, 1000);
    GameData.instance.myPlayer.gold -= _curCost;
    MvcEventDispatcher.instance.dispatch(new EventBase("gold_change"));
    // _heroData is a clone, so the player's live HeroData is fetched by id and changed instead.
    HeroData heroDm = GameData.instance.myPlayer.getHeroByID(_heroData.id);
    
    if (isWin) {//成功
      // Cloned before the level rises so the result window can show the old state.
      HeroData newHd = _heroData.clone();
      heroDm.strengthenLevel++;
      heroDm.luckValue = 0;
      MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_data_change", new string[] { "oldData", "newData" }, newHd, heroDm));
    } else {//失败
      heroDm.luckValue += getConfigByLv(_heroData.strengthenLevel + 1).luckAdd;
      // Refreshing the clone carries the new luck into the next roll and the display.
      _heroData = heroDm.clone();
      MvcEventDispatcher.instance.dispatch(new EventBase("hero_streng_result_fail"));
    }
  }

  private void strengFailHandler(EventBase e) {
    // On failure the same data is passed as both old and new, since the result window shows only
    // the old icon in that case.
    UIManager.instance.loadWindow("pre_ui_hero_streng_result", new object[] { false,_heroData,_heroData}, null, null, true, true, 0.5f, 3);
    updateByModle(_heroData);
    updateSucces();
  }

  private void heroChangeHandler(EventBase e) {
    DynamicObj dm = (e as EventSimpleParam).dObjParams;
    HeroData oldData = dm["oldData"] as HeroData;
    HeroData newData = dm["newData"] as HeroData;
    updateByModle(newData);
    foreach (HeroIcon hd in _icons) {
      // Icons are matched by HeroData id and refreshed in place instead of rebuilding the list.
      if(hd.data.id == oldData.id) {
        hd.updateByData(newData);
        break;
      }
    }

    UIManager.instance.loadWindow("pre_ui_hero_streng_result", new object[] { true, oldData, newData }, null, null, true, true, 0.5f, 3);
  }

  private void updateSucces() {
    // At MAX_STRENG_LV there is no next config, so fixed text is shown instead of a rate.
    if (_heroData.strengthenLevel ==MAX_STRENG_LV) {
      _strengRate.text = "已满级";
      _strengRate1.text = "";
      _luckValue.text = "0";
    } else {
      HeroStrengUI.StrengConfig cfg = getConfigByLv(_heroData.strengthenLevel + 1);
      _luckValue.text = _heroData.luckValue + "";
      // Luck turns into rate as luckValue * addSucces / luckAdd with integer division, so luckAdd
      // must not be zero. Example: baseSucces 500, addSucces 200, luckAdd 50 and luckValue 100
      // give 400 and a total of 900, shown as +90% and +40%.
      int luckAdd = _heroData.luckValue * cfg.addSucces / cfg.luckAdd;
      int total = cfg.baseSucces + luckAdd;
      _strengRate.text = "+" + (total / 10).ToString() + "%";
      _strengRate1.text = "+" + luckAdd / 10 + "%";
    }
  }


  private int calSumSuccess() {
    HeroStrengUI.StrengConfig cfg = getConfigByLv(_heroData.strengthenLevel + 1);
    int luckAdd = _heroData.luckValue * cfg.addSucces / cfg.luckAdd;
    int total = cfg.baseSucces + luckAdd;
    return total;
  }

  private void updateStrengAndCost() {
    bool can = false;
    // _curCost is set only when the next level is affordable. Otherwise the button is disabled and
    // _curCost keeps its earlier value.
    if(_heroData.strengthenLevel >= MAX_STRENG_LV) {
      _strengGold.text = "已满级";
    } else {
      int next = getConfigByLv(_heroData.strengthenLevel + 1).cost;
      _strengGold.text = next.ToString();
      if(GameData.instance.myPlayer.gold >= next) {
        can =true;
        _curCost = next;
      }
    }
    _strengBtn.isEnabled = can;
  }

  private void addItem(HeroData data) {
    GameObject go = NGUITools.AddChild(_itemGrid.gameObject, itemPre);
    HeroIcon gi = new HeroIcon(go.transform);
    gi.onClick = heroIconClickHandler;
    gi.updateByData(data);
    _icons.Add(gi);
  }

  private void heroIconClickHandler(HeroIcon icon) {
    updateByData(icon.data);
    updateSucces();
    updateStrengAndCost();
  }

  public override void updateByModle(object initData) {
    _heroIcon.resetCamera(true);
    // initData must be a HeroData, because updateByData clones it and would throw on null.
    _heroData = initData as HeroData;
    updateByData(_heroData);
    updateGoods();
    updateSucces();
    updateStrengAndCost();
  }

  private void updateByData(HeroData data) {
    _heroData = data.clone();
    _heroIcon.updateByData(_heroData);
  }

  private void updateGoods() {
    TransformUtil.destroyAllChild(_itemGrid.transform);
    _icons.Clear();
    List<HeroData> hs = GameData.instance.myPlayer.getHerosByType();
    for (int ii = 0; ii < hs.Count; ii++) {
      addItem(hs[ii]);
    }
    // Flags the grid to lay out on its next update rather than at once.
    _itemGrid.repositionNow = true; 
    _itemView.ResetPosition();
  }

  private StrengConfig getConfigByLv(int lv) {
    for (int ii = 0; ii < _strengConfig.Length; ii++) {
      if (_strengConfig[ii].lv == lv) {
        return _strengConfig[ii];
      }
    }
    return null;
  }

  public override void close() {
    base.close();
    TransformUtil.destroyAllChild(_itemGrid.transform);
    _icons.Clear();
  }

  /// <summary>
  /// GoodsIcon with an optional selection sprite whose visibility follows isSelect.
  /// </summary>
  private class ItemSelectIcon : GoodsIcon {
    private UISprite _itemSelect;
    private bool _isSelect;
    public UIEventListener listener;

    public ItemSelectIcon(Transform tf)
      : base(tf) {
      _itemSelect = TransformUtil.tryGetCompoent<UISprite>(dx, "itemSelect");
      listener = tf.GetComponent<UIEventListener>();
      setSelect(false);
    }
    public bool isSelect {
      get {
        return _isSelect;
      }
      set {
        setSelect(value);
      }
    }

    private void setSelect(bool select) {
      _isSelect = select;
      // The Unity object check skips the toggle when itemSelect was not found.
      if (_itemSelect) {
        NGUITools.SetActive(_itemSelect.gameObject, select);
      }
    }


  }
}
