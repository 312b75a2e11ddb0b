using System;
using UnityEngine;
using Xunit;

// Job tests drive the game as the player program does; the engine, the game's singletons and the socket are one
// per process, so they share one started game and no test class runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartedGame
{
    public readonly GamePlayer player = new GamePlayer();
    public readonly string loginScreen;
    public readonly string notice = System.IO.File.ReadAllText(GamePlayer.FindRoot() + "/Assets/StreamingAssets/notice.txt").Trim();

    public StartedGame()
    {
        player.sleepMs = 1;
        player.Start();
        for (int i = 0; i < 300 && !Screen().Contains(notice); i++)
        {
            player.Frames(1);
        }
        loginScreen = Screen();
    }

    public string Screen()
    {
        return player.Run("screen");
    }

    public string Click(string path)
    {
        return player.Run("click " + path);
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<StartedGame>
{
}
