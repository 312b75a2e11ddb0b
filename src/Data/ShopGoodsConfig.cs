/// <summary>
/// Parses an eleven-column '|'-separated row into a shop item record, reading every column as a
/// single int.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class ShopGoodsConfig {
    public int id;
    public int shop;
    public int goodsType;
    public int type;
    public int goods;
    public int num;
    public int costType;
    public int cost;
    public int lv;
    /// <summary>
    /// number and num are separate fields, read from columns 9 and 5.
    /// </summary>
    public int number;
    public int oldCost;
    public ShopGoodsConfig() {
    }
    public static ShopGoodsConfig instance(string str) {
        ShopGoodsConfig _instance = new ShopGoodsConfig();

        // With only ints, column order is the sole guard. For example, swapping the cost and
        // oldCost data columns, 7 and 10, produces a record with those values exchanged and no
        // error.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.shop = DataUtil.strToInt(strs[1]);
        _instance.goodsType = DataUtil.strToInt(strs[2]);
        _instance.type = DataUtil.strToInt(strs[3]);
        _instance.goods = DataUtil.strToInt(strs[4]);
        _instance.num = DataUtil.strToInt(strs[5]);
        _instance.costType = DataUtil.strToInt(strs[6]);
        _instance.cost = DataUtil.strToInt(strs[7]);
        _instance.lv = DataUtil.strToInt(strs[8]);
        _instance.number = DataUtil.strToInt(strs[9]);
        _instance.oldCost = DataUtil.strToInt(strs[10]);

        return _instance;
    }
}
