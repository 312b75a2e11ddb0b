/// <summary>
/// Reads one '|'-separated row into a cost record: columns 1 and 2 become jagged int arrays,
/// columns 3 and 4 single ints, and column 5 a flat int array.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class GoodsDrawCostConfig {
    public int id;
    public int[][] cost1;
    public int[][] cost2;
    public int freeDelay;
    public int freeMax;
    public int[] reward;
    public GoodsDrawCostConfig() {
    }
    public static GoodsDrawCostConfig instance(string str) {
        GoodsDrawCostConfig _instance = new GoodsDrawCostConfig();

        // Six columns are required, and a shorter row throws IndexOutOfRangeException before the
        // record is returned.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.cost1 = DataUtil.strToIntArrs(strs[1]);
        _instance.cost2 = DataUtil.strToIntArrs(strs[2]);
        _instance.freeDelay = DataUtil.strToInt(strs[3]);
        _instance.freeMax = DataUtil.strToInt(strs[4]);
        _instance.reward = DataUtil.strToIntArr(strs[5]);

        return _instance;
    }
}
