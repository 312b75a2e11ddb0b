/*
 * Builds a two-level tab bar under this object from two hidden templates, mainTab and subTab.
 * initTabs creates one main tab per name. Selecting a main tab rebuilds the sub tabs under it from
 * the names at the same index. Clicks report (main, sub) through tabDelegate, while setTabValue
 * selects without reporting. A main click always reports sub as -1, because selection resets it.
 */
using UnityEngine;
using System.Collections.Generic;

//主页签和子页签: 点主页签展开它的子页签, 点子页签回调 tabDelegate
public class TabAndSubTab : MonoBehaviour
{
    public delegate void TabDelegate(int mainTabIndex, int subTabIndex);

    public TabDelegate tabDelegate;

    /// <summary>
    /// -1 means nothing is selected yet.
    /// </summary>
    protected int _currentMainToogleIdx = -1;
    protected int _currentSubToogleIdx = -1;
    protected List<UIToggle> _mainToogles = new List<UIToggle>();
    /// <summary>
    /// One list per main tab, in the same order as _mainToogles; after a rebuild only the current
    /// main tab's list holds toggles.
    /// </summary>
    protected List<List<UIToggle>> _subToogles = new List<List<UIToggle>>();

    private IList<string[]> _subTabNames;
    private GameObject _mainTabPre;
    private GameObject _subTabPre;

    public int currentMainToogleIdx
    {
        get { return _currentMainToogleIdx; }
    }

    public int currentSubToogleIdx
    {
        get { return _currentSubToogleIdx; }
    }

    /// <summary>
    /// subTabNames needs an entry for every main index that gets selected.
    /// </summary>
    protected void initTabs(IList<string> mainTabNames, IList<string[]> subTabNames)
    {
        _subTabNames = subTabNames;
        _mainTabPre = transform.Find("mainTab").gameObject;
        _subTabPre = transform.Find("subTab").gameObject;
        _mainTabPre.SetActive(false);
        _subTabPre.SetActive(false);
        for (int i = 0; i < mainTabNames.Count; i++)
        {
            GameObject go = NGUITools.AddChild(gameObject, _mainTabPre);
            go.name = "main" + i;
            go.SetActive(true);
            go.transform.Find("Label").GetComponent<UILabel>().text = mainTabNames[i];
            UIEventListener.Get(go).onClick = mainClick;
            _mainToogles.Add(go.GetComponent<UIToggle>());
            _subToogles.Add(new List<UIToggle>());
        }
        reposition();
    }

    //在 parent 下生成当前主页签的子页签
    protected virtual void initSubTabs(string[] subTabNames, GameObject parent = null)
    {
        // The sub tabs of every main tab are destroyed first, so only one main tab shows sub tabs
        // at a time.
        for (int i = 0; i < _subToogles.Count; i++)
        {
            foreach (UIToggle t in _subToogles[i])
            {
                Destroy(t.gameObject);
            }
            _subToogles[i].Clear();
        }
        GameObject p = parent == null ? gameObject : parent;
        for (int i = 0; i < subTabNames.Length; i++)
        {
            GameObject go = NGUITools.AddChild(p, _subTabPre);
            go.name = "sub" + i;
            go.SetActive(true);
            go.transform.Find("Label").GetComponent<UILabel>().text = subTabNames[i];
            UIEventListener.Get(go).onClick = subClick;
            // Filed under _currentMainToogleIdx, which the caller must set beforehand, as
            // selectMain does.
            _subToogles[_currentMainToogleIdx].Add(go.GetComponent<UIToggle>());
        }
        reposition();
    }

    //设置选中的页签, 不回调
    public void setTabValue(int mainTabIndex, int subTabIndex)
    {
        if (mainTabIndex < 0 || mainTabIndex >= _mainToogles.Count)
        {
            return;
        }
        // Example: setTabValue(1, 0) rebuilds main tab 1's sub tabs and turns on its first one.
        selectMain(mainTabIndex);
        // subTabIndex is not range checked: outside the list, every sub toggle turns off but the
        // index is still stored.
        _currentSubToogleIdx = subTabIndex;
        List<UIToggle> subs = _subToogles[mainTabIndex];
        for (int i = 0; i < subs.Count; i++)
        {
            subs[i].value = i == subTabIndex;
        }
    }

    private void selectMain(int idx)
    {
        _currentMainToogleIdx = idx;
        _currentSubToogleIdx = -1;
        for (int i = 0; i < _mainToogles.Count; i++)
        {
            _mainToogles[i].value = i == idx;
        }
        // Sub tabs are parented to the chosen main tab, and clicking the current main tab rebuilds
        // them as well.
        initSubTabs(_subTabNames[idx], _mainToogles[idx].gameObject);
    }

    private void mainClick(GameObject go)
    {
        int idx = _mainToogles.IndexOf(go.GetComponent<UIToggle>());
        selectMain(idx);
        if (tabDelegate != null)
        {
            tabDelegate(_currentMainToogleIdx, _currentSubToogleIdx);
        }
    }

    private void subClick(GameObject go)
    {
        _currentSubToogleIdx = _subToogles[_currentMainToogleIdx].IndexOf(go.GetComponent<UIToggle>());
        if (tabDelegate != null)
        {
            tabDelegate(_currentMainToogleIdx, _currentSubToogleIdx);
        }
    }

    private void reposition()
    {
        UITable table = GetComponent<UITable>();
        if (table != null)
        {
            table.repositionNow = true;
        }
    }
}
