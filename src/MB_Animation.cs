/*
 * Animates a sprite sheet: each frame picks one cell of an m_tileX by m_tileY grid and sets the
 * renderer's main texture offset and scale to it. It either cycles at m_fps from a random start
 * time or holds m_fixedFrame.
 */
using System ;

using UnityEngine ;

	
public class MB_Animation : MonoBehaviour
{
	public int		m_tileX = 16 ;
	public int		m_tileY = 1 ;
	public float	m_fps = 10.0f ;
	public Vector2	m_deltaCorrection = Vector2.zero ;
	public int		m_fixedFrame = -1 ;

	private float	m_start ;

	public void	Start()
	{
		m_start = UnityEngine.Random.Range( 0.0f, 100000.0f ) ;
	}
	
	public float	GetLoopTime()
	{
		return ( ( m_tileX * m_tileY ) / m_fps ) ;
	}
	
	public void	Update()
	{
		int		frame ;

		if ( m_fixedFrame >= 0 )
		{
			frame = m_fixedFrame ;
		}
		else
		{
			// Example: a 16x1 grid at 10 fps, with time plus start at 3.45 s, gives frame 34 % 16
			// = 2.
			frame = ( int )( ( Time.time + m_start ) * m_fps ) % ( m_tileX * m_tileY ) ;
		}
		
		Vector2	size = new Vector2( 1.0f / m_tileX, 1.0f / m_tileY ) ;
		int		tileX = frame % m_tileX ;
		int		tileY = frame / m_tileX ;
		// Rows count down from the top edge. With 4 rows, row 1 gets V offset 1 - 0.25 - 0.25 =
		// 0.5.
		Vector2	offset = new Vector2( tileX * size.x, 1.0f - size.y - ( tileY * size.y ) ) ;
		
		offset += m_deltaCorrection ;
		size -= m_deltaCorrection ;

		renderer.material.SetTextureOffset( "_MainTex", offset ) ;
		renderer.material.SetTextureScale( "_MainTex", size ) ;
	}
}
