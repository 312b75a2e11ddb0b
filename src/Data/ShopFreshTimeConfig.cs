/// <summary>
/// Turns a two-column '|' row into a record pairing an int shop from column 0 with an int array of
/// times from column 1.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class ShopFreshTimeConfig {
    public int shop;
    public int[] times;
    public ShopFreshTimeConfig() {
    }
    public static ShopFreshTimeConfig instance(string str) {
        ShopFreshTimeConfig _instance = new ShopFreshTimeConfig();

        string[] strs = str.Split(new char[] { '|' });
        _instance.shop = DataUtil.strToInt(strs[0]);
        _instance.times = DataUtil.strToIntArr(strs[1]);

        return _instance;
    }
}
