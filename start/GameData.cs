using UnityEngine;

using Level = MB_PersistentData.MB_PlayerDataLevel;
using World = MB_PersistentData.MB_PlayerDataWorld;
using Achievement = MB_PersistentData.MB_Achievement;
using Item = MB_PersistentData.MB_ShopItem;
using ItemType = MB_PersistentData.MB_ShopItemType;
using ItemState = MB_PersistentData.MB_ShopItemState;

/// <summary>
/// The game data that the scenes held as inspector values of MB_PersistentData and MB_StoreKit.
/// The texts of the shop items, achievements and tutorials are in Resources/Xml/Languages.xml,
/// in the same order.
/// </summary>
public static class GameData
{
	// The TEXT entries of each language before its SHOP block (indices 0..77).
	public const int TextsCount = 78;

	// Ten levels a world: the cup achievements ask for 150 and 180 cups, and all of them (three
	// cups a level) only once 180 are reached.
	public const int LevelsByWorld = 10;

	public static readonly string[] Worlds = { "Jungle", "Desert", "Canyon", "Volcano", "Glacier", "Space", "Time" };

	// Above zero a price in coins, below zero the paid product -price-1 (ItemPurchased's case).
	public static readonly int[] WorldPrices = { 0, 100, 250, -3, -4, -6, -8 };

	// Cups won in all worlds that open the next world.
	public static readonly int[] CupsToUnlock = { 6, 30, 60, 90, 120, 150, 180 };

	// Levels with a tutorial (world, level), in the order of the TUTORIALS texts.
	public static readonly int[,] Tutorials = { { 0, 0 }, { 0, 1 }, { 0, 4 }, { 0, 6 }, { 1, 0 }, { 2, 0 }, { 3, 0 }, { 4, 0 }, { 5, 0 } };

	public static readonly string[] Characters = { "Leo", "Mia", "Hugo", "Nina", "Oscar", "Lola", "Felix", "Iris" };
	public static readonly int[] CharacterPrices = { 0, 100, 150, 200, 300, 400, 500, 750 };

	// In MB_Bonus.MB_BonusType order: jump, shield, time, no ads.
	public static readonly string[] Bonuses = { "Super jump", "Shield", "Time stop", "No ads" };
	public static readonly int[] BonusPrices = { 10, 15, 20, 200 };

	// In ItemPurchased's order.
	public static readonly string[] Products = { "world2", "world3", "world4", "world5", "characters", "world6", "bonuspack", "world7" };
	public static readonly string[] ProductNames = { "World 2", "World 3", "World 4", "World 5", "All characters", "World 6", "Bonus pack", "World 7" };

	public static readonly int[] AchievementPoints = { 100, 30, 50, 20, 30, 50, 20, 30, 50, 20, 30, 50, 30, 50, 10, 20, 40, 50, 10, 30,
		10, 30, 10, 30, 20, 40, 20, 40, 20, 30, 30, 50, 30, 50, 60, 30, 30, 50, 50, 100 };
	public static readonly int[] AchievementsSpecial = { 0, 17, 33, 38 };
	public static readonly int[] AchievementsSort = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 28, 12, 13, 29, 30, 31, 33, 35, 36,
		37, 14, 15, 16, 34, 39, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 32, 38, 0 };

	public static void Fill(MB_PersistentData data)
	{
		data.m_version = "Version 1.00";
		// By MB_Wheel.MB_WheelSize: micro, mini, normal, big.
		data.m_wheelSpeedBySize = new int[] { 40, 30, 20, 10 };
		data.m_wheelLifeBySize = new int[] { 1, 2, 3, 4 };

		data.m_worlds = new World[Worlds.Length];
		for (int w = 0; w < Worlds.Length; w++)
		{
			World world = new World();
			world.name = Worlds[w];
			world.m_price = WorldPrices[w];
			world.m_cupsToUnlock = CupsToUnlock[w];
			world.m_locked = (w != 0);
			// Stars, time, coins: the coins cup asks for that percentage of the level's stars.
			world.m_percentCups = new int[] { 100, 100, 60 + 5 * w };
			world.m_levels = new Level[LevelsByWorld];
			for (int l = 0; l < LevelsByWorld; l++)
			{
				Level level = new Level();
				level.m_starsNb = 5 + w;
				level.m_timeMax = 30 + 5 * l + 5 * w;
				level.m_locked = (w != 0 || l != 0);
				world.m_levels[l] = level;
			}
			data.m_worlds[w] = world;
		}
		// ReadXMLLanguage gives these levels their m_tutorialIndex.
		for (int t = 0; t < Tutorials.GetLength(0); t++)
			data.m_worlds[Tutorials[t, 0]].m_levels[Tutorials[t, 1]].m_tutorial = "Tutorial_" + (t + 1).ToString("d2");

		data.m_achievements = new Achievement[AchievementPoints.Length];
		for (int a = 0; a < AchievementPoints.Length; a++)
		{
			Achievement achievement = new Achievement();
			achievement.m_nameIndex = TextsCount + 2 * (Characters.Length + Bonuses.Length + Products.Length) + 2 * a;
			achievement.m_descriptionIndex = achievement.m_nameIndex + 1;
			achievement.m_points = AchievementPoints[a];
			achievement.m_special = System.Array.IndexOf(AchievementsSpecial, a) >= 0;
			achievement.m_image = Make.Texture("Achievement_" + (a + 1).ToString("d2"), 64, 64);
			data.m_achievements[a] = achievement;
		}
		data.m_achievementsSort = (int[])AchievementsSort.Clone();

		data.m_shop = new MB_PersistentData.MB_Shop();
		data.m_shop.m_items = new Item[Characters.Length + Bonuses.Length + Products.Length];
		int i = 0;
		for (int c = 0; c < Characters.Length; c++)
		{
			// The first is owned and worn; finishing world c makes character c buyable.
			Item item = ShopItem(i++, ItemType.MB_TypePlayers, ItemState.MB_StateBuyOnce, Characters[c], CharacterPrices[c], "Character_" + (c + 1).ToString("d2"), data);
			item.m_buyable = item.m_equiped = (c == 0);
			item.m_owned = (c == 0) ? 1 : 0;
		}
		for (int b = 0; b < Bonuses.Length; b++)
			ShopItem(i++, ItemType.MB_TypeBonus, b == (int)MB_Bonus.MB_BonusType.MB_BonusTypePub ? ItemState.MB_StateBuyOnce : ItemState.MB_StateBuyForever, Bonuses[b], BonusPrices[b], "Bonus_" + (b + 1).ToString("d2"), data);
		for (int p = 0; p < Products.Length; p++)
			ShopItem(i++, ItemType.MB_TypeCoins, Products[p] == "bonuspack" ? ItemState.MB_StateBuyForever : ItemState.MB_StateBuyOnce, ProductNames[p], 0, "Product_" + (p + 1).ToString("d2"), data);
	}

	static Item ShopItem(int index, ItemType type, ItemState state, string name, int price, string texture, MB_PersistentData data)
	{
		Item item = new Item();
		item.m_name = name;
		item.m_nameIndex = TextsCount + 2 * index;
		item.m_descriptionIndex = item.m_nameIndex + 1;
		item.m_type = type;
		item.m_state = state;
		item.m_price = price;
		item.m_buyable = true;
		item.m_image = Make.Texture("Shop_" + texture, 128, 128);
		item.m_icon = Make.Texture("Shop_" + texture + "_Icon", 32, 32);
		data.m_shop.m_items[index] = item;
		return item;
	}

	public static void Fill(MB_StoreKit kit)
	{
		kit.m_iandroidItemsID = new string[Products.Length];
		for (int p = 0; p < Products.Length; p++)
			kit.m_iandroidItemsID[p] = "com.example.climb." + Products[p];
		kit.m_iPhoneItemsID = (string[])kit.m_iandroidItemsID.Clone();
	}
}
