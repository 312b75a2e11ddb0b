/// <summary>
/// Builds a record from a two-column '|' row, with an int lv from column 0 and a jagged int array
/// material from column 1. A row without any '|' splits into one piece, so reading strs[1] throws
/// IndexOutOfRangeException.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class equipmentStrengthenConfig {
    public int lv;
    public int[][] material;
    public equipmentStrengthenConfig() {
    }
    public static equipmentStrengthenConfig instance(string str) {
        equipmentStrengthenConfig _instance = new equipmentStrengthenConfig();

        string[] strs = str.Split(new char[] { '|' });
        _instance.lv = DataUtil.strToInt(strs[0]);
        _instance.material = DataUtil.strToIntArrs(strs[1]);

        return _instance;
    }
}
