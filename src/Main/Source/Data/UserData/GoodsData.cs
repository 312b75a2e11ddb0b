/// <summary>
/// 物品数据
/// </summary>
public class GoodsData
{
    private GoodsConfig _config;
    private int _num;
    private bool _isNew;
    private bool _isEquiped;
    private int _serverId;


    public GoodsData(int serverId, int num, GoodsConfig config)
    {
        _serverId = serverId;
        _num = num;
        _config = config;
        // Neither constructor sets _isEquiped, so it starts as false.
        _isNew = false;
    }
    public GoodsData(int serverId, int num, GoodsConfig config, bool isNew)
    {
        _serverId = serverId;
        _num = num;
        _config = config;
        _isNew = isNew;
    }

    public bool isNew
    {
        get { return _isNew; }
        set { _isNew = value; }
    }

    public int num
    {
        get { return _num; }
        set { _num = value; }
    }

    public int serverId
    {
        get { return _serverId; }
    }

    public GoodsConfig config
    {
        get { return _config; }
    }

    /// <summary>
    /// A stack of more than one always reads as not equipped, whatever was set. With num = 3 and
    /// isEquiped set to true the getter returns false; lowering num to 1 makes the stored flag
    /// visible again.
    /// </summary>
    public bool isEquiped
    {
        get
        {
            //道具数量超过1，那么默认为没有被装备
            if (_num > 1)
                return false;
            else
                return _isEquiped;
        }
        set { _isEquiped = value; }
    }
}
