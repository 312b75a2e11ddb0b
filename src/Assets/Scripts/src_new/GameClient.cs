 
public class GameClient {
    /// <summary>
    /// 游戏包版本
    /// </summary>
    public int VERSION;
    /// <summary>
    /// 游戏包名称
    /// </summary>
    public string GAME_NAME = string.Empty;

    public GameClient() {
    }
}
