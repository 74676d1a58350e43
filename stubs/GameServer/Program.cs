// Stand-in for the game's HTTP server (a game's server, not rebuilt): a small program on
// 127.0.0.1 at the port GAME_SERVER_PORT names (5080 by default). GAME_SERVER_VERSION sets the
// game version it announces (1 by default). It runs until it is stopped.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main()
		{
			int port = Setting("GAME_SERVER_PORT", 5080);
			int version = Setting("GAME_SERVER_VERSION", 1);
			using (Server server = new Server(port, version))
			{
				server.Start();
				Console.WriteLine("game server stand-in listening on http://127.0.0.1:" + port + "/ (version " + version + ")");
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
				stop.WaitOne();
			}
		}

		static int Setting(string name, int fallback)
		{
			int value;
			return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : fallback;
		}
	}
}
