/// <summary>
/// PK地图出生点
/// </summary>
public class PKPlayerMapData
{
    public float[] position;
}
