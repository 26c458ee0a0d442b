using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using GameServerStub;

/// <summary>
/// The start: builds the first scene ("Menus" unless an argument names another, such as World_01_01)
/// and plays the game by the commands typed on standard input, one a line (see the README).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		GameServer server = Configure();
		Player.Start(Scenes.Build, args.Length > 0 ? args[0] : "Menus", PrefsPath());

		string line;
		while ((line = Console.In.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				Run(line.Trim());
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("? " + line);
			}
		}

		if (server != null)
			server.Stop();
		return 0;
	}

	// Settings: GAME_SERVER_URL (else the server stand-in is started on a free loopback port, with the
	// news of GAME_NEWS_FILE), GAME_LITE=1 for the lite edition.
	public static GameServer Configure()
	{
		GameServer server = null;
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(url))
		{
			server = new GameServer(GameServer.FreePort(), Environment.GetEnvironmentVariable("GAME_NEWS_FILE"));
			server.Start();
			url = server.Url;
		}
		Scenes.m_serverUrl = url.EndsWith("/") ? url : url + "/";
		Scenes.m_lite = Environment.GetEnvironmentVariable("GAME_LITE") == "1";
		return server;
	}

	// GAME_PREFS names the PlayerPrefs file.
	public static string PrefsPath()
	{
		string path = Environment.GetEnvironmentVariable("GAME_PREFS");
		return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "climb", "PlayerPrefs.txt") : path;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		switch (w[0])
		{
			case "wait": Player.Wait(Number(w[1])); break;
			case "tap": Player.Tap(Number(w[1]), Number(w[2])); break;
			case "drag": Player.Drag(Number(w[1]), Number(w[2]), Number(w[3]), Number(w[4])); break;
			case "type": Player.Type(Number(w[1]), Number(w[2]), line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[3]); break;
			case "screen":
				foreach (GuiControl c in Player.Drawn())
					Console.WriteLine(c);
				break;
			case "objects":
				foreach (string o in Player.Objects())
					Console.WriteLine(o);
				break;
			default: Console.WriteLine("? " + line); break;
		}
	}
}
