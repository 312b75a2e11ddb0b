/// <summary>
/// 身上的一个buff：配置、等级、施加者和剩余时间
/// </summary>
public class Buff {
	public DataBuff d;
	public int skillLv;

	private int _belongid;
	private int _att;
	private int _level;
	private ActionBase _owner;	// 施加者
	private float _time;		// 剩余时间，持续时间<=0 时直到被移除
	private float _tickTime;	// 每秒结算一次持续效果

	public Buff(DataBuff data, int belongid, int att, int level, ActionBase owner, int skillLv)
	{
		this.d = data;
		this.skillLv = skillLv;
		_belongid = belongid;
		_att = att;
		_level = level;
		_owner = owner;
		_time = data.duration;
	}

	// 返回 false 表示 buff 时间到了
	public bool update(ActionBase target, float deltaTime)
	{
		_tickTime += deltaTime;
		// At most one tick per call; a delta over a second leaves the remainder for later calls.
		if(_tickTime >= 1f)
		{
			_tickTime -= 1f;
			// Equals val + (skillLv - 1) * valGrow: val 10, valGrow 2 and skill level 3 give 14.
			float val = skillLv * d.valGrow + d.val - d.valGrow;
			switch(d.type)
			{
				case 5:		// 持续伤害
				case 10:	// 按最大生命比例的持续伤害
					if(target is HeroAction)
						(target as HeroAction).BuffHurt(_belongid, _att, val, _level, d.type, _owner);
					else if(target is MonAction)
						(target as MonAction).BuffHurt(_belongid, _att, val, _level, _owner);
					break;
				case 13:	// 持续治疗
					if(target is HeroAction)
						(target as HeroAction).buffHeal(val);
					break;
			}
		}
		// The tick above still runs for endless buffs; only timed ones count down.
		if(d.duration <= 0)
			return true;
		_time -= deltaTime;
		return _time > 0;
	}
}
