/*
 * Lists the player's friends as icons in a scroll grid so one can be picked as a fight helper.
 * Each update rebuilds the icons from friendMan. While the window is open, a repeating timer
 * refreshes every icon's cooldown, and close unregisters it and destroys the icons. Select stores
 * the friend's id as the current fight friend, and cancel resets curFightHeroID3.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// @function:选择好友
/// </summary>	
public class FightSelectFriend : WindowBase
{
    /// <summary>
    /// This prefab is cloned once per friend and must be assigned before updateByModle runs.
    /// </summary>
    public GameObject iconPre;
    UIScrollView _view;
    UIGrid _grid;

    List<FriendIcon> _icons;
	
	public FightSelectFriend()
	{
		
	}

    public override void initComponent()
    {
        base.initComponent();

        _icons = new List<FriendIcon>();
        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
    }

    public override void open()
    {
        base.open();

        // Paired with unregistRepeatFunc in close, so the cooldown refresh stops when the window
        // closes.
        TimerUtil.instance.registRepeatFunc(updateCD, 1, -1);
    }

    public override void close()
    {
        base.close();

        TimerUtil.instance.unregistRepeatFunc(updateCD);
        TransformUtil.destroyAllChild(_grid.transform);
        _icons.Clear();
    }

    public override void updateByModle(object initData)
    {
        // The grid children and the icon list are cleared together, because updateCD walks the
        // list and the list must match the live icons.
        TransformUtil.destroyAllChild(_grid.transform);
        _icons.Clear();

        List<PlayerFriend> friends = GameData.instance.myPlayer.friendMan.getfriends();
        for (int i = 0; i < friends.Count; i++)
        {
            GameObject go = NGUITools.AddChild(_grid.gameObject, iconPre);
            FriendIcon icon = new FriendIcon(go.transform);

            icon.updateByData(friends[i]);
            icon.onClick = iconClickHandler;

            _icons.Add(icon);
        }

        updateCD();
        _grid.repositionNow = true;
        // The scroll view goes back to its start after the list is rebuilt.
        _view.ResetPosition();
    }

    void iconClickHandler(FriendIcon icon, UIButton btn)
    {
        if (btn == icon.selectBtn)
        {
            GameData.instance.myPlayer.friendMan.CurSelectFightFriend = icon.data.id;
            FightReadyUIT readyUI = UIManager.instance.getWiondowBase("pre_ui_fight_ready") as FightReadyUIT;
        }

        if (btn == icon.cancleBtn) 
        {
            GameData.instance.myPlayer.curFightHeroID3 = 0;
        }

        // The icons refresh right away instead of waiting for the next timer tick.
        updateCD(); 
    }

    void updateCD()
    {
        for (int i = 0; i < _icons.Count; i++) 
        {
            _icons[i].updateCDTime(); 
        }
    } 
}
