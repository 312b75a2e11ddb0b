/*
 * Binds one growth-guide row to a GrowUpBookConfig: shows its name, and hides the go-to button
 * with a lock text when the linked gain way needs a higher level or an unfinished guide. The click
 * handler opens the gain way's window, except for goUiId 12 while getLastCanEnterDungeonID(false)
 * is below 2001.
 */
using UnityEngine;

public class GrowUpIcon
{
    public Transform _tf;
    private UILabel _gName;
    private UILabel _lockDesc;
    public UISprite gBg;
    private UIButton _goToBtn;

	private GrowUpBookConfig _config;
	public GrowUpIcon(Transform tf)
	{
		_tf = tf;
        _gName = TransformUtil.tryGetCompoent<UILabel>(tf, "gName");
        _lockDesc = TransformUtil.tryGetCompoent<UILabel>(tf, "lockDesc");
        gBg = TransformUtil.tryGetCompoent<UISprite>(tf, "gBg");
        _goToBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "goToBtn");
        // Every child is optional: a missing part yields null and is skipped here and in
        // UpdateByConfig.
        if (_goToBtn)
            EventDelegate.Add(_goToBtn.onClick, goToHandler);
	}

	public void UpdateByConfig(GrowUpBookConfig config)
	{
		if(config == null)
			return;
        _config = config;

        if (_gName)
            _gName.text = config.gName;

        var tmpGoto = GameData.instance.configData.getGoodsGainWayById(config.goUiId);
        if (tmpGoto != null) {
            // With limitLv 30 and player level 25, the label reads "30级解锁" and the button is
            // hidden.
            if (tmpGoto.limitLv > GameData.instance.myPlayer.playerLevel) {
                if (_lockDesc) {
                    _lockDesc.text = tmpGoto.limitLv+"级解锁";
                    _lockDesc.gameObject.SetActive(true);
                }
                if (_goToBtn)
                    _goToBtn.gameObject.SetActive(false);
            }
            // This check runs after the level check, so when both locks apply the guide text
            // replaces the level text.
            if (!GameData.instance.myPlayer._finishGuids.Contains(tmpGoto.limitGuid) && tmpGoto.limitGuid > 0) {
                if (_lockDesc) {
                    _lockDesc.text = "任务解锁";
                    _lockDesc.gameObject.SetActive(true);
                }
                if (_goToBtn)
                    _goToBtn.gameObject.SetActive(false);
            }
         }
	}

    private void goToHandler() {
        if (_config != null) {
            var config1 = GameData.instance.configData.getGoodsGainWayById(this._config.goUiId);
            if (config1 == null) return;
            // The gain way is fetched again at click time; if none exists, nothing happens.
            if (_config.goUiId == 12) {
                if (GameData.instance.myPlayer.getLastCanEnterDungeonID(false) < 2001) {
                    ToolTipManager.instance.showNormalMes("精英副本未开启哦");
                    return;
                }
            }
            GainWayIcon.gotoUIByConfig(config1, "pre_ui_grow_up_book");
        }
    }
}
