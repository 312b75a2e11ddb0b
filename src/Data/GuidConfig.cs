/// <summary>
/// Parses a ten-column '|'-separated row into a record, with one jagged int array at column 1,
/// strings at columns 2, 7 and 8, and ints everywhere else.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class GuidConfig {
    public int id;
    public int[][] reward;
    public string name;
    public int needPre;
    public int needDungeon;
    public int needLv;
    public int lockBtn;
    public string lockUI;
    public string starUI;
    public int starCheck;
    /// <summary>
    /// Until instance assigns them, the ints stay 0 and the array and string fields stay null, so a
    /// record built with this constructor alone has no reward array.
    /// </summary>
    public GuidConfig() {
    }
    public static GuidConfig instance(string str) {
        GuidConfig _instance = new GuidConfig();

        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.reward = DataUtil.strToIntArrs(strs[1]);
        _instance.name = DataUtil.strToStr(strs[2]);
        _instance.needPre = DataUtil.strToInt(strs[3]);
        _instance.needDungeon = DataUtil.strToInt(strs[4]);
        _instance.needLv = DataUtil.strToInt(strs[5]);
        _instance.lockBtn = DataUtil.strToInt(strs[6]);
        _instance.lockUI = DataUtil.strToStr(strs[7]);
        _instance.starUI = DataUtil.strToStr(strs[8]);
        _instance.starCheck = DataUtil.strToInt(strs[9]);

        return _instance;
    }
}
