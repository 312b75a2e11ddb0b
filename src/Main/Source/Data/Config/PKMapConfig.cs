/// <summary>
/// PK地图配置（PKMapConfig.json）
/// </summary>
public class PKMapConfig
{
    public int id;
    public string sceneName;
    /// <summary>
    /// Spawn points, one per entry, each holding a float array position.
    /// </summary>
    public PKPlayerMapData[] playerPositions;
}
