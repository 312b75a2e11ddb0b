// The player's entry: `dotnet run --project player/Player.csproj [COMMAND_FILE]`. Feeds the command file's lines
// (one command a line, # comments), else the console's, to GamePlayer.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        GamePlayer player = new GamePlayer();
        player.Start();
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!player.quit && (line = input.ReadLine()) != null)
        {
            if (args.Length > 0) Console.WriteLine("> " + line);
            player.Run(line);
        }
    }
}
