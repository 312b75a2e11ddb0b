/*
 * Tests the fight core without a scene. Team keeps its members by id and drops destroyed ones, and
 * Die kills the living heroes. Buffs and their hp and time triggers run on frames stepped by
 * EngineLoop.RunFrame. Member builds an action on a fresh GameObject with a collider and sets its
 * id and hp; RunFor steps frames until the game clock has moved the given seconds. GAME_ROOT is
 * set in the instance constructor, so it is set again for each test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class FightCoreTests
{
    public FightCoreTests()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
        {
            root = Path.GetDirectoryName(root);
        }
        Environment.SetEnvironmentVariable("GAME_ROOT", root);
    }

    static T Member<T>(int id, int hp) where T : ActionBase
    {
        GameObject go = new GameObject("member" + id);
        go.AddComponent<SphereCollider>();
        T a = go.AddComponent<T>();
        // disabled, the component gets no frame updates, so only the test's calls change it.
        a.enabled = false;
        a.id = id;
        a.hp = hp;
        return a;
    }

    static void RunFor(float seconds)
    {
        float end = Time.time + seconds;
        // the 10000-frame cap ends the loop even if Time.time stops advancing.
        for (int i = 0; i < 10000 && Time.time < end; i++)
        {
            EngineLoop.RunFrame();
        }
    }

    [Fact]
    public void TeamFindsMembersAndDropsDestroyedOnes()
    {
        Team team = new Team();
        HeroAction hero = Member<HeroAction>(1, 100);
        MonAction mon = Member<MonAction>(2, 50);
        team.Add(hero);
        team.Add(mon);

        Assert.Equal(2, team.Count());
        Assert.Same(mon, team.getAction(2));
        Assert.Null(team.getAction(3));
        Assert.False(team.isAllDead());

        // once the object is destroyed, the team's lists no longer hold it, and a lookup by its id
        // gives null.
        UnityEngine.Object.DestroyImmediate(mon.gameObject);
        Assert.Single(team.allMono);
        Assert.Single(team.actions);
        Assert.Equal(new[] { hero.transform }, team.getAllTransform());
        Assert.Null(team.getAction(2));

        // with the only hero removed, isAllHeroDead holds for an empty set of heroes.
        team.Remove(hero);
        Assert.True(team.isAllHeroDead());
        team.Clear();
        Assert.Equal(0, team.Count());
    }

    [Fact]
    public void TeamDieKillsLivingHeroes()
    {
        Team team = new Team();
        HeroAction alive = Member<HeroAction>(1, 100);
        HeroAction dead = Member<HeroAction>(2, 0);
        team.Add(alive);
        team.Add(dead);
        Assert.False(team.isAllHeroDead());

        // Die sets the living hero's hp to 0 and its state to 5; the hero already at 0 hp was dead
        // before.
        team.Die();

        Assert.Equal(0, alive.hp);
        Assert.Equal(5, alive.state);
        Assert.True(team.isAllHeroDead());
        Assert.True(team.isAllDead());
    }

    [Fact]
    public void TimedBuffEndsAfterItsTimeAndWaitsWhilePaused()
    {
        DataBuff d = GameData.instance.configData.getBuff(1);
        Assert.True(d.duration > 0);
        ActionBase owner = new GameObject("owner").AddComponent<ActionBase>();
        BuffController bc = owner.gameObject.AddComponent<BuffController>();
        bc.Init(owner);

        // the buff is stored under key 1 with skill level 2, the last argument.
        Buff b = bc.addbuff(1, 7, 10, 1, null, 2);
        Assert.Same(b, bc.buffs[1]);
        Assert.Same(b, bc.getBufferByType(d.type));
        Assert.Equal(2, b.skillLv);

        // while paused, the buff outlives its duration plus 0.2 s. After resume, half its duration
        // is not enough, and the other half plus 0.2 s ends it, so paused time is not counted.
        bc.pause();
        RunFor(d.duration + 0.2f);
        Assert.True(bc.buffs.ContainsKey(1));

        bc.resume();
        RunFor(d.duration * 0.5f);
        Assert.True(bc.buffs.ContainsKey(1));
        RunFor(d.duration * 0.5f + 0.2f);
        Assert.False(bc.buffs.ContainsKey(1));
        Assert.Null(bc.getBufferByType(d.type));

        bc.addbuff(1, 7, 10, 1, null, 1);
        // removeBuff returns the buff it took out, and null once the key is gone.
        Assert.Same(b.d, bc.removeBuff(1).d);
        Assert.Null(bc.removeBuff(1));
    }

    [Fact]
    public void BuffTriggersFireOnceAtTheirTimeAndHp()
    {
        ActionBase owner = new GameObject("owner").AddComponent<ActionBase>();
        BuffController bc = owner.gameObject.AddComponent<BuffController>();
        bc.Init(owner);
        bc.pause();

        // config {50, 3}: at 80 hp nothing happens, and at 40 while paused nothing happens. At 40
        // after resume it adds buff 1 at level 3; once the buffs are cleared, 10 hp does not add
        // it again, so it fires once.
        BuffTriggerByHp byHp = new BuffTriggerByHp(bc, 1, 0, 10, 1);
        byHp.initByConfigArray(new int[][] { new[] { 50, 3 } });
        byHp.update(80);
        Assert.Empty(bc.buffs);
        byHp.pause();
        byHp.update(40);
        Assert.Empty(bc.buffs);
        byHp.resume();
        byHp.update(40);
        Assert.Equal(3, bc.buffs[1].skillLv);
        bc.clearBuff();
        byHp.update(10);
        Assert.Empty(bc.buffs);

        // a trigger at 1 s: 0.6 s counts, the 1 s while paused does not, and another 0.6 s reaches
        // 1.2 s and adds the buff at level 1.
        BuffTriggerByTime byTime = new BuffTriggerByTime(bc, 1, 0, 10, 1);
        byTime.initByConfigArray(new int[][] { new[] { 1 } });
        byTime.update(0.6f);
        byTime.pause();
        byTime.update(1f);
        Assert.Empty(bc.buffs);
        byTime.resume();
        byTime.update(0.6f);
        Assert.Equal(1, bc.buffs[1].skillLv);
    }
}
