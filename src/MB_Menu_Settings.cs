/*
 * Draws the settings screen and handles its buttons: music and effects toggles, a reset
 * confirmation, an external link, credits, language cycling, purchase restore, the player ID and
 * version text, and a back button. OnGUI draws the screen each GUI pass and calls OnGUIPopup last
 * when m_popupEnabled is set. Update and OnGUI share two flags: Update opens the popup in restore
 * mode when the store kit reports a finished restore, and the reset button opens it in
 * confirmation mode. Start must run before OnGUI, because every draw reads fonts and wheel frames
 * from the MB_Menu found on the "Menu" object.
 */
using UnityEngine;

public class MB_Menu_Settings : MonoBehaviour 
{
	public enum MB_MenuSoundButtonsState
	{
		MB_StateSoundOn,
		MB_StateSoundOff
	}
	public int m_depth = 0;
	public GUIStyle m_style01;
	public Texture2D m_background;
	public Texture2D m_buttonsoundOn;
	public Texture2D m_buttonsoundOff;
	public Texture2D m_buttonsoundFxOn;
	public Texture2D m_buttonsoundFxOff;
	public MB_Menu.MB_Menu_Texture m_flag = new MB_Menu.MB_Menu_Texture();
	public MB_Menu.MB_Menu_Texture m_backCoin = new MB_Menu.MB_Menu_Texture();
	public MB_Menu_Button m_sound = new MB_Menu_Button();
	public MB_Menu_Button m_soundFx = new MB_Menu_Button();
	public MB_Menu_Button m_reset = new MB_Menu_Button(); 
	public MB_Menu_Button m_more = new MB_Menu_Button();
	public MB_Menu_Button m_credits = new MB_Menu_Button();
	public MB_Menu_Button m_language = new MB_Menu_Button();
	public MB_Menu_Button m_back = new MB_Menu_Button();
	public MB_Menu_Button m_buttonRestore = new MB_Menu_Button();
	public MB_Menu_Button m_cheat = new MB_Menu_Button();
	public MB_Menu.MB_Menu_Text m_playerID = new MB_Menu.MB_Menu_Text();
	public Rect m_wheelLeft = new Rect();
	public Rect m_wheelRight = new Rect();
	public Rect m_version = new Rect();
	public float m_wheelLeftFps;
	public float m_wheelRightFps;
	public MB_Menu.MB_Menu_Texture m_popupBackground = new MB_Menu.MB_Menu_Texture();
	public Texture2D m_popupTransparent;
	public Rect m_popupText = new Rect();
	public MB_Menu_Button m_popupYes = new MB_Menu_Button();
	public MB_Menu_Button m_popupNo = new MB_Menu_Button();
	public Rect m_popupNoRestore = new Rect();
	private MB_Menu m_menu = null;
	/// <summary>
	/// True while a popup covers the screen; OnGUI disables all buttons behind it while it is set.
	/// </summary>
	private bool m_popupEnabled;
	/// <summary>
	/// Chooses the popup variant: true shows the restore message with a single close button, false
	/// shows the yes/no confirmation.
	/// </summary>
	private bool m_popupEnabledRestore;
	
	// Use this for initialization
	public void Start () 
	{
		m_menu = GameObject.Find("Menu").GetComponent<MB_Menu>();
	}
	
	// Update is called once per frame
	public void Update () 
	{
		// Polls the store kit's restored flag and clears it once read, so each restore opens the
		// popup only once.
		if(MB_PersistentData.m_instance.GetStoreKit().GetRestored() == true)
		{
			m_popupEnabled = true;
			m_popupEnabledRestore = true;
			MB_PersistentData.m_instance.GetStoreKit().SetRestored(false);
		}	
	}
	
	public void OnGUIPopup()
	{
		// The style belongs to the shared menu, so its wordWrap is saved here and restored after
		// the popup text, leaving other screens unchanged.
		bool wordWrap = m_menu.m_style01.wordWrap;
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_popupTransparent);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_popupBackground.m_position), m_popupBackground.m_texture);
		m_menu.m_style01.wordWrap = true;
		
		// Text index 77 is the restore message and 0 is the confirmation question.
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_popupText), MB_PersistentData.m_instance.GetText(!m_popupEnabledRestore ? 0 : 77), m_menu.m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one);
		
		m_menu.m_style01.wordWrap = wordWrap;

		if(m_popupEnabledRestore == false)
		{
			if(m_popupNo.GuiButton(Utility_Misc.UpdateDimension(m_popupNo.m_position), "" + MB_PersistentData.m_instance.GetText(48), m_popupNo.m_style, false, m_menu.m_style01))
			{
				m_popupEnabled = false;
			}
			
			if(m_popupYes.GuiButton(Utility_Misc.UpdateDimension(m_popupYes.m_position), "" + MB_PersistentData.m_instance.GetText(49), m_popupYes.m_style, false, m_menu.m_style01))
			{
				// Confirming calls SavePrefs(true), plays the menu sound and closes the popup.
				MB_PersistentData.m_instance.SavePrefs(true);
				MB_PersistentData.m_instance.PlaySound("Menu");
				m_popupEnabled = false;
			}
		}
		else
		{
			// The restore variant places its close button at m_popupNoRestore and clears both
			// flags, so the next popup opens in confirmation mode.
			if(m_popupNo.GuiButton(Utility_Misc.UpdateDimension(m_popupNoRestore), MB_PersistentData.m_instance.GetText(40), m_popupNo.m_style, false, m_menu.m_style01))
			{
				m_popupEnabledRestore = false;
				m_popupEnabled = false;
			}
		}
	}
	
	public void OnGUI()
	{
		GUI.depth = m_depth;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_background);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backCoin.m_position), m_backCoin.m_texture);
		
		// Picks the wheel animation frame from elapsed time, for example Time.time 2.5 at 8 fps
		// gives 20, which with 6 frames is frame 2; the two wheels can spin at different rates.
		int frame = (int)((Time.time * m_wheelLeftFps)) % m_menu.m_wheels.Length;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_wheelLeft), m_menu.m_wheels[frame]);
		frame = (int)((Time.time * m_wheelRightFps)) % m_menu.m_wheels.Length;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_wheelRight), m_menu.m_wheels[frame]);
		
		GUI.enabled = !m_popupEnabled;
		
		// GUIStyleState is a reference, so setting styleState.background changes the button's
		// normal state; the active state gets the same texture so the icon does not change while
		// pressed.
		GUIStyleState styleState = m_sound.m_style.normal;
		Texture2D texture = MB_PersistentData.m_instance.m_settings.m_sound ? m_buttonsoundOn : m_buttonsoundOff;
		m_sound.m_style.active.background = texture;
		styleState.background = texture;	
		
		if(m_sound.GuiButton(Utility_Misc.UpdateDimension(m_sound.m_position), "", m_sound.m_style))
		{
			// The second argument of SetSound selects the channel: false for music here, true for
			// effects below.
			MB_PersistentData.m_instance.SetSound(!MB_PersistentData.m_instance.m_settings.m_sound, false);
			
			if(MB_PersistentData.m_instance.m_settings.m_sound == true)
			{
				MB_PersistentData.m_instance.PlaySound("Menu");
			}
			else
			{
				MB_PersistentData.m_instance.StopSound();
			}
		}
		
		
		styleState = m_soundFx.m_style.normal;
		texture = MB_PersistentData.m_instance.m_settings.m_soundFx ? m_buttonsoundFxOn : m_buttonsoundFxOff;
		m_soundFx.m_style.active.background = texture;
		styleState.background = texture;	
		
		if(m_soundFx.GuiButton(Utility_Misc.UpdateDimension(m_soundFx.m_position), "", m_soundFx.m_style))
		{
			MB_PersistentData.m_instance.SetSound(!MB_PersistentData.m_instance.m_settings.m_soundFx, true);
		}
		
		
		
		if(m_reset.GuiButton(Utility_Misc.UpdateDimension(m_reset.m_position), "" + MB_PersistentData.m_instance.GetText(44), m_reset.m_style, false, m_menu.m_style01))
		{
			m_popupEnabled = true;
		}
				
		if(m_more.GuiButton(Utility_Misc.UpdateDimension(m_more.m_position), "" + MB_PersistentData.m_instance.GetText(45), m_more.m_style, false, m_menu.m_style01))	
		{
			Application.OpenURL(MB_PersistentData.m_caltabexAndroid);
		}
		
		if(m_credits.GuiButton(Utility_Misc.UpdateDimension(m_credits.m_position), "" + MB_PersistentData.m_instance.GetText(46), m_credits.m_style, false, m_menu.m_style01))
		{
			m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateCredits);
		}
		
		if(m_language.GuiButton(Utility_Misc.UpdateDimension(m_language.m_position), MB_PersistentData.m_instance.GetText(47), m_language.m_style, false, m_menu.m_style01))
		{
			// Cycles through the languages and wraps to 0 past the last one, for example with 3
			// languages index 2 becomes 3 and then 0; the menu then reloads its localized assets.
			MB_PersistentData.m_instance.m_player.m_language++;
			
			if(MB_PersistentData.m_instance.m_player.m_language >= MB_PersistentData.m_instance.m_languages.Length)
				MB_PersistentData.m_instance.m_player.m_language = 0;
			
			MB_PersistentData.m_instance.SetLanguage(MB_PersistentData.m_instance.m_player.m_language);
			
			m_menu.ResetLanguage();
		}
		
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_flag.m_position), m_flag.m_texture);
		
		if(m_buttonRestore.GuiButton(Utility_Misc.UpdateDimension(m_buttonRestore.m_position), MB_PersistentData.m_instance.GetText(76), m_buttonRestore.m_style, false, m_menu.m_style01))
		{
			// A restore is only requested when the store kit reports it can buy.
			if(MB_PersistentData.m_instance.GetStoreKit().CanBuy() == true)
			{
				MB_PersistentData.m_instance.GetStoreKit().Restore();
			}
		}
		
		m_playerID.m_text = "ID: " + MB_PersistentData.m_instance.m_player.m_id;
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_playerID.m_position), m_playerID.m_text, m_menu.m_style02, false, 0, 0, Color.black, Color.black, TextAnchor.MiddleRight, Vector3.one);
		
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_version), MB_PersistentData.m_instance.m_version, m_menu.m_style02, false, 0, 0, Color.black, Color.black, TextAnchor.MiddleRight, Vector3.one);
		
		if(m_back.GuiButton(Utility_Misc.UpdateDimension(m_back.m_position), "", m_back.m_style))
		{
			m_menu.SetState(MB_Menu.MB_MenuState.MB_MenuStateMain);
			// Leaving the screen also closes any open popup, so it is not still showing on return.
			m_popupEnabled = false;
		}
		
		// Re-enabled before the popup is drawn so that the popup's own buttons stay clickable.
		GUI.enabled = true;
		
		if(m_popupEnabled == true)
		{
			OnGUIPopup();
		}
	}
	
	public void ResetLanguage(string lang, string lreal)
	{	
		// Loads a texture with the current flag's name from the per-language folder under
		// Resources, using lreal as the folder name.
		string path = "Bitmaps/Menus/Settings/Languages/" + lreal + "/";
		m_flag.m_texture = (Resources.Load(path + m_flag.m_texture.name) as Texture2D);
	}
}
