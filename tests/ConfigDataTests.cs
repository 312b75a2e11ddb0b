/*
 * Loads the shipped config tables into a fresh ConfigData for each test and checks two things.
 * First, ids in one table must resolve in the others (heroes to weapons, skills, goods and AI;
 * dungeons to drops, maps and monsters). Second, the getters must filter, sort, chain and clamp as
 * expected. The expected counts and ids are those of the current table rows, so editing a table
 * means updating the matching asserts. The last test also reads the separate
 * GameData.instance.configData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public class ConfigDataTests
{
    /// <summary>
    /// Walks up from the output folder until Game.sln is found, then sets GAME_ROOT before the
    /// ConfigData constructor runs. It throws if no such folder exists.
    /// </summary>
    private static ConfigData load()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
        {
            root = Path.GetDirectoryName(root);
        }
        Environment.SetEnvironmentVariable("GAME_ROOT", root);
        return new ConfigData();
    }

    /// <summary>
    /// Joins the getter's lists for second argument 1 and 2, with -1 as the first argument. The
    /// hero test expects six rows in all.
    /// </summary>
    private static List<HeroConfig> allHeros(ConfigData cd)
    {
        List<HeroConfig> list = new List<HeroConfig>(cd.getHeroConfigByType(-1, 1));
        list.AddRange(cd.getHeroConfigByType(-1, 2));
        return list;
    }

    /// <summary>
    /// Covers chapters 0 to 2 plus four dungeons fetched by id. A missing id adds a null, which the
    /// dungeon test's NotNull catches.
    /// </summary>
    private static List<DungeonLevelConfig> allDungeons(ConfigData cd)
    {
        List<DungeonLevelConfig> list = new List<DungeonLevelConfig>();
        for (int ch = 0; ch <= 2; ch++)
        {
            list.AddRange(cd.getDungeonLevelConfigsByChapter(ch));
        }
        foreach (int id in new int[] { 10501, 10601, 10701, 10702 })
        {
            list.Add(cd.getDungeonsByID(id));
        }
        return list;
    }

    /// <summary>
    /// Only rows whose first entry is 5 are checked, with their second entry looked up as a goods
    /// id. Other rows pass unchecked.
    /// </summary>
    private static void rewardsResolve(ConfigData cd, int[][] rewards)
    {
        foreach (int[] r in rewards)
        {
            if (r[0] == 5)
            {
                Assert.NotNull(cd.getGoodsConfigByID(r[1]));
            }
        }
    }

    [Fact]
    public void HerosWeaponsAndSkillsResolve()
    {
        ConfigData cd = load();
        List<HeroConfig> heros = allHeros(cd);
        Assert.Equal(6, heros.Count);
        foreach (HeroConfig h in heros)
        {
            Assert.NotNull(cd.getWeaponConfigByID(h.main_weapon));
            Assert.NotNull(cd.getWeaponConfigByID(h.assist_weapon));
            // [skill, military level] pairs; the AI's hp skills are places among those of the first level (0: none)
            int[] skills = HeroData.calASkillByMili(h.activeSkill, 1);
            Assert.All(HeroData.calASkillByMili(h.activeSkill, 99), id => Assert.NotNull(cd.getActiveSkill(id)));
            Assert.All(h.passiveSkill, id => Assert.NotNull(cd.getPassiveSkill(id)));
            Assert.NotNull(cd.getGoodsConfigByID(h.fragmentId));
            Assert.All(cd.getAIConfig(h.jAi).skillCastHp, hp => Assert.InRange(hp[1], 0, skills.Length));
            // 0 stands for none. A heroNext row must carry the same heroID as this one.
            Assert.True(h.gayID == 0 || cd.getHeroConfigByConfigID(h.gayID) != null);
            Assert.True(h.heroNext == 0 || cd.getHeroConfigByConfigID(h.heroNext).heroID == h.heroID);
            Assert.NotNull(cd.getInitMilitaryConfigByType(h.type));
            // Parts 1 to 6 must each have an entry for the hero, with 1 as the second argument.
            for (int part = 1; part <= 6; part++)
            {
                Assert.NotNull(cd.getHeroShouldEquip(h.heroID, 1, part));
            }
        }
        foreach (WeaponConfig w in cd.getWeaponConfigByTypeAndStar(GunType.All))
        {
            Assert.NotNull(cd.getWeaponModelConfig(w.model));
            Assert.NotNull(cd.getWeaponUnlockById(w.unlock));
            rewardsResolve(cd, w.price);
        }
        foreach (RoleConfig r in cd.getAllRoleConfig())
        {
            Assert.All(r.skills, id => Assert.NotNull(cd.getActiveSkill(id)));
        }
        // Only these two funnels are checked for their skills.
        foreach (int id in new int[] { 1005, 2007 })
        {
            FunnelConfig f = cd.getFunnelConfigById(id);
            Assert.All(f.actSkill, s => Assert.NotNull(cd.getActiveSkill(s)));
            Assert.All(f.passSkill, s => Assert.NotNull(cd.getPassiveSkill(s)));
        }
        foreach (WingConfig w in cd.getAllWingConfig())
        {
            rewardsResolve(cd, w.material);
        }
        Assert.NotNull(cd.getWingByConfigId(201));
        Assert.NotNull(cd.getWeaponConfigByID(1101));
        Assert.NotNull(cd.getWeaponConfigByID(1102));
    }

    [Fact]
    public void DungeonsDropsMapsAndMonstersResolve()
    {
        ConfigData cd = load();
        List<DungeonLevelConfig> dungeons = allDungeons(cd);
        // Nine rows come from allDungeons; a missing id there fails the NotNull below.
        Assert.Equal(9, dungeons.Count);
        foreach (DungeonLevelConfig d in dungeons)
        {
            Assert.NotNull(d);
            // Drop rows hold the goods id first, and win conditions hold the star condition id
            // first.
            foreach (int[] drop in d.normalEndingDrawing) Assert.NotNull(cd.getGoodsConfigByID(drop[0]));
            foreach (int[] drop in d.eliteEndingDrawing) Assert.NotNull(cd.getGoodsConfigByID(drop[0]));
            Assert.All(d.firstDropGoods, id => Assert.NotNull(cd.getGoodsConfigByID(id)));
            foreach (int[] star in d.winCondition) Assert.NotNull(cd.getGainStarConditionByID(star[0]));
            // Maps are looked up by dungeon id, and only the first map's enemies are checked.
            DungeonTool.DungeonMapsConfig maps = cd.getDungeonMapsConfigByID(d.id);
            Assert.NotEmpty(maps.maps);
            foreach (DungeonTool.EnemyMapSpawnerData e in maps.maps[0].enemyInfo)
            {
                MonsterConfig m = cd.getMonsterConfigByID(e.enemyID);
                Assert.NotNull(m);
                Assert.All(m.skill, s => Assert.NotNull(cd.getActiveSkill(s)));
                // A sceneDrop of 0 is allowed without a matching row.
                Assert.True(m.sceneDrop == 0 || cd.getSceneDropConfigByID(m.sceneDrop) != null);
            }
        }
        foreach (GoodsConfig g in cd.getGoodsConfigByType(ItemType.All))
        {
            Assert.All(g.gotDungeon, id => Assert.NotNull(cd.getDungeonsByID(id)));
            // An elite dungeon listed on goods must have elite drops. A missing id fails here with
            // an exception instead of an assert.
            Assert.All(g.gotElitedungeon, id => Assert.NotEmpty(cd.getDungeonsByID(id).eliteEndingDrawing));
            rewardsResolve(cd, g.reward);
        }
        // Activity tables must point at dungeons and maps that exist.
        Assert.Equal(10501, cd.getMoneyDungeonConfigByID(1).dunID);
        Assert.NotNull(cd.getDungeonMapsConfigByID(cd.getIronDungeonSettingByID(1).dunID));
        Assert.NotNull(cd.getDungeonMapsConfigByID(cd.getTeamDungeonConfigByDifficulty(1).dunID));
        Assert.NotNull(cd.getDungeonMapsConfigByID(cd.getTeamDungeonEditorDataByDungeon(10701).dungeonID));
        Assert.NotNull(cd.getDungeonMapsConfigByID(1));
        Assert.NotNull(cd.getDungeonMapsConfigByID(20001));
        Assert.NotNull(cd.getMonsterConfigByID(cd.getHeroChallengeConfigByID(1).bossid));
        foreach (int id in cd.getActivityLimitByID((int)DungeonType.TeamBattle).dungeons)
        {
            Assert.NotNull(cd.getDungeonsByID(id));
        }
        foreach (ShopGoodsConfig s in cd.getShopGoodsByShop(4))
        {
            Assert.NotNull(cd.getGoodsConfigByID(s.goods));
        }
    }

    [Fact]
    public void HeroAndGoodsGettersFilter()
    {
        ConfigData cd = load();
        // With only the first argument, every row must match that type at star 1. That gives two
        // rows for type 1 and three with no arguments.
        Assert.All(cd.getHeroConfigByType(1), h => Assert.True(h.type == 1 && h.star == 1));
        Assert.Equal(2, cd.getHeroConfigByType(1).Count);
        Assert.Equal(3, cd.getHeroConfigByType().Count);
        // Hero 102 with 2 gives row 1022; the default second argument gives 1021.
        Assert.Equal(1022, cd.getHeroConfigByHeroID(102, 2).id);
        Assert.Equal(1021, cd.getHeroConfigByHeroID(102).id);
        Assert.Equal(51203, cd.getHeroShouldEquip(102, 1, 3).goodsId);
        // With 2 as the second argument there is no part-3 entry, so the result is null, not an
        // exception.
        Assert.Null(cd.getHeroShouldEquip(102, 2, 3));
        Assert.Equal(2, cd.getMilitaryConfigByLvAndType(2, 1).id);
        Assert.Equal(3, cd.getInitMilitaryConfigByType(2).id);

        // Passing 0 as the second filter counts the same as leaving it out.
        Assert.Equal(cd.getGoodsConfigByType(ItemType.All).Count, cd.getGoodsConfigByType(ItemType.All, 0).Count);
        List<GoodsConfig> armor = cd.getGoodsConfigByType(ItemType.NINE, 2);
        // ItemType.NINE with 2 gives exactly these two goods, in this order.
        Assert.Equal(new int[] { 51102, 51202 }, armor.ConvertAll(g => g.goodsId).ToArray());
        Assert.All(cd.getGoodsConfigByTypeAndEquipLevel(ItemType.ELEVEN, 1), g => Assert.Equal(11, g.type));
        // Equip level 1 yields two type-11 goods; level 2 yields none.
        Assert.Equal(2, cd.getGoodsConfigByTypeAndEquipLevel(ItemType.ELEVEN, 1).Count);
        Assert.Empty(cd.getGoodsConfigByTypeAndEquipLevel(ItemType.ELEVEN, 2));
    }

    [Fact]
    public void WeaponGettersFilterAndSort()
    {
        ConfigData cd = load();
        WeaponConfig[] all = cd.getWeaponConfigByTypeAndStar(GunType.All);
        Assert.Equal(5, all.Length);
        // The full weapon list must be ordered by quality, with ties allowed.
        for (int i = 1; i < all.Length; i++)
        {
            Assert.True(all[i - 1].quality <= all[i].quality);
        }
        Assert.Equal(new int[] { 1102, 1103 }, Array.ConvertAll(cd.getWeaponConfigByTypeAndStar(GunType.TwoHand), w => w.id));
        Assert.Equal(new int[] { 2102 }, cd.getGunsByWMainAndLockLv(2, 2).ConvertAll(w => w.id).ToArray());
        Assert.Equal(3, cd.getWeaponSuccessMax());
        Assert.Equal(1.5f, cd.getWeaponStrengPriceRate(2));
        Assert.Equal(200, cd.getWeaponSellBasePrice(2));
        // 150 maps to the row with lv 100, and 50 maps to lv 0.
        Assert.Equal(100, cd.getSpecialtyConfigByRange(150).lv);
        Assert.Equal(0, cd.getSpecialtyConfigByRange(50).lv);
    }

    [Fact]
    public void DungeonChainFollowsPreDungeon()
    {
        ConfigData cd = load();
        Assert.Equal(new int[] { 1001, 1002, 1003 }, Array.ConvertAll(cd.getDungeonLevelConfigsByChapter(1), d => d.id));
        // The next of 1003 is 1004, though chapter 1 lists only 1001 to 1003, so the chain runs
        // past the chapter's list. After 1004 it ends at 0.
        Assert.Equal(1002, cd.getNextDungeonID(1001));
        Assert.Equal(1004, cd.getNextDungeon(1003).id);
        Assert.Equal(0, cd.getNextDungeonID(1004));
        // The elite chain from 1001 skips to 1003, and it ends at 0 after that.
        Assert.Equal(1003, cd.getEliteNextDungeon(1001));
        Assert.Equal(0, cd.getEliteNextDungeon(1003));
        Assert.Equal(1004, cd.getMaxDungeonID());
        Assert.Equal(8, cd.getDungeonTypeByID(10501));
        Assert.Equal(3, cd.getDramaDungeonRewardByChapter(1, DramaDungeonMode.Normal).Count);
        Assert.Single(cd.getDramaDungeonRewardByChapter(1, DramaDungeonMode.Elite));
    }

    [Fact]
    public void ActivityGettersUseLevelsAndRanges()
    {
        ConfigData cd = load();
        // Levels 0..20 give the level-1 team dungeon, and 21..60 give the level-2 and level-3
        // ones.
        Assert.Equal(new int[] { 1 }, cd.getTeamDungeonsByDiff(0, 20).ConvertAll(t => t.lv).ToArray());
        Assert.Equal(new int[] { 2, 3 }, cd.getTeamDungeonsByDiff(21, 60).ConvertAll(t => t.lv).ToArray());
        Assert.Equal(10, cd.getTeamDungeonMinEnterLv());
        Assert.Equal(3, cd.getTeamDungeonNum());
        Assert.Equal(2, cd.getTempleConfigByDifficultyAndLevel(1, 2).id);
        // Difficulty 2 has no level-2 temple row, so the result is null.
        Assert.Null(cd.getTempleConfigByDifficultyAndLevel(2, 2));
        Assert.Equal(2, cd.getTempleMaxDifficulty());
        Assert.Equal(15, cd.getTempleMinEnterLv());
        Assert.Equal(2, cd.getIronDungeonMaxLv());
        Assert.Equal(15, cd.getIronDungeonMinEnterLv());
        Assert.Equal(1, cd.getIronDungeonSettingByDungeonID(10601).id);
        // This is the third entry of the first award row for difficulty 2.
        Assert.Equal(10, cd.getIronDunAwardByDiff(2)[0][2]);
        Assert.Equal(2, cd.getMoneyDungeonLevelNum());
        Assert.Equal(1000, cd.getDefDungeonConfigByDegreeAndLv(1, 5).reward[0][2]);
        Assert.Equal(2, cd.getDefDungeonConfigByDiff(1).Count);
        Assert.Equal(1, cd.getActivityDungeonConfigByType(DungeonType.MoneyDungeon)[0].id);
        Assert.Equal("金币副本", cd.getActivityDescriptionConfigByType(DungeonType.MoneyDungeon).title);
    }

    [Fact]
    public void PKRewardIsTheFirstBandHoldingTheRank()
    {
        ConfigData cd = load();
        // Rank 1 maps to the band with lv 1, and rank 5 to the one with lv 10, the first band
        // holding it. Rank 1000 falls in no band and gives null.
        Assert.Equal(1, cd.getPKRewardByRank(1, 1).lv);
        Assert.Equal(10, cd.getPKRewardByRank(5, 1).lv);
        Assert.Null(cd.getPKRewardByRank(1000, 1));
        // For rank 50 the range is the band before and the band holding it: lv 10, then lv 100.
        // Rank 1 has no band before, so entry 0 is null. Rank 1000 gives no list at all.
        List<PKRewardConfig> range = cd.getPKRewardRange(50, 2);
        Assert.Equal(10, range[0].lv);
        Assert.Equal(100, range[1].lv);
        Assert.Null(cd.getPKRewardRange(1, 2)[0]);
        Assert.Null(cd.getPKRewardRange(1000, 2));
    }

    [Fact]
    public void CostsClampToTheLastStep()
    {
        ConfigData cd = load();
        // Purchase 1 costs 10 and purchase 9 costs 30. Counts past the table hold at the last
        // step's price.
        Assert.Equal(10, cd.BuyGoldConfigByTime(1));
        Assert.Equal(30, cd.BuyGoldConfigByTime(9));
        // For id 12, count 0 costs 10 and count 5 costs 40, with 3 free times.
        Assert.Equal(10, cd.getNeedExpendByIdAndNum(12, 0));
        Assert.Equal(40, cd.getNeedExpendByIdAndNum(12, 5));
        Assert.Equal(3, cd.getMaxFreeTime(12));
        Assert.Equal(30, cd.getMaxUserLv());
        Assert.Equal(10, cd.getMaxHeroLv());
        Assert.Equal(300, cd.getHeroNextLvExp(3));
    }

    [Fact]
    public void DrawPicksByTypeAndLevel()
    {
        ConfigData cd = load();
        GoodsDrawConfig[] ten = cd.getRandomInGoodsDraw(10, 1);
        Assert.Equal(10, ten.Length);
        Assert.All(ten, d => Assert.Equal(1, d.type));
        // Each draw for type 4 with 2 must have a goodsLv of at least 2. The unknown type 99 gives
        // null instead of an empty array.
        Assert.All(cd.getRandomInGoodsDraw(5, 4, 2), d => Assert.True(d.type == 4 && d.goodsLv >= 2));
        Assert.Null(cd.getRandomInGoodsDraw(1, 99));
        // reward[1] of a draw row is looked up as a goods id.
        Assert.All(ten, d => Assert.NotNull(cd.getGoodsConfigByID(d.reward[1])));
    }

    [Fact]
    public void ListsAreFilteredAndSorted()
    {
        ConfigData cd = load();
        // Skill trees mix ActiveSkill and PassiveSkill as object, so callers must cast. Tree 1
        // holds three active ids in ascending order, tree 2 has a passive skill second, and tree 3
        // is empty.
        List<object> tree1 = cd.getSkillByTree(1);
        Assert.Equal(new int[] { 20701, 20702, 20703 }, tree1.ConvertAll(s => (s as ActiveSkill).id).ToArray());
        List<object> tree2 = cd.getSkillByTree(2);
        Assert.Equal(3, tree2.Count);
        Assert.IsType<PassiveSkill>(tree2[1]);
        Assert.Empty(cd.getSkillByTree(3));
        // The month key selects seven daily rows, starting at day 1.
        DailyConfig[] month = cd.getDailyCheck("202612");
        Assert.Equal(7, month.Length);
        Assert.Equal(1, month[0].day);
        Assert.Equal(2, cd.getAllPlayerHeadById(1).Count);
        Assert.Equal(2, cd.getDiamondAddByType(1).Count);
        Assert.Equal(2, cd.getAllGrowUpBookConfig(1).Count);
        Assert.Equal(2, cd.getGuidStep(1, 1).type);
        Assert.Equal(13, cd.getWingImprintConfigByStageAndPos(1, 3).id);
        Assert.Equal(2, cd.getQuestInfoByNpcId(2).id);
    }

    [Fact]
    public void EditorDataAndConstantsLoad()
    {
        ConfigData cd = load();
        // Editor data loads along with the tables: the main map list, box positions, PK spawn
        // points and team dungeon positions.
        Assert.Equal(2, cd.mainMap.Count);
        Assert.Equal("村长", cd.mainMap[0].name);
        Assert.Equal(3, cd.treasureBoxPosInfo.boxPoses.Length);
        Assert.Equal(2, cd.getPkMapConfigByID(1).playerPositions.Length);
        Assert.Equal(2, cd.getTeamDungeonEditorDataByDungeon(10702).posDatas.Length);
        Assert.Equal(4.5f, cd.getCommonConfig(11).p5);
        // getCommonConfig accepts the enum as well as a plain number.
        Assert.Equal(5, cd.getCommonConfig(CommonConfigType.ConfigType_Skill).p2[1]);
        Assert.Equal(3, cd.getConstant().modelScale.Length);
        Assert.Equal(1f, cd.getColor(1).r);
        // For the key 150 the skin name is skin_150.
        Assert.Equal("skin_150", cd.getSkinName("150"));
        // The pick is random, so only non-null is checked.
        Assert.NotNull(cd.getSpeakConfigByRandom());
    }

    [Fact]
    public void EveryShippedTableLoads()
    {
        ConfigData cd = load();
        // One getter per table, each with an id that table holds; any null row fails the
        // Assert.All below.
        object[] rows = {
            cd.getGuidConfig(1), cd.getShopGiftByID(1), cd.getVipRightConfigBylv(1), cd.getUnionConfigByLv(1), cd.getEquipStarByLv(1),
            cd.getEquipStrengLv(1), cd.getEquipGrowById(10001), cd.getRoleTitle(2), cd.getUserLv(1), cd.getWingUpStarByLv(1),
            cd.getWingImprintConfigById(20), cd.getFunnelGrowByLv(1), cd.getFunnelAttrByType(6), cd.getBuff(2), cd.getVariationConfigByType(1),
            cd.getDrawCost(5), cd.getGoodsGainWayById(24), cd.getDailyTask(201), cd.getMainQuestById(2), cd.getShopFreshTimeByShop(4),
            cd.getShopGoods(6), cd.getMonthCardById(3), cd.getVipRightTemplateByIndex(12), cd.getIronRewardByID(2), cd.getRole(2),
            cd.getWeaponSuccess(0), cd.getMilitaryConfigByCoreGoodID(60001), cd.getMilitaryConfigByID(4), cd.getDramaDungeonRewardByID(4),
            cd.getWingImprintConfigByStageAndPos(2, 0), cd.getHeroChallengeConfigByID(2), cd.getSceneDropConfigByID(1), cd.getAIConfig(2)
        };
        Assert.All(rows, Assert.NotNull);
        Assert.Equal(2, cd.getAllRoleConfig().Length);
        Assert.Equal(3, cd.getAllActiveConfig().Length);
        Assert.Equal(3, cd.getAllGoodsStyleConfig().Length);
        Assert.Equal(3, cd.getAllPlayerHead().Length);
        Assert.Equal(2, cd.getAllToleTitle().Length);
        Assert.Equal(4, cd.getAllVipRightConfig().Length);
        Assert.Equal(2, cd.getAllWeaponUnlock().Length);
        Assert.Equal(3, cd.getDiamondAdds().Length);
        Assert.Equal(2, cd.getAllFunnelConfig().Count);
        Assert.Equal(1, cd.getDungeonsByID(1003).chapter);
        // Reads through GameData.instance.configData, not cd, so the shared instance must load the
        // same roles.
        Assert.Equal("战士", GameData.instance.configData.getRole(1).name);
    }
}
