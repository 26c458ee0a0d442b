/*
 * Drives a wall that takes its textures from the current world, sizes and mirrors its side pieces
 * from the texture dimensions, and can travel along child waypoints. Start builds the materials,
 * records the waypoints' world positions and draws the path between them. Update then calls
 * UpdatePosition each frame while the game is playing. LateUpdate puts the waypoint markers back
 * where Start found them, so they stay still while their parent moves. A sliding wall flags any
 * character that stops touching it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MB_Wall : MonoBehaviour
{
	#region Attributs
	[System.Serializable]
	public enum MB_WallMove
	{
		MB_WallMoveLoopBack,
		MB_WallMoveLoopContinue
	}
	
	[System.Serializable]
	public enum MB_WallType
	{
		MB_WallTypeStandard,
		MB_WallTypeSliding,
		MB_WallTypeStuck,
		MB_WallTypeMagic
	}
	
	public MB_WallType	m_type						= MB_WallType.MB_WallTypeStandard;
	
	public string	m_name						= "";
	
	// gestion mouvement
	public List<GameObject>	m_positions;
	public int				m_translationSpeed		= 0;
	private List<Vector3>	m_positionsFixed		= new List<Vector3>();
	
	// repetition texture
	public bool			m_repeatX					= false;
	public bool			m_repeatY					= false;
		
	// gestion sens de parcourt in/out
	public MB_WallMove	m_movingLoop				= MB_WallMove.MB_WallMoveLoopBack;
	/// <summary>
	/// True while walking toward higher waypoint indices, false while walking back in
	/// back-and-forth mode.
	/// </summary>
	private bool		m_way						= true;
	
	// temps sur cotés disabled
	public int			m_timerEnabled				= 10;
	public int			m_timerDisabled				= 5;
	
	// utilitaire
	private MB_Game		m_game						= null;
	private int			m_wayIndex					= 0;
	private Vector3		m_force						= Vector3.zero;
	#endregion
	
	#region Methods
	#region Core functions
	public void Start ()
	{
		bool forceSetShader = true;
		Utility_Misc.InstantiateMaterial(gameObject,renderer.material,"Bitmaps/Walls/",m_name,MB_PersistentData.m_instance.m_world+1,forceSetShader);
		
		// With repeat on, the tiling is scale divided by texture size, so one texel covers one
		// unit: a wall 512 wide with a 256-wide texture tiles twice. Otherwise the texture is
		// stretched once.
		renderer.material.SetTextureScale("_MainTex",new Vector2(m_repeatX?transform.localScale.x/renderer.material.GetTexture("_MainTex").width:1f,m_repeatY?transform.localScale.y/renderer.material.GetTexture("_MainTex").height:1f));
		
		List<GameObject> list = Utility_Misc.FindChildrenByName(this.transform,"Side_");
		int i = 0;
		for(i=0;i<list.Count;i++)
		{
			// Side sizes are in the wall's local units, so dividing by the wall's scale makes each
			// side half the texture's width (or a third of its height) in world units. For
			// example, width 256 on a wall scaled 512 gives X = 0.25.
			float X = renderer.material.mainTexture.width/(2f * (transform.localScale.x));
			float Y = renderer.material.mainTexture.height/(3f * (transform.localScale.y));
			if(list[i].name.IndexOf("Left") >= 0)
			{
				Utility_Misc.InstantiateMaterial(list[i],list[i].renderer.material,"Bitmaps/Walls/",m_name+"_Right",MB_PersistentData.m_instance.m_world+1,forceSetShader);
				// The centre sits half a side beyond the wall's left edge at -0.5, so with X =
				// 0.25 it lands at -0.625 and touches the wall.
				list[i].transform.localPosition = new Vector3(-0.5f - 0.5f * X,0f,0f);
				list[i].transform.localScale = new Vector3(X,1f,1f);
				list[i].renderer.material.SetTextureScale("_MainTex",new Vector2(1,renderer.material.GetTextureScale("_MainTex").y));
			}
			else if(list[i].name.IndexOf("Right") >= 0)
			{
				Utility_Misc.InstantiateMaterial(list[i],list[i].renderer.material,"Bitmaps/Walls/",m_name+"_Right",MB_PersistentData.m_instance.m_world+1,forceSetShader);
				// Mirror of the left placement, pulled 0.05 inward so it overlaps the wall edge.
				list[i].transform.localPosition = new Vector3(0.5f + 0.5f * X - 0.05f,0f,0f);
				list[i].transform.localScale = new Vector3(X,1f,1f);
				list[i].renderer.material.SetTextureScale("_MainTex",new Vector2(-1,renderer.material.GetTextureScale("_MainTex").y));
			}
			else if(list[i].name.IndexOf("Up") >= 0)
			{
				Utility_Misc.InstantiateMaterial(list[i],list[i].renderer.material,"Bitmaps/Walls/",m_name+"_Up",MB_PersistentData.m_instance.m_world+1,forceSetShader);
				list[i].transform.localPosition = new Vector3(0,0.5f + 0.5f * Y,0f);
				list[i].transform.localScale = new Vector3(1f,Y,1f);
				// Sides take the wall's tiling along the edge they border so the pattern lines up;
				// the -1 on Right and Down flips their texture.
				list[i].renderer.material.SetTextureScale("_MainTex",new Vector2(renderer.material.GetTextureScale("_MainTex").x,1));
			}
			else if(list[i].name.IndexOf("Down") >= 0)
			{
				Utility_Misc.InstantiateMaterial(list[i],list[i].renderer.material,"Bitmaps/Walls/",m_name+"_Up",MB_PersistentData.m_instance.m_world+1,forceSetShader);
				list[i].transform.localPosition = new Vector3(0f,-0.5f - 0.5f * Y,0f);
				list[i].transform.localScale = new Vector3(1f,Y,1f);
				list[i].renderer.material.SetTextureScale("_MainTex",new Vector2(renderer.material.GetTextureScale("_MainTex").x,-1));
			}
		}
		
		m_game = FindObjectOfType(typeof(MB_Game)) as MB_Game;
		
		m_positions = Utility_Misc.FindChildrenByName(this.transform,"Position_");
		if(m_positions != null && m_positions.Count > 0)
		{
			// Waypoints are ordered by string comparison of their names, so Position_10 comes
			// before Position_2.
			m_positions.Sort(delegate(GameObject p1,GameObject p2){ return p1.name.CompareTo(p2.name);});
			for(i=0;i<m_positions.Count;i++)
			{
            	m_positionsFixed.Add(m_positions[i].transform.position);
			}
			
			for(i=0;i<m_positions.Count;i++)
			{
				// j wraps to 0 for the last waypoint, so each marker draws a line to the next one
				// and the last one closes the loop.
				int j = (i+1)%m_positions.Count;
				LineRenderer lr = m_positions[i].GetComponent<LineRenderer>();
				lr.SetVertexCount(2);
				lr.SetPosition(0, new Vector3(m_positionsFixed[i].x,m_positionsFixed[i].y,m_positionsFixed[i].z + 0.1f));
           		lr.SetPosition(1, new Vector3(m_positionsFixed[j].x,m_positionsFixed[j].y,m_positionsFixed[j].z + 0.1f));
				
				// Back-and-forth movement never uses the closing segment, so its line is hidden.
				if(j == 0 && m_movingLoop == MB_WallMove.MB_WallMoveLoopBack)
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
	}
	
	public Vector3 GetForce() { return m_force; }
	public void SetForce(Vector3 force) { m_force = force; }
	
	// calcul position pour rebond
	public void UpdatePosition()
	{
		if(m_positions != null && m_positions.Count > 0)
		{
			int index0;
			int index1;
			if(m_way)
			{
				index0 = m_wayIndex;
				index1 = m_wayIndex + 1;
				// Only continuous loops link the last waypoint back to the first; back-and-forth
				// turns around before it, unless a lone waypoint links to itself.
				if(index1 == m_positions.Count)
				{
					index1 = 0;
				}
				
				// Both ends take the wall's own z so movement and the distance test stay in its
				// plane.
				Vector3 pos0 = m_positionsFixed[index0];
				pos0.z = transform.position.z;
				Vector3 pos1 = m_positionsFixed[index1];
				pos1.z = transform.position.z;
				transform.position += (pos1-pos0).normalized * m_translationSpeed * Time.deltaTime;

				// Arrival compares the squared distance travelled from pos0 with the squared
				// segment length, and any overshoot is snapped back to pos1. With three waypoints
				// in back-and-forth mode, segments 0→1 and 1→2 raise the index to 2, which turns
				// around; then 2→1 and 1→0 bring it to 0 and forward again. A lone waypoint gives
				// a zero-length segment that counts as reached at once, so the wall stays put.
				if((transform.position - pos0).sqrMagnitude >= (pos1-pos0).sqrMagnitude)
				{
					transform.position = new Vector3(pos1.x,pos1.y,transform.position.z);
					m_wayIndex++;
					// Reaching the last waypoint flips direction in back-and-forth mode; in loop
					// mode, or on a lone waypoint, the index only wraps after the closing segment
					// back to 0 is done.
					if(m_wayIndex >= m_positionsFixed.Count -1)
					{
						if(m_movingLoop == MB_WallMove.MB_WallMoveLoopContinue || m_positions.Count == 1)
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
				// Setting local scale to 1/24 first makes the lossy scale parent/24, so its
				// inverse gives a world scale of 24 on each axis whatever the parent's scale. For
				// example, parent 48 gives lossy 2, then local 0.5, then world 24.
				m_positions[i].transform.localScale = new Vector3(1f/m_positions[i].transform.lossyScale.x, 1f/m_positions[i].transform.lossyScale.y, 1f/m_positions[i].transform.lossyScale.z);
			}
		}
	}
	
    public void Update ()
    {
		if(m_game.IsPlaying())
		{
			UpdatePosition();
		}
    }
    #endregion
	
	#region Physics
	public void OnCollisionExit (Collision other)
	{
		// Only sliding walls react; other types ignore contact ending.
		if(m_type == MB_WallType.MB_WallTypeSliding)
		{
			MB_Character perso = other.gameObject.GetComponent<MB_Character>();
			if(perso != null)
			{
				perso.SetWallDisabling(true);
			}
		}
	}
	#endregion
	#endregion
}
