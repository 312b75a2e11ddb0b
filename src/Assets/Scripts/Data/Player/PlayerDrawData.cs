/*
 * Keeps two per-id tables: a draw count from setRetainTime and a free-draw end time from
 * setFreeEndTime. Each getter falls back when the id was never set: the count falls back to 0, and
 * the end time to GameData.instance.serverTime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerDrawData
{
	private Dictionary<int,int> _retainTimes;
	private Dictionary<int,DateTime> _freeTimes;
	public PlayerDrawData ()
	{
		_retainTimes = new Dictionary<int, int>();
		_freeTimes = new Dictionary<int, DateTime>();
	}
	
	public void setRetainTime(int id, int time)
	{
		_retainTimes[id] = time;
	}
	
	public void setFreeEndTime(int id, DateTime endTime)
	{
		_freeTimes[id] = endTime;
	}
	
	public int getRetaintime(int id)
	{
		if(_retainTimes.ContainsKey(id))
		{
			return _retainTimes[id];
		}
		
		return 0;
	}
	
	public DateTime getFreeEndTime(int id)
	{
		if(_freeTimes.ContainsKey(id))
		{
			return _freeTimes[id];
		}
		
		// An id that was never set returns the current server time, not DateTime.MinValue.
		return GameData.instance.serverTime;
	}
}
