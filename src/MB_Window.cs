/*
 * Base for scrollable item lists. Update turns a vertical drag of the first touch inside m_window
 * into m_scrollOffset, keeps it between 0 and the negative bound from GetItemsHeightScroll, and
 * keeps scrolling with a decaying speed after release. List height is m_itemsNb times the
 * background item height plus m_deltaY; subclasses set the count. DrawScroll places a thumb along
 * the bar in proportion to the offset, and ButtonClicked separates short touches from drags.
 */
using System ;

using UnityEngine ;


public class MB_Window : MonoBehaviour
{
	public float	m_scrollSpeed = 1.0f ;

	public int							m_depth ;
	public Rect							m_window ;
	public Rect							m_windowScrolling ;
	public float						m_deltaY ;
	public MB_Menu.MB_Menu_Texture		m_backgroundItem ;
	public MB_Menu.MB_Menu_Texture		m_scrollBack ;
	public MB_Menu.MB_Menu_Texture		m_scrollIcon ;

	protected MB_Menu					m_menu = null ;
	protected float						m_scrollOffset ;
	protected int						m_itemsNb ;
	protected float						m_scrollAccel ;

	private float						m_movetimer ;
	

	public virtual void	Start()
	{
		m_menu = GameObject.Find( "Menu" ).GetComponent<MB_Menu>() ;
		// The inspector speed is scaled by 2.5 at start.
		m_scrollSpeed *= 2.5f ;
	}
	
	public virtual float GetItemHeight()
	{
		return ( ( m_itemsNb > 0 ) ? ( m_backgroundItem.m_position.height + m_deltaY ) : 0.0f ) ;
	}
	
	public virtual float GetItemsHeight()
	{
		return ( ( m_itemsNb > 0 ) ? ( m_itemsNb * ( m_backgroundItem.m_position.height + m_deltaY ) ) : 0.0f ) ;
	}
	
	public virtual float GetItemsHeightScroll()
	{
		float	yMin = GetItemsHeight() ;
		
		if ( yMin < m_windowScrolling.height )
			yMin = 0.0f ;
		else
			yMin = m_windowScrolling.height - yMin - m_deltaY ;
		
		return ( yMin ) ;
	}
	
	public bool	ButtonClicked()
	{
		// A touch counts as a click while it has been held inside the window for at most 0.3 s;
		// the timer resets whenever there is no touch.
		if ( m_movetimer <= 0.3f )
			return ( true ) ;
		else
			return ( false ) ;
	}

	public virtual void	Update()
	{
		Rect	posTouch = Utility_Misc.m_screenRect ;

		float	yMin = GetItemsHeightScroll() ;

		if ( Input.touchCount == 0 )
			m_movetimer = 0.0f ;
		
		if ( Input.touchCount > 0 )
		{
			Rect	window = Utility_Misc.UpdateDimension( m_window ) ;
			
			// Touch y counts up from the bottom of the screen, but GUI rects count down from the
			// top, so y is flipped first.
			if ( window.Contains( new Vector2( Input.touches[ 0 ].position.x, Screen.height - Input.touches[ 0 ].position.y ) ) == true )
			{		
				m_movetimer += Time.deltaTime ;
				
				if ( Input.GetTouch( 0 ).phase == TouchPhase.Moved )
				{
					posTouch.y = Input.GetTouch( 0 ).deltaPosition.y ;
					posTouch = Utility_Misc.GetDimensionInv( posTouch ) ;
					
					m_scrollAccel = posTouch.y * m_scrollSpeed ;
					m_scrollOffset -= m_scrollAccel ;

					if ( m_scrollOffset > 0.0f )
						m_scrollOffset = 0.0f ;

					if ( m_scrollOffset < yMin )
						m_scrollOffset = yMin ;
				}
				
				// While a touch is inside the window, the inertia step below is skipped, so the
				// list follows only the drag.
				return ;
			}
		}

		m_scrollOffset -= m_scrollAccel ;
		// After release, the speed is multiplied by 0.7 each frame and set to 0 below 0.01.
		m_scrollAccel *= 0.7f ;
		
		if ( Mathf.Abs( m_scrollAccel ) < 0.01f )
			m_scrollAccel = 0.0f ;
		
		if ( m_scrollOffset > 0.0f )
			m_scrollOffset = 0.0f ;
		
		if ( m_scrollOffset < yMin )
			m_scrollOffset = yMin ;
	}

	public virtual void	CreateList()
	{
	}

	public void DrawScroll()
	{
		float	yMin = GetItemsHeight() - m_windowScrolling.height ;
		
		if ( yMin >= 0 )
		{
			GUI.DrawTexture( Utility_Misc.UpdateDimension( m_scrollBack.m_position ), m_scrollBack.m_texture ) ;
			
			m_scrollIcon.m_position.x = m_scrollBack.m_position.x + ( ( ( m_scrollBack.m_position.width - m_scrollIcon.m_position.width ) / 2 ) ) ;
			m_scrollIcon.m_position.y = m_scrollBack.m_position.y ;
			
			if ( yMin > 0.0f )
				m_scrollIcon.m_position.y -= ( ( m_scrollOffset * ( m_scrollBack.m_position.height - m_scrollIcon.m_position.height ) ) / ( yMin + m_deltaY ) ) ;
				
			GUI.DrawTexture( Utility_Misc.UpdateDimension( m_scrollIcon.m_position ), m_scrollIcon.m_texture ) ;
		}
	}

	public virtual void	OnGUIWindowDisplay( int windowId )
	{
	}
	
	public virtual void	OnGUI()
	{
	}	
}
