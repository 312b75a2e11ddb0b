/*
 * Keeps three lists, of role data, power rates and hero arrays, plus a retainTime that starts at
 * 1. The lists are created once and exposed by reference, so callers fill them directly.
 */
using System.Collections.Generic;

public class PlayerTempleData {
	//for record demond data;
    private List<PlayerRoleData> _lvRoles;
    private List<int> _lvPowRates;    
    private List<HeroData[]> _lvHeros;
	
	
	private int _retainTime = 1;
	public PlayerTempleData()
	{
	    _lvRoles =new List<PlayerRoleData>();
        _lvPowRates=new List<int>();
        _lvHeros=new List<HeroData[]>();
	    
	}
    public List<PlayerRoleData> lvRoles
    {
        get { return this._lvRoles; }
    }
    public List<int> lvPowRates
    {
        get { return this._lvPowRates; }
    }   
    public List<HeroData[]> lvHeros
    {
        get { return this._lvHeros; }
    }
	public int retainTime {
		get {
			return this._retainTime;	
		}
		set {
			this._retainTime = value;
		}
	}
	
    /// <summary>
    /// Empties the lists in place, so references already handed out stay valid; retainTime is left
    /// unchanged.
    /// </summary>
    public void reset()
    {
        this._lvRoles.Clear();
        this._lvPowRates.Clear();
        this._lvHeros.Clear();
    }
	
}
