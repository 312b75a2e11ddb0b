/// <summary>
/// Holds seven private ints and an int array; the empty constructor leaves them zero and null.
/// </summary>
public class FYPaoData
{
    private int id;
    private int baseId;
    private int lv;
    private int grow;
    private int hp;
    private int att;
    private int def;
    private int[] slills;


    public FYPaoData()
    {
    }
}
