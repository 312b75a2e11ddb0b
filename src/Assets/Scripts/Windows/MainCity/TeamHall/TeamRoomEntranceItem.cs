/*
 * Wraps one pooled team-room list item and fills it from a PlayerTeam. The constructor caches the
 * item's labels and sprites and hooks its click. A click dispatches a "selected" event carrying
 * this wrapper, which TeamHallUI uses to select the room. updateByPlayerTeam writes the dungeon
 * and difficulty name, a colored member count, the team name, the lock and the leader level.
 */
using UnityEngine;

class TeamRoomEntranceItem
{
    public const string SELECTED = "selected"; 
	private Transform _tranform;

	public Transform tranform
	{
		get { return _tranform; }		
	}
	private UILabel _dunName;
	private UISprite _lock;
	private UILabel _lv;
	private UILabel _pNum;
	private UILabel _teamName;
	private UISprite _bg;
	private PlayerTeam _data;
	private UIEventListener _listener;

	public PlayerTeam data
	{
		get { return _data; }		
	}


	public TeamRoomEntranceItem(Transform tf)
	{
		this._tranform = tf;
		this._dunName = tf.Find("dunName").GetComponent<UILabel>();
		this._lock = tf.Find("lock").GetComponent<UISprite>();
		this._lv = tf.Find("lv").GetComponent<UILabel>();
		this._pNum = tf.Find("num").GetComponent<UILabel>();
		this._teamName = tf.Find("teamName").GetComponent<UILabel>();
		this._bg = tf.Find("bg").GetComponent<UISprite>();        
        _listener = tf.GetComponent<UIEventListener>();
        // Assigning with = replaces any earlier handler, so a recycled object only reports the
        // newest wrapper built on it.
        _listener.onClick = selectHandler;
	}



    private void selectHandler(GameObject obj)
    {        
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam(SELECTED, this));
    }

    public void updateByPlayerTeam(PlayerTeam teamdata)
    {
        _data = teamdata;
        if(teamdata.dungeonType==(int)DungeonType.DefDungeon){
            //防守战役
            _dunName.text = GameData.instance.configData.getActivityDescriptionConfigByType(DungeonType.DefDungeon).title + "." + DefDungeonController.DEF_LEVELS_NAME[teamdata.difficulty - 1];
        }
        if(teamdata.dungeonType==(int)DungeonType.TeamBattle){
            //组队战役
            _dunName.text = GameData.instance.configData.getActivityDescriptionConfigByType(DungeonType.TeamBattle).title + "." + GameData.instance.configData.getTeamDungeonConfigByDifficulty(teamdata.difficulty).difficultyName;
        }
        // The bracketed hex codes are NGUI color tags: the current count is red only when the team
        // is exactly full and green otherwise, and the total stays white.
        if (teamdata.curNum == teamdata.totalNum)
        {
            _pNum.text = string.Format("[ff0000]{0}[ffffff]/{1}", teamdata.curNum, teamdata.totalNum);
        }
        else
        {
            _pNum.text = string.Format("[00ff00]{0}[ffffff]/{1}", teamdata.curNum, teamdata.totalNum);
        }
       
        _teamName.text = teamdata.hName;
        _lock.gameObject.SetActive(teamdata.isPassword > 0);
        // Red marks a leader level above the player's level, matching the check that blocks entry
        // in TeamHallUI.
        _lv.color = GameData.instance.myPlayer.playerLevel < teamdata.hLv ? Color.red : Color.yellow;
        _lv.text = teamdata.hLv+"";
    }

	

}
