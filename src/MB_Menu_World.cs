/*
 * Runs the world-selection screen: a horizontal strip of world photos that the player swipes
 * through and that snaps to whole worlds, with a rotating cursor, a buy button and a popup for
 * locked worlds. Update turns touch drags inside m_photoWindow into m_scrollOffset, measured in
 * worlds. When the strip comes to rest, it writes that world index to the MB_Menu found in Start.
 * OnGUI reads the same offset to place photos and cursor, and offers the go-to-levels button only
 * once the offset equals that index. The popup flag stops scrolling in Update and disables the
 * screen's other buttons in OnGUI.
 */
using UnityEngine;

public class MB_Menu_World : MonoBehaviour
{
	
	// Depth of the menu
	public int m_depth;
	
	// Textures
	public Texture2D m_background;
	/// <summary>
	/// Animation frames for the buy button's background, cycled at m_buyAllWorldsFps frames per
	/// second.
	/// </summary>
	public Texture2D[] m_buyAllWorlds;
  public Texture2D m_photoAllStar;
  public Texture2D m_photoOneStar;
	public MB_Menu.MB_Menu_Texture m_loading;

	// Buttons
	public MB_Menu_Button m_back;
	public MB_Menu_Button m_buyWorld;
	public MB_Menu_Button m_gotoLevels;

	// Specific menu rect
	public MB_Menu.MB_Menu_Texture[] m_photoBackgrounds;
  /// <summary>
  /// These arrays, m_photoBackgrounds and m_photoNames are indexed by world up to and including
  /// m_worlds.Length, so each needs one more entry than there are worlds.
  /// </summary>
  public MB_Menu.MB_Menu_Texture[] m_photoPlanks;
	public MB_Menu.MB_Menu_Texture[] m_photoNames;
	public MB_Menu.MB_Menu_Texture m_photoLocked;
	public MB_Menu.MB_Menu_Texture m_photoLock;

	public MB_Menu.MB_Menu_Texture m_backCoin;
	public MB_Menu.MB_Menu_Texture m_star;
	public MB_Menu.MB_Menu_Texture m_light;


	
	public Rect m_photoComplete;
	public Rect m_photoStarsToUnlock;
	public Rect m_photoWindow;
	public Rect m_photoCupScoreRect;
	public Rect m_photoCupScoreRectCups;
	public MB_Menu.MB_Menu_Text m_photoScoreT;
	public MB_Menu.MB_Menu_Text m_photoScore;
	
	public MB_Menu.MB_Menu_Texture m_cursorBackground;
	public MB_Menu.MB_Menu_Texture m_cursorIcon;
	/// <summary>
	/// Distance along x that the cursor icon moves for each world scrolled.
	/// </summary>
	public float m_cursorDecalX;

	// Popup
	public MB_Menu.MB_Menu_Texture m_popupBackground;
	public Rect m_popupStar;
	public Texture2D m_popupTransparent;
	public Rect m_popupText;
	public MB_Menu_Button m_popupOk;
	public MB_Menu_Button m_popupBuyWorld;
  public Rect m_popupText01;
  public Rect m_popupText02;
  public Rect m_popupText03;

	// Scroll
	public float m_scrollSpeedPhoto = 0.03f;
	
	public float m_buyAllWorldsFps;

  public float m_photoDeltaX;

  // Current menu
  MB_Menu m_menu;
  /// <summary>
  /// Width of one world slot, m_screenRect width plus m_photoDeltaX; turns m_scrollOffset into an x
  /// shift.
  /// </summary>
  float m_scrollOffsetUnit;
  /// <summary>
  /// Scroll position in worlds, from 0 to m_worlds.Length; whole numbers mean the strip rests on a
  /// slot.
  /// </summary>
  float m_scrollOffset;
  /// <summary>
  /// Time the current touch has stayed in the photo window; reset to 0 whenever no finger is down.
  /// </summary>
  float m_movetimer;
	
	/// <summary>
	/// While true, the popup is shown, Update does nothing and the screen's other buttons are
	/// disabled.
	/// </summary>
	bool m_popupEnabled;

    public void Start()
    {
        // Needs a GameObject named Menu that has an MB_Menu component. The saved world is applied
        // only if it is a valid index, and the strip starts on the menu's current world.
        m_menu = GameObject.Find("Menu").GetComponent<MB_Menu>();
        if (MB_PersistentData.m_instance.m_world < MB_PersistentData.m_instance.m_worlds.Length)
            m_menu.SetWorldIndex(MB_PersistentData.m_instance.m_world);

        m_scrollOffsetUnit = Utility_Misc.m_screenRect.width + m_photoDeltaX;
        m_scrollOffset = m_menu.GetWorldIndex();

        // The inspector speed is scaled once here, so the speed actually used is 1.8 times the
        // value set on the component.
        m_scrollSpeedPhoto *= 1.8f;

        // A popup requested through m_popupWorld is shown once, because the request is cleared as
        // soon as it is read.
        m_popupEnabled = MB_PersistentData.m_instance.m_popupWorld;
        MB_PersistentData.m_instance.m_popupWorld = false;
    }
	
	/// <summary>
	/// Returns true while the current touch is at most 0.3 seconds old, so a quick tap can press
	/// the go-to-levels button but a longer drag cannot.
	/// </summary>
	public bool ButtonClicked()
	{
		if(m_movetimer > 0.3f)
		{
			return false;
		}
		return true;
	}
	
	public void Update()
	{
		bool hit = false;
		Rect position;
		// One past the last world index, so the strip can scroll onto the extra slot after the
		// final world.
		float offsetMax = MB_PersistentData.m_instance.m_worlds.Length;
		
		// Check popup
		if(m_popupEnabled)
		{
			return;
		}
		
		if(Input.touchCount == 0)
		{
			m_movetimer = 0;
		}

		// Touch positions count y from the bottom and GUI rects from the top, hence the flip
		// before the hit test.
		hit = ((Input.touchCount > 0) && (Utility_Misc.UpdateDimension(m_photoWindow)).Contains(new Vector2(Input.touches[0].position.x, Screen.height - Input.touches[0].position.y)));

        // Management of windows scrolling
        if (Input.touchCount > 0 && hit)
        {
            m_movetimer += Time.deltaTime;
			// A swipe to the left gives a negative delta, which raises the offset and moves toward
			// the next world; the offset is then clamped to 0..offsetMax.
			if (Input.GetTouch(0).phase == TouchPhase.Moved) 
			{
				position = m_photoWindow;
                position.x = Input.GetTouch(0).deltaPosition.x;
				position = Utility_Misc.GetDimensionInv(position);
                m_scrollOffset -= position.x * m_scrollSpeedPhoto;
				if(m_scrollOffset < 0f)    m_scrollOffset = 0f;
				if(m_scrollOffset > offsetMax) m_scrollOffset = offsetMax;
			}
        }
        else
        {
			int scrollCor = Mathf.RoundToInt(m_scrollOffset);
			bool set = false;
			// After release, the offset moves a third of the way to the nearest whole world each
			// frame and jumps there once it is within 0.1. Example: 1.6 becomes 1.733, 1.822,
			// 1.882, 1.921, then 2 on the fifth frame.
			if(Mathf.Abs(scrollCor - m_scrollOffset) > 0.1f)
			{
				m_scrollOffset += (scrollCor - m_scrollOffset) * 1f/3f;
			}
			else
			{
				m_scrollOffset = scrollCor;
			}
			if(m_scrollOffset == scrollCor)	set = true;
			if(m_scrollOffset < 0f)    m_scrollOffset = 0f;
			if(m_scrollOffset > offsetMax) m_scrollOffset = offsetMax;
			scrollCor = (int)m_scrollOffset;
            // The menu's world index changes only when the offset lies exactly on a whole world,
            // so worlds passed while easing are not selected.
            if (m_menu.GetWorldIndex() != scrollCor && set)
                m_menu.SetWorldIndex(scrollCor);
        }
	}

  /// <summary>
  /// A positive price is paid in coins, and the store opens if the player has too few; a bought
  /// world is unlocked along with its first level and saved. A negative price maps to store product
  /// -price-1, so -1 is product 0 and -3 is product 2. A price of 0 does nothing.
  /// </summary>
  public void PurchaseWorld(int world)
  {
    if (MB_PersistentData.m_instance.m_worlds[world].m_price > 0)
    {
        if (MB_PersistentData.m_instance.m_player.m_coins < MB_PersistentData.m_instance.m_worlds[world].m_price)
        {
            m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateStore, true);
        }
        else
        {
            MB_PersistentData.m_instance.m_player.m_coins -= MB_PersistentData.m_instance.m_worlds[world].m_price;
            MB_PersistentData.m_instance.m_worlds[world].m_locked = false;
            MB_PersistentData.m_instance.m_worlds[world].m_levels[0].m_locked = false;
            MB_PersistentData.m_instance.SavePrefs(false);
        }
    }
    else if (MB_PersistentData.m_instance.m_worlds[world].m_price < 0)
    {
        MB_PersistentData.m_instance.GetStoreKit().MakePaiement(-MB_PersistentData.m_instance.m_worlds[world].m_price - 1);
    }
  }
	
	public void			OnGUIPopup()
	{
    // m_style01 is shared, so its word wrap setting is saved here and restored around the wrapped
    // number.
    bool wordWrap;
    wordWrap = m_menu.m_style01.wordWrap;
    GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_popupTransparent);
    GUI.DrawTexture(Utility_Misc.UpdateDimension(m_popupBackground.m_position), m_popupBackground.m_texture);
    Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_popupText01), MB_PersistentData.m_instance.GetText(58), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one * 1.3f);
    Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_popupText02), MB_PersistentData.m_instance.GetText(59), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one * 1.3f);
    Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_popupText03), MB_PersistentData.m_instance.GetText(60), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one * 1.3f);
    m_menu.m_style01.wordWrap = true;
    // The number shown is m_cupsToUnlock of the world before the current one, as on the locked
    // photo in OnGUIPhoto.
    Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_popupText), "" + MB_PersistentData.m_instance.m_worlds[m_menu.GetWorldIndex()-1].m_cupsToUnlock, m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);
    m_menu.m_style01.wordWrap = wordWrap;
    GUI.DrawTexture(Utility_Misc.UpdateDimension(m_popupStar), m_photoOneStar);
    if (m_popupOk.GuiButton(Utility_Misc.UpdateDimension(m_popupOk.m_position), "" + MB_PersistentData.m_instance.GetText(40), m_popupOk.m_style, false, m_menu.m_style01, false))
    {
		m_popupEnabled = false;
	}
	if (m_popupBuyWorld.GuiButton(Utility_Misc.UpdateDimension(m_popupBuyWorld.m_position), "" + MB_PersistentData.m_instance.GetText(50), m_popupBuyWorld.m_style, false, m_menu.m_style01, false))
	{
		// Either button closes the popup; the buy button first purchases the current world.
		PurchaseWorld(m_menu.GetWorldIndex());
		m_popupEnabled = false;
	}
    	
  }
	
	/// <summary>
	/// Draws the slot for one world at the x given by position. A world equal to m_worlds.Length is
	/// the extra slot past the last world, with no cups and never locked. The first pass draws only
	/// the plank, so all planks end up beneath every photo.
	/// </summary>
	public void OnGUIPhoto(Rect position, int world, bool firstPass)
	{
    
    int complete = 0;
    int total = 0;
		bool locked = false;

    if (world < MB_PersistentData.m_instance.m_worlds.Length)
    {
      complete = MB_PersistentData.m_instance.WorldGetglobalCups(world);
      total = MB_PersistentData.m_instance.WorldGetglobalCupsMax(world);
			// A world that is locked but has price 0 is drawn as a normal photo, without the lock.
			locked = MB_PersistentData.m_instance.IsWorldLocked(world) && (MB_PersistentData.m_instance.m_worlds[world].m_price != 0);
    }

    if (firstPass)
    {
      Rect positionPlank = m_photoPlanks[world].m_position;
      if (world == 0)
      {
        positionPlank.width += m_photoDeltaX;
      }
      GUI.DrawTexture(Utility_Misc.UpdateDimension(positionPlank, position), m_photoPlanks[world].m_texture);
      return;
    }
		if (locked)
		{
			GUI.DrawTexture(Utility_Misc.UpdateDimension(m_photoLocked.m_position, position), m_photoLocked.m_texture);
			// A locked photo shows the cups needed, read from the previous world's m_cupsToUnlock.
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_photoStarsToUnlock, position), "" + MB_PersistentData.m_instance.m_worlds[world-1].m_cupsToUnlock, m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleRight, Vector3.one*1.1f);
		}
		else if (world < MB_PersistentData.m_instance.m_worlds.Length)
		{
			GUI.DrawTexture(Utility_Misc.UpdateDimension(m_photoBackgrounds[world].m_position, position), m_photoBackgrounds[world].m_texture);
		}
		else
		{
      m_menu.m_style01.wordWrap = true;
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_photoBackgrounds[world].m_position, position), MB_PersistentData.m_instance.GetText(62), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one*1.3f);
      m_menu.m_style01.wordWrap = false;
		}
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_photoNames[world].m_position, position), m_photoNames[world].m_texture);
				
    

		if (locked)
		{
			GUI.DrawTexture(Utility_Misc.UpdateDimension(m_photoLock.m_position, position), m_photoLock.m_texture);
		}
    else
    {
      if (world < MB_PersistentData.m_instance.m_worlds.Length)
      {
        // Full stars appear when every cup of the world is won; otherwise a single star appears
        // once IsGetCupWorldFinished reports the world finished.
        if (complete >= total)
          GUI.DrawTexture(Utility_Misc.UpdateDimension(m_photoComplete, position), m_photoAllStar);
        else if (MB_PersistentData.m_instance.IsGetCupWorldFinished(world))
          GUI.DrawTexture(Utility_Misc.UpdateDimension(m_photoComplete, position), m_photoOneStar);
      }
    }

	}
	
	public void OnGUI()
	{
		Rect position = new Rect(0,0,0,0);
		Rect decal    = new Rect(0,0,0,0);
		float   offsetCoin = 0;
		
		GUI.depth = m_depth;
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_background);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backCoin.m_position), m_backCoin.m_texture);
		
    // cursor
    decal = m_cursorBackground.m_position;
    // Past the last world, the cursor background and icon slide left with the photos: with 4
    // worlds and offset 3.5, offsetCoin is 0.5 * m_scrollOffsetUnit.
    if (m_scrollOffset >= MB_PersistentData.m_instance.m_worlds.Length - 1)
    {
      offsetCoin = (m_scrollOffset - (MB_PersistentData.m_instance.m_worlds.Length - 1)) * m_scrollOffsetUnit;
    }
    decal.x -= offsetCoin;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(decal), m_cursorBackground.m_texture);
    decal = m_cursorIcon.m_position;

		// The icon moves m_cursorDecalX per world up to the last world, and it turns a full 360
		// degrees per world scrolled.
		decal.x += Mathf.Min(m_scrollOffset, MB_PersistentData.m_instance.m_worlds.Length - 1) * m_cursorDecalX;
    decal.x -= offsetCoin;
    
    Utility_Misc.DrawTextureRotation(decal, new Rect(0, 0, 0, 0), m_scrollOffset * 360, m_cursorIcon.m_texture);
    

    
    GUI.DrawTexture(Utility_Misc.UpdateDimension(m_star.m_position), m_star.m_texture);
    Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_photoScoreT.m_position), MB_PersistentData.m_instance.GetText(3), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleLeft, Vector3.one*1.1f);
    Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_photoScore.m_position), "" + MB_PersistentData.m_instance.WorldGetglobalCupsAll(), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleRight, Vector3.one*1.1f);
    
    // Everything drawn until GUI.enabled is reset is inactive while the popup is open; the popup
    // is drawn after the reset so its own buttons still respond.
    GUI.enabled = !m_popupEnabled;
    
		// Photo first 

		for(int firstPass = 0; firstPass < 2; firstPass++)
		{
			// Each photo starts one unit right of the previous, shifted by the scroll, so the
			// current world sits at x 0.
			position.x = -m_scrollOffset * m_scrollOffsetUnit;
			// Covers m_worlds.Length + 1 slots, including the extra one; the outer pass loop draws
			// all planks before any photo, so no photo sits under a later slot's plank.
			for(int i = 0; i < MB_PersistentData.m_instance.m_worlds.Length+1; i++)
			{
				OnGUIPhoto(position, i, firstPass == 0);
				position.x += m_scrollOffsetUnit;
			}
		}
		
		// The button is offered only when the strip rests exactly on the selected world, that
		// world is a real one and the touch is short.
		if(m_scrollOffset == m_menu.GetWorldIndex())
		{
			if(m_menu.GetWorldIndex() < MB_PersistentData.m_instance.m_worlds.Length)
			{
				if(ButtonClicked())
				{
					if (m_gotoLevels.GuiButton(Utility_Misc.UpdateDimension(m_gotoLevels.m_position), string.Empty, m_gotoLevels.m_style))
					{
						// A locked world opens the popup instead of the level screen.
						if (MB_PersistentData.m_instance.IsWorldLocked(m_menu.GetWorldIndex()))
						{
							m_popupEnabled = true;
						}
						else
						{
							MB_PersistentData.m_instance.m_world = m_menu.GetWorldIndex();
							m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateLevel,false);
						}
					}
				}
			}
		}
		
      GUI.DrawTexture(Utility_Misc.UpdateDimension(m_light.m_position), m_light.m_texture);
		int world = m_menu.GetWorldIndex();
		if (!MB_PersistentData.m_instance.GetStoreKit().IsBuying())
		{
			if (world < MB_PersistentData.m_instance.m_worlds.Length)
			{
				GUIStyleState style = m_buyWorld.m_style.normal;
				// The frame is (int)(Time.time * fps) modulo the frame count: at 10 fps and 2.35
				// seconds that is 23, which with 8 frames picks frame 7. GUIStyleState is a
				// reference type, so setting style.background changes m_buyWorld's normal state.
				Texture2D background = m_buyAllWorlds[(int)(Time.time * m_buyAllWorldsFps) % m_buyAllWorlds.Length];
				m_buyWorld.m_style.active.background = background;
				style.background = background;
				// Because of the &&, the buy button is only drawn and checked for a locked world.
				if (MB_PersistentData.m_instance.m_worlds[world].m_locked && m_buyWorld.GuiButton(Utility_Misc.UpdateDimension(m_buyWorld.m_position), MB_PersistentData.m_instance.GetText(61), m_buyWorld.m_style, false, m_menu.m_style01, false))
				{
					PurchaseWorld(world);
				}
			}
		}
		else
		{
		  // While a store purchase is in progress, the loading texture replaces the buy button.
		  GUI.DrawTexture(Utility_Misc.UpdateDimension(m_loading.m_position), m_loading.m_texture);
		}
		if(m_back.GuiButton(Utility_Misc.UpdateDimension(m_back.m_position), string.Empty, m_back.m_style))
		{
			m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateMain,false);
		}
		
		GUI.enabled = true;

		if(m_popupEnabled)
		{
			OnGUIPopup();
		}
	}
	
}
