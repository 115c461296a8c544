// Stand-in for the web services' hosting: `dotnet run --project stubs/WebService -- PORT FOLDER` serves 127.0.0.1:PORT until stopped.
using System;
using System.Threading;

namespace WebService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length != 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: WebService PORT FOLDER");
                return 2;
            }
            var server = new Server { log = Console.Out };
            server.Start(port, args[1]);
            Console.WriteLine("Web service stand-in on http://127.0.0.1:" + port + "/ serving " + server.folder);
            Console.WriteLine("Point the Player at it: PLAYER_WEB_SERVICE=http://127.0.0.1:" + port);
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
