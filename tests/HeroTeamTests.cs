using Xunit;

// set the fight team (the hero list HeroMainSubReadyUI): a hero's down and up buttons empty and fill the fight
// places, closing the list sends them (137 -> 138); a place opens at player level 0, 10, 15, 20. The league's team
// (HeroTeam) shows the places; a hero dragged into one is set there and sent
[Collection("Game")]
public class HeroTeamTests
{
    private const string BTN28 = "UI/pre_ui_main/right/btnObjs2/btnTnObj/btn28";
    private const string LIST = "UI/pre_ui_hero_main(Clone)/fObj/";
    /// <summary>
    /// The game is shared by the "Game" collection, whose tests run one after another.
    /// </summary>
    private readonly StartedGame _game;

    public HeroTeamTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void AtLevel1TheUpButtonTakesTheOnlyOpenPlaceAndTheServerKeepsIt()
    {
        _game.NewRoleGuideDone("阿队");
        _game.Click(BTN28);
        // 艾琳 down: her place 1 is empty, the list offers her up button
        _game.Click(LIST + "heroView/grid/icon1001/downBtn");
        string s = _game.Screen();
        Assert.DoesNotContain("heroReadyFight1/heroMes/heroName", s);
        Assert.Contains("button " + LIST + "heroView/grid/icon1001/upBtn", s);
        // up again: place 1 opens only at level 10, so she takes place 0 and 李察 leaves the team
        _game.Click(LIST + "heroView/grid/icon1001/upBtn");
        s = _game.Screen();
        Assert.Contains("label  fObj/heroReadyFight0/heroMes/heroName: 艾琳", s);
        // 李察 is offered up again, so he is out of the team.
        Assert.Contains("button " + LIST + "heroView/grid/icon1000/upBtn", s);

        // closed, the places go to the server and come back; the list opens with 艾琳 first, in place 0
        _game.Click("UI/pre_ui_hero_main(Clone)/closeBtn");
        _game.FramesUntil("[window] UI/pre_ui_main\n");
        // A few frames for the server's answer (138) after the list closes.
        _game.player.Frames(5);
        // 102 is 艾琳 in place 0; 0 means no second hero.
        Assert.Equal(102, GameData.instance.myPlayer.curFightHeroID);
        Assert.Equal(0, GameData.instance.myPlayer.curFightHeroID2);
        _game.Click(BTN28);
        s = _game.Screen();
        Assert.Contains("label  fObj/heroReadyFight0/heroMes/heroName: 艾琳", s);
        // The list puts the team first, so 艾琳 takes the first icon.
        Assert.Contains("label  fObj/heroView/grid/icon1000/heroName: 艾琳", s);
        Assert.Contains("button " + LIST + "heroView/grid/icon1001/upBtn", s);
        UIManager.instance.closeAllWindow();

        const string TEAM = "UI/pre_ui_hero_team(Clone)/";
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn0");
        _game.Click("UI/pre_ui_hero_league(Clone)/heroManager");
        Assert.Contains("label  heroReadyFight0/heroMes/heroName: 艾琳", _game.Screen());
        _game.player.Run("drag " + TEAM + "heroView/Grid/gridPre(Clone)#1 " + TEAM + "heroReadyFight1");
        Assert.Contains("label  heroReadyFight1/heroMes/heroName: 李察", _game.Screen());
        // 101 is 李察, set by the drag itself with no frames waited.
        Assert.Equal(101, GameData.instance.myPlayer.curFightHeroID2);
        // a mistake: the first place emptied
        _game.player.Run("drag " + TEAM + "heroReadyFight0 " + TEAM + "heroReadyFight2");
        Assert.Contains("mes: 首位英雄不能为空", _game.FramesUntil("首位英雄不能为空"));
        Assert.Equal(102, GameData.instance.myPlayer.curFightHeroID);
        _game.Click("UI/pre_ui_message_box(Clone)/btn0");
        UIManager.instance.closeAllWindow();
        // the tests after find an ordinary new role in the city
        _game.NewRoleGuideDone("阿飞");
    }

    [Fact]
    public void AtLevel10TheUpButtonTakesTheFirstEmptyOpenPlace()
    {
        // At level 10 place 1 is open, so 艾琳 fills it and 李察 keeps place 0.
        _game.NewRoleGuideDone("教官");
        _game.Click(BTN28);
        _game.Click(LIST + "heroView/grid/icon1001/downBtn");
        _game.Click(LIST + "heroView/grid/icon1001/upBtn");
        string s = _game.Screen();
        Assert.Contains("label  fObj/heroReadyFight0/heroMes/heroName: 李察", s);
        Assert.Contains("label  fObj/heroReadyFight1/heroMes/heroName: 艾琳", s);
        UIManager.instance.closeAllWindow();
        // the tests after find an ordinary new role in the city
        _game.NewRoleGuideDone("阿飞");
    }
}
