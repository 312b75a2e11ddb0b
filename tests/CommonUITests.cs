/*
 * Drives UI widgets on bare GameObjects with no window loaded: page turning clamped to the page
 * count, a main/sub tab set built from two template children, and a tween that samples a progress
 * bar. Clicks go straight to the UIEventListener onClick delegate, so a missing handler throws a
 * NullReferenceException.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CommonUITests
{
    /// <summary>
    /// Exposes the protected initTabs and _subToogles, so the test can build tabs and inspect each
    /// main tab's sub toggles.
    /// </summary>
    private class TestTabs : TabAndSubTab
    {
        public void init(IList<string> mainNames, IList<string[]> subNames)
        {
            initTabs(mainNames, subNames);
        }

        public List<List<UIToggle>> subs
        {
            get { return _subToogles; }
        }
    }

    private static void click(GameObject go)
    {
        UIEventListener.Get(go).onClick(go);
    }

    [Fact]
    public void ScrollPageContainerStaysWithinPages()
    {
        GameObject pages = new GameObject("pages");
        for (int i = 0; i < 3; i++)
        {
            new GameObject("page" + i).transform.parent = pages.transform;
        }
        // With three child pages, five forward turns stop at index 2 and five backward turns stop
        // at 0.
        UIScrollPageContainer container = pages.AddComponent<UIScrollPageContainer>();
        for (int i = 0; i < 5; i++)
        {
            container.turnPage(1);
        }
        Assert.Equal(2, container.pageTurner.currentPageIndex);
        container.turnPage(-1);
        Assert.Equal(1, container.pageTurner.currentPageIndex);
        for (int i = 0; i < 5; i++)
        {
            container.turnPage(-1);
        }
        Assert.Equal(0, container.pageTurner.currentPageIndex);
    }

    [Fact]
    public void TabsOpenSubTabsOfClickedMainTabAndReportSelection()
    {
        GameObject table = new GameObject("table");
        // Each template needs a Label child with a UILabel, plus a UIToggle. The test expects main
        // tabs named main0 and main1 to be made from them.
        foreach (string n in new string[] { "mainTab", "subTab" })
        {
            GameObject pre = new GameObject(n);
            pre.transform.parent = table.transform;
            GameObject lbl = new GameObject("Label");
            lbl.transform.parent = pre.transform;
            lbl.AddComponent<UILabel>();
            pre.AddComponent<UIToggle>();
        }
        TestTabs tabs = table.AddComponent<TestTabs>();
        tabs.init(new string[] { "组队副本", "守卫水晶" }, new string[][] { new string[] { "简单", "困难", "噩梦" }, new string[] { "一", "二" } });
        int[] got = null;
        tabs.tabDelegate = (m, s) => got = new int[] { m, s };

        // Clicking main1 reports sub -1 and builds its two sub toggles, labelled from the second
        // name array.
        click(table.transform.Find("main1").gameObject);
        Assert.Equal(new int[] { 1, -1 }, got);
        Assert.Equal(2, tabs.subs[1].Count);
        Assert.Equal("二", tabs.subs[1][1].transform.Find("Label").GetComponent<UILabel>().text);

        click(tabs.subs[1][1].gameObject);
        Assert.Equal(new int[] { 1, 1 }, got);

        // Setting main 0, sub 2 rebuilds three subs under main 0, empties main 1's list and
        // switches the third toggle on.
        tabs.setTabValue(0, 2);
        Assert.Equal(0, tabs.currentMainToogleIdx);
        Assert.Equal(2, tabs.currentSubToogleIdx);
        Assert.Equal(3, tabs.subs[0].Count);
        Assert.Empty(tabs.subs[1]);
        Assert.True(tabs.subs[0][2].value);
    }

    [Fact]
    public void TweenProgressBarMovesBarFromTo()
    {
        GameObject go = new GameObject("bar");
        UIProgressBar bar = go.AddComponent<UIProgressBar>();
        TweenProgressBar tween = go.AddComponent<TweenProgressBar>();
        tween.from = 0.2f;
        tween.to = 0.6f;
        bool full = false;
        tween.fullBarCallback = () => full = true;
        // At half time the bar is 0.2 + (0.6 - 0.2) × 0.5 = 0.4.
        tween.Sample(0.5f, false);
        Assert.Equal(0.4f, bar.value, 3);
        tween.Sample(1f, true);
        Assert.Equal(0.6f, bar.value, 3);
        // Ending at 0.6 does not call fullBarCallback; ending at to = 1 does.
        Assert.False(full);
        tween.to = 1f;
        tween.Sample(1f, true);
        Assert.True(full);
    }
}
