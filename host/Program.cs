using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: `dotnet run --project host -- Game [--seed N]`, then commands on stdin, one a
    /// line. PlayerPrefs are kept in playerprefs.txt in the working directory.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0 || !Runner.Games.ContainsKey(args[0]))
            {
                Console.WriteLine("usage: Host <Game> [--seed N]; games: " + string.Join(", ", Runner.Games.Keys));
                return 1;
            }
            int seed = Environment.TickCount;
            int seedAt = Array.IndexOf(args, "--seed");
            if (seedAt >= 0) seed = int.Parse(args[seedAt + 1]);
            PlayerPrefs.FilePath = "playerprefs.txt";
            PlayerPrefs.Load();
            var runner = new Runner(args[0], seed);
            Console.WriteLine("started " + args[0] + " (seed " + seed + ")");
            string line;
            do
            {
                line = Console.ReadLine() ?? "quit";
            }
            while (runner.Execute(line));
            return 0;
        }
    }
}
