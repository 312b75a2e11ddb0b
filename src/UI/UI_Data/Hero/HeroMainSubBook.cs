/*
 * Builds a scrollable book of the hero configs from getHeroConfigByType, marks each hero as owned,
 * collectible from fragments or locked, and shows the selected hero in two toggleable detail
 * panels next to per-hero and total bonus labels. updateByModle resets state, then runs
 * updateView, updateByDatas and updateHic for each icon, then selects the first icon. These steps
 * share isCanGetCount, which ends up as the number of collectible heroes and decides the payload
 * of the "hero_check_tips" event. A "hero_data_add" event refreshes only the matching icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroMainSubBook : WindowBase {
  private GameObject _heroGridPre;
  private HeroIcon _curHeroIcon1;
  private HeroIcon _curHeroIcon2;
  private UIGrid _heroGrid;
  private UIScrollView _heroView;
  private List<HeroIcon> _icons;
  private UIButton _showHero1;
  private UIButton _showHero2;
  private UILabel _aDefAdd;
  private UILabel _aCritAdd;
  private UILabel _aAttAdd;
  private UILabel _taAttAdd;
  private UILabel _taCritAdd;
  private UILabel _taDefAdd;
  private UILabel _taHpAdd;
  private UILabel _aHpAdd;
  private int _selectID;
  private float _gY;
  /// <summary>
  /// updateByDatas seeds this with the config count. Each updateHic subtracts one and adds it back
  /// only when the hero is unowned and its fragments suffice, so after a full rebuild it counts the
  /// collectible heroes.
  /// </summary>
  public int isCanGetCount = 0;//可以获得的
  /// <summary>
  /// Set just before the first selectHero in updateByModle so that selection plays no icon sound;
  /// selectHero clears it.
  /// </summary>
  private bool _fistUpdate = false;
  public override void initComponent() {
    base.initComponent();
    _curHeroIcon1 = new HeroIcon(transform.Find("curHeroIcon1"));
    _curHeroIcon2 = new HeroIcon(transform.Find("curHeroIcon2"));
    _showHero1 = transform.Find("curHeroIcon1/showHero1").GetComponent<UIButton>();
    _showHero2 = transform.Find("curHeroIcon2/showHero2").GetComponent<UIButton>();
    _icons = new List<HeroIcon>();
    _heroGrid = transform.Find("heroView/grid").GetComponent<UIGrid>();
    _heroView = transform.Find("heroView").GetComponent<UIScrollView>();
    _heroGridPre = transform.Find("heroView/grid/iconPre").gameObject;
    _aDefAdd = _transform.Find("aDefAdd").GetComponent<UILabel>();
    _aCritAdd = _transform.Find("aCritAdd").GetComponent<UILabel>();
    _aAttAdd = _transform.Find("aAttAdd").GetComponent<UILabel>();
    _taAttAdd = _transform.Find("taAttAdd").GetComponent<UILabel>();
    _taCritAdd = _transform.Find("taCritAdd").GetComponent<UILabel>();
    _taDefAdd = _transform.Find("taDefAdd").GetComponent<UILabel>();
    _taHpAdd = _transform.Find("taHpAdd").GetComponent<UILabel>();
    _aHpAdd = _transform.Find("aHpAdd").GetComponent<UILabel>();
    // Moving the template out of the grid keeps clear, which destroys every grid child, from
    // destroying it. The template is then hidden and used only for cloning.
    _heroGridPre.transform.parent = _transform;
    NGUITools.SetActive(_heroGridPre, false);
    isCanGetCount = 0;
    EventDelegate.Add(_showHero1.onClick, btnHandler);
    EventDelegate.Add(_showHero2.onClick, btnHandler);
    addUpdateEvent("hero_data_add", heroAddHandler);
  }

  private void heroAddHandler(EventBase e) {
    HeroData hd = (e as EventSimpleParam).objParams as HeroData;
    if (hd != null) {
      for (int ii = 0; ii < _icons.Count; ii++) {
        // Icons are matched on config id. updateHic re-reads ownership and fragments and applies
        // the same minus-one, plus-one change to isCanGetCount before the tips event is sent
        // again.
        if (_icons[ii].config.id == hd.config.id) {
          updateHic(_icons[ii], hd.config);
          MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_check_tips", isCanGetCount > 0 ? "" : null));
          break;
        }
      }
    }
    // The totals are refreshed even when the event carries no HeroData or no icon matches.
    updateTActivi();
  }

  public override void updateByModle(object initData) {
    isCanGetCount = 0;
    _selectID = 0;
    updateView();
    _fistUpdate = true;
    // Reads _icons[0], so the config list must not be empty.
    selectHero(_icons[0].config);
    _curHeroIcon1.transform.gameObject.SetActive(true);
    _curHeroIcon2.transform.gameObject.SetActive(false);
  }

  private void btnHandler() {
    // Each button sits inside its own panel and switches to the other one, so one panel is visible
    // at a time.
    if (UIButton.current == _showHero1) {
      _curHeroIcon1.transform.gameObject.SetActive(false);
      _curHeroIcon2.transform.gameObject.SetActive(true);
    } else if (UIButton.current == _showHero2) {
      _curHeroIcon1.transform.gameObject.SetActive(true);
      _curHeroIcon2.transform.gameObject.SetActive(false);
    }
  }
  
  private void updateTActivi() {
    _taHpAdd.text = GameData.instance.myPlayer.role.heroActiveHpAdd + "";
    _taDefAdd.text = GameData.instance.myPlayer.role.heroActiveDefAdd + "";
    _taAttAdd.text = GameData.instance.myPlayer.role.heroActiveAttAdd + "";
    _taCritAdd.text = GameData.instance.myPlayer.role.heroActiveCritAdd + "";
  }

  private void selectHero(HeroConfig config) {
    HeroData hd = GameData.instance.myPlayer.getHeroByHeroID(config.heroID);
    // Unowned heroes get a new HeroData built from the config's heroID and id, so the panels can
    // still display them.
    if (hd == null) {
      hd = new HeroData(config.heroID, 1, 1, config.id);
    }
    if (_fistUpdate) {
      _curHeroIcon1.playSound = false;
      _fistUpdate = false;
    } else {
      _curHeroIcon1.playSound = true;
    }
    _curHeroIcon1.updateByData(hd);
    _curHeroIcon2.updateByData(hd);
    _aHpAdd.text = config.aHpAdd + "";
    _aDefAdd.text = config.aDefAdd + "";
    _aAttAdd.text = config.aAttAdd + "";
    _aCritAdd.text = config.aCritAdd + "";
    _selectID = config.heroID;
    updateSelect();
  }

  private void updateSelect() {
    for (int ii = 0; ii < _icons.Count; ii++) {
      NGUITools.SetActive(_icons[ii].selectIcon.gameObject, _icons[ii].config.heroID == _selectID);
    }
  }

  public void updateView() {
    List<HeroConfig> cfgs = GameData.instance.configData.getHeroConfigByType();
    // hCampare sorts by descending calHeroSort: collectible heroes first, then owned ones, then
    // the rest. The list returned by getHeroConfigByType is sorted in place.
    cfgs.Sort(hCampare);
    updateByDatas(cfgs);
    updateSelect();
  }

  private int hCampare(HeroConfig h1, HeroConfig h2) {
    return calHeroSort(h2) - calHeroSort(h1);
  }

  private int calHeroSort(HeroConfig h) {
    // Example: locked id 3 scores 3, owned id 7 scores 100007 and collectible id 5 scores 999995.
    // Collectible heroes therefore order by ascending id and the other groups by descending id, as
    // long as ids stay below 100000.
    int sort = h.id;
    bool has = GameData.instance.myPlayer.getHeroByHeroID(h.heroID) != null;
    if (has) {
      sort = sort + 100000;
    } else {
      int hid = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(h.fragmentId);
      // A hero is collectible when the bag holds at least fragmentNum[0] of its fragment item.
      if (hid >= h.fragmentNum[0]) {
        sort = 1000000 - h.id;
      }
    }
    return sort;
  }

  private void updateByDatas(IList<HeroConfig> configs) {
    clear();
    isCanGetCount = configs.Count;
    for (int ii = 0; ii < configs.Count; ii++) {
      GameObject go = NGUITools.AddChild(_heroGrid.gameObject, _heroGridPre);
      go.SetActive(true);
      HeroIcon hic = new HeroIcon(go.transform);
      updateHic(hic, configs[ii]);
      hic.onClick = iconClick;
      _icons.Add(hic);
    }
    _heroGrid.Reposition();
    _heroView.ResetPosition();
    updateTActivi();
    // The payload is an empty string when at least one hero is collectible, and null otherwise.
    MvcEventDispatcher.instance.dispatch(new EventSimpleParam("hero_check_tips", isCanGetCount > 0 ? "" : null));
  }

  private void updateHic(HeroIcon hic, HeroConfig cfg) {
    HeroData hd = GameData.instance.myPlayer.getHeroByHeroID(cfg.heroID);
    bool has = hd != null;
    int chipNum = GameData.instance.myPlayer.bag.getGoodsNumByConfigID(cfg.fragmentId);
    Transform nogetT = hic.transform.Find("notGot");
    Transform cangetT = hic.transform.Find("canGot");
    // Owned icons show the fragment count label. Unowned ones show the notGot mark, the progress
    // bar and the text instead.
    nogetT.gameObject.SetActive(!has);
    hic._heroChipBar.gameObject.SetActive(!has);
    hic._heroChipText.gameObject.SetActive(!has);
    hic._heroChipNum.gameObject.SetActive(has);
    // canGot starts hidden. It is the flag iconClick reads later to decide whether to send the
    // collect request.
    cangetT.gameObject.SetActive(false);
    isCanGetCount--;
    hic.updateByConfig(cfg);
    if (has) {

    } else {
      if (chipNum >= cfg.fragmentNum[0]) {
        cangetT.gameObject.SetActive(true);
        isCanGetCount++;
      }
    }
  }

  public void resetView() {
    _heroGrid.Reposition();
    _heroView.ResetPosition();
  }

  private void iconClick(HeroIcon icon) {
    // The visible canGot mark set by updateHic is the only test for sending request 210 with the
    // heroID.
    if (icon.transform.Find("canGot").gameObject.activeSelf) {
      NetManager.instance.sendProtoParams(210u, icon.config.heroID);
    }
    selectHero(icon.config);
  }

  public override void topOrBottomUI(bool isTop) {
    base.topOrBottomUI(isTop);
    _curHeroIcon1.resetCamera(isTop);
  }

  public override void close() {
    base.close();
    clear();
  }

  private void clear() {
    TransformUtil.destroyAllChild(_heroGrid.transform);
    _icons.Clear();
    isCanGetCount = 0;
  }


}
