/*
 * Swaps this object's material texture for a world-specific coin image in worlds 5 and 6; other
 * worlds keep their assigned texture.
 */
using UnityEngine;

public class MB_Star : MonoBehaviour {
	
	public void Start()
	{
		if(MB_PersistentData.m_instance.m_world==5)
		{
			renderer.material.mainTexture=Resources.Load("Bitmaps/Game/Misc/Coin_Anim2") as Texture2D;
		}
		if(MB_PersistentData.m_instance.m_world==6)
		{
			renderer.material.mainTexture=Resources.Load("Bitmaps/Game/Misc/Coin_Anim_03") as Texture2D;
			// Only world 6 also resets the animation's m_tileX.
			GetComponent<MB_Animation>().m_tileX=6;
		}
	}
}
