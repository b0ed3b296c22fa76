// Stand-in for the game's web and licence servers (not available): starts StubServer on 127.0.0.1 until stopped.
using System;
using System.Threading;

namespace Stubs.Server
{
    /// <summary>Command line start: port from the first argument (or --port N), else SERVER_PORT, else 8080.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            string text = null;
            if (args.Length >= 2 && args[0] == "--port")
            {
                text = args[1];
            }
            else if (args.Length >= 1)
            {
                text = args[0];
            }
            else
            {
                text = Environment.GetEnvironmentVariable("SERVER_PORT");
            }
            if (!string.IsNullOrEmpty(text) && (!int.TryParse(text, out port) || port < 0 || port > 65535))
            {
                Console.Error.WriteLine("usage: Server [--port] <port>   (or SERVER_PORT; default 8080)");
                return 2;
            }

            using (StubServer server = new StubServer(Console.Out))
            {
                server.Start(port);
                Console.Error.WriteLine("listening on " + server.BaseUrl);
                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
                stop.Wait();
                server.Stop();
            }
            return 0;
        }
    }
}
