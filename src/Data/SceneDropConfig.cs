/// <summary>
/// Builds a record from an eight-column '|' row, reading name, model and effect as strings and the
/// other five columns as ints.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class SceneDropConfig {
    public int id;
    public string name;
    public string model;
    public int effectRate;
    public int hpAddType;
    public int hpAddNum;
    public int buff;
    public string effect;
    public SceneDropConfig() {
    }
    public static SceneDropConfig instance(string str) {
        SceneDropConfig _instance = new SceneDropConfig();

        // Columns are read only by index, so a row with more than eight pieces parses without
        // error and the extra pieces are dropped.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.name = DataUtil.strToStr(strs[1]);
        _instance.model = DataUtil.strToStr(strs[2]);
        _instance.effectRate = DataUtil.strToInt(strs[3]);
        _instance.hpAddType = DataUtil.strToInt(strs[4]);
        _instance.hpAddNum = DataUtil.strToInt(strs[5]);
        _instance.buff = DataUtil.strToInt(strs[6]);
        _instance.effect = DataUtil.strToStr(strs[7]);

        return _instance;
    }
}
