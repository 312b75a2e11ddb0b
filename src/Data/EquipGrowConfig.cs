/// <summary>
/// Turns a four-column '|' row into a record keyed by goodsId, reading hp and def as ints and crit
/// as a float.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class EquipGrowConfig {
    public int goodsId;
    public int hp;
    public int def;
    public float crit;
    public EquipGrowConfig() {
    }
    public static EquipGrowConfig instance(string str) {
        EquipGrowConfig _instance = new EquipGrowConfig();

        // For example, "3|a|b|c" yields strs of length 4, and column 3 goes to crit.
        string[] strs = str.Split(new char[] { '|' });
        _instance.goodsId = DataUtil.strToInt(strs[0]);
        _instance.hp = DataUtil.strToInt(strs[1]);
        _instance.def = DataUtil.strToInt(strs[2]);
        _instance.crit = DataUtil.strToFloat(strs[3]);

        return _instance;
    }
}
