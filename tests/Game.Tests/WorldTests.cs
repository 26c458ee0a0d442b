using System;
using System.Linq;
using UnityEngine;
using Xunit;

// World select, buying a world, the level list, the world intro and LoadLevel's locked levels.
// Layout (start/MenuScreens.cs): the go button covers the photo (90, 250, 460, 340), the world's
// buy button is (170, 760, 300, 90), back is (20, 20, 100, 100); level items are 260x110, level 1
// at (50, 790), level 2 at (330, 790), level 3 at (330, 655). The HUD's restart is (480, 18, 64, 64).
public class WorldTests
{
	// From the intro to the world screen.
	static void ToWorlds(GameRun game)
	{
		game.Wait(5.0f);
		game.TapOn("Play");
	}

	// Dragging left over the photos brings the next world.
	static void NextWorld(GameRun game)
	{
		Player.Drag(540, 400, -400, 0);
		game.Wait(1.0f);
	}

	// Progress set through the game's own data, saved, and the game started again on it.
	static void Progress(GameRun game, Action<MB_PersistentData> change)
	{
		game.Wait(1.0f);
		change(game.Data);
		game.Data.SavePrefs(false);
		game.Restart();
	}

	static Rect[] Rects(string text)
	{
		return Player.Drawn().Where(c => c.Text == text).Select(c => c.Rect).ToArray();
	}

	static int Count(string text) { return Rects(text).Length; }

	// A button drawn with that texture and no text.
	static GuiControl Button(string texture)
	{
		return Player.Drawn().LastOrDefault(c => c.Text == " [" + texture + "]");
	}

	// ------------------------------------------------------------------ //
	// WORLD SELECT
	// ------------------------------------------------------------------ //

	[Fact]
	public void WorldScreenShowsTheWorldsAndADragSettlesOnTheNextUpToTheTrailingPage()
	{
		using (GameRun game = new GameRun())
		{
			ToWorlds(game);
			Assert.True(game.Shows("Menu_World_Photo_01") && game.Shows("Menu_World_Plank_01") && game.Shows("Menu_World_Name_01"));
			Assert.True(game.Shows("Cups"));
			Assert.Contains(Rects("0"), r => r.y == 62);

			// The photos follow the finger: world 2's name comes in from the right by the drag.
			Player.Drag(540, 400, -400, 0);
			Assert.Equal(420, game.Control("Menu_World_Name_02").Rect.x, 1);
			game.Wait(1.0f);
			// Settled on world 2: its locked photo in place, its padlock and the 6 cups it needs.
			Assert.Equal(90, game.Control("Menu_World_Photo_Locked").Rect.x);
			Assert.True(game.Shows("Menu_World_Name_02") && game.Shows("Menu_World_Lock") && game.Shows("6"));
			Assert.NotNull(Button("Menu_World_Go"));

			// A short drag settles back on the same world.
			Player.Drag(540, 400, -150, 0);
			game.Wait(1.0f);
			Assert.Equal(140, game.Control("Menu_World_Name_02").Rect.x);

			for (int w = 2; w <= GameData.Worlds.Length; w++)
				NextWorld(game);
			Assert.True(game.Shows("Menu_World_Name_Soon") && game.Shows("More worlds coming soon!"));
			Assert.False(Button("Menu_World_Go") != null || game.Shows("Buy"));
		}
	}

	[Fact]
	public void GoOpensTheLevelListOfAnUnlockedWorldAndThePopupOfALockedOne()
	{
		using (GameRun game = new GameRun())
		{
			ToWorlds(game);
			NextWorld(game);
			game.Tap(320, 420);
			Assert.True(game.Shows("Menu_World_Popup") && game.Shows("This world is locked."));
			Assert.Equal(new Rect(180, 390, 160, 80), Rects("6").Last());
			game.TapOn("OK");
			Assert.False(game.Shows("Menu_World_Popup"));
			Assert.True(Button("Menu_World_Go").Enabled);

			Player.Drag(140, 400, 400, 0);
			game.Wait(1.0f);
			game.Tap(320, 420);
			Assert.True(game.Shows("Level 1") && game.Shows("0/30"));
		}
	}

	[Fact]
	public void WorldPhotoShowsOneStarOnceEveryLevelIsFinishedAndTheAllStarWithEveryCup()
	{
		using (GameRun game = new GameRun())
		{
			Progress(game, d => { foreach (var l in d.m_worlds[0].m_levels) l.m_time = 200.0f; });
			ToWorlds(game);
			Assert.Equal(new Rect(470, 240, 90, 90), game.Control("Menu_World_Star_One").Rect);
			Assert.False(game.Shows("Menu_World_Star_All"));
			Assert.True(game.Shows("10"));

			Progress(game, d => { foreach (var l in d.m_worlds[0].m_levels) { l.m_time = 10.0f; l.m_stars = l.m_starsNb; } });
			ToWorlds(game);
			Assert.True(game.Shows("Menu_World_Star_All") && game.Shows("30"));
			Assert.False(game.Shows("Menu_World_Star_One"));
		}
	}

	// ------------------------------------------------------------------ //
	// BUYING A WORLD
	// ------------------------------------------------------------------ //

	[Fact]
	public void BuyWorldPaysACoinWorldFromTheCoinsAndSavesIt()
	{
		using (GameRun game = new GameRun())
		{
			Progress(game, d => d.m_player.m_coins = 150);
			ToWorlds(game);
			NextWorld(game);
			game.Tap(320, 420);
			game.TapOn("Buy world");
			Assert.True(game.Shows("Menu_World_Photo_02"));
			Assert.False(game.Shows("Menu_World_Lock") || game.Shows("Menu_World_Popup"));

			game.Restart();
			game.Wait(1.0f);
			Assert.Equal(50, game.Data.m_player.m_coins);
			Assert.False(game.Data.m_worlds[1].m_locked);
			Assert.False(game.Data.m_worlds[1].m_levels[0].m_locked);
			Assert.True(game.Data.m_worlds[1].m_levels[1].m_locked);
		}
	}

	[Fact]
	public void TooFewCoinsForAWorldOpenTheStoreOnItsCoinsTab()
	{
		using (GameRun game = new GameRun())
		{
			Progress(game, d => d.m_player.m_coins = 99);
			ToWorlds(game);
			NextWorld(game);
			game.TapOn("Buy");
			Assert.True(game.Shows("Store_Background") && game.Shows("World 2"));
			Assert.Equal("Toggle", game.Control("Characters").Kind);
			Assert.Equal(99, game.Data.m_player.m_coins);
			Assert.True(game.Data.m_worlds[1].m_locked);
		}
	}

	[Fact]
	public void APaidWorldAsksTheStoreKitShowsLoadingAndStaysLockedUnpaid()
	{
		using (GameRun game = new GameRun())
		{
			Progress(game, d => d.m_player.m_coins = 500);
			ToWorlds(game);
			for (int w = 1; w < 4; w++)
				NextWorld(game);
			Assert.True(game.Shows("Menu_World_Name_04"));

			// The buy button acts 0.2 s after the tap; the store kit answers two frames later.
			Player.Tap(320, 805);
			for (int f = 0; f < 30 && !game.Printed("IABAndroid.purchaseProduct"); f++)
				Player.Frame();
			Player.Frame();
			Assert.True(game.Shows("Menu_World_Loading"));
			Assert.False(game.Shows("Buy"));
			Assert.True(game.Printed("IABAndroid.purchaseProduct com.example.climb.world4"));

			game.Wait(1.0f);
			Assert.True(game.Shows("Buy") && game.Shows("Menu_World_Photo_Locked"));
			Assert.True(game.Data.m_worlds[3].m_locked);
			Assert.Equal(500, game.Data.m_player.m_coins);
		}
	}

	// ------------------------------------------------------------------ //
	// LEVEL LIST
	// ------------------------------------------------------------------ //

	[Fact]
	public void LevelListShowsEveryLevelLocksTheLockedOnesAndBackReturns()
	{
		using (GameRun game = new GameRun())
		{
			ToWorlds(game);
			game.Tap(320, 420);
			for (int l = 1; l <= GameData.LevelsByWorld; l++)
				Assert.True(game.Shows("Level " + l));
			Assert.True(game.Shows("0/30"));
			Assert.Equal(10, Count("--:--:---"));
			Assert.Equal(10, Count("-----"));
			Assert.Equal(8, Count("Menu_Level_Padlock"));

			// Level 3 is locked: a tap on it asks LoadLevel for nothing.
			game.Tap(460, 710);
			Assert.False(game.Printed("EtceteraAndroid.showProgressDialog"));
			Assert.True(game.Shows("Level 3"));

			game.Tap(70, 70);
			Assert.True(game.Shows("Menu_World_Photo_01"));
		}
	}

	[Fact]
	public void LevelListFormatsTimeAndScoreAndShowsTheCupsWon()
	{
		using (GameRun game = new GameRun())
		{
			// Level 1: finished over its 30 s goal, with its coins (3 of 5 stars). Level 2: finished
			// within its goal, no stars.
			Progress(game, d =>
			{
				d.m_worlds[0].m_levels[0].m_time = 83.456f;
				d.m_worlds[0].m_levels[0].m_score = 1234;
				d.m_worlds[0].m_levels[0].m_stars = 3;
				d.m_worlds[0].m_levels[1].m_time = 20.0f;
			});
			ToWorlds(game);
			game.Tap(320, 420);
			Assert.True(game.Shows("01:23:456") && game.Shows("1234") && game.Shows("00:20:000"));
			Assert.Equal(9, Count("-----"));
			Assert.Equal(new[] { 120.0f, 216.0f, 400.0f, 448.0f }, Rects("Menu_Level_Cup_On").Select(r => r.x).OrderBy(x => x));
			Assert.True(game.Shows("4/30"));
		}
	}

	[Fact]
	public void TheFirstLevelFromTheMenusGoesThroughTheWorldIntroThenSetsUpItsTutorial()
	{
		using (GameRun game = new GameRun())
		{
			ToWorlds(game);
			game.Tap(320, 420);
			game.Tap(180, 845);
			Assert.Equal("FirstTime", Player.LoadedLevel);

			game.Tap(320, 300);
			game.TapOn("Start");
			Assert.Equal("World_01_01", Player.LoadedLevel);
			Assert.True(game.Shows("Congratulations!") && game.Shows("Continue"));
		}
	}

	[Fact]
	public void ALaterLevelLoadsAtOnceAndWithoutATutorialItHasNot()
	{
		using (GameRun game = new GameRun())
		{
			Progress(game, d => d.m_worlds[0].m_levels[2].m_locked = false);
			ToWorlds(game);
			game.Tap(320, 420);
			game.Tap(460, 710);
			Assert.Equal("World_01_03", Player.LoadedLevel);
			Assert.False(game.Shows("Congratulations!"));
		}
	}

	[Fact]
	public void RestartingTheFirstLevelSkipsTheIntroAndTheTutorial()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			game.Wait(1.0f);
			game.Tap(512, 50);
			// Loaded again at once (the intro would hold it for 9 s), without its tutorial.
			Assert.Equal(2, Player.Printed.Count(p => p == "sound play World_01"));
			Assert.Equal("World_01_01", Player.LoadedLevel);
			Assert.False(game.Shows("Congratulations!"));
		}
	}

	// ------------------------------------------------------------------ //
	// WORLD INTRO
	// ------------------------------------------------------------------ //

	[Fact]
	public void WorldIntroPansAndZoomsATapPausesItAndStartLoadsTheLevel()
	{
		using (GameRun game = new GameRun("FirstTime"))
		{
			game.Wait(0.5f);
			Assert.Equal(new Rect(0, -960, 640, 1920), game.Control("FirstTime_01").Rect);
			Assert.False(game.Shows("Start"));

			game.Wait(2.5f);
			Rect moving = game.Control("FirstTime_01").Rect;
			Assert.True(moving.y > -960 && moving.width > 640);

			game.Tap(320, 300);
			Assert.True(game.Shows("Start"));
			Rect paused = game.Control("FirstTime_01").Rect;
			game.Wait(1.0f);
			Assert.Equal(paused, game.Control("FirstTime_01").Rect);
			game.TapOn("Start");
			Assert.Equal("World_01_01", Player.LoadedLevel);
		}
	}

	[Fact]
	public void WorldIntroLoadsTheLevelByItselfAtItsLastPoint()
	{
		using (GameRun game = new GameRun("FirstTime"))
		{
			game.Wait(8.0f);
			Assert.Equal("FirstTime", Player.LoadedLevel);
			game.Wait(2.0f);
			Assert.Equal("World_01_01", Player.LoadedLevel);
		}
	}

	// ------------------------------------------------------------------ //
	// LOADLEVEL
	// ------------------------------------------------------------------ //

	// A level of a locked world, restarted from its HUD, asks LoadLevel for it.
	[Fact]
	public void ALockedLevelThroughLoadLevelOpensItsWorldWithThePopup()
	{
		using (GameRun game = new GameRun("World_03_04"))
		{
			game.Wait(1.0f);
			game.Tap(512, 50);
			Assert.Equal("Menus", Player.LoadedLevel);
			Assert.True(game.Shows("Menu_World_Popup") && game.Shows("Menu_World_Name_03"));
			Assert.Equal(new Rect(180, 390, 160, 80), Rects("30").Last());
		}
	}
}
