/// <summary>
/// Builds a record from a ten-column '|'-separated row, where column 2 becomes an int array, column
/// 4 a string, and every other column a single int.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class HeroMilitaryConfig {
    public int id;
    public int lv;
    public int[] heroLevel;
    public int heroType;
    public string name;
    public int hpAdd;
    public int attAdd;
    public int defAdd;
    public int critical;
    public int needCore;
    public HeroMilitaryConfig() {
    }
    public static HeroMilitaryConfig instance(string str) {
        HeroMilitaryConfig _instance = new HeroMilitaryConfig();

        // Columns map one to one onto the fields in declaration order, so reordering the
        // assignments here changes which data column each field receives.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.lv = DataUtil.strToInt(strs[1]);
        _instance.heroLevel = DataUtil.strToIntArr(strs[2]);
        _instance.heroType = DataUtil.strToInt(strs[3]);
        _instance.name = DataUtil.strToStr(strs[4]);
        _instance.hpAdd = DataUtil.strToInt(strs[5]);
        _instance.attAdd = DataUtil.strToInt(strs[6]);
        _instance.defAdd = DataUtil.strToInt(strs[7]);
        _instance.critical = DataUtil.strToInt(strs[8]);
        _instance.needCore = DataUtil.strToInt(strs[9]);

        return _instance;
    }
}
