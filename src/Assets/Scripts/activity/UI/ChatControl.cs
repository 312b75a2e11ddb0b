/*
 * Shows a small scrolling chat preview: each "chat_change" event adds one row per message to an
 * NGUI table, and while the object is active the list is trimmed to the newest twenty. A repeating
 * timer injects a random configured system line, stores it in the player's chat data and
 * re-dispatches it as "chat_change", so it comes back through the same handler. Clicking the
 * preview or any row stops that timer and opens the full chat UI. Start builds the lists, the
 * template row and the static face table, so it must run before events arrive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatControl : MonoBehaviour
{
    private UIButton _showBtn;
    private Transform _transform;
    private GameObject _showChat;
    private GameObject _smallChatRecord;
    private UIScrollView _smallChatPanel;
    private UITable _smallChatsTable;
    /// <summary>
    /// Only ever grows; it is zero-padded into each row name, so 7 with uid 42 gives "0007_42".
    /// </summary>
    private int orderByCount;

    /// <summary>
    /// Kept parallel with _recordsIcon: index 0 is the oldest message in both, and resetTable
    /// removes from both together.
    /// </summary>
    private List<PlayerChatData> _records;
    private List<ChatRecord> _recordsIcon;

    public static Dictionary<string, string> faceDic;

    void Start() {
        _transform = transform;
        _records = new List<PlayerChatData>();
        _recordsIcon = new List<ChatRecord>();

        _showChat = _transform.Find("showChat").gameObject;
        _smallChatPanel = _showChat.transform.Find("text").GetComponent<UIScrollView>();
        _smallChatsTable = _showChat.transform.Find("text/grid").GetComponent<UITable>();
        _smallChatRecord = _showChat.transform.Find("text/grid/smallChatRecord").gameObject;
        // Reparenting the template out of the grid keeps the inactive original out of the table's
        // rows; it is only cloned.
        _smallChatRecord.transform.parent = _transform;
        _smallChatRecord.SetActive(false);
        _showBtn = _transform.Find("showChat/showBtn").GetComponent<UIButton>();
        faceDic = new Dictionary<string, string>();
        faceDic.Add("{10}", "face_10");
        faceDic.Add("{11}", "face_11");
        faceDic.Add("{12}", "face_12");
        faceDic.Add("{13}", "face_13");
        faceDic.Add("{14}", "face_14");
        faceDic.Add("{15}", "face_15");
        faceDic.Add("{16}", "face_16");
        faceDic.Add("{17}", "face_17");
        faceDic.Add("{18}", "face_18");
        faceDic.Add("{19}", "face_19");
        faceDic.Add("{20}", "face_20");
        faceDic.Add("{21}", "face_21");
        EventDelegate.Add(_showBtn.onClick, new EventDelegate.Callback(ClickBgShowWindow));

        // The same function is unregistered both in OnDestroy and on any click.
        TimerUtil.instance.registRepeatFunc(sendSmallSystemChat, 180, -1);
        MvcEventDispatcher.instance.addEventListener("chat_change", chatChangeHandler, false);
    }

    void OnDestroy() {
        TimerUtil.instance.unregistRepeatFunc(sendSmallSystemChat);
        MvcEventDispatcher.instance.removeEventListener("chat_change", chatChangeHandler);
    }

    private void ClickBgShowWindow() {
        TimerUtil.instance.unregistRepeatFunc(sendSmallSystemChat);
        UIUtil.openUI("pre_ui_chat", null);
    }

    private void chatChangeHandler(EventBase e) {
        EventSimpleParam _e = e as EventSimpleParam;
        List<PlayerChatData> data = _e.objParams as List<PlayerChatData>;
        // An empty batch changes nothing.
        if (data.Count > 0) {
            CreateSmallChat(data);
        }
    }

    private void CreateSmallChat(List<PlayerChatData> chatData) {
        for (int i = 0; i < chatData.Count; i++) {
            createSmallChatRecord(chatData[i]);
            _records.Add(chatData[i]);
        }
        // When inactive, rows are still added but not trimmed or laid out; trimming catches up on
        // the next batch received while active.
        if (gameObject.activeSelf) {
            checkRecordCount();
            StartCoroutine(resetSmallTable());
        }
    }

    IEnumerator resetSmallTable() {
        _smallChatsTable.repositionNow = true;
        // Waits one frame so the table can reposition before the scroll view resets its position.
        yield return 0;
        _smallChatPanel.ResetPosition();
    }

    private void checkRecordCount() {
        // One coroutine per excess record, e.g. 23 records start 3; each removes its list entries
        // before its first yield, so the counts drop at once.
        for (int n = _records.Count - 20; n > 0; n--) {
            StartCoroutine(resetTable());
        }
    }

    IEnumerator resetTable() {
        _records.RemoveAt(0);
        ChatRecord _icon = _recordsIcon[0];
        _recordsIcon.RemoveAt(0);
        yield return 0;
        // The row object is destroyed one frame after its entry leaves the lists, and the table
        // repositions two frames after that.
        Destroy(_icon.transform.gameObject);
        yield return 0;
        yield return 0;
        _smallChatsTable.repositionNow = true;
    }

    private void createSmallChatRecord(PlayerChatData chatData) {
        GameObject _e = NGUITools.AddChild(_smallChatsTable.gameObject, _smallChatRecord);
        _e.SetActive(true);
        _e.name = string.Format("{0:D4}", orderByCount) + "_" + chatData.Uid;
        ChatRecord _recordIcon = new ChatRecord(_e.transform);
        orderByCount++;
        _recordIcon.onClick = new ChatRecord.Click(recordClickHandler);
        _recordIcon.UpdateBySmallData(chatData, false);
        _recordsIcon.Add(_recordIcon);
    }

    private void recordClickHandler(ChatRecord icon) {
        ClickBgShowWindow();
    }

    private void sendSmallSystemChat() {
        // Only fires in the World scene state once logged in; otherwise the tick does nothing.
        if (GameModeController.curState == SceneState.World && SysProtoHandler.isLogined) {
            List<PlayerChatData> data = new List<PlayerChatData>();
            SpeakConfig _e = GameData.instance.configData.getSpeakConfigByRandom();
            PlayerChatData playerChatData = new PlayerChatData(9, -1, -1, string.Empty, 0, 0, _e.text, 0);
            // 存储到本地
            if (!GameData.instance.myPlayer.ChatData.ContainsKey(_e.channel - 1)) {
                GameData.instance.myPlayer.ChatData.Add(_e.channel - 1, new List<PlayerChatData>());
            }
            GameData.instance.myPlayer.ChatData[_e.channel - 1].Add(playerChatData);
            data.Add(playerChatData);
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("chat_change", data));
        }
    }

}
