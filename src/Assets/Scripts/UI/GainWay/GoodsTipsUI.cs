/*
 * Shows a row of reward icons built from [type, id, num] arrays, and on close sets GainItemManager
 * back to its message mode.
 */
using UnityEngine;

//奖励提示界面: 邮件、签到、日常任务、活跃度、神殿、VIP等领到的奖励 [type, id, num], 领奖时获得物品的盒子禁用, 关闭后恢复显示
public class GoodsTipsUI : WindowBase
{
	private UIGrid _grid;
	private GameObject _goodPre;

	public override void initComponent()
	{
		base.initComponent();
		_grid = _transform.Find("grid").GetComponent<UIGrid>();
		_goodPre = _transform.Find("grid/good").gameObject;
		// Moved out of the grid so clearing the grid never destroys the template.
		_goodPre.transform.parent = _transform;
		_goodPre.SetActive(false);
	}

	public override void updateByModle(object initData)
	{
		base.updateByModle(initData);
		TransformUtil.destroyAllChild(_grid.transform);
		// Any other data leaves the grid empty.
		int[][] items = initData as int[][];
		if (items != null)
		{
			for (int i = 0; i < items.Length; i++)
			{
				GameObject item = NGUITools.AddChild(_grid.gameObject, _goodPre);
				item.SetActive(true);
				new AwardsIcon(item.transform).updateByConfig(items[i]);
			}
		}
		// Lays out the new icons.
		_grid.repositionNow = true;
	}

	public override void close()
	{
		base.close();
		GainItemManager.instance.mode = GainItemManager.MODE_SHOW_MES;
	}
}
