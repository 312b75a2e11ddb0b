/*
 * Wraps one item-source entry. It fills a place label and an icon sprite, and for dungeon sources
 * it builds one clickable child per dungeon id. Clicking the entry itself calls gwClick. Clicking
 * a dungeon child checks the player's progress, remembers the dungeon id and type, and asks the
 * main map to walk to a fixed point, with gotoDungeon set as the hook that then opens the dungeon
 * map. The static gotoUIByConfig opens the window named by a source config and closes the caller's
 * window.
 */
using UnityEngine;
using System;

public class GainWayIcon 
{
		public delegate void GainWayClick (GainWayIcon icon);

		public Transform _tf;
		public UIGrid _childs;
		public UILabel _place;
		public UISprite _icon;
		private UIEventListener objClick;

		public GainWayClick gwClick;//点击

		public DungeonLevelConfig dlConfig;

		public  GoodsGainWayConfig ggConfig;

		public GainWayIcon (Transform tf)
		{
				this._tf = tf;
				this._childs = TransformUtil.tryGetCompoent<UIGrid> (tf, "childs");
				this._place = TransformUtil.tryGetCompoent<UILabel> (tf, "place");
				this._icon = TransformUtil.tryGetCompoent<UISprite> (tf, "icon");
			
				objClick = tf.GetComponent<UIEventListener> ();
				if (objClick != null) {
					objClick.onClick = btnHandler;
				}
		}

		void btnHandler (GameObject icon)
		{
				if (gwClick != null) {
						gwClick (this);
				}
		}

		/// <summary>
		/// The elite flag is kept for gotoScenc, which uses it both for the unlock check and as the
		/// dungeon type (1 for elite, 0 for normal).
		/// </summary>
		public void UpdataByData (int[] data, GameObject child, bool isElite)
		{
			
				if (_place) {
						_isElite = isElite;
						if (isElite) {
							_place.text = "精英副本";
						} else {
							_place.text = "副本";
						}
				} 
			
				if (_icon != null) {
					_icon.spriteName = "gain_" + 0;
				}
			
				if (_childs) {
						CreateChilds (_childs.gameObject, child, data);
				}
		}
		
		public void UpdataByData (GoodsGainWayConfig config)
		{
				ggConfig = config;

				if (_place) {
						_place.text = config.desc;
				}
			
				if (_icon != null) {
					_icon.spriteName = "gain_" + config.id;
				}
		}
	
		/// <summary>
		/// dlConfig ends up holding the config of the last id that resolved, and ids with no config
		/// get no child. Each child is named after its dungeon id so that gotoScenc can read the id
		/// back.
		/// </summary>
		public void CreateChilds (GameObject parent, GameObject child, int[] data)
		{
				GameObject childOne = null;
				for (var i = 0; i < data.Length; i++) {
						dlConfig = GameData.instance.configData.getDungeonsByID(data [i]);
						if (dlConfig == null) {
							continue;
						}
						childOne = NGUITools.AddChild (parent, child);
						childOne.transform.Find ("place").GetComponent<UILabel> ().text = dlConfig.dName;
						childOne.name = dlConfig.id + string.Empty;
						childOne.GetComponent<UIEventListener> ().onClick = gotoScenc;
						childOne.SetActive (true);
				}
		
				_childs.repositionNow = true;
				// The grid is flagged to reposition but left hidden, so some other code has to
				// show it.
				_childs.gameObject.SetActive (false);
		}
		
		public void gotoScenc (GameObject obj)
		{
			if (dlConfig == null) {
				return;
			}
			
			int lessonId = Convert.ToInt32 (obj.name);
			
			int lessonType = _isElite?1:0;
			// Example: if the last enterable id is 10005, a child named 10006 only shows the
			// tooltip and returns.
			if (GameData.instance.myPlayer.getLastCanEnterDungeonID(_isElite) < lessonId) {
				ToolTipManager.instance.showNormalMes("该副本还未开启哦");
				return;
			}
			
			this.dungeonId = lessonId;
			this.dungeonType = lessonType;
						
			// gotoDungeon reads dungeonId and dungeonType, so both are set above before this hook
			// can fire.
			MainMapControl.instance.openUIFunc = gotoDungeon;
			MainMapControl.instance.autoMoveQuestNpc(new Vector2(MapProtoHandler.changeToClientPOs(6094), MapProtoHandler.changeToClientPOs(6074)), false, false);
			UIManager.instance.closeWindow("pre_ui_bag");
		}
	
		public static void gotoUIByConfig (GoodsGainWayConfig config, string currUI)
		{
				if (config.limitLv > GameData.instance.myPlayer.playerLevel) {
					ToolTipManager.instance.showNormalMes(config.limitLv + "级解锁");
					return;
				}
				
				// A single uiCode entry is parsed as an int and passed to loadWindow. Several
				// entries are passed on as strings, and only for the dungeon map window.
				if (config.uiCode.Length > 0) {
						if (config.uiCode.Length == 1) {
								UIManager.instance.loadWindow (config.uiName, int.Parse (config.uiCode [0]), null, null, true, true, 0.5f, 3);
						} else if (config.uiName == "pre_ui_dungeon_map"){
								UIUtil.openUI (config.uiName, config.uiCode);
						}
				} else if ("pre_ui_pk_main" == config.uiName) {
					UIUtil.openUI(config.uiName, "1");//跳转远古战场  1、远古战场  2、黑暗幻界 3、沙城争霸
				} else {
						UIUtil.openUI (config.uiName, null);
				}
				UIManager.instance.closeWindow (currUI);
		}
		
		public void gotoDungeon(object obj) {
			UIManager.instance.loadWindow("pre_ui_dungeon_map", new int[] { dungeonId, dungeonType }, null, null, true, true, 0.5f, 3);
		}
		
		private bool _isElite;
		
		private int dungeonId;
		private int dungeonType;
}
