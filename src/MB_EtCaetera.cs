using System.Collections ;
using System.Collections.Generic ;

using UnityEngine ;
	

	
public class MB_EtCaetera : MonoBehaviour
{
	public string			m_itunesUrl = "" ;
	public string			m_androidAppName = "" ;
	public string			m_appKey = "" ;
	public string			m_appSecret = "" ;
	public float			m_messageTimeMax = 3.0f ;
	public int				m_messagesNbMax = 3 ;
	public string			m_newsXml = "" ;
	public string			m_urlMoviePlayer = "" ;
	public string			m_movieUrl = "http://www.caltabex.com/GMS/Common/test.mp4" ;

	private GameObject		m_etCaetera ;
	private List<int>		m_messagesId = new List<int>() ;
	private List<string>	m_messages = new List<string>() ;
	private string			m_message = "" ;
	private float			m_timer ;
	private string			m_buttonPositive = "" ;
	private	string			m_buttonNegative = "" ;

	public void	Start()
	{
		m_etCaetera = Utility_Misc.FindChildByName( transform, "EtCaetera" ) ;

		if ( ( MB_PersistentData.m_instance == null ) || ( MB_PersistentData.m_instance == GetComponent<MB_PersistentData>() ) )
		{
#if UNITY_ANDROID
			m_etCaetera.AddComponent<EtceteraAndroidManager>() ;

			EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonClickedEvent ;
			
			EtceteraAndroidManager.promptFinishedWithTextEvent += PromptFinishedWithTextEvent ;
#endif
			SetBadgeCount( 0 ) ;
		}
	}

	public void	OnDestroy()
	{
		if ( MB_PersistentData.m_instance == GetComponent<MB_PersistentData>() )
		{
#if UNITY_ANDROID
			EtceteraAndroidManager.alertButtonClickedEvent -= AlertButtonClickedEvent ;

			EtceteraAndroidManager.promptFinishedWithTextEvent -= PromptFinishedWithTextEvent ;
#endif
		}
	}
	
	public void	AskForReview()
	{
#if UNITY_ANDROID
		EtceteraAndroid.askForReview
		(
			2,		// waitCount
			0,		// waitTime
			24,		// maxCount
			MB_PersistentData.m_instance.GetText( 74 ),
			MB_PersistentData.m_instance.GetText( 75 ),
			m_androidAppName
		) ;
#endif
	}	
	
	public void	LoadingDialogInit()
	{
#if UNITY_ANDROID
		EtceteraAndroid.showProgressDialog( "Loading", "Please wait..." ) ;
#endif
	}

	public void	LoadingDialogExit()
	{
#if UNITY_ANDROID
		EtceteraAndroid.hideProgressDialog() ;
#endif
	}
	
	public void		AlertText( string title, string message, string ok, string cancel )
	{
		m_buttonPositive = ok ;
		m_buttonNegative = cancel ;

#if UNITY_ANDROID
		EtceteraAndroid.showAlert( title, message, ok, cancel ) ;
#endif
	}
	
	public void		InputText( string title, string message, string str )
	{
#if UNITY_ANDROID
		EtceteraAndroid.showAlertPrompt( title, message, "", str, "ok", "cancel" ) ;
#endif
	}

	public void	SetMessage( string str )
	{
		if ( str.Length > 0 )
			Debug.Log( str ) ;

		m_message = str ;
		m_timer = 0.0f ;
	}
	
	public List<string> GetPushMessages()
	{
		return ( m_messages ) ;
	}
	
	public void	ClearPushMessages()
	{
		SetBadgeCount( 0 ) ;
		NewsAddReadAll() ;
	}
	
	public void	SetBadgeCount( int nb )
	{
#if UNITY_ANDROID
#elif UNITY_IPHONE
	UrbanAirshipBinding.setBadgeNumber( nb ) ;	
#endif
	}
	
	public void RemoteRegistrationSucceeded( string msg )
	{
		SetMessage( "RemoteRegistrationSucceeded." + msg ) ;
	}

	public void RemoteRegistrationFailed( string msg )
	{
		SetMessage( "RemoteRegistrationFailed." + msg ) ;
	}
	
	public void UrbanAirshipRegistrationSucceeded()
	{
		SetMessage( "UrbanAirshipRegistrationSucceeded." ) ;
	}
	
	public void UrbanAirshipRegistrationFailed( string msg )
	{
		SetMessage( "UrbanAirshipRegistrationFailed." + msg ) ;
	}
	
	public void RemoteNotificationReceived( Hashtable alert )
	{
		SetMessage( "RemoteNotificationReceived : " + alert ) ;

		foreach ( DictionaryEntry h in alert )
		{
			if ( h.Key.ToString().ToUpper() == "ALERT" )
				m_messages.Add( h.Value.ToString() ) ;
		}
		
		if ( m_messages.Count > m_messagesNbMax )
			m_messages.RemoveRange( 0, m_messages.Count - m_messagesNbMax ) ;

		SetBadgeCount( m_messages.Count ) ;
	}
	
	public void AlertButtonClickedEvent( string input )
	{
		SetMessage( "AlertButtonClickedEvent: " + input ) ;
		
		if ( input == m_buttonPositive )
		    Application.Quit() ;
	}

	public void PromptFinishedWithTextEvent( string input )
	{
		SetMessage( "singleFieldPromptTextEntered: " + input ) ;
		
		if ( input.Length > 0 )
		{

		}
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
		
	public void	ReadXML( string str )
	{
		int	index = 0 ;

		XMLParser	parser = new XMLParser( str ) ;
		
		while ( parser.Read() )
		{
			if ( ( parser.isOpeningTag == true ) && ( parser.tagName.ToUpper() == "PUSH_REQUEST" ) )
			{
				while ( parser.Read( "PUSH_REQUEST" ) )
				{
					if ( parser.isOpeningTag == true )
					{
						if ( parser.tagName.ToUpper() == "ID" )
							index = int.Parse( parser.content ) ;

						if ( parser.tagName.ToUpper() == "CONTENT" )
						{
							if ( m_messages.Count < m_messagesNbMax )
							{
								if ( ( NewsAlreadyExists( index ) == false ) && ( m_messagesId.Contains( index ) == false ) )
								{
									m_messagesId.Add( index ) ;
									m_messages.Add( parser.content ) ;
								}
							}
						}
					}
				}
			}
		}
	}

	public void	NewsAddRead( int index )
	{
		PlayerPrefs.SetInt( "News_" + m_messagesId[ index ].ToString( "d4" ), 1 ) ;
	}
	
	public void	NewsAddReadAll()
	{
		for ( int i = 0 ; i < m_messagesId.Count ; ++i )
		{
			NewsAddRead( i ) ;
		}
	}

	public bool	NewsAlreadyExists( int id )
	{
		return ( false ) ;
	}

	private IEnumerator NewsGet( string str )
    {
		WWW		www = new WWW( str + "&alias=" + MB_PersistentData.m_instance.m_player.m_id ) ;
		yield return www ;
		
		if ( www.error != null )
			yield break ;
		
		m_messagesId.Clear() ;
		m_messages.Clear() ;
		
		ReadXML( www.text ) ;
	}
	
	public void	NewsGet()
	{
		StartCoroutine( NewsGet( m_newsXml ) ) ;
	}

	public int	GetNewsNewNb()
	{
		int	index = 0 ;
		int	n = 0 ;

		for ( ; index < m_messagesId.Count ; ++index )
		{
			if ( PlayerPrefs.GetInt( "News_" + m_messagesId[ index ].ToString( "d4" ), 0 ) == 0 )
				n++ ;
		}

		return ( n ) ;
	}

	public void	ReadXMLMovie( string str )
	{
		XMLParser	parser = new XMLParser( str ) ;

		while ( parser.Read() )
		{
			if ( ( parser.isOpeningTag == true ) && ( parser.tagName.ToUpper() == "VIDEO" ) )
			{
				while ( parser.Read( "VIDEO" ) )
				{
					if ( parser.isOpeningTag == true )
					{
						if ( parser.tagName.ToUpper() == "URL" )
							m_movieUrl = parser.content ;
					}
				}
			}
		}
	}
}
