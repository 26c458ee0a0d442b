/*
 * Runs one level: finds the scene's character, water, HUD and results screen, then steps a state
 * machine each unpaused frame (wait for the tutorial, a two-second STAGE/GO countdown, timed play
 * until the character reaches the finish, then end and results). Per-run values such as time, best
 * progression, win and best-score flags go into the playing data of MB_PersistentData. The end
 * state saves the score and starts a white fade. At the fade's halfway point it shows the results
 * screen and destroys this object and the "Data" object. The HUD reads progression, pause state
 * and flash alpha from here.
 */
using UnityEngine;

public class MB_Game : MonoBehaviour
{
    // MB_Game :
    public enum MB_GameState
    {
        MB_GameStateWait,
        MB_GameStatePreStart,        

        MB_GameStateStart,
        MB_GameStateMove,
        MB_GameStateEnd,
        MB_GameStateResults,
    };

    private MB_GameState                    m_state;
    /// <summary>
    /// Seconds spent in the current state; SetState zeroes it, and Update adds to it only while
    /// unpaused.
    /// </summary>
    private float                           m_stateTime;
    private bool                            m_pause;

    private GameObject                      m_background;
    private MB_Character                    m_character;
    private MB_Water                        m_water;
    
    private MB_Game_Result                  m_results;

    private Vector3                         m_startPosition;
    private Vector3                         m_endPosition;

    private MB_Game_Hud                     m_hud;    
    private GameObject                      m_data;

    /// <summary>
    /// Read by the HUD each frame as the alpha of the full-screen flash overlay; a value of zero
    /// means no overlay is drawn.
    /// </summary>
    public float                            m_flashAlpha;
    public float                            m_flashTimerMax = 0.5f;
    private float                           m_flashTimer;
    private bool                            m_flashEnabled;

    public void Start()
    {
        m_background = GameObject.Find("Background");
        // Sets the texture scale to the background's scale, so the texture tiles once per unit,
        // e.g. a scale of 4×8 repeats it 4 times across and 8 times down.
        m_background.renderer.material.SetTextureScale("_MainTex", new Vector2(m_background.transform.localScale.x, m_background.transform.localScale.y));

        m_character = FindObjectOfType(typeof(MB_Character)) as MB_Character;
        m_water = FindObjectOfType(typeof(MB_Water)) as MB_Water;
        m_hud = FindObjectOfType(typeof(MB_Game_Hud)) as MB_Game_Hud;
        m_results = FindObjectOfType(typeof(MB_Game_Result)) as MB_Game_Result;

        // The results screen reuses the level's background texture.
        m_results.m_background = m_background.renderer.material.GetTexture("_MainTex") as Texture2D;

        m_data = GameObject.Find("Data");
        MB_PersistentData.m_instance.ResetPlayingData();
        MB_PersistentData.m_instance.m_restart = false;

        m_startPosition = m_character.transform.position;
        m_endPosition = GameObject.Find("Finish").transform.position;
        // Distance from the character's spawn up to the "Finish" object; GetProgression uses the
        // same two points.
        MB_PersistentData.m_instance.m_playingData.m_distanceMax = m_endPosition.y - m_startPosition.y;

        // The results screen stays hidden while playing; EnableGame turns it back on.
        m_results.gameObject.active = false;

        Input.ResetInputAxes();

        // The view width is kept at 640 world units, e.g. at 320×480 the size is 640/320 × 240 =
        // 480, so the width is 2 × 480 × 320/480 = 640.
        Camera.mainCamera.orthographicSize = 640.0f / Screen.width * (Screen.height / 2);

        // The world index is zero-based, so world 0 plays "World_01".
        MB_PersistentData.m_instance.PlaySound("World_" + (MB_PersistentData.m_instance.m_world + 1).ToString("d2"), false);       

        if (MB_PersistentData.m_instance.GetTutorial().GetEnable() == true)
        {
            MB_PersistentData.m_instance.GetTutorial().SetTutorial(true, true);
        }
        else
        {
            MB_PersistentData.m_instance.SetAdvertising();
        }

        MB_PersistentData.m_instance.GetEtCaetera().LoadingDialogExit();

        ResetLanguage();
    }

    /// <summary>
    /// Reloads the HUD and tutorial fonts for the player's language and passes the language code on
    /// to the results screen.
    /// </summary>
    public void ResetLanguage()
    {
        string languageFolder = string.Empty;

        string localisation = MB_PersistentData.m_instance.m_languages[MB_PersistentData.m_instance.m_player.m_language].m_language;
        string localisationReal = localisation;
        // "_Us" uses the "_En" resources, but the results screen also gets the unmapped code.
        if (localisation == "_Us")
        {
            localisation = "_En";
        }

        if (localisation == "_Ru")
        {
            // Only Russian loads fonts from a subfolder. Other languages reload the same-named
            // font from "Fonts/".
            languageFolder = "Languages/_Ru/";
        }

        m_hud.m_style01.font = Resources.Load("Fonts/" + languageFolder + m_hud.m_style01.font.name) as Font;
        m_hud.m_style02.font = Resources.Load("Fonts/" + languageFolder + m_hud.m_style02.font.name) as Font;
        MB_PersistentData.m_instance.GetTutorial().m_style01.font = Resources.Load("Fonts/" + languageFolder + MB_PersistentData.m_instance.GetTutorial().m_style01.font.name) as Font;

        m_results.ResetLanguage(localisation, localisationReal);

        // Frees fonts that the reassigned styles no longer reference.
        Resources.UnloadUnusedAssets();
    }

    public void SetFlashEnable(bool enable)
    {
        m_flashEnabled = enable;
        m_flashTimer = 0.0f;
    }

    public void WallsEnable(bool enable)
    {
        // Turns the colliders of every MB_Wall in the scene on or off.
        MB_Wall[]    walls = FindObjectsOfType(typeof(MB_Wall)) as MB_Wall[];
        for (int i = 0; i < walls.Length; i++)
        {
            walls[i].collider.enabled = enable;
        }
    }

    // GameState :
    public MB_GameState GetState()
    {
        return m_state;
    }

    public void SetState(MB_GameState state)
    {
        m_state = state;
        m_stateTime = 0.0f;
    }

    /// <summary>
    /// Hands the screen over to the results: it detaches and shows them, then destroys this object
    /// and the "Data" object. Unity destroys objects at the end of the frame, so the caller's
    /// remaining code still runs.
    /// </summary>
    public void EnableGame(bool game)
    {
        // Detaching first keeps the results alive if this object is their parent.
        m_results.transform.parent = null;
        m_results.gameObject.active = !game;
        Destroy(gameObject);
        Destroy(m_data);
    }

    public bool IsPlaying()
    {
        // Only the Move state counts as playing, and only while unpaused.
        return (m_state == MB_GameState.MB_GameStateMove && m_pause == false);
    }

    public bool GetPause()
    {
        return m_pause;
    }

    public void SetPause(bool val)
    {
        m_pause = val;
        m_character.SetCharacterOnPause(val);

        // Clears held input so that a press made on the pause controls doesn't carry into play.
        Input.ResetInputAxes();
    }

    // Score :
    public float GetProgression(float y)
    {
        return Mathf.Clamp((y - m_startPosition.y) / (m_endPosition.y - m_startPosition.y), 0.0f, 1.0f);
    }

    public MB_Character GetCharacter()
    {
        return m_character;
    }

    public MB_Water GetWater()
    {
        return m_water;
    }

    public MB_Game_Hud GetHud()
    {
        return m_hud;
    }

    // Update :
    public void Update()
    {
        // While paused, nothing advances: state time, flash timer and play time all freeze.
        if (m_pause == false)
        {
            m_stateTime += Time.deltaTime;

            if (m_flashEnabled == true)
            {
                m_flashTimer += Time.deltaTime;
            }

            switch (m_state)
            {
                case MB_GameState.MB_GameStateWait:
                    {
                        // Play starts only after the tutorial is no longer enabled.
                        if (MB_PersistentData.m_instance.GetTutorial().GetEnable() == false)
                        {
                            SetState(MB_GameState.MB_GameStateStart);
                        }
                    }
                    break;

                case MB_GameState.MB_GameStateStart:
                    {
                        // Shows "STAGE" for the first second and "GO" for the second. At 2 s the
                        // message clears and play begins.
                        int     countdown2StartGame = 2;

                        m_hud.SetMessage((m_stateTime >= countdown2StartGame - 1) ? "GO" : "STAGE");
                        if (m_stateTime >= countdown2StartGame)
                        {
                            m_hud.SetMessage(string.Empty);

                            SetState(MB_GameState.MB_GameStateMove);

                            m_flashEnabled = false;
                        }

                        if (m_flashEnabled == true)
                        {
                            // With a maximum of 0.5, the alpha stays at 1 for 0.5 s and then fades
                            // linearly to 0 at 1.0 s; at 0.75 s it is 0.5.
                            m_flashAlpha = Mathf.Clamp01(1.0f - 1.0f * (m_flashTimer - m_flashTimerMax) / m_flashTimerMax);
                        }
                    }
                    break;

                case MB_GameState.MB_GameStateMove:
                    {
                        // Play time counts only during Move, which is what the HUD timer shows.
                        MB_PersistentData.m_instance.m_playingData.m_time += Time.deltaTime;

                        if (m_character.transform.position.y >= m_endPosition.y)
                        {
                            MB_PersistentData.m_instance.m_playingData.m_win = true;
                            SetState(MB_GameState.MB_GameStateEnd);
                        }

                        float   progression = GetProgression(m_character.transform.position.y);
                        // Keeps the highest progression reached, so falling back never lowers it.
                        if (MB_PersistentData.m_instance.m_playingData.m_progression < progression)
                        {
                            MB_PersistentData.m_instance.m_playingData.m_progression = progression;
                        }
                    }
                    break;

                case MB_GameState.MB_GameStateEnd:
                    {
                        // Flags a best score when this run's total beats the score stored for the
                        // current world and level.
                        if (MB_PersistentData.m_instance.GetPlayingTotalScore() > MB_PersistentData.m_instance.m_worlds[MB_PersistentData.m_instance.m_world].m_levels[MB_PersistentData.m_instance.m_level].m_score)
                        {
                            MB_PersistentData.m_instance.m_playingData.m_scoreBest = true;
                        }

                        if (MB_PersistentData.m_instance.GetFade().GetState() == false)
                        {
                            // A win fades out at once; otherwise the fade waits until 3 s into the
                            // End state.
                            if (MB_PersistentData.m_instance.m_playingData.m_win == true || m_stateTime >= 3.0f)
                            {
                                MB_PersistentData.m_instance.SavePlayingScore();

                                MB_PersistentData.m_instance.GetTapJoy().CloseAd();
                                MB_PersistentData.m_instance.StopSound();
                                MB_PersistentData.m_instance.GetFade().SetState(true, Color.white, 0.4f, 0.0f);
                            }
                        }

                        // At the midpoint of the fade the screen is covered, so the scene swap to
                        // the results isn't seen.
                        if (MB_PersistentData.m_instance.GetFade().GetHalfWay() == true)
                        {
                            SetState(MB_GameState.MB_GameStateResults);
                            EnableGame(false);
                            m_results.InitResults();

                            if (MB_PersistentData.m_instance.m_playingData.m_win == true)
                            {                                
                                // The result sound is taken from the "Victory" or "GameOver" child
                                // of the results object.
                                MB_PersistentData.m_instance.PlaySound(((Utility_Misc.FindChildByName(m_results.transform, "Victory")).GetComponent<AudioSource>()), false);
                        }
                            else
                            {
                                MB_PersistentData.m_instance.PlaySound(((Utility_Misc.FindChildByName(m_results.transform, "GameOver")).GetComponent<AudioSource>()), false);
                            }     
                        }
                    }
                    break;

                case MB_GameState.MB_GameStateResults:                    
                    break;

                default:
                    break;
            }
        }
    }
}
