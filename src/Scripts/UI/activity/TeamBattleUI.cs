/*
 * Adapts the activity prepare window to team battles, where tabs split difficulties into the
 * ranges 1-20, 21-40 and 41-60. The selected tab fixes the range the container pages through.
 * getRealSelectedLevel turns tab and page into an absolute difficulty, which is used for the
 * unlock level, the remaining count and the team room.
 */
using System.Collections.Generic;

public class TeamBattleUI : ActivityPrepareUI {
    private UIToggle[] _tabs;

    /// <summary>
    /// Tab boundaries: tab i covers LEVELS[i]+1 to LEVELS[i+1], so only indexes 0 to 2 are valid.
    /// </summary>
    private readonly int[] LEVELS = new int[] { 0, 20, 40, 60 };
    private int _selectedIndex;

    public override void initComponent()
    {
        base.initComponent();

        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(transform.Find("tabs"),"tab");

        foreach(UIToggle tab in _tabs)
        {
            EventDelegate.Add(tab.onChange, tabChangeHandler);
        }
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(DungeonType.TeamBattle);

        int[] minAndMaxLv = selectMinAndMaxLv();
        _container.updateByTypeAndDifficulty(DungeonType.TeamBattle, minAndMaxLv[0], minAndMaxLv[1]);
        
    }

    protected override void updateunLockLevel(EventBase e)
    {
        // Set before the base call because the base has no TeamBattle branch and leaves _openLv as
        // it is.
        _openLv = GameData.instance.configData.getTeamDungeonConfigByDifficulty(getRealSelectedLevel()).enterLv;
        base.updateunLockLevel(e);
        if(_type == DungeonType.TeamBattle)
        {
            udpateBattleRetainTime();
        }
    }


    private void udpateBattleRetainTime()
    {
        // Activity store entries are keyed by 1400 plus the absolute difficulty.
        _retainTime =  GameData.instance.myPlayer.getActivityStoreDataByType(1400 + getRealSelectedLevel()).rewardTime;
            int maxTime = GameData.instance.configData.getActivityLimitByID((int)_type).enterTimes;
            _leftCount.text= _retainTime + "/" +maxTime ;
    }

    private int getRealSelectedLevel()
    {
        int lv = LEVELS[_selectedIndex];
       // Offsets the page by the dungeons counted up to the tab's lower bound: if
       // getTeamDungeonsByDiff(0, 20) returns 3 entries, page 0 of the second tab is difficulty 4.
       return GameData.instance.configData.getTeamDungeonsByDiff(0, lv).Count + _container.currentPage + 1;
        
    }

    private void tabChangeHandler()
    {
        // onChange also fires when a toggle turns off; only the newly checked tab acts.
        if(!UIToggle.current.value)return;

        int selectedIndex = CollectionUtil.getIndexOfInArray<UIToggle>(_tabs, UIToggle.current);

        if(_selectedIndex == selectedIndex)
        {
            return;
        }

        _selectedIndex = selectedIndex;

        int[] minAndMaxLv =  selectMinAndMaxLv();
        _container.updateByTypeAndDifficulty(DungeonType.TeamBattle, minAndMaxLv[0], minAndMaxLv[1]);
    }

    protected override void enter()
    {
        // The base closes the window and starts the activity flow for TeamBattle; the team room
        // then opens with the absolute difficulty.
        base.enter();

        int[] minAndMaxLv = selectMinAndMaxLv();
        List<TeamDungeonConfig> list = GameData.instance.configData.getTeamDungeonsByDiff(0,minAndMaxLv[1]);

        UIManager.instance.loadWindow("pre_ui_team_room", new TeamRoomUIData(DungeonType.TeamBattle, getRealSelectedLevel()));

        closeWin();
    }
    private int[] selectMinAndMaxLv()
    {
        return new int[]{ LEVELS[_selectedIndex] + 1, LEVELS[_selectedIndex+1]};
    }
}
