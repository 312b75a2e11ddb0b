using Xunit;

// J26 the weapon map (WeaponMapUI, `openui pre_ui_weapon_map`): the got page with the gun chips 40001..40003 of the bag,
// the all page with the player's guns (the login's 302), a gun's detail with its power factor
[Collection("Game")]
public class WeaponMapTests
{
    private const string WIN = "UI/pre_ui_weapon_map(Clone)";
    private const string HAVE = "right/content2/weaponsAll/table/have/haveguns(Clone)";
    private readonly StartedGame _game;

    public WeaponMapTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void J26_TheMapShowsThePlayersGunsAndOnesDetail()
    {
        WeaponWays.OpenUI(_game, "枪谱", "pre_ui_weapon_map");
        string s = WeaponWays.Window(_game, WIN);
        Assert.Contains("toggle " + WIN + "/right/tabs/tab0: on", s);
        Assert.Contains("label  right/content1/gold1/chip: 0", s);
        Assert.DoesNotContain("left/details", s);

        // all the guns: the four of the login, the first one's detail
        _game.Click(WIN + "/right/tabs/tab1");
        s = _game.FramesUntil("left/details/name");
        s = WeaponWays.Window(_game, WIN);
        Assert.Contains("toggle " + WIN + "/right/tabs/tab0: off", s);
        Assert.Contains("label  " + HAVE + "#1/name: 沙漠之鹰", s);
        Assert.Contains("label  " + HAVE + "#4/name: 双持冲锋枪", s);
        Assert.Contains("label  left/details/name: 沙漠之鹰", s);
        Assert.Contains("label  left/details/power: 100%", s);

        // another gun's detail
        _game.Click(WIN + "/" + HAVE + "#4");
        s = _game.FramesUntil("left/details/name: 双持冲锋枪");
        Assert.Contains("label  left/details/name: 双持冲锋枪", s);
        Assert.Contains("label  left/details/att: 75", s);
        WeaponWays.Done(_game);
    }
}
