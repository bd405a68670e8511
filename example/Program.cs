using System;
using System.IO;
using System.Linq;

/// <summary>
/// Starts the game as the phone would: the first scene is SelectPrank, which sends a new user to Start.
/// Commands are read from standard input, one a line (see README).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var save = Path.Combine(AppContext.BaseDirectory, "save");
        for (var i = 0; i < args.Length - 1; i++) if (args[i] == "--save") save = args[i + 1];
        Host.Setup(save, args.Contains("--test-mode"), true);
        Host.Open(Scenes.SelectPrank);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Host.Execute(line)) break;
        }
        return 0;
    }
}
