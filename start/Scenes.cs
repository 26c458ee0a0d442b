/*
 * Builds each scene by name for the player loop. Every scene first gets the persistent object,
 * with a menu state chosen per scene, and then either the menu object with its camera, the
 * FirstTime scene or a level. The server URL and lite flag must be set before any build, because
 * Persistent copies them into the data and URL fields of its components.
 */
using System;
using UnityEngine;
using GameServerStub;

/// <summary>
/// The scenes that Unity would load, "Menus", "FirstTime" and "World_WW_LL", built as the game's own
/// code: the objects, named as the scripts find them, with their components and inspector values.
/// </summary>
public static class Scenes
{
	// The game's web server (stubs/GameServer, or the one a setting names), and the lite edition.
	public static string m_serverUrl = "http://127.0.0.1:8080/";
	public static bool m_lite = false;

	/// <summary>
	/// Any name other than Menus and FirstTime is taken for a level, so a mistyped name fails in
	/// the parsing below rather than being skipped.
	/// </summary>
	public static void Build(string name)
	{
		if (name == "Menus")
		{
			// Only the menu scene opens at the intro; FirstTime and the levels start in the main
			// menu state.
			Persistent(MB_Menu.MB_MenuState.MB_MenuStateIntro);
			Menus();
		}
		else if (name == "FirstTime")
		{
			Persistent(MB_Menu.MB_MenuState.MB_MenuStateMain);
			FirstTimeScene.Build();
		}
		else
		{
			// World_WW_LL, both from 01.
			string[] parts = name.Split('_');
			Persistent(MB_Menu.MB_MenuState.MB_MenuStateMain);
			// Both numbers are 1-based in the name and 0-based here. For example, World_02_05
			// splits into World, 02 and 05 and builds world 1, level 4. A name with fewer than
			// three parts throws IndexOutOfRangeException, and a part that is not a number throws
			// FormatException.
			LevelScene.Build(int.Parse(parts[1]) - 1, int.Parse(parts[2]) - 1);
		}
	}

	// ------------------------------------------------------------------ //
	// PERSISTENT OBJECT
	// ------------------------------------------------------------------ //

	// Every scene holds it, to be tried alone; the duplicate removes itself.
	static void Persistent(MB_Menu.MB_MenuState menuState)
	{
		GameObject root = Make.Object("PersistentData");

		MB_PersistentData data = root.AddComponent<MB_PersistentData>();
		GameData.Fill(data);
		// These are set after GameData.Fill, so these three values win over whatever Fill puts in
		// the same fields.
		data.m_menuState = menuState;
		data.m_applicationLite = m_lite;
		data.m_restart = false;

		root.AddComponent<MB_PlayerID>().m_urlGetPlayerId = m_serverUrl + GameServer.PlayerIdPath;
		MB_LeaderBoard leaderBoard = root.AddComponent<MB_LeaderBoard>();
		leaderBoard.m_urlSendPlayer = m_serverUrl + GameServer.SendPlayerPath;
		leaderBoard.m_urlGetLeaderBoard = m_serverUrl + GameServer.LeaderBoardPath;

		MB_Tutorial tutorial = root.AddComponent<MB_Tutorial>();
		tutorial.m_depth = -2;
		tutorial.m_style01 = Make.Style("Font01");
		// The small and medium font fields both take the single font of the Font01 style.
		tutorial.m_fonts01_Small = tutorial.m_fonts01_Medium = tutorial.m_style01.font;
		tutorial.m_background = Make.Texture("Tutorial_Background");
		tutorial.m_window = Make.Picture("Tutorial_Window", 40, 200, 560, 560);
		tutorial.m_title = new Rect(60, 230, 520, 80);
		tutorial.m_text = new Rect(80, 330, 480, 260);
		tutorial.m_start = Make.Button("Tutorial_Continue", 200, 620, 240, 100);

		MB_Fade fade = root.AddComponent<MB_Fade>();
		fade.m_depth = -10;
		fade.m_fadeBackground = Make.Texture("Fade");

		root.AddComponent<MB_SocialNetwork>();
		GameData.Fill(root.AddComponent<MB_StoreKit>());
		root.AddComponent<MB_TapJoy>();
		root.AddComponent<MB_Kiip>();
		root.AddComponent<MB_GameCenter>();
		root.AddComponent<MB_EtCaetera>().m_newsXml = m_serverUrl + GameServer.NewsPath;
		root.AddComponent<AudioSource>();

		Make.Object("SoundButton", root.transform).AddComponent<AudioSource>();
		foreach (string child in new[] { "GameCenter", "EtCaetera", "StoreKit", "TapJoy", "FaceBook_SocialNetwork", "Twitter_SocialNetwork" })
			Make.Object(child, root.transform);
	}

	// ------------------------------------------------------------------ //
	// MENUS
	// ------------------------------------------------------------------ //

	static void Menus()
	{
		GameObject o = Make.Object("Menu");
		MB_Menu menu = o.AddComponent<MB_Menu>();
		menu.m_style01 = Make.Style("Font01");
		menu.m_style02 = Make.Style("Font02");
		menu.m_style03 = Make.Style("Font03");
		menu.m_style04 = Make.Style("Font04");
		menu.m_fonts01_Small = menu.m_fonts01_Medium = menu.m_style01.font;
		menu.m_fonts02_Small = menu.m_fonts02_Medium = menu.m_style02.font;
		menu.m_fonts03_Small = menu.m_fonts03_Medium = menu.m_style03.font;
		menu.m_fonts04_Small = menu.m_fonts04_Medium = menu.m_style04.font;
		menu.m_wheels = Make.Textures("Menu_Wheel", 4);
		menu.m_smokes = Make.Textures("Menu_Smoke", 4);

		// The screens and windows go on this same Menu object.
		MenuScreens.Add(o);
		MenuWindows.Add(o);

		Make.Object("Camera").AddComponent<Camera>();
	}
}
