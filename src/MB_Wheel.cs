/*
 * Drives a rotating wheel with textures picked by the current world, an optional waypoint path
 * walked like the wall's, and behaviour that depends on its type. Update runs the type's timers
 * and colours every frame, then moves and spins the wheel while playing. Fragile wheels lose a
 * life each time the character leaves their trigger and switch off at zero. Time and Magic wheels
 * alternate between on and off periods. Indented wheels refuse a range of landing angles. Other
 * code queries CanJump, CanFix, IsAcceptedOnWheel and GetRadius.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MB_Wheel : MonoBehaviour
{
	#region Attributs
	[System.Serializable]
	public enum MB_WheelType
	{
		MB_WheelTypeStandard,
		MB_WheelTypeMobile,
		MB_WheelTypeIndented,
		MB_WheelTypeFragile,
		MB_WheelTypeTime,
		MB_WheelTypeMagic
	}
	
	[System.Serializable]
	public enum MB_WheelMove
	{
		MB_WheelMoveLoopBack,
		MB_WheelMoveLoopContinue
	}
	
	[System.Serializable]
	public enum MB_WheelSize
	{
		MB_WheelSizeMicro,
		MB_WheelSizeMini,
		MB_WheelSizeNormal,
		MB_WheelSizeBig
	}
	
	// stats
	public MB_WheelType m_type					= MB_WheelType.MB_WheelTypeStandard;
	public MB_WheelSize m_size					= MB_WheelSize.MB_WheelSizeNormal;
	
	// infos moddee
	public string	m_name						= "";
	public int		m_life						= 1;
	/// <summary>
	/// Remaining lives, reset to m_life at start and after a fragile wheel's off period.
	/// </summary>
	private int		m_lifeCur					= 0;
	
	// gestion mouvement
	public int		m_translationSpeed			= 0;
	public List<GameObject>	m_positions;
	private List<Vector3>	m_positionsFixed	= new List<Vector3>();
	
	// temps sur cotés disabled
	public int		m_timerEnabled				= 10;
	/// <summary>
	/// False during a Time or Magic wheel's off period and while a Fragile wheel is broken; other
	/// types keep it true.
	/// </summary>
	private bool	m_enabled					= true;
	public int		m_timerDisabled				= 5;
	
	// rotation
	public int		m_rotationSpeed				= 10;
	public bool		m_clockRotation				= true;
	
	// entree sortie
	public MB_WheelMove		m_movingLoop		= MB_WheelMove.MB_WheelMoveLoopBack;
	private bool	m_way						= true;
	
	// entree sortie
	public int		m_angleIndentedStart		= 0;
	public int		m_angleIndentedEnd			= 0;
	
	// utilitaire
	private MB_Game		m_game					= null;
	private int			m_wayIndex				= 0;
	/// <summary>
	/// Seconds elapsed in the current on or off period; it advances only while playing.
	/// </summary>
	private	float		m_timer					= 0;
	private float		m_radius				= 0;
	/// <summary>
	/// Two textures per wheel: index 0 for the body, index 1 for the Wheel_Surimp overlay.
	/// </summary>
	private Texture2D[] m_textures 				= new Texture2D[2];
	private GameObject	m_wheelTimer			= null;
	private GameObject	m_wheelSurimp			= null;
	#endregion
	
	#region Methods
	#region Core functions
	public void Start ()
	{
		m_game = FindObjectOfType(typeof(MB_Game)) as MB_Game;
		
		m_wheelTimer = Utility_Misc.FindChildByName(this.transform,"Number");
		m_wheelSurimp = Utility_Misc.FindChildByName(this.transform,"Wheel_Surimp");
		
		int i = 0;
		for(i=0;i<m_textures.Length;i++)
		{
			// The path is the name, world number and texture number, each as two digits: world 0
			// gives <m_name>_01_01 and <m_name>_01_02.
			m_textures[i] = Resources.Load("Bitmaps/Wheels/"+m_name+"_"+(MB_PersistentData.m_instance.m_world+1).ToString("d2")+"_"+(i+1).ToString("d2")) as Texture2D;
		}
		renderer.material.SetTexture("_MainTex",m_textures[0]);
		if(m_wheelSurimp != null)
		{
			m_wheelSurimp.renderer.material.SetTexture("_MainTex",m_textures[1]);
		}
		
		m_positions = Utility_Misc.FindChildrenByName(this.transform,"Position_");
		if(m_positions != null && m_positions.Count > 0)
		{
			m_positions.Sort(delegate(GameObject p1,GameObject p2){ return p1.name.CompareTo(p2.name);});
			for(i=0;i<m_positions.Count;i++)
			{
            	m_positionsFixed.Add(m_positions[i].transform.position);
			}
			
			for(i=0;i<m_positions.Count;i++)
			{
				int j = (i+1)%m_positions.Count;
				LineRenderer lr = m_positions[i].GetComponent<LineRenderer>();
				lr.SetVertexCount(2);
				lr.SetPosition(0, new Vector3(m_positionsFixed[i].x,m_positionsFixed[i].y,m_positionsFixed[i].z + 0.1f));
           		lr.SetPosition(1, new Vector3(m_positionsFixed[j].x,m_positionsFixed[j].y,m_positionsFixed[j].z + 0.1f));
				
				if(j == 0 && m_movingLoop == MB_WheelMove.MB_WheelMoveLoopBack)
				{
					lr.enabled = false;
				}
			}
		}
		else m_positions = null;
		
		// légacy cleaning : Détruit les boite de trigger
		List<GameObject> triggers = Utility_Misc.FindChildrenByName(this.transform,"X_");
		for(i=0;i<triggers.Count;i++)
		{
			Destroy(triggers[i]);
		}
		
		if(m_type == MB_WheelType.MB_WheelTypeFragile)
		{
			// Fragile wheels ignore the inspector life and read it from a per-size table indexed
			// by enum order, Micro 0 to Big 3.
			m_life = MB_PersistentData.m_instance.m_wheelLifeBySize[(int)m_size];
		}
		m_lifeCur = m_life;
		// Half the mesh width less 35, scaled down only for scales below 1. For example, width 300
		// gives 115 at scale 1 or 2, and 57.5 at scale 0.5.
		m_radius = (GetComponent<MeshFilter>().mesh.bounds.size.x / 2f - 35f) * (transform.localScale.x >= 1f ? 1f : transform.localScale.x);
		GetComponent<SphereCollider>().radius = m_radius;
	}
	
	public bool IsEnable() { return m_enabled; }
	public bool CanJump()
	{
		// Only magic wheels can refuse a jump. When off, they still accept it if the shield bonus
		// is active (a non-negative result).
		if(m_type == MB_WheelType.MB_WheelTypeMagic)
		{
			if(!m_enabled && m_game.GetCharacter().IsBonusActive(MB_Bonus.MB_BonusType.MB_BonusTypeShield) >= 0)
			{
				return true;
			}
			return m_enabled;
		}
		return true;
	}
	public bool CanFix()
	{
		// Time and Fragile wheels cannot be held while off; every other case allows it.
		if(m_type == MB_WheelType.MB_WheelTypeTime && !m_enabled)
		{
			return false;
		}
		if(m_type == MB_WheelType.MB_WheelTypeFragile && !m_enabled)
		{
			return false;
		}
		return true;
	}
	
	public bool IsAcceptedOnWheel(float angle)
	{
		bool isAccepted = true;
		// Bounds are inclusive, and a rejected angle also makes the character blink.
		if(m_type == MB_WheelType.MB_WheelTypeIndented && angle >= m_angleIndentedStart && angle <= m_angleIndentedEnd)
		{
			isAccepted = false;
		}
		
		if(!isAccepted)
		{
			m_game.GetCharacter().SetBlink(true);
		}
		
		return isAccepted;
	}

	
	public float GetRadius() { return m_radius; }
	
	// calcul position pour rebond
	public void UpdatePosition()
	{
		// Same path walk as the wall: it snaps to each waypoint, turns at the ends in
		// back-and-forth mode, or wraps through the closing segment in loop mode.
		if(m_positions != null && m_positions.Count > 0)
		{
			int index0;
			int index1;
			if(m_way)
			{
				index0 = m_wayIndex;
				index1 = m_wayIndex + 1;
				// A lone waypoint links to itself in back-and-forth mode too.
				if(index1 == m_positions.Count)
				{
					index1 = 0;
				}
				
				Vector3 pos0 = m_positionsFixed[index0];
				pos0.z = transform.position.z;
				Vector3 pos1 = m_positionsFixed[index1];
				pos1.z = transform.position.z;
				transform.position += (pos1-pos0).normalized * m_translationSpeed * Time.deltaTime;

				if((transform.position - pos0).sqrMagnitude >= (pos1-pos0).sqrMagnitude)
				{
					transform.position = new Vector3(pos1.x,pos1.y,transform.position.z);
					m_wayIndex++;
					if(m_wayIndex >= m_positionsFixed.Count -1)
					{
						if(m_movingLoop == MB_WheelMove.MB_WheelMoveLoopContinue || m_positions.Count == 1)
						{
							if(m_wayIndex >= m_positions.Count)
							{
								m_wayIndex = 0;
							}
						}
						else
						{
							m_way = false;
						}
					}
				}
			}
			else
			{
				index0 = m_wayIndex;
				index1 = m_wayIndex - 1;
				
				Vector3 pos0 = m_positionsFixed[index0];
				pos0.z = transform.position.z;
				Vector3 pos1 = m_positionsFixed[index1];
				pos1.z = transform.position.z;
				transform.position += (pos1-pos0).normalized * m_translationSpeed * Time.deltaTime;

				if((transform.position - pos0).sqrMagnitude >= (pos1-pos0).sqrMagnitude)
				{
					transform.position = new Vector3(pos1.x,pos1.y,transform.position.z);
					m_wayIndex--;
					if(m_wayIndex <= 0)
					{
						m_way = true;
						m_wayIndex = 0;
					}
				}
			}
		}
	}
	
	public void LateUpdate ()
	{
		if(m_positionsFixed != null && m_positionsFixed.Count > 0)
		{
			for(int i=0;i<m_positionsFixed.Count;i++)
			{
				m_positions[i].transform.position = m_positionsFixed[i];
				m_positions[i].transform.up = Vector3.up;
				m_positions[i].transform.localScale = Vector3.one/24;
				m_positions[i].transform.localScale = new Vector3(1f/m_positions[i].transform.lossyScale.x, 1f/m_positions[i].transform.lossyScale.y, 1f/m_positions[i].transform.lossyScale.z);
			}
		}
	}
	
    public void Update ()
    {
		Color color = Color.white;
		switch(m_type){
			case MB_WheelType.MB_WheelTypeStandard :
			{
				
			}
			break;
			
			case MB_WheelType.MB_WheelTypeMobile :
			{
			}
			break;
			
			case MB_WheelType.MB_WheelTypeIndented :
			{
			}
			break;
			
			/**
			 * Fragile
			 */
			case MB_WheelType.MB_WheelTypeFragile :
			{
				// While broken, the off timer counts only during play; after m_timerDisabled
				// seconds the wheel returns with full life.
				if(!m_enabled)
				{
					if(m_game.IsPlaying())
					{
						m_timer += Time.deltaTime;
					}
					if(m_timer >= m_timerDisabled)
					{
						m_timer = 0f;
						m_enabled = true;
						
						m_lifeCur = m_life;
					}
					SetTimer(false,0,Color.white);
				}
				
				// This call follows the hiding call above and sets the final state, so the digit
				// shows remaining lives only while the wheel is on.
				SetTimer(m_enabled,m_lifeCur,Color.white);
				
				if(m_lifeCur != 0)
				{
					color.a = 1f;
				}
				else
				{
					color.a = 0.5f;
				}
				renderer.material.SetColor("_Color",color);
				// Overlay opacity grows as lives are lost: with 4 lives in the table and 1 left it
				// is 0.75. It vanishes at zero while the body drops to half opacity.
				if(m_lifeCur != 0)
				{
					color.a = 1f-m_lifeCur/((float)MB_PersistentData.m_instance.m_wheelLifeBySize[(int)m_size]);
				}
				else
				{
					color.a = 0f;
				}
				if(m_wheelSurimp != null)
				{
					m_wheelSurimp.renderer.material.SetColor("_Color",color);
				}
			}
			break;
			
			/**
			 * Temporisé
			 */
			case MB_WheelType.MB_WheelTypeTime :
			{
				// Time wheels stay on for m_timerEnabled seconds, then off for m_timerDisabled
				// seconds, with the body at half opacity while off.
				if(m_game.IsPlaying())
				{
					m_timer += Time.deltaTime;
				}
					
				if(m_enabled)
				{
					color.a = 1f;
					renderer.material.SetColor("_Color",color);
					if(m_timer >= m_timerEnabled)
					{
						m_timer = 0f;
						m_enabled = false;
					}
				}
				else
				{
					color.a = 0.5f;
					renderer.material.SetColor("_Color",color);
					if(m_timer >= m_timerDisabled)
					{
						m_timer = 0f;
						m_enabled = true;
					}
				}
				// Countdown digit: enabled 10 and 3.4 seconds elapsed give min(6 + 1, 10) = 7; it
				// is shown only while on.
				SetTimer(m_enabled,Mathf.Min((int)(m_timerEnabled - m_timer) + 1,m_timerEnabled),Color.white);
			}
			break;
			
			/**
			 * Magic
			 */
			case MB_WheelType.MB_WheelTypeMagic :
			{
				if(m_game.IsPlaying())
				{
					m_timer += Time.deltaTime;
				}
					
				if(m_enabled)
				{
					color.a = 1f;
					renderer.material.SetColor("_Color",color);
					// The overlay fades in over the on period from 0.1 to full: 5 of 10 seconds
					// gives 0.6.
					color.a *= Mathf.Min(1f,0.1f + m_timer *1f/m_timerEnabled);
					if(m_wheelSurimp != null)
					{
						m_wheelSurimp.renderer.material.SetColor("_Color",color);
					}
					
					if(m_timer >= m_timerEnabled)
					{
						m_timer = 0f;
						m_enabled = false;
					}
				}
				else
				{
					color.a = 0.9f;
					renderer.material.SetColor("_Color",color);
					color.a *= 1f;
					if(m_wheelSurimp != null)
					{
						m_wheelSurimp.renderer.material.SetColor("_Color",color);
					}
					
					if(m_timer >= m_timerDisabled)
					{
						m_timer = 0f;
						m_enabled = true;
					}
				}
				// The digit always shows, counting down whichever period is running, in red while
				// off: off time 5 with 1.2 elapsed gives 4.
				SetTimer(true,Mathf.Min((int)((m_enabled ? (m_timerEnabled - m_timer) : (m_timerDisabled - m_timer)))+1,((m_enabled ? m_timerEnabled : m_timerDisabled))),(m_enabled ? Color.white : Color.red));
			}
			break;
		}
		
		if(m_game.IsPlaying())
		{
			UpdatePosition();
			// The clockwise flag flips the sign of the rotation axis, and m_rotationSpeed scales
			// the turn per second.
			transform.RotateAround((m_clockRotation?-1:1) * Vector3.forward,m_rotationSpeed*Time.deltaTime);
		}
    }
    #endregion
	
	#region Physics
	public void OnTriggerExit (Collider other)
	{
		// Only counts exits after the PreStart state, so setup contacts cost no lives.
		if(m_game.GetState() > MB_Game.MB_GameState.MB_GameStatePreStart)
		{
			MB_Character perso = other.gameObject.GetComponent<MB_Character>();
			if(perso != null)
			{
				
				switch(m_type){
					case MB_WheelType.MB_WheelTypeFragile :
					{
						// Each exit by the character costs one life, never going below zero.
						// Reaching zero switches the wheel off until Update's off timer restores
						// it. The sound plays on every exit.
						if(m_lifeCur > 0)
						{
							m_lifeCur--;
						}
						if(m_lifeCur == 0)
						{
							m_enabled = false;
						}
						MB_PersistentData.m_instance.PlaySound(GetComponent<AudioSource>(),true);
					}
					break;
						
					default:
					{
					}
					break;
				}
			}
			else
			{
				
			}
		}
	}
	
	public void SetTimer(bool on,int val, Color color)
	{
		if(m_wheelTimer != null)
		{
			// Kept upright so the number does not spin with the wheel. The strip holds the glyphs 0 to
			// 9, so a count above 9 shows 9.
			m_wheelTimer.transform.up = Vector3.up;
			m_wheelTimer.renderer.enabled = on;
			m_wheelTimer.renderer.material.SetColor("_Color",color);
			// Scale 0.1 shows a tenth of the strip, and the offset picks the glyph: 7 gives offset
			// 0.7.
			m_wheelTimer.renderer.material.SetTextureScale("_MainTex",new Vector2(0.1f,1));
			m_wheelTimer.renderer.material.SetTextureOffset("_MainTex",new Vector2(Mathf.Min(val,9)*0.1f,0));
		}
	}
	#endregion
	#endregion
}
