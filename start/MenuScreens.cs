using UnityEngine;

using MB_Menu_Texture = MB_Menu.MB_Menu_Texture;
using MB_Menu_Text = MB_Menu.MB_Menu_Text;

/// <summary>
/// The inspector values of the "Menu" object's intro, main, world and level screens, in the 640x960
/// layout. Buttons that are live at the same time never overlap.
/// </summary>
public static class MenuScreens
{
	public static void Add(GameObject menu)
	{
		AddIntro(menu.AddComponent<MB_Menu_Intro>());
		AddMain(menu.AddComponent<MB_Menu_Main>());
		AddWorld(menu.AddComponent<MB_Menu_World>());
		AddLevel(menu.AddComponent<MB_Menu_Level>());
	}

	// ------------------------------------------------------------------ //
	// INTRO
	// ------------------------------------------------------------------ //

	// The whole screen is its button: a tap, or 4 s, leads to the main menu.
	static void AddIntro(MB_Menu_Intro intro)
	{
		intro.m_depth = 0;
		intro.m_background = Make.Texture("Menu_Intro_Background", 640, 960);
		intro.m_logo = Make.Picture("Menu_Intro_Logo", 120, 330, 400, 300);
	}

	// ------------------------------------------------------------------ //
	// MAIN
	// ------------------------------------------------------------------ //

	static void AddMain(MB_Menu_Main main)
	{
		main.m_depth = 0;
		main.m_background = Make.Texture("Menu_Main_Background", 640, 960);

		// The bobbing machine under the title, its smokes (placed from the machine's corner) and
		// the wheels beside it.
		main.m_title = Make.Picture("Menu_Main_Title", 70, 30, 500, 120);
		main.m_machine = Make.Picture("Menu_Main_Machine", 140, 190, 360, 230);
		main.m_machineSpeed = 90.0f;
		main.m_machineFactor = 10.0f;
		main.m_smokeLeft = new Rect(40, -70, 70, 70);
		main.m_smokeRight = new Rect(250, -70, 70, 70);
		main.m_smokeLeftFps = 8.0f;
		main.m_smokeRightFps = 10.0f;
		main.m_wheelLeft = new Rect(20, 320, 110, 110);
		main.m_wheelRight = new Rect(510, 320, 110, 110);
		main.m_wheelLeftFps = 12.0f;
		main.m_wheelRightFps = 10.0f;
		main.m_logo = Make.Picture("Menu_Main_Logo", 20, 870, 160, 80);

		main.m_play = Make.Button("Menu_Main_Play", 170, 460, 300, 130);
		main.m_play.m_type = MB_Menu_Button.MB_Button_Type.MB_Behaviour_Move;
		main.m_play.m_factor = 12.0f;
		main.m_store = Make.Button("Menu_Main_Store", 170, 610, 300, 70);
		main.m_leaderBoard = Make.Button("Menu_Main_LeaderBoard", 170, 695, 300, 70);
		main.m_settings = Make.Button("Menu_Main_Settings", 170, 780, 300, 70);

		// The social strip: the banner button sits at the right edge and the strip grows left
		// from its right side, up to m_bannerXMax. The strip's buttons are placed from the strip's
		// left edge, so while it is shut they lie off the screen's right edge.
		main.m_banner = Make.Button("Menu_Main_Banner", 584, 870, 56, 80);
		main.m_bannerCenter = Make.Picture("Menu_Main_Banner_Center", 0, 870, 0, 80);
		main.m_bannerLeft = Make.Picture("Menu_Main_Banner_Left", 0, 870, 20, 80);
		main.m_bannerSpeed = 800.0f;
		main.m_bannerXMax = 400.0f;
		main.m_raptr = Make.Button("Menu_Main_Raptr", 10, 875, 70, 70);
		main.m_gameCenter = Make.Button("Menu_Main_GameCenter", 90, 875, 70, 70);
		main.m_faceBook = Make.Button("Menu_Main_FaceBook", 170, 875, 70, 70);
		main.m_twitter = Make.Button("Menu_Main_Twitter", 250, 875, 70, 70);
		main.m_raptrNoGameCenter = new Rect(20, 875, 90, 70);
		main.m_faceBookNoGameCenter = new Rect(125, 875, 90, 70);
		main.m_twitterNoGameCenter = new Rect(230, 875, 90, 70);

		// News: the ball left of the play button with the count on its corner; the messages stack
		// upwards from the lowest one in the panel above it.
		main.m_popupBall = Make.Button("Menu_Main_News_Ball", 30, 480, 110, 110);
		main.m_popupItemIcon = Make.Picture("Menu_Main_News_Count", 100, 465, 50, 50);
		main.m_popupNb = new Rect(100, 465, 50, 50);
		main.m_popupBackground = Make.Picture("Menu_Main_News_Background", 30, 60, 580, 400);
		main.m_popupPoint = Make.Picture("Menu_Main_News_Point", 50, 395, 30, 30);
		main.m_popupItemText = new Rect(90, 380, 500, 66);
		main.m_popupItemDeltay = 72.0f;
	}

	// ------------------------------------------------------------------ //
	// WORLD
	// ------------------------------------------------------------------ //

	const float PhotoDeltaX = 40.0f;

	static void AddWorld(MB_Menu_World world)
	{
		int worlds = GameData.Worlds.Length;

		world.m_depth = 0;
		world.m_background = Make.Texture("Menu_World_Background", 640, 960);
		world.m_back = Make.Button("Menu_Back", 20, 20, 100, 100);

		// Cups total, top right.
		world.m_backCoin = Make.Picture("Menu_World_Cups_Background", 380, 20, 240, 90);
		world.m_star = Make.Picture("Menu_World_Cup", 390, 30, 70, 70);
		world.m_photoScoreT = Make.Text(string.Empty, 465, 25, 145, 40);
		world.m_photoScore = Make.Text(string.Empty, 465, 62, 145, 45);

		// The cursor bar: the icon steps by m_cursorDecalX a world, from its start to the bar's
		// end at the last world.
		world.m_cursorBackground = Make.Picture("Menu_World_Cursor_Bar", 80, 150, 480, 60);
		world.m_cursorIcon = Make.Picture("Menu_World_Cursor_Icon", 80, 150, 60, 60);
		world.m_cursorDecalX = (480.0f - 60.0f) / (worlds - 1);

		// The carousel: one page a world and the trailing page, one screen width plus the gap
		// apart. Page i lies at (i - offset) pages, so the next world comes in from the right. A
		// drag of one page moves one world (Start multiplies the speed by 1.8).
		world.m_photoDeltaX = PhotoDeltaX;
		world.m_scrollSpeedPhoto = 1.0f / ((Utility_Misc.m_screenRect.width + PhotoDeltaX) * 1.8f);
		world.m_photoWindow = new Rect(0, 230, 640, 460);
		world.m_light = Make.Picture("Menu_World_Light", 0, 220, 640, 60);
		world.m_photoBackgrounds = new MB_Menu_Texture[worlds + 1];
		world.m_photoPlanks = new MB_Menu_Texture[worlds + 1];
		world.m_photoNames = new MB_Menu_Texture[worlds + 1];
		for (int w = 0; w <= worlds; w++)
		{
			string n = (w + 1).ToString("d2");
			// The trailing page draws its text in the photo's rect, and no picture.
			world.m_photoBackgrounds[w] = Make.Picture(w < worlds ? "Menu_World_Photo_" + n : null, 90, 250, 460, 340);
			world.m_photoPlanks[w] = Make.Picture("Menu_World_Plank_" + n, 0, 560, 640 + PhotoDeltaX, 130);
			world.m_photoNames[w] = Make.Picture(w < worlds ? "Menu_World_Name_" + n : "Menu_World_Name_Soon", 140, 600, 360, 80);
		}
		world.m_photoLocked = Make.Picture("Menu_World_Photo_Locked", 90, 250, 460, 340);
		world.m_photoLock = Make.Picture("Menu_World_Lock", 250, 370, 140, 160);
		world.m_photoStarsToUnlock = new Rect(330, 270, 150, 60);
		world.m_photoComplete = new Rect(470, 240, 90, 90);
		world.m_photoAllStar = Make.Texture("Menu_World_Star_All");
		world.m_photoOneStar = Make.Texture("Menu_World_Star_One");

		// The go button covers the photo; buy (locked worlds) below the plank, the loading
		// picture in its place while the store kit buys.
		world.m_gotoLevels = Make.Button("Menu_World_Go", 90, 250, 460, 340);
		world.m_buyWorld = Make.Button("Menu_World_Buy", 170, 760, 300, 90);
		world.m_buyAllWorlds = Make.Textures("Menu_World_Buy", 4);
		world.m_buyAllWorldsFps = 6.0f;
		world.m_loading = Make.Picture("Menu_World_Loading", 270, 755, 100, 100);

		// The locked world's popup.
		world.m_popupTransparent = Make.Texture("Menu_World_Popup_Shade", 640, 960);
		world.m_popupBackground = Make.Picture("Menu_World_Popup", 60, 220, 520, 520);
		world.m_popupText01 = new Rect(80, 250, 480, 60);
		world.m_popupText02 = new Rect(80, 320, 480, 60);
		world.m_popupText = new Rect(180, 390, 160, 80);
		world.m_popupStar = new Rect(350, 390, 80, 80);
		world.m_popupText03 = new Rect(80, 490, 480, 60);
		world.m_popupOk = Make.Button("Menu_World_Popup_Ok", 100, 590, 200, 100);
		world.m_popupBuyWorld = Make.Button("Menu_World_Popup_Buy", 340, 590, 200, 100);
	}

	// ------------------------------------------------------------------ //
	// LEVEL
	// ------------------------------------------------------------------ //

	// An item is 260x110; the first level's item lies at (50, 790) and the others climb in a snake
	// of two columns up to the finish.
	const float ItemWidth = 260.0f;
	const float ItemHeight = 110.0f;
	const float ItemX = 50.0f;
	const float ItemY = 790.0f;

	// A rect of the item, from the item's top left, as the first level's item holds it (the items
	// draw these moved by the inverse of their m_photos, plus half an item to the right).
	static Rect Item(float x, float y, float width, float height)
	{
		return new Rect(ItemX - ItemWidth / 2.0f + x, ItemY + y, width, height);
	}

	// The texts are set by the screen for each level.
	static MB_Menu_Text ItemText(float x, float y, float width, float height)
	{
		Rect r = Item(x, y, width, height);
		return Make.Text(string.Empty, r.x, r.y, r.width, r.height);
	}

	static void AddLevel(MB_Menu_Level level)
	{
		level.m_depth = 0;
		// Reloaded by world from Resources (Bitmaps/Countries/Background_WW) when the screen opens.
		level.m_background = Make.Texture("Background_01", 640, 960);
		level.m_back = Make.Button("Menu_Back", 20, 20, 100, 100);

		level.m_backCoin = Make.Picture("Menu_Level_Cups_Background", 380, 20, 240, 90);
		level.m_star = Make.Picture("Menu_Level_Cup", 390, 30, 70, 70);
		level.m_worldStars = Make.Text(string.Empty, 470, 30, 140, 70);

		Rect r = Item(0, 0, ItemWidth, ItemHeight);
		level.m_button = Make.Button("Menu_Level_Item", r.x, r.y, r.width, r.height);
		level.m_level = ItemText(10, 4, 240, 32);
		level.m_timeT = ItemText(15, 36, 100, 24);
		level.m_time = ItemText(105, 36, 140, 24);
		level.m_scoreT = ItemText(15, 60, 100, 24);
		level.m_score = ItemText(105, 60, 140, 24);
		// Finished, time, coins.
		level.m_cups = new Rect[] { Item(70, 84, 24, 24), Item(118, 84, 24, 24), Item(166, 84, 24, 24) };
		level.m_cupOnItem = Make.Texture("Menu_Level_Cup_On", 24, 24);
		r = Item(95, 20, 70, 80);
		level.m_padLock = Make.Picture("Menu_Level_Padlock", r.x, r.y, r.width, r.height);

		// Rows 135 apart from the bottom; odd rows run right to left.
		int levels = GameData.LevelsByWorld;
		level.m_photos = new Vector2[levels];
		for (int l = 0; l < levels; l++)
		{
			int row = l / 2;
			bool right = (l % 2 == 1) != (row % 2 == 1);
			float x = right ? 330.0f : ItemX;
			float y = ItemY - 135.0f * row;
			level.m_photos[l] = new Vector2(ItemX - x, ItemY - y);
		}

		// Start below the first level, finish above the last, the arrow up the right edge.
		level.m_stage = new Rect(60, 905, 240, 50);
		level.m_final = new Rect(340, 180, 240, 60);
		level.m_arrow = Make.Picture("Menu_Level_Arrow", 598, 260, 36, 620);
	}
}
