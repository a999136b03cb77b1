// Stand-in for the game's server: the console start. The port comes from the first argument, else
// from the port of GAME_API_URL, else a free one; it prints the base URL and runs until Ctrl-C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 0;
            string url = Environment.GetEnvironmentVariable("GAME_API_URL");
            if (args.Length > 0) port = int.Parse(args[0]);
            else if (!string.IsNullOrEmpty(url)) port = new Uri(url).Port;

            using (Server server = new Server(port))
            {
                server.Start();
                Console.WriteLine(server.Url);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
        }
    }
}
