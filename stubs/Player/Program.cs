// The host's start: builds the start scene, then runs the typed commands from standard input or the files named.
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = new Host(Console.Out);
            host.RunFile(Path.Combine(AppContext.BaseDirectory, "StartScene.txt"));
            if (args.Length == 0)
            {
                string line;
                while (!host.finished && (line = Console.ReadLine()) != null) host.Run(line);
            }
            foreach (string file in args)
            {
                if (host.finished) break;
                host.RunFile(file);
            }
            if (!host.finished) host.Run("quit");
            return 0;
        }
    }
}
