/// <summary>
/// Parses a six-column '|' row into a star level record, where icon and bgIcon stay strings and lv,
/// nextExp, grow and openLevel are ints.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class equipmentStarConfig {
    public int lv;
    public string icon;
    public string bgIcon;
    public int nextExp;
    public int grow;
    public int openLevel;
    public equipmentStarConfig() {
    }
    public static equipmentStarConfig instance(string str) {
        equipmentStarConfig _instance = new equipmentStarConfig();

        // For "1|a|b|100|5|10", nextExp comes from "100", grow from "5" and openLevel from "10".
        string[] strs = str.Split(new char[] { '|' });
        _instance.lv = DataUtil.strToInt(strs[0]);
        _instance.icon = DataUtil.strToStr(strs[1]);
        _instance.bgIcon = DataUtil.strToStr(strs[2]);
        _instance.nextExp = DataUtil.strToInt(strs[3]);
        _instance.grow = DataUtil.strToInt(strs[4]);
        _instance.openLevel = DataUtil.strToInt(strs[5]);

        return _instance;
    }
}
