/// <summary>
/// Builds a gift record from a nine-column '|' row, reading name and des as strings, goods from
/// column 2 as a jagged int array, and the remaining six columns as ints.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class ShopGoodsGiftConfig {
    public int id;
    public string name;
    public int[][] goods;
    public int refresh;
    public int buyTime;
    public int buyLv;
    public string des;
    public int costType;
    public int cost;
    public ShopGoodsGiftConfig() {
    }
    public static ShopGoodsGiftConfig instance(string str) {
        ShopGoodsGiftConfig _instance = new ShopGoodsGiftConfig();

        // A row of eight pieces fails at cost, the last read, with IndexOutOfRangeException after
        // all other fields were assigned.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.name = DataUtil.strToStr(strs[1]);
        _instance.goods = DataUtil.strToIntArrs(strs[2]);
        _instance.refresh = DataUtil.strToInt(strs[3]);
        _instance.buyTime = DataUtil.strToInt(strs[4]);
        _instance.buyLv = DataUtil.strToInt(strs[5]);
        _instance.des = DataUtil.strToStr(strs[6]);
        _instance.costType = DataUtil.strToInt(strs[7]);
        _instance.cost = DataUtil.strToInt(strs[8]);

        return _instance;
    }
}
