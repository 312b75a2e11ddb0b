/// <summary>
/// 组队副本刷怪点
/// </summary>
public class TeamDungeonPosData
{
    public int id;
    public float[] pos;
    public float[] angle;
}
