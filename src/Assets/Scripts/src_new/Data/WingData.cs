/*
 * Holds a wing's server ID, star level, experience and WingConfig, and in WingImprintData one
 * imprint's server ID, attribute value and config. Each type takes its config either directly or
 * by ID through GameData, logging when the lookup finds none. Wing attack, HP, defence and crit
 * scale with star level and feed one rounded fight score; a null config makes every stat 0. In
 * both types clone builds a new instance that shares the same config object.
 */
using UnityEngine;

public class WingData 
{
    private int _serverId;
    private int _starLv;
    private int _exp;
    public int oldExp;
    private WingConfig _wConfig;
    public int isCrit;
    public WingData(int serverId, int starLv, int exp, WingConfig config) {
        _serverId = serverId;
        _starLv = starLv;
        _exp = exp;
        _wConfig = config;
    }

    public WingData(int serverId, int starLv, int exp, int configId)
    {
        _serverId = serverId;
        _starLv = starLv;
        _exp = exp;
        _wConfig = GameData.instance.configData.getWingByConfigId(configId);
        if (_wConfig == null)
        {
            SimpleDebug.Log("wing config is null , id : " + configId , SimpleDebug.LogType.Default);
        }
    }

    public int serverId
    {
        get { return _serverId; }
    }
    public int starLv {
        get { return _starLv; }
    }
    public int exp {
        get { return _exp; }
    }
    public WingConfig wConfig {
        get { return _wConfig; }
    }
    public float wingAtt 
    {
        get
        {
            if (wConfig == null)
            {
                return 0;
            }
            // Each star above the first adds 10% of the base value: att 100 at star level 3 gives
            // 100 + 100*0.1*2 = 120.
            return wConfig.att + wConfig.att * 0.1f * (starLv - 1);
        }
    }
    public float wingHp {
        get 
        {
            if (wConfig == null)
            {
                return 0;
            }
            return wConfig.hp + wConfig.hp * 0.1f * (starLv - 1);
        }
    }
    public float wingDef {
        get 
        {
            if (wConfig == null)
            {
                return 0;
            }
            return wConfig.def + wConfig.def * 0.1f * (starLv - 1);
        }
    }
    public float wingCrit {
        get 
        {
            if (wConfig == null)
            {
                return 0;
            }
            return wConfig.crit + wConfig.crit * 0.1f * (starLv - 1);
        }
    }
    public int sumFight {
        get {
            // HP counts at a tenth and crit at half: att 120, hp 1000, def 50 and crit 20 give 120
            // + 100 + 50 + 10 = 280.
            return Mathf.RoundToInt(wingAtt + wingHp * 0.1f + wingDef + wingCrit * 0.5f);
        }
    }

    public WingData clone() 
    {
        // The copy does not carry oldExp or isCrit; in the new instance both start at 0.
        return new WingData(_serverId,_starLv,_exp,_wConfig);
    }

    public void setStarLvUp() {
        _starLv++;
    }

    public void setExp(int exp) {
        // The previous value is saved in oldExp before it is overwritten, so both values stay
        // readable.
        oldExp = _exp;
        _exp = exp;
    }
}

//===================================================================

public class WingImprintData 
{
    private int _serverId;
    private int _attrValue;
    private WingImprintConfig _iConfig;

    public WingImprintData(int id ,int value ,WingImprintConfig config)
    {
        _serverId = id;
        _attrValue = value;
        _iConfig = config;
    }

    public WingImprintData(int id, int value, int configId)
    {
        _serverId = id;
        _attrValue = value;
        _iConfig = GameData.instance.configData.getWingImprintConfigById(configId);
        if (_iConfig == null)
        {
            SimpleDebug.Log("wingImprintConfig is null , id = " + configId , SimpleDebug.LogType.Default);
        }
    }
    
    public int serverId {
        get { return _serverId; }
    }
    public int attrValue {
        get { return _attrValue; }
    }
    public WingImprintConfig iConfig {
        get { return _iConfig; }
    }
    
    public WingImprintData clone()
    {
        return new WingImprintData(_serverId , _attrValue ,_iConfig);
    }

    public void setValue(int value) {
        _attrValue = value;
    }



}
