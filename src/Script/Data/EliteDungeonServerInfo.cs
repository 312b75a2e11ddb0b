/// <summary>
/// Holds an id, a score and freeTime, totalTime and buyTime values, each copied from a constructor
/// argument into a public field.
/// </summary>
public class EliteDungeonServerInfo
{
	public int id;
	public int score;
	public int freeTime;
	public int totalTime;
	public int buyTime;

	public EliteDungeonServerInfo(int id,int score,int freeTime,int totalTime,int buyTime)
	{
		this.id = id;
		this.score = score;
		this.freeTime = freeTime;
		this.totalTime = totalTime;
		this.buyTime = buyTime;
	}
}
