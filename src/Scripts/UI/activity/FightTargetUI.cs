/*
 * Shows a target window for the dungeon type passed in, caching its mes-prefixed children and
 * looking up the type's description config.
 */
using UnityEngine;

public class FightTargetUI : WindowBase {

	Transform[] _mes;
	UIButton _closeBtn;
	DungeonType _type;
	public override void initComponent()
	{
		base.initComponent ();
		_mes = TransformUtil.getChildsByPreName(transform,"mes");
		_closeBtn = transform.Find ("closeBtn").GetComponent<UIButton> ();
		EventDelegate.Add(_closeBtn.onClick,onClickHandler);
	}

	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
		_type = (DungeonType)(int)initData;
		ActivityDescriptionConfig config = GameData.instance.configData.getActivityDescriptionConfigByType (_type);
		if (config == null)
			return;
	}

	void onClickHandler()
	{
		closeWin ();
		// Closing also raises dungeon_start, so the dungeon begins only once this window is
		// dismissed.
		MvcEventDispatcher.instance.dispatch(new EventBase("dungeon_start"));
	}
}
