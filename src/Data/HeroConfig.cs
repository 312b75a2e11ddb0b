/// <summary>
/// Parses a 37-column '|'-separated row into a hero record, reading columns 0 through 36 in field
/// order. Most columns are single ints; columns 3 to 5 are strings, column 26 is the only float,
/// columns 19, 20 and 22 are flat int arrays, and column 36 is a jagged int array.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class HeroConfig {
    public int id;
    public int heroID;
    public int icon;
    public string name;
    public string desc;
    public string descType;
    public int star;
    public int type;
    public int quality;
    public int main_weapon;
    public int assist_weapon;
    public int constitution;
    public int conUp;
    public int power;
    public int powUp;
    public int defend;
    public int defendUp;
    public int agile;
    public int agiUp;
    /// <summary>
    /// activeSkill and passiveSkill come from columns 19 and 20 as separate arrays, so their
    /// lengths are independent.
    /// </summary>
    public int[] activeSkill;
    public int[] passiveSkill;
    /// <summary>
    /// fragmentId is a single int from column 21, while fragmentNum from column 22 is an array.
    /// </summary>
    public int fragmentId;
    public int[] fragmentNum;
    public int model;
    public int heroNext;
    public int jAi;
    public float cdTime;
    public int gayID;
    public int hpAdd;
    public int defAdd;
    public int attAdd;
    public int critical;
    public int aHpAdd;
    public int aDefAdd;
    public int aAttAdd;
    public int aCritAdd;
    public int[][] militaryGoods;
    public HeroConfig() {
    }
    public static HeroConfig instance(string str) {
        HeroConfig _instance = new HeroConfig();

        // The column order is fixed by the assignments below, so inserting a column in the data
        // shifts every later field. A row with only 36 pieces throws IndexOutOfRangeException at
        // militaryGoods, after all earlier fields were set on a record that is then discarded.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.heroID = DataUtil.strToInt(strs[1]);
        _instance.icon = DataUtil.strToInt(strs[2]);
        _instance.name = DataUtil.strToStr(strs[3]);
        _instance.desc = DataUtil.strToStr(strs[4]);
        _instance.descType = DataUtil.strToStr(strs[5]);
        _instance.star = DataUtil.strToInt(strs[6]);
        _instance.type = DataUtil.strToInt(strs[7]);
        _instance.quality = DataUtil.strToInt(strs[8]);
        _instance.main_weapon = DataUtil.strToInt(strs[9]);
        _instance.assist_weapon = DataUtil.strToInt(strs[10]);
        _instance.constitution = DataUtil.strToInt(strs[11]);
        _instance.conUp = DataUtil.strToInt(strs[12]);
        _instance.power = DataUtil.strToInt(strs[13]);
        _instance.powUp = DataUtil.strToInt(strs[14]);
        _instance.defend = DataUtil.strToInt(strs[15]);
        _instance.defendUp = DataUtil.strToInt(strs[16]);
        _instance.agile = DataUtil.strToInt(strs[17]);
        _instance.agiUp = DataUtil.strToInt(strs[18]);
        _instance.activeSkill = DataUtil.strToIntArr(strs[19]);
        _instance.passiveSkill = DataUtil.strToIntArr(strs[20]);
        _instance.fragmentId = DataUtil.strToInt(strs[21]);
        _instance.fragmentNum = DataUtil.strToIntArr(strs[22]);
        _instance.model = DataUtil.strToInt(strs[23]);
        _instance.heroNext = DataUtil.strToInt(strs[24]);
        _instance.jAi = DataUtil.strToInt(strs[25]);
        // cdTime is parsed with strToFloat, unlike the neighbouring int columns 25 and 27.
        _instance.cdTime = DataUtil.strToFloat(strs[26]);
        _instance.gayID = DataUtil.strToInt(strs[27]);
        _instance.hpAdd = DataUtil.strToInt(strs[28]);
        _instance.defAdd = DataUtil.strToInt(strs[29]);
        _instance.attAdd = DataUtil.strToInt(strs[30]);
        _instance.critical = DataUtil.strToInt(strs[31]);
        _instance.aHpAdd = DataUtil.strToInt(strs[32]);
        _instance.aDefAdd = DataUtil.strToInt(strs[33]);
        _instance.aAttAdd = DataUtil.strToInt(strs[34]);
        _instance.aCritAdd = DataUtil.strToInt(strs[35]);
        _instance.militaryGoods = DataUtil.strToIntArrs(strs[36]);

        return _instance;
    }
}
