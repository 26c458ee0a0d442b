/*
 * Runs the menu scene as a state machine in which each screen is its own component, and exactly
 * one screen, or one screen plus its window, is enabled at a time. Screens ask for a change
 * through SetState, which only records the wanted state and starts a black fade. Update then
 * applies the change through ChangeState once the fade's GetWay() reports false. ChangeState
 * disables every screen through Menu_ResetAll, enables the screens for the new state and runs that
 * state's setup. Start enters the state stored in the persistent data, picks fonts by screen size
 * and then reloads them for the player's language.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MB_Menu : MonoBehaviour
{
	/// <summary>
	/// MB_MenuStateNone is 0, so it is also the default of m_stateWanted and means that no change
	/// is pending.
	/// </summary>
	public enum MB_MenuState
	{
		MB_MenuStateNone	= 0,
		// ----- //
		MB_MenuStateIntro,
		MB_MenuStateMain,
		MB_MenuStateWorld,
		MB_MenuStateLevel,
		MB_MenuStateLeaderBoard,
		MB_MenuStateAchievements,
		MB_MenuStateStore,
		MB_MenuStateSettings,
		MB_MenuStateCredits
	};

	// ------------------------------------------------------------------ //
	// CLASSES
	// ------------------------------------------------------------------ //

	[System.Serializable]
	public class MB_Menu_Texture
	{
		public Texture2D m_texture;

		public Rect m_position;

		public MB_Menu_Texture					() {}
		/// <summary>
		/// Copies the texture reference and the rectangle; Rect is a struct, so the copy's position
		/// can be edited without touching the source.
		/// </summary>
		public MB_Menu_Texture					(MB_Menu_Texture val)
		{
			m_texture = val.m_texture;

			m_position = val.m_position;
		}
	}

	[System.Serializable]
	public class MB_Menu_Text
	{
		public string m_text;

		public Rect m_position;

		public MB_Menu_Text						() {}
		public MB_Menu_Text						(MB_Menu_Text val)
		{
			m_text = val.m_text;

			m_position = val.m_position;
		}
	}

	public enum MB_Menu_Button_Behaviour
	{
		MB_Menu_Button_Behaviour_Stretch
	}

	// ------------------------------------------------------------------ //
	// VARIABLES
	// ------------------------------------------------------------------ //

	public Font		m_fonts01_Small;
	/// <summary>
	/// Start assigns the Small or Medium set to the four styles by screen size; for any other size
	/// the styles keep the fonts set in the inspector.
	/// </summary>
	public Font		m_fonts02_Small;
	public Font		m_fonts03_Small;
	public Font		m_fonts04_Small;
	public Font		m_fonts01_Medium;
	public Font		m_fonts02_Medium;
	public Font		m_fonts03_Medium;
	public Font		m_fonts04_Medium;

	public GUIStyle	m_style01;
	public GUIStyle	m_style02;
	public GUIStyle	m_style03;
	public GUIStyle	m_style04;

	public Texture2D[]	m_wheels;
	/// <summary>
	/// Animation frames for the credits smoke, indexed modulo the array length, so the array must
	/// not be empty.
	/// </summary>
	public Texture2D[]	m_smokes;

	// ----- //

	private MB_MenuState		m_state			= MB_MenuState.MB_MenuStateIntro;

	/// <summary>
	/// Set by SetState and consumed and cleared by Update; a second SetState before the fade ends
	/// overwrites the first request.
	/// </summary>
	private MB_MenuState	m_stateWanted;

	/// <summary>
	/// Passed to ChangeState as val: for LeaderBoard true keeps the current data, and for Store
	/// true selects the coins tab.
	/// </summary>
	private bool			m_stateWantedBool;

	/// <summary>
	/// Seconds since the last ChangeState, reset there and advanced in Update.
	/// </summary>
	private float			m_stateTime;

	private int				m_worldIndex;

	// ------------------------------------------------------------------ //
	// FUNCTIONS
	// ------------------------------------------------------------------ //

	public void				Start								()
	{
		// Enters the stored state directly, with no fade request, so the first screen appears at
		// once.
		ChangeState(MB_PersistentData.m_instance.m_menuState, false);

		// Later loads of this scene start at Main unless something writes the field again.
		MB_PersistentData.m_instance.m_menuState = MB_MenuState.MB_MenuStateMain;

		if(Utility_Misc.SmallScreen() == Utility_Misc.MB_ScreenSize.MB_Small)
		{
			m_style01.font = m_fonts01_Small;
			m_style02.font = m_fonts02_Small;
			m_style03.font = m_fonts03_Small;
			m_style04.font = m_fonts04_Small;
		}
		else if(Utility_Misc.SmallScreen() == Utility_Misc.MB_ScreenSize.MB_Medium)
		{
			m_style01.font = m_fonts01_Medium;
			m_style02.font = m_fonts02_Medium;
			m_style03.font = m_fonts03_Medium;
			m_style04.font = m_fonts04_Medium;
		}

		MB_PersistentData.m_instance.PlaySound("Menu", false);

		// Must run after the size-based font choice, because it reloads each style's font by its
		// current font name.
		ResetLanguage();

		Resources.UnloadUnusedAssets();

		// Clears axis state so that input held during loading does not reach the first screen.
		Input.ResetInputAxes();

		MB_PersistentData.m_instance.GetEtCaetera().LoadingDialogExit();
	}

	// ----- //

	private IEnumerator						ReadXML								(string name)
	{
		// The streaming-assets path and the name are joined directly, so the name must already
		// carry any separator the path lacks; the coroutine resumes only when the download is
		// done.
		WWW www = new WWW(Utility_Misc.GetStreamingAssetPath () + name);

		yield return www;
	}
	
	// ----- //

	public MB_MenuState			GetStateWanted						()
	{
		// Returns MB_MenuStateNone while no change is pending; the intro screen reads this so it
		// does not request Main again.
		return m_stateWanted;
	}

	// ----- //

	public int				GetWorldIndex						()
	{
		return m_worldIndex;
	}

	public void				SetWorldIndex						(int index)
	{
		m_worldIndex = index;
	}

	// ----- //
	
	public void				SetState							(MB_MenuState state, bool val = false)
	{
		// Only records the request; the screen switch waits for Update, after the 0.1 black fade,
		// so the old screen stays live until then.
		m_stateWanted = state;
		m_stateWantedBool = val;

		MB_PersistentData.m_instance.GetFade().SetState(true, Color.black, 0.1f, 0.0f);
	}

	/// <summary>
	/// Switches at once without a fade and resets m_stateTime; every screen is disabled first so
	/// screens from the previous state never stay enabled.
	/// </summary>
	public void				ChangeState					(MB_MenuState state, bool val)
	{
		m_state = state;
		m_stateTime = 0.0f;

		Menu_ResetAll();

		switch(m_state)
		{
			case MB_MenuState.MB_MenuStateIntro:
			{
				// The intro alone fades from white; other states rely on the fade started by
				// SetState.
				MB_PersistentData.m_instance.GetFade().SetState (true, Color.white, 0.5f, 0.5f);

				Menu_Enable<MB_Menu_Intro>(true);
			}
			break;

			case MB_MenuState.MB_MenuStateMain:
			{
				Menu_Enable<MB_Menu_Main>(true);

				// News is fetched again every time Main is entered.
				MB_PersistentData.m_instance.GetEtCaetera().NewsGet ();
			}
			break;

			case MB_MenuState.MB_MenuStateWorld:
			{
				Menu_Enable<MB_Menu_World>(true);
			}
			break;

			case MB_MenuState.MB_MenuStateLevel:
			{
				// Menu_Enable returns the GameObject, so the component is fetched again; the
				// background is set before the level list is built.
				MB_Menu_Level m = Menu_Enable<MB_Menu_Level>(true).GetComponent<MB_Menu_Level>();

				m.SetBackground();

				m.CreateList();
			}
			break;

			case MB_MenuState.MB_MenuStateLeaderBoard:
			{
				MB_Menu_LeaderBoard m = Menu_Enable<MB_Menu_LeaderBoard>(true).GetComponent<MB_Menu_LeaderBoard>();

				// The leaderboard and achievements states each enable their window component
				// alongside the screen.
				Menu_Enable<MB_Menu_Window_LeaderBoard>(true);

				m.SetButtonState(MB_Menu_Achievements.MB_MenuAchButtonsState.MB_StateAll);

				// The Achievements screen's All tab passes true, so switching tabs keeps the
				// loaded players and page; any other entry resets the board and asks again for
				// page 0.
				if(!val)
				{
					MB_PersistentData.m_instance.GetLeaderBoard().Reset();
					MB_PersistentData.m_instance.GetLeaderBoard().GetLeaderBoardPlayers(0, true);

					m.SetPage(0);
				}
			}
			break;

			case MB_MenuState.MB_MenuStateAchievements:
			{
				Menu_Enable<MB_Menu_Achievements>(true).GetComponent<MB_Menu_Achievements>().SetButtonState(MB_Menu_Achievements.MB_MenuAchButtonsState.MB_StateAchievements);

				Menu_Enable<MB_Menu_Window_Achievements>(true);
			}
			break;

			case MB_MenuState.MB_MenuStateStore:
			{
				MB_Menu_Store m = Menu_Enable<MB_Menu_Store>(true).GetComponent<MB_Menu_Store>();

				// With val false the store keeps whatever button state it last had.
				if(val)
				{
					m.SetButtonState(MB_PersistentData.MB_ShopItemType.MB_TypeCoins);
			    }
			}
			break;
			
			case MB_MenuState.MB_MenuStateSettings:
			{
				Menu_Enable<MB_Menu_Settings>(true);
			}
			break;
			
			case MB_MenuState.MB_MenuStateCredits:
			{
				Menu_Enable<MB_Menu_Credits>(true);
			}
			break;
		}

		// Clears input again so the press that caused the switch does not act on the new screen.
		Input.ResetInputAxes();
	}

	public T				Find								<T>() where T : Component
	{
		return Utility_Misc.FindObjectOfType<T>();
	}

	/// <summary>
	/// Component has no enabled property, so each known screen type is cast to reach it; any other
	/// T is returned unchanged. The component must exist in the scene, since its gameObject is read
	/// on every path.
	/// </summary>
	public GameObject		Menu_Enable							<T>(bool val) where T : Component
	{
		T t = Find<T>();

		if(t is MB_Menu_Intro)
			(t as MB_Menu_Intro).enabled = val;
		else if(t is MB_Menu_Main)
			(t as MB_Menu_Main).enabled = val;
		else if(t is MB_Menu_World)
			(t as MB_Menu_World).enabled = val;
		else if(t is MB_Menu_Level)
			(t as MB_Menu_Level).enabled = val;
		else if(t is MB_Menu_LeaderBoard)
			(t as MB_Menu_LeaderBoard).enabled = val;
		else if(t is MB_Menu_Achievements)
			(t as MB_Menu_Achievements).enabled = val;
		else if(t is MB_Menu_Store)
			(t as MB_Menu_Store).enabled = val;
        else if(t is MB_Menu_Settings)
			(t as MB_Menu_Settings).enabled = val;
		else if(t is MB_Menu_Credits)
			(t as MB_Menu_Credits).enabled = val;
		else if(t is MB_Menu_Window_LeaderBoard)
			(t as MB_Menu_Window_LeaderBoard).enabled = val;
		else if(t is MB_Menu_Window_Achievements)
			(t as MB_Menu_Window_Achievements).enabled = val;

		return t.gameObject;
	}

	/// <summary>
	/// Every type that ChangeState enables must be listed here, or it would stay enabled after the
	/// state changes.
	/// </summary>
	public void				Menu_ResetAll						()
	{
		Menu_Enable<MB_Menu_Intro>(false);
		Menu_Enable<MB_Menu_Main>(false);
		Menu_Enable<MB_Menu_World>(false);
		Menu_Enable<MB_Menu_Level>(false);
		Menu_Enable<MB_Menu_LeaderBoard>(false);
		Menu_Enable<MB_Menu_Achievements>(false);
		Menu_Enable<MB_Menu_Store>(false);
		Menu_Enable<MB_Menu_Settings>(false);
		Menu_Enable<MB_Menu_Credits>(false);
		Menu_Enable<MB_Menu_Window_LeaderBoard>(false);
		Menu_Enable<MB_Menu_Window_Achievements>(false);
	}
	
	// ----- //

	public void				ResetLanguage						()
	{
		string languageFolder = string.Empty;
		// The player's language field indexes m_languages, so it must be a valid index.
		string localisation = MB_PersistentData.m_instance.m_languages[MB_PersistentData.m_instance.m_player.m_language].m_language;
		
		string localisationReal = localisation;

		// The "_Us" language uses the "_En" settings, while localisationReal keeps the raw value.
		if(localisation == "_Us")
			localisation = "_En";
		
		// Only Russian loads fonts from a subfolder; for example, a font named F resolves to
		// Fonts/Languages/_Ru/F, while other languages use Fonts/F, so the font names must match
		// in both places.
		if(localisation == "_Ru")
			languageFolder = "Languages/_Ru/";

		m_style01.font = Resources.Load("Fonts/" + languageFolder + m_style01.font.name) as Font;
		m_style02.font = Resources.Load("Fonts/" + languageFolder + m_style02.font.name) as Font;
		m_style03.font = Resources.Load("Fonts/" + languageFolder + m_style03.font.name) as Font;
		m_style04.font = Resources.Load("Fonts/" + languageFolder + m_style04.font.name) as Font;

		// Settings receives both the mapped code and the raw code, so it can tell _Us from _En.
		Find<MB_Menu_Settings>().ResetLanguage(localisation, localisationReal);

		Resources.UnloadUnusedAssets();
	}

	public void				Update								()
	{
		m_stateTime += Time.deltaTime;

		switch(m_state)
		{
			case MB_MenuState.MB_MenuStateIntro:
			break;
			
			case MB_MenuState.MB_MenuStateMain:
			break;
			
			case MB_MenuState.MB_MenuStateWorld:
			break;
			
			case MB_MenuState.MB_MenuStateLevel:
			break;

			case MB_MenuState.MB_MenuStateLeaderBoard:
			break;
			
			case MB_MenuState.MB_MenuStateAchievements:
			break;
			
			case MB_MenuState.MB_MenuStateStore:
			break;
			
			case MB_MenuState.MB_MenuStateSettings:
			break;
			
			case MB_MenuState.MB_MenuStateCredits:
			break;
		}
		
		// The pending state is applied only once the fade reports false for GetWay(), and the
		// request is cleared afterwards so that it runs once.
		if(m_stateWanted != MB_MenuState.MB_MenuStateNone && !MB_PersistentData.m_instance.GetFade().GetWay())
		{
			ChangeState(m_stateWanted, m_stateWantedBool);

			m_stateWanted = MB_MenuState.MB_MenuStateNone;
			m_stateWantedBool = false;
	    }
	}
}
