using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

// The leaderboard and achievements screens, with the server stand-in holding players.
public class LeaderBoardTests
{
	static readonly HttpClient s_http = new HttpClient();

	// A game with a server of its own (empty: a news file that does not exist).
	static GameRun NewGame()
	{
		return new GameRun(newsFile: Path.Combine(Path.GetTempPath(), "climb-no-news-" + Guid.NewGuid().ToString("N")));
	}

	// Sends a player to the server as MB_LeaderBoard.SendPlayer does.
	static void Send(GameRun game, string code, string name, int score, int cups)
	{
		string url = game.Server.Url + "send?code=" + code + "&name=" + name + "&score=" + score + "&cups=" + cups;
		Assert.Equal("200", s_http.GetStringAsync(url).Result);
	}

	// Sends the players P01 (best) to Pnn.
	static void SendPlayers(GameRun game, int count)
	{
		for (int i = 1; i <= count; i++)
			Send(game, "C" + i, "P" + i.ToString("d2"), 10000 - i, i);
	}

	// A tap skips the intro; then the main menu's Leaderboard button.
	static void OpenLeaderBoard(GameRun game)
	{
		game.Tap(320, 100);
		game.TapOn("Leaderboard", 2.0f);
		Assert.True(game.Shows("LeaderBoard_Background"));
	}

	static void OpenAchievements(GameRun game)
	{
		OpenLeaderBoard(game);
		game.TapOn("Achievements");
	}

	// The labels drawn at that x (layout) between those y, top to bottom; the shadows are 2 off.
	static string[] Column(float x, float yMin, float yMax, float height)
	{
		return Player.Drawn().Where(c => c.Kind == "Label" && c.Rect.x == x && c.Rect.height == height && c.Rect.y >= yMin && c.Rect.y < yMax)
			.OrderBy(c => c.Rect.y).Select(c => c.Text).ToArray();
	}

	// The leaderboard list's rows (below the player's own row), blank rows left out.
	static string[] Ranks() { return Column(40, 340, 840, 44).Where(t => t.Length > 0).ToArray(); }
	static string[] Names() { return Column(150, 340, 840, 44).Where(t => t.Length > 0).ToArray(); }

	// The achievements list's rows shown.
	static string[] Titles() { return Column(130, 0, 960, 36); }
	static string[] Points() { return Column(480, 0, 960, 36); }
	static string[] Icons()
	{
		return Player.Drawn().Where(c => c.Kind == "Texture" && c.Rect.x == 40 && c.Rect.width == 80).OrderBy(c => c.Rect.y).Select(c => c.Text).ToArray();
	}

	static string Title(GameRun game, int achievement) { return game.Data.GetText(game.Data.m_achievements[achievement].m_nameIndex); }
	static string[] Titles(GameRun game, int first, int count)
	{
		return game.Data.m_achievementsSort.Skip(first).Take(count).Select(a => Title(game, a)).ToArray();
	}

	static int Fetches() { return Player.Printed.Count(p => p.StartsWith("EtceteraAndroid.showProgressDialog")); }

	// ------------------------------------------------------------------ //
	// LEADERBOARD
	// ------------------------------------------------------------------ //

	[Fact]
	public void LeaderBoardShowsOwnRowAndThePageFromTheServer()
	{
		using (GameRun game = NewGame())
		{
			game.Wait(1.0f);		//	the player's code from the server
			Send(game, "A", "Ann", 100000, 90);
			Send(game, "M", "<Max>", 5, 1);

			// The game's own end of level: world 1 level 1 won with every star in 10 s, sent with its totals:
			// 1000 * 0.01 + 5 stars * 100 + (30 s - 10 s) * 10 = 710 points, and 3 cups.
			game.Data.ResetPlayingData();
			game.Data.m_world = 0;
			game.Data.m_level = 0;
			game.Data.m_playingData.m_win = true;
			game.Data.m_playingData.m_stars = 5;
			game.Data.m_playingData.m_time = 10.0f;
			game.Data.m_playingData.m_progression = 1.0f;
			game.Data.m_playingData.m_distanceMax = 1000.0f;
			game.Data.SavePlayingScore();
			game.Wait(1.0f);

			OpenLeaderBoard(game);

			// Own row: rank from the server, name, total score and cups.
			Assert.Equal(new[] { "2", "PLAYERX", "710", "3" }, new[] { 40f, 150f, 400f, 530f }.Select(x => Column(x, 272, 273, 50).Single()));
			// The page: ranks, names (the XML's entities decoded), score and cups as the server has them.
			Assert.Equal(new[] { "1", "2", "3" }, Ranks());
			Assert.Equal(new[] { "Ann", "PLAYERX", "<Max>" }, Names());
			Assert.Equal("710", Column(400, 388, 389, 44).Single());
			Assert.Equal("3", Column(530, 388, 389, 44).Single());
			// The player's own row is highlighted, and only it.
			Assert.Equal(388, Player.Drawn().Single(c => c.Text == "LeaderBoard_Row_Me").Rect.y);
		}
	}

	[Fact]
	public void PageButtonsFetchTheNextAndThePreviousPage()
	{
		using (GameRun game = NewGame())
		{
			SendPlayers(game, 15);
			OpenLeaderBoard(game);
			Assert.Equal(Enumerable.Range(1, 10).Select(i => "P" + i.ToString("d2")), Names());

			game.TapOn("Button_Down");
			Assert.Equal(new[] { "11", "12", "13", "14", "15" }, Ranks());
			Assert.Equal(new[] { "P11", "P12", "P13", "P14", "P15" }, Names());

			game.TapOn("Button_Up");
			Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), Ranks());
		}
	}

	[Fact]
	public void PageButtonsStopAtTheFirstAndTheLastPage()
	{
		using (GameRun game = NewGame())
		{
			SendPlayers(game, 15);
			OpenLeaderBoard(game);
			int fetches = Fetches();

			game.TapOn("Button_Up");
			Assert.Equal(fetches, Fetches());
			Assert.Equal("1", Ranks()[0]);

			game.TapOn("Button_Down");
			game.TapOn("Button_Down");
			Assert.Equal(fetches + 1, Fetches());
			Assert.Equal(new[] { "11", "12", "13", "14", "15" }, Ranks());
		}
	}

	[Fact]
	public void EmptyServerLeavesOwnRankAndTheListBlank()
	{
		using (GameRun game = NewGame())
		{
			OpenLeaderBoard(game);
			int fetches = Fetches();

			Assert.Equal(string.Empty, Column(40, 272, 273, 50).Single());
			Assert.Equal("PLAYERX", Column(150, 272, 273, 50).Single());
			Assert.Empty(Names());
			Assert.False(game.Shows("LeaderBoard_Row_Me"));

			// No page: both buttons do nothing.
			game.TapOn("Button_Down");
			game.TapOn("Button_Up");
			Assert.Equal(fetches, Fetches());
			Assert.Empty(Names());
		}
	}

	[Fact]
	public void TabsSwitchTheScreensAndBackReturnsToTheMainMenu()
	{
		using (GameRun game = NewGame())
		{
			OpenAchievements(game);
			Assert.Equal("Toggle on", game.Control("Achievements").Kind);
			Assert.Equal(Titles(game, 0, 5), Titles());

			game.TapOn("Leaderboard");
			Assert.Equal("Toggle on", game.Control("Leaderboard").Kind);
			Assert.True(game.Shows("LeaderBoard_Frame_Me"));
			Assert.Empty(Titles());

			game.TapOn("Button_Back");
			Assert.True(game.Shows("Menu_Main_Background"));
			Assert.False(game.Shows("LeaderBoard_Background"));
		}
	}

	// ------------------------------------------------------------------ //
	// ACHIEVEMENTS
	// ------------------------------------------------------------------ //

	[Fact]
	public void AchievementsShowTheirRowsInTheSortOrder()
	{
		using (GameRun game = NewGame())
		{
			OpenAchievements(game);
			int[] sort = game.Data.m_achievementsSort;

			Assert.Equal(Titles(game, 0, 5), Titles());
			Assert.Equal(sort.Take(5).Select(a => game.Data.m_achievements[a].m_points.ToString()), Points());
			Assert.True(game.Shows(game.Data.GetText(game.Data.m_achievements[sort[0]].m_descriptionIndex)));
			Assert.Equal(Enumerable.Repeat("Achievement_Locked", 5), Icons());

			// Unlocked (a level's data reset first, as MB_Game does), the row shows the achievement's own icon.
			game.Data.ResetPlayingData();
			game.Data.UnlockAchievement(sort[1]);
			game.Wait(0.1f);
			Assert.Equal(game.Data.m_achievements[sort[1]].m_image.name, Icons()[1]);
			Assert.Equal("Achievement_Locked", Icons()[0]);
		}
	}

	[Fact]
	public void AchievementsPageButtonsMoveAPageWithinTheList()
	{
		using (GameRun game = NewGame())
		{
			OpenAchievements(game);

			game.TapOn("Button_Up");
			Assert.Equal(Titles(game, 0, 5), Titles());

			game.TapOn("Button_Down");
			Assert.Equal(Titles(game, 5, 5), Titles());

			game.TapOn("Button_Up");
			Assert.Equal(Titles(game, 0, 5), Titles());

			// Past the last page, the list stays on it.
			int count = game.Data.m_achievementsSort.Length;
			for (int i = 0; i <= count / 5; i++)
				game.TapOn("Button_Down", 0.2f);
			Assert.Equal(5, Titles().Length);
			Assert.Equal(Title(game, game.Data.m_achievementsSort[count - 5]), Titles()[0]);
		}
	}

	[Fact]
	public void DragScrollsTheAchievements()
	{
		using (GameRun game = NewGame())
		{
			OpenAchievements(game);

			Player.Drag(320, 700, 0, -300);
			game.Wait(1.0f);
			string[] titles = Titles();
			Assert.DoesNotContain(Title(game, game.Data.m_achievementsSort[0]), titles);
			Assert.Contains(Title(game, game.Data.m_achievementsSort[5]), titles);

			// Dragged back past the top, it stops at the first row.
			Player.Drag(320, 300, 0, 600);
			game.Wait(1.0f);
			Assert.Equal(Titles(game, 0, 5), Titles());
		}
	}

	[Fact]
	public void SpecialAchievementShowsOnlyOnceUnlocked()
	{
		using (GameRun game = NewGame())
		{
			OpenAchievements(game);
			int count = game.Data.m_achievementsSort.Length;
			for (int i = 0; i < count / 5; i++)
				game.TapOn("Button_Down", 0.2f);

			// The last page: two special ones among them, locked.
			int[] page = game.Data.m_achievementsSort.Skip(count - 5).ToArray();
			int[] special = page.Where(a => game.Data.m_achievements[a].m_special).ToArray();
			Assert.Equal(2, special.Length);
			Assert.Equal(2, Titles().Count(t => t == "-----"));
			Assert.Equal(2, Points().Count(t => t == "???"));
			Assert.Equal(3, Column(130, 0, 960, 60).Count(t => t.Length > 0));

			game.Data.ResetPlayingData();
			game.Data.UnlockAchievement(special[0]);
			game.Wait(0.1f);
			MB_PersistentData.MB_Achievement a = game.Data.m_achievements[special[0]];
			Assert.Equal(new[] { "-----" }, Titles().Where(t => t == "-----"));
			Assert.Contains(Title(game, special[0]), Titles());
			Assert.Contains(a.m_points.ToString(), Points());
			Assert.True(game.Shows(game.Data.GetText(a.m_descriptionIndex)));
			Assert.Contains(a.m_image.name, Icons());
		}
	}
}
