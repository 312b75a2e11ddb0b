/*
 * Shows two heroes side by side. updateByModle expects an object[] with the old HeroData at index
 * 0 and the new one at index 1, draws each into its icon, and okBtn1 closes the window.
 */
using UnityEngine;

public class HeroUpStarResult : WindowBase
{
    private GameObject _winBtn;
    private HeroIcon _newHeroIcon;
    private HeroIcon _oldHeroIcon;
    private UIButton _okBtn1;
    public override void initComponent()
    {
        base.initComponent();
        _winBtn = _transform.Find("winBtn").gameObject;
        _newHeroIcon = new HeroIcon(_transform.Find("newHeroIcon"));
        _oldHeroIcon = new HeroIcon(_transform.Find("oldHeroIcon"));
        _okBtn1 = _transform.Find("winBtn/okBtn1").GetComponent<UIButton>();

        EventDelegate.Add(_okBtn1.onClick, closeWin);
    }

    public override void updateByModle(object initData)
    {
        // The new icon's camera is switched on before the data check, so it runs even when
        // initData is not an array.
        _newHeroIcon.resetCamera(true);
        object[] datas = initData as object[];
        if (datas != null)
        {
            updateUI(datas[0] as HeroData, datas[1] as HeroData);
        }
    }

    public void updateUI(HeroData oldData, HeroData newData)
    {
        _oldHeroIcon.updateByData(oldData);
        _newHeroIcon.updateByData(newData);
    }
}
