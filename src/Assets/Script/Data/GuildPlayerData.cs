/*
 * Describes one guild member as a record set by the constructor, with only Type changeable later.
 */
using System;

public class GuildPlayerData
{
	private int _serverId;
	private int _faceId;
	private string _name;
	private int _lv;
	private int _power;
	private int _payOut;
	private int _online;
	private int _type;
	
	public GuildPlayerData ()
	{

	}

	/// <summary>
	/// The id parameter is stored as FaceId; serverId is the record's only identifier.
	/// </summary>
	public GuildPlayerData (int serverId, int id, string name, int lv, int power, int payOut, int online, int type)
	{
		_serverId = serverId;
		_faceId = id;
		_name = name;
		_lv = lv;
		_power = power;
		_payOut = payOut;
		_online = online;
		_type = type;
	}

	public int ServerId {
		get {
			return _serverId;
		}
	}

	public int FaceId {
		get {
			return _faceId;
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

	public int Power {
		get {
			return _power;
		}
	}

	public int PayOut {
		get {
			return _payOut;
		}
	}

	public int Online {
		get {
			return _online;
		}
	}

	/// <summary>
	/// The only settable property, so a member's type can be updated in place without rebuilding
	/// the record.
	/// </summary>
	public int Type {
		get {
			return _type;
		}
		set {
			_type = value;
		}
	}
}
