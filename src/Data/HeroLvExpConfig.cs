/// <summary>
/// Reads a two-column '|' row into a level record; for "5|1200", strs[0] is "5" for lv and strs[1]
/// is "1200" for nextExp.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class HeroLvExpConfig {
    public int lv;
    public int nextExp;
    public HeroLvExpConfig() {
    }
    public static HeroLvExpConfig instance(string str) {
        HeroLvExpConfig _instance = new HeroLvExpConfig();

        string[] strs = str.Split(new char[] { '|' });
        _instance.lv = DataUtil.strToInt(strs[0]);
        _instance.nextExp = DataUtil.strToInt(strs[1]);

        return _instance;
    }
}
