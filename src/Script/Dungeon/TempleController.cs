/*
 * Drives a layered elite dungeon: each layer is fought against one player's role and heroes,
 * scaled by a power rate, plus monsters from the layer's config. setDifficulty waits for a single
 * temple_boss_fresh event and then dispatches enter_dungeon; getToLoadSceneName and ready both
 * take the layer from the count of lvRoles. ready spawns the local player and the enemies, and
 * start listens for enemy_died. Once the whole enemy team is dead the class unhooks, pauses, sends
 * proto 708 and reports a win. quitLv leaves the map and either resets temple data or reopens the
 * activity.
 */
using UnityEngine;

/// <summary>
/// 神殿（精英突袭）：按难度逐层挑战，每层是一名玩家的角色和英雄（按战力倍率加强）加上配置的怪物
/// </summary>
public class TempleController
{
    /// <summary>
    /// Stays 1 until setDifficulty is called.
    /// </summary>
    private int _difficulty = 1;
    /// <summary>
    /// 1-based layer, used as index - 1 into lvRoles, lvHeros and lvPowRates.
    /// </summary>
    private int _level;
    private TempleConfig _config;
    private DungeonTool.DungeonMapsConfig _mapsConfig;
    private bool _isRunning;

    /// <summary>
    /// 选择难度；收到本层对手信息(706)后进入副本
    /// </summary>
    public void setDifficulty(int difficulty)
    {
        _difficulty = difficulty;
        // The listener removes itself in bossHandler, so one event triggers a single dungeon
        // entry.
        MvcEventDispatcher.instance.addEventListener("temple_boss_fresh", bossHandler);
    }

    private void bossHandler(EventBase e)
    {
        MvcEventDispatcher.instance.removeEventListener("temple_boss_fresh", bossHandler);
        // Passes fixed values: dungeonID 1 and type 10.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] { "dungeonID", "type" }, new object[] { 1, 10 }));
    }

    /// <summary>
    /// 本层副本的场景
    /// </summary>
    public string getToLoadSceneName()
    {
        // With no roles received the count is 0, and Max clamps the layer to 1, the same layer
        // ready computes later.
        TempleConfig config = GameData.instance.configData.getTempleConfigByDifficultyAndLevel(_difficulty, Mathf.Max(1, GameData.instance.myPlayer.templeData.lvRoles.Count));
        // Only the first map of the dungeon is used.
        return GameData.instance.configData.getDungeonMapsConfigByID(config.dungeonID).maps[0].sceneName;
    }

    public void ready()
    {
        //当前层数 = 收到的对手层数(706)
        _level = Mathf.Max(1, GameData.instance.myPlayer.templeData.lvRoles.Count);
        _config = GameData.instance.configData.getTempleConfigByDifficultyAndLevel(_difficulty, _level);
        _mapsConfig = GameData.instance.configData.getDungeonMapsConfigByID(_config.dungeonID);
        createPlayer();
        createEnemys();
        DungeonSceneMan.instance.fightUI._templeWave.text = _level.ToString();
    }

    private void createPlayer()
    {
        // Spawn position, facing and camera direction all come from the first map's playerInfo.
        Vector3 pos = TransformUtil.float3toVector3(_mapsConfig.maps[0].playerInfo.position);
        HeroAction hero = DungeonSceneMan.instance.initActor(pos, true);
        hero.transform.eulerAngles = TransformUtil.float3toVector3(_mapsConfig.maps[0].playerInfo.rotation);
        DungeonSceneMan.instance.initCamera();
        DungeonSceneMan.instance.initCameraDirection(_mapsConfig.maps[0].cameraDirection);
        DungeonSceneMan.instance.fightUI.initCurActionState();
        DungeonSceneMan.instance.callFriend();
    }

    /// <summary>
    /// 本层对手（玩家角色和英雄）与怪物
    /// </summary>
    private void createEnemys()
    {
        int teamID = DungeonSceneMan.instance.enemyTeamID;
        // The boss, its heroes and every monster spawn at or around the first enemy position.
        Vector3 pos = TransformUtil.float3toVector3(_mapsConfig.maps[0].enemyInfo[0].enemyPosition);
        PlayerTempleData td = GameData.instance.myPlayer.templeData;
        float rate = 0;
        // A missing rate leaves 0, meaning no change; a stored 1500 gives +0.5.
        if (td.lvPowRates.Count >= _level)
        {
            rate = (td.lvPowRates[_level - 1] - 1000) / 1000.0f;
        }
        // Without a role for this layer, no boss or heroes spawn and only the configured monsters
        // appear.
        if (td.lvRoles.Count >= _level && td.lvRoles[_level - 1] != null)
        {
            HeroAction boss = DungeonSceneMan.instance.AddHero(teamID, pos, null, td.lvRoles[_level - 1]);
            initEnemy(boss, rate);
            HeroData[] heros = td.lvHeros[_level - 1];
            for (int i = 0; heros != null && i < heros.Length; i++)
            {
                if (heros[i] != null)
                {
                    // Heroes spawn around the boss; a null entry is skipped but still uses up its
                    // index i.
                    initEnemy(DungeonSceneMan.instance.AddHero(teamID, boss.GetFreePosionRound(1, i + 1, 1), heros[i]), rate);
                }
            }
        }
        for (int i = 0; _config.monsters != null && i < _config.monsters.Length; i++)
        {
            // Each monsters row is [baseID, count]: a row {1001, 3} spawns three 1001 monsters on
            // the same spot.
            for (int j = 0; j < _config.monsters[i][1]; j++)
            {
                DungeonSceneMan.instance.createEnemyAt(_config.monsters[i][0], pos, Vector3.zero, 0, 0).autoFindEnemy = true;
            }
        }
    }

    private void initEnemy(HeroAction enemy, float rate)
    {
        //对手的角色和英雄与竞技场一样走位：角色用AI 2，英雄用其配置的AI
        enemy.ai = GameData.instance.configData.getAIConfig(enemy.heroData != null ? enemy.heroData.config.jAi : 2);
        // The role and its heroes share the same rate.
        enemy.enhanceByRate(rate);
        enemy.addLifeBar(1);
        enemy.autoFindEnemy = true;
    }

    public void start()
    {
        _isRunning = true;
        // Death events are only heard from here on.
        MvcEventDispatcher.instance.addEventListener("enemy_died", enemyDieHandler);
    }

    public void pause()
    {
        _isRunning = false;
    }

    public void resume()
    {
        _isRunning = true;
    }

    /// <summary>
    /// 离开副本
    /// </summary>
    public void quit()
    {
        _isRunning = false;
        MvcEventDispatcher.instance.removeEventListener("enemy_died", enemyDieHandler);
        // Also drops the temple_boss_fresh listener in case that event never fired.
        MvcEventDispatcher.instance.removeEventListener("temple_boss_fresh", bossHandler);
    }

    private void enemyDieHandler(EventBase e)
    {
        // Each death checks whether the whole enemy team is dead; a paused run or survivors left
        // ends the check here.
        if (!_isRunning || !DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID].isAllDead())
        {
            return;
        }
        // quit runs first so later death events do nothing.
        quit();
        DungeonSceneMan.instance.pauseGame();
        //通关本层，领取奖励
        NetManager.instance.sendProtoParams(708u);
        // Result 1 marks a win; this class reports no loss.
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("fight_result", new FightResultData(10, 1)));
    }

    /// <summary>
    /// 退出本层：giveUp 为放弃神殿，否则回到活动界面继续挑战
    /// </summary>
    public void quitLv(bool giveUp)
    {
        // Listeners are removed before leaving the map so a late death event cannot report a
        // result.
        quit();
        DungeonSceneMan.instance.exitMap();
        FightUtil.backToMain();
        if (giveUp)
        {
            GameData.instance.myPlayer.templeData.reset();
        }
        else
        {
            ActivityFlowController.instance.prepareActivity(DungeonType.StrikeDungeon);
        }
    }
}
