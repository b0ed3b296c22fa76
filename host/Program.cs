// The program's start: the host plays the engine's part for the game's scripts.
using System;

namespace Host
{
    public static class Program
    {
        /// <summary>Usage: Host [scene] (default Launch); the input script is read from standard input.</summary>
        public static int Main(string[] args)
        {
            GameHost host = new GameHost(Console.Out);
            host.Start(args.Length > 0 ? args[0] : "Launch");
            host.Run(Console.In);
            return 0;
        }
    }
}
