// Stands in for the game's server (203.0.113.10/.16): starts it on 127.0.0.1.
// usage: dotnet run --project stubs/GameServer [-- --port N]
// The port comes from --port, else GAME_SERVER_URL, else 8090; the data folder from GAME_SERVER_DATA.
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = GameServer.PortFromEnvironment();
            for (int i = 0; i < args.Length - 1; ++i)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
            }

            string dataFolder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            if (string.IsNullOrEmpty(dataFolder))
            {
                dataFolder = Path.Combine(Path.GetTempPath(), "EpicDragonsGameServer");
            }

            GameServer server = GameServer.Start(port, dataFolder);
            Console.WriteLine("Game server stand-in listening on " + server.Url + " (data in " + dataFolder + ")");

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
            {
                e.Cancel = true;
                quit.Set();
            };
            quit.WaitOne();
            server.Stop();
        }
    }
}
