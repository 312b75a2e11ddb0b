 
/// <summary>
/// Holds one team's listing data: host level and name, member counts, dungeon type, difficulty,
/// password settings, owner, face and a state that starts at STATE_WAIT; the constructor allocates
/// four member slots with matching ready flags.
/// </summary>
public  class  PlayerTeam    {
	public const int STATE_WAIT = 0;
	public const int STATE_PLAYING = 1;
	public int teamID;
	public int hLv;
	public string hName;
	public int curNum;
	public int totalNum;
	public int dungeonType;
	public int difficulty;
	public int isPassword;
	public string password;
	public object[] roleOrHero;
	public bool[] readyState;
	public int ownid;
	public int face;
	public int state=STATE_WAIT;

	public PlayerTeam (int tteamID,int  pownid ,int  thLv ,string  thName, int  tcurNum,
	                   int ttotalNum, int tdungeonType, int tDifficulty, int tisPassword, string tpassword,int pFace) {
		hLv = thLv;		
		hName = thName;
		curNum = tcurNum;
		totalNum = ttotalNum;
		dungeonType = tdungeonType;
		difficulty = tDifficulty;
		isPassword = tisPassword;
		password = tpassword;
		teamID=tteamID;
		ownid=pownid;
		face=pFace;
		roleOrHero=new object[4];
		readyState=new bool[4];
	}
	
	/// <summary>
	/// Counts the non-null slots in roleOrHero, so the result can differ from curNum; e.g. slots
	/// [a, null, b, null] give 2.
	/// </summary>
	public int trueCurNum(){
		int i = 0;
		for (int j = 0; j < roleOrHero.Length; j++) {
			if(roleOrHero[j]!=null){
				i++;
			}
		}
		
		return i;
	}

}
