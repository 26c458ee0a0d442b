/*
 * Animates a decorative bubble in a loop. It stays hidden while it waits a random time, then is
 * placed at a random x with random size and speed. It rises until its local y reaches
 * m_positionYMax, then hides again. Update advances this state machine while the game is playing
 * or has ended unpaused, and InitBubble runs the waiting step.
 */
using System;
using UnityEngine;

public class MB_WaterBubble : MonoBehaviour
{
	#region Attributs
	[System.Serializable]
	public enum MB_BubbleState
	{
		MB_BubbleDisable,
		MB_BubbleAlive,
		MB_BubbleDie,
		MB_BubbleDead
	}
	
	public int			m_speedMax					= 0;
	public int			m_positionYMax				= 50;
	public int			m_timerWaitMax				= 3;
	
	// utilitaire
	private MB_Game		m_game						= null;
	private MB_BubbleState 	m_state					= MB_BubbleState.MB_BubbleDisable;
	private float			m_stateTime				= 0;
	private float			m_speed					= 0f;
	private float			m_timerWait				= 0f;
	private Vector3			m_positionStart			= Vector3.zero;
	#endregion
	
	#region Methods
	#region Core functions
	public void Start ()
	{
		m_game = FindObjectOfType(typeof(MB_Game)) as MB_Game;
		
		// The start position is stored so every rise restarts from the same y and z.
		m_positionStart = transform.localPosition;
		renderer.enabled = false;
	}

	public MB_BubbleState GetState()
	{
		return m_state;
	}
	
	public void SetState(MB_BubbleState state)
	{
		m_state = state;
		m_stateTime = 0f;
	}
	
	public void InitBubble ()
	{
		// Zero marks a fresh wait. The timer starts at a random value between 0.1 and
		// m_timerWaitMax and counts up to the maximum, so with maximum 3 and a start of 1.2 the
		// bubble appears after 1.8 seconds.
		if(m_timerWait == 0f) 
		{
			m_timerWait = UnityEngine.Random.Range(0.1f,m_timerWaitMax);
			renderer.enabled = false;
		}
		m_timerWait += Time.deltaTime;
		if(m_timerWait >= m_timerWaitMax)
		{
			transform.localPosition = new Vector3(UnityEngine.Random.Range(-200f,200f),m_positionStart.y,m_positionStart.z);
			// Size ranges from half to the full pixel width of its texture.
			float scale = UnityEngine.Random.Range(0.5f*renderer.material.mainTexture.width,1f*renderer.material.mainTexture.width);
			transform.localScale = new Vector3(scale,scale,scale);
			m_speed = UnityEngine.Random.Range(m_speedMax - m_speedMax * 0.5f,m_speedMax);
			SetState(MB_BubbleState.MB_BubbleAlive);
			renderer.enabled = true;
		}
	}

    public void Update ()
    {
		if(m_game.IsPlaying() || (!m_game.GetPause() && m_game.GetState() == MB_Game.MB_GameState.MB_GameStateEnd))
		{
			m_stateTime += Time.deltaTime;
			switch(m_state)
			{
				case MB_BubbleState.MB_BubbleDisable :
				{
					InitBubble ();
				}
				break;
				
				case MB_BubbleState.MB_BubbleAlive :
				{
					transform.localPosition += new Vector3(0f,m_speed*Time.deltaTime,0f);
					if(transform.localPosition.y >= m_positionYMax)
					{
						SetState(MB_BubbleState.MB_BubbleDie);
					}
				}
				break;
				
				case MB_BubbleState.MB_BubbleDie :
				{
					// Die lasts one frame before Dead clears the wait timer, hides the bubble and
					// starts a new wait.
					SetState(MB_BubbleState.MB_BubbleDead);
				}
				break;
				
				case MB_BubbleState.MB_BubbleDead :
				{
					m_timerWait = 0f;
					renderer.enabled = false;
					SetState(MB_BubbleState.MB_BubbleDisable);
				}
				break;
			}
		}
    }
    #endregion
	#endregion
}
