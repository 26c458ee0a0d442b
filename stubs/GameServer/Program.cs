// Stands in for the game's web server, run on its own:
//	dotnet run --project stubs/GameServer -- [port] [newsfile]
// port defaults to GAME_SERVER_PORT, else 8080 (0 picks a free one); newsfile defaults to
// GAME_NEWS_FILE. Prints its URLs, then serves until killed or until its standard input ends.

using System;

namespace GameServerStub
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			string newsFile = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_NEWS_FILE");
			int port = 8080;

			if (!string.IsNullOrEmpty(portText) && !int.TryParse(portText, out port))
			{
				Console.Error.WriteLine("GameServer: bad port " + portText);
				return 2;
			}

			GameServer server = new GameServer(port, newsFile);
			server.Start();

			Console.WriteLine(server.Url);
			Console.WriteLine("playerid: " + server.PlayerIdUrl);
			Console.WriteLine("send: " + server.SendPlayerUrl);
			Console.WriteLine("leaderboard: " + server.LeaderBoardUrl);
			Console.WriteLine("news: " + server.NewsUrl);
			Console.Out.Flush();

			while (Console.In.ReadLine() != null)
			{
			}

			server.Stop();
			return 0;
		}
	}
}
