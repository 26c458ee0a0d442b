/*
 * Drives the game's intro, main menu, news, settings and credits through the Player harness. Each
 * test opens a GameRun, sometimes with a news file, and taps controls by texture name or by
 * localized text fetched with Text(game, index). It then checks what is drawn, what is printed
 * (sound, url and plugin calls) or what sits in game.Data. ToSettings builds on ToMain, and
 * ThroughFade steps frames itself so it can see the fade on the frame where a screen first
 * appears. Restart keeps the saved prefs, which the settings, reset and language tests rely on;
 * two tests change the static Scenes.m_serverUrl and put it back in finally blocks.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The intro, main menu, news, settings and credits. Buttons are pressed by their texture,
// the buttons sharing a texture by their text in the player's language.
public class MenuTests
{
	// Steps frames until the screen with that background shows: true if a fade was drawn before
	// it and still covers its first frame.
	static bool ThroughFade(string background)
	{
		// faded records a fade on any earlier frame. Frames [Fade], [Fade + background] give true;
		// a first frame that already shows the background gives false. The background never
		// showing within 60 frames also gives false.
		bool faded = false;
		for (int f = 0; f < 60; f++)
		{
			Player.Frame();
			bool fade = Player.Drawn().Any(c => c.Text == "Fade");
			if (Player.Drawn().Any(c => c.Text == background))
				return faded && fade;
			// Updated only after the background check, so the frame that brings the background is
			// judged by its own fade flag together with the earlier ones.
			faded |= fade;
		}
		return false;
	}

	// A tap skips the intro.
	static void ToMain(GameRun game)
	{
		// Any tap on the intro works; the main menu must be up as soon as the tap returns.
		game.Tap(320, 100);
		Assert.True(game.Shows("Menu_Main_Background"));
	}

	static void ToSettings(GameRun game)
	{
		ToMain(game);
		game.TapOn("Menu_Main_Settings");
		Assert.True(game.Shows("Settings_Background"));
	}

	/// <summary>
	/// Looks the index up in the player's current language, so taps by text keep working after a
	/// language change.
	/// </summary>
	static string Text(GameRun game, int index) { return game.Data.GetText(index); }

	static string NewsFile(params string[] lines)
	{
		// A GUID name keeps each test's news file separate; the test deletes it once its GameRun
		// is disposed.
		string path = Path.Combine(Path.GetTempPath(), "climb-news-" + System.Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllLines(path, lines);
		return path;
	}

	// ------------------------------------------------------------------ //
	// JOBS
	// ------------------------------------------------------------------ //

	[Fact]
	public void IntroLeadsToTheMainMenuAfterFourSecondsOrATapAndAsksForAReview()
	{
		using (GameRun game = new GameRun())
		{
			game.Wait(3.5f);
			Assert.True(game.Shows("Menu_Intro_Logo"));
			Assert.False(game.Printed("EtceteraAndroid.askForReview"));
			Assert.True(ThroughFade("Menu_Main_Background"));
			// Waiting out the intro asks for a review exactly once.
			Assert.Single(Player.Printed, p => p.StartsWith("EtceteraAndroid.askForReview"));

			game.Restart();
			game.Wait(0.5f);
			Player.Tap(320, 480);
			Assert.True(ThroughFade("Menu_Main_Background"));
			Assert.True(game.Printed("EtceteraAndroid.askForReview"));
		}
	}

	[Fact]
	public void MainMenuButtonsOpenTheirScreensThroughTheFade()
	{
		using (GameRun game = new GameRun())
		{
			ToMain(game);
			// Each row holds the main menu button, the background of the screen it opens and the
			// back button that returns. s[0] and s[1] name the failing row in the messages.
			foreach (string[] s in new[] {
				new[] { "Menu_Main_Play", "Menu_World_Background", "Menu_Back" },
				new[] { "Menu_Main_Store", "Store_Background", "Button_Back" },
				new[] { "Menu_Main_LeaderBoard", "LeaderBoard_Background", "Button_Back" },
				new[] { "Menu_Main_Settings", "Settings_Background", "Button_Back" } })
			{
				game.TapOn(s[0], 0.0f);
				Assert.True(ThroughFade(s[1]), s[0]);
				game.Wait(1.0f);
				game.TapOn(s[2]);
				Assert.True(game.Shows("Menu_Main_Background"), s[1]);
			}
		}
	}

	[Fact]
	public void BannerSlidesTheSocialStripWhoseButtonsOpenTheirUrls()
	{
		using (GameRun game = new GameRun())
		{
			ToMain(game);
			// The bracketed form matches the shown texture: the social strip's buttons are hidden
			// until the banner is tapped.
			Assert.False(game.Shows(" [Menu_Main_Raptr]"));

			game.TapOn("Menu_Main_Banner");
			game.TapOn("Menu_Main_Raptr");
			game.TapOn("Menu_Main_FaceBook");
			game.TapOn("Menu_Main_Twitter");
			// Each strip button prints the url it opens, and all three urls must appear.
			Assert.True(game.Printed("open url " + MB_PersistentData.m_woaRaptr));
			Assert.True(game.Printed("open url " + MB_PersistentData.m_caltabexFaceBook));
			Assert.True(game.Printed("open url " + MB_PersistentData.m_caltabexTwitter));
			Assert.False(game.Shows(" [Menu_Main_GameCenter]"));

			game.TapOn("Menu_Main_Banner");
			Assert.False(game.Shows(" [Menu_Main_Raptr]"));
			Assert.True(game.Shows("Menu_Main_Background"));
		}
	}

	[Fact]
	public void NewsBallCountsUnreadNewsShowsThemAndMarksThemReadWhenClosed()
	{
		string news = NewsFile("First news", "Second news");
		using (GameRun game = new GameRun(newsFile: news))
		{
			ToMain(game);
			game.Wait(1.0f);
			Assert.True(game.Shows("Menu_Main_News_Count"));
			Assert.True(game.Shows("2"));

			// The popup lists both lines. Tapping elsewhere closes it and marks both read, which
			// is why the count is gone after the restart at 738.
			game.TapOn("Menu_Main_News_Ball");
			Assert.True(game.Shows("First news"));
			Assert.True(game.Shows("Second news"));
			game.TapOn("Menu_Main_Store");
			Assert.True(game.Shows("Menu_Main_Background"));

			game.TapOn("Menu_Main_News_Ball");
			Assert.False(game.Shows("First news"));

			game.Restart();
			ToMain(game);
			game.Wait(1.0f);
			Assert.True(game.Shows(" [Menu_Main_News_Ball]"));
			Assert.False(game.Shows("Menu_Main_News_Count"));

			// One more news: the ball counts only that one, the popup lists all three.
			File.AppendAllLines(news, new[] { "Third news" });
			game.Restart();
			ToMain(game);
			game.Wait(1.0f);
			Assert.True(game.Shows("1"));
			Assert.False(game.Shows("3"));
			game.TapOn("Menu_Main_News_Ball");
			Assert.True(game.Shows("First news"));
			Assert.True(game.Shows("Third news"));

			// The server gone, the main menu shown again keeps them.
			game.TapOn("Menu_Main_News_Ball");
			// With the server stopped, returning to the main menu still shows the ball from the
			// news already loaded.
			game.Server.Stop();
			game.TapOn("Menu_Main_Settings");
			game.TapOn("Button_Back");
			Assert.True(game.Shows(" [Menu_Main_News_Ball]"));
		}
		File.Delete(news);
	}

	[Fact]
	public void MusicAndEffectsToggleAndAreKeptAfterARestart()
	{
		using (GameRun game = new GameRun())
		{
			ToSettings(game);
			game.TapOn("Settings_Music_On");
			Assert.True(game.Printed("sound stop Menu"));
			game.TapOn("Settings_Effects_On");

			game.Restart();
			ToSettings(game);
			Assert.True(game.Shows(" [Settings_Music_Off]"));
			Assert.True(game.Shows(" [Settings_Effects_Off]"));
			Assert.False(game.Printed("sound play"));

			game.TapOn("Settings_Music_Off");
			Assert.True(game.Printed("sound play Menu"));
			game.TapOn("Settings_Effects_Off");
			game.Restart();
			ToSettings(game);
			Assert.True(game.Printed("sound play Menu"));
			Assert.True(game.Printed("sound play SoundButton"));
		}
	}

	[Fact]
	public void ResetAsksFirstAndYesResetsProgressButKeepsTheShop()
	{
		using (GameRun game = new GameRun())
		{
			ToMain(game);
			int item = game.Data.m_shop.m_items.Length - 1;
			// Progress and shop state are changed and saved before the reset, so the restart at
			// 816 reloads from prefs.
			game.Data.m_worlds[1].m_locked = false;
			game.Data.m_worlds[0].m_levels[0].m_stars = 3;
			game.Data.m_shop.m_items[item].m_owned = 1;
			game.Data.m_player.m_coins = 500;
			game.Data.SavePrefs(false);
			game.TapOn("Menu_Main_Settings");

			// Text 44 opens the confirm dialog (text 0). Text 45 is tapped while it is up and must
			// open no url. Text 48 closes it with the stars unchanged.
			game.TapOn(Text(game, 44));
			Assert.True(game.Shows(Text(game, 0)));
			game.TapOn(Text(game, 45));
			Assert.False(game.Printed("open url"));
			game.TapOn(Text(game, 48));
			Assert.False(game.Shows(Text(game, 0)));
			Assert.Equal(3, game.Data.m_worlds[0].m_levels[0].m_stars);

			// Text 49 confirms. After a restart world 2 is locked again and the stars are 0, while
			// the shop item and the coins stay.
			game.TapOn(Text(game, 44));
			game.TapOn(Text(game, 49));
			Assert.False(game.Shows(Text(game, 0)));
			game.Restart();
			ToMain(game);
			Assert.True(game.Data.m_worlds[1].m_locked);
			Assert.Equal(0, game.Data.m_worlds[0].m_levels[0].m_stars);
			Assert.Equal(1, game.Data.m_shop.m_items[item].m_owned);
			Assert.Equal(500, game.Data.m_player.m_coins);
		}
	}

	[Fact]
	public void LanguageStepsThroughTheEightLanguagesAndIsKeptAfterARestart()
	{
		using (GameRun game = new GameRun())
		{
			ToSettings(game);
			int first = game.Data.m_player.m_language;
			// Nine taps over eight languages wrap once: k = 8 gives (first + 8) % 8 = first, and k
			// = 9 gives first + 1, which is the language saved for the restart at 841.
			for (int k = 1; k <= 9; k++)
			{
				game.TapOn("Settings_Button_Language");
				List<string> texts = game.Data.m_languages[(first + k) % 8].m_texts;
				Assert.True(game.Shows(texts[47]), texts[47]);
				Assert.True(game.Shows(texts[44]), texts[44]);
				Assert.True(game.Shows("Flag"));
			}

			game.Restart();
			ToSettings(game);
			Assert.True(game.Shows(game.Data.m_languages[(first + 1) % 8].m_texts[47]));
			Assert.True(game.Shows(game.Data.m_languages[(first + 1) % 8].m_texts[44]));
		}
	}

	[Fact]
	public void SettingsRestoreMoreIdVersionAndBack()
	{
		using (GameRun game = new GameRun())
		{
			ToSettings(game);
			// The settings screen shows the player's id, which the default server has already
			// filled in.
			Assert.True(game.Shows("ID: " + game.Data.m_player.m_id));
			Assert.NotEmpty(game.Data.m_player.m_id);
			Assert.True(game.Shows(game.Data.m_version));

			game.TapOn(Text(game, 45));
			Assert.True(game.Printed("open url " + MB_PersistentData.m_caltabexAndroid));

			// Text 76 restores purchases and shows message 77, which text 40 closes.
			game.TapOn(Text(game, 76));
			Assert.True(game.Printed("IABAndroid.restoreTransactions"));
			Assert.True(game.Shows(Text(game, 77)));
			game.TapOn(Text(game, 40));
			Assert.False(game.Shows(Text(game, 77)));

			game.TapOn("Button_Back", 0.0f);
			Assert.True(ThroughFade("Menu_Main_Background"));
		}
	}

	[Fact]
	public void CreditsMachineCrossesAndComesBackWebOpensTheSiteBackReturnsToSettings()
	{
		using (GameRun game = new GameRun())
		{
			ToSettings(game);
			game.TapOn(Text(game, 46), 0.0f);
			Assert.True(ThroughFade("Credits_Background"));

			// x of the machine every half second, NaN while it is off the screen.
			List<float> xs = new List<float>();
			// 18 samples half a second apart cover 9 s of the credits.
			for (int i = 0; i < 18; i++)
			{
				game.Wait(0.5f);
				GuiControl m = game.Control("Credits_Machine");
				xs.Add(m == null ? float.NaN : m.Rect.x);
			}
			int left = xs.FindIndex(x => x < 0.0f);
			// Searches for the first off-screen sample from the first one left of 0. Max keeps the
			// start at 0 when no sample is below 0, and the assertion then fails on left > 0. The
			// assertion needs the machine to start right of 320, cross leftwards, leave the screen
			// and come back right of 320; the joined samples form the failure message.
			int gone = xs.FindIndex(System.Math.Max(left, 0), float.IsNaN);
			Assert.True(left > 0 && xs[0] > 320.0f && gone > left && xs.Skip(gone).Any(x => x > 320.0f), string.Join(" ", xs));

			game.TapOn("Credits_Button_Web");
			Assert.True(game.Printed("open url " + MB_PersistentData.m_caltabexWeb));
			game.TapOn("Button_Back", 0.0f);
			Assert.True(ThroughFade("Settings_Background"));
		}
	}

	// ------------------------------------------------------------------ //
	// RULES AND ERROR PATHS
	// ------------------------------------------------------------------ //

	// The game keeps the first three messages (m_messagesNbMax) and counts those.
	[Fact]
	public void NewsKeepsAtMostThreeMessages()
	{
		// Four lines are written; the ball counts 3 and the popup stops at "Three".
		string news = NewsFile("One", "Two", "Three", "Four");
		using (GameRun game = new GameRun(newsFile: news))
		{
			ToMain(game);
			game.Wait(1.0f);
			Assert.True(game.Shows("3"));
			game.TapOn("Menu_Main_News_Ball");
			Assert.True(game.Shows("Three"));
			Assert.False(game.Shows("Four"));
		}
		File.Delete(news);
	}

	// No news: no ball. No server, or one that fails the id's confirmation: no ball and no id,
	// asked again at the next start.
	[Fact]
	public void WithoutNewsOrServerThereIsNoBallAndTheIdWaitsForTheServer()
	{
		using (GameRun game = new GameRun())
		{
			ToMain(game);
			game.Wait(1.0f);
			Assert.False(game.Shows(" [Menu_Main_News_Ball]"));

			string url = Scenes.m_serverUrl;
			// Deleting the prefs drops the saved id, so the next start asks the server for one
			// again.
			File.Delete(game.m_prefs);
			// Nothing listens on port 1, so the id request fails and the id stays empty.
			Scenes.m_serverUrl = "http://127.0.0.1:1/";
			try
			{
				game.Restart();
				ToSettings(game);
				Assert.True(game.Shows("ID: "));
				game.TapOn("Button_Back");
				Assert.False(game.Shows(" [Menu_Main_News_Ball]"));
			}
			finally
			{
				// The normal server url is put back even when an assertion fails, so the later
				// parts of the test reach it.
				Scenes.m_serverUrl = url;
			}

			// A server that gives a code but fails its confirmation: no id either.
			HttpListener failing = new HttpListener();
			bool confirmAsked = false;
			Scenes.m_serverUrl = "http://127.0.0.1:" + GameServerStub.GameServer.FreePort() + "/";
			failing.Prefixes.Add(Scenes.m_serverUrl);
			failing.Start();
			Task.Run(() =>
			{
				while (true)
				{
					HttpListenerContext c = failing.GetContext();
					string action = c.Request.QueryString["action"];
					confirmAsked |= action == "confirm";
					c.Response.StatusCode = action == "get" ? 200 : 500;
					byte[] body = Encoding.UTF8.GetBytes(action == "get" ? "<code>777777</code>" : "500");
					c.Response.OutputStream.Write(body, 0, body.Length);
					c.Response.Close();
				}
			});
			try
			{
				game.Restart();
				ToSettings(game);
				Assert.True(confirmAsked);
				Assert.True(game.Shows("ID: ") && game.Data.m_player.m_id.Length == 0);
			}
			finally
			{
				failing.Close();
				Scenes.m_serverUrl = url;
			}

			// Back on the normal server, the next start obtains and shows an id.
			game.Restart();
			ToSettings(game);
			Assert.NotEmpty(game.Data.m_player.m_id);
			Assert.True(game.Shows("ID: " + game.Data.m_player.m_id));
		}
	}
}
