/*
 * Holds one character's buffs keyed by buff id, ticks them each frame and drops expired ones.
 * Every add, remove or non-empty clear makes the owner recalculate its properties, so Init must
 * supply the owner first. pause and resume stop and restart the ticking.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 管理一个角色身上的buff：添加、移除、计时
/// </summary>
public class BuffController : MonoBehaviour {
	private ActionBase _owner;
	private Dictionary<int, Buff> _buffs = new Dictionary<int, Buff>();	// buffID -> buff
	private bool _isRunning = true;

	public Dictionary<int, Buff> buffs
	{
		get { return _buffs; }
	}

	public void Init(ActionBase owner)
	{
		_owner = owner;
	}

	// 同一个buff再次添加时刷新
	public Buff addbuff(int buffid, int belongid, int att, int level, ActionBase owner, int skillLv)
	{
		DataBuff bd = GameData.instance.configData.getBuff(buffid);
		if(bd == null)
			return null;
		Buff b = new Buff(bd, belongid, att, level, owner, skillLv);
		// The same id replaces the old buff, restarting its duration with the new level and owner.
		_buffs[buffid] = b;
		_owner.CalProperty();
		return b;
	}

	public Buff removeBuff(int buffid)
	{
		Buff b;
		if(!_buffs.TryGetValue(buffid, out b))
			return null;
		_buffs.Remove(buffid);
		_owner.CalProperty();
		return b;
	}

	public void removeBuffByType(int type)
	{
		// Iterates over a copy because removeBuff changes the dictionary.
		foreach(Buff b in new List<Buff>(_buffs.Values))
		{
			if(b.d.type == type)
				removeBuff(b.d.id);
		}
	}

	public void clearBuff()
	{
		if(_buffs.Count == 0)
			return;
		_buffs.Clear();
		_owner.CalProperty();
	}

	public Buff getBufferByType(int type)
	{
		foreach(Buff b in _buffs.Values)
		{
			if(b.d.type == type)
				return b;
		}
		return null;
	}

	// 身上的buff免疫的类型
	public List<int> getIgnorTypes()
	{
		List<int> types = new List<int>();
		foreach(Buff b in _buffs.Values)
		{
			if(b.d.defType != null)
				types.AddRange(b.d.defType);
		}
		return types;
	}

	// 无敌buff(类型9)在身时伤害无效
	public bool CheckDmg(int hurt)
	{
		return getBufferByType(9) != null;
	}

	public void pause()
	{
		_isRunning = false;
	}

	public void resume()
	{
		_isRunning = true;
	}

	void Update()
	{
		if(!_isRunning)
			return;
		foreach(Buff b in new List<Buff>(_buffs.Values))
		{
			// Works on a copy and skips buffs no longer in the dictionary, such as ones removed or
			// replaced by earlier ticks this frame.
			if(_buffs.ContainsValue(b) && !b.update(_owner, Time.deltaTime))
				removeBuff(b.d.id);
		}
	}
}
