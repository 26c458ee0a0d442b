/*
 * Posts a text message to Facebook and Twitter through Android plugin managers, retrying on a
 * timer while the login is pending. The Share methods initialise the service, open its login
 * dialog if needed, and then call the PostOn pair. The PostOn methods re-invoke themselves every
 * m_retryDelay seconds until a session exists or m_retryNb attempts are used. Plugin events report
 * the outcome through SetMessage and call ResetPost, which stops retries and clears the login
 * flag; a successful login also sends the post at once. Both networks share the post text in
 * m_str, and Update clears status messages after m_messageTimeMax seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MB_SocialNetwork : MonoBehaviour 
{
	public string			m_faceBookAppID = string.Empty;

	public string			m_twitterKey = string.Empty;
	public string			m_twitterSecret = string.Empty;
	
	public string			m_twitterFlags = string.Empty;

	public string			m_itunesLink = string.Empty;
	public string			m_androidLink = string.Empty;
	
	public string			m_appIconPath = string.Empty;
	
	public float			m_messageTimeMax = 3.0f;		//	Time delay before a message dissapear.

	/// <summary>
	/// m_retryNb counts every session check, including the first. So 4 means one immediate check
	/// and up to three delayed ones, 3 seconds apart with the default m_retryDelay.
	/// </summary>
	public int				m_retryDelay = 3;
	public int				m_retryNb = 4;

	private string			m_userName = string.Empty;				//	Name of the user login.
	private string			m_userPass = string.Empty;				//	Password of the user login.

	private bool			m_isLoginFacebook = false;				//	True if the user is login to facebook
	private bool			m_isLoginTwitter = false;				//	True if the user is login to twitter
	private bool			m_twitterDialog = false;				//	True if twitter dialog display.

	private float			m_timer = 0.0f;							//	Timer for message.
	private string			m_message = string.Empty;			//	Message to display for some time.

	/// <summary>
	/// Child objects named FaceBook_SocialNetwork and Twitter_SocialNetwork, found in Start, that
	/// host the plugin manager components.
	/// </summary>
	private GameObject		m_faceBook = null;
	private GameObject		m_twitter = null;

	/// <summary>
	/// Attempt counters for the PostOn retry loops. They are reset to zero by ResetPost, by a new
	/// post request and after a successful send.
	/// </summary>
	private int				m_faceBookRetryNb = 0;
	private int				m_twitterRetryNb = 0;

	private bool			m_handlersAdded = false;				//	True if Start attached the static event handlers.

	/// <summary>
	/// Text and captions of the pending post. m_str is shared by Facebook and Twitter, so starting
	/// a post on one network replaces the text that a pending retry on the other will send.
	/// </summary>
	private string			m_str = string.Empty;
	private string			m_strAppName = string.Empty;
	private string			m_strCaption = string.Empty;

	/***************************Start, Destroy Functions***************************/

	public void Start()		//--------------------------------------------------------  Start ( )
	{
		m_faceBook = Utility_Misc.FindChildByName(transform, "FaceBook_SocialNetwork");
		m_twitter = Utility_Misc.FindChildByName(transform, "Twitter_SocialNetwork");
		
		// Only the object that carries the MB_PersistentData singleton, or any object while none
		// exists yet, adds the managers and subscribes to the static events. Copies of this
		// component elsewhere therefore do not also receive the plugin callbacks.
		if(MB_PersistentData.m_instance == null || MB_PersistentData.m_instance == GetComponent<MB_PersistentData>())
		{
			m_faceBook.AddComponent<FacebookAndroidManager>();
			m_twitter.AddComponent<TwitterAndroidManager>();
			m_handlersAdded = true;
		
			FacebookAndroidManager.authDidSucceedEvent += AuthDidSucceedEvent;
			FacebookAndroidManager.authDidFailEvent += AuthDidFailEvent;
			
			FacebookAndroidManager.graphRequestDidSucceedEvent += GraphRequestDidSucceedEvent;
			FacebookAndroidManager.graphRequestDidFailEvent += GraphRequestDidFailEvent;
		
			TwitterAndroidManager.loginDidSucceedEvent += LoginDidSucceedEvent;
			TwitterAndroidManager.loginDidFailEvent += LoginDidFailEvent;
		
			TwitterAndroidManager.requestSucceededEvent += RequestSucceededEvent;
			TwitterAndroidManager.requestFailedEvent += RequestFailedEvent;
		}
	}

	public void OnDestroy()		//--------------------------------------------------------  OnDestroy ( )
	{
		// Handlers are removed only if Start attached them, so a copy never unhooks the owner's
		// handlers.
		if(m_handlersAdded)
		{
			FacebookAndroidManager.authDidSucceedEvent -= AuthDidSucceedEvent;
			FacebookAndroidManager.authDidFailEvent -= AuthDidFailEvent;
		
			FacebookAndroidManager.graphRequestDidSucceedEvent -= GraphRequestDidSucceedEvent;
			FacebookAndroidManager.graphRequestDidFailEvent -= GraphRequestDidFailEvent;
		
			TwitterAndroidManager.loginDidSucceedEvent -= LoginDidSucceedEvent;
			TwitterAndroidManager.loginDidFailEvent -= LoginDidFailEvent;
		
			TwitterAndroidManager.requestSucceededEvent -= RequestSucceededEvent;
			TwitterAndroidManager.requestFailedEvent -= RequestFailedEvent;
		}
	}

	public string GetUserName()		//--------------------------------------------------------  GetUserName ( )
	{
		return m_userName;
	}

	public void SetUserName(string name)		//--------------------------------------------------------  SetUserName ( )
	{
		m_userName = name;
	}

	public string GetUserPass()		//--------------------------------------------------------  GetUserPass ( )
	{
		return m_userPass;
	}

	public void SetUserPass(string name)		//--------------------------------------------------------  SetUserPass ( )
	{
		m_userPass = name;
	}

	public bool GetLoginFacebook()		//--------------------------------------------------------  GetLoginFacebook ( )
	{
		return m_isLoginFacebook;
	}

	public void SetLoginFacebook(bool val)		//--------------------------------------------------------  SetLoginFacebook ( )
	{
		m_isLoginFacebook = val;
	}

	public bool GetLoginTwitter()		//--------------------------------------------------------  GetLoginTwitter ( )
	{
		return m_isLoginTwitter;
	}

	public void SetLoginTwitter(bool val)		//--------------------------------------------------------  SetLoginTwitter ( )
	{
		m_isLoginTwitter = val;
	}

	public bool GetTwitterDialog()		//--------------------------------------------------------  GetTwitterDialog ( )
	{
		return m_twitterDialog;
	}

	public void SetTwitterDialog(bool val)		//--------------------------------------------------------  SetTwitterDialog ( )
	{
		m_twitterDialog = val;
	}

	/// <summary>
	/// Restarting the timer gives each new message the full m_messageTimeMax display time. An empty
	/// string hides the message and stops Update from counting.
	/// </summary>
	public void SetMessage(string str)		//--------------------------------------------------------  SetMessage ( )
	{
		m_message = str;
		m_timer = 0.0f;
	}

	/// <summary>
	/// Every plugin result handler calls this. Cancelling the pending Invoke ends the retry loop,
	/// so a loop still waiting after a login event neither posts again nor shows the failure
	/// message later.
	/// </summary>
	public void ResetPost(bool facebook)		//--------------------------------------------------------  ResetPost ( )
	{
		if(facebook)
		{
			m_faceBookRetryNb = 0;
			m_isLoginFacebook = false;
			CancelInvoke("PostOnFacebook");
		}
		else
		{
			m_twitterRetryNb = 0;
			m_isLoginTwitter = false;
			CancelInvoke("PostOnTwitter");
		}
	}
	/***************************FaceBook Functions***************************/

	public bool IsLoginFaceBook()		//--------------------------------------------------------  IsLoginFaceBook ( )
	{
		return m_isLoginFacebook;
	}

	public bool IsLoginTwitter()		//--------------------------------------------------------  IsLoginTwitter ( )
	{
		return m_isLoginTwitter;
	}
	
	public void SendMessageFaceBook()		//--------------------------------------------------------  SendMessageFaceBook ( )
	{
		// graphPath targets the app's own feed, and the same parameters are also posted to the
		// user's feed.
		string graphPath = "/" + m_faceBookAppID + "/feed";
		// GetCharacter is treated as zero-based here: character 0 gives m_appIconPath +
		// "Character01.png".
		string pic = m_appIconPath + "Character0" + (MB_PersistentData.m_instance.GetCharacter() + 1) + ".png";

		Dictionary<string,string> dict = new Dictionary<string, string>();
		dict["message"] = m_str;
		dict["name"] = m_strAppName;
		dict["link"] = MB_PersistentData.m_caltabexFaceBook;
		dict["picture"] = pic;
		dict["caption"] = m_strCaption;
	
		FacebookAndroid.graphRequest( "/me/feed", "POST", dict );
		FacebookAndroid.graphRequest( graphPath, "POST", dict );
	}

	public void PostOnFacebook(string str, string appName, string caption)		//--------------------------------------------------------  PostOnFacebook ( )
	{
		m_str = str;
		m_strAppName = appName;
		m_strCaption = caption;
		
		m_faceBookRetryNb = 0;
		
		PostOnFacebook();
	}
	
	/// <summary>
	/// Entry point of the retry loop, also called by name through Invoke. Example with m_retryNb 4:
	/// with no session, the counter reaches 1, 2 and 3 and each time schedules a new call; at 4 it
	/// gives up with a failure message. Once a session is valid, it sends at once and resets the
	/// counter.
	/// </summary>
	public void PostOnFacebook()		//--------------------------------------------------------  PostOnFacebook ( )
	{
		m_faceBookRetryNb++;

        if( !FacebookAndroid.isSessionValid()  )
		{
			// Cancelling first keeps at most one retry scheduled, even if this method was called
			// directly while an Invoke was pending.
			CancelInvoke("PostOnFacebook");
			
			if(m_faceBookRetryNb < m_retryNb)
				Invoke("PostOnFacebook", m_retryDelay);
			else
			{
				SetMessage("Unable to login to FaceBook.");
				m_isLoginFacebook = false;
			}
		}
		else
		{
			SendMessageFaceBook();
			m_faceBookRetryNb = 0;
		}
	}

	/// <summary>
	/// Entry point for a Facebook share. The login dialog runs asynchronously, so PostOnFacebook
	/// runs right after it and polls the session through its retry loop. AuthDidSucceedEvent can
	/// also send the post when the login completes.
	/// </summary>
	public void FacebookShare(string str, string appName, string caption)		//--------------------------------------------------------  FacebookShare ( )
	{	
		m_isLoginFacebook = true;
		
		FacebookAndroid.init(m_faceBookAppID);
		
        if( !FacebookAndroid.isSessionValid()  )
		{
			FacebookAndroid.showLoginDialog( new string[] { "read_stream", "publish_stream" } );
		}
		
		PostOnFacebook(str, appName, caption);
	}

	/***************************FaceBook Functions End***************************/

	/***************************Twitter Functions***************************/

	public void SendMessageTwitter()		//--------------------------------------------------------  SendMessageTwitter ( )
	{
		// With m_str "Hello" and m_twitterFlags "#game", the tweet is "Hello #game #Android".
		TwitterAndroid.postUpdate(m_str + " " + m_twitterFlags + " #Android");
	}
	
	/// <summary>
	/// Same flow as FacebookShare: set the flag, initialise with the key and secret, show the login
	/// dialog only when not logged in, then start the polling post loop.
	/// </summary>
	public void TwitterShareIn(string str)		//--------------------------------------------------------  TwitterShareIn ( )
	{
		m_isLoginTwitter = true;

		TwitterAndroid.init( m_twitterKey, m_twitterSecret );
		
		if( !TwitterAndroid.isLoggedIn()  )
		{
			TwitterAndroid.showLoginDialog();
		}
		
		PostOnTwitter(str);
	}
	
	public void TwitterShare(string str)		//--------------------------------------------------------  TwitterShare ( )
	{
		m_isLoginTwitter = true;
		
		TwitterShareIn(str);
	}

	public void PostOnTwitter(string str)		//--------------------------------------------------------  PostOnTwitter ( )
	{
		m_str = str;

		m_twitterRetryNb = 0;
		
		PostOnTwitter();
	}
	
	/// <summary>
	/// Same retry rule as PostOnFacebook, but with its own counter and its own Invoke name, so the
	/// two loops cancel independently.
	/// </summary>
	public void PostOnTwitter ()		//--------------------------------------------------------  PostOnTwitter ( )
	{
		m_twitterRetryNb++;

		if( !TwitterAndroid.isLoggedIn()  )
		{
			CancelInvoke("PostOnTwitter");

			if(m_twitterRetryNb < m_retryNb)
				Invoke("PostOnTwitter", m_retryDelay);
			else
			{
				SetMessage("Unable to login to Twitter.");
				m_isLoginTwitter = false;
			}
		}
		else
		{
			SendMessageTwitter();
			m_twitterRetryNb = 0;
		}
	}

	/***************************Twitter Functions***************************/

	public void AuthDidSucceedEvent()		//--------------------------------------------------------  AuthDidSucceedEvent ( )
	{
		// ResetPost runs before the send and cancels any pending session-polling retry, so after a
		// login the post goes out from here rather than from the retry loop.
		SetMessage("FaceBook : Success to authenticate.");
		ResetPost(true);
		
		SendMessageFaceBook();
	}
	
	public void AuthDidFailEvent( string error )		//--------------------------------------------------------  AuthDidFailEvent ( )
	{
		SetMessage("FaceBook : Failed to authenticate.");
		ResetPost(true);
	}
	
	public void GraphRequestDidSucceedEvent( object response )		//--------------------------------------------------------  GraphRequestDidSucceedEvent ( )
	{
		// Clearing the login flag here marks the share as finished, whatever the outcome.
		SetMessage("FaceBook : Message successfully posted.");
		ResetPost(true);
	}
	
	public void GraphRequestDidFailEvent( object response )		//--------------------------------------------------------  GraphRequestDidFailEvent ( )
	{
		SetMessage("FaceBook : Failed to post message.");
		ResetPost(true);
	}
				
	
	/*
	   *	Delegate fired when logging in to Twitter has succeeded.
	   */
	public void LoginDidSucceedEvent( string username )		//--------------------------------------------------------  LoginDidSucceedEvent ( )
	{	
		SetMessage("Twitter : Successs to authenticate.");
		ResetPost(false);
		
		SendMessageTwitter();
	}
	
	
	/*
	   *	Delegate fired when logging in to Twitter failes.
	   */
	public void LoginDidFailEvent( string error )		//--------------------------------------------------------  LoginDidFailEvent ( )
	{
		Debug.Log("Twitter : Failed to authenticate.:" + error);
		
		SetMessage("Twitter : Failed to authenticate.");
		ResetPost(false);
	}
	
	
	/*
	   *	Delegate fired when a request is completed
	   */
	public void RequestSucceededEvent( object response )		//--------------------------------------------------------  RequestSucceededEvent ( )
	{
		SetMessage("Twitter : Message successfully posted.");
		ResetPost(false);
	}
	
	
	/*
	   *	Delegate fired when a request fails
	   */
	public void RequestFailedEvent( object response )		//--------------------------------------------------------  RequestFailedEvent ( )
	{
		SetMessage("Twitter : Failed to post message.");
		ResetPost(false);
	}
	
	/***************************Update***************************/

	public void Update()		//--------------------------------------------------------  Update ( )
	{
		// Display time is counted only while a message is set. Once m_messageTimeMax seconds pass,
		// the message is emptied, which also resets the timer.
		if(m_message.Length > 0)
		{
			m_timer += Time.deltaTime;
			if(m_timer >= m_messageTimeMax)
				SetMessage(string.Empty);
		}
	}

	public void OnGUIDisplay(GUIStyle style, string str)		//--------------------------------------------------------  OnGUIDisplay ( )
	{
	}
}
