/*
 * Shows a level-up window with the previous and new user level stats side by side. initComponent
 * finds the "old" and "new" panels and wires the OK button to close the window. updateByModle then
 * fills one UserLvIcon per panel and plays the raise sound.
 */
using UnityEngine;


public class PlayerTeamUp:WindowBase
{

    private GameObject _oldObj;
    private GameObject _newObj;

    private UIButton _okBtn1;


    public override void initComponent()
    {
        base.initComponent();

        _oldObj = _transform.Find("old").gameObject;
        _newObj = _transform.Find("new").gameObject;

        _okBtn1 = _transform.Find("winBtn/okBtn1").GetComponent<UIButton>();
        EventDelegate.Add(_okBtn1.onClick, closeHandler ); 

    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // initData must be an object array holding the new level config at index 0 and the old one
        // at index 1.
        object[] objs = initData as object[];

        UserLvConfig newUser = objs[0] as UserLvConfig;
        UserLvConfig oldUser = objs[1] as UserLvConfig;

        UserLvIcon oldIcon = new UserLvIcon(_oldObj.transform);
        UserLvIcon newIcon = new UserLvIcon(_newObj.transform);
        oldIcon.UpdataData(oldUser, false, 0);
        newIcon.UpdataData(newUser, true, 0);

        SoundController.instance.playUI("sound_raise");

    }

    private void closeHandler() {
        closeWin();
    }
 
}

public class UserLvIcon
{
    public UILabel _lv;

    public UILabel _enargyMax;

    public UILabel _enargyGive;

    public UILabel _maxHeroLv;

    public UILabel _functionOpen;

    private Transform _tf;

    public UserLvIcon(Transform tf)
    {
        _tf = tf;
        // Any of these child labels may be absent from a panel; UpdataData writes only the labels
        // that test as present.
        _lv = TransformUtil.tryGetCompoent<UILabel>(_tf, "lv");
        _enargyMax = TransformUtil.tryGetCompoent<UILabel>(_tf, "enargyMax");
        _enargyGive = TransformUtil.tryGetCompoent<UILabel>(_tf, "enargyGive");
        _maxHeroLv = TransformUtil.tryGetCompoent<UILabel>(_tf, "maxHeroLv");
        _functionOpen = TransformUtil.tryGetCompoent<UILabel>(_tf, "functionOpen");
    }

    /// <summary>
    /// 数据更新
    /// </summary>
    /// <param name="ulc"> UserLvConfig</param>
    /// <param name="isNew">判断是新建还是旧的</param>
    public void UpdataData(UserLvConfig ulc, bool isNew, int physical) {
        if (_lv)
        {
            _lv.text = ulc.lv.ToString();
        }
        if (_maxHeroLv){
            _maxHeroLv.text = ulc.maxHeroLv.ToString();
        }
        if (_functionOpen) {
              // A null or empty functionOpen shows the placeholder text "无" rather than a blank
              // label.
              _functionOpen.text =string.IsNullOrEmpty(ulc.functionOpen)? "无" : ulc.functionOpen.ToString();
        }
    }
}
