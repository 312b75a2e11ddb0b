/*
 * Developer console and FPS readout on a UI object. Start caches the child widgets, hides the
 * message pane and stores the instance in the static _panel. After that, addStr from any code
 * queues lines, and Update flushes them into the text list each frame. Update also refreshes the
 * FPS label once per checkTime seconds, opens the pane on Left Shift+T in the Windows editor, and
 * drives any pending SceneLoader. Typed commands reach cmdHandler through the send button or input
 * submit. It splits them on spaces, dispatches on the first word and writes any exception into the
 * list instead of rethrowing it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugPanel : MonoBehaviour
{
	/// <summary>
	/// Null until Start runs, so strings passed to addStr before then are dropped.
	/// </summary>
	public static DebugPanel _panel;
	private UITextList _textList;
	private UILabel _fpsLabel;
	private GameObject _fpsLabelObj;
	private UIInput _input;
	private UIButton _close;
	private UIButton _send;
	public GameObject _mes;
	private bool _setPos;
	/// <summary>
	/// Holds the frames counted since the last FPS reading, not a rate; _curFrame holds the rate.
	/// </summary>
	private float _fps;
	private float _lastCheckTime;
	private float _curFrame;
	private float _lastMouseInputTime;
	private List<Vector2> _mouseInputPoints;
	private List<string> _mesToAdd;
	private SceneLoader _scenLoad;
	public float checkTime = 1f;
	private float _clearListTime = 0.5f;
	/// <summary>
	/// Static entry point for other code. It does nothing while no panel has started.
	/// </summary>
	public static void addStr (string str)
	{
		if (_panel != null) {
			_panel.addDebugStr (str);
		}
	}
	void Start ()
	{
		_textList = transform.Find ("mes/Sprite").GetComponent<UITextList> ();
		_fpsLabel = transform.Find ("fps").GetComponent<UILabel> ();
		_fpsLabelObj = _fpsLabel.gameObject;
		_input = transform.Find ("mes/input").GetComponent<UIInput>();
		_send = transform.Find ("mes/send").GetComponent<UIButton>();
		_close = transform.Find ("mes/close").GetComponent<UIButton>();
		_mes = transform.Find ("mes").gameObject;
		_mouseInputPoints = new List<Vector2>();
		NGUITools.SetActive(_mes, false);
		EventDelegate.Add(_close.onClick, closeHandler);
		EventDelegate.Add(_send.onClick, sendHandler);
		EventDelegate.Add(_input.onSubmit, sendHandler);
		_mesToAdd = new List<string>();
		_panel = this;
		_fpsLabel.gameObject.SetActive(GameSetting.instance.showFps);
	}
	
	/// <summary>
	/// 记录播放
	/// </summary>
	public void addDebugStr (string str)
	{
		// Lines are queued here and added to the UITextList in the next Update.
		_mesToAdd.Add(str);
	}
	
	void Update ()
	{
		// Frames are counted even while the label is hidden. The counter resets only on a reading,
		// so the first reading after the label is shown averages every frame since the previous
		// one.
		_fps ++;
		if (_fpsLabelObj.activeSelf) {
			if (Time.realtimeSinceStartup - _lastCheckTime >= checkTime) {
				// Example: 55 frames over 1.1 seconds gives 50, shown as "FPS:50" followed by the
				// platform name.
				_curFrame = _fps / (Time.realtimeSinceStartup - _lastCheckTime);
				_lastCheckTime = Time.realtimeSinceStartup;
				_fps = 0;
				_fpsLabel.text = string.Format("FPS:{0:f0}", _curFrame)+"\n"+string.Format("Platfom:{0}",Application.platform);
			}
		}
		
		if (_mesToAdd.Count > 0) {
			for (int i = 0; i < _mesToAdd.Count; i++) {
				_textList.Add(_mesToAdd[i]);
			}
			_mesToAdd.Clear();
		}
		// The key combination only opens the pane; closeHandler hides it.
		if(Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.T) && 
			Application.platform == RuntimePlatform.WindowsEditor){
				NGUITools.SetActive (_mes, true);
		}
		
		if (_scenLoad != null) {
			_scenLoad.update();
		}
	}
	
	private bool isTestTouchClick ()
	{
		// Returns true only when the first six recorded points fall on alternating halves of the
		// screen (left, right, right, left, left, right). With fewer than six points it returns
		// false.
		if (_mouseInputPoints.Count < 6) {
			return false;
		}
		
		var half = Screen.width / 2;
		if (_mouseInputPoints [0].x < half) {
			if (_mouseInputPoints [1].x > half) {
				if (_mouseInputPoints [2].x > half) {
					if (_mouseInputPoints [3].x <half) {
						if (_mouseInputPoints [4].x < half) {
							if (_mouseInputPoints [5].x > half) {
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	private void sendHandler ()
	{
		// The command is echoed and the input cleared before it runs, so the echo appears even if
		// it fails.
		var cmdStr = _input.value;
		_textList.Add(cmdStr);
		_input.value = string.Empty;
		cmdHandler(cmdStr);
	}
	
	public void cmdHandler(string cmdStr)
	{
		try{
			// Several cases read para[1] without a length check. A missing argument throws, and
			// the catch below reports it. Unknown first words do nothing. Example: "addgold 500"
			// sets gold, diamond and honor to 500.
			var para = cmdStr.Split(' ');
			switch(para[0]){
				case "loadtest":
					// "loadtest 3" looks for the scene "level_3" and only dispatches enter_test if
					// it can be loaded.
					string loadTest = "level_"+para[1];
					if(!Application.CanStreamedLevelBeLoaded(loadTest)){
						cmdStr = cmdStr + "\n can not find secene "+loadTest;
					}else{
						MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_test", new string[]{"testName"}, new object[]{loadTest}));
					}
					break;
				case "addgold":
					int gold = ConvertTry.toInt32(para[1]);
				
					GameData.instance.myPlayer.gold = gold;
					GameData.instance.myPlayer.diamond = gold;
					GameData.instance.myPlayer.honor = gold;
					MvcEventDispatcher.instance.dispatch (new EventSimpleParam("gold_change"));
					break;
				case "dungeon":
					UIManager.instance.closeWindow("pre_ui_fight_map");
					// In offline mode the dungeon id is sent as the raw string in an event.
					// Otherwise it is parsed to an int and sent to the server with the current
					// hero's id.
					if(GameSetting.instance.isOffLine)
					{
						MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[]{"dungeonID", "type"}, new object[]{para[1], 0}));
					}
					else
					{
						List<DynamicObj> customPara = new List<DynamicObj>();
						int heroID = GameData.instance.myPlayer.curFightHero.id;
						customPara.Add(new DynamicObj(new object[]{"type", 1, "heroID", heroID}));
						NetManager.instance.sendProtoParams(503, 
	                    	new object[] { ConvertTry.toInt32(para[1]), DungeonType.DramaDungeon, customPara });
					}
					break;
				case "quit":
					Application.Quit();
					break;
				case "addgoods":
					if(para.Length >= 3){
						int goodsId = ConvertTry.toInt32(para[1]);
						int goodsNum = ConvertTry.toInt32(para[2]);
						GoodsProtoHandler.addGoods(goodsId, goodsNum);		
					}
					break;
				case "pkmap":{
					int mapid = ConvertTry.toInt32(para[1]);
					PKBornPostionController posCon = new PKBornPostionController(mapid);
					Debug.Log("test pk : mine:"+posCon.getMyPos());
					Debug.Log("test pk : your:"+posCon.getEnemyPos());
					break;
				}
				case "openui":
					if(para.Length >=2){
						var uiName = para[1];
						UIManager.instance.loadWindow(uiName, null, null, null, true, true, 0.5f, 3);
					}
					break;
				case "mobileCall":
					string methodName = para[1];
					var tPara = new List<string>();
					for(int i = 2; i < para.Length; i ++){
						tPara.Add(para[i]);
					}
					MobileControl.callCurActivity(methodName, tPara.ToArray());
					break;
				case "userinfo":
					string userInfoStr = "userName:"+GameData.instance.myPlayer.userName+"\ntimeStamp:"+GameData.instance.myPlayer.timestamp+
						"\nsignStr:"+GameData.instance.myPlayer.signStr+"\nsuid:"+GameData.instance.myPlayer.suid+
						"\ntargetServerId:"+GameData.instance.myPlayer.targetServerID+"\ncomFrom:"+GameData.instance.myPlayer.comeFrom+
						"\nid:"+GameData.instance.myPlayer.id;
					_textList.Add(userInfoStr);
					break;
				case "showfps":
					_fpsLabel.gameObject.SetActive(true);
					break;
				case "loadscene":
					if(_scenLoad == null){
						_scenLoad = new SceneLoader();
					}
					_scenLoad.loadScene(para[1], finishLoaded);
					break;
				case "roleskill":
					//roleskill 1 2 3 4
					for(int i = 1; i < para.Length && i - 1 < GameData.instance.myPlayer.role.curSkill.Length; i ++){
						int skillID = System.Convert.ToInt32(para[i]);
						var skill = GameData.instance.configData.getActiveSkill(skillID);
						if(skill == null){
							continue;
						}
						GameData.instance.myPlayer.role.curSkill[i - 1] = new RoleSkill(skill, 1);
					}
					break;
				case "rolemodel":
					int model = System.Convert.ToInt32(para[1]);
					GameData.instance.myPlayer.role.roleConfig.model = model;
					break;
				case "roleweapon":
					int weaponId = System.Convert.ToInt32(para[1]);
					var config = GameData.instance.configData.getWeaponConfigByID(weaponId);
					// A weapon with wMain equal to 1 goes to weapon slot 0; any other weapon goes
					// to slot 1.
					int index = config.wMain == 1 ? 0 : 1;
					GameData.instance.myPlayer.role.weapons[index] = new WeaponData(1,0, weaponId, 0);
					MainMapControl.instance.mainPlayer.gun1 = weaponId;
					break;
				case "showdebug":
					int debugInt = System.Convert.ToInt32(para[1]);
					GameSetting.instance.debugProto = debugInt == 1;
					break;
				case "mobilelogin":
					int connectServer = System.Convert.ToInt32(para[1]);
					GameSetting.instance.mobileLogin = connectServer == 1;
					// Also written to PlayerPrefs, so the setting persists beyond the session.
					PlayerPrefs.SetInt("mobilelogin", connectServer);
					break;
				case "sendplayer":
					int isUpdate = System.Convert.ToInt32(para[1]);
					UIUtil.sendRoleInfoAndCallBack(isUpdate, false, null, false);
					break;
				case "relogin":
					UIUtil.getGameMode().returnLogin(string.Empty);
					break;
			}
		}catch(System.Exception e){
			// The command text and the exception message are added to the list together, and the
			// exception is also logged.
			cmdStr = cmdStr +"\n"+e.Message;
			_textList.Add(cmdStr);
			Debug.LogException(e);
		}
	}

	private void finishLoaded ()
	{
		// Dropping the loader stops the per-frame update calls in Update.
		_scenLoad = null;
	}
	
	private void closeHandler ()
	{
		NGUITools.SetActive (_mes, false);
	}
}
