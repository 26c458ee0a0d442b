/*
 * Plays an intro screen that pans and zooms a background texture through the m_points keyframes.
 * It holds on each point for m_timeWait and moves to the next over m_timeGo, then fades to black
 * and loads the current world and level. Update runs the Wait/Go/End state machine and the fade.
 * OnGUI draws the texture and starts the fade once the last point is reached, or when the start
 * button is pressed while paused. Tapping the screen toggles pause, which freezes the state timer
 * but not the fade.
 */
using UnityEngine ;


public class MB_FirstTime : MonoBehaviour
{
	public enum	MB_PointState
	{
		MB_PointState_Wait,
		MB_PointState_Go,
		MB_PointState_End
	} ;

	[System.Serializable]
	public class MB_Point
	{
		public Vector2		m_position = Vector2.zero ;
		public float		m_zoom = 1.0f ;
		public float		m_timeWait = 3.0f ;
		public float		m_timeGo = 2.0f ;
	}

	public int							m_depth ;
	
	public Font 						m_fonts01_Small ;
	public Font 						m_fonts01_Medium ;
	public GUIStyle						m_style01 ;
	public Texture2D					m_fadeBackground ;
	public MB_Menu.MB_Menu_Texture		m_background ;
	public MB_Menu_Button				m_start ;	
	public MB_Point[]					m_points ;
	public float						m_fadeSpeed ;
	
	private Vector2						m_position = Vector2.zero ;
	private	float						m_zoom = 1.0f ;
	private MB_PointState				m_state ;
	private float						m_stateTime ;
	private int							m_index ;
	private bool						m_pause ;
	private bool						m_end ;
	private bool						m_fade ;
	private float						m_fadeAlpha = 1.0f ;
	
	
	public void	Start()
	{
		// Background
		m_background.m_texture = Resources.Load( "Bitmaps/Countries/FirstTime_" + ( MB_PersistentData.m_instance.m_world + 1 ).ToString( "d2" ) ) as Texture2D ;

		// Textures & fonts
		if ( Utility_Misc.SmallScreen() == Utility_Misc.MB_ScreenSize.MB_Small )
			m_style01.font = m_fonts01_Small ;
		else if ( Utility_Misc.SmallScreen() == Utility_Misc.MB_ScreenSize.MB_Medium )
			m_style01.font = m_fonts01_Medium ;
		
		// m_points needs at least one entry; an empty array throws here.
		m_position = m_points[ 0 ].m_position ;

		MB_PersistentData.m_instance.GetEtCaetera().LoadingDialogExit() ;
		
		ResetLanguage() ;
	}
	
	public void		SetState( MB_PointState state )
	{
		m_state = state ;
		m_stateTime = 0.0f ;
	}

	public void	ResetLanguage()
	{
		string	languageFolder = string.Empty ;

		string	localisation = MB_PersistentData.m_instance.m_languages[ MB_PersistentData.m_instance.m_player.m_language ].m_language ;
		if ( localisation == "_Us" )
			localisation = "_En" ;
		// Only Russian loads its font from a language subfolder. Other languages reload a font
		// with the current font's name straight from Fonts/.
		if ( localisation == "_Ru" )
			languageFolder = "Languages/_Ru/" ;
		
		m_style01.font = Resources.Load( "Fonts/" + languageFolder + m_style01.font.name ) as Font ;
	}

	public void	Update()
	{
		if ( m_index < m_points.Length )
		{
			if ( m_pause == false )
				m_stateTime += Time.deltaTime ;

			switch ( m_state )
			{
				case	MB_PointState.MB_PointState_Wait :
				{
					m_position = m_points[ m_index ].m_position ;
					m_zoom = m_points[ m_index ].m_zoom ;

					if ( m_stateTime >= m_points[ m_index ].m_timeWait )
					{
						// The last point goes to End instead of Go, because Go reads the point at
						// m_index + 1.
						if ( m_index < ( m_points.Length - 1 ) )
							SetState( MB_PointState.MB_PointState_Go ) ;
						else
							SetState( MB_PointState.MB_PointState_End ) ;
					}
				}
				break ;
				
				case	MB_PointState.MB_PointState_Go :
				{
					// t is the elapsed share of the move, capped at 1. Example: with m_timeGo 2
					// and m_stateTime 0.5, t is 0.25, so position and zoom are a quarter of the
					// way to the next point.
					float	t = Mathf.Min( m_stateTime, m_points[ m_index ].m_timeGo ) / m_points[ m_index ].m_timeGo ;
					
					m_position = m_points[ m_index ].m_position + ( m_points[ m_index + 1 ].m_position - m_points[ m_index ].m_position ) * t ;
					m_zoom = m_points[ m_index ].m_zoom + ( m_points[ m_index + 1 ].m_zoom - m_points[ m_index ].m_zoom ) * t ;

					if ( m_stateTime >= m_points[ m_index ].m_timeGo )
					{
						// Arriving at the last point already meets OnGUI's end test, so the fade
						// starts without waiting for that point's m_timeWait.
						m_index++ ;
						SetState( MB_PointState.MB_PointState_Wait ) ;
					}
				}
				break ;
				
				case	MB_PointState.MB_PointState_End :
				{
				}
				break ;
			}
		}
		
		// Fade out at the end
		if ( m_fade == true )
		{
			m_fadeAlpha -= m_fadeSpeed * Time.deltaTime ;
			
			if ( m_fadeAlpha <= 0.0f )
			{
				m_fadeAlpha = 0.0f ;
				
				// Once alpha reaches 0 it stays there, so m_end ensures LoadLevel is called only
				// once.
				if ( m_end == false )
					MB_PersistentData.m_instance.LoadLevel( MB_PersistentData.m_instance.m_world, MB_PersistentData.m_instance.m_level ) ;

				m_end = true ;
			}
		}
	}

	public void	OnGUI()
	{
		GUI.depth = -1 ;

		//Texture
		Rect	r = new Rect( m_position.x, m_position.y, m_background.m_position.width * m_zoom, m_background.m_position.height * m_zoom ) ;
		GUI.DrawTexture( Utility_Misc.UpdateDimension( r ), m_background.m_texture ) ;
		
		if ( m_fade == true )
		{
			// The overlay alpha is 1 - m_fadeAlpha, so the screen darkens as m_fadeAlpha falls
			// from 1 toward 0 at m_fadeSpeed per second.
			GUI.color = new Color( 0.0f, 0.0f, 0.0f, ( 1.0f - m_fadeAlpha ) ) ;
			GUI.DrawTexture( Utility_Misc.UpdateDimension( Utility_Misc.m_screenRect ), m_fadeBackground ) ;
		}
		else
		{
			// End button
			if ( ( ( m_index >= ( m_points.Length - 1 ) ) || ( ( m_pause == true ) && ( m_start.GuiButton( Utility_Misc.UpdateDimension( m_start.m_position ), MB_PersistentData.m_instance.GetText( 67 ), m_start.m_style, false, m_style01, false ) == true ) ) ) )
			{
				m_fade = true ;
			}
			
			// Background pause
			if ( GUI.Button( Utility_Misc.m_screenRect, "", "" ) )
				m_pause = !m_pause ;
		}
	
		GUI.color = Color.white ;
	}
}
