/*
 * Lets the player choose which of two challenge variants to open. It marks each variant locked
 * when the player is below its level threshold, 15 and 35 by default. The shield objects are only
 * toggled on or off here, and the click handler opens pre_ui_pk with 1 or 2 without checking the
 * level.
 */
using UnityEngine;

public class PKMode : WindowBase
{
    private UIButton _enter1;
    private UIButton _enter3;

    private GameObject _shiled1;
    private GameObject _shiled3;

    public int enterLv1 = 15;
    public int enterLv3 = 35;
    public override void initComponent()
    {
        base.initComponent();
        _enter1 = _transform.Find("enter1").GetComponent<UIButton>();
        _enter3 = _transform.Find("enter3").GetComponent<UIButton>();
        _shiled1 = _transform.Find("shiled1").gameObject;
        _shiled3 = _transform.Find("shiled3").gameObject;
        EventDelegate.Add(_enter1.onClick, btnClickHandler);
        EventDelegate.Add(_enter3.onClick, btnClickHandler);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        int playerLv = GameData.instance.myPlayer.playerLevel;
        // A shield is active while playerLevel is strictly below the threshold, so a player at
        // level 15 sees the first variant unshielded.
        NGUITools.SetActive(_shiled1, playerLv < enterLv1);
        NGUITools.SetActive(_shiled3, playerLv < enterLv3);
    }

    private void btnClickHandler()
    {
        if (UIButton.current == _enter1)
        {
            UIUtil.openUI("pre_ui_pk", 1);
        }
        else if (UIButton.current == _enter3)
        {
            UIUtil.openUI("pre_ui_pk", 2);
        }
    }
}
