//金币钻石等数值变化
public class WorthChange
{
    public RewardType type;
    public int change;
    public int num;

    /// <summary>
    /// Stores the resource type with two amounts, change and num, as given.
    /// </summary>
    public WorthChange(RewardType type, int change, int num)
    {
        this.type = type;
        this.change = change;
        this.num = num;
    }
}
