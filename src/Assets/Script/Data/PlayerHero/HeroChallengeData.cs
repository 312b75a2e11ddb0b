/// <summary>
/// Plain record of a hero challenge's id, remaining attempts and power rate.
/// </summary>
public class HeroChallengeData
{
    public int id;
    public int remainTimes;
    public int powerRate;

    public HeroChallengeData(int id, int remainTimes, int powerRate)
    {
        this.id = id;
        this.remainTimes = remainTimes;
        this.powerRate = powerRate;
    }
}
