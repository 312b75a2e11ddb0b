/// <summary>
/// Pairs an activity type with a reward time, both filled in by the constructor.
/// </summary>
public class ActivityStoreData
{
    public int activityType;
    public int rewardTime;

    public ActivityStoreData(int activityType, int rewardTime)
    {
        this.activityType = activityType;
        this.rewardTime = rewardTime;
    }
}
