/*
 * Draws the achievements screen through OnGUI while MB_Menu keeps it enabled: background, window,
 * two tab toggles, an optional Game Center button and a back button. MB_Menu.ChangeState sets
 * which tab is active through SetButtonState, and the tabs switch screens by asking MB_Menu for a
 * new state, not by changing content here. The leaderboard screen also takes this enum, so both
 * screens share one tab bar.
 */
using UnityEngine;

public class MB_Menu_Achievements : MonoBehaviour
{
	public enum MB_MenuAchButtonsState
	{
		MB_StateAll,
		MB_StateAchievements
	};

	/// <summary>
	/// Written to GUI.depth each frame; lower values are drawn over higher ones.
	/// </summary>
	public int					m_depth;

	public GUIStyle				m_style01;

	public Texture2D			m_background;

	public MB_Menu_Button		m_back;

	public MB_Menu.MB_Menu_Texture m_window;
	public MB_Menu.MB_Menu_Texture m_backCoin;

	public Texture2D			m_allTextureOn;
	public Texture2D			m_allTextureOff;

	public Texture2D			m_achTextureOn;
	public Texture2D			m_achTextureOff;

	public Rect					m_buttonAll;
	public Rect					m_buttonAchievements;

	public MB_Menu_Button		m_gameCenter;

	private MB_Menu						m_menu;
	private MB_Menu_Achievements.MB_MenuAchButtonsState m_buttonsState;

	// ------------------------------------------------------------------ //
	// FUNCTIONS
	// ------------------------------------------------------------------ //

	public void					Start									()
	{
		// Requires a GameObject named Menu that carries MB_Menu.
		m_menu = GameObject.Find("Menu").GetComponent<MB_Menu>();
	}

	public void					SetButtonState							(MB_Menu_Achievements.MB_MenuAchButtonsState val)
	{
		m_buttonsState = val;
	}
	
	public void					OnGUI									()
	{
		GUI.depth = m_depth;

		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_background);

		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_window.m_position), m_window.m_texture);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backCoin.m_position), m_backCoin.m_texture);

		// Both toggles share m_style01, so its background is set again before each toggle to show
		// that tab's on or off image.
		m_style01.normal.background = m_buttonsState == MB_Menu_Achievements.MB_MenuAchButtonsState.MB_StateAll ? m_allTextureOn : m_allTextureOff;
		
		// Copied each frame so a font reloaded by MB_Menu.ResetLanguage shows up here.
		m_style01.font = m_menu.m_style01.font;
		bool val = GUI.Toggle(Utility_Misc.UpdateDimension(m_buttonAll), m_buttonsState == MB_Menu_Achievements.MB_MenuAchButtonsState.MB_StateAll, string.Empty + MB_PersistentData.m_instance.GetText(33), m_style01);
		
		// Acts only when the toggle turns on for a tab that is not active; clicking the active tab
		// changes nothing.
		if(val && m_buttonsState != MB_Menu_Achievements.MB_MenuAchButtonsState.MB_StateAll)
		{
			MB_PersistentData.m_instance.GetFade().SetState(true, Color.black, 0.0f, 0.0f);
			
			// Passing true makes ChangeState keep the current leaderboard data and page.
			m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateLeaderBoard, true);
		}
		
		m_style01.normal.background = m_buttonsState == MB_Menu_Achievements.MB_MenuAchButtonsState.MB_StateAchievements ? m_achTextureOn : m_achTextureOff;
		
		m_style01.font = m_menu.m_style01.font;

		val = GUI.Toggle(Utility_Misc.UpdateDimension(m_buttonAchievements), m_buttonsState == MB_Menu_Achievements.MB_MenuAchButtonsState.MB_StateAchievements, string.Empty + MB_PersistentData.m_instance.GetText(43), m_style01);
		
		if(val && m_buttonsState != MB_Menu_Achievements.MB_MenuAchButtonsState.MB_StateAchievements)
		{
			m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateAchievements, false);
		}
		
		// Short-circuit evaluation means the Game Center button is neither drawn nor clicked when
		// achievements are disabled.
		if(MB_PersistentData.m_instance.GetGameCenter().IsAchievementEnable() && m_gameCenter.GuiButton(Utility_Misc.UpdateDimension(m_gameCenter.m_position), string.Empty, m_gameCenter.m_style, false))
		{
			MB_PersistentData.m_instance.GetGameCenter().ShowAchievements();
		}

		// GuiButton returns true only when its click animation ends, so the return to Main comes a
		// little after the tap.
		if(m_back.GuiButton(Utility_Misc.UpdateDimension(m_back.m_position), string.Empty, m_back.m_style, false))
		{
			m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateMain, false);
		}

		MB_PersistentData.m_instance.GetGameCenter().OnGUIDisplay(false);
	}
}
