/// <summary>
/// Parses one '|'-separated row of twelve columns into a record, with instance mapping columns 0 to
/// 11 by position. Text columns go through strToStr, numeric ones through strToInt, and the last
/// column becomes a jagged int array.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class DiamondAddConfig {
    public int id;
    public int type;
    public string name;
    public int icon;
    public string des1;
    public string des2;
    public int addFirst;
    public int add;
    public int addPer;
    public int addPerTime;
    public int cost;
    public int[][] rewardPer;
    public DiamondAddConfig() {
    }
    public static DiamondAddConfig instance(string str) {
        DiamondAddConfig _instance = new DiamondAddConfig();

        // Split consumes every '|', so no column can contain one, and any inner separators that
        // rewardPer uses must be other characters.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.type = DataUtil.strToInt(strs[1]);
        _instance.name = DataUtil.strToStr(strs[2]);
        _instance.icon = DataUtil.strToInt(strs[3]);
        _instance.des1 = DataUtil.strToStr(strs[4]);
        _instance.des2 = DataUtil.strToStr(strs[5]);
        _instance.addFirst = DataUtil.strToInt(strs[6]);
        _instance.add = DataUtil.strToInt(strs[7]);
        _instance.addPer = DataUtil.strToInt(strs[8]);
        _instance.addPerTime = DataUtil.strToInt(strs[9]);
        _instance.cost = DataUtil.strToInt(strs[10]);
        _instance.rewardPer = DataUtil.strToIntArrs(strs[11]);

        return _instance;
    }
}
