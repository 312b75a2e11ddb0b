/*
 * Drives the chat window: four channel tabs (world, union, private, team) share one scrolling
 * table of message rows, backed by per-channel lists in GameData.instance.myPlayer.ChatData.
 * Picking a tab runs selectPage, which starts ResetChatPanel. That coroutine shows the matching
 * input page, trims the stored list to 20, destroys the old rows and rebuilds them through
 * createChatRecord. New messages arrive as "chat_change" events and are appended to whichever tab
 * is showing. Sending picks a protocol id by the current tab, after GM-command, membership and
 * length checks. Voice input and a repeating system-tip timer also fill or feed the same inputs
 * and lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class ChatUI : WindowBase
{
	/// <summary>
	/// Row cap; optionListMethod and checkListFull use the literal 20 for the same limit.
	/// </summary>
	public const int maxRecords = 20;

	/// <summary>
	/// Channel type values; 0 to 3 double as tab indices, _chatPage keys and ChatData keys.
	/// </summary>
	public const int WORLDTYPE = 0;

	public const int UNIONTYPE = 1;

	public const int SECRETTYPE = 2;

	public const int TEAMTYPE = 3;

	/// <summary>
	/// Type of locally generated notices (mute message, periodic tips); checkContains treats
	/// TEAMSYSTEM as matching any type.
	/// </summary>
	public const int SYSTEM = 9;

	public const int TEAMSYSTEM = 10;

	public const int TIMERNUM = 3;

	private UIScrollView _chatPanel;

	private Transform _springPanel;

	private UITable _chatsTable;

	/// <summary>
	/// Template row for plain text, cloned by createChatRecord; initComponent moves it out of the
	/// table so destroyAllChild on the table does not remove it.
	/// </summary>
	private GameObject _chatRecord;

	/// <summary>
	/// Template row used when the content holds a face token.
	/// </summary>
	private GameObject _faceRecord;

	/// <summary>
	/// Target of private chat, set from a clicked row in HeroClickHandler and read when sending on
	/// tab 2.
	/// </summary>
	public static PlayerChatData secretUser;

	private UIToggle[] _tabs;

	private List<ChatRecord> _chatRecordList;

	private UIInput _worldSendInput;

	private UIInput _unionSendInput;

	private UIInput _secretSendInput;

	private UIEventListener _secretSendLis;

	private GameObject _recordMesObj;

	private UILabel _recordMes;

	private UIButton _sendBtn;

	private UILabel _worldFreeLabel;

	private UILabel _secretPeopleName;

	private GameObject _worldTipPage;

	private UIButton _wtCancelBtn;

	private UIButton _wtOkBtn;

	private GameObject _secretTipPage;

	private UIButton _addFriendBtn;

	private UIButton _addSecretBtn;

	private UIButton _closeBox;

	private UIButton _chatRecordBtn;

	/// <summary>
	/// Maps channel index to its input page; 0 and 3 share the world page, so team chat types into
	/// _worldSendInput.
	/// </summary>
	private Dictionary<int, GameObject> _chatPage;

	private UIButton _hideCollider;

	/// <summary>
	/// Largest positive Time seen in created rows; sent with each history request and used as the
	/// time of system tips.
	/// </summary>
	private int lastDateTime;

	private GameObject _facePage;

	private UIEventListener _faceBox;

	private UIEventListener _hideFace;

	private UIEventListener[] _faceEvent;

	/// <summary>
	/// Counter prefixed to row names, reset when a tab is rebuilt.
	/// </summary>
	private int orderByCount;

	private bool isInit;

	/// <summary>
	/// Index of the showing tab; every send, face and voice path branches on it.
	/// </summary>
	private int _currIndex;

	private bool isSecretChat;

	private int _toOpenTeamRoomID;

	private static Dictionary<string, int> dy;

	public static string sendFriendRequest = "@@link: yaoqing ";

	public static string sendWorldRequest = "@@link: world ";

	public override void initComponent()
	{
		// Both templates are reparented to the window before any rebuild, since the rebuild
		// destroys every child of the table.
		base.initComponent();
		_springPanel = _transform.Find("springPanel");
		_chatPanel = _springPanel.Find("chatPanel").GetComponent<UIScrollView>();
		_chatsTable = _springPanel.Find("chatPanel/chatsTable").GetComponent<UITable>();
		_chatRecord = _chatsTable.gameObject.transform.Find("chatRecord").gameObject;
		_chatRecord.transform.parent = _transform;
		_chatRecord.SetActive(value: false);
		_faceRecord = _chatsTable.gameObject.transform.Find("faceRecord").gameObject;
		_faceRecord.transform.parent = _transform;
		_faceRecord.SetActive(value: false);
		_facePage = _springPanel.Find("chatInfo/facePage").gameObject;
		_facePage.SetActive(value: false);
		_faceBox = _springPanel.Find("chatInfo/faceBox").GetComponent<UIEventListener>();
		_hideFace = _facePage.transform.Find("closeFace").GetComponent<UIEventListener>();
		_faceEvent = TransformUtil.getChildComponentByPreName<UIEventListener>(_facePage.transform.Find("faceGrid").transform, "{", "}", 10);
		if (_faceEvent != null)
		{
			for (int i = 0; i < _faceEvent.Length; i++)
			{
				_faceEvent[i].onClick = FaceIconClickHandler;
			}
		}
		_hideCollider = _springPanel.Find("chatInfo/hideCollider").GetComponent<UIButton>();
		_tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_springPanel.Find("chatInfo/top").transform, "tab", 0);
		_chatPage = new Dictionary<int, GameObject>();
		GameObject value = _springPanel.Find("chatInfo/worldBtnPage").gameObject;
		_chatPage.Add(0, value);
		_chatPage.Add(3, value);
		value = _springPanel.Find("chatInfo/unionBtnPage").gameObject;
		_chatPage.Add(1, value);
		value = _springPanel.Find("chatInfo/secretBtnPage").gameObject;
		_chatPage.Add(2, value);
		_sendBtn = _springPanel.Find("chatInfo/sendBtn").GetComponent<UIButton>();
		_worldSendInput = _springPanel.Find("chatInfo/worldBtnPage/worldSendInput").GetComponent<UIInput>();
		_unionSendInput = _springPanel.Find("chatInfo/unionBtnPage/unionSendInput").GetComponent<UIInput>();
		_secretSendInput = _springPanel.Find("chatInfo/secretBtnPage/secretSendInput").GetComponent<UIInput>();
		_secretSendLis = _secretSendInput.gameObject.GetComponent<UIEventListener>();
		_worldFreeLabel = _springPanel.Find("chatInfo/worldBtnPage/worldFreeLabel").GetComponent<UILabel>();
		_secretPeopleName = _springPanel.Find("chatInfo/secretBtnPage/secretPeopleName").GetComponent<UILabel>();
		_chatRecordBtn = _springPanel.Find("chatInfo/recordBtn").GetComponent<UIButton>();
		_recordMesObj = _springPanel.Find("chatInfo/recordMesObj").gameObject;
		_recordMes = _springPanel.Find("chatInfo/recordMesObj/recordMes").GetComponent<UILabel>();
		_recordMesObj.SetActive(value: false);
		_worldTipPage = _springPanel.Find("chatInfo/worldTipPage").gameObject;
		_worldTipPage.SetActive(value: false);
		_wtCancelBtn = _worldTipPage.transform.Find("wtCancelBtn").GetComponent<UIButton>();
		_wtOkBtn = _worldTipPage.transform.Find("wtOkBtn").GetComponent<UIButton>();
		_secretTipPage = _springPanel.Find("chatInfo/secretTipPage").gameObject;
		_secretTipPage.SetActive(value: false);
		_addFriendBtn = _secretTipPage.transform.Find("addFriendBtn").GetComponent<UIButton>();
		_addSecretBtn = _secretTipPage.transform.Find("addSecretBtn").GetComponent<UIButton>();
		_closeBox = _secretTipPage.transform.Find("closeBox").GetComponent<UIButton>();
		// Each tab shares one onChange handler; changeChatPage works out which tab fired from
		// UIToggle.current.
		for (int j = 0; j < _tabs.Length; j++)
		{
			EventDelegate.Add(_tabs[j].onChange, new EventDelegate(changeChatPage));
		}
		_tabs[0].value = false;
		EventDelegate.Add(_addFriendBtn.onClick, secretHandler);
		EventDelegate.Add(_addSecretBtn.onClick, secretHandler);
		EventDelegate.Add(_closeBox.onClick, secretHandler);
		// The send, confirm and cancel buttons share sendMessageHandle, which tells them apart by
		// UIButton.current.
		EventDelegate.Add(_sendBtn.onClick, sendMessageHandle);
		EventDelegate.Add(_wtOkBtn.onClick, sendMessageHandle);
		EventDelegate.Add(_wtCancelBtn.onClick, sendMessageHandle);
		UIEventListener.Get(_chatRecordBtn.gameObject).onPress = recordHandler;
		_secretSendLis.onSelect = secretBtnSelect;
		if ((bool)_faceBox)
		{
			_faceBox.onClick = FaceClickHandler;
		}
		if ((bool)_hideFace)
		{
			_hideFace.onClick = FaceCloseHandler;
		}
		// Chat events are global; these handlers keep the window in sync while it stays loaded.
		MvcEventDispatcher.instance.addEventListener("chat_silence", ChatSilenceHandler);
		MvcEventDispatcher.instance.addEventListener("chat_change", chatChangeHandler);
		MvcEventDispatcher.instance.addEventListener("no_team_chat", noTeamChatHandler);
		_chatRecordList = new List<ChatRecord>();
		InitialBox(state: false);
		optionDisplay(state: false);
		// Asks for world history at once, then a repeating timer calls sendSystemChat every 180
		// seconds.
		callServerChat();
		TimerUtil.instance.registRepeatFunc(sendSystemChat, 180f, -1);
		UISortManager.instance.addPanelToLayer(_worldTipPage.transform.GetComponent<UIPanel>(), 4, 2147483647);
		UISortManager.instance.addPanelToLayer(_secretTipPage.transform.GetComponent<UIPanel>(), 4, 2147483647);
		UISortManager.instance.addPanelToLayer(_facePage.transform.parent.GetComponent<UIPanel>(), 4, 2147483647);
		// Registers this window with the main UI so other code can reach it.
		UIManager.instance.mainUI.chatUI = this;
	}

	public override void updateByModle(object initData)
	{
		base.updateByModle(initData);
		// Page defaults to world unless an int page index is passed; for private chat the label
		// shows the current target.
		int pageIndex = 0;
		if (initData is int)
		{
			pageIndex = Convert.ToInt32(initData);
			if (pageIndex == 2 && secretUser != null)
			{
				_secretPeopleName.text = $"对{secretUser.Name}说:";
			}
		}
		InitialBox(state: false);
		optionDisplay(state: true);
		// When the tab is already on, the page is selected directly; otherwise turning the tab on
		// lets changeChatPage select it.
		if (_tabs[pageIndex].value)
		{
			gotoChatPage(pageIndex);
		}
		else
		{
			_tabs[pageIndex].value = true;
		}
	}

	protected override void closeWin()
	{
		base.closeWin();
		optionDisplay(state: false);
		getDefaultMsg();
	}

	/// <summary>
	/// Hides the "say to" label while the private input has focus, and brings it back on blur only
	/// if the input is still empty.
	/// </summary>
	private void secretBtnSelect(GameObject obj, bool state)
	{
		if (state)
		{
			_secretPeopleName.gameObject.SetActive(value: false);
		}
		else
		{
			_secretPeopleName.gameObject.SetActive(string.IsNullOrEmpty(_secretSendInput.value));
		}
	}

	/// <summary>
	/// The clicked face icon's object name is appended as text; createChatRecord later spots such
	/// tokens by pattern to pick the face template.
	/// </summary>
	private void FaceIconClickHandler(GameObject obj)
	{
		_facePage.SetActive(value: false);
		string name = obj.name;
		switch (_currIndex)
		{
		case 0:
			_worldSendInput.value += name;
			break;
		case 3:
			_worldSendInput.value += name;
			break;
		case 2:
			_secretSendInput.value += name;
			break;
		case 1:
			_unionSendInput.value += name;
			break;
		}
	}

	private void FaceClickHandler(GameObject obj)
	{
		_facePage.SetActive(value: true);
	}

	private void FaceCloseHandler(GameObject obj)
	{
		_facePage.SetActive(value: false);
	}

	private void getDefaultMsg()
	{
		if (base.enabled)
		{
			isSecretChat = false;
		}
	}

	/// <summary>
	/// Joins the last num rows into newline-separated text; with 5 rows and num 2, rows 3 and 4 are
	/// joined with one newline between.
	/// </summary>
	private string InitChatByCount(int num)
	{
		ChatRecord chatRecord = null;
		string result = string.Empty;
		for (int i = _chatRecordList.Count - num; i < _chatRecordList.Count; i++)
		{
			chatRecord = _chatRecordList[i];
			result += ChatRecord.chatFormat(chatRecord._data.Type, chatRecord._data.Name, 0, chatRecord._data.baseType, chatRecord._data.Content);
			result += ((i != _chatRecordList.Count - 1) ? "\n" : string.Empty);
		}
		return result;
	}

	private void InitialBox(bool state)
	{
		_worldTipPage.SetActive(state);
		_secretTipPage.SetActive(state);
	}

	private void optionDisplay(bool state)
	{
		_hideCollider.gameObject.SetActive(state);
	}

	/// <summary>
	/// Hides every page by key 0 to 3 before showing the chosen one, so a page shared by two keys
	/// ends visible when either is chosen.
	/// </summary>
	private void checkDisplayPage(int index)
	{
		if (_chatPage != null && _chatPage.Count > 0)
		{
			for (int i = 0; i < _chatPage.Count; i++)
			{
				_chatPage[i].SetActive(value: false);
			}
			_chatPage[index].SetActive(value: true);
			changeDisplayChats();
		}
	}

	private void changeChatPage()
	{
		// A toggle group raises onChange for the tab turning off too; that event is ignored so
		// only the newly selected tab is handled.
		if (UIToggle.current != null && !UIToggle.current.value)
		{
			return;
		}
		int indexOfInArray = CollectionUtil.getIndexOfInArray(_tabs, UIToggle.current);
		selectPage(indexOfInArray);
	}

	private void gotoChatPage(int changeTo)
	{
		selectPage(changeTo);
	}

	/// <summary>
	/// Clears the private flag and voice indicator, then rebuilds the tab and requests its history;
	/// only tab 2 renders rows as private.
	/// </summary>
	private void selectPage(int pageIndex)
	{
		isSecretChat = false;
		_recordMesObj.SetActive(value: false);
		switch (pageIndex)
		{
		case 1:
			StartCoroutine(ResetChatPanel(1));
			callUnionServerChat();
			break;
		case 2:
			isSecretChat = true;
			StartCoroutine(ResetChatPanel(2));
			callSecretServerChat();
			break;
		case 3:
			StartCoroutine(ResetChatPanel(3));
			callTeamChat();
			break;
		default:
			StartCoroutine(ResetChatPanel(0));
			callServerChat();
			break;
		}
	}

	/// <summary>
	/// Work is split across frames: the page switch shows first, then the stored list is trimmed to
	/// 20, the row list and name counter cleared, old rows destroyed and all stored data rebuilt.
	/// </summary>
	private IEnumerator ResetChatPanel(int type)
	{
		if (!GameData.instance.myPlayer.ChatData.ContainsKey(type))
		{
			GameData.instance.myPlayer.ChatData.Add(type, new List<PlayerChatData>());
		}
		List<PlayerChatData> data = GameData.instance.myPlayer.ChatData[type];
		// Keeps the tab and _currIndex in step when the page is chosen in code rather than by
		// clicking.
		_tabs[type].value = true;
		_currIndex = type;
		checkDisplayPage(type);
		yield return 0;
		optionListMethod(data, isClear: false);
		yield return 0;
		_chatRecordList.Clear();
		yield return 0;
		orderByCount = 0;
		TransformUtil.destroyAllChild(_chatsTable.gameObject.transform);
		CreateChatByData(data, isSecretChat);
	}

	/// <summary>
	/// Empties the table on every page switch; the reposition coroutine runs only while the object
	/// is active, since a coroutine cannot be started on an inactive object.
	/// </summary>
	private void changeDisplayChats()
	{
		TransformUtil.destroyAllChild(_chatsTable.gameObject.transform);
		if (base.gameObject.activeSelf)
		{
			StartCoroutine(resetTable());
		}
	}

	private void ChatSilenceHandler(EventBase e)
	{
		// The event carries the muted-until time; a null payload is ignored.
		object objParams = (e as EventSimpleParam).objParams;
		if (objParams == null)
		{
			return;
		}
		DateTime dateTime = Convert.ToDateTime(objParams);
		try
		{
			// Remaining mute time in whole seconds, e.g. 90 seconds after server time reads as 90,
			// shown as a system row; on any failure a tooltip gives the end date and time.
			TimeSpan timeSpan = dateTime - GameData.instance.serverTime;
			PlayerChatData chatData = new PlayerChatData(9, -1, 0, string.Empty, 0, 0, "你已被禁言，将在" + Convert.ToInt32(timeSpan.TotalSeconds) + "秒后恢复！");
			createChatRecord(chatData, isSecret: false);
			if (base.gameObject.activeSelf)
			{
				StartCoroutine(resetTable());
			}
		}
		catch (Exception)
		{
			ToolTipManager.instance.showNormalMes($"你已被禁言，将在{dateTime.Year}-{dateTime.Month}-{dateTime.Day} {dateTime.Hour}:{dateTime.Minute}后恢复！");
		}
	}

	private void sendMessageHandle()
	{
		// Only the send button routes by tab; the tip-page buttons deal with world chat only.
		if (UIButton.current == _sendBtn)
		{
			if (_currIndex == 0)
			{
				if (_worldSendInput.value.Equals("@zhaoxidebug"))
				{
					if (DebugPanel._panel != null)
					{
						DebugPanel._panel._mes.gameObject.SetActive(!DebugPanel._panel._mes.gameObject.activeSelf);
					}
				}
				else if (checkGMCode(_worldSendInput.value))
				{
					SendGMCode(_worldSendInput.value);
					_worldSendInput.value = string.Empty;
				}
				else if (GameData.instance.myPlayer.worldFreeCount > 0)
				{
					if (checkTextLength(_worldSendInput.value))
					{
						NetManager.instance.sendProtoParamsByLoading(641u, isLoading: false, _worldSendInput.value);
						_worldSendInput.value = string.Empty;
					}
				}
				else
				{
					_worldTipPage.SetActive(value: true);
				}
			}
			else if (_currIndex == 1)
			{
				if (checkGMCode(_unionSendInput.value))
				{
					SendGMCode(_unionSendInput.value);
					_unionSendInput.value = string.Empty;
				}
				else if (GameData.instance.myPlayer.role.GuildId <= 0)
				{
					ToolTipManager.instance.showNormalMes("没有加入公会哦！");
				}
				else if (checkTextLength(_unionSendInput.value))
				{
					NetManager.instance.sendProtoParamsByLoading(642u, isLoading: false, _unionSendInput.value);
					_unionSendInput.value = string.Empty;
				}
			}
			else if (_currIndex == 2)
			{
				if (checkGMCode(_secretSendInput.value))
				{
					SendGMCode(_secretSendInput.value);
					_secretSendInput.value = string.Empty;
				}
				else
				{
					// Private chat needs a chosen target other than the player.
					if (secretUser == null || secretUser.Uid == GameData.instance.myPlayer.id)
					{
						ToolTipManager.instance.showNormalMes("请选择私聊的玩家！");
						return;
					}
					if (checkTextLength(_secretSendInput.value))
					{
						NetManager.instance.sendProtoParamsByLoading(643u, isLoading: false, secretUser.Uid, _secretSendInput.value);
						_secretSendInput.value = string.Empty;
						// Brings the "say to" label back since the input is now empty.
						_secretPeopleName.gameObject.SetActive(value: true);
					}
				}
			}
			else if (_currIndex == 3)
			{
				// Team chat reuses the world input, as both tabs share one page.
				if (checkGMCode(_worldSendInput.value))
				{
					SendGMCode(_worldSendInput.value);
					_worldSendInput.value = string.Empty;
				}
				else if (checkTextLength(_worldSendInput.value))
				{
					NetManager.instance.sendProtoParamsByLoading(653u, isLoading: false, _worldSendInput.value);
					_worldSendInput.value = string.Empty;
				}
			}
		}
		else if (_wtOkBtn == UIButton.current)
		{
			// SendGMCode forwards text as a command only when it begins with '!' or '！', and
			// returns true for any non-empty text, so non-empty input then goes to the length
			// check and out as world message 641.
			if (SendGMCode(_worldSendInput.value) && checkTextLength(_worldSendInput.value))
			{
				NetManager.instance.sendProtoParamsByLoading(641u, isLoading: false, _worldSendInput.value);
				_worldSendInput.value = string.Empty;
			}
		}
		else if (_wtCancelBtn == UIButton.current)
		{
			_worldTipPage.SetActive(value: false);
		}
	}

	/// <summary>
	/// Press starts native recording and sets the result callback, release asks it to finish; sound
	/// is muted until recordResult runs.
	/// </summary>
	private void recordHandler(GameObject go, bool state)
	{
		Debug.Log("record press " + state);
		if (state)
		{
			SoundController.instance.quiet(isQuiet: true);
			MobileControl.recordCallback = recordResult;
			_recordMesObj.SetActive(value: true);
			_recordMes.text = "正初始化语音";
			MobileControl.callCurActivity("starRecord");
		}
		else
		{
			_recordMes.text = "正在识别语音。。。";
			MobileControl.callCurActivity("finishRecord");
		}
	}

	public void recordBegin(string str)
	{
		_recordMes.text = "请说话";
	}

	/// <summary>
	/// Null means nothing was recognized; either way the indicator is hidden and the callback
	/// cleared so a later result cannot reach this window.
	/// </summary>
	private void recordResult(string mes)
	{
		SoundController.instance.quiet(isQuiet: false);
		if (mes != null)
		{
			if (_currIndex == 0 || _currIndex == 3)
			{
				_worldSendInput.value = mes;
			}
			else if (_currIndex == 1)
			{
				_unionSendInput.value = mes;
			}
			else if (_currIndex == 2)
			{
				_secretSendInput.value = mes;
			}
		}
		_recordMesObj.SetActive(value: false);
		MobileControl.recordCallback = null;
	}

	/// <summary>
	/// Accepts 1 to 70 characters; longer or empty text shows a tooltip and returns false.
	/// </summary>
	private bool checkTextLength(string txtMes)
	{
		if (txtMes.Length > 70)
		{
			ToolTipManager.instance.showNormalMes("聊天字数超过上限！");
			return false;
		}
		if (txtMes.Length <= 0)
		{
			ToolTipManager.instance.showNormalMes("请输入内容！");
			return false;
		}
		return true;
	}

	private void noTeamChatHandler(EventBase e)
	{
		ToolTipManager.instance.showNormalMes("没有加入组队哦");
	}

	/// <summary>
	/// Appends incoming rows to whichever tab is showing, rendered with that tab's private flag.
	/// </summary>
	private void chatChangeHandler(EventBase e)
	{
		List<PlayerChatData> list = (e as EventSimpleParam).objParams as List<PlayerChatData>;
		if (list.Count > 0)
		{
			CreateChatByData(list, isSecretChat);
		}
	}

	private void CreateChatByData(List<PlayerChatData> data, bool isSecret)
	{
		for (int i = 0; i < data.Count; i++)
		{
			createChatRecord(data[i], isSecret);
		}
		if (base.gameObject.activeSelf)
		{
			StartCoroutine(resetTable());
		}
	}

	private void createChatRecord(PlayerChatData chatData, bool isSecret)
	{
		// Matches face tokens {10} to {19}, {20} and {21}; any match picks the face template for
		// the whole row.
		string pattern = "\\{[1]\\d\\}|\\{[2][0-1]\\}";
		MatchCollection matchCollection = Regex.Matches(chatData.Content, pattern);
		GameObject gameObject = null;
		if (matchCollection.Count > 0)
		{
			gameObject = NGUITools.AddChild(_chatsTable.gameObject, _faceRecord);
		}
		else
		{
			gameObject = NGUITools.AddChild(_chatsTable.gameObject, _chatRecord);
		}
		gameObject.SetActive(value: true);
		// Name is the zero-padded counter plus uid, e.g. counter 7 and uid 1234 give "0007_1234",
		// so names compared as text keep creation order.
		gameObject.name = $"{orderByCount:D4}_" + chatData.Uid;
		ChatRecord chatRecord = new ChatRecord(gameObject.transform);
		orderByCount++;
		// Face -100 marks a team row, clickable to join; other rows with a uid of 0 or more open
		// the player box.
		if (chatData.Face == -100)
		{
			chatRecord.onClick = TeamClickHandler;
		}
		else if (chatData.Uid >= 0)
		{
			chatRecord.onClick = HeroClickHandler;
		}
		if (chatData.Time > 0)
		{
			lastDateTime = chatData.Time;
		}
		chatRecord.UpdateByChatData(chatData, isSecret);
		// Adding past 20 rows destroys the oldest ones at once.
		_chatRecordList.Add(chatRecord);
		checkListFull(_chatRecordList);
	}

	/// <summary>
	/// Asks the table to reposition, waits a frame for layout, then resets the scroll view so it
	/// fits the new content.
	/// </summary>
	private IEnumerator resetTable()
	{
		_chatsTable.repositionNow = true;
		yield return 0;
		_chatPanel.ResetPosition();
	}

	/// <summary>
	/// Fills the tip page through a ChatRecord bound to it, and stores a new PlayerChatData holding
	/// only uid and name as the private chat target.
	/// </summary>
	private void HeroClickHandler(ChatRecord obj)
	{
		_secretTipPage.SetActive(value: true);
		ChatRecord chatRecord = new ChatRecord(_secretTipPage.transform);
		chatRecord.UpdatePlayerData(obj._data);
		secretUser = new PlayerChatData(obj._data.Uid, obj._data.Name);
	}

	/// <summary>
	/// One-shot: it unregisters itself, then opens the remembered room if it still exists.
	/// </summary>
	private void teamFreshHandler(EventBase e)
	{
		MvcEventDispatcher.instance.removeEventListener("team_lsit_fresh", teamFreshHandler);
		if (GameData.instance.myPlayer.teamData.getTeam(_toOpenTeamRoomID) == null)
		{
			ToolTipManager.instance.showNormalMes("队伍已解散");
		}
		else
		{
			openTeamRoomByID(_toOpenTeamRoomID);
		}
	}

	/// <summary>
	/// Rooms above the player's level are refused; password rooms load the password window, the
	/// rest open directly.
	/// </summary>
	private void openTeamRoomByID(int tid)
	{
		PlayerTeam team = GameData.instance.myPlayer.teamData.getTeam(tid);
		int hLv = team.hLv;
		int playerLevel = GameData.instance.myPlayer.playerLevel;
		bool levelTooLow = playerLevel < hLv;
		if (levelTooLow)
		{
			ToolTipManager.instance.showNormalMes("此房间需求等级为" + hLv + "级");
			return;
		}
		if (team == null)
		{
			ToolTipManager.instance.showNormalMes("队伍已解散");
			return;
		}
		if (team.isPassword == 1)
		{
			UIUtil.canOpenUI(1);
			UIManager.instance.loadWindow("pre_ui_team_psd", team, null, null, true, true);
		}
		else
		{
			UIUtil.openTeamUI(tid);
		}
	}

	/// <summary>
	/// Closes chat, remembers the team id from the row's infos and sends request 1105 for it.
	/// </summary>
	private void TeamClickHandler(ChatRecord obj)
	{
		closeWin();
		int eid = Convert.ToInt32(obj._data.infos["teamType"]);
		int teamID = Convert.ToInt32(obj._data.infos["teamID"]);
		_toOpenTeamRoomID = teamID;
		NetManager.instance.sendProtoParams(1105u, teamID);
	}

	/// <summary>
	/// Shared by the tip page's three buttons; add-friend sends 683, private chat sets the target
	/// label and turns tab 2 on, and every path ends with the page hidden.
	/// </summary>
	private void secretHandler()
	{
		if (UIButton.current == _addFriendBtn)
		{
			if (secretUser.Uid == GameData.instance.myPlayer.id)
			{
				ToolTipManager.instance.showNormalMes("无法添加自己为好友！");
				_secretTipPage.SetActive(value: false);
				return;
			}
			NetManager.instance.sendProtoParams(683u, secretUser.Uid);
		}
		else if (UIButton.current == _addSecretBtn)
		{
			if (secretUser.Uid == GameData.instance.myPlayer.id)
			{
				ToolTipManager.instance.showNormalMes("无法私聊自己哦！");
				_secretTipPage.SetActive(value: false);
				return;
			}
			_secretPeopleName.text = $"对{secretUser.Name}说:";
			if (!_tabs[2].value)
			{
				_tabs[2].value = true;
			}
		}
		_secretTipPage.SetActive(value: false);
	}

	/// <summary>
	/// History requests go out only in game state 3 after login, each carrying lastDateTime.
	/// </summary>
	private void callServerChat()
	{
		if (GameModeController.curState == 3 && SysProtoHandler.isLogined)
		{
			NetManager.instance.sendProtoParamsByLoading(644u, isLoading: false, lastDateTime);
		}
	}

	private void callUnionServerChat()
	{
		if (GameModeController.curState == 3 && SysProtoHandler.isLogined)
		{
			NetManager.instance.sendProtoParamsByLoading(646u, isLoading: false, lastDateTime);
		}
	}

	private void callSecretServerChat()
	{
		if (GameModeController.curState == 3 && SysProtoHandler.isLogined)
		{
			NetManager.instance.sendProtoParamsByLoading(648u, isLoading: false, lastDateTime);
		}
	}

	private void callTeamChat()
	{
	}

	/// <summary>
	/// Duplicate check: true when a row of the given type, or of type 10, has the same uid, content
	/// and time.
	/// </summary>
	public static bool checkContains(List<PlayerChatData> chatData, int uid, string content, int time, int type)
	{
		for (int i = 0; i < chatData.Count; i++)
		{
			if (chatData[i].Type == type || chatData[i].Type == 10)
			{
				if (chatData[i].Uid == uid && chatData[i].Content == content && chatData[i].Time == time)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Trims from the front, e.g. 25 entries give overflow 5, removing indices 4 down to 0 so the
	/// newest 20 stay.
	/// </summary>
	public static void optionListMethod(List<PlayerChatData> recordList, bool isClear)
	{
		if (isClear)
		{
			recordList.Clear();
		}
		else if (recordList.Count > 20)
		{
			int overflow = recordList.Count - 20;
			for (int remaining = overflow; remaining > 0; remaining--)
			{
				recordList.RemoveAt(remaining - 1);
			}
		}
	}

	/// <summary>
	/// Removes from the front, destroying each row's object, e.g. 23 rows drop the first 3; it
	/// removes from _chatRecordList, so it is meant to be given that list.
	/// </summary>
	public void checkListFull(List<ChatRecord> recordList)
	{
		if (recordList.Count > 20)
		{
			for (int remaining = recordList.Count - 20; remaining > 0; remaining--)
			{
				if (recordList[0] != null && recordList[0].transform != null && recordList[0].transform.gameObject != null)
				{
					UnityEngine.Object.Destroy(recordList[0].transform.gameObject);
				}
				_chatRecordList.Remove(recordList[0]);
			}
		}
	}

	private bool checkGMCode(string code)
	{
		bool result = false;
		// The '!' must be at index 0 or 1 and the first space-separated word must be a listed
		// command; "!gold 100" passes, while " !gold" fails since its first word is empty.
		if (code.IndexOf("!") <= 1 && code.IndexOf("!") != -1)
		{
			string[] parts = code.Split(' ');
			if (parts.Length > 0)
			{
				switch (parts[0])
				{
				case "!give":
				case "!rmb":
				case "!gold":
				case "!energy":
				case "!reset":
				case "!dng":
				case "!passall":
				case "!passto":
				case "!lv":
				case "!rich":
				case "!charge":
					result = true;
					break;
				}
			}
		}
		return result;
	}

	private bool SendGMCode(string code)
	{
		if (!string.IsNullOrEmpty(code))
		{
			string arg = null;
			// The leading '!' or full-width '！' is stripped before sending, e.g. "!lv 10" sends
			// "lv 10" as 651.
			if (code.Substring(0, 1) == "!" || code.Substring(0, 1) == "！")
			{
				arg = code.Substring(1);
				NetManager.instance.sendProtoParamsByLoading(651u, isLoading: false, arg);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Called by the repeating timer; adds a random configured tip as a type 9 row to the channel's
	/// list (config channels start at 1, so channel 1 is key 0), then raises "chat_change" to show
	/// it on the current tab.
	/// </summary>
	private void sendSystemChat()
	{
		if (GameModeController.curState == 3 && SysProtoHandler.isLogined)
		{
			List<PlayerChatData> list = new List<PlayerChatData>();
			SpeakConfig speakConfigByRandom = GameData.instance.configData.getSpeakConfigByRandom();
			PlayerChatData playerChatData = new PlayerChatData(9, -1, -1, string.Empty, 0, lastDateTime, speakConfigByRandom.text);
			if (!GameData.instance.myPlayer.ChatData.ContainsKey(speakConfigByRandom.channel - 1))
			{
				GameData.instance.myPlayer.ChatData.Add(speakConfigByRandom.channel - 1, new List<PlayerChatData>());
			}
			GameData.instance.myPlayer.ChatData[speakConfigByRandom.channel - 1].Add(playerChatData);
			list.Add(playerChatData);
			MvcEventDispatcher.instance.dispatch(new EventSimpleParam("chat_change", list));
		}
	}
}
