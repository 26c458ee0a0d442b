using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

using GameState = MB_Game.MB_GameState;

// Playing a level on the levels of start/LevelScene.cs: wheels 280 apart in a column, the
// character riding 120 from their centres, play from 2 s after the start. A tap at 320,700 jumps;
// HUD buttons: bonus 432,50, restart 512,50, pause 592,50.
public class LevelTests
{
	static MB_Game Game { get { return Player.Find<MB_Game>(); } }
	static MB_Character Hero { get { return Player.Find<MB_Character>(); } }
	static Vector3 Body { get { return Hero.transform.position; } }
	static MB_Wheel Wheel(int n) { return GameObject.Find("Wheel_0" + n).GetComponent<MB_Wheel>(); }

	static void Jump() { Player.Tap(320, 700); }

	// Runs frames until the condition holds; false if it didn't within that time.
	static bool Until(Func<bool> condition, float seconds)
	{
		for (float t = 0; !condition(); t += 1.0f / 30.0f)
		{
			if (t >= seconds)
				return false;
			Player.Frame();
		}
		return true;
	}

	// Where the objects of that name are shown ("Name (x, y) texture" in Player.Objects).
	static List<Vector2> Shown(string name)
	{
		return Player.Objects().Where(o => o.StartsWith(name + " (")).Select(o => o.Substring(name.Length + 2).Split(')')[0].Split(','))
			.Select(xy => new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture))).ToList();
	}

	// The character shows that bonus around it (its animation on Shield_01).
	static bool Around(string bonus) { return Player.Objects().Any(o => o.StartsWith("Shield_01 (") && o.EndsWith(" Bonus_" + bonus + "_Anim01")); }

	// The character's place on a wheel it rides, in degrees clockwise from the top; NaN if it doesn't.
	static float Angle(int wheel)
	{
		Vector3 d = Body - Wheel(wheel).transform.position;
		if (Hero.GetState() != MB_Character.MB_CharacterState.MB_CharacterStateOnWheel || Math.Abs(d.magnitude - 120.0f) > 2.0f)
			return float.NaN;
		return (float)(Math.Atan2(d.x, d.y) * 180.0 / Math.PI);
	}

	static bool Rides(int wheel) { return !float.IsNaN(Angle(wheel)); }

	static void JumpFrom(int wheel, float angle)
	{
		Assert.True(Until(() => Math.Abs(Angle(wheel) - angle) < 1.0f, 12.0f));
		Jump();
	}

	// A wheel's counter: the digit it shows (its texture's tenth), -1 while hidden.
	static int Counter(int wheel, out Color color)
	{
		Renderer r = Utility_Misc.FindChildByName(Wheel(wheel).transform, "Number").renderer;
		color = r.material.color;
		return r.enabled ? (int)Math.Round(r.material.GetTextureOffset("_MainTex").x * 10.0f) : -1;
	}

	// The label drawn at that place (the HUD timer is at 16,20).
	static string Text(float x, float y) { return Player.Drawn().Last(c => c.Kind == "Label" && c.Rect.x == x && c.Rect.y == y).Text; }

	static string Timer() { return Text(16, 20); }

	// Bonus stock (jump, shield, time, no ads) and coins set in the game's data, saved, and the
	// level started again.
	static void Stock(GameRun game, int coins, params int[] owned)
	{
		game.Wait(0.1f);
		for (int i = 0; i < owned.Length; i++)
			game.Data.GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypeBonus)[i].m_owned = owned[i];
		game.Data.m_player.m_coins = coins;
		game.Data.SavePrefs(false);
		game.Restart();
	}

	// No level has a shield before a refused landing or a magic wall: the level's own is moved there.
	static void ShieldAt(GameRun game, float x, float y)
	{
		Stock(game, 0, 0, 1);
		GameObject.Find("Bonus_Shield").transform.position = new Vector3(x, y, 0.0f);
	}

	[Fact]
	public void World1Level1IsWonByTapsAtTheWheelsTops()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			game.Wait(0.5f);
			Assert.True(game.Shows("LEVEL 1"));
			game.Wait(1.0f);
			Assert.True(game.Shows("Hud_Go"));
			game.Wait(0.7f);
			Jump();
			game.Wait(0.5f);
			Assert.True(Rides(2));
			Assert.Empty(Shown("Star_01"));
			game.Wait(3.1f);
			for (int i = 0; i < 3; i++)
			{
				Jump();
				game.Wait(3.6f);
			}
			// The HUD: time of play, the water's gauge filling, the cursor near the finish, the stocks.
			Assert.Equal("00:14", Timer());
			Assert.True(game.Shows("Hud_GaugeCenter_Full"));
			Assert.True(game.Control("Hud_Cursor").Rect.y < 250);
			Assert.Equal(new float[] { 180, 234, 288, 342 }, Player.Drawn().Where(c => c.Text == "0x" && c.Rect.y == 26).Select(c => c.Rect.x));
			Jump();
			game.Wait(1.0f);

			Assert.True(game.Shows("Congratulations") && game.Printed("sound play Victory"));
			Assert.Equal(5, game.Data.m_playingData.m_stars);
			Assert.InRange(game.Data.m_worlds[0].m_levels[0].m_time, 14.0f, 15.5f);
		}
	}

	[Fact]
	public void World1Level1IsLostWithoutTapsWhenTheWaterComes()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			Assert.True(Until(() => Game.GetState() == GameState.MB_GameStateEnd, 13.0f));
			Assert.True(game.Printed("sound play Water"));
			game.Wait(2.5f);
			Assert.False(game.Shows("GameOver"));
			game.Wait(1.5f);
			Assert.True(game.Shows("GameOver") && game.Printed("sound play GameOver"));
			Assert.False(game.Data.m_playingData.m_win);

			// The fourth jump leaves mobile wheel 4 sideways, out past the column: the water still meets the fall.
			game.Restart("World_01_02");
			game.Wait(2.2f);
			for (int i = 0; i < 3; i++)
			{
				Jump();
				game.Wait(3.6f);
			}
			Jump();
			Assert.True(Until(() => Game.GetState() == GameState.MB_GameStateEnd, 10.0f));
			Assert.True(Math.Abs(Body.x) > 1000.0f && game.Printed("sound play Water"));
			game.Wait(4.0f);
			Assert.True(game.Shows("GameOver") && game.Printed("sound play GameOver"));
		}
	}

	static readonly Vector2[] WheelMarkers = { new Vector2(0, 280), new Vector2(-50, 280), new Vector2(-25, 285) };
	static readonly Vector2[] WallMarkers = { new Vector2(-255, 440), new Vector2(-255, 680), new Vector2(-315, 560) };

	// The markers (1-based) that wheel 2 and wall 2 reach in turn over that time.
	static List<int>[] Visits(float seconds)
	{
		List<int>[] visits = { new List<int>(), new List<int>() };
		Until(() =>
		{
			for (int i = 0; i < 2; i++)
			{
				GameObject o = GameObject.Find(i == 0 ? "Wheel_02" : "Wall_02");
				int m = o == null ? 0 : Array.FindIndex(i == 0 ? WheelMarkers : WallMarkers, k => Vector3.Distance(k, o.transform.position) < 0.5f) + 1;
				if (m > 0 && (visits[i].Count == 0 || visits[i].Last() != m))
					visits[i].Add(m);
			}
			return false;
		}, seconds);
		return visits;
	}

	[Fact]
	public void MobileWheelsAndMovingWallsFollowTheirMarkers()
	{
		using (GameRun game = new GameRun("World_01_02"))
		{
			// Wheel 2 round, wall 2 back and forth; then wheel 2 back and forth; then wall 2 round.
			List<int>[] v = Visits(10.5f);
			Assert.Equal(new[] { 1, 2, 3, 1, 2, 3, 1 }, v[0].Take(7));
			Assert.Equal(new[] { 1, 2, 1 }, v[1]);
			game.Restart("World_01_07");
			Assert.Equal(new[] { 1, 2, 1, 2, 1 }, Visits(7.5f)[0].Take(5));
			game.Restart("World_01_04");
			Assert.Equal(new[] { 1, 2, 3, 1 }, Visits(11.0f)[1]);

			// A lone marker, back and forth: wheel 2, then wall 2, stays on it.
			game.Restart("World_01_07");
			Utility_Misc.FindChildByName(GameObject.Find("Wheel_02").transform, "Position_02").name = "Marker";
			Assert.Equal(new[] { 1 }, Visits(3.0f)[0]);
			Assert.False(game.Printed("error MB_Wheel"));
			game.Restart("World_01_02");
			Utility_Misc.FindChildByName(GameObject.Find("Wall_02").transform, "Position_02").name = "Marker";
			Assert.Equal(new[] { 1 }, Visits(3.0f)[1]);
			Assert.False(game.Printed("error MB_Wall"));
		}
	}

	[Fact]
	public void IndentedWheelRefusesLandingsInItsAnglesUnlessShielded()
	{
		using (GameRun game = new GameRun("World_01_03"))
		{
			// Straight up as play starts: wheel 2's bottom, inside its 170-190 degrees.
			Assert.True(Until(() => Game.GetState() == GameState.MB_GameStateMove, 3.0f));
			Jump();
			Assert.True(Until(() => Shown("Character").Count == 0, 0.5f));
			game.Wait(0.3f);
			Assert.False(Rides(2));
			Assert.True(Body.y < 100.0f);

			ShieldAt(game, 0.0f, 140.0f);
			Assert.True(Until(() => Game.GetState() == GameState.MB_GameStateMove, 3.0f));
			Assert.True(Around("Shield"));
			Jump();
			game.Wait(1.0f);
			Assert.True(Rides(2));
		}
	}

	[Fact]
	public void FragileWheelLosesALifeAtEachLeaveAndComesBackAfterItsTime()
	{
		// World 1 level 9: wheel 2 is fragile with two lives.
		using (GameRun game = new GameRun("World_01_09"))
		{
			game.Wait(2.2f);
			Jump();
			game.Wait(0.3f);
			Assert.True(Rides(2));
			Assert.Equal(2, Counter(2, out _));
			JumpFrom(2, 0);
			game.Wait(0.3f);
			Assert.True(Rides(3));
			Assert.Equal(1, Counter(2, out _));
			// Down again onto it, then up: no life left.
			JumpFrom(3, 165);
			Assert.True(Until(() => Rides(2), 1.0f));
			JumpFrom(2, 0);
			game.Wait(0.3f);
			Assert.True(Rides(3));
			Assert.False(Wheel(2).IsEnable());
			Assert.Equal(-1, Counter(2, out _));

			// Off, it lets the character fall through to wheel 1; it is back 4 s after it went off.
			JumpFrom(3, 165);
			Assert.True(Until(() => Rides(1), 1.5f));
			game.Wait(2.5f);
			Assert.False(Wheel(2).IsEnable());
			Assert.True(Until(() => Wheel(2).IsEnable(), 1.5f));
			Assert.Equal(2, Counter(2, out _));
		}
	}

	[Fact]
	public void TimeWheelSwitchesOnItsTimerAndCannotBeRiddenWhileOff()
	{
		// World 1 level 5: wheel 2 is on for 6 s of play, off for 3 s.
		using (GameRun game = new GameRun("World_01_05"))
		{
			game.Wait(2.5f);
			Assert.Equal(6, Counter(2, out _));
			game.Wait(3.1f);
			Assert.Equal(3, Counter(2, out _));
			game.Wait(2.5f);
			Assert.False(Wheel(2).IsEnable());
			Assert.Equal(-1, Counter(2, out _));
			// From wheel 1's top through it to wheel 3.
			JumpFrom(1, 0);
			Assert.True(Until(() => Rides(3), 1.5f));
			Assert.True(Until(() => Wheel(2).IsEnable(), 2.0f));
			Assert.Equal(6, Counter(2, out _));

			game.Restart();
			game.Wait(2.2f);
			Jump();
			game.Wait(5.6f);
			Assert.True(Rides(2));
			Assert.True(Until(() => !Rides(2), 0.5f));
		}
	}

	[Fact]
	public void MagicWheelSwitchesOnItsTimerAndOffHoldsTheCharacterUnlessShielded()
	{
		// World 1 level 6: wheel 2 is on for 4 s of play, off for 2 s; the shield lies beside it.
		using (GameRun game = new GameRun("World_01_06"))
		{
			game.Wait(2.2f);
			Jump();
			game.Wait(0.3f);
			Assert.Equal(4, Counter(2, out Color color));
			Assert.Equal(Color.white, color);
			game.Wait(3.9f);
			Assert.False(Wheel(2).IsEnable());
			Assert.Equal(2, Counter(2, out color));
			Assert.Equal(Color.red, color);
			Jump();
			game.Wait(0.2f);
			Assert.True(Rides(2));
			game.Wait(1.5f);
			Assert.True(Wheel(2).IsEnable());
			Jump();
			game.Wait(0.2f);
			Assert.False(Rides(2));

			Stock(game, 0, 0, 1);
			game.Wait(2.2f);
			Jump();
			game.Wait(4.3f);
			Assert.False(Wheel(2).IsEnable());
			Assert.True(Around("Shield"));
			Jump();
			game.Wait(0.2f);
			Assert.False(Rides(2));
		}
	}

	// Jumps from wheel 2 at wall 1 (on its right), at 60 degrees (going up) on levels turning
	// anticlockwise, else at 90; returns just after the character meets it.
	static void ToWall(GameRun game, bool clockwise)
	{
		game.Wait(2.2f);
		Jump();
		JumpFrom(2, clockwise ? 90 : 60);
		Assert.True(Until(() => Body.x > 180.0f, 1.0f));
		game.Wait(0.1f);
	}

	[Fact]
	public void WallsBounceSlideHoldOrHoldAWhile()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			// Standard: bounces off at once.
			ToWall(game, false);
			game.Wait(0.2f);
			Assert.True(Body.x < 120.0f);

			// Sliding (world 2 level 4, whose wheel 2 is off once left): slides down slowly until a
			// tap jumps it away.
			game.Restart("World_02_04");
			ToWall(game, false);
			Vector3 held = Body;
			game.Wait(0.5f);
			Assert.Equal(held.x, Body.x, 1);
			Assert.InRange(held.y - Body.y, 20.0f, 80.0f);
			Jump();
			game.Wait(0.3f);
			Assert.True(Body.x < held.x - 100.0f);

			// Stuck: held until a tap.
			game.Restart("World_01_03");
			ToWall(game, false);
			held = Body;
			game.Wait(1.5f);
			Assert.Equal(held, Body);
			Jump();
			game.Wait(0.3f);
			Assert.True(Body.x < held.x - 100.0f);

			// Magic: held for its time (1 s), then thrown off; shielded, it bounces at once.
			game.Restart("World_01_04");
			ToWall(game, true);
			held = Body;
			game.Wait(0.7f);
			Assert.Equal(held, Body);
			game.Wait(0.5f);
			Assert.True(Body.x < held.x - 100.0f);
			ShieldAt(game, 118.0f, 300.0f);
			ToWall(game, true);
			game.Wait(0.3f);
			Assert.True(Body.x < 150.0f);
		}
	}

	[Fact]
	public void BonusesShowWhileInStockAndActForTheirTime()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			game.Wait(1.0f);
			Assert.DoesNotContain(Player.Objects(), o => o.StartsWith("Bonus_"));

			// The jump bonus, beside wheel 2's way up: a jump from it half as strong again.
			Stock(game, 0, 1, 0, 1);
			game.Wait(0.5f);
			Assert.True(Shown("Bonus_Jump").Count == 1 && Shown("Bonus_Time").Count == 1);
			Assert.True(Shown("Bonus_Shield").Count == 0 && Shown("Bonus_Pub").Count == 0);
			Assert.Equal("1x", Text(180, 26));
			game.Wait(1.7f);
			Jump();
			Assert.True(Until(() => Shown("Bonus_Jump").Count == 0, 2.0f));
			Assert.Equal("0x", Text(180, 26));
			JumpFrom(2, 60);
			Assert.InRange(Hero.GetBody().velocity.magnitude, 1.4f * LevelScene.JumpSpeed, 1.6f * LevelScene.JumpSpeed);

			// The shield (beside wheel 3) shows around the character for 5 s; the time bonus
			// (beside wheel 4) stops the water for 5 s.
			Stock(game, 0, 0, 1, 1);
			game.Wait(2.2f);
			Jump();
			JumpFrom(2, 0);
			Assert.True(Until(() => Around("Shield"), 2.0f));
			float shield = Time.time;
			JumpFrom(3, 0);
			Assert.True(Until(() => Shown("Bonus_Time").Count == 0, 2.0f));
			float still = Time.time, water = Shown("Water")[0].y;
			Assert.True(Until(() => !Around("Shield"), 5.0f));
			Assert.InRange(Time.time - shield, 4.9f, 5.1f);
			Assert.True(Until(() => Shown("Water")[0].y != water, 5.0f));
			Assert.InRange(Time.time - still, 4.9f, 5.1f);
		}
	}

	[Fact]
	public void AdBonusIsLiteOnlyAndClosesTheBanner()
	{
		using (GameRun game = new GameRun("World_01_01", lite: true))
		{
			game.Wait(2.2f);
			Assert.True(game.Printed("TapjoyAndroid.getDisplayAd"));
			Assert.NotEmpty(Shown("Bonus_Pub"));
			// It lies on the way from wheel 4 to 5.
			for (int i = 0; i < 4; i++)
			{
				game.Wait(i == 0 ? 0.0f : 3.6f);
				Assert.False(game.Printed("TapjoyAndroid.destroyBanner"));
				Jump();
			}
			Assert.True(Until(() => game.Printed("TapjoyAndroid.destroyBanner"), 1.0f));

			Stock(game, 0, 0, 0, 0, 1);
			game.Wait(1.0f);
			Assert.Empty(Shown("Bonus_Pub"));
			Assert.False(game.Printed("TapjoyAndroid.getDisplayAd"));
		}
	}

	[Fact]
	public void WaterWaitsThenSpeedsUpLessNearTheCharacterAndBubblesLoop()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			// The bubbles' heights over the water, while shown.
			List<float>[] bubbles = Enumerable.Range(1, 5).Select(i => new List<float>()).ToArray();
			Func<float> water = () => Shown("Water")[0].y;
			Action<float> run = seconds => Until(() =>
			{
				for (int i = 0; i < 5; i++)
					bubbles[i].AddRange(Shown("Bubble_0" + (i + 1)).Select(p => p.y - water()));
				return false;
			}, seconds);
			// Still for 2 s of play, then from 30 a second (world 1) speeding up over 10 s towards
			// 60, or towards 45 with the character (on wheel 1) near: 39.75 6.5 s on.
			float y = water();
			run(3.9f);
			Assert.Equal(y, water());
			run(0.6f);
			y = water();
			run(0.5f);
			Assert.InRange(water() - y, 15.0f, 16.5f);
			run(5.0f);
			y = water();
			run(1.0f);
			Assert.InRange(water() - y, 39.0f, 41.0f);
			run(3.0f);
			Assert.Contains(bubbles, b =>
			{
				int top = b.FindIndex(h => h >= 270.0f);
				return b.Count > 0 && b[0] < -200.0f && top > 0 && b.Skip(top).Any(h => h < -200.0f);
			});

			// Climbing away, it speeds up towards 60: 49.5 6.5 s on.
			game.Restart();
			for (int i = 0; i < 3; i++)
			{
				game.Wait(i == 0 ? 2.2f : 3.6f);
				Jump();
			}
			game.Wait(0.6f);
			y = water();
			game.Wait(1.0f);
			Assert.InRange(water() - y, 48.0f, 51.0f);
		}
	}

	[Fact]
	public void PausePanelContinuesRestartsOrLeaves()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			game.Wait(3.0f);
			game.Tap(592, 50);
			Assert.True(game.Shows("Continue") && game.Shows("Restart") && game.Shows("Levels") && game.Shows("Menu"));
			string time = Timer();
			game.Wait(1.0f);
			Assert.Equal(time, Timer());
			game.TapOn("Continue", 1.5f);
			Assert.False(game.Shows("Continue"));
			Assert.NotEqual(time, Timer());

			game.Tap(592, 50);
			MB_Game before = Game;
			game.TapOn("Restart");
			Assert.NotSame(before, Game);
			Assert.Equal("00:00", Timer());

			game.Restart();
			game.Wait(3.0f);
			game.Tap(592, 50);
			game.TapOn("Levels");
			Assert.True(game.Shows("Level 1") && game.Shows("Menu_Level_Item"));

			game.Restart();
			game.Wait(3.0f);
			game.Tap(592, 50);
			game.TapOn("Menu", 2.0f);
			Assert.True(game.Shows("Play"));
		}
	}

	[Fact]
	public void TutorialComesFirstWithTheHudInertAndTheRestartButtonSkipsIt()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			// The pause panel's Restart loads the level as the level list does: its tutorial first.
			game.Wait(3.0f);
			game.Tap(592, 50);
			game.TapOn("Restart", 2.5f);
			Assert.True(game.Shows(game.Data.GetText((int)MB_TextID.TEXT_Congratulations)));
			Assert.True(game.Shows(game.Data.GetText(game.Data.m_worlds[0].m_levels[0].m_tutorialIndex - 1)));
			Assert.True(game.Shows("Continue"));
			Assert.Equal(GameState.MB_GameStateWait, Game.GetState());
			Assert.False(game.Shows("LEVEL 1"));

			MB_Game before = Game;
			game.Tap(592, 50);
			game.Tap(512, 50);
			Assert.Same(before, Game);
			Assert.False(Game.GetPause());

			game.TapOn("Continue", 0.5f);
			Assert.True(game.Shows("LEVEL 1"));
			game.Wait(1.0f);
			Assert.True(game.Shows("Hud_Go"));
			game.Wait(1.0f);
			Assert.Equal(GameState.MB_GameStateMove, Game.GetState());

			// The HUD's restart: the level again at once, no tutorial.
			game.Tap(512, 50, 0.5f);
			Assert.NotSame(before, Game);
			Assert.True(game.Shows("LEVEL 1"));
			Assert.False(game.Shows("Continue"));
		}
	}

	[Fact]
	public void BonusWindowPausesAndBuysWithEnoughCoins()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			Stock(game, 30, 0, 1);
			game.Wait(3.0f);
			game.Tap(432, 50);
			string time = Timer();
			// Rows of stock, description and price, 140 apart, from the jump's up to the no ads'.
			Assert.Equal(new[] { "0", "Jump higher for a while.", "10", "1", "Stay on any wheel for a while.", "15", "0", "Stops the water for a while.", "20", "0", "Removes the ads from the game.", "200" },
				new[] { 610, 470, 330, 190 }.SelectMany(y => new[] { Text(64, y), Text(180, y), Text(440, y) }));
			Assert.Equal("30", Text(340, 140));

			// Jump (10) bought twice; not the shield, made unbuyable, nor the time bonus (20) for
			// the 10 coins left.
			game.Data.GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypeBonus)[1].m_buyable = false;
			foreach (float y in new[] { 688, 688, 548, 408 })
				game.Tap(505, y);
			Assert.Equal(new[] { "2", "1", "0", "10" }, new[] { Text(64, 610), Text(64, 470), Text(64, 330), Text(340, 140) });
			Assert.Equal(time, Timer());

			game.TapOn("Buy all");
			Assert.True(game.Printed("IABAndroid.purchaseProduct com.example.climb.bonuspack: not paid"));
			game.TapOn("Back", 1.5f);
			Assert.NotEqual(time, Timer());

			game.Restart();
			game.Wait(0.5f);
			Assert.Equal("2x", Text(180, 26));
			Assert.Equal(10, game.Data.m_player.m_coins);
		}
	}
}
