using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// [MB_PersistentData] Main MonoBehaviour script for all FR system
/// Handle : Save / Load datas, data access, xml loading
/// </summary>
public class MB_PersistentData : MonoBehaviour
{
#region UNITY
	public static MB_PersistentData m_instance = null;
	public string m_version = "Version 1.00";

	// Data tweaks
	public int[] m_wheelSpeedBySize = null;
	public int[] m_wheelLifeBySize = null;

	// Player data
	public MB_Menu.MB_MenuState m_menuState = MB_Menu.MB_MenuState.MB_MenuStateMain;

	public MB_PlayerDataWorld[] m_worlds = null;

	public MB_Achievement[] m_achievements = null;

	public int[] m_achievementsSort = null;

	public MB_Shop m_shop = null;

	public MB_Language[] m_languages = null;

	public bool m_applicationLite = false;

	public MB_PlayerData m_player = new MB_PlayerData();						// Player values
	public MB_Settings m_settings = new MB_Settings();							// Settings values
	public MB_PlayLevelData m_playingData = new MB_PlayLevelData();				// In game player level data

	public float m_scoreDistance = 0.01f;

	public int m_scoreStar = 100;

	public float m_scoreTime = 10.0f;

	public float m_scoreCoins = 100.0f;

	public float m_physicsFactor = 1.0f;

	public float m_achievementTimeToBest = 60.0f;

	public int m_playerNameMaxSize = 16;

	// Variables to tell real current level playing from level loaded in prefs, used to know wich level restart when done
	public int m_world = 0;

	public int m_level = 0;

	public bool m_restart = true;

	public bool m_firstTime = false;

	public bool m_popupWorld = false;

    private MB_SocialNetwork m_socialNetwork = null;
    private MB_StoreKit m_storeKit = null;
    private MB_TapJoy m_tapJoy = null;
    private MB_Kiip m_kiip = null;
    private MB_GameCenter m_gameCenter = null;
	private MB_EtCaetera m_etCaetera = null;
    private MB_PlayerID m_playerID = null;
    private MB_LeaderBoard m_leaderBoard = null;
	private MB_Tutorial m_tutorial = null;
	private MB_Fade m_fade = null;

	/// <summary>
	/// Cloud
	/// </summary>
	public bool m_itemPurchased = false;			// Did the user purchased somethings

	/// <summary>
	/// Some fix url
	/// </summary>
	public static string m_caltabexWeb = "http://caltabex.com";
	public static string m_caltabexFaceBook = "http://www.facebook.com/WheelsOfAges";
	public static string m_caltabexTwitter = "http://twitter.com/#!/Caltabex_studio";
	public static string m_woaRaptr = "http://raptr.com/series/Wheels-of-Ages/wall";
	public static string m_caltabexITunes = "http://itunes.com/apps/Caltabex";
	public static string m_caltabexAndroid = "market://search?q=pub:Caltabex";
#endregion

#region ON_MONOBEHAVIOUR
	/// <summary>
	/// MonoBehaviour Awake.
	/// </summary>
	public void Awake()
	{
		// Keep only one instance, move the persitent object root to be able to call DontDestroyOnLoad
		if (m_instance == null)
		{
			m_instance = this;
			// Awake is called when we load the level, save the screen we were before launching a level (in editor testing only)
			DontDestroyOnLoad(gameObject);

			// If debug, ex : test "World X" "Level X", get world & level
			if (Application.loadedLevelName != "Menus" && Application.loadedLevelName != "FirstTime")
			{
				string[] levelsSub = Application.loadedLevelName.Split('_');

				m_world = int.Parse(levelsSub[1])-1;
				m_level = int.Parse(levelsSub[2])-1;
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// MonoBehaviour Start.
	/// </summary>
	public void Start() 
	{
		// Do not turn off phone on this game ever...
		Screen.sleepTimeout = 0.0f;

		// Load memory save (coins, etc...)
		LoadPrefs();

		// Cache Interface Network object
	    m_socialNetwork = FindObjectOfType(typeof(MB_SocialNetwork)) as MB_SocialNetwork;
        m_storeKit = FindObjectOfType(typeof(MB_StoreKit)) as MB_StoreKit;
        m_tapJoy = FindObjectOfType(typeof(MB_TapJoy)) as MB_TapJoy;
        m_kiip = FindObjectOfType(typeof(MB_Kiip)) as MB_Kiip;
        m_gameCenter = FindObjectOfType(typeof(MB_GameCenter)) as MB_GameCenter;
        m_etCaetera = FindObjectOfType(typeof(MB_EtCaetera)) as MB_EtCaetera;

		// Cache scripts
		m_playerID = GetComponent<MB_PlayerID>();
		m_leaderBoard = GetComponent<MB_LeaderBoard>();
		m_tutorial = GetComponent<MB_Tutorial>();
		m_fade = GetComponent<MB_Fade>();

		// First time
		if (m_player.m_id.Length == 0)
		{
			m_playerID.GetPlayerID();
		}

		ReadXMLLanguage();
	}
#endregion

#region SETTINGS
	/// <summary>
	/// Sets the language
	/// </summary>
	/// <param name="val">
	/// The English, French, etc value.
	/// </param>
	public void SetLanguage(int val)
	{
		PlayerPrefs.SetInt("Player_Language", val);
		m_player.m_language = val;
	}

	/// <summary>
	/// Sets the sound
	/// </summary>
	/// <param name="val">
	/// Enable / disable value.
	/// </param>
	/// <param name="fx">
	/// Sound or sound fx.
	/// </param>
	public void SetSound(bool val, bool fx)
	{
		if (!fx)
		{
			// Values are stored as 1 or 0, and LoadPrefs reads any non-zero value as on,
			// defaulting to 1.
			PlayerPrefs.SetInt("Sound", (val == true) ? 1 : 0);
			m_settings.m_sound = val;
		}
		else
		{
			PlayerPrefs.SetInt("SoundFx", (val == true) ? 1 : 0);
			m_settings.m_soundFx = val;
		}
	}

	/// <summary>
	/// Play a sound
	/// </summary>
	/// <param name="source">
	/// The audio to play.
	/// </param>
	/// <param name="fx">
	/// Sound or sound fx.
	/// </param>
    public void PlaySound(AudioSource source, bool fx)
    {
        if (((!fx) && (m_settings.m_sound)) || ((fx) && (m_settings.m_soundFx)))
        {
            if (source != null)
            {
                source.Play();
            }
        }
    }

	/// <summary>
	/// Play the specified sound
	/// </summary>
	/// <param name="name">
	/// The object to load in Sound prefabs.
	/// </param>
	/// <param name="fx">
	/// Sound or sound fx.
	/// </param>
    public void PlaySound(string name, bool fx = false)
    {
        if (((!fx) && (m_settings.m_sound)) || ((fx) && (m_settings.m_soundFx)))
        {
            GetComponent<AudioSource>().clip = Resources.Load("Sounds/" + name) as AudioClip;
            GetComponent<AudioSource>().Play();
        }
    }

	/// <summary>
	/// Stops the sound
	/// </summary>
	public void StopSound()
	{
		GetComponent<AudioSource>().Stop();
	}
#endregion

#region WORLD / LEVEL DATA
	/// <summary>
	/// Determines if is get cup level finished the specified world level.
	/// </summary>
	/// <returns>
	/// <c>true</c> if level finished..
	/// </returns>
	/// <param name='world'>
	/// If set to <c>true</c> world.
	/// </param>
	/// <param name='level'>
	/// If set to <c>true</c> level.
	/// </param>
	public bool IsGetCupLevelFinished(int world, int level)
	{
		// A saved time above zero means the level has been completed at least once.
		if (m_worlds[world].m_levels[level].m_time > 0.0f)
		{
			return true;
		}

        return false;
	}

	/// <summary>
	/// Determines if is get cup world finished the specified world.
	/// </summary>
	/// <returns>
	/// <c>true</c> if world finished
	/// </returns>
	/// <param name='world'>
	/// If set to <c>true</c> world.
	/// </param>
	public bool IsGetCupWorldFinished(int world)
	{
		for (int i = 0 ; i < m_worlds[world].m_levels.Length ; i++)
		{
			if (!IsGetCupLevelFinished(world, i))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Determines whether is get cup level time the specified world level.
	/// </summary>
	/// <returns>
	/// <c>true</c> if time only.
	/// </returns>
	/// <param name='world'>
	/// If set to <c>true</c> world.
	/// </param>
	/// <param name='level'>
	/// If set to <c>true</c> level.
	/// </param>
	public bool IsGetCupLevelTime(int world, int level)
	{
		// If time, return true
		if ((m_worlds[world].m_levels[level].m_time > 0) && 
			(m_worlds[world].m_levels[level].m_time <= m_worlds[world].m_levels[level].m_timeMax))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Determines whether is get cup level coins the specified world level.
	/// </summary>
	/// <returns>
	/// <c>true</c> if level coins.
	/// </returns>
	/// <param name='world'>
	/// If set to <c>true</c> world.
	/// </param>
	/// <param name='level'>
	/// If set to <c>true</c> level.
	/// </param>
	public bool IsGetCupLevelCoins(int world, int level, int stars)
	{
		// The coins target is a percentage of the level's stars, using integer division. For
		// example, 80% of 12 stars gives 960/100 = 9.
		int coinsMax = m_worlds[world].m_percentCups[2] * m_worlds[world].m_levels[level].m_starsNb / 100;

		// If coins, return true
		if ((m_worlds[world].m_levels[level].m_time > 0) && 
			(stars >= coinsMax) )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Levels the get cups.
	/// </summary>
	/// <returns>
	/// The get cups.
	/// </returns>
	/// <param name='world'>
	/// World.
	/// </param>
	/// <param name='level'>
	/// Level.
	/// </param>
	public int LevelGetCups(int world, int level, int stars)
	{
		int cups = 0;

		// If finished, add 1 cup
		if (IsGetCupLevelFinished(world, level))
		{
			++cups;
		}

		// If time, add 1 cup
		if (IsGetCupLevelTime(world, level))
		{
			++cups;
		}

		// If coins, add 1 cup
		if (IsGetCupLevelCoins(world, level, stars))
		{
			++cups;
		}

		return cups;
	}

	/// <summary>
	/// Worlds the get global score all.
	/// </summary>
	/// <returns>
	/// The get global score all.
	/// </returns>
	public int WorldGetGlobalScoreAll()
	{
		int score = 0;

		for (int j = 0, size0 = m_worlds.Length ; j < size0 ; j++)
		{
			for (int i = 0, size1 = m_worlds[j].m_levels.Length ; i < size1 ; i++)
			{
				score += m_worlds[j].m_levels[i].m_score;
			}
		}

		return score;
	}

	/// <summary>
	/// Worlds the get score of specified world.
	/// </summary>
	/// <returns>
	/// The get score.
	/// </returns>
	/// <param name='world'>
	/// World.
	/// </param>
	public int WorldGetGlobalScore(int world)
	{
		int score = 0;
		for (int i = 0 ; i < m_worlds[world].m_levels.Length ; i++)
		{
			score += m_worlds[world].m_levels[i].m_score;
		}

		return score;
	}

	/// <summary>
	/// Gets the global cups of specified world
	/// </summary>
	/// <returns>
	/// The get global cups.
	/// </returns>
	/// <param name='world'>
	/// World.
	/// </param>
	public int WorldGetglobalCups(int world)
	{
		int cups = 0;

		for (int i = 0 ; i < m_worlds[world].m_levels.Length ; i++)
		{
			cups += LevelGetCups(world, i, m_worlds[world].m_levels[i].m_stars);
		}

		return cups;

	}

	/// <summary>
	/// Gets the global cups maximum.
	/// </summary>
	/// <returns>
	/// The get global cups maximum.
	/// </returns>
	/// <param name='world'>
	/// World.
	/// </param>
	public int WorldGetglobalCupsMax(int world)
	{
		// Three cups per level: finished, time and coins.
		return m_worlds[world].m_levels.Length * 3; 
	}

	/// <summary>
	/// Gets the global cups all.
	/// </summary>
	/// <returns>
	/// The get cups all .
	/// </returns>
	public int WorldGetglobalCupsAll()
	{
		int cups = 0;
		for (int i = 0 ; i < m_worlds.Length ; i++)
		{
			cups += WorldGetglobalCups(i);
		}
		return cups;
	}

	/// <summary>
	/// Worlds the get global cups all maximum.
	/// </summary>
	/// <returns>
	/// The get global cups all maximum.
	/// </returns>
	public int WorldGetglobalCupsAllMax()
	{
		int cups = 0;
		for (int i = 0 ; i < m_worlds.Length ; i++)
		{
			cups += WorldGetglobalCupsMax(i);
		}
		return cups;
	}

	/// <summary>
	/// Gets the global coins.
	/// </summary>
	/// <returns>
	/// The get global coins.
	/// </returns>
	/// <param name='world'>
	/// World.
	/// </param>
	public int WorldGetglobalCoins(int world)
	{
		int stars = 0;

		for (int i = 0 ; i < m_worlds[world].m_levels.Length ; i++)
		{
			stars += m_worlds[world].m_levels[i].m_stars;
		}
		
		return stars;
		
	}

	/// <summary>
	/// Gets the global coins maximum.
	/// </summary>
	/// <returns>
	/// The get global coins maximum.
	/// </returns>
	/// <param name='world'>
	/// World.
	/// </param>
	public int WorldGetglobalCoinsMax(int world)
	{
		int stars = 0;
		
		for (int i = 0 ; i < m_worlds[world].m_levels.Length ; i++)
		{
			stars += m_worlds[world].m_levels[i].m_starsNb;
		}
		
		return stars;
	}

	/// <summary>
	/// Determines if the world is locked.
	/// </summary>
	/// <returns>
	/// <c>true</c> if is world locked the specified world; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='world'>
	/// If set to <c>true</c> world.
	/// </param>
	public bool IsWorldLocked(int world)
	{
		return m_worlds[world].m_locked;
	}
#endregion

#region SHOP
	/// <summary>
	/// Gets the shop item a specified index.
	/// </summary>
	/// <returns>
	/// A reference on specified shop item.
	/// </returns>
	/// <param name='index'>
	/// The item to get.
	/// </param>
	public MB_ShopItem GetShopItem(int index)
	{
		return m_shop.m_items[index];
	}

	/// <summary>
	/// Gets the shop item, can make specific type list.
	/// </summary>
	/// <returns>
	/// A reference on speficied shop item.
	/// </returns>
	/// <param name='index'>
	/// The item index to get.
	/// </param>
	/// <param name='type'>
	/// The type of the item.
	/// </param>
	public MB_ShopItem GetShopItem(int index, MB_ShopItemType type)
	{
		int itemsCount = 0;
		for (int i = 0 ; i < m_shop.m_items.Length; i++)
		{
			if ((m_shop.m_items[i].m_type == type))
			{
				if (itemsCount == index)
				{
					return m_shop.m_items[i];
				}
				itemsCount++;
			}
		}
		return null;
	}

	/// <summary>
	/// Gets the shop item index from an item's reference.
	/// </summary>
	/// <returns>
	/// The item's index.
	/// </returns>
	/// <param name='item'>
	/// The item.
	/// </param>
	public int GetShopItemIndex(MB_ShopItem item)
	{
		for (int i = 0 ; i < m_shop.m_items.Length; i++)
		{
			if (m_shop.m_items[i] == item)
			{
				return i;
			}
		}
		// An item that is not found returns 0, the same as the first item.
		return 0;
	}

	/// <summary>
	/// Gets the shop items.
	/// </summary>
	/// <returns>
	/// A list of shop items.
	/// </returns>
	/// <param name='type'>
	/// The type of wanted shop items.
	/// </param>
	public List<MB_ShopItem> GetShopItems(MB_ShopItemType type)
	{
		List<MB_ShopItem> listItem = new List<MB_ShopItem>{};
		for (int i = 0 ; i < m_shop.m_items.Length ; i++)
		{
			if (m_shop.m_items[i].m_type == type)
			{
				listItem.Add(m_shop.m_items[i]);
			}
		}

		return listItem; 
	}

	/// <summary>
	/// Buy the shop item.
	/// </summary>
	/// <param name='item'>
	/// The shop to buy.
	/// </param>
	public void BuyShopItem(MB_ShopItem item)
	{
		// No check on coins or ownership here. Coins can go negative if the caller does not check
		// the price.
		item.m_owned += 1;

		m_player.m_coins -= item.m_price;
	}

	/// <summary>
	/// Equip / use the shop item.
	/// </summary>
	/// <param name='item'>
	/// The shop to equip.
	/// </param>
	/// <param name='items'>
	/// The shop list of item in the same categorie of the shop item to equip.
	/// </param>
	public void EquipShopItem(MB_ShopItem item, List<MB_ShopItem> items)
	{
		item.m_equiped = true;

		for (int i = 0 ; i < items.Count ; i++)
		{
			if (items[i] != item)
			{
				items[i].m_equiped = false;
			}
		}
	}

	/// <summary>
	/// Gets the character available.
	/// </summary>
	/// <returns>
	/// The character.
	/// </returns>
	public int GetCharacter()
	{
		List<MB_ShopItem> items = GetShopItems(MB_ShopItemType.MB_TypePlayers);

		for (int i = 0 ; i < items.Count ; i++)
		{
			// If we found it, return it
			if (items[i].m_equiped)
			{
				// The returned value is the position among player items, not among all shop items.
				return i;
			}
		}

		// No one choose, return first (cannot be parameterized)
		return 0;
	}
	
	/// <summary>
	/// Return the number of characters owned.
	/// </summary>
	/// <returns>
	/// The owned.
	/// </returns>
	public int CharactersOwned()
	{
		List<MB_ShopItem> shopItemsCharacters = GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypePlayers);
		int j = 0;
		for (int i = 0 ; i < shopItemsCharacters.Count ; i++)
		{
			if (shopItemsCharacters[i].m_owned != 0)
			{
				j++;
			}
		}
		
		return j;
	}

	/// <summary>
	/// Are all the characters owned ?
	/// </summary>
	/// <returns>
	/// Boolean.
	/// </returns>
	public bool AreAllCharactersOwned()
	{
		List<MB_ShopItem> shopItemsCharacters = GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypePlayers);
		for (int i = 0 ; i < shopItemsCharacters.Count ; i++)
		{
			if (shopItemsCharacters[i].m_owned == 0)
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Determines whether a bonus is owned by the specified type.
	/// </summary>
	/// <returns>
	/// <c>true</c> if is owned the specified MB_itemType; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='type'>
	/// If set to <c>true</c> m_span.
	/// </param>
	public bool IsBonusOwned(MB_Bonus.MB_BonusType type)
	{
		// Convert shop item bonus in bonus selection
		List<MB_ShopItem> itemsBonus = GetShopItems(MB_ShopItemType.MB_TypeBonus);

		// The bonus enum value is used directly as a position among bonus shop items, so their
		// order must match the enum.
		if (((int)type < itemsBonus.Count) && (itemsBonus[(int)type].m_owned != 0))
		{
			return true;
		}

		return false;
	}
#endregion

#region ACHIEVEMENTS & FIRST LEVELS
	/// <summary>
	/// Determines whether a level is first time.
	/// </summary>
	/// <returns>
	/// <c>true</c> if m_index is first time; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='index'>
	/// The world index.
	/// </param>
	public bool IsFirstTime(int index)
	{
        if (PlayerPrefs.GetInt("FirstWorld_" + index, 0) == 0)
        {
            return true;
        }
		return false;
	}

	/// <summary>
	/// Unlocks a first.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	public void UnlockFirstTime(int index)
	{
		PlayerPrefs.SetInt("FirstWorld_" + index, 1);
    }

	/// <summary>
	/// Determines whether an achievement is locked.
	/// </summary>
	/// <returns>
	/// <c>true</c> if is achievement locked the specified index; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='index'>
	/// The index.
	/// </param>
	public bool IsAchievementLocked(int index)
	{
        if (PlayerPrefs.GetInt("Achievement_" + index, 0) == 0)
        {
            return true;
        }
		return false;
	}
	
	/// <summary>
	/// Unlocks an achievement.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	public void UnlockAchievement(int index)
	{
		// If the achievement is not already unlocked
		if (IsAchievementLocked(index))
		{
			// Do not show available achievement infos for the first time ever, or not enabled by Apple
			if ((!GetGameCenter().IsAchievementEnable()) && (m_playingData.m_achievementsUnlockedNb < m_playingData.m_achievementsUnlocked.Length))
			{
				m_playingData.m_achievementsUnlocked[m_playingData.m_achievementsUnlockedNb++] = index;
			}

			PlayerPrefs.SetInt("Achievement_" + index, 1);

			// Send achievement to Kiip
			GetKiip().Unlock(index + 1);

			// Send achievement to Game Center
			GetGameCenter().SendAchievement(index, true);
		}
	}

	/// <summary>
	/// Gets an achievement.
	/// </summary>
	public int GetAchievementsUnlockedNb()
	{
		int nb = 0;
		for (int i = 0 ; i < m_achievements.Length ; i++)
		{
			if (!IsAchievementLocked(i))
			{
				++nb;
			}
		}

		return nb;
	}
#endregion

#region SPECIFIC SAVE / LOAD2
	/// <summary>
	/// Saves all datas in player pref, all world, all levels, shop, etc...
	/// </summary>
	/// <param name='reset'>
	/// Save true or no
	/// </param>
	public void SavePrefs(bool reset)
	{
		PlayerPrefs.SetString("Version", m_version);

		for (int i = 0 ; i < m_worlds.Length ; i++)
		{
			bool firstWorld = (i == 0);

			// With reset, lock states go back to the defaults used by LoadPrefs and progress is
			// cleared, but coins, id and language are written from current values.
			PlayerPrefs.SetInt("World " + i + " Locked", (reset ? (firstWorld ? 0 : 1) : (m_worlds[i].m_locked ? 1 : 0)));
			
			for (int j = 0 ; j < m_worlds[i].m_levels.Length ; j++)
			{
				bool firstLevel = (((i == 0) && (j < 2)) ? true : false);

				PlayerPrefs.SetInt("World " + i + " Level " + j + " Locked", reset ? (firstLevel ? 0 : 1) : (m_worlds[i].m_levels[j].m_locked ? 1 : 0));
				PlayerPrefs.SetInt("World " + i + " Level " + j + " Stars", reset ? 0 : m_worlds[i].m_levels[j].m_stars);
				PlayerPrefs.SetFloat("World " + i + " Level " + j + " Time", reset ? 0.0f : m_worlds[i].m_levels[j].m_time);
				PlayerPrefs.SetInt("World " + i + " Level " + j + " Score", reset ? 0 : m_worlds[i].m_levels[j].m_score);
			}

			if (reset)
				PlayerPrefs.SetInt ("FirstWorld_" + i, 0);
		}

		// If I reset, I don't need the shop since I keep the shop
		if (!reset)
		{
			for (int i = 0 ; i < m_shop.m_items.Length ; i++)
			{
				PlayerPrefs.SetInt("Shop " + i + " owned", reset ? 0 : m_shop.m_items[i].m_owned);
				PlayerPrefs.SetInt("Shop " + i + " equiped", reset ? 0 : (m_shop.m_items[i].m_equiped ? 1 : 0));
				PlayerPrefs.SetInt("Shop " + i + " buyable", (m_shop.m_items[i].m_buyable ? 1 : 0));
			}
		}

		PlayerPrefs.SetString("Player_Name", reset ? "PLAYERX" : m_player.m_name);
		PlayerPrefs.SetString("Player_Id", m_player.m_id);
		PlayerPrefs.SetInt("Player_Coins", m_player.m_coins);
		PlayerPrefs.SetInt("Player_Language", m_player.m_language);

		// Player stats
		PlayerPrefs.SetInt("Player_BTime", reset ? 0 : m_player.m_usedBonusTime);
		PlayerPrefs.SetInt("Player_BSpeed", reset ? 0 : m_player.m_usedBonusSpeed);
		PlayerPrefs.SetInt("Player_BShield", reset ? 0 : m_player.m_usedBonusShield);
		PlayerPrefs.SetInt("Player_BWheelsStd", reset ? 0 : m_player.m_usedWheelsStandard);
		PlayerPrefs.SetInt("Player_BWheelsFra", reset ? 0 : m_player.m_usedWheelsFragile);

		if (reset)
		{
			SetSound(true, false);
			SetSound(true, true);
		}


		// Reload data
		LoadPrefs();
	}
	
	/// <summary>
	/// Laods all datas from player prefs.
	/// </summary>
	public void LoadPrefs()
	{
		for (int i = 0 ; i < m_worlds.Length ; i++)
		{
			// If level count changed (You will need to reset application), resize all world cells
			if (m_worlds[i].m_levels == null)
			{
				// Used only when a world has no level array. The saved count falls back to 10
				// levels.
				m_worlds[i].m_levels = new MB_PlayerDataLevel[PlayerPrefs.GetInt("World " + i + " levelsNb", 10)];
			}

			// World 0 and levels 0 and 1 of world 0 default to unlocked; everything else defaults
			// to locked. The same rule is used by SavePrefs on reset.
			m_worlds[i].m_locked = PlayerPrefs.GetInt("World " + i + " Locked", i == 0 ? 0 : 1) == 0 ? false : true;

			for (int j = 0 ; j < m_worlds[i].m_levels.Length ; j++)
			{
				// If level count changed (You will need to reset application), resize all level cells
				if (m_worlds[i].m_levels[j] == null)
				{
					m_worlds[i].m_levels[j] = new MB_PlayerDataLevel();
				}

				m_worlds[i].m_levels[j].m_locked = PlayerPrefs.GetInt("World " + i + " Level " + j + " Locked", ((i == 0) && (j < 2)) ? 0 : 1)  == 0 ? false : true;
				m_worlds[i].m_levels[j].m_stars = PlayerPrefs.GetInt("World " + i + " Level " + j + " Stars", 0);
				m_worlds[i].m_levels[j].m_time = PlayerPrefs.GetFloat("World " + i + " Level " + j + " Time", 0.0f);
				m_worlds[i].m_levels[j].m_score = PlayerPrefs.GetInt("World " + i + " Level " + j + " Score", 0);
			}
		}

		List<MB_ShopItem> shopItemsCharacters = GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypePlayers);
		// A new install starts with the first character owned and equipped. The prefs are written
		// before the shop loop below so that loop reads them back.
		if (PlayerPrefs.GetInt("Shop " + GetShopItemIndex(shopItemsCharacters[0]) + " owned", 0) == 0)
		{
			PlayerPrefs.SetInt("Shop " + GetShopItemIndex(shopItemsCharacters[0]) + " owned", 1);
			PlayerPrefs.SetInt("Shop " + GetShopItemIndex(shopItemsCharacters[0]) + " equiped", 1);
		}
		for (int i = 0 ; i < m_shop.m_items.Length ; i++)
		{
			m_shop.m_items[i].m_owned = PlayerPrefs.GetInt("Shop " + i + " owned", 0);
			m_shop.m_items[i].m_equiped = (PlayerPrefs.GetInt("Shop " + i + " equiped", 0) == 0 ? false : true);
			// When no key is saved, buyable keeps its Inspector value instead of defaulting to
			// false.
			m_shop.m_items[i].m_buyable = (PlayerPrefs.GetInt("Shop " + i + " buyable", (m_shop.m_items[i].m_buyable ? 1 : 0)) == 0 ? false : true);
		}
		
		m_player.m_name = PlayerPrefs.GetString("Player_Name", "PLAYERX");
		m_player.m_id = PlayerPrefs.GetString("Player_Id", string.Empty);
		m_player.m_coins = PlayerPrefs.GetInt("Player_Coins", 0);
		
		m_player.m_language = PlayerPrefs.GetInt("Player_Language", GetPhoneLanguage());

		m_player.m_usedBonusTime = PlayerPrefs.GetInt("Player_BTime", 0);
		m_player.m_usedBonusSpeed = PlayerPrefs.GetInt("Player_BSpeed", 0);
		m_player.m_usedBonusShield = PlayerPrefs.GetInt("Player_BShield", 0);
		m_player.m_usedWheelsStandard = PlayerPrefs.GetInt("Player_BWheelsStd", 0);
		m_player.m_usedWheelsFragile = PlayerPrefs.GetInt("Player_BWheelsFra", 0);

		m_settings.m_sound = PlayerPrefs.GetInt("Sound", 1) == 0 ? false : true;
		m_settings.m_soundFx = PlayerPrefs.GetInt("SoundFx", 1) == 0 ? false : true;

		// If we have a new build, update existing players data and save it
		string version = PlayerPrefs.GetString("Version", "Version 0.0");
		// On a version change, existing players get worlds 5 and 6 opened. Anyone missing at most
		// two characters is given the last two. SavePrefs stores the new version, so this runs
		// only once per build.
		if (version != m_version)
		{
			if (m_player.m_id.Length != 0)
			{
				m_worlds[5].m_locked = false;
				m_worlds[5].m_levels[0].m_locked = false;
				m_worlds[6].m_locked = false;
				m_worlds[6].m_levels[0].m_locked = false;

				List<MB_ShopItem> players = GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypePlayers);
				if (CharactersOwned() >= (players.Count - 2))
				{
					players[players.Count - 1].m_buyable = true;
					players[players.Count - 1].m_owned = 1;
					players[players.Count - 2].m_buyable = true;
					players[players.Count - 2].m_owned = 1;
				}

				// SavePrefs calls LoadPrefs again. The version now matches, so this does not
				// recurse.
				SavePrefs(false);
			}
		}
	}

	/// <summary>
	/// Gets the next world and level.
	/// </summary>
	/// <param name='world'>
	/// World.
	/// </param>
	/// <param name='level'>
	/// Level.
	/// </param>
	public void GetNextWorldLevel(ref int world, ref int level)
	{
		level++;
		if (level >= m_worlds[world].m_levels.Length)
		{
			world++;
			level = 0;
		}
	}

	/// <summary>
	/// Unlocks the next world level and check all unlocks like worlds, or characters.
	/// </summary>
	/// <param name='world'>
	/// World.
	/// </param>
	/// <param name='level'>
	/// Level.
	/// </param>
	public void UnlockNextWorldLevel(int world, int level)
	{
		List<MB_ShopItem> shopPlayers = GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypePlayers);

		// Rolls over into the next world. Past the last world, world equals m_worlds.Length and no
		// world matches.
		level++;
		if (level >= m_worlds[world].m_levels.Length)
		{
			world++;
			level = 0;
		}

		for (int i = 0 ; i < m_worlds.Length ; i++)
		{
			// Unlock all available worlds by their own level scores
			if ((m_worlds[i].m_locked) && (i > 0) && (WorldGetglobalCupsAll() >= m_worlds[i-1].m_cupsToUnlock))
			{
				m_worlds[i].m_locked = false;
				m_worlds[i].m_levels[0].m_locked = false;

				if (i == 1) {UnlockAchievement(3);}
				if (i == 2) {UnlockAchievement(6);}
				if (i == 3) {UnlockAchievement(9);}
				if (i == 4) {UnlockAchievement(28);}
			}

			// Unlock all first level of unlocked world, characters
			if (!m_worlds[i].m_locked)
			{
				// Verify if any level is not finished time is 0
				int j;
				for (j = 0 ; j < m_worlds[i].m_levels.Length ; j++)
				{
					if (m_worlds[i].m_levels[j].m_time == 0.0f)
					{
						break;
					}
				}

				// No level with time 0, we have a world finished
				if (j == m_worlds[i].m_levels.Length)
				{
					if (i == 0) 
					{
						UnlockAchievement(1);
						// m_characterUnlock is raised only the first time a character becomes
						// buyable. shopPlayers[k] is the k-th character in shop order.
						if (!shopPlayers[1].m_buyable) m_playingData.m_characterUnlock = true;
						shopPlayers[1].m_buyable = true;
					}
					if (i == 1)
					{
						UnlockAchievement(4); 
						if (!shopPlayers[2].m_buyable) m_playingData.m_characterUnlock = true;
						shopPlayers[2].m_buyable = true;
					}
					if (i == 2)
					{
						UnlockAchievement(7); 
						if (!shopPlayers[3].m_buyable) m_playingData.m_characterUnlock = true;
						shopPlayers[3].m_buyable = true;
					}
					if (i == 3)
					{
						UnlockAchievement(10); 
						if (!shopPlayers[4].m_buyable) m_playingData.m_characterUnlock = true;
						shopPlayers[4].m_buyable = true;
					}
					if (i == 4)
					{
						UnlockAchievement(12);
						if (!shopPlayers[5].m_buyable) m_playingData.m_characterUnlock = true;
						shopPlayers[5].m_buyable = true;
					}
					if (i == 5)
					{
						UnlockAchievement(30);
						if (!shopPlayers[6].m_buyable) m_playingData.m_characterUnlock = true;
						shopPlayers[6].m_buyable = true;
					}
					if (i == 6)
					{
						UnlockAchievement(36);
						if (!shopPlayers[7].m_buyable) m_playingData.m_characterUnlock = true;
						shopPlayers[7].m_buyable = true;
					}
				}

				// Unlock current world
				if (i == world)
				{
					m_worlds[i].m_levels[level].m_locked = false;
				}
			}
		}
	}
#endregion

#region LOAD LEVEL
	/// <summary>
	/// Loads the level.
	/// </summary>
	/// <param name='scene'>
	/// The name of the scene to load.
	/// </param>
	public void LoadLevel(string scene)
	{
		GetEtCaetera().LoadingDialogInit();
		Application.LoadLevel(scene);
	}

	/// <summary>
	/// Loads the level, by its coordinate in the tab of levels/worlds
	/// </summary>
	/// <param name='world'>
	/// World coordinate.
	/// </param>
	/// <param name='level'>
	/// Level coordinate.
	/// </param>
	public void LoadLevel(int world, int level)
	{
		GetEtCaetera().LoadingDialogInit();

		// If the level is the last level of a world, load the endgame screen
		if (world >= m_worlds.Length)
		{
			// Open the good world
			m_world = world;

			if (m_firstTime)
			{
				m_firstTime = false;
				Application.LoadLevel("FirstTime");
			}
			else
			{
				// Back main menu
				m_world = 0;
				Application.LoadLevel("Menus");
			}
		}
		// Or if the world / level is not locked, loead it
		else if (!IsWorldLocked(world) && !m_worlds[world].m_levels[level].m_locked)
		{
			// start level
			m_world = world;
			m_level = level;

			// Start a world only
			if (level == 0)
			{
                if (Application.loadedLevelName == "Menus" || m_firstTime)
                {
                    m_firstTime = false;
                    Application.LoadLevel("FirstTime");
                    return ;
                }
			}

			// If a tutorial is set for this level, play it (but not for restart)
			if (!m_restart && (m_worlds[world].m_levels[level].m_tutorialIndex > 0))
			{
				GetTutorial().SetTutorial(true, false);
			}

			// Load level
			Application.LoadLevel("World_" + (world + 1).ToString("d2") + "_" + (level + 1).ToString("d2"));
		}
		// If the world or the level is not even unlocked, send user to the good world
		else
		{
			// Open the good world
			m_world = world;
			m_level = level;
			// Back selection world
			m_menuState = MB_Menu.MB_MenuState.MB_MenuStateWorld;
			m_popupWorld = true;

			// Load the main menu
			Application.LoadLevel("Menus");
		}
	}
#endregion

#region PLAYING DATA
	/// <summary>
	/// Resets all playing data.
	/// </summary>
	public void ResetPlayingData()
	{
		m_playingData.m_win = false;
		m_playingData.m_scoreBest = false;
		m_playingData.m_characterUnlock = false;
		m_playingData.m_time = 0.0f;
		m_playingData.m_coins = 0;
		m_playingData.m_stars = 0;
		m_playingData.m_progression = 0.0f;
		m_playingData.m_distanceMax = 0.0f;

		// The array is reallocated only when the achievement count changes. Only the count is
		// reset between runs.
		if ((m_playingData.m_achievementsUnlocked == null) || (m_playingData.m_achievementsUnlocked.Length != m_achievements.Length))
		{
			m_playingData.m_achievementsUnlocked = new int[m_achievements.Length];
		}
		m_playingData.m_achievementsUnlockedNb = 0;
	}

	/// <summary>
	/// Gets the playing score.
	/// </summary>
	/// <returns>
	/// The playing score.
	/// </returns>
	public int GetPlayingScore()
	{
		// Example: progression 0.5, distance 2000, factor 0.01 and 3 stars at 100 each gives 10 +
		// 300 = 310.
		return (int)(((m_playingData.m_progression) * m_playingData.m_distanceMax) * m_scoreDistance + (m_playingData.m_stars * m_scoreStar));
	}

	/// <summary>
	/// Gets the playing bonus.
	/// </summary>
	/// <returns>
	/// The playing bonus.
	/// </returns>
	public int GetPlayingBonus()
	{
		// The time bonus is paid only on a win. Example: timeMax 60, time 45 and factor 10 gives
		// 150. It never goes below zero.
		return m_playingData.m_win?(int)(Mathf.Max(0.0f,(m_worlds[m_world].m_levels[m_level].m_timeMax) - m_playingData.m_time) * m_scoreTime):0;
	}

	/// <summary>
	/// Gets the playing total score.
	/// </summary>
	/// <returns>
	/// The playing total score.
	/// </returns>
	public int GetPlayingTotalScore()
	{
		return GetPlayingScore() + GetPlayingBonus();
	}

	/// <summary>
	/// Gets the playing coins.
	/// </summary>
	/// <returns>
	/// The playing coins.
	/// </returns>
	public int GetPlayingCoins()
	{
		return m_playingData.m_win ? m_playingData.m_stars : 0;
	}

	/// <summary>
	/// Gets the playing cups.
	/// </summary>
	/// <returns>
	/// The playing cups.
	/// </returns>
	public int GetPlayingCups()
	{
		return LevelGetCups(m_world, m_level, m_playingData.m_stars);
	}

	/// <summary>
	/// Saves the playing score.
	/// </summary>
	public void SavePlayingScore()
	{
		// If won, save / unlock level / unlock world
		if (m_playingData.m_win)
		{
			if (m_worlds[m_world].m_levels[m_level].m_stars < m_playingData.m_stars)
			{
				m_worlds[m_world].m_levels[m_level].m_stars = m_playingData.m_stars;
			}
			// A stored time of 0 means no time yet, so any win replaces it. Otherwise only a
			// faster time is kept.
			if ((m_worlds[m_world].m_levels[m_level].m_time == 0.0f) || (m_worlds[m_world].m_levels[m_level].m_time > m_playingData.m_time))
			{
				m_worlds[m_world].m_levels[m_level].m_time = m_playingData.m_time;
			}
			m_player.m_coins += GetPlayingCoins();

			// Unlock next level, next world if needed
			UnlockNextWorldLevel(m_world, m_level);
		}

		// Save score (even if died)
		if (m_worlds[m_world].m_levels[m_level].m_score < GetPlayingTotalScore())
		{
			m_worlds[m_world].m_levels[m_level].m_score = GetPlayingTotalScore();
		}

		//////////////////////////////
		// Achievements backup for icloud restoration
		//////////////////////////////

		// All cups unlocked for a world
		if (WorldGetglobalCups(m_world) == WorldGetglobalCupsMax(m_world)) 
		{
			if (m_world == 0) {UnlockAchievement(2);}
			if (m_world == 1) {UnlockAchievement(5);}
			if (m_world == 2) {UnlockAchievement(8);}
			if (m_world == 3) {UnlockAchievement(11);}
			if (m_world == 4) {UnlockAchievement(13);}
			if (m_world == 5) {UnlockAchievement(31);}
			if (m_world == 6) {UnlockAchievement(37);}
		}

		// Cup milestones are nested, so each higher one is checked only once the lower ones are
		// reached.
		if (WorldGetglobalCupsAll() >= 10)
		{
			UnlockAchievement(14);
			if (WorldGetglobalCupsAll() >= 60)
			{
				UnlockAchievement(15);
				if (WorldGetglobalCupsAll() >= 150)
				{
					UnlockAchievement(16);
					if (WorldGetglobalCupsAll() >= 180)
					{
						UnlockAchievement(34);
						if (WorldGetglobalCupsAll() >= WorldGetglobalCupsAllMax()) {UnlockAchievement(39);}
					}
				}
			}
		}
		if (m_world == 4 && m_level == m_worlds[m_world].m_levels.Length-1 && m_worlds[m_world].m_levels[m_level].m_time > 0.0f && m_worlds[m_world].m_levels[m_level].m_time <= m_achievementTimeToBest) {UnlockAchievement(17);}

		// Bonus
		if (m_player.m_usedBonusTime >= 1) {UnlockAchievement(18);}
		if (m_player.m_usedBonusTime >= 50) {UnlockAchievement(19);}
		
		if (m_player.m_usedBonusSpeed >= 1) {UnlockAchievement(20);}
		if (m_player.m_usedBonusSpeed >= 50) {UnlockAchievement(21);}
		
		if (m_player.m_usedBonusShield >= 1) {UnlockAchievement(22);}
		if (m_player.m_usedBonusShield >= 50) {UnlockAchievement(23);}
		
		// Wheels
		if (m_player.m_usedWheelsFragile >= 50) {UnlockAchievement(24);}
		if (m_player.m_usedWheelsFragile >= 100) {UnlockAchievement(25);}
		
		if (m_player.m_usedWheelsStandard >= 200) {UnlockAchievement(26);}
		if (m_player.m_usedWheelsStandard >= 500) {UnlockAchievement(27);}

		// Space win
		if (m_world == 5 && m_worlds[m_world].m_levels[0].m_time > 0.0f) {UnlockAchievement(29);}

		// Time win
		if (m_world == 6 && m_worlds[m_world].m_levels[0].m_time > 0.0f) {UnlockAchievement(35);}

		// All achievements unlocked
		if ((GetAchievementsUnlockedNb() >= m_achievements.Length - 1)) {UnlockAchievement(0);}

		// All characters owned except last one
		if (CharactersOwned() >= 7) {UnlockAchievement(32);}
		
		// Last character owned
		if (AreAllCharactersOwned()) {UnlockAchievement(38);}

		// Collector by filling all stars
		if (WorldGetglobalCoins(5) >= WorldGetglobalCoinsMax(5)) {UnlockAchievement(33);}

		// Save and send score to leader boards
		SavePrefs(false);
        m_leaderBoard.SendPlayer(m_player.m_id, m_player.m_name, WorldGetGlobalScoreAll(), WorldGetglobalCupsAll());
	}
#endregion

#region INTERFACES
	/// <summary>
	/// Gets the social network component
	/// </summary>
	/// <returns>
	/// The social network.
	/// </returns>
	public MB_SocialNetwork GetSocialNetwork()
	{
		return m_socialNetwork;
	}

	/// <summary>
	/// Gets the store kit component
	/// </summary>
	/// <returns>
	/// The store kit.
	/// </returns>
	public MB_StoreKit GetStoreKit()
	{
		return m_storeKit;
	}

	/// <summary>
	/// Gets the tap joy component
	/// </summary>
	/// <returns>
	/// The tap joy.
	/// </returns>
	public MB_TapJoy GetTapJoy()
	{
		return m_tapJoy;
	}

	/// <summary>
	/// Gets the kiip component.
	/// </summary>
	/// <returns>
	/// The kiip.
	/// </returns>
	public MB_Kiip GetKiip()
	{
		return m_kiip;
	}

	/// <summary>
	/// Gets the game center component
	/// </summary>
	/// <returns>
	/// The game center.
	/// </returns>
	public MB_GameCenter GetGameCenter()
	{
		return m_gameCenter;
	}

	/// <summary>
	/// Gets the leader board component
	/// </summary>
	/// <returns>
	/// The leader board.
	/// </returns>
	public MB_LeaderBoard GetLeaderBoard()
	{
		return m_leaderBoard;
	}

	/// <summary>
	/// Gets the tutorial component
	/// </summary>
	/// <returns>
	/// The tutorial.
	/// </returns>
	public MB_Tutorial GetTutorial()
	{
		return m_tutorial;
	}
	
	/// <summary>
	/// Gets the fade component
	/// </summary>
	/// <returns>
	/// The fade.
	/// </returns>
	public MB_Fade GetFade()
	{
		return m_fade;
	}
	
	/// <summary>
	/// Gets the ET caetera component
	/// </summary>
	/// <returns>
	/// The ET caetera.
	/// </returns>
	public MB_EtCaetera GetEtCaetera()
	{
		return m_etCaetera;
	}
#endregion

#region TWEAKS & DEBUG
	/// <summary>
	/// Updates data snap store kit purchased
	/// </summary>
	/// <param name='index'>
	/// Item purchased
	/// </param>
	public void ItemPurchased(int index)
	{
		List<MB_PersistentData.MB_ShopItem> items = null;

		switch (index)
		{
			// Blue unlocked
		case 0:
			m_worlds[1].m_locked = false;
			m_worlds[1].m_levels[0].m_locked = false;
			break;
			// Red And Green Unlocked
		case 1:
			m_worlds[2].m_locked = false;
			m_worlds[2].m_levels[0].m_locked = false;
			break;
			// Yellow Purple And Orange Also
		case 2:
			m_worlds[3].m_locked = false;
			m_worlds[3].m_levels[0].m_locked = false;
			break;
			// White Pink Ice
		case 3:
			m_worlds[4].m_locked = false;
			m_worlds[4].m_levels[0].m_locked = false;
			break;
			// Every Characters ( could be a pack )
		case 4:
			items = GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypePlayers);
			for (int i = 0 ; i < items.Count ; i++)
			{
				items[i].m_buyable = true;
				items[i].m_owned = 1;
			}
			break;
			// Black Stripe
		case 5:
			m_worlds[5].m_locked = false;
			m_worlds[5].m_levels[0].m_locked = false;
			break;
			// 10 Time, 10 Speed, 10 Size
		case 6:
			items = GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypeBonus);
			for (int i = 0 ; i < items.Count ; i++)
			{
                // The bonus pack adds 10 to every bonus item, including non-consumables listed as
                // bonus.
                items[i].m_owned += 10;
			}
			break;
			// Ultra Violet
		case 7:
			m_worlds[6].m_locked = false;
			m_worlds[6].m_levels[0].m_locked = false;
			break;
		}

		SavePrefs (false);

		// Purchased ! 
		m_itemPurchased = true;
	}

	public void CheatMode()
	{
		for (int i = 0 ; i < m_worlds.Length ; i++)
		{
			m_worlds[i].m_locked = false;
			for (int j = 0 ; j < m_worlds[i].m_levels.Length ; j++)
			{
				m_worlds[i].m_levels[j].m_locked = false;
			}
		}

		List<MB_ShopItem> items = GetShopItems(MB_PersistentData.MB_ShopItemType.MB_TypePlayers);
		for (int i = 0 ; i < items.Count ; i++)
		{
			items[i].m_buyable = true;
			items[i].m_owned = 1;
		}
		
		// Coins are only ever raised to 9999, never lowered.
		if (m_player.m_coins < 9999)
		{
			m_player.m_coins = 9999;
		}

		SavePrefs (false);
	}
#endregion

#region ADVERTISING
	/// <summary>
	/// Sets the advertising campaign if no pack advertising purchases
	/// </summary>
	public void SetAdvertising()
	{
		// Ads run unless the bonus item matching the MB_BonusTypePub position is owned.
		if (!IsBonusOwned(MB_Bonus.MB_BonusType.MB_BonusTypePub))
		{
			GetTapJoy().InitAd();
			GetTapJoy().DisplayAd();
		}
	}
#endregion

#region LANGUAGE
	/// <summary>
	/// Gets the phone language.
	/// </summary>
	/// <returns>
	/// The phone language.
	/// </returns>
	public int GetPhoneLanguage()
	{
		switch (Application.systemLanguage)
		{
		case SystemLanguage.French:
			return 0; 
		case SystemLanguage.English: 
			return 1;
		case SystemLanguage.German:
			return 2;
		case SystemLanguage.Spanish:
			return 3;
		case SystemLanguage.Italian:
			return 4;
		// Index 5 is never returned from the system language. Unlisted languages fall back to 1.
		case SystemLanguage.Russian:
			return 6; 
		case SystemLanguage.Portuguese:
			return 7;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Gets the index of the language.
	/// </summary>
	/// <returns>
	/// The language m_index.
	/// </returns>
	/// <param name='lang'>
	/// Lang.
	/// </param>
	public int GetLanguageIndex(string lang)
	{
		int i = 0;
		for ( ; i < m_languages.Length ; i++)
		{
			if (m_languages[i].m_language == lang)
			{
				break;
			}
		}

		// Returns m_languages.Length when no language matches.
		return i;
	}

	/// <summary>
	/// Gets the text.
	/// </summary>
	/// <returns>
	/// The text.
	/// </returns>
	/// <param name='index'>
	/// Index.
	/// </param>
	public string GetText(int index)
	{
		// m_player.m_language must be a valid index into m_languages, which ReadXMLLanguage fills
		// in Start.
		return m_languages[m_player.m_language].m_texts[index];
	}
#endregion

#region ENCODE DECODE XML
	/// <summary>
	/// Reads all xml language.
	/// </summary>
	public void ReadXMLLanguage()
	{
		int lang = 0;
		int shopItem = 0;
		int achievement = 0;
		int world = 0;
		int level = 0;

		TextAsset xmlFile = (TextAsset)Resources.Load("Xml/Languages");
		XMLParser parser = new XMLParser(xmlFile.text);
		while (parser.Read())
		{
			if (parser.isOpeningTag == true)
			{
				// Root node
				if (parser.tagName.ToUpper() == "LANGUAGES")
				{
					// The LANGUAGES tag must come before any LANGUAGE or TEXTS block, because its
					// content sets the array size. NAME entries beyond that count are ignored.
					m_languages = new MB_Language[Int32.Parse(parser.content)];
				}
				// Root node
				else if (parser.tagName.ToUpper() == "LANGUAGE")
				{
					while (parser.Read("LANGUAGE"))
					{
						if (parser.isOpeningTag == true)
						{
							switch (parser.tagName.ToUpper())
							{
							case "NAME" : 
								if (lang < m_languages.Length)
								{
									m_languages[lang] = new MB_Language(); 
									m_languages[lang].m_texts = new List<string>();
									m_languages[lang++].m_language = parser.content;
								}
								break;
							}
						}
					}
				}
				// Root node
				else if (parser.tagName.ToUpper() == "TEXTS")
				{
					while (parser.Read("TEXTS"))
					{
						if (parser.isOpeningTag == true)
						{
							// Root node list
							if (parser.tagName.ToUpper() == "SHOP")
							{
								while (parser.Read("SHOP"))
								{
									if ((shopItem < m_shop.m_items.Length) && (parser.isOpeningTag))
									{
										switch (parser.tagName.ToUpper())
										{
										case "TITLE" : 
											
											// Title and description take consecutive slots in the
											// current language's text list. The running shopItem
											// counter moves on only after DESCRIPTION, so each
											// TITLE must come before its DESCRIPTION.
											m_shop.m_items[shopItem].m_nameIndex = m_languages[lang].m_texts.Count;
											m_languages[lang].m_texts.Add(parser.content);
											break;
										case "DESCRIPTION" : 
											
											m_shop.m_items[shopItem].m_descriptionIndex = m_languages[lang].m_texts.Count;
											m_languages[lang].m_texts.Add(parser.content);
											shopItem++;
											break;
										}
									}
								}
							}
							// Root node list
							else if (parser.tagName.ToUpper() == "ACHIEVEMENTS")
							{
								while (parser.Read("ACHIEVEMENTS"))
								{
									if ((achievement < m_achievements.Length) && (parser.isOpeningTag))
									{
										switch (parser.tagName.ToUpper())
										{
										case "TITLE" : 
											
											// Works like the shop block. The achievement counter
											// only advances on DESCRIPTION, and entries past
											// m_achievements.Length are skipped.
											m_achievements[achievement].m_nameIndex = m_languages[lang].m_texts.Count;
											m_languages[lang].m_texts.Add(parser.content);
											break;
										case "DESCRIPTION" : 
											
											m_achievements[achievement].m_descriptionIndex = m_languages[lang].m_texts.Count;
											m_languages[lang].m_texts.Add(parser.content);
											achievement++;
											break;
										}
									}
								}
							}
							// Root node list
							else if (parser.tagName.ToUpper() == "TUTORIALS")
							{
								while (parser.Read("TUTORIALS"))
								{
									if (parser.isOpeningTag == true)
									{
										switch (parser.tagName.ToUpper())
										{

										case "TEXT" : 
											// Search first world and first level to add, with tutorial content
											for ( ; world < m_worlds.Length ; world++)
											{
												// Search first level to add
												for ( ; level < m_worlds[world].m_levels.Length ; level++)
												{
													if (m_worlds[world].m_levels[level].m_tutorial.Length > 0)
													{
														break;
													}
												}

												// If we found something (not out of bound, add tutorial
												if (level < m_worlds[world].m_levels.Length)
												{
													break;
												}

												level = 0;
											}

											// We found something, add it to list of texts
											if (world < m_worlds.Length)
											{
												// Tutorial indices are stored as text position plus
												// one, so zero stays free to mean "no tutorial"; the
												// check m_tutorialIndex > 0 in LoadLevel relies on
												// this offset.
												m_worlds[world].m_levels[level].m_tutorialIndex = m_languages[lang].m_texts.Count + 1;
												m_languages[lang].m_texts.Add(parser.content);

												// Update counter
												level++;
												if (level >= m_worlds[world].m_levels.Length)
												{
													world++;
													level = 0;
												}
											}

											break;
										}
									}
								}
							}
							else
							{
								switch (parser.tagName.ToUpper())
								{
								case "LANG" : 

									// A LANG tag switches the target language and resets every
									// per-language counter, so each language block fills shop,
									// achievement and tutorial indices from zero again. An unknown
									// code gives m_languages.Length and parsing stops early.
									lang = GetLanguageIndex(parser.content);
									if (lang >= m_languages.Length)
									{
										return;
									}

									achievement = 0;
									shopItem = 0;
									world = 0;
									level = 0;
									break;
								case "TEXT" : 
									
									m_languages[lang].m_texts.Add(parser.content);
									break;
								}
							}
						}
					}
				}
			}
		}

		// Special cases
		for (int i = 1 ; i < m_languages.Length ; i++)
		{
			if (m_languages[i].m_texts.Count != m_languages[0].m_texts.Count)
			{
				Debug.LogError("ReadXMLLanguage : Not the same amount of texts in different languages.");
			}
		}
	}
#endregion

#region CLASSES
	/// <summary>
	/// Game Settings
	/// </summary>
	[System.Serializable]
	public class MB_Settings 
	{
		public bool m_sound = true;									// Sound 1 - Sound 0
		public bool m_soundFx = true;								// Sound fx 1 - Sound fx 0 - All sound off
	}

	public enum MB_ShopItemState
	{
		MB_StateBuyOnce,
		MB_StateBuyForever
	}
	
	/// <summary>
	/// Player Achievement
	/// </summary>
	[System.Serializable]
	public class MB_Achievement 
	{
		public string m_name = string.Empty;						// Name of the achievement
		public int m_nameIndex = 0;									// Name of the achievement index in language file
		public string m_description = string.Empty;					// Description of the Achievement
		public int m_descriptionIndex = 0;							// Description of the Achievement index in language file
		public float m_points = 0.0f;								// Points of the Achievement
		public Texture2D m_image = null;							// Icon
		public bool m_special = false;								// Is it a special Achievement... like... secret or hidden...
	}
	
	/// <summary>
	/// Player data per level.
	/// </summary>
	[System.Serializable]
	public class MB_PlayerDataLevel
	{
		/// <summary>
		/// Also the base of the coins cup percentage.
		/// </summary>
		public int m_starsNb;										// The maximum number of stars to get in this level
		public float m_timeMax;										// The time to complete in order to get cup (if 0, no cups)

		[HideInInspector]
		public bool m_locked;										// Locked or not ?
		[HideInInspector]
		public int m_stars = 0;										// Stars, win or not don't mind
		[HideInInspector]
		public float m_time = 0.0f;									// If 0.0, was never completed
		[HideInInspector]
		public int m_score = 0;										// Score of the player

		public string m_tutorial = string.Empty;					// The If != 0, open notification pop with the id text
		public int m_tutorialIndex = 0;								// The tutorial text representing the level
	}
	
	/// <summary>
	/// Player Stats.
	/// </summary>
	[System.Serializable]
	public class MB_PlayerDataWorld
	{
		public MB_PlayerDataLevel[] m_levels = null;				// A list of levels
		public int[] m_percentCups = null;							// 3 numbers to know the percentage to fill all stars, the coins, and the time needed for a cups
		public int m_cupsToUnlock = 0;								// Cups to unlock the world
		public bool m_locked;										// True => The user can not access to this world
		public string name = string.Empty;							// Name of the world
		public int m_price = 0;										// Price if not unlocked by accompli
	}

	/// <summary>
	/// Less data to save list of items.
	/// </summary>
	public enum MB_ShopItemType
	{
		MB_TypePlayers,
		MB_TypeBonus,
		MB_TypeCoins
	}

	[System.Serializable]
	public class MB_ShopItem
	{
		public string m_name = string.Empty;
		public int m_nameIndex = 0;
		public string m_description = string.Empty;
		public int m_descriptionIndex = 0;
		public MB_ShopItemType m_type = MB_ShopItemType.MB_TypePlayers;
		public MB_ShopItemState m_state = MB_ShopItemState.MB_StateBuyOnce;
		public int m_price = 0;
		public bool m_buyable = false;								// Must be unlocked first by the user accompli
		public Texture2D m_image = null;
		public Texture2D m_icon = null;
		public int m_owned = 0;										// If !0 then buyable, add to owned because if once was bought... for forever cannot be bought
		public bool m_equiped = false;
	}

	[System.Serializable]
	public class MB_Shop
	{
		public MB_ShopItem[] m_items = null;						// A list of items
	}
	
	/// <summary>
	/// Player data.
	/// </summary>
	[System.Serializable]
	public class MB_PlayerData 
	{
		public string m_name = string.Empty;						// Name of the player

		public string m_id = string.Empty;							// Id of the player, unique for all servers and social networks

		public int m_rank = -1;										// Rank of the player

		public int m_coins = 0;										// For shop / in game purchase

		public int m_language = 0;									// Index of the language
		[HideInInspector]
		public int m_usedBonusTime = 0;								// Statistics
		[HideInInspector]
		public int m_usedBonusSpeed = 0;							// Statistics
		[HideInInspector]
		public int m_usedBonusShield = 0;							// Statistics
		[HideInInspector]
		public int m_usedWheelsStandard = 0;						// Statistics
		[HideInInspector]
		public int m_usedWheelsFragile = 0;							// Statistics
	}
	
	/// <summary>
	/// All data needed for a level
	/// </summary>
	[System.Serializable]
	public class MB_PlayLevelData 
	{
		public bool m_win = false;									// Win or loose
		public bool m_scoreBest = false;							// Best score ever made by user
		public bool m_characterUnlock = false;						// A character was unlocked ?

		// Score
		public float m_time = 0.0f;									// Time spent on the level
		public int m_coins = 0;										// Coins harvested during the run
		public int m_stars = 0;										// Stars gather during the run
		public float m_progression = 0.0f;							// Percentage of progression in the level during the run
		public float m_distanceMax = 0.0f;							// Max length of the level in the run

		public int[] m_achievementsUnlocked = null;					// An array of unlocked achievements
		public int m_achievementsUnlockedNb = 0;					// Index of achievements in the pack
	}

	/// <summary>
	/// Language of this gamer...
	/// </summary>
	[System.Serializable]
	public class MB_Language 
	{
		public string m_language = "_En";							// Language in short form inall menus and levels xml
		public List<string> m_texts = null;							// Texts for this language, a bit ugly but...
	}
#endregion
}
