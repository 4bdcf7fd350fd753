// Stand-in for the game's PHP server: starts it on the port given as the first argument or in
// GAME_SERVER_PORT (default 8642) and runs until killed.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			string value = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int port = int.TryParse(value, out int p) ? p : 8642;
			var server = new Server();
			server.Start(port);
			Console.WriteLine("[server] listening on 127.0.0.1:" + server.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
