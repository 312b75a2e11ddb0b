/*
 * Carries request/response traffic over one TCP socket. Outgoing messages are serialized from a
 * DynamicObj using the ProtoStructArr field layout for their ID. Each gets a 2-byte big-endian
 * length prefix and is sent asynchronously, connecting first when needed. Receive callbacks
 * reassemble length-prefixed packets into _recvBuffer under a lock. update drains that queue,
 * deserializes each packet and calls the handlers registered for its ID plus the catch-all
 * handlers. A count of requests awaiting replies drives the loading indicator and a timeout. A
 * failed send is held in _failSendByte and blocks new sends. Through a dialog it is then resent,
 * or resent after a reconnect and login.
 */
using UnityEngine;
using System.Collections;

using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;

public class NetManager
{
    /// <summary>
    /// Size of the length prefix on every packet, in both directions.
    /// </summary>
    private const int HEAD_BYTE_LEN = 2;
    private static NetManager _instance;
	
	/// <summary>
	/// Handlers per protocol ID; registProtoCallback keeps each list free of duplicates.
	/// </summary>
	private Dictionary<uint, List<HandlProtoDelegate>> _calbacks;
	/// <summary>
	/// Handlers called for every received packet, after the per-ID ones.
	/// </summary>
	private List<HandlAllProtoDelegate> _calbackAll;
	
	/// <summary>
	/// Byte-by-byte staging for one outgoing body. write appends to it and getAddHeadData takes its
	/// whole content, so it must be cleared before the next message is built.
	/// </summary>
	private ArrayList _sendBuffer;
	private List< byte[] > _sendDatas;
	/// <summary>
	/// Complete packet bodies, added by receive callbacks and removed by update; every access is
	/// inside lock(_recvBuffer).
	/// </summary>
	private List<byte[]> _recvBuffer;
	private int _port = 6543;
    private IPAddress _ip;
    private Socket _socket;
    /// <summary>
    /// Holds the 2-byte length header while it is being received.
    /// </summary>
    private byte[] headerbuffer = new byte[HEAD_BYTE_LEN];
	/// <summary>
	/// Tells receiveCallBackHandler whether the pending read is for a header or a body.
	/// </summary>
	private ReadState _readState;
    /// <summary>
    /// State object passed to every BeginReceive: the target buffer and how many bytes are still
    /// missing.
    /// </summary>
    private ReadFlag _rf;
	
	private AsyncCallback sendCallBack;
	private AsyncCallback connetCallBack;
	private AsyncCallback receiveCallBack;
	
	//最后一次发送的时间
	private float _lastSendTime;
	//还在等待返回的次数
	private int _retainRcvCount;
	/// <summary>
	/// Seconds left before update drops the connection when autoDisconnect is on; sendProto resets
	/// it.
	/// </summary>
	private float _autoDisconnectTime = 10f;
	
	/// <summary>
	/// Countdown until update may parse the next queued packet when protoRandomDelay is on.
	/// </summary>
	private float _parseDelayTime;
	
	
	
	//发送失败的协议数据
	private byte[] _failSendByte;
	/// <summary>
	/// True from the moment reconnect is chosen in reSendClick until the login_ok event arrives.
	/// While it is set, a successful send does not clear _failSendByte.
	/// </summary>
	private bool _isReloginBack = false;
	//战斗中断线标志
	private bool _isFightDisconnet = false;
	
	private bool _reSendShowClick = true;
	/// <summary>
	/// The socket callbacks only set this flag on failure, and update shows the reconnect dialog
	/// when it runs.
	/// </summary>
	private bool _reSendShowNow;
	/// <summary>
	/// Number of reconnect prompts since the last full send or login; it is shown in the dialog
	/// text.
	/// </summary>
	private int _reTryConnectTime = 0;
	/// <summary>
	/// Pending-reply count saved when the dialog appears, restored once the failed bytes are sent
	/// again.
	/// </summary>
	private int _lastRcv;
	
	/// <summary>
	/// Creates an unconnected IPv4 TCP socket, which the first sendBytes connects. The three
	/// AsyncCallback delegates are built once and reused for every async call.
	/// </summary>
	public NetManager()
	{	
		_calbacks = new Dictionary<uint, List<HandlProtoDelegate>>();
		_calbackAll = new List<HandlAllProtoDelegate>();
		
        //write阶段的buffer
        _sendBuffer = new ArrayList();
        _recvBuffer = new List<byte[]>();
		_sendDatas = new List< byte[] >();
		//实例化tcp
        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        
        _readState = ReadState.Head;

        _rf = new ReadFlag();
		
		sendCallBack = new AsyncCallback(sendCallBackHandler);
		connetCallBack = new AsyncCallback(connetCallBackHandler);
		receiveCallBack = new AsyncCallback(receiveCallBackHandler);
	}

	/// <summary>
	/// Lazily created single shared instance.
	/// </summary>
	public static NetManager instance
	{
		get 
		{
			if( _instance == null)
			{
				_instance = new NetManager();
			}
			return _instance;
		}
	}

    /// <summary>
    /// IPAddress.Parse throws FormatException for a malformed string; the address is used on the
    /// next connect.
    /// </summary>
    public void setIP(string ipStr)
    {
        _ip = IPAddress.Parse(ipStr);
    }

    /// <summary>
    /// The replacement socket is unconnected, so the next sendBytes connects again through
    /// connetCallBackHandler.
    /// </summary>
    public void reLogin()
    {
        _socket.Close();
        _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
    }

    /// <summary>
    /// Drains the receive queue, then checks the reply timeout, the auto-disconnect timer and the
    /// pending reconnect dialog. It reads Time.deltaTime, so each call advances the timers by one
    /// frame.
    /// </summary>
    public void update()
    {
        if (GameSetting.instance.protoRandomDelay && _recvBuffer.Count > 0)
        {
            _parseDelayTime -= Time.deltaTime;
        }
		
		// There is no i++ because RemoveAt(i) shifts the next packet into index i. Without the
		// delay every queued packet is parsed in this call; with it, at most one.
		for (int i=0; i<_recvBuffer.Count;)
		{
			if (!GameSetting.instance.protoRandomDelay || (GameSetting.instance.protoRandomDelay && _parseDelayTime <= 0))
			{
				_parseDelayTime -= Time.deltaTime;
				
                byte[] b;
				lock (_recvBuffer)
				{
					b = _recvBuffer[i];
					_recvBuffer.RemoveAt(i);
				}
				// Every received packet counts as a reply, so the loading indicator hides once as
				// many packets have arrived as loading requests were sent.
				_retainRcvCount--;
				
				if(_retainRcvCount <= 0){
					UIManager.instance.showConnectLoading(false);
				}
				parseProtoByte( b );
                if (GameSetting.instance.protoRandomDelay)
                {
                    // Example: with protoRandomDelayMax 0.5, the next packet waits a random 0 to
                    // 0.5 seconds.
                    _parseDelayTime = CollectionUtil.randomRange(0, GameSetting.instance.protoRandomDelayMax);
                    break;
                }
			}
            else
            {
                break;
            }
		}
		
		// Example: maxWaitProto is 10, the last send was at 3.0 s and one reply is pending. At
		// Time.time 13.1 the timeout message shows and the counter resets, so it appears only
		// once.
		if (_retainRcvCount > 0 && _lastSendTime + GameSetting.instance.maxWaitProto < Time.time && _socket != null && _socket.Connected) {
			MessageBoxManager.instance.addMes("请求超时", null);
			_retainRcvCount = 0;
			UIManager.instance.showConnectLoading(false);
		}
		
		// The countdown runs only while connected, so after Disconnect(true) it stops until a send
		// reconnects.
		if (GameSetting.instance.autoDisconnect && _socket.Connected)
		{
			_autoDisconnectTime -= Time.deltaTime;
			if (_autoDisconnectTime <= 0)
			{
				Debug.Log("auto disconnect");
				_socket.Disconnect(true);
			}
		}
        if (_reSendShowNow)
        {
            reSendShow();
        }
    }
	
	/// <summary>
	/// A body is a 2-byte protocol ID followed by the fields that ProtoStructArr describes for that
	/// ID. A failed or throwing read is logged and the packet dropped. A good one goes first to the
	/// RCV_PROTO event, then to parseProtoObj.
	/// </summary>
	public void parseProtoByte(byte[] datas)
	{ 
		if (datas == null)
		{
			Debug.LogWarning("rcv byte is null!");
			return;	
		}
		MemoryStream ms = new MemoryStream(datas);
		BinaryReader reader = new BinaryReader(ms);
		
        ms.Position = 0;
		uint id = ProtoStreamUtil.readUInt16Reverse(reader);

		bool rcvOK = true;
		DynamicObj protoObj = null;
		//动态反序列化
		try
		{
			protoObj = readProtoData(id, reader, out rcvOK);
			
			if (!rcvOK)
			{
				
				SimpleDebug.Warning("len:"+datas.Length+" recv proto error:\n proto:" + id + "  byteTrace(datas)\n" + (protoObj == null ? "null" : protoObj.ToString()), SimpleDebug.WarnigLevel.Default);
				return;
			}
		}
		catch (Exception ex)
		{
			SimpleDebug.Warning ("len:"+datas.Length+" recv proto error:\n" + id + "  byteTrace(datas)\n" + ex.Message + "\n" + (protoObj == null ? "null" : protoObj.ToString()) +"\n"+ ex.StackTrace, SimpleDebug.WarnigLevel.Default);
			return;
		}
		if (protoObj == null)
		{
			return;
		}
		if (GameSetting.instance.debugProto && !unDebugProto(id))
		{
			
			SimpleDebug.Log ("recv proto " + id + " :" + protoObj.ToString() + "\nlenth:"+datas.Length, SimpleDebug.LogType.Default);
		}
		
		MvcEventDispatcher.instance.dispatch(new EventSimpleParam(EventNames.RCV_PROTO, protoObj));

		// Unread bytes mean the layout covers less than what arrived; the packet is still
		// delivered.
		if (ms.Length != ms.Position)
		{
			Debug.LogError ("proto bytes is too long " + ms.Length + "," + ms.Position + " id:" + id);
		}
		reader.Close();
        ms.Dispose();
		parseProtoObj(id, protoObj);
	}
	
	/// <summary>
	/// True when the ID is listed in GameSetting.unDebugProto, which suppresses its debug log.
	/// </summary>
	private bool unDebugProto(uint p)
	{
		return Array.IndexOf(GameSetting.instance.unDebugProto, (int)p) >= 0;
	}
	
	/// <summary>
	/// Per-ID handlers run on a copy of the list, so one that registers or unregisters during
	/// dispatch does not disturb the loop. An ID with no list logs a warning but still reaches the
	/// catch-all handlers.
	/// </summary>
	private void parseProtoObj(uint protoID, DynamicObj protoObj)
	{
		List<HandlProtoDelegate> callbacks;
		_calbacks.TryGetValue(protoID, out callbacks);
		if (callbacks != null)
		{
			callbacks = new List<HandlProtoDelegate>(callbacks);
			for (int i = 0, lenth = callbacks.Count; i < lenth; i++) {
				callbacks[i](protoObj);
			}
		}
		else {
			SimpleDebug.Warning("协议没有对应的的处理方法,ID:" + protoID, SimpleDebug.WarnigLevel.Default);
		}
		
		if (_calbackAll.Count > 0)
		{
			var copyAll = _calbackAll;
			// With a single handler the original list is used; if that handler removes itself,
			// Count drops to 0 and the loop ends.
			if (_calbackAll.Count > 1)
			{
				copyAll = new List<HandlAllProtoDelegate>(_calbackAll);
			}
			
			for (int i = 0; i < copyAll.Count; i++)
			{
				copyAll[i](protoID, protoObj);
			}
		}
	}

    /// <summary>
    /// Builds header plus body, counts a pending reply when showLoading is set, and sends. Nothing
    /// is sent while an earlier failed send is unresolved, or in offline mode.
    /// </summary>
    public void sendProto(uint protoID, DynamicObj obj,bool showLoading=true) {
		
		if (_failSendByte != null)
		{
			Debug.LogWarning("failSendByte not Send yet");
			return;
		}
		if (GameSetting.instance.isOffLine)
		{
			return;
		}
		write(protoID, obj, _sendBuffer);
		byte[] res = getAddHeadData();
		
		if(showLoading)
        {
			UIManager.instance.showConnectLoading(true);
			// Stops the count from starting below zero after extra packets have driven it
			// negative.
			if (_retainRcvCount < 0)
            {
                _retainRcvCount = 0;
            }
            _retainRcvCount++;
		}
		
		if (GameSetting.instance.autoDisconnect)
		{
			_autoDisconnectTime = GameSetting.instance.autoDisconnectDelay;
			
		}
		sendBytes(res);
		
	    if (GameSetting.instance.debugProto && !unDebugProto(protoID))
		{
			SimpleDebug.Log ("send proto " + protoID + " :" + obj + "\n", SimpleDebug.LogType.Default);  
		}
		//clear---------------
		_sendBuffer.Clear();
		_lastSendTime = Time.time;
	}
	//----------------------send method------------------
	/// <summary>
	/// 使用强弱协议数组来发送协议内容
	/// </summary>
	/// <param name="protoID"></param>
	public void sendProtoParams(uint protoID, params object[] objs)
	{
		sendProtoParamsByLoading(protoID, true, objs);
	}
	
	/// <summary>
	/// Fields are assigned by position in struct order. Example: fields [a, b] with objs (5, 7)
	/// give a=5 and b=7. Extra objs are ignored. Fewer objs than fields logs a warning and sends
	/// nothing.
	/// </summary>
	public void sendProtoParamsByLoading(uint protoID, bool isLoading, params object[] objs)
	{
		DynamicObj obj = new DynamicObj();
		ProtoStructArr.PPA[] pas = ProtoStructArr.getProtoStruct(protoID);
		if (pas == null)
		{
			SimpleDebug.Assert(false, "找不到协议解析数组,ID:" + protoID);
			return;
		}
		int i = 0;
        if (pas.Length > objs.Length)
        {
            SimpleDebug.Warning("send proto params lenght is error,id:" + protoID +
                ",length:" + objs.Length +
                ",needLenght:" + pas.Length, SimpleDebug.WarnigLevel.Default);
            return;
        }
        
		for (; i < pas.Length; i++)
		{
			obj[pas[i].name] = objs[i];
		}
		this.sendProto(protoID, obj, isLoading);
	}
	/// <summary>
	/// Same positional mapping, but nothing is sent. objs must hold at least one item per field,
	/// and a layout must exist for the ID.
	/// </summary>
	public DynamicObj createProtoObj(uint protoID, IList objs)
	{
		DynamicObj obj = new DynamicObj();
		ProtoStructArr.PPA[] pas = ProtoStructArr.getProtoStruct(protoID);
		if (pas.Length <= 0)
		{
			return obj;
		}
		int i = 0;
		for (; i < pas.Length; i++)
		{
			obj[pas[i].name] = objs[i];
		}
		return obj;
	}
	//注册一个监听协议的方法
	public void registProtoCallback(uint protoID, HandlProtoDelegate func)
	{
		// Delegates compare equal by method and target, so a fresh delegate for the same static
		// method still counts as a duplicate.
		List<HandlProtoDelegate> callbacks;
		_calbacks.TryGetValue(protoID, out callbacks);
		if (callbacks == null)
		{
			callbacks = new List<HandlProtoDelegate>();
			_calbacks[protoID] = callbacks;
		}
		//防止重复添加
		if (!callbacks.Contains(func))
		{
			callbacks.Add(func);
		}
	}
	
	//注销一个监听协议的方法
	public void unregistProtoCallback(uint protoID,HandlProtoDelegate func)
	{
		List<HandlProtoDelegate> callbacks;
		_calbacks.TryGetValue(protoID, out callbacks);
		if (callbacks != null)
		{
			// Removes only the first match; registProtoCallback prevents there being more than
			// one.
			int i = callbacks.IndexOf(func);
			if (i >= 0)
			{
				callbacks.RemoveAt(i);
			}
		}
	}
	
	public void addAllCalBack(HandlAllProtoDelegate func)
	{
		if (!_calbackAll.Contains(func))
		{
			_calbackAll.Add(func);
		}
	}
	public void removeAllCalBack(HandlAllProtoDelegate func)
	{
		_calbackAll.Remove(func);
	}
	public delegate void HandlAllProtoDelegate (uint protoID, DynamicObj protoData);
    public delegate void HandlProtoDelegate (DynamicObj protoData);
	//----------proto parseMethod------------
	
	private DynamicObj readProtoData(uint protoID, BinaryReader datas, out bool ok)
	{
		// A missing layout reports ok=false, which parseProtoByte logs before dropping the packet.
		ProtoStructArr.PPA[] parseArr = ProtoStructArr.getProtoStruct(protoID);
		if (parseArr == null )
		{
			SimpleDebug.Assert(false, "找不到协议解析数组,ID:" + protoID);
			ok = false;
			return null;
		}
		DynamicObj result = ProtoStreamUtil.read(datas, parseArr, out ok);
		return result;
	}
	/// <summary>
	/// Appends the 2-byte ID, then the fields, to datas; with no layout nothing is written.
	/// </summary>
	private void write(uint protoID, DynamicObj obj, ArrayList datas)
	{
		ProtoStructArr.PPA[] parseArr = ProtoStructArr.getProtoStruct(protoID);
		if (parseArr == null)
		{
			SimpleDebug.Assert(false, "can find proto struct arr,ID:" + protoID);
			return;
		}
		//写入协议标志
		ProtoStreamUtil.writeUInt16Reverse((UInt16)protoID, datas);
		if (obj == null && parseArr.Length != 0)
		{
			SimpleDebug.Assert(false, "null obj");
		}
		ProtoStreamUtil.write(obj, parseArr, datas);
	}
	/// <summary>
	/// Returns the body (ID plus fields) without the length prefix, and clears the shared buffer.
	/// </summary>
	public byte[] getProtoObjByte(uint protoID, DynamicObj obj)
	{
		write(protoID, obj, _sendBuffer);
		
		byte[] sendBytes = _sendBuffer.ToArray(typeof(byte)) as byte[];
		_sendBuffer.Clear();
		return sendBytes;
	}
	/// <summary>
	/// Two lowercase hex digits per byte, e.g. {0x0A, 0xFF} gives "0aff".
	/// </summary>
	private string byteTrace(byte[] bytes)
	{
		string temp = string.Empty;
		foreach(byte b in bytes)
		{
			temp +=  string.Format("{0:x2}",b);
		}
		return temp;
	}
	
	//----------------------tcpcoket method-----------------------
	private void sendString( string context  )
	{
		// Sent without a length prefix.
		byte[] buff = System.Text.Encoding.Default.GetBytes(context);
		
		sendBytes(buff);
	}
	
	/// <summary>
	/// Example: a 300-byte body gives size 0x012C, so data[0]=1 and data[1]=44, and 302 bytes go
	/// out. The cast to ushort keeps only the low 16 bits of the count.
	/// </summary>
	private byte[] getAddHeadData( )
	{ 
		ushort size = (ushort)_sendBuffer.Count;
		byte[] data = new byte[ size + 2 ];
		data[0] = Convert.ToByte(size >> 8);
		data[1] = Convert.ToByte(size & 255);
		Array.Copy(_sendBuffer.ToArray(typeof(byte)),0,data,2,size);
		return data;
	}
	
	/// <summary>
	/// An empty array is ignored. When the socket is down, the data rides as the async state of
	/// BeginConnect and is sent from connetCallBackHandler.
	/// </summary>
	private void sendBytes(byte[] data)
	{
		if(data.Length > 0)
		{ 
			if( _socket.Connected )
			{
				try
				{
					_socket.BeginSend( data, 0, data.Length, SocketFlags.None, sendCallBack, data );
				}
				catch (SocketException ex)
				{
					Debug.LogException(ex);
					Debug.LogWarning("begin send error:" + ex.Message);
				}
			}
			else
			{
				try 
				{
					_socket.BeginConnect( _ip, _port, connetCallBack, data );
				} 
				catch (SocketException ex) 
				{
					Debug.LogException(ex);
					Debug.LogWarning("begin connect error:" + ex.Message);
				}
			}
		}
	}
	
	/// <summary>
	/// A short or failed send keeps the first failed buffer in _failSendByte, since later failures
	/// don't replace it, and flags the dialog. A full send clears the failure and the retry count
	/// unless a relogin is running, so the original request survives until login_ok.
	/// </summary>
	private void sendCallBackHandler(IAsyncResult IR)
	{
		
		int sent;
		try
		{
			sent = _socket.EndSend( IR );
		}
		catch (Exception ex)
		{
			Debug.LogWarning("end send error:" + ex.Message);
			sent = -1;
		}
		if (sent == (IR.AsyncState as byte[]).Length)
		{
			if (!_isReloginBack )
			{
				_failSendByte = null;
				_reTryConnectTime = 0;
			}
		}
		else
		{
			Debug.LogWarning("send error!");
			if (_failSendByte == null) {
				_failSendByte = (byte[])IR.AsyncState;
			}
            _reSendShowNow = true;
		}
	}
	/// <summary>
	/// Sends the data that triggered the connect, then starts the receive loop with a full 2-byte
	/// header read. This is the only place the loop starts on a fresh socket.
	/// </summary>
	private void connetCallBackHandler(IAsyncResult IR)
	{
		if( _socket.Connected )
		{
			Debug.Log ("connect " + _ip);
            byte[] buff = (byte[])IR.AsyncState;
			_socket.BeginSend( buff, 0, buff.Length, SocketFlags.None, sendCallBack, buff );
			receiveHead( (ushort)headerbuffer.Length );
		}
		else 
		{
			Debug.LogWarning ("can't connect to server ! IP:" + _ip);
			// During a relogin the earlier failed request is already stored, so the login bytes
			// are not kept in its place.
			if (!_isReloginBack && _failSendByte == null)
			{
				_failSendByte = (byte[])IR.AsyncState;
			}
			
            _reSendShowNow = true;
			
		}
	}
	
    /// <summary>
    /// Saves the pending-reply count (unless a relogin is already running), clears it, raises the
    /// retry number and marks the player logged out before asking. The wording depends on whether
    /// GameModeController.curState is 3.
    /// </summary>
    private void reSendShow()
    {
        if (!_reSendShowClick)
        {
            return;
        }
        
        _reSendShowNow = false;
        _reSendShowNow = false;
        UIManager.instance.showConnectLoading(false);
        if (!_isReloginBack)
        {
            _lastRcv = _retainRcvCount;
        }
        _retainRcvCount = 0;
        _reTryConnectTime++;
        string mes = "网络请求失败，确认重新连接游戏吗？(重连第" + _reTryConnectTime + "次)";
        if (GameModeController.curState != 3)
        {
            mes = "您已断开连接，确认返回主界面并重新连接吗？(重连第" + _reTryConnectTime + "次)";
        }
        SysProtoHandler.isLogined = false;
        MessageBoxManager.instance.addMes(mes, reSendClick);
    }
	/// <summary>
	/// Result 0 resends: directly if the socket is still connected, otherwise on a new socket after
	/// a login with proto 1 and the player's suid, and loginOKHandler then finishes the resend.
	/// When curState isn't 3, the saved count is dropped and the failed request is discarded at
	/// login.
	/// </summary>
	private void reSendClick(int result,object info) {
        _reSendShowClick = true;
		if (result == 0) {
			UIManager.instance.showConnectLoading(false);
            if (_socket.Connected)
            {
                _retainRcvCount = _lastRcv;
                UIManager.instance.showConnectLoading(_retainRcvCount > 0);
                Debug.Log("re send failByte" + byteTrace(_failSendByte));
                sendBytes(_failSendByte);
                _lastSendTime = Time.time;
            }
            else {
                _socket.Close();
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                _isReloginBack = true;
                MvcEventDispatcher.instance.addEventListener("login_ok", loginOKHandler);
                DynamicObj userinfo = new DynamicObj(new object[]{"account", GameData.instance.myPlayer.suid});
                // Clears any leftover body so the login packet holds only proto 1.
                _sendBuffer.Clear();
                write(1u, userinfo, _sendBuffer);
                byte[] res = getAddHeadData();

				UIManager.instance.showConnectLoading(true);
                // The new socket is unconnected, so this call connects first.
                sendBytes(res);
                _lastSendTime = Time.time;
                Debug.Log("send relogin proto " + userinfo);
				if (GameModeController.curState != 3)
				{
					_lastRcv = 0;
					_isFightDisconnet = true;
					
					MvcEventDispatcher.instance.dispatch(new EventBase("fight_net_disconect"));
				}
            }
		}
	}
    /// <summary>
    /// Runs once, because it removes itself. Restores the pending count and resends the failed
    /// request, unless the disconnect happened while curState wasn't 3, then re-enters the map.
    /// _isReloginBack is now false, so sendCallBackHandler clears the resent bytes once they are
    /// fully sent.
    /// </summary>
    private void loginOKHandler(EventBase eb)
    {
        MvcEventDispatcher.instance.removeEventListener("login_ok", loginOKHandler);
        _reTryConnectTime = 0;
        _isReloginBack = false;
		
		_retainRcvCount = _lastRcv;
		UIManager.instance.showConnectLoading(_retainRcvCount > 0);
        Debug.Log("relogin ok send failByte: " + byteTrace(_failSendByte));
        if (!_isFightDisconnet)
        {
            
            sendBytes(_failSendByte);
        }
        else
        {
            _failSendByte = null;
            _isFightDisconnet = false;
        }
        MapProtoHandler.sendMapEnter();
        
    }
	
	/// <summary>
	/// The read offset is buffer length minus bytes still missing. Example: the header is 2 bytes
	/// and 1 has arrived, so the next read goes to offset 1 for 1 byte.
	/// </summary>
	private void receiveHead(ushort data_left)
	{
		_readState = ReadState.Head;
		_rf.data = headerbuffer;
		_rf.data_left = data_left;
		_socket.BeginReceive(headerbuffer, headerbuffer.Length - data_left, data_left, SocketFlags.None,receiveCallBack, _rf);
	}
	private void receiveBody(byte[] bodybuffer, ushort data_left)
	{
		{
			_rf.data = bodybuffer;
			_rf.data_left = data_left;
			//------------取body逻辑 取的长度 = 内容的长度- 已拼好的长度
			_socket.BeginReceive(bodybuffer, bodybuffer.Length - data_left, data_left, SocketFlags.None,receiveCallBack, _rf);
		}
	}
	
	/// <summary>
	/// A complete header is reversed and read with BitConverter, which on a little-endian host
	/// turns [0x01, 0x2C] into 300, and a 300-byte body read follows. A complete body is queued and
	/// the next header read posted. A partial read posts a read for the rest. A zero-byte read
	/// posts nothing, which ends the loop.
	/// </summary>
	private void receiveCallBackHandler( IAsyncResult IR )
	{
			_rf = (ReadFlag)IR.AsyncState;
			int recTemp;
			try
			{
				recTemp = _socket.EndReceive( IR );
			}
			catch (Exception ex)
			{
				// An EndReceive error also ends the receive loop, since no new read is posted.
				Debug.LogWarning("end receive error:" + ex.Message);
				return;
			}
			if (recTemp == _rf.data_left)
			{
                if (_readState == ReadState.Head)
				{
					_readState = ReadState.Body;
					Array.Reverse(_rf.data);
					ushort _length = BitConverter.ToUInt16(_rf.data,0);
					receiveBody(new byte[_length], _length);
				}
                else if (_readState == ReadState.Body)
				{
					_readState = ReadState.Head;
					//获得一个完整的包,添加到接受缓冲
					lock (_recvBuffer)
					{
						_recvBuffer.Add(_rf.data);
					}
					receiveHead((ushort)headerbuffer.Length);
				}
			}
			else if (recTemp > 0 && recTemp < _rf.data_left)
			{
                if (_readState == ReadState.Head)
				{
					receiveHead((ushort)(_rf.data_left - recTemp));
				}
                else if (_readState == ReadState.Body)
				{
					receiveBody( _rf.data, (ushort)(_rf.data_left - recTemp));
				}
			}
	}
}
