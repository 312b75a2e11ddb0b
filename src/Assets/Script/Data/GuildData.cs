/// <summary>
/// Holds one guild's details as read-only properties, filled by one of two constructors that set
/// different subsets of fields. The first sets leaderId and applyed, the second sets master,
/// resource and myContrib, and any field a constructor skips stays 0 or null. Only the member count
/// and the notice can change afterwards, through setNum and setNoticeValue.
/// </summary>
public class GuildData
{
	private int _id;
	private string _name;
	private int _lv;
	private int _num;
	private int _leaderId;
	private string _leader;
	private string _master;
	private string _notice;
	private int _resource;
	private int _myContrib;
	private int _applyed;
	
	public GuildData ()
	{

	}
	
	public GuildData (int id, string name,int lv,int num,int leaderId,string leader,string notice,int applyed)
	{
		_id = id;
		_name = name;
		_lv = lv;
		_num = num;
		_leaderId = leaderId;
		_leader = leader;
		_notice = notice;
		_applyed = applyed;
	}
	
	public GuildData (int id, string name,int lv,int num,string leader,string master,string notice,int resource,int myContrib)
	{
		_id = id;
		_name = name;
		_lv = lv;
		_num = num;
		_leader = leader;
		_notice = notice;
		_master = master;
		_resource = resource;
		_myContrib = myContrib;
	}
	
	public int Id {
		get {
			return _id;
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

	public int Num {
		get {
			return _num;
		}
	}

	public int LeaderId {
		get {
			return _leaderId;
		}
	}

	public string Leader {
		get {
			return _leader;
		}
	}
	
	public string Master {
		get {
			return _master;
		}
	}

	public string Notice {
		get {
			return _notice;
		}
	}

	public int Resource {
		get {
			return _resource;
		}
	}
	
	public int MyContrib {
		get {
			return _myContrib;
		}
	}
	
	public int Applyed {
		get {
			return _applyed;
		}
	}

	/// <summary>
	/// true adds one member and false removes one; no bounds are checked, so repeated false calls
	/// can take the count below zero.
	/// </summary>
	public void setNum (bool state)
	{
		if (state) {
			_num++;
		} else {
			_num--;
		}
	}

	public void setNoticeValue (string str)
	{
		_notice = str;
	}
}
