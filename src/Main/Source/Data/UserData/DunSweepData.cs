/// <summary>
/// Plain holder for sweep counters and a recovery time; it has no logic.
/// </summary>
public class DunSweepData
{
    public int leftTimes;
    public double recoverTime;
    public int buyTimeLeft;

    public DunSweepData()
    { 
    }
}
