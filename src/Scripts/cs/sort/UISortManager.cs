/*
 * Assigns NGUI panel depths from an ordered list of layers, each holding main panels in slot
 * order, each main panel carrying its nested child panels. addPanelToLayer moves a panel into a
 * layer slot and marks the list dirty, and depths are rewritten only when update runs afterwards.
 * Higher layer numbers and later slots end up with higher depths.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISortManager
{
	/// <summary>
	/// Indexes into _sortList; LayerAlert gets the highest depths and LayerBackground the lowest.
	/// </summary>
	public const int LayerBackground = 0;
	public const int LayerMainUI = 1;
	public const int LayerUIBottom = 2;
	public const int LayerUI = 3;
	public const int LayerUITop = 4;
	public const int LayerGainBox = 5;
	public const int LayerTip = 6;
	public const int LayerLoading = 7;
	public const int LayerAlert = 8;
	
	private static UISortManager _instance;

	private class PanelMes
	{
		public UIPanel mainPanel;
		public UIPanel[] subPanels;

		public PanelMes(UIPanel pMain){
			mainPanel = pMain;
			List<UIPanel> panels = new List<UIPanel>();
			// Collects the panels under the main panel plus each one's own descendants, then
			// orders them with panelDepthCompare, which is negative when p1 is shallower, so their
			// relative order survives renumbering.
			subPanels = mainPanel.GetComponentsInChildren<UIPanel>(true);
			panels.AddRange(subPanels);
			for(int i = 0;i < subPanels.Length; i++){
				UIPanel[] cps = subPanels[i].GetComponentsInChildren<UIPanel>(true);
				panels.AddRange(cps);
			}
			subPanels = panels.ToArray();
			if(subPanels.Length == 0){
				subPanels = null;
			}
			else if(subPanels.Length > 1){
				//深度排序
				CollectionUtil.PaoSort<UIPanel>(subPanels, panelDepthCompare);
			}
		}

		private int panelDepthCompare(UIPanel p1, UIPanel p2){
			return p1.depth - p2.depth;
		}
	}

	private List<List<PanelMes>> _sortList;
	
	//是否排序
	private bool _shouldSort;

	public UISortManager ()
	{
		_sortList = new List<List<PanelMes>>();
	}
	public static UISortManager instance {
		get {
			if (_instance == null)
				_instance = new UISortManager ();
			return _instance;
		}
	}
	
	public void update ()
	{
		sortPanels ();
	}
	
	private void sortPanels ()
	{
		if(!_shouldSort){
			return;
		}	

		// Walks layers, then slots, then each entry's sub panels, handing out consecutive depths
		// from 0.
		int depth = 0;
		int layerCnt = _sortList.Count;
		int layerMemberCnt = 0;
		for (int i = 0; i < layerCnt; i ++) {
			List<PanelMes> layer = _sortList[i];
			if(layer != null){
				layerMemberCnt = layer.Count;
				for(int j = 0; j < layerMemberCnt; j++){
					layer[j].mainPanel.depth = depth;
					depth++;
					if(layer[j].subPanels != null){
						foreach(UIPanel panelItem in layer[j].subPanels){
							panelItem.depth = depth;
							depth++;
						}
					}
				}
			}
		}
		_shouldSort = false;
	}

	public void addPanelToLayer(UIPanel panel, int layer, int idx = int.MaxValue){
		if(panel == null){
			return;
		}
		List<PanelMes> targetLayer = CollectionUtil.tryGetItemAt(_sortList, layer);
		if(targetLayer != null){
			PanelMes layerMain = CollectionUtil.tryGetItemAt(targetLayer, idx == int.MaxValue ? 
			                                              targetLayer.Count - 1 : idx);
			// Already in the requested slot, or the last slot when idx is omitted, so nothing is
			// removed, reinserted or re-sorted.
			if(layerMain != null && layerMain.mainPanel == panel){
				//该紫层的设置已有过，无需重新设置
				return;
			}
		}

		int[] pos = removePanel(panel);
		while(_sortList.Count <= layer){
			_sortList.Add(new List<PanelMes>());
		}
		List<PanelMes> layerList = _sortList[layer];
		// Removal shifts later slots down in the same layer; e.g. moving from slot 1 to idx 4
		// inserts at slot 3.
		if(layer == pos[0] && pos[1] < idx && idx != int.MaxValue){
			idx--;
		}
		if(idx == int.MaxValue || idx >= layerList.Count){
			layerList.Add(new PanelMes(panel));
		}
		else{
			int realIdx = Mathf.Clamp(idx, 0, layerList.Count - 1);
			layerList.Insert(realIdx, new PanelMes(panel));
		}
		_shouldSort = true;
	}

	/**当前面板中有此面板返回相应的层级和索引，如果没有则返加-1 -1*/
	public int[] removePanel(UIPanel panel){
		// Searches from the highest layer and last slot, removes the first match and returns
		// [layer, slot], or [-1, -1] when absent; it does not mark the list for re-sorting.
		for(int i = _sortList.Count - 1; i >= 0; i--){
			List<PanelMes> item = _sortList[i];
			if(item == null){
				continue;
			}
			for(int j = item.Count - 1; j >= 0; j--){
				if(panel == item[j].mainPanel){
					item.RemoveAt(j);
					return new int[]{i, j};
				}
			}
		}
		return new int[]{-1, -1};
	}

	/**获取UIPanel对应的层级列表*/
	public int[] getPanelLayerAndIdx(UIPanel panel){
		for(int i = _sortList.Count - 1; i >= 0; i--){
			List<PanelMes> item = _sortList[i];
			if(item == null){
				continue;
			}
			for(int j = item.Count - 1; j >= 0; j--){
				if(panel == item[j].mainPanel){
					return new int[]{i, j};
				}
			}
		}
		return new int[]{-1, -1};
	}
}
