/*
 * Raises a water body once the game is playing and a wait has passed, accelerating from a start
 * speed toward an end speed and easing off while the character is close above it.
 */
using UnityEngine;

public class MB_Water : MonoBehaviour
{
	#region Attributs
	public int			m_speedStart				= 0;
	public int			m_speedEnd					= 0;
	public int			m_timerAccel				= 0;
	public int			m_timerWait					= 0;

	public int 			m_slowY						= 400;
	
	// utilitaire
	private MB_Game		m_game						= null;
	private float		m_speed						= 0f;
	private float		m_timerSpeed				= 0f;
	private float 		m_timer						= 0f;
	#endregion
	
	#region Methods
	#region Core functions
	public void Start ()
	{
		m_game = FindObjectOfType(typeof(MB_Game)) as MB_Game;
	}
	
	public Vector3 GetPosition()
	{
		Vector3 pos = transform.position;
		// The top surface is the collider's centre offset plus half its height; centre 10 and
		// height 100 add 60 to the transform's y.
		pos.y += GetComponent<BoxCollider>().center.y+GetComponent<BoxCollider>().size.y/2;
		return pos;
	}
	
    public void Update ()
    {
		float speedEnd = m_speedEnd;
		if(m_game.IsPlaying() && m_game.GetCharacter().IsBonusActive(MB_Bonus.MB_BonusType.MB_BonusTypeTime) < 0)
		{
			m_timer += Time.deltaTime;
			if(m_timer >= m_timerWait)
			{
				if(m_game.GetCharacter().transform.position.y - transform.position.y <= m_slowY) 
				{ 
					// Integer midpoint: start 3 and end 8 give 5.
					speedEnd = (m_speedStart+m_speedEnd) / 2;
				}

				m_timerSpeed += Time.deltaTime;
				// Linear ramp over m_timerAccel seconds, clamped between the start speed and the
				// current target.
				m_speed = Mathf.Clamp(m_speedStart + ((speedEnd- m_speedStart) * m_timerSpeed / m_timerAccel),m_speedStart,speedEnd);
				
				Vector3 nPosition = this.transform.position;
				nPosition.y += m_speed * Time.deltaTime;
				this.transform.position = nPosition;
			}
		}
    }
    #endregion
	#region Physics
	#endregion
	#endregion
}
