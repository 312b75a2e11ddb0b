/*
 * Lazy singleton holding the shared ConfigData, the current player's PlayerData, server data, a
 * uid and a flag for showing other players. The config is created once in the constructor, while
 * reLogin replaces only the player data. Server time is kept as a tick offset from the local
 * clock; setServerTime sets it and every serverTime read applies it.
 */
using System;

public class GameData {
    private static GameData _instance;
    private ConfigData _configData;
    private PlayerData _myPlayer = new PlayerData();
    private SvrData _svrData;
    private long _serverTimeOffset;

    public uint uid;
	/// <summary>
	/// 是否看到其他玩家
	/// </summary>
	public bool showOther = true;
    public GameData() {
        init();
    }

    public static GameData instance {
        get {
            if (_instance == null) {
                _instance = new GameData();
            }
            return _instance;
        }
        private set { _instance = value; }
    }

    //--------property set&get--------

    public ConfigData configData {
        get { return _configData; }
        private set { _configData = value; }
    }

    public SvrData svrData {
        get { return _svrData; }
        set { _svrData = value;}
    }

    public PlayerData myPlayer {
        get { return _myPlayer; }
    }

    //--------functions--------

    private void init() {
        _configData = new ConfigData();
    }

    public void reLogin() {
        _myPlayer = new PlayerData();
    }

    public void setServerTime(uint time) {
        DateTime tt = DateTime.Now;
        DateTime svrTime = DateUtil.ConvertIntDateTime(time);
        // The offset is server ticks minus local ticks: a server 10 seconds ahead gives
        // +100,000,000 ticks, which serverTime adds to DateTime.Now.
        _serverTimeOffset = svrTime.Ticks - tt.Ticks;
    }

    public DateTime serverTime {
        get { return DateTime.Now.AddTicks(_serverTimeOffset); }
    }
}
