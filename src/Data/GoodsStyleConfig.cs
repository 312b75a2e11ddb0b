/// <summary>
/// Builds a record from a three-column '|' row, turning column 2 into a jagged string array;
/// columns after index 2 are ignored.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class GoodsStyleConfig {
    public int type;
    public string name;
    public string[][] smallType;
    public GoodsStyleConfig() {
    }
    public static GoodsStyleConfig instance(string str) {
        GoodsStyleConfig _instance = new GoodsStyleConfig();

        string[] strs = str.Split(new char[] { '|' });
        _instance.type = DataUtil.strToInt(strs[0]);
        _instance.name = DataUtil.strToStr(strs[1]);
        _instance.smallType = DataUtil.strToStrArrs(strs[2]);

        return _instance;
    }
}
