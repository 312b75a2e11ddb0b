/// <summary>
/// Turns a two-column '|'-separated row into a record with an int type and a jagged int array
/// valueUp; extra columns are ignored.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class VariationConfig {
    public int type;
    public int[][] valueUp;
    public VariationConfig() {
    }
    public static VariationConfig instance(string str) {
        VariationConfig _instance = new VariationConfig();

        string[] strs = str.Split(new char[] { '|' });
        _instance.type = DataUtil.strToInt(strs[0]);
        _instance.valueUp = DataUtil.strToIntArrs(strs[1]);

        return _instance;
    }
}
