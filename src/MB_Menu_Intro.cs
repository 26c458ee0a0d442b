/*
 * Shows the intro logo over a background; a tap anywhere, or 4 seconds on screen, fades to white,
 * asks MB_Menu for the main menu and calls AskForReview.
 */
using UnityEngine;

public class MB_Menu_Intro : MonoBehaviour
{
	public int					m_depth;

	public Texture2D			m_background;

	public MB_Menu.MB_Menu_Texture m_logo;

	private MB_Menu				m_menu;
	
	private float				m_timer;

	// ------------------------------------------------------------------ //
	// FUNCTIONS
	// ------------------------------------------------------------------ //
	
	public void					Start									()
	{
		m_menu = GameObject.Find("Menu").GetComponent<MB_Menu>();
	}

	public void					Update									()
	{
		m_timer += Time.deltaTime;
	}

	public void					OnGUI									()
	{
		GUI.depth = m_depth;

		// ----- //

		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_background);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_logo.m_position), m_logo.m_texture);

		// ----- //
		
		if(GUI.Button(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), string.Empty, m_menu.m_style01) || (m_timer >= 4.0f && m_menu.GetStateWanted() == MB_Menu.MB_MenuState.MB_MenuStateNone))
		{
			MB_PersistentData.m_instance.GetFade().SetState(true, Color.white, 0.5f, 0.0f);

			m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateMain, false);

			MB_PersistentData.m_instance.GetEtCaetera().AskForReview();
		}
	}
}
