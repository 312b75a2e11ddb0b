/// <summary>
/// Wraps one weapon instance: its server ID, strengthen level, star experience and WeaponConfig,
/// which is either passed in or looked up by config ID through GameData. With a config present,
/// attack and fight power are both copied from the config's attack. With no config, a warning is
/// logged and both stay 0. clone builds the copy from the stored config, so the copy shares that
/// config object.
/// </summary>
public class WeaponData
{
    public const int MainWeapon = 1;
    public const int AssistantWeapon = 2;

    private int _serverID;
    private int _strengthenLevel;
    private int _starExp;
    private int _attack;
    private int _fightPower;

    private WeaponConfig _config;

	public WeaponData(int serverID,int strengLv,WeaponConfig config,int starExp)
	{
        this._serverID = serverID;
		this._strengthenLevel = strengLv;
        this._starExp = starExp;
		this._config = config;
        if (_config == null)
        {
            SimpleDebug.Warning("can not find weapon config ", SimpleDebug.WarnigLevel.Default);
            return;
        }
        updateProerty();
    }
    /// <summary>
    /// constructor from server data
    /// </summary>
    /// <param name="serverID">当前的ID</param>
    /// <param name="strengLv">强化等级</param>
    /// <param name="configID">配置ID</param>
    /// <param name="starExp">星级经验</param>
    public WeaponData(int serverID, int strengLv, int configID, int starExp = 0)
    {
        this._serverID = serverID;
        this._strengthenLevel = strengLv;
        this._starExp = starExp;
        this._config = GameData.instance.configData.getWeaponConfigByID(configID);
        if (_config == null)
        {
            SimpleDebug.Warning("can not find weapon config id:" + configID , SimpleDebug.WarnigLevel.Default);
            return;
        }
        updateProerty();
    }

    //--------------propertity get set-----------------

    public int attack
    {
        get { return _attack; }
    }

    /// <summary>
    /// 战斗力
    /// </summary>
    /// <value></value>
    public int fightPower 
    {
        get { return this._fightPower; }
    }

    /// <summary>
    /// 刷新属性
    /// </summary>
    private void updateProerty() {
        if (_config == null) {
            return;
        }
        _attack = _config.attack;

        _fightPower = _attack;
    }

    public WeaponData clone()
    {
        WeaponData temp = new WeaponData(this._serverID, this._strengthenLevel, this._config ,this._starExp);
        return temp;
    }

	/// <summary>
	/// 增加的伤害值
	/// </summary>
	/// <returns>The damage increased.</returns>
	public float getDamageIncreased()
    {
		// Scales the config attack by strengGrow and the strengthen level, then divides by 1000;
		// e.g. attack 100, strengGrow 5 and level 4 give 100*5*4/1000 = 2. A config must be
		// present, since _config is read directly.
		return _config.attack * _config.strengGrow*this._strengthenLevel/1000;
	}
    public WeaponConfig config
    {
        get { return _config; }
    }
    public int strengthenLevel {
        get { return _strengthenLevel; }
        // Each assignment reruns updateProerty, so attack and fight power are recomputed from the
        // config.
        set { _strengthenLevel = value; updateProerty(); }
    }
    public int serverID
    {
        get { return _serverID; }
    }
    public int starExp
    {
        get { return _starExp; }
        set { _starExp = value;}
    }
}
