// The host's start: builds the start scene, then runs the typed commands from standard input or the .txt files named.
using System;
using System.IO;
using System.Linq;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = new Host(Console.Out);
            // --level LEVEL starts with that level (Scenes/LEVEL.txt) instead of the launch scene.
            int level = Array.IndexOf(args, "--level");
            if (level >= 0 && level + 1 < args.Length) host.StartLevel(args[level + 1]);
            else host.RunFile(Path.Combine(AppContext.BaseDirectory, "StartScene.txt"));
            // .txt arguments are files of commands; the others (a session file, -popupwindow) are the program's own.
            string[] files = args.Where(a => a.EndsWith(".txt", StringComparison.OrdinalIgnoreCase)).ToArray();
            if (files.Length == 0)
            {
                string line;
                while (!host.finished && (line = Console.ReadLine()) != null) host.Run(line);
            }
            foreach (string file in files)
            {
                if (host.finished) break;
                host.RunFile(file);
            }
            if (!host.finished) host.Run("quit");
            return 0;
        }
    }
}
