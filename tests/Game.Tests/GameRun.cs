using System;
using System.IO;
using System.Linq;
using GameServerStub;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started as the start program starts it (the scenes, the player loop, the server stand-in),
/// with a PlayerPrefs file of its own, driven by taps.
/// </summary>
public sealed class GameRun : IDisposable
{
	static GameServer s_server;
	readonly GameServer m_ownServer;
	public readonly string m_prefs;
	readonly string m_scene;

	public GameRun(string scene = "Menus", bool lite = false, string newsFile = null, string prefs = null)
	{
		if (newsFile != null)
		{
			m_ownServer = new GameServer(0, newsFile);
			m_ownServer.Start();
		}
		else if (s_server == null)
		{
			s_server = new GameServer(0, null);
			s_server.Start();
		}
		Scenes.m_serverUrl = (m_ownServer ?? s_server).Url;
		Scenes.m_lite = lite;
		m_prefs = prefs ?? Path.Combine(Path.GetTempPath(), "climb-test-" + Guid.NewGuid().ToString("N") + ".txt");
		m_scene = scene;
		Player.Output = null;
		Restart();
	}

	public GameServer Server { get { return m_ownServer ?? s_server; } }

	// Quits and starts the game again on the same PlayerPrefs file.
	public void Restart(string scene = null)
	{
		Player.Start(Scenes.Build, scene ?? m_scene, m_prefs);
	}

	public MB_PersistentData Data { get { return MB_PersistentData.m_instance; } }

	public void Wait(float seconds) { Player.Wait(seconds); }

	public void Tap(float x, float y, float settle = 1.0f)
	{
		Player.Tap(x, y);
		Player.Wait(settle);
	}

	public GuiControl Control(string text)
	{
		return Player.Drawn().LastOrDefault(c => c.Text == text || c.Text.StartsWith(text + " [") || c.Text.EndsWith("[" + text + "]"));
	}

	public bool Shows(string text) { return Control(text) != null; }

	// Taps the middle of the control showing that text (or texture name).
	public void TapOn(string text, float settle = 1.0f)
	{
		GuiControl c = Control(text);
		if (c == null)
			throw new InvalidOperationException("Not on screen: " + text + "\n" + string.Join("\n", Player.Drawn()));
		Tap(c.Rect.x + c.Rect.width / 2, c.Rect.y + c.Rect.height / 2, settle);
	}

	public bool Printed(string line) { return Player.Printed.Any(p => p.StartsWith(line)); }

	public void Dispose()
	{
		if (m_ownServer != null)
			m_ownServer.Stop();
		File.Delete(m_prefs);
	}
}
