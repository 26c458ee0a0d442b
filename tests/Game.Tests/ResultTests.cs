/*
 * Plays the game through the GameRun harness and the Player frame and input helpers to check how a
 * run ends: the results screen's count-up, stamp, buttons and name field, the social sign-in and
 * post flow, what SavePlayingScore keeps, achievements, and what survives a restart. Helpers
 * either play the scene (Win taps on fixed delays, Lose waits for the water) or edit
 * MB_PersistentData directly, save it with SavePrefs and restart so LoadPrefs reads it back.
 * Assertions read drawn controls by their exact layout point and count lines printed by the
 * platform bindings. Those counts cover everything since the run started, so each depends on all
 * earlier steps of the same test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;
using Item = MB_PersistentData.MB_ShopItem;
using ItemType = MB_PersistentData.MB_ShopItemType;

// The results screen, saving a run, achievements and saved progress, by playing World_01_01
// (goal 30 s, 5 stars, coin goal 3). Results layout (start/LevelScene.cs): time/goal/coins/score
// labels at x 250, y 400/460/520/580; cups at x 540; name field (206, 250, 230, 60).
public class ResultTests
{
	// ------------------------------------------------------------------ //
	// HELPERS
	// ------------------------------------------------------------------ //

	// The taps that win World_01_01 (about 17 s), then frames until the results show.
	static void Win(GameRun game, string shown = "Congratulations")
	{
		// The first tap comes 2.2 s in, and each of the next four comes 3.6 s after the one
		// before, so the fifth lands at 2.2 + 4 × 3.6 = 16.6 s.
		game.Wait(2.2f);
		Player.Tap(320, 700);
		for (int i = 0; i < 4; i++)
		{
			game.Wait(3.6f);
			Player.Tap(320, 700);
		}
		// The default waits for the win screen; a caller that expects a popup before it passes
		// that control's name instead.
		Until(game, shown, 5.0f);
	}

	// No taps: the water wins (about 15 s).
	static void Lose(GameRun game) { Until(game, "GameOver", 20.0f); }

	/// <summary>
	/// Steps one 1/30 s frame at a time until the text is drawn or the time runs out, so 20 s is at
	/// most 600 frames. If the text never showed, the test fails with "no" followed by the text.
	/// </summary>
	static void Until(GameRun game, string text, float seconds)
	{
		for (float t = 0; t < seconds && !game.Shows(text); t += 1.0f / 30)
			Player.Frame();
		Assert.True(game.Shows(text), "no " + text);
	}

	/// <summary>
	/// Last throws when no text field was drawn, so call this only while the results screen shows.
	/// </summary>
	static string Field() { return Player.Drawn().Last(c => c.Kind == "TextField").Text; }
	/// <summary>
	/// Both coordinates are compared with float equality, so a label moved by any amount is not
	/// found and Last throws.
	/// </summary>
	static string Label(float y) { return Player.Drawn().Last(c => c.Kind == "Label" && c.Rect.x == 250 && c.Rect.y == y).Text; }
	/// <summary>
	/// int.Parse throws unless the score label holds a plain integer.
	/// </summary>
	static int Score() { return int.Parse(Label(580)); }
	/// <summary>
	/// Counts exact matches over every line printed since the run started, so sounds and binding
	/// calls add up across the whole test.
	/// </summary>
	static int Printed(string line) { return Player.Printed.Count(p => p == line); }

	/// <summary>
	/// The one-second wait lets the data load first. The change is then written with
	/// SavePrefs(false), and the restart makes the test read it back from storage.
	/// </summary>
	static void Progress(GameRun game, Action<MB_PersistentData> change)
	{
		game.Wait(1.0f);
		change(game.Data);
		game.Data.SavePrefs(false);
		game.Restart();
	}

	// A run of world 1 saved as MB_Game saves it at its end.
	static void Save(GameRun game, int level, bool win, int stars, float time, int world = 0)
	{
		// ResetPlayingData runs first so that nothing from the previous Save carries into this
		// one. SavePlayingScore then uses m_world and m_level to pick the stored level to compare
		// against.
		MB_PersistentData d = game.Data;
		d.ResetPlayingData();
		d.m_world = world;
		d.m_level = level;
		d.m_playingData.m_win = win;
		d.m_playingData.m_stars = stars;
		d.m_playingData.m_time = time;
		d.SavePlayingScore();
	}

	/// <summary>
	/// Only the first m_achievementsUnlockedNb entries belong to the last save, so the array is cut
	/// at that count.
	/// </summary>
	static int[] Listed(MB_PersistentData d) { return d.m_playingData.m_achievementsUnlocked.Take(d.m_playingData.m_achievementsUnlockedNb).ToArray(); }

	// The social network's status message (its OnGUIDisplay draws nothing).
	static string Message(GameRun game)
	{
		// Reads the private m_message field by reflection; if the field is renamed, GetField
		// returns null and GetValue throws.
		return (string)typeof(MB_SocialNetwork).GetField("m_message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.Data.GetSocialNetwork());
	}

	// ------------------------------------------------------------------ //
	// RESULTS SCREEN
	// ------------------------------------------------------------------ //

	[Fact]
	public void AWinCountsCoinsThenBonusThenScoreShowsTimeGoalCupsAndStampsTheBestScoreOnce()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			Win(game);
			// Bonus and total are read before any counting, so the later InRange checks can
			// bracket each phase: coins first, then the bonus up to bonus, then the rest up to
			// total.
			int bonus = game.Data.GetPlayingBonus(), total = game.Data.GetPlayingTotalScore();
			Assert.True(bonus > 0 && total > bonus);
			Assert.Equal(1, Printed("sound play Victory"));
			// Minutes:seconds:milliseconds; the win lasts between 10 and 20 s, hence 00:1x:xxx.
			Assert.Matches(@"^00:1\d:\d{3}$", Label(400));
			Assert.Equal("00:30:000", Label(460));

			// Half a second in, the coins are still counting (1 to 4 of the 5 stars) and the score
			// has not started.
			game.Wait(0.5f);
			Assert.Matches("^[1-4]/3$", Label(520));
			Assert.Equal(0, Score());
			game.Wait(1.0f);
			// All five stars were taken against a coin goal of 3.
			Assert.Equal("5/3", Label(520));
			Assert.InRange(Score(), 1, bonus - 1);
			game.Wait(1.0f);
			Assert.InRange(Score(), bonus + 1, total - 1);
			// The stamp shows only once the score reaches the total, after about 4 s of counting
			// in all.
			Assert.False(game.Shows("Stamp"));
			game.Wait(1.5f);
			Assert.Equal(total, Score());
			Assert.Equal("(420, 570, 180, 110)", game.Control("Stamp").Rect.ToString());
			// All three cups lit, at these y values in this draw order.
			Assert.Equal(new[] { 340.0f, 400.0f, 520.0f }, Player.Drawn().Where(c => c.Text == "Result_CupOn").Select(c => c.Rect.y));
			Assert.True(game.Shows("Result_Next") && game.Shows("Score submitted!"));
			game.Wait(3.0f);
			// Three more seconds on the screen still leave a single stamp sound.
			Assert.Equal(1, Printed("sound play Stamp"));
		}
	}

	// Without the server the score is not submitted.
	[Fact]
	public void ALossShowsGameOverDashesNoCupsNoNextAndNoStampOrSubmittedScore()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			// Set before Restart so that the restarted run submits to this URL.
			Scenes.m_serverUrl = "http://127.0.0.1:9/";
			game.Restart();
			Lose(game);
			// Four seconds cover the whole count-up of a win (0.5 + 1 + 1 + 1.5), so missing cups
			// and stamp are not merely late.
			game.Wait(4.0f);
			Assert.Equal(1, Printed("sound play GameOver"));
			Assert.Equal(new[] { "--:--:---", "00:30:000", "0/3", "0" }, new[] { Label(400), Label(460), Label(520), Label(580) });
			Assert.False(game.Shows("Result_CupOn") || game.Shows("Result_Next") || game.Shows("Stamp") || game.Shows("Score submitted!"));
			Assert.Equal(0, Printed("sound play Stamp"));
		}
	}

	// Level 1 finished with world 1's other levels (over their goal): 12 cups.
	[Fact]
	public void ACharacterUnlockedShowsItsPopupFirstThenTheAchievementsSlideInOneAfterAnother()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			// Skip(1) leaves level 1 unfinished, so this run's win is the one that completes world
			// 1.
			Progress(game, d => { foreach (var l in d.m_worlds[0].m_levels.Skip(1)) l.m_time = 200.0f; });
			Win(game, "Result_Popup");
			game.Wait(2.0f);
			Assert.True(game.Shows("Result_Popup") && game.Shows("Mia is now in the store!"));
			Assert.False(game.Shows("Congratulations"));
			game.TapOn("Result_Ok", 0.4f);
			Assert.False(game.Shows("Result_Popup"));
			Assert.True(game.Shows("Congratulations"));
			// After the popup closes, the coin count-up runs again and is still below its end.
			Assert.Matches("^[0-3]/3$", Label(520));

			var seen = new List<string>();
			var ys = new List<float>();
			// Over 400 frames (about 13 s), a banner is recorded each time the drawn achievement
			// texture changes, with the y where it first appeared.
			for (int f = 0; f < 400; f++)
			{
				Player.Frame();
				GuiControl a = Player.Drawn().LastOrDefault(c => c.Text.StartsWith("Achievement_"));
				// At most one achievement banner is drawn in any frame, which is what makes them
				// come one after another.
				Assert.True(Player.Drawn().Count(c => c.Text.StartsWith("Achievement_")) <= 1);
				if (a == null) continue;
				if (seen.LastOrDefault() != a.Text) { seen.Add(a.Text); ys.Add(a.Rect.y); }
			}
			Assert.Equal(new[] { "Achievement_02", "Achievement_04", "Achievement_15" }, seen);
			// Each banner first appears above the top edge of the screen.
			Assert.All(ys, y => Assert.True(y < 0));
			Assert.All(new[] { 2, 4, 15 }, i => Assert.Equal(1, Printed("KiipBindingAndroid.unlockAchievement " + i)));
		}
	}

	[Fact]
	public void TheNameFieldShowsCapitalsKeepsLettersAndDigitsUpToTheMaxAndRenamesThePlayer()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			// The name was saved in lowercase and must show in capitals.
			Progress(game, d => d.m_player.m_name = "bob");
			Lose(game);
			Assert.Equal("BOB", Field());

			// Typed at a point inside the name field. Characters other than letters and digits are
			// dropped and the rest upper-cased, so "ab-c 1.2" becomes "ABC12", which also becomes
			// the player's name.
			Player.Type(321, 280, "ab-c 1.2");
			game.Wait(0.2f);
			Assert.Equal("ABC12", Field());
			Assert.Equal("ABC12", game.Data.m_player.m_name);

			// Twenty characters are cut to m_playerNameMaxSize, 16: "ABCDEFGHIJ" plus "012345".
			Player.Type(321, 280, "abcdefghij0123456789");
			game.Wait(0.2f);
			Assert.Equal(16, game.Data.m_playerNameMaxSize);
			Assert.Equal("ABCDEFGHIJ012345", game.Data.m_player.m_name);

			// Nothing valid left: the name stays.
			Player.Type(321, 280, "-!-");
			game.Wait(0.2f);
			Assert.Equal("ABCDEFGHIJ012345", game.Data.m_player.m_name);
		}
	}

	// The sign-in stand-in answers a failure on the frame after next: the post's retry is cancelled.
	[Fact]
	public void FacebookAndTwitterTryToSignInAndReportTheFailureWithoutRetrying()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			Lose(game);
			// The tap at (90, 790) starts the Facebook post. Frames run until the platform init is
			// printed, then one more.
			Player.Tap(90, 790);
			for (int f = 0; f < 30 && !game.Printed("FacebookAndroid.init"); f++)
				Player.Frame();
			Player.Frame();
			// Right after the init, the button is not drawn while sign-in is under way.
			Assert.False(game.Shows("Result_FaceBook"));
			game.Wait(1.0f);
			Assert.Equal("FaceBook : Failed to authenticate.", Message(game));
			Assert.True(game.Shows("Result_FaceBook"));
			Assert.True(game.Printed("FacebookAndroid.showLoginDialog read_stream,publish_stream"));
			game.Wait(3.0f);
			// The message clears within three seconds.
			Assert.Equal(string.Empty, Message(game));
			// Two session checks and no graph request: nothing more is tried after the failure.
			Assert.Equal(2, Printed("FacebookAndroid.isSessionValid: false"));
			Assert.False(game.Printed("FacebookAndroid.graphRequest"));

			// Twitter takes the same path; its failure is set at once and logged with its reason.
			game.TapOn("Result_Twitter");
			Assert.Equal("Twitter : Failed to authenticate.", Message(game));
			Assert.True(game.Printed("TwitterAndroid.showLoginDialog") && game.Printed("log Twitter : Failed to authenticate.:no sign-in service"));
			game.Wait(3.0f);
			Assert.Equal(2, Printed("TwitterAndroid.isLoggedIn: false"));
			Assert.False(game.Printed("TwitterAndroid.postUpdate"));
		}
	}

	// Without a sign-in answer a post tries m_retryNb times, m_retryDelay apart, then gives up.
	[Fact]
	public void APostWithoutSignInRetriesEveryThreeSecondsThenGivesUp()
	{
		using (GameRun game = new GameRun())
		{
			game.Wait(1.0f);
			// After start, a post is begun directly on the social network object.
			game.Data.GetSocialNetwork().PostOnFacebook("m", "a", "c");
			// Three checks fall within 8.9 s and the fourth comes just after 9 s, so the checks
			// run at 0, 3, 6 and 9 s. After the fourth, the post gives up with its message.
			game.Wait(8.9f);
			Assert.Equal(3, Printed("FacebookAndroid.isSessionValid: false"));
			Assert.Equal(string.Empty, Message(game));
			game.Wait(0.2f);
			Assert.Equal(4, Printed("FacebookAndroid.isSessionValid: false"));
			Assert.Equal("Unable to login to FaceBook.", Message(game));

			// Twitter checks four times in 12 s, while the Facebook count stays at 4: the finished
			// Facebook post makes no further checks.
			game.Data.GetSocialNetwork().PostOnTwitter("m");
			game.Wait(12.0f);
			Assert.Equal(4, Printed("TwitterAndroid.isLoggedIn: false"));
			Assert.Equal(4, Printed("FacebookAndroid.isSessionValid: false"));
			Assert.False(game.Printed("TwitterAndroid.postUpdate") || game.Printed("FacebookAndroid.graphRequest"));
		}
	}

	[Fact]
	public void ReplayReloadsTheLevel()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			Lose(game);
			// The same scene loads again, so the world music is printed a second time.
			game.TapOn("Result_Replay");
			Assert.Equal("World_01_01", Player.LoadedLevel);
			Assert.Equal(2, Printed("sound play World_01"));
			Assert.False(game.Shows("GameOver"));
		}
	}

	// The last level of a world is stood in for by the results of level 1 with m_level set to 9
	// (Next reads the current indexes each frame).
	[Fact]
	public void NextLoadsTheNextLevelAndANewWorldThroughItsIntro()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			Win(game);
			// A win on level 1 followed by Next goes to level 2.
			game.TapOn("Result_Next");
			Assert.Equal("World_01_02", Player.LoadedLevel);

			game.Restart();
			Win(game);
			// World 2 and its first level are opened so that Next has a level to move to.
			game.Data.m_worlds[1].m_locked = game.Data.m_worlds[1].m_levels[0].m_locked = false;
			game.Data.m_level = 9;
			game.TapOn("Result_Next");
			Assert.Equal("FirstTime", Player.LoadedLevel);
			Assert.Equal(1, game.Data.m_world);
		}
	}

	[Fact]
	public void MenuSavesSendsTheTotalsToTheLeaderBoardAndOpensTheLevelList()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			// The random suffix keeps this player's name unique on the leader board, so the later
			// match can only find this run.
			string name = "R" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
			// The end of the run sends the saved name, which the field has not filtered yet, whole.
			Progress(game, d => d.m_player.m_name = "Ann & " + name);
			Win(game);
			// The board is read right after the win; the & in the saved name comes back escaped as
			// &amp; in the XML.
			string sent = new HttpClient().GetStringAsync(game.Server.LeaderBoardUrl + "?start=0").Result;
			Assert.Contains("<name>Ann &amp; " + name + "</name>", sent);
			// The suffix alone is already valid, so the field keeps it as is and renames the
			// player.
			Player.Type(321, 280, name);
			game.Wait(0.2f);
			Assert.True(game.Shows("Score submitted!"));
			game.TapOn("Result_Menu");
			Assert.Equal("Menus", Player.LoadedLevel);
			Assert.True(game.Shows("Level 1") && game.Shows("Level 10"));

			string board = new HttpClient().GetStringAsync(game.Server.LeaderBoardUrl + "?start=0").Result;
			// Menu sends the new name with the global score of all worlds and the 3 cups won.
			Assert.Matches("<name>" + name + "</name><rank>\\d+</rank><score>" + game.Data.WorldGetGlobalScoreAll() + "</score><cups>3</cups>", board);

			// After a restart the saved name, the best time and the 5 coins (one per star) must
			// come back.
			float time = game.Data.m_worlds[0].m_levels[0].m_time;
			game.Restart();
			game.Wait(1.0f);
			Assert.Equal(name, game.Data.m_player.m_name);
			Assert.Equal(time, game.Data.m_worlds[0].m_levels[0].m_time);
			Assert.Equal(5, game.Data.m_player.m_coins);
		}
	}

	// ------------------------------------------------------------------ //
	// SAVING A RUN
	// ------------------------------------------------------------------ //

	// Level 2 (index 1): goal 35 s, coin goal 3; the score is 100 a star plus 10 a second under goal.
	[Fact]
	public void SavingARunKeepsMoreStarsAFasterTimeAndABetterScoreAddsCoinsAndCountsCups()
	{
		using (GameRun game = new GameRun())
		{
			game.Wait(1.0f);
			// l is the stored level 2 record; state snapshots it together with the player's coins
			// and the level's cups after each save.
			MB_PersistentData.MB_PlayerDataLevel l = game.Data.m_worlds[0].m_levels[1];
			Func<object> state = () => new { l.m_stars, l.m_time, l.m_score, game.Data.m_player.m_coins, cups = game.Data.LevelGetCups(0, 1, l.m_stars) };

			// 2 stars in 40 s, over the 35 s goal: score 200, 2 coins, 1 cup.
			Save(game, 1, true, 2, 40.0f);
			Assert.Equal(new { m_stars = 2, m_time = 40.0f, m_score = 200, m_coins = 2, cups = 1 }, state());
			// 1 star in 35 s: the 2 stars are kept, the time improves to 35 and meets the goal for
			// a second cup, coins go 2 + 1 = 3, and a score of 100 does not beat 200.
			Save(game, 1, true, 1, 35.0f);
			Assert.Equal(new { m_stars = 2, m_time = 35.0f, m_score = 200, m_coins = 3, cups = 2 }, state());
			// A loss with 4 stars: stars, time and coins stay as they were, but 4 × 100 = 400
			// beats 200 and is kept.
			Save(game, 1, false, 4, 10.0f);
			Assert.Equal(new { m_stars = 2, m_time = 35.0f, m_score = 400, m_coins = 3, cups = 2 }, state());
			// A loss with nothing leaves the 400.
			Save(game, 1, false, 0, 0.0f);
			Assert.Equal(400, l.m_score);
			// 3 stars in 50 s: the stars rise to 3 and reach the coin goal for the third cup,
			// coins go 3 + 3 = 6, and the 35 s time and 400 score are kept.
			Save(game, 1, true, 3, 50.0f);
			Assert.Equal(new { m_stars = 3, m_time = 35.0f, m_score = 400, m_coins = 6, cups = 3 }, state());
		}
	}

	// World 2 opens at 6 cups in all; finishing world 1 makes Mia buyable, said by the first run only.
	[Fact]
	public void AWinUnlocksTheNextLevelTheWorldsItsCupsReachAndAFinishedWorldsCharacterOnce()
	{
		using (GameRun game = new GameRun())
		{
			game.Wait(1.0f);
			MB_PersistentData d = game.Data;
			// Winning index 2 unlocks index 3 and nothing further.
			Save(game, 2, true, 2, 100.0f);
			Assert.False(d.m_worlds[0].m_levels[3].m_locked);
			Assert.True(d.m_worlds[0].m_levels[4].m_locked);
			// Index 2 had 2 stars, short of the coin goal of 3, and these four runs are over goal
			// with 0 stars, so each of the five earns one cup: 5, short of 6.
			Save(game, 4, true, 0, 100.0f);
			Save(game, 5, true, 0, 100.0f);
			Save(game, 6, true, 0, 100.0f);
			Save(game, 7, true, 0, 100.0f);
			Assert.Equal(5, d.WorldGetglobalCupsAll());
			Assert.True(d.m_worlds[1].m_locked);
			// Index 8 in 1 s is finished and within its goal, so two cups bring the total to 7,
			// which opens world 2 but not world 3.
			Save(game, 8, true, 0, 1.0f);
			Assert.False(d.m_worlds[1].m_locked || d.m_worlds[1].m_levels[0].m_locked);
			Assert.True(d.m_worlds[2].m_locked);

			// Gives every unfinished level of world 1 a time, so that winning index 9 finishes the
			// world.
			foreach (var l in d.m_worlds[0].m_levels) if (l.m_time == 0) l.m_time = 100.0f;
			Item mia = d.GetShopItem(1, ItemType.MB_TypePlayers);
			Assert.False(mia.m_buyable);
			// The run that completes the world sets m_characterUnlock and makes only the second
			// character buyable; the same run repeated does not set the flag again.
			Save(game, 9, true, 0, 100.0f);
			Assert.True(mia.m_buyable && d.m_playingData.m_characterUnlock);
			Assert.False(d.GetShopItem(2, ItemType.MB_TypePlayers).m_buyable);
			Save(game, 9, true, 0, 100.0f);
			Assert.False(d.m_playingData.m_characterUnlock);
		}
	}

	// ------------------------------------------------------------------ //
	// ACHIEVEMENTS
	// ------------------------------------------------------------------ //

	[Fact]
	public void EachAchievementConditionUnlocksItsAchievementOnceStoresListsAndTellsKiip()
	{
		using (GameRun game = new GameRun())
		{
			game.Wait(1.0f);
			MB_PersistentData d = game.Data;
			MB_PersistentData.MB_PlayerData p = d.m_player;

			// First steps: 12 cups (world 2 opens), each bonus used once, 50 fragile and 200 standard wheels.
			foreach (var l in d.m_worlds[0].m_levels.Take(4)) { l.m_time = 1.0f; l.m_stars = l.m_starsNb; }
			p.m_usedBonusTime = p.m_usedBonusSpeed = p.m_usedBonusShield = 1;
			p.m_usedWheelsFragile = 50;
			p.m_usedWheelsStandard = 200;
			// The run at index 3 lists exactly these seven, and repeating it lists none, since
			// each achievement unlocks once.
			Save(game, 3, true, 5, 1.0f);
			Assert.Equal(new[] { 3, 14, 18, 20, 22, 24, 26 }, Listed(d));
			Save(game, 3, true, 5, 1.0f);
			Assert.Empty(Listed(d));

			// Everything: every cup, 50 of each bonus, 100 fragile and 500 standard wheels,
			// seven characters owned, then a run at the last level of each world.
			foreach (var w in d.m_worlds) foreach (var l in w.m_levels) { l.m_time = 1.0f; l.m_stars = l.m_starsNb; }
			p.m_usedBonusTime = p.m_usedBonusSpeed = p.m_usedBonusShield = 50;
			p.m_usedWheelsFragile = 100;
			p.m_usedWheelsStandard = 500;
			List<Item> characters = d.GetShopItems(ItemType.MB_TypePlayers);
			foreach (Item c in characters.Take(7)) c.m_owned = 1;
			var all = new List<int>();
			for (int w = 0; w < d.m_worlds.Length; w++)
			{
				// One last-level run per world; the ids gathered from all of them, sorted, must be
				// 1 to 39 without the first-step ids and 38.
				Save(game, 9, true, 0, 1.0f, w);
				all.AddRange(Listed(d));
			}
			Assert.Equal(Enumerable.Range(1, 39).Except(new[] { 38, 3, 14, 18, 20, 22, 24, 26 }), all.OrderBy(i => i));

			// The last character owned, then every other achievement unlocked.
			characters[7].m_owned = 1;
			Save(game, 9, true, 0, 1.0f, 6);
			Assert.Equal(new[] { 38 }, Listed(d));
			Save(game, 9, true, 0, 1.0f, 6);
			Assert.Equal(new[] { 0 }, Listed(d));
			Save(game, 9, true, 0, 1.0f, 6);
			Assert.Empty(Listed(d));

			// Every one of the 40 achievements is stored as PlayerPrefs key Achievement_i set to 1
			// and reported exactly once as number i + 1.
			for (int i = 0; i < 40; i++)
			{
				Assert.Equal(1, PlayerPrefs.GetInt("Achievement_" + i));
				Assert.Equal(1, Printed("KiipBindingAndroid.unlockAchievement " + (i + 1)));
			}
		}
	}

	// ------------------------------------------------------------------ //
	// PERSISTENCE
	// ------------------------------------------------------------------ //

	[Fact]
	public void AfterARestartProgressCoinsShopNameIdLanguageAndSoundComeBack()
	{
		using (GameRun game = new GameRun())
		{
			string id = null;
			Progress(game, d =>
			{
				// Captured inside the change so it can be compared with the id loaded after the
				// restart.
				id = d.m_player.m_id;
				d.m_worlds[1].m_locked = d.m_worlds[0].m_levels[2].m_locked = false;
				MB_PersistentData.MB_PlayerDataLevel l = d.m_worlds[0].m_levels[0];
				l.m_time = 12.5f; l.m_stars = 4; l.m_score = 777;
				d.m_player.m_coins = 42;
				d.m_player.m_name = "ZED";
				List<Item> characters = d.GetShopItems(ItemType.MB_TypePlayers);
				characters[2].m_owned = 1;
				d.EquipShopItem(characters[2], characters);
				d.GetShopItem(0, ItemType.MB_TypeBonus).m_owned = 3;
				d.SetLanguage(2);
				d.SetSound(false, false);
				d.SetSound(false, true);
			});
			game.Wait(1.0f);
			MB_PersistentData s = game.Data;
			MB_PersistentData.MB_PlayerDataLevel saved = s.m_worlds[0].m_levels[0];
			Assert.False(string.IsNullOrEmpty(id));
			// Each expected value pairs with the read-back value at the same position in the
			// second array.
			Assert.Equal(new object[] { false, false, 12.5f, 4, 777, 42, "ZED", id, 2, false, false, 2, 3 },
				new object[] { s.m_worlds[1].m_locked, s.m_worlds[0].m_levels[2].m_locked, saved.m_time, saved.m_stars, saved.m_score, s.m_player.m_coins,
					s.m_player.m_name, s.m_player.m_id, s.m_player.m_language, s.m_settings.m_sound, s.m_settings.m_soundFx, s.GetCharacter(), s.GetShopItem(0, ItemType.MB_TypeBonus).m_owned });
			// World 3 was never changed and stays locked.
			Assert.True(s.m_worlds[2].m_locked);
		}
	}

	// LoadPrefs on a save of another version with a player id: worlds 6 and 7 (indexes 5, 6) open,
	// and a player owning all characters but two gets the last two; only once.
	[Fact]
	public void ANewVersionOpensWorldsSixAndSevenAndGivesTheLastTwoCharactersOnce()
	{
		// Runs twice: with six characters owned, the last two are granted; with one owned, nothing
		// is granted.
		foreach (int owned in new[] { 6, 1 })
			using (GameRun game = new GameRun())
			{
				game.Wait(2.0f);
				// The two seconds let the first start create the player id that the upgrade
				// depends on.
				Assert.True(game.Data.m_worlds[5].m_locked && game.Data.m_player.m_id.Length > 0);
				Progress(game, d => { foreach (Item c in d.GetShopItems(ItemType.MB_TypePlayers).Take(owned)) c.m_owned = 1; });
				// Written after the save and before the restart, so LoadPrefs sees an older
				// version string.
				PlayerPrefs.SetString("Version", "Version 0.90");
				game.Restart();
				game.Wait(1.0f);
				var w = game.Data.m_worlds;
				Assert.False(w[5].m_locked || w[5].m_levels[0].m_locked || w[6].m_locked || w[6].m_levels[0].m_locked);
				Assert.Equal(owned == 6 ? 8 : 1, game.Data.CharactersOwned());
				// LoadPrefs writes the current version back, which is why the upgrade runs only
				// once.
				Assert.Equal("Version 1.00", PlayerPrefs.GetString("Version"));

				// Locking world 6 again survives a restart, because the version now matches.
				Progress(game, d => d.m_worlds[5].m_locked = true);
				game.Wait(1.0f);
				Assert.True(game.Data.m_worlds[5].m_locked);
			}
	}
}
