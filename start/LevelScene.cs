using UnityEngine;

using WheelType = MB_Wheel.MB_WheelType;
using WheelSize = MB_Wheel.MB_WheelSize;
using WheelMove = MB_Wheel.MB_WheelMove;
using WallType = MB_Wall.MB_WallType;
using WallMove = MB_Wall.MB_WallMove;
using BonusType = MB_Bonus.MB_BonusType;

/// <summary>
/// The World_WW_LL scenes: the game, its HUD and results screen, and a level built from the world
/// and level numbers. Each level is a column of wheels 280 apart, all turning the same way, the
/// character on the top of the first. A tap when the character is near the top of its wheel (up
/// to some 25 degrees either side) jumps it into the lower side of the next wheel, which turns it
/// back up to the top in about 3.6 s. The finish is above the last wheel.
/// </summary>
public static class LevelScene
{
	// The wheels: MB_Wheel's radius is the mesh width / 2 - 35; the character rides at radius +
	// m_radiusAdd (120) and its sphere (radius > m_radiusAdd) keeps overlapping the wheel's
	// trigger. It meets the next wheel's trigger (150 from its centre) 10 above its ride's top, so
	// that a jump lands at about the angle it left (a late tap lands early on the next wheel).
	public const float WheelRadius = 100.0f;
	public const float RadiusAdd = 20.0f;
	public const float CharacterRadius = 50.0f;
	public const float StepY = 280.0f;
	public const int WheelSpeed = 50;

	// A jump rises JumpSpeed^2 / (2 Gravity) = 300.
	public const float JumpSpeed = 600.0f;
	public const float Gravity = 600.0f;

	public const float FinishAbove = 250.0f;
	public const float WaterBelow = 400.0f;
	public const float WaterHeight = 600.0f;

	// The walls: one of the level's type at the right of wheel 2, a moving one at the left of
	// wheel 3 on odd levels.
	public const float WallX = 255.0f;
	public const float WallWidth = 40.0f;
	public const float WallHeight = 300.0f;

	public static void Build(int world, int level)
	{
		// The persistent object of this scene (or of an earlier one) holds the level's data.
		MB_PersistentData data = MB_PersistentData.m_instance != null ? MB_PersistentData.m_instance : Object.FindObjectOfType(typeof(MB_PersistentData)) as MB_PersistentData;
		int stars = data.m_worlds[world].m_levels[level].m_starsNb;

		string number = (world + 1).ToString("d2");
		int wheels = WheelsCount(level);
		float ride = WheelRadius + RadiusAdd;

		// The results screen is made first: it must start (finding the HUD's styles) before
		// MB_Game.Start hides it.
		GameObject game = Make.Object("Game");
		Results(game.transform);
		MB_Game mbGame = game.AddComponent<MB_Game>();
		mbGame.m_flashTimerMax = 0.5f;

		GameObject dataObject = Make.Object("Data");
		Hud(dataObject.transform);
		Make.Object("FPSCounter", dataObject.transform).AddComponent<MB_FPSCounter>();

		float top = WheelY(wheels - 1) + FinishAbove;

		GameObject background = Make.Object("Background", null, 0.0f, top / 2.0f);
		background.transform.localScale = new Vector3(1.0f, 4.0f, 1.0f);
		background.AddComponent<Renderer>().material.mainTexture = Make.Texture("Background_" + number, 640, 960);

		GameObject finish = Make.Object("Finish", null, 0.0f, top);
		finish.AddComponent<Renderer>().material.mainTexture = Make.Texture("Finish", 640, 32);

		Character(dataObject.transform, 0.0f, WheelY(0) + ride);

		bool clockwise = (world + level) % 2 == 1;
		for (int i = 0; i < wheels; i++)
			Wheel(dataObject.transform, i, WheelTypeOf(world, level, i), clockwise, world, level);

		Wall(dataObject.transform, "Wall_01", WallTypeOf(world, level), WallX, WheelY(1), 0, WallMove.MB_WallMoveLoopBack);
		if (level % 2 == 1)
			Wall(dataObject.transform, "Wall_02", MovingWallTypeOf(world, level), -WallX, WheelY(2), level % 4 == 1 ? 2 : 3, level % 4 == 1 ? WallMove.MB_WallMoveLoopBack : WallMove.MB_WallMoveLoopContinue);

		// A star between each wheel and the next (taken landing on the next), the others out at the
		// sides (taken by a jump sideways); bonuses beside the first gaps, on the side where the
		// character rides up the next wheel, one of each type in turn.
		for (int s = 0; s < stars; s++)
		{
			int gap = s % wheels;
			float x = (s < wheels) ? 0.0f : ((s % 2 == 0) ? 150.0f : -150.0f);
			Star(dataObject.transform, s, x, WheelY(gap) + ((s < wheels) ? 200.0f : 140.0f));
		}
		for (int g = 0; g < 4 && g < wheels - 1; g++)
			Bonus(dataObject.transform, BonusTypeOf(world, level, g), clockwise ? -70.0f : 70.0f, WheelY(g) + 190.0f);

		Water(dataObject.transform, world);

		GameObject camera = Make.Object("Camera");
		camera.transform.position = new Vector3(0.0f, WheelY(0) + ride, -100.0f);
		camera.AddComponent<Camera>();
	}

	// ------------------------------------------------------------------ //
	// THE LEVELS
	// ------------------------------------------------------------------ //

	public static int WheelsCount(int level)
	{
		return 5 + level / 4;
	}

	public static float WheelY(int i)
	{
		return i * StepY;
	}

	// World 1 level 1 has standard wheels only; the other levels put one type, in turn, on their
	// odd wheels (2, 4, 6).
	public static WheelType WheelTypeOf(int world, int level, int i)
	{
		int index = world * 10 + level;
		if (index == 0 || i % 2 == 0)
			return WheelType.MB_WheelTypeStandard;
		return (WheelType)(1 + (index - 1) % 5);
	}

	public static WallType WallTypeOf(int world, int level)
	{
		return (WallType)((world * 10 + level) % 4);
	}

	public static WallType MovingWallTypeOf(int world, int level)
	{
		return (WallType)((world * 10 + level + 1) % 4);
	}

	public static BonusType BonusTypeOf(int world, int level, int gap)
	{
		return (BonusType)((gap + world * 10 + level) % 4);
	}

	// ------------------------------------------------------------------ //
	// GAME AND RESULTS
	// ------------------------------------------------------------------ //

	static AudioSource Sound(GameObject o, string clip)
	{
		AudioSource source = o.AddComponent<AudioSource>();
		source.clip = new AudioClip();
		source.clip.name = clip;
		return source;
	}

	static void Results(Transform game)
	{
		GameObject o = Make.Object("Results", game);
		MB_Game_Result r = o.AddComponent<MB_Game_Result>();
		foreach (string child in new[] { "Victory", "GameOver", "Stamp" })
			Sound(Make.Object(child, o.transform), child);

		r.m_depth = 0;
		// Reloaded by ResetLanguage from Bitmaps/Game/Result/Languages/<language>/ by these names.
		r.m_congratulations = Make.Texture("Congratulations", 480, 120);
		r.m_gameOver = Make.Texture("GameOver", 480, 120);
		r.m_stamp = Make.Picture("Stamp", 420, 570, 180, 110);
		r.m_congratulationsTitle = new Rect(80, 40, 480, 120);
		r.m_gameOverTitle = new Rect(80, 40, 480, 120);
		r.m_worldRect = new Rect(40, 170, 300, 50);
		r.m_cupOnItem = Make.Texture("Result_CupOn", 48, 48);

		r.m_aliasText = new Rect(20, 250, 160, 60);
		r.m_inputLeft = Make.Picture("Result_InputLeft", 190, 250, 16, 60);
		r.m_inputCenter = Make.Picture("Result_InputCenter", 206, 250, 230, 60);
		r.m_inputRight = Make.Picture("Result_InputRight", 436, 250, 16, 60);
		r.m_character = new Rect(470, 110, 150, 170);

		r.m_table = Make.Picture("Result_Table", 20, 330, 600, 380);
		r.m_levelComplete = new Rect(40, 340, 400, 50);
		r.m_timeText = new Rect(40, 400, 200, 50);
		r.m_time = new Rect(250, 400, 220, 50);
		r.m_goalText = new Rect(40, 460, 200, 50);
		r.m_goal = new Rect(250, 460, 220, 50);
		r.m_coinsText = new Rect(40, 520, 200, 50);
		r.m_coins = new Rect(250, 520, 220, 50);
		r.m_scoreText = new Rect(40, 580, 200, 50);
		r.m_score = new Rect(250, 580, 160, 50);
		// Finished, time, coins: beside their lines.
		r.m_cups = new Rect[] { new Rect(540, 340, 48, 48), new Rect(540, 400, 48, 48), new Rect(540, 520, 48, 48) };

		r.m_faceBook = Make.Button("Result_FaceBook", 40, 740, 100, 100);
		r.m_twitter = Make.Button("Result_Twitter", 150, 740, 100, 100);
		r.m_replay = Make.Button("Result_Replay", 300, 740, 100, 100);
		r.m_menu = Make.Button("Result_Menu", 410, 740, 100, 100);
		r.m_next = Make.Button("Result_Next", 520, 740, 100, 100);

		// Coins, then bonus, then score counted up, then the stamp.
		r.m_timers = new float[] { 1.0f, 2.0f, 3.0f, 3.5f };
		r.m_characterSpeed = 180.0f;
		r.m_characterFactor = 10.0f;
		r.m_characterTimeMax = 3.0f;

		// Slides in from above to y 10.
		r.m_achievement = Make.Picture(null, 200, 10, 240, 90);
		r.m_achievementTimerMax = 0.5f;
		r.m_achievementTimerSleep = 1.5f;

		r.m_scoreSubmitted = new Rect(120, 870, 400, 50);
		r.m_scoreSubmittedSpeed = 1.0f;

		r.m_popupBackground = Make.Picture("Result_Popup", 70, 250, 500, 460);
		r.m_popupCharacter = Make.Picture(null, 220, 280, 200, 200);
		r.m_popupTransparent = Make.Texture("Result_PopupTransparent");
		r.m_popupText = new Rect(100, 500, 440, 100);
		r.m_popupOk = Make.Button("Result_Ok", 245, 610, 150, 80);
	}

	// ------------------------------------------------------------------ //
	// HUD
	// ------------------------------------------------------------------ //

	static void Hud(Transform data)
	{
		MB_Game_Hud h = Make.Object("Hud", data).AddComponent<MB_Game_Hud>();
		h.m_depth = 0;
		h.m_style01 = Make.Style("Font01");
		h.m_style02 = Make.Style("Font02");
		h.m_fonts01_Small = h.m_fonts01_Medium = h.m_style01.font;
		h.m_fonts02_Small = h.m_fonts02_Medium = h.m_style02.font;

		// The top band: taps below it jump.
		h.m_backgroundUpLeft = Make.Picture("Hud_BackgroundUp", 0, 0, 640, 100);
		h.m_timer = new Rect(16, 20, 150, 60);
		h.m_bonuses = new Rect[] { new Rect(180, 28, 44, 44), new Rect(234, 28, 44, 44), new Rect(288, 28, 44, 44), new Rect(342, 28, 44, 44) };
		h.m_bonusEnable = Make.Button("Hud_Bonus", 400, 18, 64, 64);
		h.m_restart = Make.Button("Hud_Restart", 480, 18, 64, 64);
		h.m_pause = Make.Button("Hud_Pause", 560, 18, 64, 64);

		// The left band: the water's gauge, the finish and the character's cursor.
		h.m_backgroundLeft = Make.Picture(null, 0, 100, 48, 860);
		h.m_finish = Make.Picture("Hud_Finish", 4, 104, 40, 20);
		h.m_percentGaugeA = Make.Picture("Hud_GaugeUp", 12, 130, 24, 20);
		h.m_percentGaugeB = Make.Picture("Hud_GaugeCenter", 12, 150, 24, 620);
		h.m_percentGaugeC = Make.Picture("Hud_GaugeDown", 12, 770, 24, 20);
		h.m_percentGaugeA_Full = Make.Texture("Hud_GaugeUp_Full");
		h.m_percentGaugeB_Full = Make.Texture("Hud_GaugeCenter_Full");
		h.m_percentGaugeC_Full = Make.Texture("Hud_GaugeDown_Full");
		h.m_cursor = Make.Picture(null, 4, 0, 40, 40);
		h.m_cursor.m_texture = Make.Texture("Hud_Cursor", 40, 40);
		h.m_cursorPosY = new Vector2(750, 110);

		h.m_flashBackground = Make.Texture("Hud_Flash");

		// STAGE / GO.
		h.m_messageGo = Make.Picture("Hud_Go", 170, 380, 300, 150);
		h.m_messageRect = new Rect(60, 400, 520, 120);
		h.m_levelRect = new Rect(60, 400, 520, 120);

		// The pause panel slides down from above.
		h.m_pauseBackground = Make.Picture("Hud_PauseBackground", 0, 0, 640, 960);
		h.m_pauseTitle = new Rect(120, 160, 400, 100);
		h.m_pauseContinue = Make.Button("Hud_PauseButton", 170, 330, 300, 100);
		h.m_pauseRestart = Make.Button("Hud_PauseButton", 170, 460, 300, 100);
		h.m_pauseLevel = Make.Button("Hud_PauseButton", 170, 590, 300, 100);
		h.m_pauseMenu = Make.Button("Hud_PauseButton", 170, 720, 300, 100);
		h.m_pauseSpeed = 3000.0f;

		// The bonus window: a row a bonus, row i at m_deltay * i above row 0.
		h.m_windowBackground = Make.Picture("Hud_Window", 40, 120, 560, 740);
		h.m_windowCoinsText = new Rect(340, 140, 170, 50);
		h.m_windowCoinsIcon = Make.Picture("Hud_Coins", 520, 140, 48, 48);
		h.m_windowBuyAll = Make.Button("Hud_WindowButton", 80, 750, 220, 80);
		h.m_windowBack = Make.Button("Hud_WindowButton", 340, 750, 220, 80);
		h.m_loading = new Rect(80, 750, 220, 80);
		h.m_itemIcon = Make.Picture(null, 64, 610, 100, 100);
		h.m_itemBonusText = new Rect(64, 610, 100, 30);
		h.m_itemBonusDesc = new Rect(180, 610, 250, 100);
		h.m_itemBonusCoins = new Rect(440, 610, 80, 40);
		h.m_itemCoinsIcon = Make.Picture("Hud_Coins", 525, 610, 40, 40);
		h.m_itemBuy = new MB_Menu_Button[4];
		for (int i = 0; i < h.m_itemBuy.Length; i++)
			h.m_itemBuy[i] = Make.Button("Hud_BuyButton", 440, 660, 130, 56);
		h.m_deltay = 140.0f;
	}

	// ------------------------------------------------------------------ //
	// CHARACTER
	// ------------------------------------------------------------------ //

	static void Character(Transform data, float x, float y)
	{
		GameObject o = Make.Object("Character", data, x, y);
		o.AddComponent<Renderer>();
		MB_Character c = o.AddComponent<MB_Character>();
		c.m_gravity = Gravity;
		c.m_radiusAdd = RadiusAdd;
		c.m_jumpSpeed = JumpSpeed;
		// Added to the speed the body has when it meets the wall: above the fastest jump so that
		// it leaves the wall.
		c.m_jumpStandard = new Vector2(700.0f, 250.0f);
		c.m_jumpStuck = new Vector2(700.0f, 400.0f);
		c.m_blinkTimerMax = 2.0f;
		c.m_blinkPerSec = 0.25f;
		c.m_slideFactor = 80.0f;

		Rigidbody body = o.AddComponent<Rigidbody>();
		body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		o.AddComponent<SphereCollider>().radius = CharacterRadius;

		Make.Object("Shield_01", o.transform).AddComponent<Renderer>().enabled = false;
		GameObject shield = Make.Object("Shield_02", o.transform);
		shield.AddComponent<Renderer>().enabled = false;
		MB_Animation anim = shield.AddComponent<MB_Animation>();
		anim.m_tileX = 4;
		anim.m_fps = 4.0f;
		Sound(Make.Object("Sound_Jump", o.transform), "Jump");
		Sound(Make.Object("Sound_OnWheel", o.transform), "OnWheel");
	}

	// ------------------------------------------------------------------ //
	// WHEELS
	// ------------------------------------------------------------------ //

	static void Wheel(Transform data, int i, WheelType type, bool clockwise, int world, int level)
	{
		string name = type.ToString().Substring("MB_WheelType".Length);
		GameObject o = Make.Object("Wheel_" + (i + 1).ToString("d2"), data, 0.0f, WheelY(i));
		MB_Wheel w = o.AddComponent<MB_Wheel>();
		w.m_type = type;
		w.m_name = "Wheel_" + name;
		w.m_size = WheelSize.MB_WheelSizeNormal;
		w.m_rotationSpeed = WheelSpeed;
		w.m_clockRotation = clockwise;
		w.m_life = 1;

		o.AddComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, new Vector3(2.0f * (WheelRadius + 35.0f), 2.0f * (WheelRadius + 35.0f), 0.0f));
		o.AddComponent<SphereCollider>().isTrigger = true;
		o.AddComponent<Renderer>();
		Sound(o, w.m_name);

		bool number = false, overlay = false;
		switch (type)
		{
			case WheelType.MB_WheelTypeMobile:
				{
					// Out from the column and back, or round a flat triangle (the wheels are only
					// 10 further apart than their rides reach).
					// Wheel 2 moves away from the wall at its right.
					float dx = (i % 4 == 1) ? -50.0f : 50.0f;
					w.m_translationSpeed = 40;
					w.m_movingLoop = ((world + level) % 2 == 0) ? WheelMove.MB_WheelMoveLoopBack : WheelMove.MB_WheelMoveLoopContinue;
					Marker(o.transform, 1, 0.0f, 0.0f);
					Marker(o.transform, 2, dx, 0.0f);
					if (w.m_movingLoop == WheelMove.MB_WheelMoveLoopContinue)
						Marker(o.transform, 3, dx / 2.0f, 5.0f);
				}
				break;
			case WheelType.MB_WheelTypeIndented:
				{
					// A landing from straight below (angle 180) is refused: a jump leaning 10 to
					// 25 degrees lands outside.
					w.m_angleIndentedStart = 170;
					w.m_angleIndentedEnd = 190;
				}
				break;
			case WheelType.MB_WheelTypeFragile:
				// Its lives come from m_wheelLifeBySize by size: 1 or 2.
				w.m_size = (level % 2 == 0) ? WheelSize.MB_WheelSizeMini : WheelSize.MB_WheelSizeMicro;
				w.m_timerDisabled = 4;
				number = overlay = true;
				break;
			case WheelType.MB_WheelTypeTime:
				w.m_timerEnabled = 6;
				w.m_timerDisabled = 3;
				number = true;
				break;
			case WheelType.MB_WheelTypeMagic:
				w.m_timerEnabled = 4;
				w.m_timerDisabled = 2;
				number = overlay = true;
				break;
		}
		if (number)
		{
			GameObject n = Make.Object("Number", o.transform);
			n.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
			n.AddComponent<Renderer>().material.mainTexture = Make.Texture("Wheel_Number", 320, 32);
		}
		if (overlay)
		{
			GameObject s = Make.Object("Wheel_Surimp", o.transform);
			s.transform.localPosition = new Vector3(0.0f, 0.0f, -0.5f);
			s.AddComponent<Renderer>();
		}
	}

	// A waypoint at (dx, dy) from its object, in world units, with its line.
	static void Marker(Transform parent, int index, float dx, float dy)
	{
		GameObject m = Make.Object("Position_" + index.ToString("d2"), parent);
		m.transform.position = parent.position + new Vector3(dx, dy, 0.0f);
		m.AddComponent<LineRenderer>();
	}

	// ------------------------------------------------------------------ //
	// WALLS
	// ------------------------------------------------------------------ //

	static void Wall(Transform data, string objectName, WallType type, float x, float y, int markers, WallMove move)
	{
		GameObject o = Make.Object(objectName, data, x, y);
		o.transform.localScale = new Vector3(WallWidth, WallHeight, 1.0f);
		MB_Wall w = o.AddComponent<MB_Wall>();
		w.m_type = type;
		w.m_name = "Wall_" + type.ToString().Substring("MB_WallType".Length);
		w.m_repeatY = true;
		// A magic wall holds the character this long.
		w.m_timerDisabled = 1;
		w.m_movingLoop = move;
		w.m_translationSpeed = 60;

		o.AddComponent<Renderer>();
		o.AddComponent<BoxCollider>();
		o.AddComponent<FixedJoint>();
		Sound(o, w.m_name);

		foreach (string side in new[] { "Side_Left", "Side_Right", "Side_Up", "Side_Down" })
			Make.Object(side, o.transform).AddComponent<Renderer>();

		// Up and down, or round a triangle, from its first marker where it starts.
		if (markers > 0)
		{
			o.transform.position = new Vector3(x, y - 120.0f, 0.0f);
			Marker(o.transform, 1, 0.0f, 0.0f);
			Marker(o.transform, 2, 0.0f, 240.0f);
			if (markers > 2)
				Marker(o.transform, 3, (x > 0.0f) ? 60.0f : -60.0f, 120.0f);
		}
	}

	// ------------------------------------------------------------------ //
	// STARS, BONUSES, WATER
	// ------------------------------------------------------------------ //

	static void Star(Transform data, int index, float x, float y)
	{
		GameObject o = Make.Object("Star_" + (index + 1).ToString("d2"), data, x, y);
		o.AddComponent<Renderer>().material.mainTexture = Make.Texture("Coin_Anim", 512, 32);
		o.AddComponent<MB_Star>();
		o.AddComponent<MB_Animation>().m_tileX = 16;
		SphereCollider c = o.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = 20.0f;
		Sound(o, "Star");
	}

	static void Bonus(Transform data, BonusType type, float x, float y)
	{
		string name = "Bonus_" + type.ToString().Substring("MB_BonusType".Length);
		GameObject o = Make.Object(name, data, x, y);
		o.AddComponent<Renderer>().material.mainTexture = Make.Texture(name, 64, 64);
		MB_Bonus b = o.AddComponent<MB_Bonus>();
		b.m_type = type;
		// The ad bonus keeps the banner closed for a while.
		b.m_timeMax = (type == BonusType.MB_BonusTypePub) ? 30.0f : 5.0f;
		b.m_jumpFactor = 1.5f;
		b.m_anim01 = Make.Texture(name + "_Anim01", 64, 64);
		b.m_anim02 = Make.Texture(name + "_Anim02", 256, 64);
		SphereCollider c = o.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = 25.0f;
		Sound(o, name);
	}

	static void Water(Transform data, int world)
	{
		// Its top (the collider's) starts WaterBelow under the first wheel.
		GameObject o = Make.Object("Water", data, 0.0f, WheelY(0) - WaterBelow - WaterHeight / 2.0f);
		o.AddComponent<Renderer>().material.mainTexture = Make.Texture("Water", 640, 600);
		MB_Water w = o.AddComponent<MB_Water>();
		w.m_timerWait = 2;
		// Slower than the climb (a wheel, 280 high, in some 3.6 s).
		w.m_speedStart = 30 + 2 * world;
		w.m_speedEnd = 60 + 3 * world;
		w.m_timerAccel = 10;
		// From the water's centre: 300 above its top.
		w.m_slowY = (int)(WaterHeight / 2.0f) + 300;
		BoxCollider box = o.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// Wide enough to meet any throw: under 2000 a second sideways, for under 5 s down from the finish.
		box.size = new Vector3(20000.0f, WaterHeight, 100.0f);
		Sound(o, "Water");

		for (int i = 0; i < 5; i++)
		{
			GameObject bubble = Make.Object("Bubble_" + (i + 1).ToString("d2"), o.transform, 0.0f, -WaterHeight / 2.0f + 40.0f);
			bubble.AddComponent<Renderer>().material.mainTexture = Make.Texture("Water_Bubble", 16, 16);
			MB_WaterBubble b = bubble.AddComponent<MB_WaterBubble>();
			b.m_speedMax = 120;
			b.m_positionYMax = (int)(WaterHeight / 2.0f) - 20;
			b.m_timerWaitMax = 3;
		}
	}
}
