/*
 * Tracks every NGUI window loaded by resource name, opens and closes them, and keeps their draw
 * order through UISortManager. loadWindow either reuses a cached WindowBase or loads the prefab
 * through ResManager. loadedWindowHandler then instantiates, opens, animates and registers the
 * window, and closeWindow, closeAllWindow and returnWin reverse that. _openList holds open windows
 * oldest first. Every open, close or top-panel change ends in sortWindow, which marks the last
 * window as top and puts the shared shield panel just beneath the topmost window or top panel.
 * initUI must run before the loading bar and the window tweens are available.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
	private static UIManager _instance;
	public static UIManager instance {
		get {
			if (_instance == null) {
				_instance = new UIManager ();
			}
			return _instance;
		}
		private set {
			_instance = value;
		}
	}
	
	private GameObject _uiParent;
	public GameObject uiParent {
		get {
			// Resolved from the first UIRoot in the scene and cached; windows, loading indicators
			// and the shield are all added as its children.
			if (_uiParent == null) {
				_uiParent = FindObjectOfType<UIRoot> ().gameObject;
			}

			return _uiParent;
		}
	}
	
	public GameObject shield;
	public GameObject loading;
	public GameObject resNullCube;
	private Transform _tmp;
	
	public Transform tmp
	{
		get{ 
			// Uses a child named "tmp" when one exists, otherwise creates an empty GameObject
			// parented here, so the getter does not return null.
			if (_tmp == null) {
				_tmp = transform.Find ("tmp");
			}
			
			if (_tmp == null) {
				GameObject go = new GameObject ();
				_tmp = go.transform;
				_tmp.parent = transform;
			}
			
			return _tmp;
		}
	}
	
	public PreLoading preLoading;
	
	public GameObject fightLoading;
	
	private Camera _uiCamera;
	public Camera uiCamera {
		get{ return _uiCamera;}
	}
	
	private Camera _effectCamera;
	public Camera effectCamera {
		get{ return _effectCamera;}
	}
	
	public delegate void LoadedWindowHandler (WindowBase win, object info);
	
	/// <summary>
	/// Every instantiated window keyed by resource name; entries remain while windows are merely
	/// hidden and are dropped only by destroyWin.
	/// </summary>
	private Dictionary<string, WindowBase> _windows = new Dictionary<string, WindowBase> ();

	/// <summary>
	/// Last state passed to each window's topOrBottomUI; setTopMes ignores windows not first
	/// registered here by addTopMes.
	/// </summary>
	private Dictionary<string,bool> _topMes = new Dictionary<string, bool> ();
	
	private GameObject _shield;

	//loading动画
	private GameObject _loading;
	//链接动画
	private GameObject _mesLoading;
	
	private LoadingUI _loadingUI;
	
	private bool _isShowLoading;
	
	/// <summary>
	/// Open windows in opening order; the last entry counts as topmost for sorting and for shield
	/// clicks.
	/// </summary>
	private List<WindowBase> _openList = new List<WindowBase> ();
	public List<WindowBase> openList {
		get{ return _openList;}
	}
	
	private Camera _cam;
	
	private MainUI _mainUI;
	public MainUI mainUI {
		get{ return _mainUI;} set{ _mainUI = value;}
	}

	private List<UIPanel> _topPanels = new List<UIPanel> ();
	public List<UIPanel> topPanels {
		get{ return _topPanels;}
	}
	
	void Awake ()
	{
		if (_instance != null) {
			SimpleDebug.Assert (false, "UIManager is sigle");
		}
		_instance = this;
		// Both cameras are found by scene path, so UI/UICamera and UI/UI3DEffectCamera must exist
		// when this object wakes.
		_uiCamera = GameObject.Find ("UI/UICamera").GetComponent<Camera> ();
		_effectCamera = GameObject.Find ("UI/UI3DEffectCamera").GetComponent<Camera> ();
		
		_tmp = transform.Find ("tmp");
		_uiTween3 = GetComponent<TweenScale> ();
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	public void initUI ()
	{
		loading = ResManager.instance.getRes ("pre_ui_man_loading") as GameObject;
		_uiTween1 = loading.transform.Find ("uiTween").GetComponent<TweenPosition> ();
		_uiTween2 = loading.transform.Find ("uiTween").GetComponent<TweenAlpha> ();
		_uiTween3 = loading.transform.Find ("uiTween").GetComponent<TweenScale> ();
		_loading = NGUITools.AddChild (uiParent, loading.transform.Find ("barLoading").gameObject);
		_loadingUI = _loading.GetComponent<LoadingUI> ();
		
		_mesLoading = NGUITools.AddChild (uiParent, loading.transform.Find ("mesLoading").gameObject);

		NGUITools.SetLayer (_mesLoading.gameObject, loading.layer);
		NGUITools.SetLayer (_loading.gameObject, loading.layer);
		//控制层级
		UISortManager.instance.addPanelToLayer (_loading.GetComponent<UIPanel> (), UISortManager.LayerLoading);
		UISortManager.instance.addPanelToLayer (_mesLoading.GetComponent<UIPanel> (), UISortManager.LayerLoading);
		
		_loading.SetActive (false);
		_mesLoading.SetActive (false);

		// With the prefab reference cleared, showLoading and showConnectLoading reuse the
		// instances created here instead of instantiating new ones.
		loading = null;
	}

	public void destroyWin (string resName)
	{
		// Drops the window from both registries before destroying it, and releases the resource
		// even when no window exists for that name.
		if (_windows.ContainsKey (resName)) {
			
			WindowBase win = _windows [resName] as WindowBase;
			_openList.Remove (win);
			_windows.Remove (resName);
			GameObject.Destroy (win.gameObject);
		}
		ResManager.instance.delRes (resName);
	}

	public void loadWindow (string resName, object updateData = null, LoadedWindowHandler loadedHandler = null, object loadedInfo = null, bool showLoadingIn = true, bool showShield = true, float alpha = 0.5f, int layer = UISortManager.LayerUI)
	{
		WindowBase win;
		_windows.TryGetValue (resName, out win);
		// Arguments are packed by position (0 name, 1 update data, 2 callback, 3 callback info, 4
		// shield flag, 5 alpha, 6 layer); both result handlers read them back by these indexes.
		object[] info = new object[] { resName, updateData, loadedHandler, loadedInfo, showShield, alpha, layer };
		if (win == null) {
			ResManager.instance.load (resName, (obj, data) => {
				loadedWindowHandler (obj, data);
			}, info, (mes, data) => {
				loadedWinErrorHandler (mes, data); 
			});
		} else {
			// A cached window skips loading; the null object is harmless because
			// loadedWindowHandler needs it only for names not yet cached.
			loadedWindowHandler (null, info);
		}
	}

	private void loadedWindowHandler (object winObj, object info)
	{
		object[] infoArray = info as object[];
		string resName = infoArray [0] as string;
		object updateData = infoArray [1];
		LoadedWindowHandler loadedHandler = infoArray [2] as LoadedWindowHandler;
		object loadedInfo = infoArray [3];
		float blackAlpha = (float)infoArray [5];
		int layer = (int)infoArray [6];
		
		WindowBase win;
		_windows.TryGetValue (resName, out win);
		
		// First load: the prefab is instantiated under the UI root, named, linked to its panel,
		// given extra layers, initialised once, cached and registered as not top.
		if (win == null) {
			if (winObj == null) {
				SimpleDebug.Warning ("winObj is null " + infoArray [0], SimpleDebug.WarnigLevel.Default);
				return;
			} else if (winObj is GameObject) {
				GameObject winGo = winObj as GameObject;
				win = NGUITools.AddChild (uiParent, winGo).GetComponent<WindowBase> ();
				win.windowName = resName;
				win.panel = win.GetComponent<UIPanel> ();
				
				int[] layers = new int[] { LayerMask.NameToLayer ("UI2"), LayerMask.NameToLayer ("UIEffect"), LayerMask.NameToLayer ("UI3D") };
				UIUtil.addAlwayLayer (win.gameObject.transform, layers);
				
				if (win == null) {
					SimpleDebug.Assert (false, "can not find windowbase, name " + resName);
				}

				win.initComponent ();
				_windows [resName] = win;
				addTopMes (resName);
			} else {
				SimpleDebug.Warning (resName + " is not GameObject,is " + winObj + " type:" + winObj.GetType (), SimpleDebug.WarnigLevel.Default);
				return;
			}
		}
			
		// isOpen is read before being set, so an already open window is not reopened or animated
		// again but still moves to the top and receives the new data.
		bool isOpen = win.isOpen;
		if (!isOpen) {
			NGUITools.SetActive (win.gameObject, true);
			win.open ();
			win.isOpen = true;
		}
			
		if (!isOpen && resName != "pre_ui_role_create") {
			playWinOpen (win.gameObject);
		}
			
		// The dialog window always goes into LayerUITop, whatever layer the caller passed.
		if (resName == "pre_ui_dialog_ui") {
			layer = UISortManager.LayerUITop;
		}

		// The window must be last in _openList and placed in its layer before sortWindow picks the
		// top window and positions the shield.
		addOpenWin (win, layer);
		sortWindow ();
		win.updateByModle (updateData);

		if (loadedHandler != null) {
			loadedHandler (win, loadedInfo);
		}
		
		MvcEventDispatcher.instance.dispatch (new EventSimpleParam ("ui_open", new string[] { "win" }, new object[] { resName }));
	}

	//open动画
	private TweenPosition _uiTween1;
	//close动画
	private TweenAlpha _uiTween2;
	//open动画
	private TweenScale _uiTween3;
	
	/// <summary>
	/// Plays up to three tweens, each added once from the loading prefab's templates and reused on
	/// later opens; a missing template skips that tween and all following ones.
	/// </summary>
	public void playWinOpen (GameObject go)
	{
		TweenPosition openTween = go.GetComponent<TweenPosition> ();
		if (_uiTween1 == null)
			return;
		if (openTween == null) {
			openTween = go.AddComponent<TweenPosition> ();
			// Starts offset by the template's from value and slides back to the window's current
			// world position.
			openTween.from = go.transform.position + _uiTween1.from;
			openTween.to = go.transform.position;
			openTween.duration = _uiTween1.duration;
			openTween.animationCurve = _uiTween1.animationCurve;
		}
		if (openTween != null) {
			openTween.ResetToBeginning ();
			openTween.Play ();
		}
		
		TweenAlpha closeTween = go.GetComponent<TweenAlpha> ();
		if (_uiTween2 == null)
			return;
		if (closeTween == null) {
			closeTween = go.AddComponent<TweenAlpha> ();
			closeTween.from = _uiTween2.from;
			closeTween.to = _uiTween2.to;
			closeTween.duration = _uiTween2.duration;
			closeTween.animationCurve = _uiTween2.animationCurve;
		}
		if (closeTween != null) {
			closeTween.ResetToBeginning();
			closeTween.Play();
		}




		TweenScale scaleTween = go.GetComponent<TweenScale> ();
		if (_uiTween3 == null)
			return;
		if (scaleTween == null) {
			bool isAdd = true;
			// Any clipping child panel prevents the scale tween and clears the window's playOpen
			// flag instead; this check reruns on each open while no TweenScale exists.
			foreach (UIPanel panel in go.GetComponentsInChildren<UIPanel> (true)) {
				if (panel.clipping != UIDrawCall.Clipping.None) {
					go.GetComponent<WindowBase> ().playOpen = false;
					isAdd = false;
					break;
				}
			}
			if (isAdd) {
				scaleTween = go.AddComponent<TweenScale> ();
				scaleTween.from = _uiTween3.from;
				scaleTween.to = _uiTween3.to;
				scaleTween.duration = _uiTween3.duration;
				scaleTween.animationCurve = _uiTween3.animationCurve;
				scaleTween.ignoreTimeScale = false;
			}
		}
		if (scaleTween != null) {
			scaleTween.ResetToBeginning ();
			scaleTween.Play ();
		}
	}

	private void loadedWinErrorHandler (string mes, object info)
	{
		SimpleDebug.Log ("load win error:" + mes, SimpleDebug.LogType.Default);
		object[] infoArray = info as object[];
		string resName = infoArray [0] as string;
		LoadedWindowHandler loadedHandler = infoArray [2] as LoadedWindowHandler;
		object loadedInfo = infoArray [3];
		if (loadedHandler != null) {
		}
	}
	
	private void addOpenWin (WindowBase winBase, int layer)
	{
		//打开该win, 设置又打开界面的层级排序为最高
		UIPanel win = winBase.panel;
		// Remove then Add moves an already open window to the end, bringing it to the top without
		// a duplicate entry.
		_openList.Remove (winBase);
		_openList.Add (winBase);
		UISortManager.instance.addPanelToLayer (win, layer);
	}
	
	private int getLastFullScreenWinIdx ()
	{
		for (int i = _openList.Count - 1; i >= 0; i--) {
			if (_openList [i].isFullScreen) {
				return i;
			}
		}
		return -1;
	}
	
	private void setWinObj (string name, WindowBase winBase)
	{
		_windows [name] = winBase;
	}
	
	public void closeAllWindow ()
	{
		Dictionary<string,WindowBase>.ValueCollection dicArr = _windows.Values;
		// Hides each open window and re-sorts after each; unlike closeWindow it sends no ui_close
		// event and skips the quest check.
		foreach (WindowBase win in dicArr) {
			if (win != null && win.isOpen) {
				win.close ();
				win.isOpen = false;
				
				_openList.Remove (win);
				NGUITools.SetActive (win.gameObject, false);
				sortWindow ();
			}
		}
	}

	public void closeWindow (string name)
	{
		WindowBase win;
		_windows.TryGetValue (name, out win);
		// Hidden or unknown windows are ignored; a closed window stays cached so the next
		// loadWindow reopens it without loading.
		if (win != null && win.isOpen) {
			win.isOpen = false;
			win.close ();
			_openList.Remove (win);
			NGUITools.SetActive (win.gameObject, false);
			sortWindow ();
			if(MainQuestControl.instance.shouldFinish)
			{
				MainQuestControl.instance.guidFinish();
			}
			MvcEventDispatcher.instance.dispatch (new EventSimpleParam ("ui_close", win));
		}
	}

	public void returnWin ()
	{
		//返回最后一个可打开的界面
		int idx = getLastFullScreenWinIdx ();
		if (idx >= 0) {
			closeWindow (_openList [idx].windowName);
		}
	}
	
	public WindowBase getWiondowBase (string name)
	{
		WindowBase win;
		_windows.TryGetValue (name, out win);
		return win;
	}
	
	public void showLoading (float shieldAlpha = 0, float maxWait = 30, SimpleDelegate.DyObjDelegate maxWaitCallback = null)
	{
		if (!_isShowLoading) {
			// Does nothing without an instance or prefab, and the flag keeps repeated calls from
			// replaying the animation.
			if (_loading == null && loading == null)
				return;
			if (_loading == null) {
				_loading = NGUITools.AddChild (uiParent, loading.transform.Find ("barLoading").gameObject);
				_loadingUI = _loading.GetComponent<LoadingUI> ();
			}
			NGUITools.SetActive (_loading, true);
			_isShowLoading = true;
			_loadingUI.replay ();
		}
	}

	public void hideLoading ()
	{
		if (_isShowLoading && _loading != null) {
			_isShowLoading = false;
			_loadingUI.stop ();
			NGUITools.SetActive (_loading, false);
		}
	}

	public void showConnectLoading (bool state)
	{
		// The indicator is created here only when initUI never ran but the prefab field is set;
		// state true shows it, false hides it.
		if (_mesLoading == null && loading == null)
			return;
		if (_mesLoading == null) {
			_mesLoading = NGUITools.AddChild (uiParent, loading.transform.Find ("mesLoading").gameObject);
			UISortManager.instance.addPanelToLayer (_mesLoading.GetComponent<UIPanel> (), UISortManager.LayerLoading);
		}
		if (_mesLoading != null) {
			NGUITools.SetActive (_mesLoading, state);
		}
	}
	
	public void setLoadingValue (float value)
	{
		// Stops the running animation before showing a fixed value; _loadingUI exists only after
		// initUI or showLoading has created the bar.
		_loadingUI.stop ();
		_loadingUI.setValue (value);
	}
	
	//shield点击时回调
	private void shieldClick (GameObject go)
	{
		// Closes the topmost window only when it is full-screen and no top panel is active.
		int topPanelCnt = 0;
		for (int i = 0; i < _topPanels.Count; i++) {
			if (_topPanels [i].gameObject.activeSelf) {
				topPanelCnt++;
			}
		}
		if (topPanelCnt == 0 && _openList.Count > 0 && _openList [_openList.Count - 1].isFullScreen) {
			closeWindow (_openList [_openList.Count - 1].windowName);
		}
	}
	
	//sort所有界面
	private void sortWindow ()
	{
		// The shield prefab is instantiated once; clearing the field leaves _shield as the only
		// reference.
		if (_shield == null) {
			_shield = NGUITools.AddChild (uiParent, shield);
			shield = null;
		}
		
		//shield的sort
		int cnt = _openList.Count;
		int topPanelCnt = 0;
		
		//sort top panel
		for (int i = 0; i < _topPanels.Count; i++) {
			if (_topPanels [i].gameObject.activeSelf) {
				topPanelCnt++;
			}
		}
		
		//sort win
		NGUITools.SetActive (_shield, false);
		for (int i = 0; i < cnt; i++) {
			// Only the last open window is marked top, and only with no active top panel; e.g.
			// with windows A then B, B is marked top and A not top.
			if (i == (cnt - 1) && topPanelCnt <= 0) {
				setTopMes (_openList [i].windowName, true);
				

				int[] layerAry = UISortManager.instance.getPanelLayerAndIdx (_openList[i].panel);
				NGUITools.SetActive (_shield, true);
				// Inserting the shield at the window's own slot pushes the window up by one, so
				// the shield draws directly beneath it and above earlier windows in that layer.
				UISortManager.instance.addPanelToLayer (_shield.GetComponent<UIPanel> (), layerAry [0], layerAry [1]);
			} else {
				setTopMes (_openList [i].windowName, false);
			}
		}
		
		if (topPanelCnt > 0) {
			// Active top panels override the window placement: the shield goes under the entry at
			// index active count minus one.
			int[] layerAry = UISortManager.instance.getPanelLayerAndIdx (_topPanels [topPanelCnt - 1]);
			NGUITools.SetActive (_shield, true);
			UISortManager.instance.addPanelToLayer (_shield.GetComponent<UIPanel> (), layerAry [0], layerAry [1]);
		}

		if (_mainUI) {
			_mainUI.setUIMode (cnt > 0 || topPanelCnt > 0);
		}
	}
	
	public int topPanelCount ()
	{
		int activeCount = 0;
		for (int i = 0; i < _topPanels.Count; i++) {
			if (_topPanels [i].gameObject.activeSelf) {
				activeCount++;
			}
		}
		return activeCount;
	}
	
	public void addTopPanel (UIPanel panel)
	{
		_topPanels.Add (panel);
		sortWindow ();
	}
	
	public void removeTopPanel (UIPanel panel)
	{
		_topPanels.Remove (panel);
		sortWindow ();
	}

	private void setTopMes(string resName, bool isTop){
		WindowBase win = getWiondowBase (resName);
		if (win && _topMes.ContainsKey (resName)) {
			bool old = _topMes[resName];
			// topOrBottomUI(true) is called every time the window is top, but topOrBottomUI(false)
			// only when it changes from top to not top.
			if(isTop || old != isTop){
				win.topOrBottomUI(isTop);
				_topMes[resName] = isTop;
			}
		} 
	}

	private void addTopMes(string resName){
		_topMes [resName] = false;
	}
}
