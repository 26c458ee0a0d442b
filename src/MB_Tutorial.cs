/*
 * Shows a full-screen tutorial panel with a title, the current level's tutorial text and a
 * Continue button. SetTutorial turns it on. OnGUI draws it only while both enable and ready are
 * set, and pressing the button hides it and then calls SetAdvertising.
 */
using UnityEngine;

public class MB_Tutorial : MonoBehaviour 
{
	public int					m_depth = 0;

	public MB_Menu_Button		m_start;
		
	public Font 				m_fonts01_Small = null;
	public Font 				m_fonts01_Medium = null;

	public GUIStyle 			m_style01;
	
	public Texture2D			m_background = null;
	public MB_Menu.MB_Menu_Texture	m_window;
	
	public Rect					m_text;
	public Rect					m_title;

	private bool 				m_enable = false;
	private bool 				m_ready = false;

	public void Start() 		//--------------------------------------------------------  Start ( )
	{
		// Small and medium screens get their own font; any other size keeps the font already set
		// on m_style01.
		if( Utility_Misc.SmallScreen() == Utility_Misc.MB_ScreenSize.MB_Small )
		{
			m_style01.font = m_fonts01_Small;
		}
		else
		if( Utility_Misc.SmallScreen() == Utility_Misc.MB_ScreenSize.MB_Medium )
		{
			m_style01.font = m_fonts01_Medium;
		}
	}

	public bool GetEnable()		//--------------------------------------------------------  GetEnable ( )
	{
		return m_enable;
	}

	public void SetTutorial(bool enable, bool ready)		//--------------------------------------------------------  SetTutorial ( )
	{
		m_enable = enable;
		m_ready = ready;		
	}
	
	/***************************OnGui***************************/

	public void OnGUI()		//--------------------------------------------------------  OnGUI ( )
	{
		if(m_enable && m_ready)
		{
			// With GUI.depth, lower values draw on top of other OnGUI scripts, so m_depth sets how
			// the panel stacks.
			GUI.depth = m_depth;
			
			GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_background);
			GUI.DrawTexture(Utility_Misc.UpdateDimension(m_window.m_position), m_window.m_texture);
		
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_title), MB_PersistentData.m_instance.GetText((int)MB_TextID.TEXT_Congratulations), m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one * 1.5f);
			// The level's m_tutorialIndex is treated as one-based here, so an index of 3 shows
			// text 2.
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_text), MB_PersistentData.m_instance.GetText(MB_PersistentData.m_instance.m_worlds[MB_PersistentData.m_instance.m_world].m_levels[MB_PersistentData.m_instance.m_level].m_tutorialIndex-1), m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);
			
			if(m_ready)
			{
				if(m_start.GuiButton(Utility_Misc.UpdateDimension(m_start.m_position), MB_PersistentData.m_instance.GetText((int)MB_TextID.TEXT_Continue), m_start.m_style, false, m_style01, false))
				{
					SetTutorial(false, false);
					
					MB_PersistentData.m_instance.SetAdvertising();
				}
			}
		}
	}
}
