/// <summary>
/// Read-only record of one training slot: its position, the hero id, and the start and end time
/// values given at construction.
/// </summary>
public class HeroTrainingData
{
	private int _pos;
	private int _heroID;
	private int _startTime;
	private int _endTime;

	public HeroTrainingData (int pos,int heroId,int starttime,int endtime)
	{
		_pos = pos;
		_heroID = heroId;
		_startTime = starttime;
		_endTime = endtime;
	}

	public int pos {
		get {
			return _pos;
		}
	}
	
	public int heroID {
		get {
			return _heroID;
		}
	}

	public int startTime {
		get {
			return _startTime;
		}
	}

	public int endTime {
		get {
			return _endTime;
		}
	}
}
