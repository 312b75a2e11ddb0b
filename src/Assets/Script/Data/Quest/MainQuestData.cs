/// <summary>
/// Tracks progress on the current main quest through flags and counters that callers set; assigning
/// config starts a fresh quest.
/// </summary>
public class MainQuestData
{
	private MainQuestConfig _questConfig;
	
	public PlayerDailyTaskData dailyTaskData;
	public bool isFinishChat;
	
	public MainQuestData ()
	{
		isStartQuest = false;
	}

	public int currQuestId {
		get;
		set;
	}

	public int beforeQuestId {
		get;
		set;
	}
	
	public bool isStartQuest {
		get;
		set;
	}
	//是否开始执行
	public bool isProceedQuest {
		get;
		set;
	}
	//是否完成任务
	public bool isQuestFinish {
		get;
		set;
	}
	
	//是否已经领奖
	public bool isGotAwards {
		get;
		set;
	}
	
	//目标完成的数量
	public int finishCount {
		get;
		set;
	}

	//是否有过提示
	public bool isGuid {
		get;
		set;
	}
	//进度聊天次数
	public int dialogCount {
		get;
		set;
	}
	/// <summary>
	/// Setting a config resets the progress flags, finishCount and isFinishChat. A null config
	/// keeps the old quest ids, and dialogCount and dailyTaskData are left unchanged.
	/// </summary>
	public MainQuestConfig config {
		get {
			return _questConfig;
		}
		set {
			_questConfig = value;
			if(_questConfig != null)
			{
				currQuestId = _questConfig.id;
				beforeQuestId = _questConfig.before;
			}
			isProceedQuest = false;
			isQuestFinish = false;
			isGotAwards  = false;
			isFinishChat = false;
			finishCount  = 0;
			isStartQuest = false;
			isGuid = false;
		}
	}
}
