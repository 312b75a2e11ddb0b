/// <summary>
/// 金币副本宝箱和BOSS位置（TreasureBoxPosInfo.json）
/// </summary>
public class TreasureBoxPosInfo
{
    /// <summary>
    /// One float array per box position; bossPoses uses the same shape.
    /// </summary>
    public float[][] boxPoses;
    public float[][] bossPoses;
}
