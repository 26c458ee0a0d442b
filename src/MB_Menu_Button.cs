/*
 * Implements an immediate-mode GUI button with an idle animation and a click animation, meant to
 * be called on every OnGUI pass. A tap is not reported at once: it sets m_clicked, plays a sound
 * and runs the click animation for m_timerClickedMax seconds, and only the call that ends it
 * returns true. The caller's GUIStyle is changed for the draw and its backgrounds are restored
 * afterwards. The timers advance by Time.deltaTime on each call.
 */
using UnityEngine;

[System.Serializable]
public class MB_Menu_Button
{
	/// <summary>
	/// Idle behaviour: Move makes the width oscillate around the rectangle's centre.
	/// </summary>
	public enum MB_Button_Type
	{
		MB_Behaviour_None,
		MB_Behaviour_Move
	};

	/// <summary>
	/// Click behaviour: each stretch variant swells the chosen axes once and returns them to size
	/// over the click duration.
	/// </summary>
	public enum MB_Button_TypeClick
	{
		MB_Behaviour_None,
		MB_Behaviour_StretchX,
		MB_Behaviour_StretchY,
		MB_Behaviour_StretchXY
	};

	// ------------------------------------------------------------------ //
	// VARIABLES
	// ------------------------------------------------------------------ //
	
	public GUIStyle						m_style;
	public Rect							m_position;
	public MB_Button_Type				m_type;
	public MB_Button_TypeClick			m_typeClick;
	/// <summary>
	/// Period of the idle oscillation in seconds; it is a divisor, so Move needs a nonzero value.
	/// </summary>
	public float						m_timerMax;
	/// <summary>
	/// Duration of the click animation and also the delay before GuiButton reports the press.
	/// </summary>
	public float						m_timerClickedMax;
	public float						m_factor;
	public float						m_factorClicked;
	/// <summary>
	/// Degrees per second; any nonzero value switches to rotated texture drawing.
	/// </summary>
	public float						m_rotationSpeed;

	private Vector2						m_deltaPosition							= Vector2.zero;

	private bool						m_clicked;

	private float						m_timer;
	private float						m_timerClick;
	private float						m_angle;
	private float						m_rotationAngle;

	private AudioSource					m_buttonSound;

	public MB_Menu_Button					() {}
	/// <summary>
	/// Copies runtime animation state too, but not the cached sound, which the copy looks up again
	/// on its first click.
	/// </summary>
	public MB_Menu_Button					(MB_Menu_Button val)
	{
		m_style = val.m_style;
		m_position = val.m_position;
		m_type = val.m_type;
		m_typeClick = val.m_typeClick;
		m_timerMax = val.m_timerMax;
		m_timerClickedMax = val.m_timerClickedMax;
		m_factor = val.m_factor;
		m_factorClicked = val.m_factorClicked;
		m_rotationSpeed = val.m_rotationSpeed;

		m_clicked = val.m_clicked;

		m_timer = val.m_timer;
		m_timerClick = val.m_timerClick;
		m_angle = val.m_angle;

		m_deltaPosition = val.m_deltaPosition;
		m_rotationAngle = val.m_rotationAngle;
	}

	// ------------------------------------------------------------------ //
	// FUNCTIONS
	// ------------------------------------------------------------------ //
	
	public bool					GuiButton								(Rect rect, string str, GUIStyle style, bool blocked = false, GUIStyle styleFont = null, bool styleFirst = false)
	{
		Texture2D back;
		Texture2D active;
		
		bool pressed = false;

		// ----- //

		m_rotationAngle += m_rotationSpeed * Time.deltaTime;

		if(m_rotationAngle >= +360.0f)
			m_rotationAngle -= +360.0f;
		
		if(m_rotationAngle <= -360.0f)
			m_rotationAngle += +360.0f;

		// ----- //
		
		if(m_clicked == false)
		{
			switch(m_type)
			{
				case MB_Button_Type.MB_Behaviour_None:
				break;
				
				case MB_Button_Type.MB_Behaviour_Move:
				{
					// For example, with m_timerMax 2, m_timer 0.5 and m_factor 10, the angle is 90
					// and delta.x is -10, so x moves right by 5 and the width shrinks by 10,
					// centred; at 1.5 seconds the button grows by 10 instead.
					m_angle = 360.0f * m_timer / m_timerMax;
					
					if(m_angle >= +360.0f)
						m_angle -= +360.0f;
					
					m_deltaPosition.x = -Mathf.Sin(Mathf.Deg2Rad * m_angle) * m_factor;

					rect.x -= m_deltaPosition.x / 2.0f;
					rect.width += m_deltaPosition.x;
				}
				break;
			}
		}
		else
		{
			switch(m_typeClick)
			{
				case MB_Button_TypeClick.MB_Behaviour_None:
				break;
				
				case MB_Button_TypeClick.MB_Behaviour_StretchX:
				{
					// The angle rises from 0 to 180 over the click, so the sine swells from 0 to 1
					// and back; with a duration of 0.2 and m_timerClick at 0.1 the stretch is the
					// full m_factorClicked.
					m_angle = 180.0f * m_timerClick / m_timerClickedMax;
					
					if(m_angle >= +180.0f)
						m_angle = +0.0f;
					
					m_deltaPosition.x = Mathf.Sin(Mathf.Deg2Rad * m_angle) * m_factorClicked;

					rect.x -= m_deltaPosition.x / 2.0f;
					rect.width += m_deltaPosition.x;
				}
				break;
				
				case MB_Button_TypeClick.MB_Behaviour_StretchY:
				{
					m_angle = 180.0f * m_timerClick / m_timerClickedMax;
					
					if(m_angle >= +180.0f)
						m_angle = +0.0f;
					
					m_deltaPosition.y = Mathf.Sin(Mathf.Deg2Rad * m_angle) * m_factorClicked;
					
					rect.y -= m_deltaPosition.y / 2.0f;
					rect.height += m_deltaPosition.y;
				}
				break;
				
				case MB_Button_TypeClick.MB_Behaviour_StretchXY:
				{
					m_angle = 180.0f * m_timerClick / m_timerClickedMax;
					
					if(m_angle >= +180.0f)
						m_angle = +0.0f;
					
					m_deltaPosition.x = m_deltaPosition.y = Mathf.Sin(Mathf.Deg2Rad * m_angle) * m_factorClicked;
					
					rect.x -= m_deltaPosition.x / 2.0f;
					rect.y -= m_deltaPosition.y / 2.0f;
					
					rect.width += m_deltaPosition.x;
					rect.height += m_deltaPosition.y;
				}
				break;
			}
		}

		// ----- //

		back = style.normal.background;
		active = style.active.background;

		// ----- //

		if(m_clicked == true)
		{
			// While clicked the pressed image shows as normal; otherwise active is set to normal,
			// so GUI.Button's own press state never changes the image.
			style.normal.background = style.active.background;
		}
		else
		{
			style.active.background = style.normal.background;
		}

		// ----- //

		if(styleFont != null)
		{
			style.font = styleFont.font;

			if(!styleFirst)
			{
				style.normal.textColor = styleFont.normal.textColor;
				style.active.textColor = styleFont.normal.textColor;
			}
		}

		// ----- //

		if(m_rotationSpeed != 0.0f)
		{
			// Draws the rotated image itself and then blanks both backgrounds, so GUI.Button draws
			// only the text and the hit area.
			Utility_Misc.DrawTextureRotation(Utility_Misc.GetDimensionInv(rect), new Rect(0.0f, 0.0f, 0.0f, 0.0f), m_rotationAngle, style.normal.background);

			style.normal.background = style.active.background = null;
		}

		// ----- //

		if(GUI.Button(rect, str, style) && blocked == false)
		{
			m_clicked = true;
		}

		// ----- //

		style.normal.background = back;
		style.active.background = active;

		// ----- //

		if(m_clicked == true)
		{
			// The sound plays only on the first call after a tap, while m_timerClick is still 0;
			// the SoundButton child is looked up once and cached.
			if(m_timerClick == 0.0f)
			{
				if(m_buttonSound == null)
				{
					m_buttonSound = Utility_Misc.FindChildByName(MB_PersistentData.m_instance.transform, "SoundButton").GetComponent<AudioSource>();
				}

				MB_PersistentData.m_instance.PlaySound(m_buttonSound, true);
			}

			// ----- //

			m_timer = 0.0f;

			m_timerClick += Time.deltaTime;
			
			// The only place pressed becomes true, once per completed click animation.
			if(m_timerClick >= m_timerClickedMax)
			{
				m_clicked = false;

				m_timerClick = 0.0f;
				m_angle = 0.0f;
				
				pressed = true;
			}
		}
		else
		{
			m_timer += Time.deltaTime;
			
			m_timerClick = 0;
			
			if(m_timer > m_timerMax)
			{
				// The idle timer wraps by subtracting one period, so leftover time carries into
				// the next cycle.
				m_timer -= m_timerMax;
			}
		}

		return pressed;
	}
}
