/*
 * Acts as a tabbed container for two sub-windows: the ready panel at index 0 and the book panel at
 * index 1. Both are added as components in initComponent. Every lifecycle call this window
 * receives is forwarded to both, but setShow keeps only one visible. The tab for the visible panel
 * is disabled and given a yellow label, while the other tab is blue. A "hero_check_tips" update
 * event toggles a tips marker on the book tab. initComponent must run first, because it creates
 * _subWin.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroMain : WindowBase
{
    public static int bookCount = 0;
	private UIButton _bookBtn;
	private UIButton _readyBtn;
	
	private List<WindowBase> _subWin;
    private GameObject _bookTips;

	public override void  initComponent ()
	{
		base.initComponent ();
		_bookBtn = _transform.Find("tabPanel/bookBtn").GetComponent<UIButton>();
		_readyBtn = _transform.Find("tabPanel/readyBtn").GetComponent<UIButton>();
        _bookTips = _transform.Find("tabPanel/bookTips").gameObject;
	    _bookTips.SetActive(false);

		_subWin = new List<WindowBase>();
		// Insertion order fixes the indices that setShow relies on: 0 is the ready panel and 1 is
		// the book panel.
		_subWin.Add(_transform.Find("fObj").gameObject.AddComponent<HeroMainSubReadyUI>());
        _subWin.Add(_transform.Find("bObj").gameObject.AddComponent<HeroMainSubBook>());
		
		EventDelegate.Add(_bookBtn.onClick,new EventDelegate.Callback(btnClickHandler));
		EventDelegate.Add(_readyBtn.onClick,new EventDelegate.Callback(btnClickHandler));

        // The tips marker starts hidden and is changed only by this event.
        addUpdateEvent("hero_check_tips",heroCheckTips);
		for(int i = 0;i<_subWin.Count;i++){
			_subWin[i].initComponent();
		}
	}
	
	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
		for(int i = 0;i<_subWin.Count;i++){
			_subWin[i].updateByModle(initData);
		}
		// Every model update switches back to the ready panel.
		setShow (0);
	}
	
	public override void  topOrBottomUI (bool state)
	{
		for(int i = 0;i<_subWin.Count;i++){
			_subWin[i].topOrBottomUI(state);
		}
	}
	
	public override void close ()
	{
		base.close ();
		for(int i = 0;i<_subWin.Count;i++){
			_subWin[i].close();
		}
	}
	public override void open ()
	{
		
		base.open ();
		for(int i = 0;i<_subWin.Count;i++){
			_subWin[i].open();
		}
	}
	
	/*pirvate function*/

	void setShow(int idx){
		// Activates only the panel whose index equals idx; any other idx would hide both.
		for(int i = 0;i<_subWin.Count;i++){
            ((MonoBehaviour)_subWin[i]).gameObject.SetActive(i ==idx);
		}
		// The tab of the panel being shown is disabled so it cannot be clicked again.
		_readyBtn.isEnabled = idx != 0;
		if(!_readyBtn.isEnabled){
			UIUtil.btnYellowLbl(_readyBtn.GetComponentInChildren<UILabel>());
		}else{
			UIUtil.btnBlueLbl(_readyBtn.GetComponentInChildren<UILabel>());
		}
		
		
		_bookBtn.isEnabled = idx != 1;
		if(!_bookBtn.isEnabled){
			UIUtil.btnYellowLbl(_bookBtn.GetComponentInChildren<UILabel>());
		}else{
			UIUtil.btnBlueLbl(_bookBtn.GetComponentInChildren<UILabel>());
		}
		
		// Resetting runs each time a panel is shown, including after every model update.
		if(idx == 1){
            (_subWin[idx] as HeroMainSubBook).resetView();
		}
		if (idx == 0)
		{
            (_subWin[idx] as HeroMainSubReadyUI).resetView();
		}
	}
	
	void btnClickHandler(){
		// Both tabs share this handler, and UIButton.current tells which one was clicked.
		if(UIButton.current == _bookBtn){
			setShow(1);
		}else if(UIButton.current == _readyBtn){
			setShow(0);
		}
	}
    void heroCheckTips(EventBase e)
    {
        var a = e as EventSimpleParam;
        // The marker shows whenever the event carries a non-null objParams and hides otherwise.
        _bookTips.SetActive(a.objParams != null);
    }
}
