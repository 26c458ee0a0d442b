/*
 * Exercises the store screen, paid products and the lite edition's ads through GameRun, reading
 * drawn labels by layout point and counting the lines printed by the billing and ad bindings.
 * Store starts the game, sets the coins, saves and opens the store, so each store test begins on
 * the characters tab with a known coin count. Billing calls print "not paid" and grant nothing
 * unless a test forces success through SucceedPurchaseForTest. Most steps are taps at fixed
 * coordinates, so the constants must follow the layout in the menu and level sources.
 */
using System.Linq;
using UnityEngine;
using Xunit;

using ItemType = MB_PersistentData.MB_ShopItemType;

// The store, the paid products and the lite edition's ads.
public class StoreTests
{
	// Layout points (start/MenuWindows.cs: store; start/MenuScreens.cs: main, world, level; start/LevelScene.cs: HUD).
	const float LeftX = 50, RightX = 590, ArrowY = 480;
	/// <summary>
	/// The store's bottom button that buys every character as a paid product.
	/// </summary>
	const float BuyAllX = 320, BuyAllY = 890;
	/// <summary>
	/// Points inside the coin counter and the item's name, description and price labels, used with
	/// Label below.
	/// </summary>
	const float CoinsX = 450, CoinsY = 55, NameX = 320, NameY = 305, DescriptionY = 600, PriceX = 215, PriceY = 785;
	const string Locked = "Locked: finish a world to unlock it.";
	/// <summary>
	/// Prefix of every ad binding line, so StartsWith(Banner) catches all ad calls.
	/// </summary>
	const string Banner = "TapjoyAndroid.";

	// The last label drawn over that point of the layout.
	static string Label(float x, float y)
	{
		// Last picks the label drawn on top where rects overlap; returns null when nothing covers
		// the point.
		GuiControl c = Player.Drawn().LastOrDefault(d => d.Kind == "Label" && d.Rect.Contains(new Vector2(x, y)));
		return c == null ? null : c.Text;
	}

	// The stock drawn at the left of bonus i's icon.
	static string Stock(int i) { return Label(61 + 150 * i, 236); }

	/// <summary>
	/// A textured control's text ends with its texture name in brackets.
	/// </summary>
	static bool Shown(string texture) { return Player.Drawn().Any(d => d.Text.EndsWith("[" + texture + "]")); }

	static int Count(string line) { return Player.Printed.Count(p => p == line); }

	/// <summary>
	/// Scene objects are listed as a name followed by a space, so the space stops a name from
	/// matching a longer one.
	/// </summary>
	static bool ObjectShown(string name) { return Player.Objects().Any(o => o.StartsWith(name + " ")); }

	static GameRun Store(bool lite = false, int coins = 0)
	{
		// Five seconds let the intro reach the menus; the coins are saved before the store opens
		// so its counter shows them.
		GameRun game = new GameRun(lite: lite);
		game.Wait(5.0f);
		game.Data.m_player.m_coins = coins;
		game.Data.SavePrefs(false);
		game.TapOn("Store");
		return game;
	}

	// Steps the game until the text shows, for at most that long.
	static bool ShowsWithin(GameRun game, string text, float seconds)
	{
		// Frames of 1/30 s, returning false rather than failing when the text never shows.
		for (float t = 0; t < seconds && !game.Shows(text); t += 1.0f / 30.0f)
			Player.Frame();
		return game.Shows(text);
	}

	// ------------------------------------------------------------------ //
	// STORE
	// ------------------------------------------------------------------ //

	[Fact]
	public void StoreShowsEachItemOfItsTabsAndStepsThroughThem()
	{
		using (GameRun game = Store())
		{
			// The store opens on the first character, already equipped, with no left arrow.
			Assert.Equal("Leo", Label(NameX, NameY));
			Assert.Equal("A brave climber who never gives up.", Label(NameX, DescriptionY));
			Assert.Equal("0", Label(CoinsX, CoinsY));
			Assert.True(game.Shows("Equipped"));
			Assert.False(Shown("Store_Left"));

			game.Tap(RightX, ArrowY);
			Assert.Equal("Mia", Label(NameX, NameY));
			// The second character is not buyable yet: the locked text replaces its description
			// and no Buy shows, though its price of 100 does.
			Assert.Equal(Locked, Label(NameX, DescriptionY));
			Assert.Equal("100", Label(PriceX, PriceY));
			Assert.False(game.Shows("Buy"));
			game.Tap(LeftX, ArrowY);
			Assert.Equal("Leo", Label(NameX, NameY));

			game.TapOn("Bonuses");
			Assert.Equal("Super jump", Label(NameX, NameY));
			Assert.Equal("10", Label(PriceX, PriceY));
			Assert.True(game.Shows("Buy") && game.Shows("Bonus pack"));
			Assert.Equal(new[] { "0", "0", "0", "0" }, Enumerable.Range(0, 4).Select(Stock));
			// Three steps right reach the fourth and last bonus, where no right arrow is drawn.
			for (int i = 0; i < 3; i++)
				game.Tap(RightX, ArrowY);
			Assert.Equal("No ads", Label(NameX, NameY));
			Assert.False(Shown("Store_Right"));
		}
	}

	[Fact]
	public void BuyingTakesTheCoinsEquipsTheCharacterAndIsSaved()
	{
		using (GameRun game = Store(coins: 250))
		{
			// Made buyable directly so that Buy shows; 250 − 100 = 150.
			game.Data.GetShopItem(1, ItemType.MB_TypePlayers).m_buyable = true;
			game.Tap(RightX, ArrowY);
			game.TapOn("Buy");
			Assert.Equal("150", Label(CoinsX, CoinsY));
			Assert.True(game.Shows("Equipped"));

			game.TapOn("Bonuses");
			game.TapOn("Buy");
			game.TapOn("Buy");
			// Two bonuses at 10 each: 150 − 20 = 130, and a stock of 2.
			Assert.Equal("130", Label(CoinsX, CoinsY));
			Assert.Equal("2", Stock(0));

			// Restarting into a level shows that the bought character loads (its head texture),
			// and that the coins and ownership were saved.
			game.Restart("World_01_04");
			game.Wait(0.5f);
			Assert.Contains(Player.Objects(), o => o.StartsWith("Character ") && o.EndsWith("Character_Head_02"));
			Assert.Equal(130, game.Data.m_player.m_coins);
			Assert.Equal(1, game.Data.GetShopItem(1, ItemType.MB_TypePlayers).m_owned);
		}
	}

	[Fact]
	public void EquipEquipsAnOwnedCharacterWhichTheNextLevelLoads()
	{
		using (GameRun game = Store())
		{
			// Owned as well as buyable, so the button reads Equip rather than Buy.
			game.Data.GetShopItem(2, ItemType.MB_TypePlayers).m_buyable = true;
			game.Data.GetShopItem(2, ItemType.MB_TypePlayers).m_owned = 1;
			game.Tap(RightX, ArrowY);
			game.Tap(RightX, ArrowY);
			Assert.Equal("Hugo", Label(NameX, NameY));
			game.TapOn("Equip");
			Assert.True(game.Shows("Equipped"));
			game.Tap(LeftX, ArrowY);
			game.Tap(LeftX, ArrowY);
			// Back on the first character, which is no longer equipped.
			Assert.True(game.Shows("Equip"));

			game.Restart("World_01_04");
			game.Wait(0.5f);
			Assert.Contains(Player.Objects(), o => o.StartsWith("Character ") && o.EndsWith("Character_Head_03"));
		}
	}

	[Fact]
	public void TooFewCoinsOpenThePopupWhichOffersAllCharactersOnlyOnTheCharactersTab()
	{
		using (GameRun game = Store(coins: 50))
		{
			game.Data.GetShopItem(1, ItemType.MB_TypePlayers).m_buyable = true;
			game.Tap(RightX, ArrowY);
			game.TapOn("Buy");
			// 50 coins against a price of 100: the popup also offers every character for money.
			Assert.True(game.Shows("Not enough coins!") && game.Shows("Or get every character now:"));
			game.TapOn("Buy all");
			Assert.True(game.Printed("IABAndroid.purchaseProduct com.example.climb.characters: not paid"));
			Assert.False(game.Shows("Not enough coins!"));
			// The unpaid purchase closes the popup and changes neither the coins nor ownership.
			Assert.Equal("50", Label(CoinsX, CoinsY));
			Assert.Equal(0, game.Data.GetShopItem(1, ItemType.MB_TypePlayers).m_owned);

			game.TapOn("Bonuses");
			for (int i = 0; i < 3; i++)
				game.Tap(RightX, ArrowY);
			game.TapOn("Buy");
			Assert.True(game.Shows("Not enough coins!"));
			// On the bonuses tab the same popup has no buy-all offer, and OK closes it.
			Assert.False(game.Shows("Buy all") || game.Shows("Or get every character now:"));
			game.TapOn("OK");
			Assert.False(game.Shows("Not enough coins!"));
			Assert.Equal("0", Stock(3));
		}
	}

	[Fact]
	public void BuyAllAsksTheStoreKitShowsLoadingAndGrantsNothingUnpaid()
	{
		using (GameRun game = Store())
		{
			// A delay of 0 lets the loading text be caught on the next frames, before the billing
			// answer arrives.
			game.Tap(BuyAllX, BuyAllY, 0.0f);
			Assert.True(ShowsWithin(game, "Loading...", 1.0f));
			game.Wait(1.0f);
			Assert.True(game.Printed("IABAndroid.purchaseProduct com.example.climb.characters: not paid"));
			Assert.False(game.Shows("Loading..."));
			game.Tap(RightX, ArrowY);
			Assert.Equal(Locked, Label(NameX, DescriptionY));

			game.TapOn("Bonuses");
			game.TapOn("Bonus pack");
			Assert.True(game.Printed("IABAndroid.purchaseProduct com.example.climb.bonuspack: not paid"));
			Assert.Equal(new[] { "0", "0", "0", "0" }, Enumerable.Range(0, 4).Select(Stock));
			// m_itemPurchased stays false, so nothing was granted.
			Assert.False(game.Data.m_itemPurchased);
		}
	}

	[Fact]
	public void WorldScreenOpensTheCoinsTabWhoseProductsGrantNothingUnpaid()
	{
		using (GameRun game = new GameRun())
		{
			game.Wait(5.0f);
			// Taps through to world 2's buy button on the world screen, which opens the store on
			// that world's product.
			game.Tap(320, 525);
			game.Wait(1.0f);
			Player.Drag(540, 400, -450, 0);
			game.Wait(2.0f);
			game.Tap(320, 805);
			Assert.Equal("World 2", Label(NameX, NameY));
			Assert.Equal("$$$", Label(PriceX, PriceY));
			game.TapOn("Buy");
			Assert.True(game.Printed("IABAndroid.purchaseProduct com.example.climb.world2: not paid"));
			Assert.True(game.Data.m_worlds[1].m_locked);
			game.Tap(RightX, ArrowY);
			Assert.Equal("World 3", Label(NameX, NameY));
		}
	}

	// ------------------------------------------------------------------ //
	// PAID PRODUCTS
	// ------------------------------------------------------------------ //

	[Fact]
	public void PaidPurchaseGrantsEachProductSavesItAndMarksIt()
	{
		using (GameRun game = new GameRun())
		{
			game.Wait(1.0f);
			Assert.All(game.Data.m_worlds.Skip(1), w => Assert.True(w.m_locked));
			Assert.False(game.Data.AreAllCharactersOwned());
			// Each product is forced to succeed in turn; m_itemPurchased is cleared first so that
			// each grant is seen on its own.
			for (int p = 0; p < GameData.Products.Length; p++)
			{
				game.Data.m_itemPurchased = false;
				IABAndroidManager.SucceedPurchaseForTest("com.example.climb." + GameData.Products[p]);
				game.Wait(0.2f);
				Assert.True(game.Data.m_itemPurchased, GameData.Products[p]);
			}
			// Checked once before and once after a restart, so the grants must have been saved.
			for (int restarted = 0; restarted < 2; restarted++)
			{
				for (int w = 1; w < GameData.Worlds.Length; w++)
					Assert.False(game.Data.m_worlds[w].m_locked || game.Data.m_worlds[w].m_levels[0].m_locked, "world " + w);
				Assert.True(game.Data.AreAllCharactersOwned());
				Assert.All(game.Data.GetShopItems(ItemType.MB_TypePlayers), c => Assert.True(c.m_buyable));
				Assert.All(game.Data.GetShopItems(ItemType.MB_TypeBonus), b => Assert.Equal(10, b.m_owned));
				game.Restart();
				game.Wait(0.5f);
			}
		}
	}

	// ------------------------------------------------------------------ //
	// LITE EDITION
	// ------------------------------------------------------------------ //

	[Fact]
	public void LiteEditionShowsTheAdAfterTheTutorialAndClosesItOnRestartOrLeaving()
	{
		using (GameRun game = new GameRun(lite: true))
		{
			game.Wait(5.0f);
			game.Tap(320, 525);
			game.Tap(320, 420);
			game.Tap(460, 845, 3.0f);
			Assert.True(game.Shows("Continue"));
			// No ad request while the tutorial shows.
			Assert.False(game.Printed(Banner + "getDisplayAd"));

			game.TapOn("Continue");
			Assert.True(game.Printed(Banner + "getDisplayAd") && game.Printed(Banner + "showDisplayAd"));
			Assert.True(ObjectShown("Bonus_Pub"));

			game.Tap(592, 50);
			game.TapOn("Restart", 3.0f);
			// Restarting from the pause menu destroys the banner.
			Assert.Equal(1, Count(Banner + "destroyBanner"));
			// The pause menu's restart is no restart for the tutorial: it shows again, the ad after it.
			Assert.Equal(1, Count(Banner + "getDisplayAd"));
			game.TapOn("Continue");
			Assert.Equal(2, Count(Banner + "getDisplayAd"));

			// The HUD restart at (512, 50) destroys the banner and asks for a new ad at once,
			// since no tutorial comes first.
			game.Tap(512, 50, 3.0f);
			Assert.Equal(2, Count(Banner + "destroyBanner"));
			Assert.Equal(3, Count(Banner + "getDisplayAd"));

			game.Tap(592, 50);
			game.TapOn("Menu", 3.0f);
			// Leaving through Menu destroys the third banner.
			Assert.Equal(3, Count(Banner + "destroyBanner"));
			Assert.Equal("Menus", Player.LoadedLevel);
		}
	}

	[Fact]
	public void LiteEditionClosesTheAdWhenTheLevelEnds()
	{
		using (GameRun game = new GameRun("World_01_01", lite: true))
		{
			game.Wait(1.0f);
			Assert.True(game.Printed(Banner + "showDisplayAd"));
			Assert.Equal(0, Count(Banner + "destroyBanner"));
			// Forty seconds let the water end the run.
			game.Wait(40.0f);
			Assert.True(game.Printed("sound play GameOver"));
			// The last destroy comes after the ad was shown at its place.
			Assert.True(Player.Printed.LastIndexOf(Banner + "destroyBanner") > Player.Printed.IndexOf(Banner + "showDisplayAd 0 885"));
		}
	}

	[Fact]
	public void FullEditionAsksForNoAdAndHasNoAdBonus()
	{
		using (GameRun game = new GameRun("World_01_01"))
		{
			// The full edition prints no ad binding line at all.
			game.Wait(40.0f);
			Assert.True(game.Printed("sound play GameOver"));
			Assert.DoesNotContain(Player.Printed, p => p.StartsWith(Banner));
			game.Restart();
			game.Wait(1.0f);
			Assert.False(ObjectShown("Bonus_Pub"));
			// The level holds its star object but no ad bonus object.
			Assert.True(ObjectShown("Star_02"));
		}
	}

	[Fact]
	public void OwningTheAdRemovalBonusStopsTheAds()
	{
		using (GameRun game = Store(lite: true, coins: 200))
		{
			game.TapOn("Bonuses");
			for (int i = 0; i < 3; i++)
				game.Tap(RightX, ArrowY);
			// The fourth bonus costs all 200 coins; once it is owned, no Buy shows.
			game.TapOn("Buy");
			Assert.Equal("0", Label(CoinsX, CoinsY));
			Assert.Equal("1", Stock(3));
			Assert.False(game.Shows("Buy"));

			game.Restart("World_01_01");
			game.Wait(1.0f);
			Assert.False(ObjectShown("Bonus_Pub"));
			game.Wait(40.0f);
			Assert.True(game.Printed("sound play GameOver"));
			// Only the ad binding's init line may be printed once the bonus is owned.
			Assert.DoesNotContain(Player.Printed, p => p.StartsWith(Banner) && !p.StartsWith(Banner + "init"));
		}
	}
}
