using UnityEngine;
using Xunit;

// a weapon's stars (WeaponUpStar), from the weapon list (WeaponUI, the weapon lottery's strengthen button): the
// list by type tab, a gun picked, its star window with the bag's forge materials (GoodsConfig.addForgeExp > 0: 30001)
// put into its places and taken out again, then used up by the star button (1000 gold an exp, from the 30000 of the
// role 会长), which gives the gun their exp and shows the result box; a hero's weapon menu stars the player's gun he holds
[Collection("Game")]
public class WeaponUpStarTests
{
    private const string LIST = "UI/pre_ui_weapon_ui(Clone)";
    private const string STAR = "UI/pre_ui_weapon_up_star(Clone)";
    private readonly StartedGame _game;

    public WeaponUpStarTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void AGunsStarWindowShowsItsMaterialsAndNeedsOne()
    {
        WeaponWays.OpenUI(_game, "会长", "pre_ui_weapon_lottery");
        _game.Click("UI/pre_ui_weapon_lottery(Clone)/qianghua");
        string s = WeaponWays.Window(_game, LIST);
        Assert.Contains("label  view/Grid/preGrid(Clone)#4/name: 双持冲锋枪", s);

        // two hands guns: only the M4; picked, it shows on the left
        _game.Click(LIST + "/tab2");
        s = WeaponWays.Window(_game, LIST);
        Assert.Contains("label  view/Grid/preGrid(Clone)/name: M4突击步枪", s);
        Assert.DoesNotContain("preGrid(Clone)#2", s);
        _game.Click(LIST + "/view/Grid/preGrid(Clone)");
        Assert.Contains("label  left/weaponIcon/name: M4突击步枪", WeaponWays.Window(_game, LIST));

        // its star window: the gun, the 10 parts 30001 of the bag (none put in), the cost 0
        _game.Click(LIST + "/left/starBtn");
        s = WeaponWays.Window(_game, STAR);
        Assert.Contains("label  weaponIcon/name: M4突击步枪", s);
        Assert.Contains("sprite view/grid/preGrid(Clone)/icon: 30001", s);
        Assert.Contains("label  view/grid/preGrid(Clone)/num: 0/10", s);
        Assert.Contains("label  cost: 0", s);

        // mistakes: an empty place clicked, the star button with no material: off
        _game.Click(STAR + "/starGoods1");
        Assert.Contains("label  view/grid/preGrid(Clone)/num: 0/10", WeaponWays.Window(_game, STAR));
        Assert.False(GameObject.Find(STAR + "/starBtn").GetComponent<UIButton>().isEnabled);

        // three parts put in, one taken out: two in the first place, the cost of their exp
        for (int i = 0; i < 3; i++)
        {
            // each click on the bag's part puts one into the first place; a click on the place
            // takes one out: 3 - 1 = 2
            _game.Click(STAR + "/view/grid/preGrid(Clone)");
        }
        _game.Click(STAR + "/starGoods0");
        s = WeaponWays.Window(_game, STAR);
        Assert.Contains("label  view/grid/preGrid(Clone)/num: 2/10", s);
        Assert.Contains("label  starGoods0/num: 2", s);
        // a part gives 10 exp (the 20 of two parts below), at 1000 gold an exp: 2 x 10 x 1000 =
        // 20000
        Assert.Contains("label  cost: 20000", s);

        // mistakes: more parts than the bag holds: the place stays at ten; their 100000 gold: the star button is off
        for (int i = 0; i < 9; i++)
        {
            _game.Click(STAR + "/view/grid/preGrid(Clone)");
        }
        // nine more would make 11, but the bag holds 10
        Assert.Contains("label  starGoods0/num: 10", WeaponWays.Window(_game, STAR));
        // 10 x 10 x 1000 = 100000 gold, over the role's 30000
        Assert.False(GameObject.Find(STAR + "/starBtn").GetComponent<UIButton>().isEnabled);

        // the stars with two parts: they leave the bag, the gold goes, the gun has their exp before and after
        for (int i = 0; i < 8; i++)
        {
            // eight taken out: 10 - 8 = 2 parts left in the place
            _game.Click(STAR + "/starGoods0");
        }
        _game.Click(STAR + "/starBtn");
        // 10 - 2 = 8 parts and 30000 - 20000 = 10000 gold left
        Assert.Equal(8, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));
        Assert.Equal(10000, GameData.instance.myPlayer.gold);
        Assert.Equal(20, GameData.instance.myPlayer.getWeaponDataByConfigID(1102).starExp);
        s = WeaponWays.Window(_game, "UI/pre_ui_weapon_up_star_ok(Clone)");
        Assert.Contains("label  left/starExpText: 0", s);
        Assert.Contains("label  right/name: M4突击步枪", s);
        Assert.Contains("label  right/starExpText: 20", s);

        // the same gun held by 艾琳, starred from her weapon menu (the league's team): one part more, on its 20 exp
        UIManager.instance.closeAllWindow();
        _game.Click("UI/pre_ui_main/right/btnObjs2/btnTnObj/btn0");
        _game.Click("UI/pre_ui_hero_league(Clone)/heroManager");
        // the team's second hero, 艾琳, holds the M4
        _game.Click("UI/pre_ui_hero_team(Clone)/heroView/Grid/gridPre(Clone)#2");
        _game.Click("UI/pre_ui_hero_detail(Clone)/heroMes/weapon0");
        _game.Click("UI/pre_ui_weapon_menu(Clone)/starBtn");
        // one part, 10 exp: 20 + 10 = 30, for the last 10000 gold
        _game.Click(STAR + "/view/grid/preGrid(Clone)");
        _game.Click(STAR + "/starBtn");
        Assert.Equal(30, GameData.instance.myPlayer.getWeaponDataByConfigID(1102).starExp);
        s = WeaponWays.Window(_game, "UI/pre_ui_weapon_up_star_ok(Clone)");
        Assert.Contains("label  left/starExpText: 20", s);
        Assert.Contains("label  right/starExpText: 30", s);
        WeaponWays.Done(_game);
    }
}
