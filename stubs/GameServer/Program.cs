// Stand-in for the game's server: the command-line start. Not the real server.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        // Settings: GAME_SERVER_PORT (or --port N, default 8080), GAME_UDP_PORT (default 41234),
        // GAME_VERSION_CODE (default the game's own version_code, so no update is offered), GAME_FORCE_UPDATE (1: the
        // update offered is forced).
        public static int Main(string[] args)
        {
            int port = Setting("GAME_SERVER_PORT", 8080);
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
            int udpPort = Setting("GAME_UDP_PORT", 41234);
            int versionCode = Setting("GAME_VERSION_CODE", GameState.GameVersionCode);

            using var server = Server.Start(port, udpPort, versionCode);
            server.State.ForceUpdate = Setting("GAME_FORCE_UPDATE", 0) == 1;
            Console.WriteLine("listening on http://127.0.0.1:" + server.Port);
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
            done.Wait();
            return 0;
        }

        static int Setting(string name, int fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : int.Parse(v);
        }
    }
}
