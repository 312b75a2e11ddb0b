/*
 * Lets the player create a team room from a form. initComponent caches the input fields, the
 * dungeon label and the confirm button. updateByModle then takes the main and sub tab indexes,
 * fills in default values, and wires up the confirm click and the tab callback. Tab changes update
 * the stored indexes and the dungeon label. Confirming turns the main tab into a dungeon kind and
 * sends the create request with the form values.
 */
using UnityEngine;

[System.Serializable]
public class CreateTeamUI : WindowBase
{
    [SerializeField]
    private TeamHallTabAndSubTab tabs;

    private UIInput _teamName;
    private UIInput _lv; 
    private UIInput _password; 
    private UILabel _dunName;

    private UIButton _confirmBtn;

    /// <summary>
    /// The main tab picks the dungeon kind, and the sub tab is zero-based. A negative value means
    /// nothing is selected.
    /// </summary>
    int _mainTabIndex;
    int _subTabIndex;

    public override void initComponent()
    {
        base.initComponent();

        tabs.init();

        _teamName = transform.Find("teamName/content").gameObject.GetComponent<UIInput>();
        _lv = transform.Find("levelNeed/content").gameObject.GetComponent<UIInput>();
        _password = transform.Find("password/content").gameObject.GetComponent<UIInput>();
        
        _dunName = transform.Find("dunSelect/content").gameObject.GetComponent<UILabel>();
        
        _confirmBtn = transform.Find("confirmBtn").gameObject.GetComponent<UIButton>();
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);

        // initData must be an int array with at least two entries. For example, {1, 0} selects the
        // second main tab and the first sub tab.
        int[] initArg = initData as int[];
        _mainTabIndex = initArg[0];
        _subTabIndex = initArg[1];

        
        //初始化ui
        _teamName.value = GameData.instance.myPlayer.name + "的队伍";
        _dunName.text = getDunNameByIndex();

        _lv.value = "1";
        _password.value = "";


        EventDelegate.Add(_confirmBtn.onClick, submitCreate);
        tabs.tabDelegate = tabChangedHandler;
    }

    void submitCreate()
    {
        // dtype stays 0 when the main tab is neither 0 nor 1.
        int dtype = 0;
        if (_mainTabIndex == 0)
            dtype = (int)Dungeon.TeamBattle;
        if (_mainTabIndex == 1)
            dtype = (int)Dungeon.DefDungeon;

        int minlv = ConvertTry.toInt32(_lv.value);

        if (_subTabIndex < 0)
        {
            ToolTipManager.instance.showNormalMes("请选择其中一个玩法");
            return;
        }

        // The password is kept on TeamRoomUI before the request is sent. The sub tab goes out
        // one-based, so sub tab 0 is sent as 1.
        TeamRoomUI.psd = _password.value;
        NetManager.instance.sendProtoParams((int)ProtoGC.GC_CREATE_TEAM, dtype, _subTabIndex + 1, minlv, _teamName.value, _password.value);

        closeWin();
    }

    public void tabChangedHandler(int mainTabIndex, int subTabIndex)
    {
        _mainTabIndex = mainTabIndex;
        _subTabIndex = subTabIndex;

        _dunName.text = getDunNameByIndex();

    }


    //根据索引显示名字,用于初始化副本名字,在tabChange的时候被调用
    private string getDunNameByIndex()
    {
        if (_mainTabIndex < 0 || _subTabIndex < 0)
        {
            return string.Empty;
        }
        // The label is the main tab name, a dot, and the level or difficulty name. Team battle
        // difficulty is looked up as sub index + 1, so sub tab 2 reads difficulty 3.
        DungeonType type = tabs.DUNGEON_TYPES[_mainTabIndex];
        if (type == DungeonType.DefDungeon)
        {
            return TeamHallTabAndSubTab.MAIN_TAB_NAMES[_mainTabIndex] + "." + DefDungeonController.DEF_LEVELS_NAME[_subTabIndex];
        }
        else if (type == DungeonType.TeamBattle)
        {
            return TeamHallTabAndSubTab.MAIN_TAB_NAMES[_mainTabIndex] + "." + GameData.instance.configData.getTeamDungeonConfigByDifficulty(_subTabIndex + 1).difficultyName;
        }
        else
        {
            return string.Empty;
        }
    }
}
