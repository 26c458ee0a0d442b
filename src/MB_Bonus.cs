using UnityEngine;

/// <summary>
/// A pickup that the character adds to its bonus list when touched; while listed, UpdateMe advances
/// its timer until m_timeMax.
/// </summary>
public class MB_Bonus : MonoBehaviour {

	public enum MB_BonusType {
		MB_BonusTypeJump = 0,				// speed if character on wheel
		MB_BonusTypeShield,					// guarantee stick on wheel
		MB_BonusTypeTime,					// stop wheels move
		MB_BonusTypePub,					// display pub (TapJoy)
	}

	// Generic
	public MB_BonusType m_type;					// bonus type
	public float m_timeMax;						// time for bonus
	public Texture2D m_anim01;					// image 01 if shield
	public Texture2D m_anim02;					// image 02 if shield

	// Timer
	float m_timer;								// bonus active timer

	// Jump
	public float m_jumpFactor = 1.5f;			// apply factor on other jump force

	// Initiation
	void Start()
	{
	}

	public float GetTime() {
		return m_timer;
	}

	void Update()
	{
		// delete it if pub if own (it's not in lite version) or if not need of pub but exists yet
		if ((m_type == MB_BonusType.MB_BonusTypePub && (MB_PersistentData.m_instance.IsBonusOwned(m_type) || !MB_PersistentData.m_instance.m_applicationLite))
		    || (m_type != MB_BonusType.MB_BonusTypePub && !MB_PersistentData.m_instance.IsBonusOwned(m_type)))
			gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Returns true once the accumulated time reaches m_timeMax, which tells the caller to drop it;
	/// an m_timeMax of zero or less expires on the first call.
	/// </summary>
	public bool UpdateMe() {
		m_timer += Time.deltaTime;
		if (m_timer >= m_timeMax)
			return true;
		return false;
	}
}
