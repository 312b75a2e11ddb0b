/// <summary>
/// Turns one seventeen-column '|' row into a step record. It mixes ints, strings, a string array, a
/// jagged string array, a jagged float array and a flat float array, each read from a fixed column
/// index.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class GuidStepConfig {
    public int gid;
    public int idx;
    public int type;
    public int tipIdx;
    public int tipBind;
    public int shield;
    public string path;
    public string openUI;
    public int isMainUI;
    public string pName;
    public string[] pValue;
    public string[][] dialog;
    public string eventName;
    public float[][] monsters;
    public float[] range;
    public int sendFinish;
    public string forceFinishEvent;
    public GuidStepConfig() {
    }
    public static GuidStepConfig instance(string str) {
        GuidStepConfig _instance = new GuidStepConfig();

        // The highest index read is 16, so a row must split into at least seventeen pieces. An
        // empty trailing field, as in "...|0|", still counts as a piece because Split keeps empty
        // entries by default.
        string[] strs = str.Split(new char[] { '|' });
        _instance.gid = DataUtil.strToInt(strs[0]);
        _instance.idx = DataUtil.strToInt(strs[1]);
        _instance.type = DataUtil.strToInt(strs[2]);
        _instance.tipIdx = DataUtil.strToInt(strs[3]);
        _instance.tipBind = DataUtil.strToInt(strs[4]);
        _instance.shield = DataUtil.strToInt(strs[5]);
        _instance.path = DataUtil.strToStr(strs[6]);
        _instance.openUI = DataUtil.strToStr(strs[7]);
        _instance.isMainUI = DataUtil.strToInt(strs[8]);
        _instance.pName = DataUtil.strToStr(strs[9]);
        _instance.pValue = DataUtil.strToStrArr(strs[10]);
        _instance.dialog = DataUtil.strToStrArrs(strs[11]);
        _instance.eventName = DataUtil.strToStr(strs[12]);
        _instance.monsters = DataUtil.strToFloatArrs(strs[13]);
        _instance.range = DataUtil.strToFloatArr(strs[14]);
        _instance.sendFinish = DataUtil.strToInt(strs[15]);
        _instance.forceFinishEvent = DataUtil.strToStr(strs[16]);

        return _instance;
    }
}
