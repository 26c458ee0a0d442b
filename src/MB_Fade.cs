/*
 * Draws a full-screen tinted texture whose alpha rises from 0 to 1 over m_fadeTimerMax seconds,
 * falls back to 0 over the same time, and then switches itself off. Callers start it with
 * SetState. GetWay is true during the rising half, and GetHalfWay is true only in the frame where
 * the timer crosses the peak.
 */
using UnityEngine ;


public class MB_Fade : MonoBehaviour
{
	public int		m_depth = -1 ;
	public float	m_fadeTimerMax = 0.5f ;
	public Texture2D	m_fadeBackground ;

	public Color	m_fadeColor = Color.white ;
	private float	m_fadeAlpha ;
	private float	m_fadeTimer ;
	private bool	m_fadeEnabled ;

	private bool	m_fadeWayHalfWay ;

	public void	Start()
	{
	}
	
	public bool	GetState()
	{
		return ( m_fadeEnabled ) ;
	}
	
	public void		SetState( bool enable, Color color, float timerMax, float timerStart = 0.0f )
	{
		// A fade that is already running cannot be restarted with new values; only disabling, or
		// enabling from idle, takes effect.
		if ( ( enable == false ) || ( m_fadeEnabled == false ) )
		{
			m_fadeEnabled = enable ;
			m_fadeTimer = timerStart ;
			m_fadeColor = color ;
			m_fadeTimerMax = timerMax ;
		}
	}
	
	public bool	GetWay()
	{
		if ( m_fadeTimer < m_fadeTimerMax )
			return ( true ) ;
		else
			return ( false ) ;
	}
	
	public bool	GetHalfWay()
	{
		return ( m_fadeWayHalfWay ) ;
	}

	public void	Update()
	{
		if ( m_fadeEnabled == true )
		{
			m_fadeWayHalfWay = false ;
			
			if ( ( m_fadeTimer < m_fadeTimerMax ) && ( ( m_fadeTimer + Time.deltaTime ) >= m_fadeTimerMax ) )
				m_fadeWayHalfWay = true ;
			else
				m_fadeWayHalfWay = false ;

			m_fadeTimer += Time.deltaTime ;

			// Example: with m_fadeTimerMax 0.5, a timer of 0.25 gives alpha 0.5 and a timer of
			// 0.75 gives 1 - 0.25 / 0.5 = 0.5. At 1.0 the fade disables itself.
			if ( m_fadeTimer <= m_fadeTimerMax )
				m_fadeAlpha = 0.0f + ( 1.0f * m_fadeTimer / m_fadeTimerMax ) ;
			else
				m_fadeAlpha = Mathf.Clamp01( 1.0f - ( 1.0f * ( m_fadeTimer - m_fadeTimerMax ) / m_fadeTimerMax ) ) ;

			if ( m_fadeTimer >= ( m_fadeTimerMax * 2.0f ) )
				SetState( false, Color.black, 0.0f, 0.0f ) ;
		}
	}
	
	public void	OnGUI()
	{
		if ( m_fadeAlpha != 0.0f )
		{
			GUI.depth = m_depth ;
	
			GUI.color = new Color( m_fadeColor.r, m_fadeColor.g, m_fadeColor.b, m_fadeAlpha ) ;
			GUI.DrawTexture( Utility_Misc.UpdateDimension( Utility_Misc.m_screenRect ), m_fadeBackground ) ;
			GUI.color = Color.white ;
		}
	}
}
