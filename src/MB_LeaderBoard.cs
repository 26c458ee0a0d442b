using System.Collections ;

using UnityEngine ;


public class MB_LeaderBoard : MonoBehaviour
{
	[System.Serializable]
	public class MB_PlayerItem
	{
		public string		m_name = "" ;
		public int			m_rank = -1 ;
		public int			m_score ;
		public int			m_cups ;
	}

	public int				m_playersPerPage = 10 ;
	public string			m_urlSendPlayer = "" ;
	public string			m_urlGetLeaderBoard = "" ;
	
	private int				m_pagesNb ;
	private MB_PlayerItem[]	m_playerItems = null ;
	private bool			m_sentScoreOk ;

	public void	Start()
	{
		m_playerItems = new MB_PlayerItem[ m_playersPerPage ] ;

		for ( int i = 0 ; i < m_playerItems.Length ; ++i )
		{
			m_playerItems[ i ] = new MB_PlayerItem() ;
		}
		
		GetLeaderBoardPlayers( 0 ) ;
	}
	
	public void	Reset()
	{
		for ( int i = 0 ; i < m_playerItems.Length ; ++i )
		{
			m_playerItems[ i ].m_name = "" ;
			m_playerItems[ i ].m_rank = -1 ;
			m_playerItems[ i ].m_score = 0 ;
			m_playerItems[ i ].m_cups = 0 ;
		}
		
		m_pagesNb = 0 ;		
	}

	public MB_PlayerItem[]	GetPlayers()
	{
		return ( m_playerItems ) ;
	}
	
	public int	GetTotalPages()
	{
		return ( m_pagesNb ) ;
	}
	
	public bool		GetSentScoreOk()
	{
		return ( m_sentScoreOk ) ;
	}
	
	public void		SetSentScoreOk( bool val )
	{
		m_sentScoreOk = val ;
	}

	public void	ReadXML( string str, bool me )
	{
		int	index = 0 ;
		
		XMLParser	parser = new XMLParser( str ) ;
		
		while ( parser.Read() )
		{
			if ( parser.isOpeningTag == true )
			{
				if ( parser.tagName.ToUpper() == "PAGES" )
				{
					if ( me == false )
						m_pagesNb = int.Parse( parser.content ) ;
				}
				else if ( parser.tagName.ToUpper() == "ENTRY" )
				{
					while ( parser.Read( "ENTRY" ) )
					{
						if ( ( parser.isOpeningTag == true ) && ( index >= 0 ) && ( index < m_playersPerPage ) )
						{
							if ( me == false )
							{
								switch ( parser.tagName.ToUpper() )
								{
									case "NAME" : m_playerItems[ index ].m_name = parser.content ; break ;
									case "RANK" : m_playerItems[ index ].m_rank = int.Parse( parser.content ) - 1 ; break ;
									case "SCORE" : m_playerItems[ index ].m_score = int.Parse( parser.content ) ; break ;
									case "CUPS" : m_playerItems[ index ].m_cups = int.Parse( parser.content ) ; break ;
								}
							}
							else
							{
								switch ( parser.tagName.ToUpper() )
								{
									case "RANK" : MB_PersistentData.m_instance.m_player.m_rank = int.Parse( parser.content ) - 1 ; break ;
								}
							}
						}
					}

					index++ ;
				}
			}
		}
	}

	private IEnumerator SendDBPlayer( string url )
    {
		m_sentScoreOk = false ;
		
		WWW		www = new WWW( url ) ;
				
		yield return www ;
		
		if ( www.text != null )
		{
			if ( www.text == "200" )
			{
				m_sentScoreOk = true ;
			}
		}
	}
	
 	public void	SendPlayer( string code, string name, int score, int cups )
	{
		// Platform id
		string	platform = "" ;
#if UNITY_IPHONE
		platform = "iph" ;
#elif UNITY_ANDROID
		platform = "and" ;
#endif

		// Hash
		string	hash = Utility_Misc.Md5Sum( score.ToString() + "<SALT_1>" + cups.ToString() + "<SALT_2>" + code + "<SALT_3>" + name + "<SALT_4>" + platform ) ;
	
		// Send
		StartCoroutine( SendDBPlayer( m_urlSendPlayer + "?code=" + code + "&name=" + WWW.EscapeURL( name ) + "&score=" + score + "&cups=" + cups + "&platform=" + platform + "&hash=" + hash + "&version=" + MB_PersistentData.m_instance.m_version.Replace( " ", "" ) ) ) ;
		
		// Send to game center too
	    MB_PersistentData.m_instance.GetGameCenter().SendScore( score ) ;
	}
	
	private IEnumerator GetDBLeaderBoardMe( string url )
	{
		WWW		www = new WWW( url ) ;
		yield return www ;

		// me
		ReadXML( www.text, true ) ;
	}
	
	private IEnumerator GetDBLeaderBoardPlayers( string url )
	{
		WWW		www = new WWW( url ) ;
		yield return www ;
		
		Reset() ;
		
		ReadXML( www.text, false ) ;

		MB_PersistentData.m_instance.GetEtCaetera().LoadingDialogExit() ;
	}
	
	public void	GetLeaderBoardPlayers( int page, bool loading = false )
	{
		if ( loading == true )
			MB_PersistentData.m_instance.GetEtCaetera().LoadingDialogInit() ;

		StartCoroutine( GetDBLeaderBoardMe( m_urlGetLeaderBoard + "?mode=info&code=" + MB_PersistentData.m_instance.m_player.m_id ) ) ;
		StartCoroutine( GetDBLeaderBoardPlayers( m_urlGetLeaderBoard + "?start=" + ( page * m_playersPerPage ) ) ) ;
	}
}
