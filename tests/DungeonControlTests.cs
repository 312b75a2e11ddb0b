/*
 * Tests the win-result processor's timer and the result event it raises at a dungeon's end. finish
 * runs that end offline with a temporary listener on fight_result and returns the result data it
 * caught. The star test checks this data against dungeon 1001's win conditions, and the last test
 * checks it against an activity dungeon's type. The static constructor climbs from the test
 * binaries to the folder holding Game.sln and sets it as GAME_ROOT before any test runs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

//DungeonSceneMan 找场景里的灯光 GameController/gameLight: 用启动好的游戏
[Collection("Game")]
public class DungeonControlTests
{
    static DungeonControlTests()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
        {
            root = Path.GetDirectoryName(root);
        }
        Environment.SetEnvironmentVariable("GAME_ROOT", root);
    }

    [Fact]
    public void TimeCountsOnlyWhileStarted()
    {
        WinResultProcessor p = new WinResultProcessor();
        p.update(3);
        Assert.Equal(0f, p.time);
        // update before start added nothing; between start and stop 2 + 1.5 = 3.5 s are counted,
        // and the 4 after stop are not.
        p.start(0);
        p.update(2);
        p.update(1.5f);
        p.stop();
        p.update(4);
        Assert.Equal(3.5f, p.time);
        p.reset();
        Assert.Equal(0f, p.time);
    }

    private static FightResultData finish(WinResultProcessor p, FightResultState state)
    {
        // got stays null if no fight_result event fires during the call.
        FightResultData got = null;
        EventDispatcher.EventDelegate handler = e => got = (e as EventSimpleParam).objParams as FightResultData;
        MvcEventDispatcher.instance.addEventListener("fight_result", handler);
        //离线：不发协议
        bool offLine = GameSetting.instance.isOffLine;
        GameSetting.instance.isOffLine = true;
        try
        {
            p.dungeonFinishHandler(state);
        }
        finally
        {
            GameSetting.instance.isOffLine = offLine;
            MvcEventDispatcher.instance.removeEventListener("fight_result", handler);
        }
        return got;
    }

    [Fact]
    public void StarsFollowTheDungeonWinConditions()
    {
        //没有主角：剩余血量为0，血量星不亮
        Assert.Equal(0f, new WinResultProcessor().getHpRemainRate());
        DungeonLevelConfig config = GameData.instance.configData.getDungeonsByID(1001);
        WinResultProcessor p = new WinResultProcessor();
        p.setDungeonIDAndType(1001, 0, null);
        p.start(0);
        p.update(5);
        // mirrors the star rule: condition 1 lights a star, and condition 3 lights one when the 5
        // s played stay under its limit in winCondition[1].
        int expected = 0;
        for (int i = 0; i < config.winCondition[0].Length; i++)
        {
            int cond = config.winCondition[0][i];
            if (cond == 1 || (cond == 3 && 5 < config.winCondition[1][i]))
            {
                expected++;
            }
        }
        FightResultData win = finish(p, FightResultState.Win);
        Assert.Equal(expected, win.star);
        Assert.Equal(1, win.result);
        Assert.Equal(1001, win.dungeonID);
        // a config lighting no star would make the count check pass as 0 == 0.
        Assert.True(expected >= 1);

        //输了没有星，计时停止
        p.reset();
        p.start(0);
        FightResultData lose = finish(p, FightResultState.Lose);
        Assert.Equal(0, lose.star);
        Assert.Equal(0, lose.result);
        // after the loss, update adds nothing: the timer stays at the 0 the reset left.
        p.update(2);
        Assert.Equal(0f, p.time);
    }

    [Fact]
    public void ActivityDungeonEndsWithItsType()
    {
        DungeonStatistic statistic = new DungeonStatistic();
        WinResultProcessor p = new WinResultProcessor();
        // type 8 comes back as DungeonType.MoneyDungeon; a time-out ends with result TimeEnd and
        // no stars.
        p.setDungeonIDAndType(10501, 8, statistic);
        FightResultData got = finish(p, FightResultState.TimeEnd);
        Assert.Equal(DungeonType.MoneyDungeon, got.currentType);
        Assert.Equal((int)FightResultState.TimeEnd, got.result);
        Assert.Equal(0, got.star);
    }
}
