/*
 * Keeps the player's task list plus two reward registers: a duplicate-free list of active reward
 * ids and a map from gift reward id to state. setPlayerDailyTask adds or updates tasks by id,
 * building new entries from GameData's config. The finders scan the list in insertion order, and
 * several also filter by the player's current level. Within a task type, ids below 5000 are
 * treated as main tasks and ids of 5000 and up as assist tasks.
 */
using System;
using System.Collections.Generic;

public class PlayerDailyTask 
{
	public List<PlayerDailyTaskData> _taskData;
	private List<int> _activeRewards;
	/// <summary>
	/// Maps gift reward id to a state; getGiftRewardsByNotGet treats 0 as not yet collected, and
	/// setGiftRewardsState writes 1.
	/// </summary>
	private Dictionary<int,int> _giftRewards;

	public PlayerDailyTask ()
	{
		_taskData = new List<PlayerDailyTaskData> ();
		_activeRewards = new List<int> ();
		_giftRewards = new Dictionary<int, int>();
	}
	
	public Dictionary<int,int> giftRewards{
		get
		{
			if(null == _giftRewards)
			{
				_giftRewards = new Dictionary<int, int>();
			}
			
			return _giftRewards;
		}
	}

	public void clearTask ()
	{
		_taskData.Clear ();
	}

	public PlayerDailyTaskData getDailyTask (int id)
	{
		for (int i=0; i<_taskData.Count; i++) {
			if (_taskData [i].config.id == id) {
				return _taskData [i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same lookup as getDailyTask, but skips entries whose limitlv is above the player's level and
	/// returns null if none qualifies.
	/// </summary>
	public PlayerDailyTaskData getTackById (int id)
	{
		for (int i=0; i<_taskData.Count; i++) {
			if (_taskData [i].config.id == id) {
				if(_taskData [i].config.limitlv <= GameData.instance.myPlayer.playerLevel)
				{
					return _taskData [i];
				}
			}
		}

		return null;
	}
	
	/// <summary>
	/// 获取主线任务
	/// </summary>
	/// <returns>The main tack by type.</returns>
	/// <param name="type">Type.</param>
	public PlayerDailyTaskData getMainTackByType (int type)
	{
		for (int i=0; i<_taskData.Count; i++) {
			// Only ids below 5000 count here; getAssistTask takes the ids from 5000 up.
			if (_taskData [i].config.taskType == type && _taskData [i].config.id < 5000) {
				if(_taskData [i].config.limitlv <= GameData.instance.myPlayer.playerLevel)
				{
					return _taskData [i];
				}
			}
		}
		return null;
	}
	
	//主/支线任务
	public List<PlayerDailyTaskData> getTackListByType (int type)
	{
		List<PlayerDailyTaskData> typeTasks = new List<PlayerDailyTaskData> ();
		for (int i=0; i<_taskData.Count; i++) {
			if (_taskData [i].config.taskType == type) {
				typeTasks.Add (_taskData [i]);
			}
		}
		return typeTasks;
	}
	
	public List<PlayerDailyTaskData> getAssistTask(int type)
	{
	    List<PlayerDailyTaskData> typeTasks = new List<PlayerDailyTaskData> ();
		for (int i=0; i<_taskData.Count; i++) {
			if (_taskData [i].config.taskType == type && _taskData [i].config.id >= 5000) {
				if(_taskData [i].config.limitlv <= GameData.instance.myPlayer.playerLevel)
				{
					typeTasks.Add (_taskData [i]);
				}
			}
		}
		return typeTasks;
	}
	
	//整个主/支线任务列表
	public  List<PlayerDailyTaskData> getTackListByTypeAndType(int type1, int type2){
		List<PlayerDailyTaskData> typeTasks = new List<PlayerDailyTaskData> ();
		for (int i=0; i<_taskData.Count; i++) {
			if (_taskData [i].config.taskType == type1 || _taskData [i].config.taskType == type2) {
				typeTasks.Add (_taskData [i]);
			}
		}
		return typeTasks;
	}
	
	public PlayerDailyTaskData getNextDailTask (int preId)
	{ 
		for (int i=0; i<_taskData.Count; i++) {
			if (_taskData [i].config.preTask == preId) {
				return _taskData [i];
			}
		}
		return null;
	}

	public void setRewards (int id)
	{
		if (_activeRewards.Contains (id)) {
			return;
		}
		_activeRewards.Add (id);
	}

	/// <summary>
	/// Returns the internal list itself, so changes the caller makes show up here.
	/// </summary>
	public List<int> getAllActiveRewards ()
	{
		return _activeRewards;
	}

	public void clearActiveRewards ()
	{
		_activeRewards.Clear ();
	}

	/// <summary>
	/// Uses Dictionary.Add, which throws ArgumentException if the id is already a key; call
	/// removeGiftRewards first to replace a state.
	/// </summary>
	public void setGiftRewards (int id, int state)
	{
		_giftRewards.Add (id, state);
	}

	public Dictionary<int,int> getAllGiftRewards ()
	{
		return giftRewards;
	}
	
	/// <summary>
	/// Sets a matching key's state to 1; an id that is not a key leaves the map unchanged, and the
	/// break stops the key enumeration right after the write.
	/// </summary>
	public void setGiftRewardsState (int id)
	{ 
		foreach(int rewardID in _giftRewards.Keys)
		{
			if(rewardID ==id)
			{
				_giftRewards[rewardID] = 1;
				break;
			}
		}
	}
	
	public bool getGiftRewardsByNotGet ()
	{
		foreach(int id in _giftRewards.Keys)
		{
			if(_giftRewards[id] == 0)
			{
				return true;
			}
		}
		return false;
	}

	
	public void removeGiftRewards (int id)
	{
		if (_giftRewards.ContainsKey (id)) {
			_giftRewards.Remove (id);
		}
	}

	public void clearGiftRewards ()
	{
		_giftRewards.Clear ();
	}

	public List<PlayerDailyTaskData> getAllTask ()
	{
		return CollectionUtil.cloneList (_taskData);
	}


	/// <summary>
	/// Maps state to flags: 2 sets isFinish, 3 sets isGotReward, and any other value leaves both
	/// false. An existing task is updated in place; otherwise a new one is built from config and
	/// appended, and if no config exists for the id nothing is stored and null is returned.
	/// </summary>
	public PlayerDailyTaskData setPlayerDailyTask (int id, int progress, int state)
	{
		bool gotReward = false;
		bool isFinish = false;
		if (state == 2) {
			isFinish = true;
		}
		if (state == 3) {
			gotReward = true;
		}
		
		PlayerDailyTaskData existData = getDailyTask (id);
		if (null == existData) {
			DailyTaskConfig config = GameData.instance.configData.getDailyTask (id);
			if (null == config) {
				return null;
			}
			existData = new PlayerDailyTaskData (config, progress,gotReward, isFinish, state);
			_taskData.Add (existData);
		} else {
			existData.curProgress = progress;
			existData.isGotReward = gotReward;
			existData.isFinish = isFinish;
			existData.state = state;
		}
		return existData;
	}
	
	/// <summary>
	/// Removes only the first task with this id; an unknown id does nothing.
	/// </summary>
	public void removePlayerDailytask(int id)
	{
		for (int i=0; i<_taskData.Count; i++) {
			if (_taskData [i].config.id == id) {
				_taskData.RemoveAt (i);
				return;
			}
		}
	}
}
