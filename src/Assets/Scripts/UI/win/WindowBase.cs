/*
 * Base class for pop-up windows. initComponent caches the transform and panel, and wires a child
 * named closeBtn or CloseBtn to closeWin, which asks UIManager to close the window by windowName.
 * Subclasses register event handlers with addUpdateEvent, and open and close add and remove those
 * handlers on MvcEventDispatcher. Registration must therefore happen before open, and any override
 * of open or close must call the base.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowBase : MonoBehaviour {
	protected Transform _transform;
	protected UIPanel _panel;
	/// <summary>
	/// Parallel lists: index i of _eventTypes pairs with index i of _events.
	/// </summary>
	protected List<string> _eventTypes;
	protected List<EventDispatcher.EventDelegate> _events;
	private string _wName;
	private bool _isOpen;
	public bool isFullScreen = true;
	public bool playOpen = true;
	public string windowName{
		set{
			// Set-once: while a name is held, later assignments are ignored.
			if(_wName == null){
				_wName = value;
			}
		}get{
			return _wName;
		}
	}
	
	public Transform mTransform{
		get{
			return _transform;
		}
	}
	public UIPanel panel{
		set{
			if(_panel == null){
				_panel = value;
			}
		}get{
			return _panel;
		}
	}
	
	public bool isOpen{
		set{
			_isOpen = value;
		}get{
			return _isOpen;
		}
	}
	
	public virtual void initComponent(){
		_transform = transform;
		// Assigns the field directly, so the set-once panel setter does not block this.
		_panel = GetComponent<UIPanel>();
		GameObject closeBtn = null;
		Transform tfTmp = _transform.Find("closeBtn");
		if(tfTmp == null){
			tfTmp = _transform.Find("CloseBtn");
		}
		if(tfTmp!=null){
			closeBtn = tfTmp.gameObject;
		}
		if(closeBtn!=null)
		{
			UIEventListener listener = closeBtn.GetComponent<UIEventListener>();
			if(listener != null){
				// Assigns rather than adds, so any click handler already on the listener is
				// replaced; the UIButton path is used only when no listener exists.
				listener.onClick = closeBtnClick;
			}else
			{
				UIButton button = closeBtn.GetComponent<UIButton>();
				if(button!=null){
					EventDelegate.Add(button.onClick, closeWin);
				}
			}
		}
	}
	
	/// <summary>
	/// Duplicates are kept, so registering the same pair twice adds the listener twice on open.
	/// </summary>
	public void addUpdateEvent(string type,EventDispatcher.EventDelegate handler){
		if(_eventTypes == null){
			_eventTypes = new List<string>();
			_events = new List<EventDispatcher.EventDelegate>();
		}
		_eventTypes.Add(type);
		_events.Add(handler);
	}
	
	public virtual void open(){
		if(_eventTypes!=null){
			for(int i=0;i<_eventTypes.Count;i++){
				MvcEventDispatcher.instance.addEventListener(_eventTypes[i],_events[i]);
			}
		}
	}
	
	public virtual void updateByModle(object initData){
	}
	
	public virtual void close(){
		if(_eventTypes != null){
			for(int i=0;i<_eventTypes.Count;i++){
				MvcEventDispatcher.instance.removeEventListener(_eventTypes[i],_events[i]);
			}
		}
	}
	
	public virtual void topOrBottomUI(bool isTop){
	}
	
	private void closeBtnClick(GameObject obj){
		closeWin();
	}
	
	protected virtual void closeWin(){
		UIManager.instance.closeWindow(windowName);
	}
}
