//道具数量变化
public class GoodsChangeData
{
    public int serverID;
    public GoodsConfig config;
    /// <summary>
    /// changeNum and curNum are stored as given; nothing here derives one from the other.
    /// </summary>
    public int changeNum;
    public int curNum;

    public GoodsChangeData(int serverID, GoodsConfig config, int changeNum, int curNum)
    {
        this.serverID = serverID;
        this.config = config;
        this.changeNum = changeNum;
        this.curNum = curNum;
    }

    /// <summary>
    /// Resolves the goods config from configID, then runs the other constructor.
    /// </summary>
    public GoodsChangeData(int serverID, int configID, int changeNum, int curNum)
        : this(serverID, GameData.instance.configData.getGoodsConfigByID(configID), changeNum, curNum)
    {
    }
}
