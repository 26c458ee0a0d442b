/*
 * Draws the credits screen and animates a machine sprite with a flag behind it. The pair scrolls
 * from the right edge to the left while bobbing up and down, and two smoke animations follow the
 * machine. Update advances the shared offset m_position and the bob angle, and OnGUI places the
 * flag, machine and smoke relative to that offset. A web button, the version text and a back
 * button to Settings sit on top.
 */
using UnityEngine;

public class MB_Menu_Credits : MonoBehaviour
{
	public int					m_depth;

	public Texture2D			m_background;

	public MB_Menu.MB_Menu_Texture m_machine;
	public MB_Menu.MB_Menu_Texture m_flag;

	public MB_Menu_Button		m_back;
	public MB_Menu_Button		m_web;

	public MB_Menu.MB_Menu_Texture m_backCoin;
	public MB_Menu.MB_Menu_Texture m_names;
	
	public Rect					m_smokeLeft;
	public Rect					m_smokeRight;
	public Rect					m_version;
	
	/// <summary>
	/// Bob speed in degrees per second, bob amplitude, and horizontal scroll speed in units per
	/// second, in that order.
	/// </summary>
	public float				m_machineSpeed;
	public float				m_machineFactor;
	public float				m_machineSpeedT;
	
	/// <summary>
	/// Frames per second of each smoke animation.
	/// </summary>
	public float				m_smokeLeftFps;
	public float				m_smokeRightFps;

	private MB_Menu				m_menu;

	/// <summary>
	/// Offset added to the machine's rectangle; x starts at the screen's right edge.
	/// </summary>
	private Vector2				m_position								= Vector2.zero;

	private float				m_angle;

	// ------------------------------------------------------------------ //
	// FUNCTIONS
	// ------------------------------------------------------------------ //

	public void					Start									()
	{
		m_menu = GameObject.Find("Menu").GetComponent<MB_Menu>();

		m_position.x = Utility_Misc.m_screenRect.width;
	}

	public void					Update									()
	{
		m_angle += m_machineSpeed * Time.deltaTime;

		if(m_angle < 0.0f)
			m_angle += 360.0f;
		
		if(m_angle >= 360.0f)
			m_angle -= 360.0f;
		
		m_position.x -= m_machineSpeedT * Time.deltaTime;
		
		// Wraps back to the right edge once the machine and flag, measured by their texture
		// widths, have gone past the left edge.
		if(m_position.x < -(m_machine.m_texture.width + m_flag.m_texture.width))
		{
			m_position.x = Utility_Misc.m_screenRect.width;
	    }
		
		// At an angle of 90 the offset is -m_machineFactor, the top of the bob.
		m_position.y = -Mathf.Sin(Mathf.Deg2Rad * m_angle) * m_machineFactor;
	}

	public void					OnGUI									()
	{
		GUI.depth = m_depth;

		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_background);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backCoin.m_position), m_backCoin.m_texture);

		// ----- //

		int i;
		Rect r;
		
		// ----- //

		r = m_flag.m_position;
		
		// The flag's own offset is taken relative to the machine's right edge, so the flag moves
		// with the machine.
		r.x += m_machine.m_position.x + m_position.x + m_machine.m_position.width;
		r.y += m_machine.m_position.y + m_position.y;
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(r), m_flag.m_texture);

		// ----- //
		
		r = m_machine.m_position;

		r.x += m_position.x;
		r.y += m_position.y;
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(r), m_machine.m_texture);
		
		// ----- //

		i = (int)(Time.time * m_smokeLeftFps) % m_menu.m_smokes.Length;
		
		Rect left = m_smokeLeft;
		left.x += r.x;
		left.y += r.y;
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(left), m_menu.m_smokes[i]);

		// ----- //

		i = (int)(Time.time * m_smokeRightFps) % m_menu.m_smokes.Length;
		
		Rect right = m_smokeRight;
		right.x += r.x;
		right.y += r.y;
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(right), m_menu.m_smokes[i]);

		// ----- //

		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_names.m_position), m_names.m_texture);

		// ----- //

		if(m_web.GuiButton(Utility_Misc.UpdateDimension(m_web.m_position), MB_PersistentData.m_instance.GetText(51), m_web.m_style, false, m_menu.m_style01))
		{
			Application.OpenURL(MB_PersistentData.m_caltabexWeb);
		}
		
		// ----- //

		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_version), MB_PersistentData.m_instance.m_version, m_menu.m_style02, false, 0, 0, Color.black, Color.black, TextAnchor.MiddleRight, Vector3.one);

		// ----- //

		if(m_back.GuiButton(Utility_Misc.UpdateDimension(m_back.m_position), string.Empty, m_back.m_style, false))
		{
			// Back leads to Settings, not Main.
			m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateSettings, false);
		}
	}
}
