using Xunit;

// equip a weapon (WeaponMenu, WeaponEquip), from a hero's detail of the team (`openui pre_ui_hero_team`, HeroDetail):
// the hero's weapon icon opens its menu; taking the side gun off empties the hero's slot (the team list shows its add
// button), which opens the free guns of that kind; equipping one gives it to the hero (HeroData.setEqipID, as
// WeaponEquipSelect does): 307 {gun_id} would change the role's gun
[Collection("Game")]
public class WeaponEquipTests
{
    private const string TEAM = "UI/pre_ui_hero_team(Clone)";
    private const string DETAIL = "UI/pre_ui_hero_detail(Clone)/heroMes/";
    private const string EQUIP = "UI/pre_ui_weapon_equip(Clone)";
    private readonly StartedGame _game;

    public WeaponEquipTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void TakeAHerosSideGunOffAndEquipAFreeGun()
    {
        WeaponWays.OpenUI(_game, "换枪", "pre_ui_hero_team");
        // #2 in the team list is 艾琳
        _game.Click(TEAM + "/heroView/Grid/gridPre(Clone)#2");
        // weapon1 is the side gun's slot
        _game.Click(DETAIL + "weapon1");
        string s = WeaponWays.Window(_game, "UI/pre_ui_weapon_menu(Clone)");
        Assert.Contains("label  weaponIcon/name: 双持冲锋枪", s);

        // off: 艾琳's side slot is empty, in her detail and in the team list
        _game.Click("UI/pre_ui_weapon_menu(Clone)/dropBtn");
        Assert.Contains("button " + DETAIL + "heroWeaponAdd1", _game.Screen());
        // the emptied slot shows its add button both in the detail and in the team list
        Assert.Contains("button " + TEAM + "/heroView/Grid/gridPre(Clone)#2/heroWeaponAdd1", _game.Screen());

        // a mistake: equip with no gun picked: the window closes, nothing is sent
        _game.Click(DETAIL + "heroWeaponAdd1");
        s = WeaponWays.Window(_game, EQUIP);
        Assert.Contains("label  weaponPanel/myGuns/weaponIcon(Clone)/name: 双持冲锋枪", s);
        // with no gun picked, equipping only closes the window
        _game.Click(EQUIP + "/equipBtn");
        Assert.DoesNotContain("[window] " + EQUIP, _game.Screen());
        // no gun change was sent: the role's gun stays 1101
        Assert.Equal(1101, GameData.instance.myPlayer.role.weapons[0].config.id);

        // the free side gun picked and equipped: 艾琳 holds it again, with her power; the role's gun stays
        _game.Click(DETAIL + "heroWeaponAdd1");
        _game.Click(EQUIP + "/weaponPanel/myGuns/weaponIcon(Clone)");
        _game.Click(EQUIP + "/equipBtn");
        s = _game.Screen();
        Assert.Contains("label  heroMes/weapon1/name: 双持冲锋枪", s);
        // 436 is 艾琳's power with the side gun back in her hand
        Assert.Contains("label  heroMes/fightPower: 436", s);
        Assert.Equal(1101, GameData.instance.myPlayer.role.weapons[0].config.id);
        WeaponWays.Done(_game);
    }

    // the guns free to equip (PlayerData.getWeaponDataByType): those of the kind that no hero holds
    [Fact]
    public void TheFreeGunsAreThoseOfTheKindThatNoHeroHolds()
    {
        _game.NewRoleGuideDone("空枪");
        PlayerData player = GameData.instance.myPlayer;
        // at first the one gun of kind 2 (2101) is held by a hero, so none is free
        Assert.Empty(player.getWeaponDataByType(2));
        HeroData hero = player.getWeaponEquiper(2101);
        // slot 2 is set to 0, which takes 2101 off the hero
        hero.setEqipID(2, 0);
        Assert.Null(player.getWeaponEquiper(2101));
        WeaponData free = Assert.Single(player.getWeaponDataByType(2));
        Assert.Equal(2101, free.serverID);
        // kind 1 has no free gun either way
        Assert.Empty(player.getWeaponDataByType(1));
        // 2101 is put back, so the shared game is left as it was found
        hero.setEqipID(2, 2101);
        Assert.Empty(player.getWeaponDataByType(2));
        WeaponWays.Done(_game);
    }
}
