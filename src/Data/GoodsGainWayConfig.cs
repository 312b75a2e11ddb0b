/// <summary>
/// Maps a six-column '|' row to a record whose column 2 becomes a string array through strToStrArr,
/// while the other text columns stay single strings.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class GoodsGainWayConfig {
    public int id;
    public string uiName;
    public string[] uiCode;
    public string desc;
    public int limitLv;
    public int limitGuid;
    public GoodsGainWayConfig() {
    }
    public static GoodsGainWayConfig instance(string str) {
        GoodsGainWayConfig _instance = new GoodsGainWayConfig();

        // No trimming is done here, so spaces around a '|' reach the DataUtil converters
        // unchanged.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.uiName = DataUtil.strToStr(strs[1]);
        _instance.uiCode = DataUtil.strToStrArr(strs[2]);
        _instance.desc = DataUtil.strToStr(strs[3]);
        _instance.limitLv = DataUtil.strToInt(strs[4]);
        _instance.limitGuid = DataUtil.strToInt(strs[5]);

        return _instance;
    }
}
