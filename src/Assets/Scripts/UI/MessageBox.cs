/*
 * Builds one modal prompt from the "pre_ui_message_box" prefab under the UI root, then shows a
 * text with a chosen set of buttons laid out evenly across the panel's clip width. show stores a
 * callback and a parameter, sets the text and turns on only the requested buttons. A click hides
 * the box and every button, then hands the clicked button's index and the stored parameter to the
 * callback. OK and CANCLE are indices into the button array, so the callback receives those same
 * values.
 */
using UnityEngine;

public class MessageBox
{
	public const int OK = 0;
	public const int CANCLE = 1;
	
	public MessageBox(){
		init();
	}
	
	private UIButton[] _btns;
	private UISprite[] _btnSps;
	private UILabel _mes;
	
	private SimpleDelegate.IntAndObjDelegate _clickCallBack;
	private object _callBackParams;

	private UIButton closeBtn;
	private float _btnsY;
	
	private Transform _transform;
	private Vector4 _panelClip;

	private UIPanel _panel;
	public UIPanel panel
	{
		get { return _panel; }
	}
	public Transform transform
	{
		get { return _transform; }
	}
	private void init(){
		GameObject prefab = ResManager.instance.getRes("pre_ui_message_box") as GameObject;		
		_transform = NGUITools.AddChild (UIManager.instance.uiParent, prefab).transform;
		_mes = _transform.Find ("mes").GetComponent<UILabel> ();

		// Buttons and their sprites are both gathered by the "btn" prefix, and later code uses one
		// index into both arrays, so the two must line up one to one.
		_btns = TransformUtil.getChildComponentByPreName<UIButton> (_transform, "btn");
		_btnSps = TransformUtil.getChildComponentByPreName<UISprite> (_transform, "btn");
		_btnsY = _btns [0].transform.localPosition.y;//记录下按钮们的Y坐标
		
		_panel = _transform.GetComponent<UIPanel>();
		_panelClip = _transform.GetComponent<UIPanel> ().baseClipRegion;
		removeBtns ();//隐藏所有按钮
		// Every button goes to clickHandler, which works out which one fired from
		// UIButton.current.
		addBtnEvent ();
		NGUITools.SetLayer (_transform.gameObject, prefab.layer);
		UISortManager.instance.addPanelToLayer(_transform.GetComponent<UIPanel> (), 8, int.MaxValue);
	}
	
	public void show(string mes, SimpleDelegate.IntAndObjDelegate callBack = null, object paramInfo = null, int[] btns = null){
			NGUITools.SetActive(_transform.gameObject, true);//显示mc
			setClickCallBackAndParams(callBack, paramInfo);
			setMes(mes);	//设置提示语
			// With no button list only OK is shown. A list that starts OK, CANCLE is rewritten in
			// the caller's own array to CANCLE, OK, so cancel is placed leftmost.
			if (btns == null ||btns.Length <= 0)
				btns = new int[]{OK};
			else if(btns.Length >= 2)
			{
				if(btns[0] == OK && btns[1] == CANCLE)
				{
					//交换下
					btns[0] = CANCLE;
					btns[1] = OK;
				}
			}
			showAndLayoutBtns(btns);
			//ok/cancle->cancle/ok
	}
	
	/// <summary>
	/// Only drops the stored callback and parameter; the box's GameObject stays in the scene.
	/// </summary>
	public void destroy(){ 
		_clickCallBack = null;
		_callBackParams = null;
	}
	
	private	void showAndLayoutBtns(int[] btnsIdx)
	{   
			float btnNum = btnsIdx.Length;
			float totleBtnWidth = 0f;
			UIButton btn = null;
		
			foreach(int i in btnsIdx)
			{
				btn = _btns[i];
				totleBtnWidth += _btnSps[i].width;
			}

			// Example: a clip width of 400 with two 100-wide sprites gives spaceX (400-200)/3 ≈
			// 66.7, and xTotle starts at the clip centre x minus 200.
			float spaceX = (_panelClip.z - totleBtnWidth) / (btnNum + 1);//面板宽减去所有按钮宽,除以按钮数目+1等于每份间距
			float xTotle = _panelClip.x - _panelClip.z / 2;//最左边=X-宽/2
			
			foreach (int i in btnsIdx)
			{
				btn = _btns[i];
				Vector3 btnTrans = new Vector3(xTotle + spaceX, _btnsY, 0);//左边x+间距并定义Y为  按钮Y
				btn.transform.localPosition = btnTrans;
				// The next slot starts after this sprite's width, so with the numbers above the
				// first button sits 66.7 from the left edge and the second 233.3.
				xTotle = btnTrans.x + _btnSps[i].width;
				NGUITools.SetActive(btn.gameObject, true);//显示按钮
			}
	}

	private void removeBtns()
	{   
		foreach (UIButton btn in _btns)
			NGUITools.SetActive(btn.gameObject, false);
	}
	
	private void addBtnEvent()
	{   foreach (UIButton btn in _btns)
			EventDelegate.Add(btn.onClick, clickHandler);
	}

	private void setMes(string mes){
		_mes.text = mes;
	}
	
	private void setClickCallBackAndParams(SimpleDelegate.IntAndObjDelegate callBack, object paramInfo = null)
	{
		_clickCallBack = callBack;
		_callBackParams = paramInfo;
	}
	
	private void clickHandler(){
		int btnIdx = 0;
		btnIdx = CollectionUtil.getIndexOfInArray<UIButton>(_btns, UIButton.current);
		NGUITools.SetActive(_transform.gameObject, false);//隐藏mc
		removeBtns ();//隐藏所以按钮
		
		// Callback and parameter are cleared before the call, so a callback that calls show again
		// keeps its new callback instead of having it wiped afterwards.
		SimpleDelegate.IntAndObjDelegate tmpFunc = _clickCallBack; 
		object tmpObj = _callBackParams;
		_clickCallBack = null;
		_callBackParams = null;
		if(tmpFunc != null) tmpFunc(btnIdx, tmpObj);
	}
}
