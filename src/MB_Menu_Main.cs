/*
 * Runs the animated main menu. Update advances a sine-driven bob for the machine image and slides
 * the side banner open or shut. OnGUI uses that state to draw the background, the moving machine,
 * time-indexed smoke and wheel frames, the title and the logo. It then draws the four menu buttons
 * and the banner, and last the news popup. While the popup is open, every control drawn before it
 * is disabled. The banner's link buttons sit in a clipping GUI group, shift with the banner's open
 * width, and switch to alternate rects when the GameCenter leaderboard is off.
 */
using UnityEngine;

using MB_Menu_Texture = MB_Menu.MB_Menu_Texture;
using MB_MenuState = MB_Menu.MB_MenuState;

public class MB_Menu_Main : MonoBehaviour
{
	public int m_depth;

	public Texture2D m_background;
	public MB_Menu_Button m_play;
	public MB_Menu_Button m_store;
	public MB_Menu_Button m_leaderBoard;
	public MB_Menu_Button m_settings;
	public MB_Menu_Button m_raptr;
	public MB_Menu_Button m_gameCenter;
	public MB_Menu_Button m_faceBook;
	public MB_Menu_Button m_twitter;
	public MB_Menu_Button m_banner;
	public MB_Menu_Texture m_logo;
	public MB_Menu_Texture m_title;
	public MB_Menu_Texture m_machine;
	public MB_Menu_Texture m_bannerLeft;
	public MB_Menu_Texture m_bannerCenter;
	public Rect m_smokeLeft;
	public Rect m_smokeRight;
	public Rect m_wheelLeft;
	public Rect m_wheelRight;
	/// <summary>
	/// Degrees per second added to m_angle. m_machineFactor is the bob amplitude, in the same units
	/// as the rects it offsets.
	/// </summary>
	public float m_machineSpeed;
	public float m_machineFactor;
	/// <summary>
	/// Frames per second used to pick smoke and wheel frames from MB_Menu's arrays, based on
	/// Time.time.
	/// </summary>
	public float m_smokeLeftFps;
	public float m_smokeRightFps;
	public float m_wheelLeftFps;
	public float m_wheelRightFps;
	/// <summary>
	/// Units per second at which m_bannerX moves toward m_bannerXMax or back to 0.
	/// </summary>
	public float m_bannerSpeed;
	public float m_bannerXMax;
	/// <summary>
	/// Used instead of the regular link-button rects when the GameCenter leaderboard is disabled.
	/// </summary>
	public Rect m_raptrNoGameCenter;
	public Rect m_faceBookNoGameCenter;
	public Rect m_twitterNoGameCenter;

	public Rect m_popupNb = new Rect(0, 0, 0, 0);
	public MB_Menu_Button m_popupBall;
	public MB_Menu_Texture m_popupBackground;
	public MB_Menu_Texture m_popupPoint;
	public MB_Menu_Texture m_popupItemIcon;
	public Rect m_popupItemText;
	/// <summary>
	/// Each following popup message is offset by another -m_popupItemDeltay from the one before.
	/// </summary>
	public float m_popupItemDeltay;

	private MB_Menu m_menu;
	
	/// <summary>
	/// Offset added to the machine rect. Update only ever changes y.
	/// </summary>
	private Vector2 m_position = Vector2.zero;
	private float m_angle = 0.0f;
	/// <summary>
	/// Current open width of the banner, from 0 when closed to m_bannerXMax when fully open.
	/// </summary>
	private float m_bannerX = 0.0f;
	private bool m_bannerOn = false;
	private bool m_popupOn = false;

	void Start()
	{
		m_menu = GameObject.Find("Menu").GetComponent<MB_Menu>();
	}
	
	void Update()
	{
		// One step of wrapping keeps the angle in [0, 360) while a frame's step stays under 360
		// degrees. For example, speed 90 and factor 10 give y = -sin(90°)*10 = -10 after one
		// second.
		m_angle += m_machineSpeed*Time.deltaTime;
		if (m_angle<0.0f) m_angle += 360.0f;
		if (m_angle>=360.0f) m_angle -= 360.0f;
		m_position.y = -Mathf.Sin(Mathf.Deg2Rad*m_angle)*m_machineFactor;
		
		// Clicking the banner only flips m_bannerOn. The width then moves at m_bannerSpeed and is
		// clamped, so a click mid-slide reverses from the current width.
		if (m_bannerOn) {
			m_bannerX += m_bannerSpeed*Time.deltaTime;
			if (m_bannerX>=m_bannerXMax) m_bannerX = m_bannerXMax;
		}
		else {
			m_bannerX -= m_bannerSpeed*Time.deltaTime;
			if (m_bannerX<0.0f) m_bannerX = 0.0f;
		}
	}

	void DrawPopup()
	{
		Rect l_rect;

		var l_messages = MB_PersistentData.m_instance.GetEtCaetera().GetPushMessages();
		// With no push messages nothing is drawn, not even the ball.
		if (l_messages.Count>0) {
			if (m_popupBall.GuiButton(Utility_Misc.UpdateDimension(m_popupBall.m_position), string.Empty, m_popupBall.m_style)) {
				m_popupOn = !m_popupOn;
				// Closing the popup clears the messages, so the ball is gone from the next frame
				// on.
				if (!m_popupOn) {
					MB_PersistentData.m_instance.GetEtCaetera().ClearPushMessages();
				}
			}
			// The icon and count show while the new-news counter is above zero, and the number
			// drawn is that counter.
			if (MB_PersistentData.m_instance.GetEtCaetera().GetNewsNewNb()>0) {
				GUI.DrawTexture(Utility_Misc.UpdateDimension(m_popupItemIcon.m_position), m_popupItemIcon.m_texture);
				Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_popupNb), 
				                      string.Empty+MB_PersistentData.m_instance.GetEtCaetera().GetNewsNewNb(), 
				                      m_menu.m_style01, 
				                      false, 0, 0, Color.white, Color.black, TextAnchor.MiddleCenter);
			}
			if (m_popupOn) {
				GUI.DrawTexture(Utility_Misc.UpdateDimension(m_popupBackground.m_position), m_popupBackground.m_texture);

				l_rect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
				for(int t=0; t<l_messages.Count; t++)
				{
					GUI.DrawTexture(Utility_Misc.UpdateDimension(m_popupPoint.m_position, l_rect), m_popupPoint.m_texture);
					// Word wrap is switched on only for the message text and off again right
					// after. m_style02 belongs to MB_Menu and is also used by other screens.
					m_menu.m_style02.wordWrap = true;
					Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_popupItemText, l_rect), 
					                      string.Empty+(l_messages[t]), 
					                      m_menu.m_style02, 
					                      false, 0, 0, Color.white, Color.black, TextAnchor.UpperLeft);
					m_menu.m_style02.wordWrap = false;
					l_rect.y -= m_popupItemDeltay;
				}
			}
		}
	}
	
	void DrawBanner()
	{
		Rect l_rect;
		// Width of the banner's button part. It lines up the strip, the left cap and the group.
		float l_width=52.0f;
		
		// Banner
		m_bannerCenter.m_position.x = m_banner.m_position.x - m_bannerX + 4.0f + l_width;
		m_bannerCenter.m_position.width = m_bannerX;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_bannerCenter.m_position), m_bannerCenter.m_texture);
		m_bannerLeft.m_position.x = m_bannerCenter.m_position.x - m_bannerLeft.m_position.width;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_bannerLeft.m_position), m_bannerLeft.m_texture);
		// Banner - Button
		if (m_banner.GuiButton(Utility_Misc.UpdateDimension(m_banner.m_position), string.Empty, m_banner.m_style)) {
			m_bannerOn = !m_bannerOn;
		}
		
		// Buttons in banner
		l_rect = m_banner.m_position;
		// The group is m_bannerXMax wide and ends at the button's x plus l_width. Buttons pushed
		// outside it are clipped while the banner is not fully open.
		l_rect.x -= m_bannerXMax-(l_width);
		l_rect.width = m_bannerXMax;
		GUI.BeginGroup(Utility_Misc.UpdateDimension(l_rect));
		// Read once so all four buttons use the same layout choice in this pass.
		bool l_gameCenterEnabled = MB_PersistentData.m_instance.GetGameCenter().IsLeaderBoardEnable();
		// Raptr
		if (l_gameCenterEnabled) {
			l_rect = new Rect(m_raptr.m_position);
		}
		else {
			l_rect = new Rect(m_raptrNoGameCenter);
		}
		// Converts to group-local coordinates. The x term works out to m_bannerXMax - m_bannerX +
		// 4. With max 300 and the banner half open (150), buttons shift 154 to the right.
		// Subtracting the banner's y moves the rect into the group's coordinates.
		l_rect.x += m_bannerCenter.m_position.x - (m_banner.m_position.x-m_bannerXMax) - l_width;
		l_rect.y -= m_banner.m_position.y;
		if (m_raptr.GuiButton(Utility_Misc.UpdateDimension(l_rect), string.Empty, m_raptr.m_style)) {
			Application.OpenURL(MB_PersistentData.m_woaRaptr);
		}
		// GameCenter
		if (l_gameCenterEnabled) {
			l_rect = new Rect(m_gameCenter.m_position);
			l_rect.x += m_bannerCenter.m_position.x - (m_banner.m_position.x-m_bannerXMax) - l_width;
			l_rect.y -= m_banner.m_position.y;
			if (m_gameCenter.GuiButton(Utility_Misc.UpdateDimension(l_rect), string.Empty, m_gameCenter.m_style)) {
				MB_PersistentData.m_instance.GetGameCenter().ShowLeaderBoard();
			}
		}
		// FaceBook
		if (l_gameCenterEnabled) {
			l_rect = new Rect(m_faceBook.m_position);
		}
		else {
			l_rect = new Rect(m_faceBookNoGameCenter);
		}
		l_rect.x += m_bannerCenter.m_position.x - (m_banner.m_position.x-m_bannerXMax) - l_width;
		l_rect.y -= m_banner.m_position.y;
		if (m_faceBook.GuiButton(Utility_Misc.UpdateDimension(l_rect), string.Empty, m_faceBook.m_style)) {
			Application.OpenURL(MB_PersistentData.m_caltabexFaceBook);
		}
		// Twitter
		if (l_gameCenterEnabled) {
			l_rect = new Rect(m_twitter.m_position);
		}
		else {
			l_rect = new Rect(m_twitterNoGameCenter);
		}
		l_rect.x += m_bannerCenter.m_position.x - (m_banner.m_position.x-m_bannerXMax) - l_width;
		l_rect.y -= m_banner.m_position.y;
		if (m_twitter.GuiButton(Utility_Misc.UpdateDimension(l_rect), string.Empty, m_twitter.m_style)) {
			Application.OpenURL(MB_PersistentData.m_caltabexTwitter);
		}
		GUI.EndGroup();
	}
	
	void OnGUI()
	{
		int l_index;

		GUI.depth = m_depth;
		
		// Background
		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_background);

		// Rect is a struct, so the bob offset goes into this copy and m_machine's stored position
		// stays unchanged. The smokes are placed relative to the moved rect, so they bob with the
		// machine.
		Rect l_rectMachine = m_machine.m_position;
		l_rectMachine.x += m_position.x;
		l_rectMachine.y += m_position.y;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(l_rectMachine), m_machine.m_texture);
		
		// Machine smokes			
		l_index = (int)(Time.time*m_smokeLeftFps)%m_menu.m_smokes.Length;
		Rect l_rectSmoke = m_smokeLeft;
		l_rectSmoke.x += l_rectMachine.x;
		l_rectSmoke.y += l_rectMachine.y;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(l_rectSmoke), m_menu.m_smokes[l_index]);
		l_index = (int)(Time.time*m_smokeRightFps)%m_menu.m_smokes.Length;
		l_rectSmoke = m_smokeRight;
		l_rectSmoke.x += l_rectMachine.x;
		l_rectSmoke.y += l_rectMachine.y;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(l_rectSmoke), m_menu.m_smokes[l_index]);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_title.m_position), m_title.m_texture);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_logo.m_position), m_logo.m_texture);
		
		// Left/Right wheels
		l_index = (int)(Time.time*m_wheelLeftFps)%m_menu.m_wheels.Length;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_wheelLeft), m_menu.m_wheels[l_index]);
		l_index = (int)(Time.time*m_wheelRightFps)%m_menu.m_wheels.Length;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_wheelRight), m_menu.m_wheels[l_index]);
		
		// Disables the four buttons and the banner while the popup is open. GUI is re-enabled
		// before DrawPopup so the ball can still close the popup.
		GUI.enabled = !m_popupOn;
		
		// Button - play
		if (m_play.GuiButton(Utility_Misc.UpdateDimension(m_play.m_position), string.Empty, m_play.m_style, false, m_menu.m_style01)) {
			m_menu.SetState(MB_MenuState.MB_MenuStateWorld);
		}
		// The play label is drawn over its button separately, while the other three buttons take
		// their text directly.
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_play.m_position), 
		                      MB_PersistentData.m_instance.GetText(31), 
		                      m_menu.m_style01, 
		                      false, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter);
		if (m_store.GuiButton(Utility_Misc.UpdateDimension(m_store.m_position), MB_PersistentData.m_instance.GetText(32), m_store.m_style, false, m_menu.m_style01)) {
			m_menu.SetState(MB_MenuState.MB_MenuStateStore);
		}
		if (m_leaderBoard.GuiButton(Utility_Misc.UpdateDimension(m_leaderBoard.m_position), MB_PersistentData.m_instance.GetText(33), m_leaderBoard.m_style, false, m_menu.m_style01)) {
			m_menu.SetState(MB_MenuState.MB_MenuStateLeaderBoard);
		}
		if (m_settings.GuiButton(Utility_Misc.UpdateDimension(m_settings.m_position), string.Empty+MB_PersistentData.m_instance.GetText(34), m_settings.m_style, false, m_menu.m_style01)) {
			m_menu.SetState(MB_MenuState.MB_MenuStateSettings);
		}
		
		DrawBanner();
		
		GUI.enabled = true;
		
		DrawPopup();
	}
}
