/*
 * Backs one row of the daily task list. UpdateBydata fills the description, activity value and
 * progress, and picks between the claim and go buttons. getRewards shows a fixed message and sends
 * message 624 with the task id. goToPage opens the screen named by the task's gain-way config and
 * then closes the daily system window.
 */
using UnityEngine;


public class TaskIcon
{
    public Transform transform;
    public DailyTaskConfig _config;
    private UILabel _des, _activeNum, _progressNum;
    private UIButton _goBtn, _getBtn;
	public Transform _splitBg;
    public TaskIcon(Transform tf)
    {
        transform = tf;
        _des = tf.tryGetCompoent<UILabel>("des");
        _activeNum = tf.tryGetCompoent<UILabel>("activeNum");
        _progressNum = tf.tryGetCompoent<UILabel>("progressNum");
        _goBtn = tf.tryGetCompoent<UIButton>("goBtn");
        _getBtn = tf.tryGetCompoent<UIButton>("getBtn");
		this._splitBg = tf.Find ("splitBg");
        EventDelegate.Add(_getBtn.onClick, getRewards);
        EventDelegate.Add(_goBtn.onClick, goToPage);
     
    
    }

    public void UpdateBydata(PlayerDailyTaskData configData)
    {
        _config = configData.config;
        if (_des) { _des.text = configData.config.desc;}
        if (_activeNum) { _activeNum.text = "+" + configData.config.active; }
        if (_progressNum) {
            // A target of zero or less blanks the progress text. Otherwise it reads, for example,
            // "2/5" for progress 2 against a target[1] of 5. That case also shows the go button
            // rather than the claim button.
            if (configData.config.target[1] <= 0)
            {
                _progressNum.text = string.Empty;
                
            }
            else {
                _progressNum.text = configData.curProgress + "/" + configData.config.target[1];
            }
        }
        if (_getBtn) { _getBtn.gameObject.SetActive(configData.curProgress >= configData.config.target[1]); }
        if (_goBtn) { _goBtn.gameObject.SetActive(configData.curProgress < configData.config.target[1]); }
    }
    public void getRewards()
    {
        ToolTipManager.instance.showNormalMes("活跃度+10！");
        NetManager.instance.sendProtoParams(624u, new object[] { _config.id });
    
    }
    public void goToPage()
    {

        GoodsGainWayConfig gConfig = GameData.instance.configData.getGoodsGainWayById(_config.taskUi);
        // A missing gain-way config or a level below its limit stops here, and the daily window
        // stays open.
        if(gConfig == null)	return;
        if (gConfig.limitLv > GameData.instance.myPlayer.playerLevel)
        {
            ToolTipManager.instance.showNormalMes(gConfig.limitLv + "级解锁");
            return;
        }
        // With one code, the window opens with that code parsed as an int. Several codes are
        // passed whole only to the dungeon map; for any other name, nothing opens, though the
        // daily window still closes.
        if (gConfig.uiCode.Length > 0)
        {
            if (gConfig.uiCode.Length == 1)
            {
                UIManager.instance.loadWindow(gConfig.uiName, int.Parse(gConfig.uiCode[0]));
            }               
            else if(gConfig.uiName == "pre_ui_dungeon_map")
            {
                UIUtil.openUI(gConfig.uiName, gConfig.uiCode);
            }
        }
        else if("pre_ui_pk_main" == gConfig.uiName)
        {
            UIUtil.openUI(gConfig.uiName, "1");
        }
        else
        {
            UIUtil.openUI(gConfig.uiName);   
			
        }
        UIManager.instance.closeWindow("pre_ui_daily_system");
    }

}
