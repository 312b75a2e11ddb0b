/*
 * Exchange panel offering three draws whose costs come from draw-cost configs 3, 4 and 5. These
 * are stored in _configs so that list index 0, 1 and 2 matches _exBtn, _exBtn1 and _exBtn2.
 * updateByModle shows the player's heroPoint and each option's price, and reruns on "gold_change".
 * A click checks affordability with UIUtil.canCost, shows its message on failure, and otherwise
 * sends request 212 with the config id.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroMainSubEx : WindowBase {
  private GameObject _eGrid0;
  private UILabel _exchangeV;
  private UILabel _exV;
  private UIButton _exBtn;

  private GameObject _eGrid1;
  private UILabel _exchangeV1;
  private UIButton _exBtn1;
  
  private GameObject _eGrid2;
  private UILabel _exchangeV2;
  private UIButton _exBtn2;

  private List<GoodsDrawCostConfig> _configs;

  private string _tmpStr;
  public override void initComponent() {
    base.initComponent();
    _eGrid0 = _transform.Find("eGrid0").gameObject;
    _exchangeV = _transform.Find("eGrid0/exchangeV").GetComponent<UILabel>();
    _exV = _transform.Find("exV").GetComponent<UILabel>();
    _exBtn = _transform.Find("eGrid0/exBtn").GetComponent<UIButton>();

    _eGrid1 = _transform.Find("eGrid1").gameObject;
    _exchangeV1 = _transform.Find("eGrid1/exchangeV").GetComponent<UILabel>();
    _exBtn1 = _transform.Find("eGrid1/exBtn").GetComponent<UIButton>();
    
    _eGrid2 = _transform.Find("eGrid2").gameObject;
    _exchangeV2 = _transform.Find("eGrid2/exchangeV").GetComponent<UILabel>();
    _exBtn2 = _transform.Find("eGrid2/exBtn").GetComponent<UIButton>();

    EventDelegate.Add(_exBtn.onClick, btnClickHandler);
    EventDelegate.Add(_exBtn1.onClick, btnClickHandler);
    EventDelegate.Add(_exBtn2.onClick, btnClickHandler);
    _configs = new List<GoodsDrawCostConfig>();
    // Insertion order decides which button each config belongs to.
    _configs.Add(GameData.instance.configData.getDrawCost(3));
    _configs.Add(GameData.instance.configData.getDrawCost(4));
    _configs.Add(GameData.instance.configData.getDrawCost(5));
    addUpdateEvent("gold_change", changeHandler);
  }

  private void changeHandler(EventBase eb) {
    updateByModle(null);
  }

  public override void updateByModle(object initData) {
    base.updateByModle(initData);
    _exV.text = GameData.instance.myPlayer.heroPoint.ToString();
    // Shows the third value of each config's first cost row.
    _exchangeV.text = _configs[0].cost1[0][2].ToString();
    _exchangeV1.text = _configs[1].cost1[0][2].ToString();
    _exchangeV2.text = _configs[2].cost1[0][2].ToString();
  }


  private void btnClickHandler() {
    if (UIButton.current == _exBtn) {
      sendDraw(0);
    } else if (UIButton.current == _exBtn1) {
      sendDraw(1);
    } else if (UIButton.current == _exBtn2) {
      sendDraw(2);
    }
  }

  private void sendDraw(int idx) {
    if (!checkGoldOrDiamond(_configs[idx].cost1)) {
      return;
    }
    NetManager.instance.sendProtoParams(212u, _configs[idx].id);
  }

  private bool checkGoldOrDiamond(int[][] costs) {
    // canCost fills the out parameter _tmpStr with the text shown when the cost cannot be paid.
    bool bo = UIUtil.canCost(costs, out _tmpStr);
    if (!bo) {
      ToolTipManager.instance.showNormalMes(_tmpStr);
    }
    return bo;
  }

}
