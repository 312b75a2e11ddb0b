/*
 * Holds the player's PK state. This includes the current and best rank, a cooldown end time, a
 * remaining count and a fixed-length hero array. It also keeps lists of opponents, rank entries
 * and history records, plus single-entry slots for a challenged player and other player records.
 * Class-level constants and static fields hold shared limits and costs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerPKData
{
	/// <summary>
	/// A compile-time constant, while MaxPKTime and RsetCost are static fields that can be
	/// reassigned at runtime for every instance.
	/// </summary>
	public const int CDTime = 600;
	public static int MaxPKTime = 5;
    public static int RsetCost = 50;
	public bool hasNewRecord = false;
	private int _maxRank = 0;
	private int _rank = 0;
	private DateTime _cd;
	private int _pkRetainTime = 0;
	private HeroData[] _fightHero;
	private List<PlayerPKPlayer> _pkPlayers;
	private List<PlayerPKPlayer> _rankPlayer;
	private List<PlayerPKHistory> _historyPlayer;
	public PlayerPKPlayer tmpDtaa;
	public PlayerPKPlayer sysData;
	
	public PlayerPKPlayer challengPlayer;
	
	/// <summary>
	/// num fixes the length of fightHero, and every slot starts null. cd starts at DateTime.Now,
	/// the device clock.
	/// </summary>
	public PlayerPKData(int num)
	{
		_fightHero = new HeroData[num];
		_pkPlayers = new List<PlayerPKPlayer>();
		_rankPlayer = new List<PlayerPKPlayer>();
		_historyPlayer = new List<PlayerPKHistory>();
		_cd = System.DateTime.Now;
	}
	
	public int maxRank
	{
		get{return _maxRank;}
		set{_maxRank = value;}
	}
	
	public int rank
	{
		get{return _rank;}
		set{_rank = value;}
	}
	
	public DateTime cd
	{
		get{return _cd;}
		set{_cd = value;}
	}
	
	public int pkRetainTime
	{
		get{ return _pkRetainTime;}
		set{ _pkRetainTime = value;}
	}
	
	/// <summary>
	/// No setter, so the array length stays as the constructor made it, but callers can still
	/// overwrite its slots.
	/// </summary>
	public HeroData[] fightHero
	{
		get{return _fightHero;}
	}
	
	/// <summary>
	/// The list setters replace the whole list reference, so holders of the old list stop seeing
	/// updates.
	/// </summary>
	public List<PlayerPKPlayer> pkPlayers
	{
		get{return _pkPlayers;}
		set{_pkPlayers = value;}
	}
	
	public List<PlayerPKPlayer> rankPlayer
	{
		get{return _rankPlayer;}
		set{_rankPlayer = value;}
	}
	
	public List<PlayerPKHistory> historyPlayer
	{
		get{return _historyPlayer;}
		set{_historyPlayer = value;}
	}
}
