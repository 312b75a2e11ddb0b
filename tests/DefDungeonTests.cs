using Xunit;

// the defend dungeon: a defend room created in the team hall (daily system btn5, box0; the create window's tab 1) by
// 勇者, whom 小明 joins ready (1101: 1102, 1107), is started (1115: 1116); the defend scene is entered (1051: the player
// at the place 1052 names (the stand-in's 1053 gives that place 卫士's uid) and 小明 placed, the crystal, wave 1, its
// monster), the player's damage reported (1058) kills it on the server's word (1063) and ends it (1067): the result
// window shows the ranks and the reward, then back to the city
[Collection("Game")]
public class DefDungeonTests
{
    private const string RESULT = "UI/pre_ui_def_result(Clone)/";
    private readonly StartedGame _game;

    public DefDungeonTests(StartedGame game)
    {
        _game = game;
    }

    [Fact]
    public void ADefendRoomIsStartedFoughtAndEnded()
    {
        // The room helper returns the team detail screen. A reward count of 3 there means the room
        // was created.
        Assert.Contains("label  rewardTime: 3", TeamDungeonTests.CreateRoom(_game, "勇者", "main1"));

        _game.Click("UI/pre_ui_team_detail(Clone)/starBtn");
        // One wait covers the entry, the damage report and the end, since all of them run on the
        // frames.
        string s = _game.FramesUntil("[window] " + RESULT.TrimEnd('/'));
        Assert.Equal(11, DungeonSceneMan.instance.curType);
        Assert.Contains("sprite winIcon: win", s);
        Assert.Contains("label  wave: 1", s);
        Assert.Contains("label  rank0/pName: 勇者", s);
        Assert.Contains("label  rank1/pName: 小明", s);
        Assert.Contains("label  good1/num: X2", s);
        _game.Click(RESULT + "okBtn");
        // The newline matches the main window's own line, not longer names beginning with
        // pre_ui_main.
        _game.FramesUntil("[window] UI/pre_ui_main\n");
        Assert.Equal(3, GameModeController.curState);
        // The gold arrives after the return, so it is waited for.
        Assert.Contains("label  rightTop/gold: 1300", _game.FramesUntil("label  rightTop/gold: 1300"));
        // Gain boxes are closed before the bag is read.
        _game.CloseGainBoxes();
        Assert.Equal(12, GameData.instance.myPlayer.bag.getGoodsNumByConfigID(30001));
        UIManager.instance.closeAllWindow();
    }
}
