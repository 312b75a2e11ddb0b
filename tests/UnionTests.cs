using Xunit;

// union: the main interface's union button (MainUI idx 18) opens the union list when the player has none
// (JoinUnionUI, 1441/1442), where applying (1443) and creating (1462) are checked; a created union (1463, its info
// 1447/1448 and members 1450/1451) opens the union's main window (its notice edited, 1472; its applications 1455, one
// refused 1456, one accepted 1452), which the same button opens from then on
[Collection("Game")]
public class UnionTests
{
    private const string BTN18 = "UI/pre_ui_main/right/btnObjs2/btnTnObj/btn18";
    private const string JOIN = "UI/pre_ui_union_join(Clone)/";
    /// <summary>
    /// the create panel is a child of the join window, so its path starts with JOIN
    /// </summary>
    private const string NEW = JOIN + "pre_ui_create_union/";
    private const string MAIN = "UI/pre_ui_union_main(Clone)";
    private readonly StartedGame _game;

    public UnionTests(StartedGame game)
    {
        _game = game;
    }

    /// <summary>
    /// waits for a tip with this message and returns the screen
    /// </summary>
    private string Tip(string mes)
    {
        return _game.FramesUntil("mes: " + mes);
    }

    [Fact]
    public void TheUnionListTakesAnApplicationAndRefusesTheOthers()
    {
        _game.NewRoleGuideDone("阿飞");
        _game.Click(BTN18);
        // waits for the third union's row, so all three are listed
        string s = _game.FramesUntil("view/grid/00803/unionName");
        Assert.Contains("view/grid/00801/unionName: 龙腾", s);
        Assert.Contains("view/grid/00801/unionCount: 12/20", s);
        Assert.Contains("view/grid/00801/unionChairman: 小明", s);
        Assert.Contains("view/grid/00802/unionName: 星辰", s);
        // the first union is chosen at once: its notice shows without a click
        Assert.Contains("label  unionShow: 欢迎加入龙腾", s);

        // the first union, chosen at once, takes the application; 星辰 has it already; 猛虎 is full
        _game.Click(JOIN + "buttonUI/joinBtn");
        Assert.Contains("mes: 申请成功", Tip("申请成功"));
        _game.Click(JOIN + "view/grid/00802");
        Assert.Contains("label  unionShow: 只收活跃玩家", _game.Screen());
        _game.Click(JOIN + "buttonUI/joinBtn");
        Assert.Contains("mes: 已提交入会申请", Tip("已提交入会申请"));
        _game.Click(JOIN + "view/grid/00803");
        _game.Click(JOIN + "buttonUI/joinBtn");
        Assert.Contains("mes: 该公会人数已满", Tip("该公会人数已满"));
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void CreatingAUnionWantsItsNameAndGold()
    {
        // 1000 gold: an empty name, then too little gold for a union (20000)
        _game.NewRoleGuideDone("阿飞");
        _game.Click(BTN18);
        _game.FramesUntil("view/grid/00801");
        _game.Click(JOIN + "buttonUI/createBtn");
        // the name is typed empty on purpose: the form refuses it before the gold is checked
        _game.Type(NEW + "titleInput", "");
        _game.Click(NEW + "createUnionBtn");
        Assert.Contains("mes: 请填写完整信息", Tip("请填写完整信息"));
        _game.Type(NEW + "titleInput", "雄鹰");
        _game.Type(NEW + "orderInput", "一起打副本");
        _game.Click(NEW + "createUnionBtn");
        // 1000 gold is less than the 20000 a union costs
        Assert.Contains("mes: 金币不够哦", Tip("金币不够哦"));
        // a refused creation leaves the join window open
        Assert.Contains("[window] " + JOIN.TrimEnd('/'), _game.Screen());
        UIManager.instance.closeAllWindow();
    }

    [Fact]
    public void ACreatedUnionOpensItsMainWindow()
    {
        // 30000 gold: the union 雄鹰 is made, its main window shows it with its leader and members
        _game.NewRoleGuideDone("会长");
        _game.Click(BTN18);
        _game.FramesUntil("view/grid/00801");
        _game.Click(JOIN + "buttonUI/createBtn");
        _game.Type(NEW + "titleInput", "雄鹰");
        _game.Type(NEW + "orderInput", "一起打副本");
        _game.Click(NEW + "createUnionBtn");
        // waits for the second member's row, so the member list is drawn
        string s = _game.FramesUntil("view/grid/2/PlayerName");
        Assert.DoesNotContain("[window] " + JOIN.TrimEnd('/'), s);
        Assert.Contains("GuildInfo/unionName: 雄鹰", s);
        // 2/15: the leader and 小明; a new union holds 15, while 龙腾 holds 20
        Assert.Contains("GuildInfo/unionCount: 2/15", s);
        Assert.Contains("GuildInfo/unionNotice: 一起打副本", s);
        Assert.Contains("view/grid/1/unionType: [ff6600]会长[-][5aff00](在线)[-]", s);
        Assert.Contains("view/grid/2/PlayerName: 小明", s);
        Assert.Contains("button " + MAIN + "/requestListBtn", s);
        // 901 is the union id the server gives the created union
        Assert.Equal(901, GameData.instance.myPlayer.role.GuildId);

        // the leader cannot leave a union with members; an empty notice is refused, a new one shown
        _game.Click(MAIN + "/getOutBtn");
        Assert.Contains("mes: 踢除所有成员才可以退出公会", Tip("踢除所有成员才可以退出公会"));
        _game.Click(MAIN + "/Pages/basePage/noticeBtn");
        _game.Type(MAIN + "/Pages/noticePage/noticeInput", "");
        _game.Click(MAIN + "/Pages/noticePage/okBtn");
        Assert.Contains("mes: 请输入宣言", Tip("请输入宣言"));
        _game.Type(MAIN + "/Pages/noticePage/noticeInput", "周末打团");
        _game.Click(MAIN + "/Pages/noticePage/okBtn");
        Assert.Contains("mes: 修改成功", Tip("修改成功"));
        Assert.Contains("GuildInfo/unionNotice: 周末打团", _game.Screen());

        // the applications: 大刘 refused, 阿花 accepted joins the members
        _game.Click(MAIN + "/requestListBtn");
        _game.FramesUntil("requestPage/view/grid/1/PlayerName: 大刘");
        _game.Click(MAIN + "/Pages/requestPage/view/grid/1/delBtn");
        _game.Click(MAIN + "/Pages/requestPage/view/grid/2/okBtn");
        // "#2" names the second node of that path in the member grid
        s = _game.FramesUntil("basePage/view/grid/2#2/PlayerName: 阿花");
        // accepting 阿花 makes 3 of 15
        Assert.Contains("GuildInfo/unionCount: 3/15", s);
        // both applications handled: the request list is empty
        Assert.DoesNotContain("requestPage/view/grid/", s);

        // the union button now opens the main window
        UIManager.instance.closeAllWindow();
        // the player now has a union, so the same button opens the main window, not the join
        // window
        _game.Click(BTN18);
        s = _game.FramesUntil("GuildInfo/unionName: 雄鹰");
        Assert.Contains("[window] " + MAIN, s);
        Assert.DoesNotContain("[window] " + JOIN.TrimEnd('/'), s);
        UIManager.instance.closeAllWindow();
    }
}
