/// <summary>
/// Builds one AI settings record from a single '|'-separated text row, assigning the eight columns
/// in order to the public fields through DataUtil converters. Of the float columns, only
/// roundMoveRadio is a single value; the others become arrays.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class AIConfig {
    public int id;
    public int[][] skillCastHp;
    public float[] enemyRange;
    public float[] roundMoveDelay;
    public float roundMoveRadio;
    public float[] roundMoveTime;
    public float[] roundStadyTime;
    public float[] skillDelay;
    public AIConfig() {
    }
    public static AIConfig instance(string str) {
        AIConfig _instance = new AIConfig();

        // A row with fewer than eight columns throws IndexOutOfRangeException at the first missing
        // index, and any extra columns are ignored.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.skillCastHp = DataUtil.strToIntArrs(strs[1]);
        _instance.enemyRange = DataUtil.strToFloatArr(strs[2]);
        _instance.roundMoveDelay = DataUtil.strToFloatArr(strs[3]);
        _instance.roundMoveRadio = DataUtil.strToFloat(strs[4]);
        _instance.roundMoveTime = DataUtil.strToFloatArr(strs[5]);
        _instance.roundStadyTime = DataUtil.strToFloatArr(strs[6]);
        _instance.skillDelay = DataUtil.strToFloatArr(strs[7]);

        return _instance;
    }
}
