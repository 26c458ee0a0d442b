using UnityEngine ;
	

	
public class MB_GameCenter : MonoBehaviour
{
	public float			m_messageTimeMax = 3.0f ;
	
	private GameObject		m_gameCenter ;
	private string			m_message = "" ;
	private float			m_timer ;

	public void	Start()
	{
		m_gameCenter = Utility_Misc.FindChildByName( transform, "GameCenter" ) ;

		if ( ( MB_PersistentData.m_instance != null ) && ( MB_PersistentData.m_instance == GetComponent<MB_PersistentData>() ) )
		{
#if UNITY_IPHONE
			GameCenterBinding.authenticateLocalPlayer() ;
#endif	
		}
	}

	public void	OnDestroy()
	{
		if ( MB_PersistentData.m_instance == GetComponent<MB_PersistentData>() )
		{
		}
	}

	public void	SetMessage( string str )
	{
		m_message = str ;
		m_timer = 0.0f ;
	}
	
	public bool	IsLeaderBoardEnable()
	{
#if UNITY_IPHONE
		return ( GameCenterBinding.isPlayerAuthenticated() ) ;
#else
		return ( false ) ;
#endif
	}
	
	public bool	IsAchievementEnable()
	{
#if UNITY_IPHONE
		return ( GameCenterBinding.isPlayerAuthenticated() ) ;
#else
		return ( false ) ;
#endif
	}

	public void	SendScore( int score )
	{
#if UNITY_IPHONE
		GameCenterBinding.reportScore( score, "Daisy's Farm - Money" ) ;
#endif
	}
	
	public void	SendAchievement( int index, bool val )
	{
		if ( val == true )
		{
#if UNITY_IPHONE
			GameCenterBinding.reportAchievement( "nao" + index.ToString( "d2" ), 100.0f ) ;
#endif
		}
	}

	public void	ShowLeaderBoard()
	{
#if UNITY_IPHONE
	    GameCenterBinding.showLeaderboardWithTimeScope( GameCenterLeaderboardTimeScope.AllTime ) ;
#endif
	}
	
	public void	ShowAchievements()
	{
#if UNITY_IPHONE
		GameCenterBinding.showAchievements() ;
#endif
	}
	
	public void PlayerAuthenticated()
	{
		GameCenterBinding.loadLeaderboardTitles() ;
		GameCenterBinding.retrieveAchievementMetadata() ;
		
		SetMessage( "PlayerAuthenticated." ) ;
	}
	
	public void PlayerFailedToAuthenticate( string error )
	{
		SetMessage( "PlayerFailedToAuthenticate : " + error ) ;
	}

	public void PlayerLoggedOut()
	{
		SetMessage( "PlayerLoggedOut." ) ;
	}
	
	public void CategoriesLoaded()
	{
		SetMessage( "CategoriesLoaded." ) ;
	}
	
	public void ReportScoreFailed( string error )
	{
		SetMessage( "ReportScoreFailed : " + error ) ;
	}
	
	public void ReportScoreFinished( string category )
	{
		SetMessage( "ReportScoreFinished : " + category ) ;
	}
	
	public void AchievementMetadataLoaded()
	{
		SetMessage( "AchievementMetadataLoaded." ) ;
	}
	
	public void ReportAchievementFailed( string error )
	{
		SetMessage( "ReportAchievementFailed : " + error ) ;
	}
	
	public void ReportAchievementFinished( string identifier )
	{
		SetMessage( "ReportAchievementFinished : " + identifier ) ;
	}

	public void Update()
	{
		if ( m_message.Length > 0 )
		{
			m_timer += Time.deltaTime ;

			if ( m_timer >= m_messageTimeMax )
				SetMessage( "" ) ;
		}
	}

	public void	OnGUIDisplay( bool leaderBoard )
	{
#if UNITY_IPHONE
		if ( leaderBoard == true )
		{
			if ( GUI.Button( new Rect( 256, 16, 64, 64 ), "LB" ) == true )
			    GameCenterBinding.showLeaderboardWithTimeScope( GameCenterLeaderboardTimeScope.AllTime ) ;
		}
		else
		{
			if ( GUI.Button( new Rect( 320, 16, 64, 64 ), "ACH" ) == true )
			    GameCenterBinding.showAchievements() ;
		}
#endif
	}
}
