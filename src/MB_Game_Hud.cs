/*
 * Draws the in-level HUD with Unity's immediate-mode GUI: timer, water-level gauge, climb cursor,
 * bonus counts, the STAGE/GO message and the white flash from MB_Game. It also holds three control
 * modes. In the pause panel, which slides in while the game is paused, the player can resume,
 * restart or quit. The bonus window pauses the game and lists bonus items to buy. The normal mode
 * has buttons for bonus, pause and restart. Update moves the pause panel's offset, and OnGUI draws
 * at that offset. Buttons that start a scene load clear m_active.
 */
using System;
using UnityEngine;

public class MB_Game_Hud : MonoBehaviour
{
    public int      m_depth;
    
    public Font     m_fonts01_Small;
    public Font     m_fonts02_Small;

    public Font     m_fonts01_Medium;
    public Font     m_fonts02_Medium;

    public GUIStyle m_style01;
    public GUIStyle m_style02;

    public MB_Menu.MB_Menu_Texture m_backgroundUpLeft;
    public MB_Menu.MB_Menu_Texture m_backgroundLeft;
    public MB_Menu.MB_Menu_Texture m_finish;
    public MB_Menu.MB_Menu_Texture m_cursor;

    public MB_Menu.MB_Menu_Texture  m_percentGaugeA;
    public MB_Menu.MB_Menu_Texture  m_percentGaugeB;
    public MB_Menu.MB_Menu_Texture  m_percentGaugeC;
    public Texture2D        m_percentGaugeA_Full;
    public Texture2D        m_percentGaugeB_Full;
    public Texture2D        m_percentGaugeC_Full;

    public Texture2D m_flashBackground;

    public Rect     m_timer;
    public Rect[]   m_bonuses;

    public MB_Menu_Button m_pause;
    public MB_Menu_Button m_restart;

    public Vector2 m_cursorPosY;

    public MB_Menu.MB_Menu_Texture m_pauseBackground;
    public Rect m_pauseTitle;
    public MB_Menu_Button m_pauseContinue;
    public MB_Menu_Button m_pauseRestart;
    public MB_Menu_Button m_pauseLevel;
    public MB_Menu_Button m_pauseMenu;
    public float          m_pauseSpeed;
   
    public MB_Menu.MB_Menu_Texture  m_messageGo;
    public Rect             m_messageRect;
    public Rect             m_levelRect;

    public MB_Menu.MB_Menu_Texture m_windowBackground;
    public Rect m_windowCoinsText;
    public MB_Menu.MB_Menu_Texture m_windowCoinsIcon;
    public MB_Menu_Button m_windowBuyAll;
    public MB_Menu_Button m_windowBack;

    public MB_Menu_Button m_bonusEnable;
    public Rect m_itemBonusText;
    public Rect m_itemBonusDesc;
    public MB_Menu.MB_Menu_Texture m_itemIcon;
    public Rect m_itemBonusCoins;
    public MB_Menu.MB_Menu_Texture m_itemCoinsIcon;
    public MB_Menu_Button[] m_itemBuy;
    public float  m_deltay;

    public Rect m_loading;

    private MB_Game   m_game;
    private string    m_message = string.Empty;
    /// <summary>
    /// Vertical slide offset of the pause panel, kept between minus the screen height (hidden) and
    /// 0 (fully shown); it starts hidden.
    /// </summary>
    private float     m_pauseOffsetY = -Utility_Misc.m_screenRect.height;
    /// <summary>
    /// Becomes false once a button has requested a scene load; its negation is passed to every
    /// GuiButton call.
    /// </summary>
    private bool      m_active = true;
    /// <summary>
    /// True while the bonus shop window is open.
    /// </summary>
    private bool      m_bonuswindow = false;

    public void Start()
    {
        m_game = FindObjectOfType(typeof(MB_Game)) as MB_Game;
        // Loads the left strip for the current world, one-based and two digits, e.g. world 2 loads
        // "BackgroundLeft_03".
        m_backgroundLeft.m_texture = Resources.Load("Bitmaps/Countries/BackgroundLeft_" + (MB_PersistentData.m_instance.m_world + 1).ToString("d2")) as Texture2D;

        // Small and medium screens swap in smaller fonts; any other size keeps the fonts set on
        // the styles.
        if (Utility_Misc.SmallScreen() == Utility_Misc.MB_ScreenSize.MB_Small)
        {
            m_style01.font = m_fonts01_Small;
            m_style02.font = m_fonts02_Small;
        }
        else if (Utility_Misc.SmallScreen() == Utility_Misc.MB_ScreenSize.MB_Medium)
        {
            m_style01.font = m_fonts01_Medium;
            m_style02.font = m_fonts02_Medium;
        }
    }

    /// <summary>
    /// Draws a three-part vertical gauge for a percentage from 0 to 100. It draws the empty up,
    /// center and down pieces first, then overlays the full textures.
    /// </summary>
    public void DrawProgression(float percent, MB_Menu.MB_Menu_Texture  up,  MB_Menu.MB_Menu_Texture  center, MB_Menu.MB_Menu_Texture down, Texture2D upt, Texture2D centert, Texture2D downt)
    {
        GUI.DrawTexture(Utility_Misc.UpdateDimension(up.m_position), up.m_texture);
        GUI.DrawTexture(Utility_Misc.UpdateDimension(center.m_position), center.m_texture);
        GUI.DrawTexture(Utility_Misc.UpdateDimension(down.m_position), down.m_texture);

        if (percent != 0.0f)
        {
            if (percent > 0.0f)
            {
                // The bottom cap fills as soon as the percentage is positive.
                GUI.DrawTexture(Utility_Misc.UpdateDimension(down.m_position), downt);
            }

            // The center fills from the bottom: the height is scaled and y is moved so the bottom
            // edge stays put. For y 100, height 200 and 25 %, it draws height 50 at y 250.
            Rect    position = center.m_position;
            position.height *= percent / 100.0f;
            position.y = center.m_position.y + center.m_position.height - position.height;
            GUI.DrawTexture(Utility_Misc.UpdateDimension(position), centert);

            // The top cap fills only at exactly 100. GetProgression's clamp makes 1.0 × 100
            // reachable once the water reaches the finish.
            if (percent == 100.0f)
            {
                GUI.DrawTexture(Utility_Misc.UpdateDimension(up.m_position), upt);
            }
        }
    }

    public string   GetMessage()
    {
        return m_message;
    }

    public void     SetMessage(string str)
    {
        m_message = str;
    }

    public void Update()
    {
        // Slides the pause panel up and away at m_pauseSpeed units per second unless the game is
        // paused for the pause menu. The bonus window pauses the game but keeps the panel hidden.
        if (m_game.GetPause() == false || m_bonuswindow == true)
        {
            m_pauseOffsetY -= m_pauseSpeed * Time.deltaTime;
            if (m_pauseOffsetY < -Utility_Misc.m_screenRect.height)
            {
                m_pauseOffsetY = -Utility_Misc.m_screenRect.height;
            }
        }
        else
        {
            // Slides the panel down while paused until the offset reaches 0.
            m_pauseOffsetY += m_pauseSpeed * Time.deltaTime;
            if (m_pauseOffsetY > 0.0f)
            {
                m_pauseOffsetY = 0.0f;
            }
        }
    }

    public void OnGUI()
    {
        // Play time in whole milliseconds. Minutes and Seconds are components, so 75.4 s shows
        // "01:15", and minutes wrap after an hour.
        TimeSpan playingSpan = new TimeSpan(0, 0, 0, 0, (int)(MB_PersistentData.m_instance.m_playingData.m_time * 1000.0f));        
        string time = string.Format("{0:D2}:{1:D2}", playingSpan.Minutes, playingSpan.Seconds);
       
        // Carries the negated slide offset and is given to every pause-panel element, so they all
        // move together.
        Rect    position = new Rect(0.0f, -m_pauseOffsetY, 0.0f, 0.0f);

        GUI.depth = m_depth;

        GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backgroundUpLeft.m_position), m_backgroundUpLeft.m_texture);
        GUI.DrawTexture(Utility_Misc.UpdateDimension(m_backgroundLeft.m_position), m_backgroundLeft.m_texture);

        Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_timer), time, m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleLeft, Vector3.one);

        // The gauge follows the water's height, not the character's.
        DrawProgression(m_game.GetProgression(m_game.GetWater().GetPosition().y) * 100.0f, m_percentGaugeA, m_percentGaugeB, m_percentGaugeC, m_percentGaugeA_Full, m_percentGaugeB_Full, m_percentGaugeC_Full);

        // One slot per bonus rect, each showing the icon and count of bonus shop item i.
        for(int i = 0; i < m_bonuses.Length; i++)
        {
            Rect    bonusPosition = new Rect(m_bonuses[i]);
            MB_PersistentData.MB_ShopItem   item = MB_PersistentData.m_instance.GetShopItem(i, MB_PersistentData.MB_ShopItemType.MB_TypeBonus);

            GUI.DrawTexture(Utility_Misc.UpdateDimension(bonusPosition), item.m_icon);
            // The count label is drawn 2 units above the icon's rect, e.g. "3x".
            bonusPosition.y -= 2;
            Utility_Misc.DrawText(Utility_Misc.UpdateDimension(bonusPosition), string.Empty + item.m_owned + "x", m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.UpperLeft, Vector3.one);
        }
        GUI.DrawTexture(Utility_Misc.UpdateDimension(m_finish.m_position), m_finish.m_texture);

        // m_cursorPosY holds the cursor's y at the start (x) and at the finish (y). With 400 and
        // 100 and a progression of 0.5, it sits at 250 plus half the texture height, using integer
        // halving.
        m_cursor.m_position.y = m_cursorPosY.x + m_game.GetProgression(m_game.GetCharacter().transform.position.y) * (m_cursorPosY.y - m_cursorPosY.x) + m_cursor.m_texture.height / 2;
        GUI.DrawTexture(Utility_Misc.UpdateDimension(m_cursor.m_position), m_cursor.m_texture);

        if (m_message.Length > 0)
        {
            // "GO" is drawn as an image; any other non-empty message shows a box with a label
            // built from text 4 and the one-based level number.
            if (m_message == "GO")
            {
                GUI.DrawTexture(Utility_Misc.UpdateDimension(m_messageGo.m_position), m_messageGo.m_texture);
            }
            else
            {                
                GUI.Box(Utility_Misc.UpdateDimension(m_messageRect), string.Empty);
                Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_levelRect), MB_PersistentData.m_instance.GetText(4).ToUpper() + " " + (MB_PersistentData.m_instance.m_level + 1), m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one * 1.8f);
            }
        }

        // Pause :
        if (m_pauseOffsetY > -Utility_Misc.m_screenRect.height && m_bonuswindow == false)
        {
            GUI.DrawTexture(Utility_Misc.UpdateDimension(m_pause.m_position, position), m_pause.m_style.normal.background);
            GUI.DrawTexture(Utility_Misc.UpdateDimension(m_restart.m_position, position), m_restart.m_style.normal.background);

            GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect, position), m_pauseBackground.m_texture);
            Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_pauseTitle, position), MB_PersistentData.m_instance.GetText(73), m_style01, true, 2, 2, Color.white, Color.black, TextAnchor.MiddleCenter, Vector3.one * 1.8f);

            if (m_pauseContinue.GuiButton(Utility_Misc.UpdateDimension(m_pauseContinue.m_position, position), MB_PersistentData.m_instance.GetText(63), m_pauseContinue.m_style, m_active == false, m_style01, false) == true)
            {
                // Resuming only clears the pause; the panel then slides away in Update.
                m_game.SetPause(false);    
            }

            if (m_pauseRestart.GuiButton(Utility_Misc.UpdateDimension(m_pauseRestart.m_position, position), MB_PersistentData.m_instance.GetText(64), m_pauseRestart.m_style, m_active == false, m_style01, false) == true)
            {
                MB_PersistentData.m_instance.GetTapJoy().CloseAd();
                MB_PersistentData.m_instance.LoadLevel(MB_PersistentData.m_instance.m_world, MB_PersistentData.m_instance.m_level);
                // After a level or menu load is requested, m_active turns false and stays false
                // for this HUD.
                m_active = false;
            }

            if (m_pauseLevel.GuiButton(Utility_Misc.UpdateDimension(m_pauseLevel.m_position, position), MB_PersistentData.m_instance.GetText(65), m_pauseLevel.m_style, m_active == false, m_style01, false) == true)
            {
                MB_PersistentData.m_instance.GetTapJoy().CloseAd();
                // Sets which menu screen to open before loading the "Menus" scene.
                MB_PersistentData.m_instance.m_menuState = MB_Menu.MB_MenuState.MB_MenuStateLevel;
                MB_PersistentData.m_instance.LoadLevel("Menus");
                m_active = false;
            }

            if (m_pauseMenu.GuiButton(Utility_Misc.UpdateDimension(m_pauseMenu.m_position, position), MB_PersistentData.m_instance.GetText(66), m_pauseMenu.m_style, m_active == false, m_style01, false) == true)
            {
                MB_PersistentData.m_instance.GetTapJoy().CloseAd();
                MB_PersistentData.m_instance.m_menuState = MB_Menu.MB_MenuState.MB_MenuStateMain;
                MB_PersistentData.m_instance.LoadLevel("Menus");
                m_active = false;
            }
        }
        else if (m_bonuswindow == true)
        {
            // In the bonus window, the pause and restart icons are drawn as static images, so only
            // the window's own buttons respond.
            GUI.DrawTexture(Utility_Misc.UpdateDimension(m_pause.m_position), m_pause.m_style.normal.background);
            GUI.DrawTexture(Utility_Misc.UpdateDimension(m_restart.m_position), m_restart.m_style.normal.background);


            GUI.DrawTexture(Utility_Misc.UpdateDimension(m_windowBackground.m_position), m_windowBackground.m_texture);

            Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_windowCoinsText), string.Empty + MB_PersistentData.m_instance.m_player.m_coins, m_style01, false, 0, 0, Color.white, Color.black, TextAnchor.MiddleRight, Vector3.one);
            GUI.DrawTexture(Utility_Misc.UpdateDimension(m_windowCoinsIcon.m_position), m_windowCoinsIcon.m_texture);

            // While a store purchase is in progress, a loading text replaces the buy-all button.
            if (MB_PersistentData.m_instance.GetStoreKit().IsBuying() == false)
            {
                if (m_windowBuyAll.GuiButton(Utility_Misc.UpdateDimension(m_windowBuyAll.m_position), MB_PersistentData.m_instance.GetText(70), m_windowBuyAll.m_style, m_active == false, m_style01, false) == true)
                {
                    MB_PersistentData.m_instance.GetStoreKit().MakePaiement(6);
                }
            }
            else
            {
                Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_loading), MB_PersistentData.m_instance.GetText(54), m_style01, false, 0, 0, Color.white, Color.black, TextAnchor.MiddleRight, Vector3.one);
            }

            // Either Back or the bonus toggle closes the window and unpauses. Because of the
            // short-circuit ||, the toggle button isn't processed on a frame when Back returns
            // true.
            if (m_windowBack.GuiButton(Utility_Misc.UpdateDimension(m_windowBack.m_position), MB_PersistentData.m_instance.GetText(72), m_windowBack.m_style, m_active == false, m_style01, false) == true || m_bonusEnable.GuiButton(Utility_Misc.UpdateDimension(m_bonusEnable.m_position), string.Empty, m_bonusEnable.m_style, m_active == false, null, false) == true)
            {
                m_game.SetPause(false);
                m_bonuswindow = false;
            }

            // Row offset passed to every element of an item row; it goes down by m_deltay per
            // item.
            Rect    pos = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
            for (int i = 0; i < m_itemBuy.Length; i++)
            {
                MB_PersistentData.MB_ShopItem   item = MB_PersistentData.m_instance.GetShopItem(i, MB_PersistentData.MB_ShopItemType.MB_TypeBonus);

                Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_itemBonusText, pos), string.Empty + item.m_owned, m_style01, false, 0, 0, Color.white, Color.black, TextAnchor.UpperRight, Vector3.one);

                GUI.DrawTexture(Utility_Misc.UpdateDimension(m_itemIcon.m_position, pos), item.m_image);

                // Word wrap is switched on only for the description and then back off, because
                // m_style02 is shared with other drawing.
                m_style02.wordWrap = true;
                Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_itemBonusDesc, pos), string.Empty + MB_PersistentData.m_instance.GetText(item.m_descriptionIndex), m_style02, false, 0, 0, Color.white, Color.black, TextAnchor.UpperLeft, Vector3.one);
                m_style02.wordWrap = false;

                Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_itemBonusCoins, pos), string.Empty + item.m_price, m_style01, false, 0, 0, Color.white, Color.black, TextAnchor.MiddleLeft, Vector3.one);
                GUI.DrawTexture(Utility_Misc.UpdateDimension(m_itemCoinsIcon.m_position, pos), m_itemCoinsIcon.m_texture);

                if (m_itemBuy[i].GuiButton(Utility_Misc.UpdateDimension(m_itemBuy[0].m_position, pos), MB_PersistentData.m_instance.GetText(71), m_itemBuy[i].m_style, m_active == false, m_style01, false) == true)
                {
                    // A purchase goes through only for a buyable item the player has enough coins
                    // for, and the preferences are saved right after.
                    if (item.m_buyable == true && MB_PersistentData.m_instance.m_player.m_coins >= item.m_price)
                    {
                        MB_PersistentData.m_instance.BuyShopItem(item);
                        MB_PersistentData.m_instance.SavePrefs(false);
                    }
                }

                pos.y -= m_deltay;
            }
        }
        else
        {
            // With no panel or window open, the bonus button pauses the game and opens the shop
            // window.
            if (m_bonusEnable.GuiButton(Utility_Misc.UpdateDimension(m_bonusEnable.m_position), string.Empty, m_bonusEnable.m_style, m_active == false, null, false) == true)
            {
                m_game.SetPause(true);
                m_bonuswindow = true;
            }

            if (m_pause.GuiButton(Utility_Misc.UpdateDimension(m_pause.m_position), string.Empty, m_pause.m_style, m_active == false, null, false) == true)
            {
                // Pause and restart have no effect while the tutorial is enabled.
                if (MB_PersistentData.m_instance.GetTutorial().GetEnable() == false)
                {
                    m_game.SetPause(true);
                }
            }

            if (m_restart.GuiButton(Utility_Misc.UpdateDimension(m_restart.m_position), string.Empty, m_restart.m_style, m_active == false, null, false) == true)
            {
                if (MB_PersistentData.m_instance.GetTutorial().GetEnable() == false)
                {
                    MB_PersistentData.m_instance.GetTapJoy().CloseAd();
                    // Flags the level load as a restart; MB_Game.Start resets this flag when the
                    // level loads.
                    MB_PersistentData.m_instance.m_restart = true;
                    MB_PersistentData.m_instance.LoadLevel(MB_PersistentData.m_instance.m_world, MB_PersistentData.m_instance.m_level);
                    m_active = false;
                }
            }
        }

        if (m_game.m_flashAlpha != 0.0f)
        {
            // Draws the full-screen flash with MB_Game's alpha and then restores GUI.color, so
            // later GUI isn't tinted.
            GUI.color = new Color(1.0f, 1.0f, 1.0f, m_game.m_flashAlpha);
            GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect), m_flashBackground);
            GUI.color = Color.white;
        }

        // The advertising display is drawn last, after the rest of this HUD.
        MB_PersistentData.m_instance.GetTapJoy().OnGUIDisplay();
    }
}
