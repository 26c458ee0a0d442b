/*
 * Draws the leaderboard screen with Unity's immediate-mode GUI. Each OnGUI pass paints the
 * background layers, then the player's own rank, name, score and cup total, the column headers,
 * the page arrows, two tabs, an optional GameCenter button and a back button. The page index in
 * m_page is set from outside through SetPage and is clamped every frame against the leaderboard's
 * page count before the arrows use it. The tab drawn as selected comes from m_buttonsState, set
 * through SetButtonState. Choosing a tab, or going back, asks the MB_Menu found in Start to change
 * state.
 */
using UnityEngine;

using MB_Menu_Texture = MB_Menu.MB_Menu_Texture;
using MB_MenuState = MB_Menu.MB_MenuState;
using MB_MenuAchButtonsState = MB_Menu_Achievements.MB_MenuAchButtonsState;

public class MB_Menu_LeaderBoard : MonoBehaviour
{
	public int m_depth;

	/// <summary>
	/// Both tab toggles share this style. OnGUI rewrites its normal and active backgrounds and its
	/// font before drawing them, so Inspector values for those are replaced every frame.
	/// </summary>
	public GUIStyle m_style01;

	public Texture2D m_background;

	public MB_Menu_Button m_back;

	public MB_Menu_Texture m_window;

	public MB_Menu_Texture m_backCoin;

	public Texture2D m_allTextureOn;
	public Texture2D m_allTextureOff;

	public Texture2D m_achTextureOn;
	public Texture2D m_achTextureOff;

	public Texture2D m_column;

	public Rect m_buttonAll = new Rect(0, 0, 0, 0);
	public Rect m_buttonAchievements = new Rect(0, 0, 0, 0);

	public MB_Menu_Texture m_frameUp;
	public Rect m_titleRankText = new Rect(0, 0, 0, 0);
	public Rect m_titleNameText = new Rect(0, 0, 0, 0);
	public Rect m_titleScoreText = new Rect(0, 0, 0, 0);
	public Rect m_titleRank = new Rect(0, 0, 0, 0);
	public Rect m_titleName = new Rect(0, 0, 0, 0);
	public Rect m_titleScore = new Rect(0, 0, 0, 0);
	public Rect m_titleWheel = new Rect(0, 0, 0, 0);

	public MB_Menu_Button m_buttonUp;
	public MB_Menu_Button m_buttonDown;

	public MB_Menu_Button m_gameCenter;
	
	private MB_Menu m_menu;
	/// <summary>
	/// Selects which of the two tabs is drawn as checked. It is set only through SetButtonState.
	/// </summary>
	private MB_MenuAchButtonsState m_buttonsState;
	
	/// <summary>
	/// Zero-based page index. It may hold any value between frames because OnGUI clamps it before
	/// use.
	/// </summary>
	private int m_page;

	void Start()
	{
		// GameObject.Find returns null when no object is named Menu, and GetComponent would then
		// throw. OnGUI needs m_menu for its styles and state changes.
		m_menu = GameObject.Find("Menu").GetComponent<MB_Menu>();
	}

	public void SetButtonState(MB_MenuAchButtonsState val)
	{
		m_buttonsState = val;
	}

	public void SetPage(int index)
	{
		m_page = index;
	}
	
	void OnGUI()
	{
		bool l_state;
		
		GUI.depth = m_depth;
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_background);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backCoin.m_position), m_backCoin.m_texture);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_window.m_position), m_window.m_texture);
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_frameUp.m_position), m_frameUp.m_texture);
		// The stored rank is zero-based and negative when unranked. A rank of -1 shows as empty
		// text, and a rank of 0 shows as 1.
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_titleRank), 
		                      (MB_PersistentData.m_instance.m_player.m_rank<0?string.Empty:string.Empty+(MB_PersistentData.m_instance.m_player.m_rank+1)), m_menu.m_style02, 
		                      true, 2, 2, Color.white, Color.black, TextAnchor.MiddleLeft, Vector3.one);
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_titleName), 
		                      MB_PersistentData.m_instance.m_player.m_name, m_menu.m_style02, 
		                      true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_titleScore), 
		                      string.Empty+MB_PersistentData.m_instance.WorldGetGlobalScoreAll(), m_menu.m_style02, 
		                      true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_titleWheel), 
		                      string.Empty+MB_PersistentData.m_instance.WorldGetglobalCupsAll(), m_menu.m_style02, 
		                      true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);

		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_titleRankText), 
		                      (MB_PersistentData.m_instance.GetText(55)), 
		                      m_menu.m_style01, true, 2, 2, new Color(0.390625f, 0.78125f, 0.01953125f), Color.black, TextAnchor.MiddleCenter, Vector3.one);
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_titleNameText), 
		                      (MB_PersistentData.m_instance.GetText(56)), 
		                      m_menu.m_style01, true, 2, 2, new Color(0.390625f, 0.78125f, 0.01953125f), Color.black, TextAnchor.MiddleCenter, Vector3.one);
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_titleScoreText), 
		                      (MB_PersistentData.m_instance.GetText(57)), 
		                      m_menu.m_style01, true, 2, 2, new Color(0.390625f, 0.78125f, 0.01953125f), Color.black, TextAnchor.MiddleCenter, Vector3.one);

		int l_nbPages = MB_PersistentData.m_instance.GetLeaderBoard().GetTotalPages();
		
		// The clamps run in this order. With 5 pages a stored 7 becomes 4. With 0 pages m_page
		// ends at -1, because it is first raised to 0 and then lowered to l_nbPages-1.
		if (m_page < 0) m_page = 0;
		if (m_page >= l_nbPages) m_page = l_nbPages-1;

		// Changing page re-requests that page's players from the leaderboard. At page 0 the up
		// arrow does nothing, and at the last page the down arrow does nothing.
		if (m_buttonUp.GuiButton(Utility_Misc.UpdateDimension(m_buttonUp.m_position), string.Empty, m_buttonUp.m_style)) {
			if (m_page > 0) {
				m_page--;
				MB_PersistentData.m_instance.GetLeaderBoard().GetLeaderBoardPlayers(m_page, true);
			}
		}
		
		if (m_buttonDown.GuiButton(Utility_Misc.UpdateDimension(m_buttonDown.m_position), string.Empty, m_buttonDown.m_style)) {
			if (m_page < (l_nbPages-1)) {
				m_page++;
				MB_PersistentData.m_instance.GetLeaderBoard().GetLeaderBoardPlayers(m_page, true);
			}
		}

		// GUIStyleState is a class, so this variable refers to m_style01's own active state.
		// Setting its background changes the style, and pressing a tab keeps the same look.
		GUIStyleState l_styleActive = m_style01.active;
		Texture2D l_texture = ((m_buttonsState==MB_MenuAchButtonsState.MB_StateAll) ? m_allTextureOn : m_allTextureOff);
		m_style01.normal.background = l_texture;
		l_styleActive.background = l_texture;
		m_style01.font = m_menu.m_style01.font;
		// The toggle is checked when this tab is current. The state change fires only when it
		// returns true while this tab is not already selected.
		l_state = GUI.Toggle(Utility_Misc.UpdateDimension(m_buttonAll), (m_buttonsState==MB_MenuAchButtonsState.MB_StateAll), string.Empty+MB_PersistentData.m_instance.GetText(33), m_style01);
		if (l_state && (m_buttonsState!=MB_MenuAchButtonsState.MB_StateAll)) {
			m_menu.SetState(MB_MenuState.MB_MenuStateLeaderBoard, false);
		}

		l_texture = ((m_buttonsState==MB_MenuAchButtonsState.MB_StateAchievements) ? m_achTextureOn : m_achTextureOff);
		m_style01.normal.background = l_texture;
		l_styleActive.background = l_texture;
		l_state = GUI.Toggle(Utility_Misc.UpdateDimension(m_buttonAchievements), (m_buttonsState==MB_MenuAchButtonsState.MB_StateAchievements), string.Empty+MB_PersistentData.m_instance.GetText(43), m_style01);
		if (l_state && (m_buttonsState!=MB_MenuAchButtonsState.MB_StateAchievements)) {
			// Before switching to achievements, the fade's SetState is called with black and two
			// zero values.
			MB_PersistentData.m_instance.GetFade().SetState(true, Color.black, 0.0f, 0.0f);
			m_menu.SetState(MB_MenuState.MB_MenuStateAchievements, false);
		}

		// GameCenter
		if (MB_PersistentData.m_instance.GetGameCenter().IsLeaderBoardEnable()) {
			if (m_gameCenter.GuiButton(Utility_Misc.UpdateDimension(m_gameCenter.m_position), string.Empty, m_gameCenter.m_style)) {
				MB_PersistentData.m_instance.GetGameCenter().ShowLeaderBoard();
			}
		}
		
		// Back
		if (m_back.GuiButton(Utility_Misc.UpdateDimension(m_back.m_position), string.Empty, m_back.m_style)) {
			m_menu.SetState(MB_MenuState.MB_MenuStateMain, false);
		}
		
		// Gives the GameCenter object its own GUI pass at the end of every frame, after all of
		// this screen's controls.
		MB_PersistentData.m_instance.GetGameCenter().OnGUIDisplay(true);
	}
}
