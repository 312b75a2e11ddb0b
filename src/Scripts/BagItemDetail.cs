/*
 * Lists where a goods item can be obtained by filling a grid with one clickable entry per
 * resolvable normal and elite dungeon in its config. updateByModle accepts either a config or
 * goods data and clears the grid before the static builder adds entries from the given prefab.
 * Clicking an entry opens the dungeon map only once the player has reached that dungeon.
 */
using UnityEngine;

public class BagItemDetail : WindowBase {
	public GameObject fubenGridPre;

	UIGrid _fubenGrid;
	
	/// <summary>
	/// Only index 0 is read here, as the sprite for every dungeon entry.
	/// </summary>
	public static string[]GotNames = new string[]{
        "icon_fuben","icon_huodong","icon_baoxiang","icon_shangcheng","icon_jingjc","icon_micheng"
    };

	GoodsConfig _config;
	public override void initComponent ()
	{
		base.initComponent ();
		_fubenGrid =_transform.Find("GotPath/fubenIcon").GetComponent<UIGrid>();

	}
	public override void updateByModle (object initData)
	{
		TransformUtil.destroyAllChild(_fubenGrid.transform);
		// Any other kind of initData leaves the grid empty.
		if(initData is GoodsConfig)
		{
			updateByData(initData as GoodsConfig);
		}else if(initData is GoodsData)
		{
			updateByData((initData as GoodsData).config);
		}
	}

	public void updateByData(GoodsConfig config)
	{
		_config = config;
		updateConfigDetail (config,_fubenGrid,fubenGridPre);
	}

	public static void updateConfigDetail(GoodsConfig config,UIGrid grid,GameObject pre)
	{
		TransformUtil.destroyAllChild (grid.transform);
		foreach (int dungeonId in config.gotDungeon) {
			DungeonLevelConfig dunconfig = GameData.instance.configData.getDungeonsByID(dungeonId);
			// Ids without a dungeon config are skipped, so no entry appears for them.
			if(dunconfig!=null)
			{
				GameObject dunele = grid.gameObject.AddChild(pre);
				NGUITools.SetActive(dunele,true);
				GotIcon icon = new GotIcon(dunele.transform);
				icon.dungeon=dunconfig;
				icon.mes.text=dunconfig.dName;
				icon.isElite=false;
				IconMananger.instance.updateCommon(icon.icon,GotNames[0]);
			}
		}
		foreach (int dungeonId in config.gotElitedungeon) {
			DungeonLevelConfig dunconfig = GameData.instance.configData.getDungeonsByID(dungeonId);

			if(dunconfig!=null)
			{
				GameObject dunele = grid.gameObject.AddChild(pre);
				NGUITools.SetActive(dunele,true);
				GotIcon icon = new GotIcon(dunele.transform);
				icon.dungeon=dunconfig;
				// Elite entries get a label suffix and isElite true, which selects the elite
				// progress track in the click check.
				icon.mes.text=dunconfig.dName +"(精英)";
				icon.isElite=true;
				IconMananger.instance.updateCommon(icon.icon,GotNames[0]);
			}
		}
		// Makes UIGrid lay out the newly added children.
		grid.repositionNow=true;
	}
	class GotIcon
	{
		public UISprite icon;
		public UILabel fName;
		public UILabel mes;
		public Transform transform;
		public UIEventListener listener;
		public DungeonLevelConfig dungeon;
		public bool isElite;
		public GotIcon(Transform tf)
		{
			transform = tf;
			icon = tf.Find("icon").GetComponent<UISprite>();
			mes = tf.Find("mes").GetComponent<UILabel>();
			listener  = tf.Find("bg").gameObject.GetComponent<UIEventListener>();
			fName = tf.tryGetCompoent<UILabel>("fName");
			// Without a listener on "bg" the entry shows but does not respond to clicks.
			if(listener)
			{
				listener.onClick+=click;
			}
		}
		void click(GameObject go)
		{
			if(dungeon!=null)
			{
			   int isElite = this.isElite?1:0;
				// With a last enterable id of 1005, dungeon 1010 shows the tooltip, while 1005
				// itself opens.
				if(GameData.instance.myPlayer.getLastCanEnterDungeonID(this.isElite) < dungeon.id )
				{
					ToolTipManager.instance.showNormalMes("该副本还未开启哦");
					return;
				}
				// The map window receives the dungeon id and 1 for elite or 0 for normal.
				UIManager.instance.loadWindow("pre_ui_dungeon_map",new int[]{dungeon.id,isElite});
			}
		}
	}
}
