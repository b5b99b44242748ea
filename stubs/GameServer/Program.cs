// Stand-in for the game's server: command line.
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// dotnet run --project stubs/GameServer [port] [statefile] [settingdir]
    /// Runs until Enter or Ctrl+C.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : GameServerStandIn.DefaultPort;
            string statePath = args.Length > 1 ? args[1] : null;
            string settingDir = args.Length > 2 ? args[2] : null;

            GameServerStandIn server = new GameServerStandIn(port, statePath, settingDir);
            server.Start();

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            Console.WriteLine("[GameServer] running; Enter or Ctrl+C stops it");
            new Thread(() => { if (Console.ReadLine() != null) stop.Set(); }) { IsBackground = true }.Start();
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
