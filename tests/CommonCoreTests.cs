/*
 * Checks shared non-UI helpers: event dispatch with a listener that removes itself mid-dispatch,
 * repeat timers, the setting file found from the repository root, numbered child lookup, and the
 * conversion, stable sort and random helpers. The timer and setting tests use the TimerUtil and
 * GameSetting singletons. Time moves only when EngineLoop.RunFrame runs, so each timer step calls
 * it before TimerUtil.instance.update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class CommonCoreTests
{
    [Fact]
    public void EventReachesListenersUntilRemoved()
    {
        EventDispatcher dispatcher = new EventDispatcher();
        List<string> got = new List<string>();
        // Declared before it is assigned so the anonymous method can pass itself to
        // removeEventListener.
        EventDispatcher.EventDelegate once = null;
        once = delegate(EventBase e)
        {
            got.Add("once");
            dispatcher.removeEventListener(e.type, once);
        };
        EventDispatcher.EventDelegate always = delegate(EventBase e)
        {
            got.Add("always:" + (e as EventSimpleParam).dObjParams["newData"]);
        };
        // The always delegate is added twice, yet the expected list has one always entry per
        // dispatch, so a repeated add must not double the calls.
        dispatcher.addEventListener("hero_data_change", once, false);
        dispatcher.addEventListener("hero_data_change", always);
        dispatcher.addEventListener("hero_data_change", always);

        dispatcher.dispatch(new EventSimpleParam("hero_data_change", new string[] { "oldData", "newData" }, 1, 2));
        dispatcher.dispatch(new EventSimpleParam("hero_data_change", new string[] { "oldData", "newData" }, new object[] { 2, 3 }));
        dispatcher.dispatch(new EventBase("other"));
        dispatcher.removeEventListener("hero_data_change", always);
        dispatcher.dispatch(new EventSimpleParam("hero_data_change", null));

        // The first dispatch records once and then always:2. The second records only always:3,
        // since once removed itself. The other and last dispatches add nothing.
        Assert.Equal(new[] { "once", "always:2", "always:3" }, got);
    }

    [Fact]
    public void RepeatTimerFiresOnTimeAndStopsWhenUnregistered()
    {
        float start = Time.time;
        List<float> fired = new List<float>();
        int limited = 0;
        SimpleDelegate.VoidDelegate tick = delegate() { fired.Add(Time.time); };
        SimpleDelegate.VoidDelegate twice = delegate() { limited++; };
        TimerUtil.instance.registRepeatFunc(tick, 0.1f, -1);
        TimerUtil.instance.registRepeatFunc(twice, 0.05f, 2);
        TimerUtil.instance.update();
        Assert.Empty(fired);
        Assert.True(TimerUtil.instance.getFuncRetainTime(tick) > 0);

        // Capped at 1000 frames, so a timer that never fires ends the test instead of hanging it.
        for (int i = 0; i < 1000 && fired.Count < 2; i++)
        {
            EngineLoop.RunFrame();
            TimerUtil.instance.update();
        }
        //浮点累加的误差之内
        Assert.True(fired[0] >= start + 0.1f - 0.001f && fired[1] >= start + 0.2f - 0.001f);

        TimerUtil.instance.unregistRepeatFunc(tick);
        Assert.Equal(0, TimerUtil.instance.getFuncRetainTime(tick));
        // At a 0.1 interval, another half second would add about five ticks if the unregister had
        // not held. The 0.05 timer stays at its count of 2.
        float end = Time.time + 0.5f;
        for (int i = 0; i < 1000 && Time.time < end; i++)
        {
            EngineLoop.RunFrame();
            TimerUtil.instance.update();
        }
        Assert.Equal(2, fired.Count);
        Assert.Equal(2, limited);
    }

    [Fact]
    public void GameSettingReadsItsFile()
    {
        string root = AppContext.BaseDirectory;
        // Walks up from the test output folder to the directory holding Game.sln. If no such
        // directory exists, GetDirectoryName ends at null and Path.Combine throws.
        while (!File.Exists(Path.Combine(root, "Game.sln")))
        {
            root = Path.GetDirectoryName(root);
        }
        Environment.SetEnvironmentVariable("GAME_ROOT", root);
        string[] lines = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, GameSetting.FILE_NAME));

        // Lines are key=value. bool.ToString gives True or False, hence the ToLower to match the
        // file.
        Assert.Contains("loadResFromBundle=" + GameSetting.instance.loadResFromBundle.ToString().ToLower(), lines);
        Assert.Contains("isOffLine=" + GameSetting.instance.isOffLine.ToString().ToLower(), lines);
        Assert.Contains("maxWaitProto=" + GameSetting.instance.maxWaitProto, lines);
        Assert.NotNull(GameSetting.instance.unDebugProto);
    }

    [Fact]
    public void ChildrenByPreNameFollowTheirNumbers()
    {
        Transform parent = new GameObject("tabs").transform;
        foreach (string name in new[] { "tab2", "other", "tab0", "tab1", "tab4" })
        {
            new GameObject(name).transform.parent = parent;
        }
        // Children tab2, other, tab0, tab1 and tab4 give tab0, tab1, tab2 in number order: other
        // lacks the prefix, and tab4 comes after the missing tab3.
        Transform[] tabs = TransformUtil.getChildsByPreName(parent, "tab");
        Assert.Equal(new[] { "tab0", "tab1", "tab2" }, Array.ConvertAll(tabs, t => t.name));
        // The third argument changes the set: 1 yields two children, and -1 yields all four tab
        // children, tab4 included.
        Assert.Equal(2, TransformUtil.getChildsByPreName(parent, "tab", 1).Length);
        Assert.Equal(4, TransformUtil.getChildsByPreName(parent, "tab", -1).Length);
        Assert.Null(TransformUtil.tryGetCompoent<UILabel>(parent, "missing"));

        TransformUtil.destroyAllChild(parent);
        Assert.Equal(0, parent.childCount);
    }

    [Fact]
    public void CollectionAndConvertRules()
    {
        Assert.Equal(12, ConvertTry.toInt32("12"));
        Assert.Equal(0, ConvertTry.toInt32("x"));
        Assert.Equal(0, ConvertTry.toInt32(null));

        List<int[]> items = new List<int[]> { new[] { 3, 0 }, new[] { 1, 1 }, new[] { 3, 2 }, new[] { 1, 3 } };
        // Keys 3,1,3,1 tagged 0..3 sort to tags 1,3,0,2, so equal keys keep their original order.
        CollectionUtil.PaoSort(items, (a, b) => a[0] - b[0]);
        Assert.Equal(new[] { 1, 3, 0, 2 }, items.ConvertAll(i => i[1]));

        for (int i = 0; i < 50; i++)
        {
            int r = CollectionUtil.randomRange(1, 2);
            Assert.True(r == 1 || r == 2);
        }
        Assert.True(CollectionUtil.isIdxIvalid(0, 1) && !CollectionUtil.isIdxIvalid(1, 1));
    }
}
