/// <summary>
/// Parses a ten-column '|'-separated row into a title record, reading name from column 1 and gotMes
/// from column 9 as strings, and the seven stat columns between them as ints.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class RoleTitleConfig {
    public int id;
    public string name;
    public int hp;
    public int att;
    public int def;
    public int crit;
    public int critHit;
    public int hitAdd;
    public int hitSub;
    public string gotMes;
    /// <summary>
    /// The empty constructor leaves every int at 0 and both strings null; instance fills them.
    /// </summary>
    public RoleTitleConfig() {
    }
    public static RoleTitleConfig instance(string str) {
        RoleTitleConfig _instance = new RoleTitleConfig();

        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.name = DataUtil.strToStr(strs[1]);
        _instance.hp = DataUtil.strToInt(strs[2]);
        _instance.att = DataUtil.strToInt(strs[3]);
        _instance.def = DataUtil.strToInt(strs[4]);
        _instance.crit = DataUtil.strToInt(strs[5]);
        _instance.critHit = DataUtil.strToInt(strs[6]);
        _instance.hitAdd = DataUtil.strToInt(strs[7]);
        _instance.hitSub = DataUtil.strToInt(strs[8]);
        _instance.gotMes = DataUtil.strToStr(strs[9]);

        return _instance;
    }
}
