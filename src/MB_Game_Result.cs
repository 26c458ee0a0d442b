using UnityEngine;

/// <summary>
/// Player result with respect to the previous game
/// Other specific: the player can change his name by entering an alphanumeric character
/// </summary>
public class MB_Game_Result : MonoBehaviour {
	//global depth
	public int m_depth;

	//background
	public Texture2D m_background;
	//title
	public Texture2D m_congratulations;
	public Texture2D m_gameOver;
	//set aside result time,goal time,result coins,...
	public Texture2D m_cupOnItem;
	//input dialog for player name entering
	public MB_Menu.MB_Menu_Texture m_inputLeft;
	public MB_Menu.MB_Menu_Texture m_inputCenter;
	public MB_Menu.MB_Menu_Texture m_inputRight;
	//score stamp
	public MB_Menu.MB_Menu_Texture m_stamp;
	//title
	public Rect m_congratulationsTitle;
	public Rect m_gameOverTitle;
	public Rect m_worldRect;
	//set asside game results
	public Rect m_aliasText;
	public Rect m_levelComplete;
	public Rect m_timeText;
	public Rect m_time;
	public Rect m_goalText;
	public Rect m_goal;
	public Rect m_coinsText;
	public Rect m_coins;
	public Rect m_scoreText;
	public Rect m_score;
	//result material
	public MB_Menu.MB_Menu_Texture m_table;
	//leader image button
	public MB_Menu_Button m_faceBook;
	public MB_Menu_Button m_twitter;
	public MB_Menu_Button m_replay;
	public MB_Menu_Button m_menu;
	public MB_Menu_Button m_next;
	//cups position
	public Rect[] m_cups;
	//winning/boosing character
	public Rect m_character;
	//timers for computing
	public float[] m_timers;
	public float m_characterSpeed;
	public float m_characterFactor;
	public float m_characterTimeMax;
	//achievements
	public MB_Menu.MB_Menu_Texture m_achievement;
	public float m_achievementTimerMax;
	public float m_achievementTimerSleep;
	//score submitted
	public Rect m_scoreSubmitted;
	public float m_scoreSubmittedSpeed;
	//popup character information
	public MB_Menu.MB_Menu_Texture m_popupBackground;
	public MB_Menu.MB_Menu_Texture m_popupCharacter;
	public Texture2D m_popupTransparent;
	public Rect m_popupText;
	public MB_Menu_Button m_popupOk;

	//input text of the player
	private string m_input=string.Empty;
	//GUI style for inputting text
	GUIStyle m_styleHud01;
	GUIStyle m_styleHud02;
	//elapsed time since EnterResult
	private float m_timer;
	//what is displayed on the screen, not the acurate values
	private int m_displayScore;
	private int m_displayBonus;
	private int m_displayCoins;
	private int m_displayWorld;
	private int m_displayLevel;
	private bool m_stampSoundPlayed;
	//character movement around y
	private float m_angle;
	private float m_characterTime;
	//achievements
	private float m_achievementTimer;
	private float m_achievementY;
	private int m_achievementIndex;
	//facebook message
	private string m_faceBookMessage=string.Empty;
	private string m_faceBookAppName=string.Empty;
	private string m_faceBookCaption=string.Empty;
	//twitter message
	private string m_twitterMessage=string.Empty;
	private string m_achieve=string.Empty;
	//score submitted
	private float m_scoreSubmittedAlpha;
	private bool m_scoreSubmittedAlphaWay;
	//popup character information
	private bool m_popupEnabled;
	private int m_characterIndex;

	//character winning or losing
	private Texture2D m_characterWinLose;
	//character transform
	private Vector2 m_position=Vector2.zero;

	// Use this for initialization
	public void Start () {
		//get active game hud gui style
		MB_Game_Hud hud=FindObjectOfType(typeof(MB_Game_Hud)) as MB_Game_Hud;
		m_styleHud01=hud.m_style01;
		m_styleHud02=hud.m_style02;
		//default input name is player's one
		m_input=MB_PersistentData.m_instance.m_player.m_name;
	}

	/// <summary>
	/// reset different language
	/// </summary>
	/// <param name="lang">
	/// language from resource bitmaps directory
	/// <see cref="System.String"/>
	/// </param>
	/// <param name="lreal">
	/// real language that must be set
	/// <see cref="System.String"/>
	/// </param>
	public void ResetLanguage(string lang,string lreal)
	{
		string strRoot="Bitmaps/Game/Result/Languages/"+lang+"/";
		m_congratulations=Resources.Load(strRoot+m_congratulations.name) as Texture2D;
		m_gameOver=Resources.Load(strRoot+m_gameOver.name) as Texture2D;
		m_stamp.m_texture=Resources.Load(strRoot+m_stamp.m_texture.name) as Texture2D;
	}
	
	// Update is called once per frame
	public void Update () {
		// While the character popup is open all timers stop, so the animations begin only once it
		// is closed.
		if(m_popupEnabled)
			return;
		//elapsed time
		m_timer+=Time.deltaTime;
		//character elapsed time
		m_characterTime+=Time.deltaTime;
		//update transform
		if(m_characterTime<m_characterTimeMax)
		{
			// The angle stays within [0,360) so the sine bob doesn't drift; the character bobs
			// only for m_characterTimeMax seconds.
			m_angle+=m_characterSpeed*Time.deltaTime;
			if(m_angle<0)
				m_angle+=360;
			if(m_angle>=360)
				m_angle-=360;
			m_position.y=-Mathf.Sin(Mathf.Deg2Rad*m_angle)*m_characterFactor;
		}
		else
		{
			// Afterwards the offset shrinks by 1.2 each frame and snaps to 0 below one pixel.
			m_position.y/=1.2f;
			if(Mathf.Abs(m_position.y)<1)
				m_position.y=0;
		}
		//achievement scene update
		if(m_achievementIndex>=0)
		{
			//set new achievement texture
			m_achievement.m_texture=MB_PersistentData.m_instance.m_achievements[MB_PersistentData.m_instance.m_playingData.m_achievementsUnlocked[m_achievementIndex]].m_image;
			//update timer
			m_achievementTimer+=Time.deltaTime;
			//animation in
			if(m_achievementTimer<=m_achievementTimerMax)
				m_achievementY=-m_achievement.m_position.height+m_achievementTimer*(m_achievement.m_position.y+m_achievement.m_position.height)/m_achievementTimerMax;
			//sleep
			else
			if(m_achievementTimer<=m_achievementTimerMax+m_achievementTimerSleep)
			{
				m_achievementY=m_achievement.m_position.y;
			}
			//animation out
			else
			{
				// Slides out at the same speed it came in.
				m_achievementY=m_achievement.m_position.y-(m_achievementTimer-(m_achievementTimerMax+m_achievementTimerSleep))*(m_achievement.m_position.y+m_achievement.m_position.height)/m_achievementTimerMax;
				//if out
				if(m_achievementTimer>=m_achievementTimerMax*2+m_achievementTimerSleep*1)
				{
					// A negative timer gives a pause of m_achievementTimerSleep seconds before the
					// next one enters.
					m_achievementTimer=-m_achievementTimerSleep;
					m_achievementIndex++;
					if(m_achievementIndex>=MB_PersistentData.m_instance.m_playingData.m_achievementsUnlockedNb)
					{
						m_achievementIndex=-1;
						m_achievement.m_texture=null;
					}
				}
			}
		}
		//score submitted ?
		if(MB_PersistentData.m_instance.GetLeaderBoard().GetSentScoreOk())
		{
			//alpha increase
			if(m_scoreSubmittedAlphaWay==false)
			{
				// Ping-pongs the alpha between 0 and 1; OnGUI passes it through Sin, so the peak
				// stays just under full opacity.
				m_scoreSubmittedAlpha+=m_scoreSubmittedSpeed*Time.deltaTime;
				//limit 
				if(m_scoreSubmittedAlpha>=1.0f)
				{
					m_scoreSubmittedAlpha=1.0f;
					m_scoreSubmittedAlphaWay=true;
				}
			}
			//alpha decrease
			else
			{
				m_scoreSubmittedAlpha-=m_scoreSubmittedSpeed*Time.deltaTime;
				//limit 
				if(m_scoreSubmittedAlpha<=0.0f)
				{
					m_scoreSubmittedAlpha=0;
					m_scoreSubmittedAlphaWay=false;
				}
			}
		}
	}

	/// <summary>
	/// Inits & builds the messaging sheet.
	/// </summary>
	public void InitMessages()
	{
		m_faceBookMessage=MB_PersistentData.m_instance.GetText(18)+" "
						+MB_PersistentData.m_instance.GetPlayingTotalScore()+" "
						+MB_PersistentData.m_instance.GetText(19)+" "
						+MB_PersistentData.m_instance.m_worlds[m_displayWorld].name+" "
						+MB_PersistentData.m_instance.GetText(20)+(m_displayLevel+1)+" "
						+MB_PersistentData.m_instance.GetText(21);
		m_faceBookAppName=MB_PersistentData.m_instance.m_player.m_name+" "
						+MB_PersistentData.m_instance.GetText(22)+" "
						+MB_PersistentData.m_instance.WorldGetGlobalScoreAll()+" "
						+MB_PersistentData.m_instance.GetText(23)+" "
						+(int)(MB_PersistentData.m_instance.GetAchievementsUnlockedNb()*100.0f/MB_PersistentData.m_instance.m_achievements.Length)+MB_PersistentData.m_instance.GetText(24)+" (Android)";
		m_faceBookCaption=MB_PersistentData.m_instance.GetText(17);

		m_twitterMessage=MB_PersistentData.m_instance.GetText(25)+" "
						+MB_PersistentData.m_instance.GetPlayingTotalScore()+" "
						+MB_PersistentData.m_instance.GetText(26)+" "
						+MB_PersistentData.m_instance.m_worlds[m_displayWorld].name+" "
						+MB_PersistentData.m_instance.GetText(20)+(m_displayLevel+1)+" "
						+MB_PersistentData.m_instance.GetText(27)+" "
						+MB_PersistentData.m_instance.WorldGetGlobalScoreAll()+" "
						+MB_PersistentData.m_instance.GetText(28);
	}

	/// <summary>
	/// Inits the results.
	/// </summary>
	public void InitResults()
	{
		m_displayScore=MB_PersistentData.m_instance.GetPlayingScore();
		m_displayBonus=MB_PersistentData.m_instance.GetPlayingBonus();
		m_displayCoins=MB_PersistentData.m_instance.GetPlayingCoins();
		m_displayWorld=MB_PersistentData.m_instance.m_world;
		m_displayLevel=MB_PersistentData.m_instance.m_level;
		// The win or lose pose is chosen from the character index, with the number padded to two
		// digits.
		string txt=(MB_PersistentData.m_instance.m_playingData.m_win==true)?"Win_":"Lose_";
		m_characterWinLose=Resources.Load("Bitmaps/Characters/Character_"+txt+(MB_PersistentData.m_instance.GetCharacter()+1).ToString("d2")) as Texture2D;
		//popup case
		m_characterIndex=(m_displayWorld+1);
		if(MB_PersistentData.m_instance.m_playingData.m_characterUnlock)
		{
			m_popupEnabled=true;
			m_popupCharacter.m_texture=Resources.Load("Bitmaps/Characters/Character_Face_"+(m_characterIndex+1).ToString("d2")) as Texture2D;
		}
		//achievement case
		if(MB_PersistentData.m_instance.m_playingData.m_achievementsUnlockedNb>0)
			m_achievementIndex=0;
		else	//disable on first one
			m_achievementIndex=-1;
		//generate messages
		InitMessages();
	}

	/// <summary>
	/// Exits the results.
	/// </summary>
	public void ExitResults()
	{
		//save space
		MB_PersistentData.m_instance.SavePrefs(false);
		//update leaderboard
		MB_PersistentData.m_instance.GetLeaderBoard().SendPlayer(MB_PersistentData.m_instance.m_player.m_id,
																 MB_PersistentData.m_instance.m_player.m_name,
																 MB_PersistentData.m_instance.WorldGetGlobalScoreAll(),
																 MB_PersistentData.m_instance.WorldGetglobalCupsAll());
	}

	/// <summary>
	/// On the gui popup.
	/// </summary>
	public void OnGUIPopup()
	{
		//get word wrap
		bool bwordWrap=m_styleHud01.wordWrap;
		//backgound
		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect),m_popupTransparent);
		//popup dialog
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_popupBackground.m_position),m_popupBackground.m_texture);
		//show text
		m_styleHud01.wordWrap=true;
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_popupText),
							  MB_PersistentData.m_instance.GetShopItem(m_characterIndex,MB_PersistentData.MB_ShopItemType.MB_TypePlayers).m_name+" "+MB_PersistentData.m_instance.GetText(16),
							  m_styleHud01,true,2,2,Color.white,Color.black,TextAnchor.MiddleCenter,Vector3.one);
		m_styleHud01.wordWrap=bwordWrap;
		//if push ok
		if(m_popupOk.GuiButton(Utility_Misc.UpdateDimension(m_popupOk.m_position),string.Empty,m_popupOk.m_style,false))
		{
			m_popupEnabled=false;		
		}
		//show character
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_popupCharacter.m_position),m_popupCharacter.m_texture);
	}

	/// <summary>
	/// Draws the GUI.
	/// </summary>
	public void OnGUI()
	{
		Rect rpos;
		rpos=new Rect();
		TextAnchor oldAlign=m_styleHud02.alignment;
		bool bvisible;
		
		//global depth
		GUI.depth=m_depth;
		
		//draws background (with screen computation such that the background size fit with the screen size)
		Rect stampRect=new Rect(0,0,0,0);
		//aniamte timer at the end
		int displayPoints=0;
		int scorePoints=0;
		int bonusPoints=0;
		int boardPoints=0;
		// The tallies run in sequence: coins fill until m_timers[0], bonus until m_timers[1],
		// score until m_timers[2], and the stamp pulses until m_timers[3], so the four values must
		// be ascending.
		if(m_timer<m_timers[0])
		{
			// Counts up from 0 to the coin total; e.g. 40 coins with m_timers[0]=2 shows
			// 40-(int)(40*1.5/2)=10 at m_timer=0.5.
			boardPoints=m_displayCoins-(int)((m_displayCoins*(m_timers[0]-m_timer)/m_timers[0]));
		}
		else
		{
			boardPoints=m_displayCoins;
			if(m_timer<m_timers[1])
			{
				// The bonus counts over the interval from m_timers[0] to m_timers[1] only; equal
				// timers would divide by zero.
				bonusPoints=m_displayBonus-(int)((m_displayBonus*(m_timers[1]-m_timer)/(m_timers[1]-m_timers[0])));
			}
			else
			{
				bonusPoints=m_displayBonus;
				if(m_timer<m_timers[2])
				{
					scorePoints=m_displayScore-(int)((m_displayScore*(m_timers[2]-m_timer)/(m_timers[2]-m_timers[1])));
				}
				else
				{
					scorePoints=m_displayScore;
					//last step increase stam size then decrease to its origine
					if(m_timer<m_timers[3])
					{
						//the size augmentation is (100%-200%) factor - then 0
						float factor=1.0f+((m_timers[3]-m_timer)/(m_timers[3]-m_timers[2]));
						stampRect.width=factor*m_stamp.m_position.width;
						stampRect.height=factor*m_stamp.m_position.height;
						//central in source rect
						stampRect.x=m_stamp.m_position.x+((m_stamp.m_position.width-stampRect.width)/2);
						stampRect.y=m_stamp.m_position.y+((m_stamp.m_position.height-stampRect.height)/2);
						// The flag makes the stamp sound start only once per results screen, not
						// on every OnGUI call.
						if(m_stampSoundPlayed==false)
						{
							m_stampSoundPlayed=true;
							//plays sound
							if(MB_PersistentData.m_instance.m_playingData.m_scoreBest==true)
								MB_PersistentData.m_instance.PlaySound(Utility_Misc.FindChildByName(transform,"Stamp").GetComponent<AudioSource>(),true);
						}
					}
					else
						stampRect=new Rect(m_stamp.m_position);
				}
			}
		}
		// The coin count is drawn on its own line, so only score and bonus go into the shown
		// points.
		displayPoints=scorePoints+bonusPoints;
		//create dialog status
		bvisible=!MB_PersistentData.m_instance.GetSocialNetwork().GetTwitterDialog() && m_achieve.Length==0;
		//background
		GUI.DrawTexture(Utility_Misc.UpdateDimension(Utility_Misc.m_screenRect),m_background);
		//popup for character infomation
		if(m_popupEnabled)
		{
			// The popup replaces the whole results screen until OK is pressed; Update is paused
			// meanwhile, so the tallies wait.
			OnGUIPopup();
			return;
		}
		//draws title
		if(MB_PersistentData.m_instance.m_playingData.m_win==true)
			GUI.DrawTexture(Utility_Misc.UpdateDimension(m_congratulationsTitle),m_congratulations); 
		else
			GUI.DrawTexture(Utility_Misc.UpdateDimension(m_gameOverTitle),m_gameOver);
		//draws level info upper right
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_worldRect),MB_PersistentData.m_instance.GetText(4)+" "+(m_displayLevel+1),
							  m_styleHud01,true,2,2,Color.white,Color.black,TextAnchor.MiddleLeft,Vector3.one*1.5f);
		//draw character on right center
		rpos=m_character;
		//update to transform
		rpos.x+=m_position.x;
		rpos.y+=m_position.y;
		GUI.DrawTexture(Utility_Misc.UpdateDimension(rpos),m_characterWinLose);
		//table result
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_table.m_position),m_table.m_texture);
		//player alias text
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_aliasText),MB_PersistentData.m_instance.GetText(9),m_styleHud01,true,2,2,Color.white,Color.black,TextAnchor.MiddleRight,Vector3.one);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_inputLeft.m_position),m_inputLeft.m_texture);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_inputCenter.m_position),m_inputCenter.m_texture);
		GUI.DrawTexture(Utility_Misc.UpdateDimension(m_inputRight.m_position),m_inputRight.m_texture);
		//BUG in text field shadow
		m_styleHud02.alignment=TextAnchor.MiddleCenter;
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_inputCenter.m_position),m_input.ToUpper(),m_styleHud02,true,1,1,new Color(0,0,0,0),Color.black,TextAnchor.MiddleCenter,Vector3.one);
		// The entry is shown in upper case, filtered to alphanumeric characters and capped at
		// m_playerNameMaxSize; the shadow text above is drawn first so it sits behind the field.
		m_input=Utility_Misc.SetValidAlphaNumeric(GUI.TextField(Utility_Misc.UpdateDimension(m_inputCenter.m_position),m_input.ToUpper(),MB_PersistentData.m_instance.m_playerNameMaxSize,m_styleHud02));
		//check boundary on input character
		if(m_input.Length>MB_PersistentData.m_instance.m_playerNameMaxSize)
			m_input=m_input.Remove(MB_PersistentData.m_instance.m_playerNameMaxSize);
		//end alignment restore
		m_styleHud02.alignment=oldAlign;
		//re-init messages
		if(m_input!=MB_PersistentData.m_instance.m_player.m_name && m_input.Length>0)
		{
			MB_PersistentData.m_instance.m_player.m_name=m_input;
			//re-init messages
			InitMessages();
		}
		//level complete
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_levelComplete),MB_PersistentData.m_instance.GetText(10),m_styleHud01,true,2,2,Color.white,Color.black,TextAnchor.MiddleLeft,Vector3.one);
		//time result
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_timeText),MB_PersistentData.m_instance.GetText(11),m_styleHud01,true,2,2,Color.white,Color.black,TextAnchor.MiddleLeft,Vector3.one);
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_time),(MB_PersistentData.m_instance.m_playingData.m_win==true)?Utility_Misc.ConvertTimeString(MB_PersistentData.m_instance.m_playingData.m_time,true):"--:--:---",
							  m_styleHud01,true,2,2,(MB_PersistentData.m_instance.m_playingData.m_win==true)?new Color(0.27f,0.88f,0.0f):Color.red,Color.black,TextAnchor.MiddleLeft,Vector3.one);
		//goal time result
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_goalText),MB_PersistentData.m_instance.GetText(12),m_styleHud01,true,2,2,Color.white,Color.black,TextAnchor.MiddleLeft,Vector3.one);
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_goal),Utility_Misc.ConvertTimeString(MB_PersistentData.m_instance.m_worlds[m_displayWorld].m_levels[m_displayLevel].m_timeMax,true),
							  m_styleHud01,true,2,2,Color.white,Color.black,TextAnchor.MiddleLeft,Vector3.one);
		//coins	 result
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_coinsText),MB_PersistentData.m_instance.GetText(13),m_styleHud01,true,2,2,Color.white,Color.black,TextAnchor.MiddleLeft,Vector3.one);
		// Coin goal for the third cup, as a percentage of the level's stars; e.g. 60% of 25 stars
		// gives 60*25/100=15 with integer division.
		int coinsGoal=MB_PersistentData.m_instance.m_worlds[m_displayWorld].m_percentCups[2]*((MB_PersistentData.m_instance.m_worlds[m_displayWorld]).m_levels[m_displayLevel]).m_starsNb/100;
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_coins),boardPoints+"/"+coinsGoal,
							  m_styleHud01,true,2,2,(MB_PersistentData.m_instance.m_playingData.m_win==true)?new Color(0.27f,0.88f,0.0f):Color.red,Color.black,TextAnchor.MiddleLeft,Vector3.one);
		//player score result
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_scoreText),MB_PersistentData.m_instance.GetText(14),
							  			    m_styleHud01,true,2,2,Color.white,Color.black,TextAnchor.MiddleLeft,Vector3.one);
		//use a simple interger to string converter
		Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_score),string.Empty+displayPoints,
											m_styleHud01,true,2,2,(MB_PersistentData.m_instance.m_playingData.m_win==true)?new Color(0.27f,0.88f,0.0f):Color.red,Color.black,TextAnchor.MiddleLeft,Vector3.one);
		//stamp, if it is the best score
		if(MB_PersistentData.m_instance.m_playingData.m_scoreBest==true)
		{
			//rotate
			int milliseconds=(int)(Time.time*1000);
			// Bit 7 of the millisecond clock flips every 128 ms, rocking the stamp between +10 and
			// -10 degrees.
			Utility_Misc.DrawTextureRotation(stampRect,new Rect(0,0,0,0),10*(((milliseconds&128)==128)?1:-1),m_stamp.m_texture);		
		}
		//cups | use different light according to user results
		if(MB_PersistentData.m_instance.m_playingData.m_win==true)
		{
			// Each cup uses only the already-known totals, never the animated values: a win, a
			// time within the goal, and enough coins.
			GUI.DrawTexture(Utility_Misc.UpdateDimension(m_cups[0]),m_cupOnItem);
			//time
			if(MB_PersistentData.m_instance.m_playingData.m_time<=MB_PersistentData.m_instance.m_worlds[m_displayWorld].m_levels[m_displayLevel].m_timeMax)
				GUI.DrawTexture(Utility_Misc.UpdateDimension(m_cups[1]),m_cupOnItem);
			//coins
			if(m_displayCoins>=coinsGoal)
				GUI.DrawTexture(Utility_Misc.UpdateDimension(m_cups[2]),m_cupOnItem);
		}
		//facebook share
		if(!MB_PersistentData.m_instance.GetSocialNetwork().IsLoginFaceBook() &&
			m_faceBook.GuiButton(Utility_Misc.UpdateDimension(m_faceBook.m_position),string.Empty,m_faceBook.m_style,!bvisible))
		{
			MB_PersistentData.m_instance.GetSocialNetwork().FacebookShare(m_faceBookMessage,m_faceBookAppName,m_faceBookCaption);
		}
		//twitter share		
		if(!MB_PersistentData.m_instance.GetSocialNetwork().IsLoginTwitter() &&
			m_twitter.GuiButton(Utility_Misc.UpdateDimension(m_twitter.m_position),string.Empty,m_twitter.m_style,!bvisible))
		{
			MB_PersistentData.m_instance.GetSocialNetwork().TwitterShare(m_twitterMessage);
		}
		//replay
		if(m_replay.GuiButton(Utility_Misc.UpdateDimension(m_replay.m_position),string.Empty,m_replay.m_style,!bvisible))
		{
			//exit result
			ExitResults();
			//level replay. Need to reset the game level
			MB_PersistentData.m_instance.LoadLevel(m_displayWorld,m_displayLevel);
		}
		//menu
		if(m_menu.GuiButton(Utility_Misc.UpdateDimension(m_menu.m_position),string.Empty,m_menu.m_style,!bvisible))
		{
			//exit result
			ExitResults();
			MB_PersistentData.m_instance.m_menuState=MB_Menu.MB_MenuState.MB_MenuStateLevel;
			//load level
			MB_PersistentData.m_instance.LoadLevel("Menus");
		}
		//next only in win mode
		//next
		if(MB_PersistentData.m_instance.m_playingData.m_win==true)
		{
			// The next world and level are worked out each frame from the current indexes, not the
			// displayed ones.
			int nextWorld=MB_PersistentData.m_instance.m_world;
			int nextLevel=MB_PersistentData.m_instance.m_level;
			MB_PersistentData.m_instance.GetNextWorldLevel(ref nextWorld,ref nextLevel);
			if(m_next.GuiButton(Utility_Misc.UpdateDimension(m_next.m_position),string.Empty,m_next.m_style,!bvisible))
			{
				// The main camera is turned off before the next level loads.
				Camera.mainCamera.gameObject.active=false;
				//exit result
				ExitResults();
				//request a new first time
				MB_PersistentData.m_instance.m_firstTime=true;
				//change level
				MB_PersistentData.m_instance.LoadLevel(nextWorld,nextLevel);
			}
		}
		//draw achievements
		rpos=m_achievement.m_position;
		rpos.y+=m_achievementY;
		if(m_achievement.m_texture!=null)
			GUI.DrawTexture(Utility_Misc.UpdateDimension(rpos),m_achievement.m_texture);
		//score submitted print
		if(MB_PersistentData.m_instance.GetLeaderBoard().GetSentScoreOk())
		{
			Utility_Misc.DrawText(Utility_Misc.UpdateDimension(m_scoreSubmitted),
			MB_PersistentData.m_instance.GetText(15),m_styleHud01,true,2,2,
			new Color(1,1,1,Mathf.Sin(m_scoreSubmittedAlpha)),new Color(0,0,0,Mathf.Sin(m_scoreSubmittedAlpha)),
			TextAnchor.MiddleCenter,Vector3.one);
		}
		//social network status
		MB_PersistentData.m_instance.GetSocialNetwork().OnGUIDisplay(m_styleHud02,m_twitterMessage);
	}
}
