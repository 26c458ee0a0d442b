/*
 * Counts Update calls and, once more than m_FPSupdateInterval seconds of real time have passed,
 * divides the count by the elapsed time. GetFPS returns the last result, which stays 0 until the
 * first interval ends.
 */
using UnityEngine ;


public class MB_FPSCounter : MonoBehaviour
{
	public const float	m_FPSupdateInterval = 2.0f ;
	
	public int		m_depth ;
	public Vector2	m_position = Vector2.zero ;
	protected float	m_FPSlastInterval ;
	protected float	m_FPS ;
	protected int	m_FPSframes ;
	protected float	m_FPSServer ;
	
	
	public void	Start()
	{
		m_FPSlastInterval = Time.realtimeSinceStartup ;
		m_FPSframes = 0 ;
	}
	
	
	public float	GetFPS()
	{
		return ( m_FPS ) ;
	}
	
	
	public void		Update()
	{
		// FPS counter
		float	timeNow = Time.realtimeSinceStartup ;

		m_FPSframes++ ;
		if ( timeNow > m_FPSlastInterval + m_FPSupdateInterval )
		{
			m_FPS = m_FPSframes / ( timeNow - m_FPSlastInterval ) ;
			m_FPSframes = 0 ;
			m_FPSlastInterval = timeNow ;
		}
	}
}
