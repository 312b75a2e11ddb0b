/// <summary>
/// Reads a four-column '|' row into a record of four ints; cost comes from column 2 before costType
/// in column 3, the reverse of the order in ShopGoodsConfig.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class ShopGoodsRefreshConfig {
    public int id;
    public int shop;
    public int cost;
    public int costType;
    public ShopGoodsRefreshConfig() {
    }
    public static ShopGoodsRefreshConfig instance(string str) {
        ShopGoodsRefreshConfig _instance = new ShopGoodsRefreshConfig();

        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.shop = DataUtil.strToInt(strs[1]);
        _instance.cost = DataUtil.strToInt(strs[2]);
        _instance.costType = DataUtil.strToInt(strs[3]);

        return _instance;
    }
}
