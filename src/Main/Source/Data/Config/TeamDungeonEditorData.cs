/// <summary>
/// 组队副本编辑数据（TeamDungeonEditorData.json）
/// </summary>
public class TeamDungeonEditorData
{
    public int dungeonID;
    /// <summary>
    /// Spawn points for this dungeon, each with id, position and angle arrays.
    /// </summary>
    public TeamDungeonPosData[] posDatas;
}
