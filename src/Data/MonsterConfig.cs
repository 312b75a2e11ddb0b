/// <summary>
/// Parses a 32-column '|'-separated row into a monster record by fixed index. Text goes to name,
/// model, desc and attEff; columns 15, 16, 23 and 24 are floats; actions and skill are flat int
/// arrays, and antiInterrupt and wild are jagged ones; all remaining columns are single ints.
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class MonsterConfig {
    public int id;
    public string name;
    /// <summary>
    /// model is kept as a string from column 2, while icon in column 3 is read as an int.
    /// </summary>
    public string model;
    public int icon;
    public string desc;
    public int colorID;
    public int isMoveable;
    public int race;
    public int type;
    public int lv;
    public int hp;
    public int attack;
    public int defence;
    public int crticalRate;
    public int melee;
    public float attackDistance;
    public float attackInterval;
    public string attEff;
    public int[] actions;
    public int[] skill;
    /// <summary>
    /// antiInterrupt and wild each hold one column's text after it passes through strToIntArrs, so
    /// any inner separators in those cells cannot be '|'.
    /// </summary>
    public int[][] antiInterrupt;
    public int[][] wild;
    /// <summary>
    /// scanRange is read with strToInt, so it is an int even though attackDistance nearby is a
    /// float.
    /// </summary>
    public int scanRange;
    public float moveSpeed;
    public float scale;
    public int appearWay;
    public int isHero;
    public int weapon;
    public int bulletID;
    public int crystalType;
    public int bossAI;
    public int sceneDrop;
    public MonsterConfig() {
    }
    public static MonsterConfig instance(string str) {
        MonsterConfig _instance = new MonsterConfig();

        // The highest index used is 31, so a row that splits into fewer than 32 pieces throws
        // IndexOutOfRangeException and no record is returned.
        string[] strs = str.Split(new char[] { '|' });
        _instance.id = DataUtil.strToInt(strs[0]);
        _instance.name = DataUtil.strToStr(strs[1]);
        _instance.model = DataUtil.strToStr(strs[2]);
        _instance.icon = DataUtil.strToInt(strs[3]);
        _instance.desc = DataUtil.strToStr(strs[4]);
        _instance.colorID = DataUtil.strToInt(strs[5]);
        _instance.isMoveable = DataUtil.strToInt(strs[6]);
        _instance.race = DataUtil.strToInt(strs[7]);
        _instance.type = DataUtil.strToInt(strs[8]);
        _instance.lv = DataUtil.strToInt(strs[9]);
        _instance.hp = DataUtil.strToInt(strs[10]);
        _instance.attack = DataUtil.strToInt(strs[11]);
        _instance.defence = DataUtil.strToInt(strs[12]);
        _instance.crticalRate = DataUtil.strToInt(strs[13]);
        _instance.melee = DataUtil.strToInt(strs[14]);
        _instance.attackDistance = DataUtil.strToFloat(strs[15]);
        _instance.attackInterval = DataUtil.strToFloat(strs[16]);
        _instance.attEff = DataUtil.strToStr(strs[17]);
        _instance.actions = DataUtil.strToIntArr(strs[18]);
        _instance.skill = DataUtil.strToIntArr(strs[19]);
        _instance.antiInterrupt = DataUtil.strToIntArrs(strs[20]);
        _instance.wild = DataUtil.strToIntArrs(strs[21]);
        _instance.scanRange = DataUtil.strToInt(strs[22]);
        _instance.moveSpeed = DataUtil.strToFloat(strs[23]);
        _instance.scale = DataUtil.strToFloat(strs[24]);
        _instance.appearWay = DataUtil.strToInt(strs[25]);
        _instance.isHero = DataUtil.strToInt(strs[26]);
        _instance.weapon = DataUtil.strToInt(strs[27]);
        _instance.bulletID = DataUtil.strToInt(strs[28]);
        _instance.crystalType = DataUtil.strToInt(strs[29]);
        _instance.bossAI = DataUtil.strToInt(strs[30]);
        _instance.sceneDrop = DataUtil.strToInt(strs[31]);

        return _instance;
    }
}
