/// <summary>
/// Turns a six-column '|' row into a record with ints at columns 0 to 2 and 4, a jagged int array
/// of rewards at column 3, and a string at column 5.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class OfferRewardConfig {
    public int id;
    public int lv;
    public int limitLv;
    public int[][] rewards;
    public int dungeonId;
    public string desc;
    public OfferRewardConfig() {
    }
    public static OfferRewardConfig instance(string str) {
        OfferRewardConfig _instance = new OfferRewardConfig();

        // Pieces past index 5 are never read.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.lv = DataUtil.strToInt(strs[1]);
        _instance.limitLv = DataUtil.strToInt(strs[2]);
        _instance.rewards = DataUtil.strToIntArrs(strs[3]);
        _instance.dungeonId = DataUtil.strToInt(strs[4]);
        _instance.desc = DataUtil.strToStr(strs[5]);

        return _instance;
    }
}
