/*
 * Fills the team hall's two-level tab bar: main tabs for the team dungeon and the defense dungeon,
 * with sub-tabs for each one's difficulties. init reads the team dungeon difficulties from config
 * and the defense levels from DefDungeonController. The overload then stores the level arrays
 * before building the tabs. Each time sub-tabs are built for the current main tab, the override
 * writes the matching level into each sub-tab's "lv" label.
 */
using System.Collections.Generic;

/// <summary>
/// 组队大厅 主子页面选择
/// </summary>
class TeamHallTabAndSubTab : TabAndSubTab
{
	public static readonly string[] MAIN_TAB_NAMES = new string[] { "组队副本", "守卫水晶" };
	/// <summary>
	/// Indexed by the current main tab index, so its order must match MAIN_TAB_NAMES.
	/// </summary>
	public readonly DungeonType[] DUNGEON_TYPES = new DungeonType[]{
		DungeonType.TeamBattle,DungeonType.DefDungeon };

	public DungeonType getCurDunType()
	{
		return DUNGEON_TYPES[_currentMainToogleIdx];
	}

	private IList<int[]> _levels;

	public void init()
	{
		List<string> dn1 = new List<string>(); 
		List<string> dn2 = new List<string>();
		List<int> enterLevels = new List<int>();

		int num = GameData.instance.configData.getTeamDungeonNum();
		for (int i = 0; i < num; i++)
		{
			// Config difficulties are 1-based, so loop index 0 reads difficulty 1.
			dn1.Add(GameData.instance.configData.getTeamDungeonConfigByDifficulty(i + 1).difficultyName);
			enterLevels.Add(GameData.instance.configData.getTeamDungeonConfigByDifficulty(i + 1).enterLv);
		}
		for (int i = 0; i < DefDungeonController.DEF_LEVELS_NAME.Length; i++)
		{
			dn2.Add(DefDungeonController.DEF_LEVELS_NAME[i]);
		}		
		init(MAIN_TAB_NAMES, new string[][] { dn1.ToArray(), dn2.ToArray() },
			new int[][] { enterLevels.ToArray(), DefDungeonController.DEF_LEVELS });
	}

	public void init(IList<string> mainTabNames, IList<string[]> subTabNames, IList<int[]> levels)
	{
		// Must be set before initTabs, because the initSubTabs override reads _levels while the
		// tabs are being built.
		_levels = levels;
		initTabs(mainTabNames, subTabNames);
	}

	protected override void initSubTabs(string[] subTabNames, UnityEngine.GameObject parent = null)
	{
		base.initSubTabs(subTabNames,parent);		
		// Only the current main tab's toggles are labelled, and toggle i reads _levels[main][i],
		// so each level array needs at least as many entries as that tab has sub-tabs.
		for (int i = 0; i < _subToogles[_currentMainToogleIdx].Count; i++)
		{
			UnityEngine.Transform lv = _subToogles[_currentMainToogleIdx][i].transform.Find("lv");
			if (lv != null)
			{
				lv.GetComponent<UILabel>().text = _levels[_currentMainToogleIdx][i].ToString();
			}				
		}
	}


}
