/*
 * Shows one hero's detail window. initComponent wraps the "heroMes" child in a HeroIcon, wires the
 * three buttons and subscribes to "hero_data_change" so the panel redraws when the hero changes.
 * updateByModle receives a HeroData, resets the panel camera, draws the hero and shows the action
 * buttons. Each button closes this window and opens another window with the stored HeroData.
 */
using UnityEngine;

public class HeroDetail : WindowBase {

    private HeroIcon _heroMes;
	private UIButton _strengBtn;
	private UIButton _starBtn;
    private UIButton _tizhiBtn;

    private HeroData _heroData;
    
	public HeroDetail():base(){
	}
	
	public override void initComponent(){
        base.initComponent();
        _heroMes = new HeroIcon(_transform.Find("heroMes"));
        _strengBtn = _transform.Find("strengBtn").GetComponent<UIButton>();
        _starBtn = _transform.Find("starBtn").GetComponent<UIButton>();
        _tizhiBtn = _transform.Find("tizhiBtn").GetComponent<UIButton>();
        EventDelegate.Add(_strengBtn.onClick,strengHandler);
        EventDelegate.Add(_starBtn.onClick,starHandler);
        EventDelegate.Add(_tizhiBtn.onClick,tizhiHandler);

        addUpdateEvent("hero_data_change", herdateChangeHandler);
	}
	
	public override void updateByModle(object initData){
		_heroMes.resetCamera(true);
        // A non-HeroData argument becomes null through the as-cast and is passed on to the panel
        // unchecked.
        _heroData = initData as HeroData;
        updateByData(_heroData);
        // False shows the buttons and enables the weapon controls, so the normal view is restored
        // each time the window is reused.
        showOtherHero(false);
	}

    public override void topOrBottomUI(bool isTop)
    {
        _heroMes.resetCamera(isTop);
    }

    public void updateByData(HeroData data)
    {
        _heroData = data;
        _heroMes.updateByData(data);
    }

    /// <summary>
    /// True hides the three buttons and disables any weapon add controls that exist; false restores
    /// them.
    /// </summary>
    public void showOtherHero(bool state)
    {
        NGUITools.SetActive(_strengBtn.gameObject, !state);
        NGUITools.SetActive(_starBtn.gameObject, !state);
        NGUITools.SetActive(_tizhiBtn.gameObject, !state);
        if (_heroMes.heroWeaponAdd0)
        {
            _heroMes.heroWeaponAdd0.isEnabled = !state;
        }
        if (_heroMes.heroWeaponAdd1)
        {
            _heroMes.heroWeaponAdd1.isEnabled = !state;
        }
    }

    /// <summary>
    /// Only newData reaches the panel; _heroData is left as is, so the buttons still pass the value
    /// last set by updateByData.
    /// </summary>
    private void herdateChangeHandler(EventBase e)
    {
        EventSimpleParam esp = e as EventSimpleParam;
        HeroData oldData = esp.dObjParams["oldData"] as HeroData;
        HeroData newData = esp.dObjParams["newData"] as HeroData;
        _heroMes.updateByData(newData);
    }

    private void strengHandler()
    {
        // _heroData is read after closeWin, so it must still hold the hero when the next window is
        // loaded.
        closeWin();
        UIManager.instance.loadWindow("pre_ui_hero_streng", _heroData);
    }

	private void starHandler(){
        closeWin();
        UIManager.instance.loadWindow("pre_ui_hero_up_star", _heroData);
	}

    private void tizhiHandler()
    {
        closeWin();
        UIManager.instance.loadWindow("pre_ui_military_ui", _heroData);
    }
}
