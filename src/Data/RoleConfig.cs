/// <summary>
/// Builds a role record from a nineteen-column '|' row. After id, model, name and des, columns 4 to
/// 17 come in pairs of a value and its matching Grow field, from hp with hpGrow through hitSub with
/// hitSubGrow, and column 18 becomes the skills int array.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class RoleConfig {
    public int id;
    public int model;
    public string name;
    public string des;
    public int hp;
    public int hpGrow;
    public int att;
    public int attGrow;
    public int def;
    public int defGrow;
    public int crit;
    public int critGrow;
    public int critHit;
    public int critHitGrow;
    public int hitAdd;
    public int hitAddGrow;
    public int hitSub;
    public int hitSubGrow;
    public int[] skills;
    public RoleConfig() {
    }
    public static RoleConfig instance(string str) {
        RoleConfig _instance = new RoleConfig();

        // Because the pairs alternate, a row that drops one column shifts every later value onto
        // the wrong field, for example hpGrow's data landing in att. The final skills read then
        // fails with IndexOutOfRangeException.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.model = DataUtil.strToInt(strs[1]);
        _instance.name = DataUtil.strToStr(strs[2]);
        _instance.des = DataUtil.strToStr(strs[3]);
        _instance.hp = DataUtil.strToInt(strs[4]);
        _instance.hpGrow = DataUtil.strToInt(strs[5]);
        _instance.att = DataUtil.strToInt(strs[6]);
        _instance.attGrow = DataUtil.strToInt(strs[7]);
        _instance.def = DataUtil.strToInt(strs[8]);
        _instance.defGrow = DataUtil.strToInt(strs[9]);
        _instance.crit = DataUtil.strToInt(strs[10]);
        _instance.critGrow = DataUtil.strToInt(strs[11]);
        _instance.critHit = DataUtil.strToInt(strs[12]);
        _instance.critHitGrow = DataUtil.strToInt(strs[13]);
        _instance.hitAdd = DataUtil.strToInt(strs[14]);
        _instance.hitAddGrow = DataUtil.strToInt(strs[15]);
        _instance.hitSub = DataUtil.strToInt(strs[16]);
        _instance.hitSubGrow = DataUtil.strToInt(strs[17]);
        _instance.skills = DataUtil.strToIntArr(strs[18]);

        return _instance;
    }
}
