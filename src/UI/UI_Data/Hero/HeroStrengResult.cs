/*
 * Result popup for a strengthening attempt. updateByModle expects an object[] of win flag, old
 * HeroData and new HeroData. On success it shows the winBtn group with old and new icons; on
 * failure it shows the failBtn group with only the old icon. The ok buttons close the popup and
 * the retry button reruns strengHandler on the strengthen window.
 */
using UnityEngine;

public class HeroStrengResult : WindowBase {

  private GameObject _failBtn;
  private GameObject _winBtn;
  private HeroIcon _oldHeroIcon;
  private HeroIcon _newHeroIcon;
  private UIButton _okBtn1;
  private UIButton _okBtn2;
  private UIButton _reBtn;

  public override void initComponent() {
    base.initComponent();
    _failBtn = _transform.Find("failBtn").gameObject;
    _winBtn = _transform.Find("winBtn").gameObject;
    _oldHeroIcon = new HeroIcon(_transform.Find("oldHeroIcon"));
    _newHeroIcon = new HeroIcon(_transform.Find("winBtn/newHeroIcon"));
    _okBtn1 = _transform.Find("winBtn/okBtn1").GetComponent<UIButton>();
    _okBtn2 = _transform.Find("failBtn/okBtn2").GetComponent<UIButton>();
    _reBtn = _transform.Find("failBtn/reBtn").GetComponent<UIButton>();
    EventDelegate.Add(_okBtn1.onClick, closeWin);
    EventDelegate.Add(_okBtn2.onClick, closeWin);
    EventDelegate.Add(_reBtn.onClick, reDraw);
  }

  public void reDraw() {
    // Needs "pre_ui_hero_streng" to be loaded as a HeroStrengUI. Otherwise the as-cast gives null
    // and the call throws.
    HeroStrengUI heroUI = UIManager.instance.getWiondowBase("pre_ui_hero_streng") as HeroStrengUI;
    heroUI.strengHandler();
  }

  public override void updateByModle(object initData) {
    _oldHeroIcon.resetCamera(true);
    object[] os = initData as object[];
    // Input that is not an object[] leaves the popup unchanged.
    if (os != null) {
      updateUI((bool)os[0], os[1] as HeroData, os[2] as HeroData);
    }
  }

  public void updateUI(bool isWin, HeroData oldData, HeroData newData) {
    NGUITools.SetActive(_winBtn, isWin);
    NGUITools.SetActive(_failBtn, !isWin);
    if (isWin) {
      _oldHeroIcon.updateByData(oldData);
      _newHeroIcon.updateByData(newData);
    } else {
      _oldHeroIcon.updateByData(oldData);
    }

  }

}
