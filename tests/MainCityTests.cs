using UnityEngine;
using Xunit;

// the main city: the HUD shows the server's values, its menu buttons open windows, the hero walks on the map
[Collection("Game")]
public class MainCityTests
{
    private const string MAIN = "UI/pre_ui_main/";
    private const string BTN = MAIN + "right/btnObjs2/btnTnObj/btn";
    private readonly StartedGame _game;

    public MainCityTests(StartedGame game)
    {
        _game = game;
    }

    // a new role in the main city, its scene loaded: the hero's head label shows
    private string NewRoleInCity(string name)
    {
        _game.LogIn();
        _game.Type(StartedGame.ROLE + "roleName", name);
        _game.Click(StartedGame.ROLE + "okBtn");
        // The head label "Lv1 name" shows only once the city scene is loaded.
        return _game.FramesUntil("uName0(Clone): Lv1 " + name);
    }

    [Fact]
    public void TheHudShowsTheServersValuesAndMenuButtonsOpenWindows()
    {
        string screen = NewRoleInCity("阿飞");
        Assert.Equal(3, GameModeController.curState);
        Assert.Contains("label  leftTop/uName: 阿飞", screen);
        Assert.Contains("label  leftTop/uLevel: 1", screen);
        Assert.Contains("label  rightTop/gold: 1000", screen);
        Assert.Contains("label  rightTop/diamand: 100", screen);
        // 60 is the value of the login answer.
        Assert.Equal(60, GameData.instance.myPlayer.lilian);
        // the NPC of config mainMap.json stands in the city with its name over its head
        Assert.Contains("label  worldClick/uName1(Clone): 武器商", screen);
        // leftTop has no button of its own.
        Assert.DoesNotContain("button " + MAIN + "leftTop\n", screen);

        _game.Click(BTN + "8");
        Assert.Contains("[window] UI/pre_ui_setting(Clone)", _game.Screen());
        _game.Click("UI/pre_ui_setting(Clone)/closeBtn");
        _game.Click(BTN + "12");
        Assert.Contains("[window] UI/pre_ui_mail(Clone)", _game.Screen());
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void TheHeroWalksToTheDungeonGateWhichOpensTheDungeonMap()
    {
        NewRoleInCity("阿龙");
        MapHero hero = MainMapControl.instance.mainPlayer;
        Transform body = hero.moveAction.transform;
        Vector3 gate = MainMapControl.instance.getDngPoint().transform.position;
        // The distance before any move; the checks below compare with it.
        float far = Vector3.Distance(body.position, gate);
        Vector3 camera = MainMapControl.instance.mainCamera.transform.position;

        // a mistake: an NPC that is not on the map; the hero stays
        MainMapControl.instance.movePlayerToNpc(99);
        // Equal to 3 decimals: the hero has not moved.
        Assert.Equal(far, Vector3.Distance(body.position, gate), 3);

        // the hang-up button sends the hero to the gate: it walks there, the camera follows
        _game.Click(BTN + "4");
        Assert.Equal(gate.z, hero.getXY().y, 3);
        float near = Vector3.Distance(body.position, gate);
        // Right after the click the hero is walking: nearer than before, yet more than 1 away.
        Assert.True(near < far && near > 1f, "walking: " + near + " of " + far);
        // The camera has moved with the hero.
        Assert.NotEqual(camera, MainMapControl.instance.mainCamera.transform.position);
        string screen = _game.FramesUntil("[window] UI/pre_ui_dungeon_map");
        // The dungeon map opens once the hero is within 0.31 of the gate.
        Assert.True(Vector3.Distance(body.position, gate) <= 0.31f);
        Assert.Contains("[window] UI/pre_ui_dungeon_map", screen);
        UIManager.instance.closeAllWindow();
    }
}
