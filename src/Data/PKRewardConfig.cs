/// <summary>
/// Reads a six-column '|'-separated row into a record: columns 0 to 4 become single ints and column
/// 5 a jagged int array.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class PKRewardConfig {
    public int lv;
    public int type;
    public int diamond;
    public int honor;
    public int gold;
    public int[][] reward;
    public PKRewardConfig() {
    }
    public static PKRewardConfig instance(string str) {
        PKRewardConfig _instance = new PKRewardConfig();

        // For "2|1|a|b|c|d", lv comes from "2", type from "1" and reward from "d".
        string[] strs = str.Split(new char[] { '|' });
        _instance.lv = DataUtil.strToInt(strs[0]);
        _instance.type = DataUtil.strToInt(strs[1]);
        _instance.diamond = DataUtil.strToInt(strs[2]);
        _instance.honor = DataUtil.strToInt(strs[3]);
        _instance.gold = DataUtil.strToInt(strs[4]);
        _instance.reward = DataUtil.strToIntArrs(strs[5]);

        return _instance;
    }
}
