/*
 * Shows the growth guide as tabs, each of which fills a scrolling grid with GrowUpIcon rows built
 * from one config type. updateByModle picks the starting tab from an int argument or defaults to
 * 0. Toggling a tab rebuilds the whole grid from the config data.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GrowUpUI : WindowBase {

    private UIToggle[] _tabs;
    private int _currIdx;
    private GameObject _growUpItem;
    private UIScrollView _view;
    private UIGrid _grid;
    public override void initComponent() {
        base.initComponent();
        _view = _transform.Find("rightPage").GetComponent<UIScrollView>();
        _grid = _transform.Find("rightPage/grid").GetComponent<UIGrid>();
        _growUpItem = _transform.Find("growUpItem").gameObject;
        _growUpItem.SetActive(false);
       _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("tab"), "tab", 0);
        // Starting tab 0 off lets updateByModle set a tab to true as a real change, which fires
        // tabChangeHandler.
        _tabs[0].value = false;
        if (_tabs != null) {
            foreach (UIToggle tab in _tabs) {
                EventDelegate.Add(tab.onChange, tabChangeHandler);
            }
        }
    }

    public override void updateByModle(object initData) {
        base.updateByModle(initData);
        _currIdx = 0;
        // Only a boxed int picks the tab; any other value leaves tab 0.
        if (initData != null && initData is int) {
            _currIdx = Convert.ToInt32(initData);
        }
        if (_tabs[_currIdx].value) {
            selectPage(_currIdx);
        }
        else
            _tabs[_currIdx].value = true;
    }

    private void tabChangeHandler() {
        if (!UIToggle.current.value)
            return;
        int idx = CollectionUtil.getIndexOfInArray(_tabs, UIToggle.current);
        selectPage(idx);
    }

    private void selectPage(int index) {
        _currIdx = index;
        // Config types are counted from 1, so tab 0 loads type 1.
        CreateItem((index + 1));
    }

    private void CreateItem(int type) {
        List<GrowUpBookConfig> configs = GameData.instance.configData.getAllGrowUpBookConfig(type);
        GameObject item = null;
        TransformUtil.destroyAllChild(_grid.transform); ;
        GoodsGainWayConfig gainWayConfig = null;
        for (int i = 0; i < configs.Count; i++) {
             gainWayConfig = GameData.instance.configData.getGoodsGainWayById(configs[i].goUiId);
            if (gainWayConfig == null)
                continue;
            item = NGUITools.AddChild(_grid.gameObject, _growUpItem);
            // The name is the unlock level padded to three digits, for example 5 becomes "005" and
            // 30 becomes "030", so comparing names as text matches level order.
            item.name = string.Format("{0:D3}", gainWayConfig.limitLv);
            item.SetActive(true);
            GrowUpIcon GI = new GrowUpIcon(item.transform);
            // The alternation follows the config index, including skipped configs, so a skipped
            // entry can leave two adjacent rows with the same background.
            if (i % 2 != 0&&GI.gBg!=null)
            {
                GI.gBg.gameObject.SetActive(false);
            }
            GI.UpdateByConfig(configs[i]);
        }
        _grid.repositionNow = true;
        _view.ResetPosition();
    }
}
