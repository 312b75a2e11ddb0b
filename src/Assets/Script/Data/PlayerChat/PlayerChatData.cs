/*
 * Carries one chat message: the sender's uid, face, name and level, a time value, the text, a base
 * type and, for some messages, a target and an extra info object. The constructors fill
 * progressively more fields, and anything a constructor omits keeps its default. After
 * construction only Content, TargetName and the public _infos field can be changed, and infos is
 * created on first read.
 */
using System;
public class PlayerChatData
{
	protected int _type;
	protected int _uid;
	protected int _face;
	protected string _name;
	protected int _lv;
	protected int _time;
    protected string _content;
	protected int _baseType;
	protected int _targetId;
	protected string _targetName;
	
	public DynamicObj _infos;//用于记录进化的战力提升参数
	public enum CHAT_TYPE { WORD = 0, SYSTEM_SEND_TEAM = 10 }//0 世界，10 组队邀请（同ChatRecord.chatFormat）
	public PlayerChatData ()
	{
	} 
	
	/// <summary>
	/// Fills only uid and name, so type stays 0, the value of CHAT_TYPE.WORD.
	/// </summary>
	public PlayerChatData(int uid, string name)
	{
		_uid = uid;
		_name = name;
	}


	/// <summary>
	/// baseType defaults to 0 and targetId stays 0 here.
	/// </summary>
	public PlayerChatData (int type, int uid, int face, string name, int lv, int time, string content, int baseType = 0)
	{
		_type = type;
		_uid = uid;
		_face = face;
		_name = name;
		_lv = lv;
		_time = time;
		_content = content;
		_baseType = baseType;
	}
	 
	 
	public PlayerChatData (int type, int uid, int face, string name, int lv, int time, string content, int targetId, int baseType)
	{
		_type = type;
		_uid = uid;
		_face = face;
		_name = name;
		_lv = lv;
		_time = time;
		_content = content;
		_targetId = targetId;
		_baseType = baseType;
	}
	
	public PlayerChatData (int type, int uid, int face, string name, int lv, int time, string content, int targetId ,int baseType, DynamicObj tinfo)
	{
		_type = type;
		_uid = uid;
		_face = face;
		_name = name;
		_lv = lv;
		_time = time;
		_content = content;
		_targetId = targetId;
		_baseType = baseType;
		_infos = tinfo;
	}
	 
	
	public int Type {
		get {
			return _type;
		}
	}
	
	public int Uid {
		get {
			return _uid;
		}
	}

	public int Face {
		get {
			return _face;
		}
	}

	public string Name {
		get {
			return _name;
		}
	}
	public int Lv {
		get {
			return _lv;
		}
	}

	public int Time {
		get {
			return _time;
		}
	}
	
	public string Content
	{
		get
		{
			return _content;
		}
		set
		{
			_content = value;
		}
	}
	
	public int baseType {
		get {
			return _baseType;
		}
	}
	
	public int TargetId {
		get {
			return _targetId;
		}
	}
	
	public string TargetName{
		get {
			return _targetName;
		}
		set {
			_targetName = value;
		}
	}
	
	/// <summary>
	/// Creates an empty DynamicObj the first time it is read while _infos is null, so callers never
	/// get null; reading it on a message without extra info attaches one.
	/// </summary>
	public DynamicObj infos {
		get {
			if (null == _infos) {
				_infos = new DynamicObj ();
			}
			return _infos;
		}
	}
}
