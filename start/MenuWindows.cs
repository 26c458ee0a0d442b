using UnityEngine;

using MB_Menu_Texture = MB_Menu.MB_Menu_Texture;
using MB_Menu_Text = MB_Menu.MB_Menu_Text;

/// <summary>
/// The inspector values of the "Menu" object's leaderboard, achievements, store, settings and
/// credits screens and of the two list windows, in the 640x960 layout. Every screen has its
/// background, a top bar and the back button at the bottom left; the windows draw in front of
/// their screens (lower depth).
/// </summary>
public static class MenuWindows
{
	// The back button of every screen, and the two page buttons of the lists.
	static readonly Rect m_backRect = new Rect(20, 850, 100, 90);
	static readonly Rect m_gameCenterRect = new Rect(140, 850, 100, 90);
	static readonly Rect m_upRect = new Rect(400, 850, 100, 90);
	static readonly Rect m_downRect = new Rect(520, 850, 100, 90);

	// The two tabs of the leaderboard and achievements screens.
	static readonly Rect m_tabAllRect = new Rect(40, 130, 270, 80);
	static readonly Rect m_tabAchievementsRect = new Rect(330, 130, 270, 80);

	public static void Add(GameObject menu)
	{
		LeaderBoard(menu.AddComponent<MB_Menu_LeaderBoard>());
		Achievements(menu.AddComponent<MB_Menu_Achievements>());
		Store(menu.AddComponent<MB_Menu_Store>());
		Settings(menu.AddComponent<MB_Menu_Settings>());
		Credits(menu.AddComponent<MB_Menu_Credits>());
		WindowLeaderBoard(menu.AddComponent<MB_Menu_Window_LeaderBoard>());
		WindowAchievements(menu.AddComponent<MB_Menu_Window_Achievements>());
	}

	// A picture whose texture has the size of its rect (the code reads the texture's size).
	static MB_Menu_Texture Sized(string texture, float x, float y, float width, float height)
	{
		MB_Menu_Texture t = Make.Picture(texture, x, y, width, height);
		t.m_texture.width = (int)width;
		t.m_texture.height = (int)height;
		return t;
	}

	// ------------------------------------------------------------------ //
	// LEADERBOARD
	// ------------------------------------------------------------------ //

	static void LeaderBoard(MB_Menu_LeaderBoard s)
	{
		s.m_depth = 0;
		s.m_style01 = Make.Style("Font01");
		s.m_background = Make.Texture("LeaderBoard_Background", 640, 960);
		s.m_backCoin = Make.Picture("LeaderBoard_Top", 0, 0, 640, 120);
		s.m_window = Make.Picture("LeaderBoard_Window", 20, 215, 600, 630);
		s.m_allTextureOn = Make.Texture("Tab_LeaderBoard_On");
		s.m_allTextureOff = Make.Texture("Tab_LeaderBoard_Off");
		s.m_achTextureOn = Make.Texture("Tab_Achievements_On");
		s.m_achTextureOff = Make.Texture("Tab_Achievements_Off");
		s.m_column = Make.Texture("LeaderBoard_Column");
		s.m_buttonAll = m_tabAllRect;
		s.m_buttonAchievements = m_tabAchievementsRect;

		// The player's own row: the headers, then rank, name, total score and total cups.
		s.m_frameUp = Make.Picture("LeaderBoard_Frame_Me", 30, 225, 580, 105);
		s.m_titleRankText = new Rect(40, 230, 100, 36);
		s.m_titleNameText = new Rect(150, 230, 250, 36);
		s.m_titleScoreText = new Rect(400, 230, 130, 36);
		s.m_titleRank = new Rect(40, 272, 100, 50);
		s.m_titleName = new Rect(150, 272, 250, 50);
		s.m_titleScore = new Rect(400, 272, 130, 50);
		s.m_titleWheel = new Rect(530, 272, 70, 50);

		s.m_buttonUp = Make.Button("Button_Up", m_upRect.x, m_upRect.y, m_upRect.width, m_upRect.height);
		s.m_buttonDown = Make.Button("Button_Down", m_downRect.x, m_downRect.y, m_downRect.width, m_downRect.height);
		s.m_gameCenter = Make.Button("Button_GameCenter", m_gameCenterRect.x, m_gameCenterRect.y, m_gameCenterRect.width, m_gameCenterRect.height);
		s.m_back = Make.Button("Button_Back", m_backRect.x, m_backRect.y, m_backRect.width, m_backRect.height);
	}

	// Ten rows (MB_LeaderBoard.m_playersPerPage) of 48 under the player's own row; the row rects
	// are in x from the list's left, in y absolute.
	static void WindowLeaderBoard(MB_Menu_Window_LeaderBoard w)
	{
		w.m_depth = -1;
		w.m_scrollSpeed = 0.4f;
		w.m_window = new Rect(30, 340, 580, 500);
		w.m_windowScrolling = new Rect(30, 340, 580, 500);
		w.m_deltaY = 4;
		w.m_backgroundItem = Make.Picture("LeaderBoard_Row", 0, 340, 580, 44);
		w.m_scrollBack = Make.Picture("Scroll_Back", 612, 340, 16, 500);
		w.m_scrollIcon = Make.Picture("Scroll_Icon", 612, 340, 16, 60);
		w.m_backCoin = Make.Picture("LeaderBoard_Top", 0, 0, 640, 120);
		w.m_special = Make.Picture("LeaderBoard_Row_Me", 0, 340, 580, 44);
		w.m_titleRank = Make.Text(string.Empty, 10, 340, 100, 44);
		w.m_titleName = Make.Text(string.Empty, 120, 340, 250, 44);
		w.m_titleScore = Make.Text(string.Empty, 370, 340, 130, 44);
		w.m_titleWheel = Make.Text(string.Empty, 500, 340, 70, 44);
	}

	// ------------------------------------------------------------------ //
	// ACHIEVEMENTS
	// ------------------------------------------------------------------ //

	static void Achievements(MB_Menu_Achievements s)
	{
		s.m_depth = 0;
		s.m_style01 = Make.Style("Font01");
		s.m_background = Make.Texture("Achievements_Background", 640, 960);
		s.m_backCoin = Make.Picture("Achievements_Top", 0, 0, 640, 120);
		s.m_window = Make.Picture("Achievements_Window", 20, 215, 600, 630);
		s.m_allTextureOn = Make.Texture("Tab_LeaderBoard_On");
		s.m_allTextureOff = Make.Texture("Tab_LeaderBoard_Off");
		s.m_achTextureOn = Make.Texture("Tab_Achievements_On");
		s.m_achTextureOff = Make.Texture("Tab_Achievements_Off");
		s.m_buttonAll = m_tabAllRect;
		s.m_buttonAchievements = m_tabAchievementsRect;
		s.m_gameCenter = Make.Button("Button_GameCenter", m_gameCenterRect.x, m_gameCenterRect.y, m_gameCenterRect.width, m_gameCenterRect.height);
		s.m_back = Make.Button("Button_Back", m_backRect.x, m_backRect.y, m_backRect.width, m_backRect.height);
	}

	// Five rows a page (m_itemsPerPage) of 120; the list shows one page (and the gap under it, so
	// that the last page ends the scroll).
	static void WindowAchievements(MB_Menu_Window_Achievements w)
	{
		w.m_depth = -1;
		w.m_scrollSpeed = 0.4f;
		w.m_window = new Rect(30, 230, 580, 608);
		w.m_windowScrolling = new Rect(30, 230, 580, 608);
		w.m_deltaY = 8;
		w.m_backgroundItem = Make.Picture("Achievements_Row", 0, 230, 580, 112);
		w.m_scrollBack = Make.Picture("Scroll_Back", 612, 230, 16, 600);
		w.m_scrollIcon = Make.Picture("Scroll_Icon", 612, 230, 16, 60);
		w.m_AchievementLocked = Make.Texture("Achievement_Locked");
		w.m_icon = Make.Picture(null, 10, 246, 80, 80);
		w.m_line = Make.Picture("Achievements_Line", 0, 340, 580, 4);
		w.m_title = Make.Text(string.Empty, 100, 238, 350, 36);
		w.m_description = Make.Text(string.Empty, 100, 278, 350, 60);
		w.m_score = Make.Text(string.Empty, 450, 238, 120, 36);
		w.m_itemsPerPage = 5;
		w.m_buttonUp = Make.Button("Button_Up", m_upRect.x, m_upRect.y, m_upRect.width, m_upRect.height);
		w.m_buttonDown = Make.Button("Button_Down", m_downRect.x, m_downRect.y, m_downRect.width, m_downRect.height);
	}

	// ------------------------------------------------------------------ //
	// STORE
	// ------------------------------------------------------------------ //

	static void Store(MB_Menu_Store s)
	{
		s.m_depth = 0;
		s.m_style01 = Make.Style("Font01");
		s.m_background = Make.Texture("Store_Background", 640, 960);
		s.m_backCoin = Make.Picture("Store_CoinBar", 380, 10, 250, 90);
		s.m_title = Make.Picture("Store_Title", 20, 10, 340, 100);
		s.m_coins = new Rect(400, 25, 160, 60);

		// Tabs: characters and bonuses (the coins list is opened by the world screen).
		s.m_charactersTextureOn = Make.Texture("Tab_Characters_On");
		s.m_charactersTextureOff = Make.Texture("Tab_Characters_Off");
		s.m_bonusTextureOn = Make.Texture("Tab_Bonus_On");
		s.m_bonusTextureOff = Make.Texture("Tab_Bonus_Off");
		s.m_buttonPlayers = new Rect(40, 120, 270, 80);
		s.m_buttonBonus = new Rect(330, 120, 270, 80);

		// The stock of each bonus (MB_BonusType order): its icon, the number drawn at its left.
		s.m_bonuses = new Rect[GameData.Bonuses.Length];
		for (int i = 0; i < s.m_bonuses.Length; i++)
			s.m_bonuses[i] = new Rect(100 + 150 * i, 212, 48, 48);

		// The item: its name, picture, description, the arrows and its price.
		s.m_backgroundStore = Make.Texture("Store_Item_Background", 520, 460);
		s.m_backgroundStoreLock = Make.Texture("Store_Item_Background_Locked", 520, 460);
		s.m_backStore = Make.Picture("Store_Item_Background", 60, 270, 520, 460);
		s.m_itemName = new Rect(100, 280, 440, 50);
		s.m_itemImage = new Rect(170, 335, 300, 230);
		s.m_itemDescription = new Rect(100, 570, 440, 150);
		s.m_buttonLeft = Make.Button("Store_Left", 10, 420, 80, 120);
		s.m_buttonRight = Make.Button("Store_Right", 550, 420, 80, 120);
		s.m_backPrice = Make.Picture("Store_Price_Background", 60, 745, 260, 80);
		s.m_coin = Make.Picture("Store_Coin", 70, 755, 60, 60);
		s.m_price = new Rect(130, 755, 170, 60);

		// Buy and Equip share a button, its textures set by the item's state.
		s.m_buttonBuyInactive = Make.Texture("Store_Buy");
		s.m_buttonBuyActive = Make.Texture("Store_Buy_Active");
		s.m_buttonEquipInactive = Make.Texture("Store_Equip");
		s.m_buttonEquipActive = Make.Texture("Store_Equip_Active");
		s.m_buttonBuy = Make.Button("Store_Buy", 340, 745, 240, 80);

		// The paid pack of all characters (or bonuses), animated; the loading text in its place.
		s.m_buyAllCharacters = Make.Textures("Store_BuyAll_Characters", 4);
		s.m_buyAllBonuses = Make.Textures("Store_BuyAll_Bonuses", 4);
		s.m_buyAllCharactersFps = 4.0f;
		s.m_buttonBuyAll = Make.Button("Store_BuyAll_Characters_01", 140, 840, 360, 100);
		s.m_loading = new Rect(140, 840, 360, 100);

		s.m_wheelRight = new Rect(520, 845, 100, 100);
		s.m_wheelRightFps = 10.0f;
		s.m_back = Make.Button("Button_Back", m_backRect.x, m_backRect.y, m_backRect.width, m_backRect.height);

		// Too few coins: the text and OK; on the characters tab the taller popup also offers the
		// pack of all characters.
		s.m_popupTransparent = Make.Texture("Popup_Transparent", 640, 960);
		s.m_popupBackground = Make.Picture("Store_Popup", 60, 300, 520, 480);
		s.m_popupBackgroundBonus = new Rect(60, 300, 520, 320);
		s.m_popupText = new Rect(90, 320, 460, 160);
		s.m_popupOk = Make.Button("Popup_Button", 220, 510, 200, 80);
		s.m_popupTextOk = new Rect(90, 615, 460, 50);
		s.m_popupCharacters = Make.Picture("Store_Popup_Characters", 90, 680, 160, 80);
		s.m_popupBuyAll = Make.Button("Popup_Button_BuyAll", 270, 680, 280, 80);
	}

	// ------------------------------------------------------------------ //
	// SETTINGS
	// ------------------------------------------------------------------ //

	static void Settings(MB_Menu_Settings s)
	{
		s.m_depth = 0;
		s.m_style01 = Make.Style("Font01");
		s.m_background = Make.Texture("Settings_Background", 640, 960);
		s.m_backCoin = Make.Picture("Settings_Top", 0, 0, 640, 120);
		s.m_wheelLeft = new Rect(10, 130, 110, 110);
		s.m_wheelRight = new Rect(520, 130, 110, 110);
		s.m_wheelLeftFps = 10.0f;
		s.m_wheelRightFps = 8.0f;

		// Music and effects, their picture by the setting.
		s.m_buttonsoundOn = Make.Texture("Settings_Music_On");
		s.m_buttonsoundOff = Make.Texture("Settings_Music_Off");
		s.m_buttonsoundFxOn = Make.Texture("Settings_Effects_On");
		s.m_buttonsoundFxOff = Make.Texture("Settings_Effects_Off");
		s.m_sound = Make.Button("Settings_Music_On", 150, 170, 150, 150);
		s.m_soundFx = Make.Button("Settings_Effects_On", 340, 170, 150, 150);

		s.m_reset = Make.Button("Settings_Button", 120, 350, 400, 80);
		s.m_more = Make.Button("Settings_Button", 120, 450, 400, 80);
		s.m_credits = Make.Button("Settings_Button", 120, 550, 400, 80);
		s.m_language = Make.Button("Settings_Button_Language", 120, 650, 300, 80);
		// MB_Menu_Settings.ResetLanguage reloads it by this name from
		// Bitmaps/Menus/Settings/Languages/<language>/.
		s.m_flag = Make.Picture("Flag", 440, 655, 80, 70);
		s.m_buttonRestore = Make.Button("Settings_Button", 120, 750, 400, 80);
		s.m_cheat = Make.Button("Settings_Cheat", 540, 10, 90, 90);
		s.m_back = Make.Button("Button_Back", m_backRect.x, m_backRect.y, m_backRect.width, m_backRect.height);

		s.m_playerID = Make.Text(string.Empty, 260, 850, 360, 40);
		s.m_version = new Rect(260, 895, 360, 40);

		// One popup: the reset question (No, Yes) or the restored notice (one button).
		s.m_popupTransparent = Make.Texture("Popup_Transparent", 640, 960);
		s.m_popupBackground = Make.Picture("Settings_Popup", 70, 300, 500, 360);
		s.m_popupText = new Rect(100, 320, 440, 190);
		s.m_popupNo = Make.Button("Popup_Button", 110, 540, 190, 90);
		s.m_popupYes = Make.Button("Popup_Button", 340, 540, 190, 90);
		s.m_popupNoRestore = new Rect(225, 540, 190, 90);
	}

	// ------------------------------------------------------------------ //
	// CREDITS
	// ------------------------------------------------------------------ //

	static void Credits(MB_Menu_Credits s)
	{
		s.m_depth = 0;
		s.m_background = Make.Texture("Credits_Background", 640, 960);
		s.m_backCoin = Make.Picture("Credits_Top", 0, 0, 640, 120);

		// The machine enters at the right edge and leaves at the left, its flag trailing behind
		// it (the flag's rect is from the machine's right side, the smokes' from its corner).
		s.m_machine = Sized("Credits_Machine", 0, 300, 300, 200);
		s.m_flag = Sized("Credits_Flag", 0, 20, 120, 80);
		s.m_smokeLeft = new Rect(30, -70, 70, 70);
		s.m_smokeRight = new Rect(190, -70, 70, 70);
		s.m_machineSpeed = 90.0f;
		s.m_machineFactor = 10.0f;
		s.m_machineSpeedT = 160.0f;
		s.m_smokeLeftFps = 8.0f;
		s.m_smokeRightFps = 6.0f;

		s.m_names = Make.Picture("Credits_Names", 70, 530, 500, 270);
		s.m_web = Make.Button("Credits_Button_Web", 170, 815, 300, 80);
		s.m_version = new Rect(260, 905, 360, 40);
		s.m_back = Make.Button("Button_Back", m_backRect.x, m_backRect.y, m_backRect.width, m_backRect.height);
	}
}
