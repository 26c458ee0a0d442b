/*
 * Manages a Tapjoy banner ad on Android for the lite build while MB_BonusTypePub is not owned. In
 * the lite build, Start on the singleton's object adds the manager, subscribes and initialises the
 * plugin. InitAd sizes the banner from the screen width and places it at the bottom. DisplayAd
 * requests an ad, and GetDisplayAdResponseEvent shows it centred using that size, so InitAd must
 * run first. The other events only set a status message, which Update clears after
 * m_messageTimeMax seconds.
 */
using UnityEngine;
using System.Collections;

public class MB_TapJoy : MonoBehaviour 
{
	public string			m_tapJoyIPhoneID = string.Empty;
	public string			m_tapJoyIPhoneSecret = string.Empty;
	
	public string			m_tapJoyAndroidID = string.Empty;
	public string			m_tapJoyAndroidSecret = string.Empty;
	
	public float 			m_messageTimeMax = 3.0f;		//	Time delay before a message dissapear.

	private float			m_timer = 0.0f;					//	Timer for message.
	private string			m_message = string.Empty;		//	Message to display for some time.

	private GameObject		m_tapJoy = null;

	/// <summary>
	/// Banner size and top edge in pixels. InitAd sets them and the ad callback reads them; both
	/// stay zero until InitAd runs.
	/// </summary>
	Vector2 				m_adSize = Vector2.zero;
	int 					m_adPositionY = 0;

	public void Start() 		//--------------------------------------------------------  Start ( )
	{
		m_tapJoy = Utility_Misc.FindChildByName(transform, "TapJoy");
		
		// Requires the MB_PersistentData singleton to exist when Start runs, because its lite flag
		// is read first.
		if(MB_PersistentData.m_instance.m_applicationLite)
		{
			if(MB_PersistentData.m_instance == null || MB_PersistentData.m_instance == GetComponent<MB_PersistentData>())
			{		
				m_tapJoy.AddComponent<TapjoyAndroidManager>();

				TapjoyAndroidManager.featuredAppDidLoadEvent += FeaturedAppDidLoadEvent;
				TapjoyAndroidManager.getSpendPointsResponseEvent += GetSpendPointsResponseEvent;
				TapjoyAndroidManager.getSpendPointsResponseFailedEvent += GetSpendPointsResponseFailedEvent;

				TapjoyAndroidManager.getDisplayAdResponseEvent += GetDisplayAdResponseEvent;
				TapjoyAndroidManager.getDisplayAdResponseFailedEvent += GetDisplayAdResponseFailedEvent;

				TapjoyAndroid.init(m_tapJoyAndroidID, m_tapJoyAndroidSecret, false);
			}
		}
	}

	public void OnDestroy()		//--------------------------------------------------------  OnDestroy ( )
	{
		// Uses the same conditions as Start to find the subscribing object, and removes the banner
		// before unsubscribing.
		if(MB_PersistentData.m_instance.m_applicationLite && MB_PersistentData.m_instance == GetComponent<MB_PersistentData>())
		{
			CloseAd();
			TapjoyAndroidManager.featuredAppDidLoadEvent -= FeaturedAppDidLoadEvent;
			TapjoyAndroidManager.getSpendPointsResponseEvent -= GetSpendPointsResponseEvent;
			TapjoyAndroidManager.getSpendPointsResponseFailedEvent -= GetSpendPointsResponseFailedEvent;
			
			TapjoyAndroidManager.getDisplayAdResponseEvent -= GetDisplayAdResponseEvent;
			TapjoyAndroidManager.getDisplayAdResponseFailedEvent -= GetDisplayAdResponseFailedEvent;
		}
	}

	public void SetMessage(string str)		//--------------------------------------------------------  SetMessage ( )
	{
		m_message = str;
		m_timer = 0.0f;
	}

	public void FeaturedAppDidLoadEvent(Hashtable obj)		//--------------------------------------------------------  FeaturedAppDidLoadEvent ( )
	{
		if(obj != null)
		{
			SetMessage("FeaturedAppDidLoadEvent: " + obj["name"].ToString());
		}
		else
		{
			SetMessage("FeaturedAppDidLoadEvent: No featured app data.");
		}
	}
	
	public void GetSpendPointsResponseEvent(string message)		//--------------------------------------------------------  GetSpendPointsResponseEvent ( )
	{
		SetMessage("TapPointsSpent: " );
	}
	
	public void GetSpendPointsResponseFailedEvent(string message)		//--------------------------------------------------------  GetSpendPointsResponseFailedEvent ( )
	{
		SetMessage("SpendTapPointsFailed.");
	}	

	public void GetDisplayAdResponseEvent()		//--------------------------------------------------------  GetDisplayAdResponseEvent ( )
	{
		SetMessage("GetDisplayAdResponseEvent.");
		
		// Centres the banner horizontally: on a 400-pixel-wide screen with a 320-wide banner, x =
		// (400 - 320) / 2 = 40.
		TapjoyAndroid.showDisplayAd( (Screen.width - (int)m_adSize.x ) / 2, m_adPositionY );
	}

	public void GetDisplayAdResponseFailedEvent(string message)		//--------------------------------------------------------  GetDisplayAdResponseFailedEvent ( )
	{
		SetMessage("DisplayAdResponseFailed: " + message);
	}	

	public void InitAd()		//--------------------------------------------------------  InitAd ( )
	{
		if(MB_PersistentData.m_instance.m_applicationLite && !MB_PersistentData.m_instance.IsBonusOwned(MB_Bonus.MB_BonusType.MB_BonusTypePub))
		{
			// Chooses the banner size from the bracket the screen width falls in. Example: width
			// 400 is below 480 but not below 320, giving 320 by 50. With a height of 800, the
			// banner's top is at 800 - 50 = 750, flush with the bottom.
			if(Screen.width < 320)
			{
				m_adSize.Set(240.0f, 35.0f);
			}
			else
			if(Screen.width < 480)
			{
				m_adSize.Set(320.0f, 50.0f);
			}
			else
			if(Screen.width < 640)
			{
				m_adSize.Set(480.0f, 50.0f);
			}
			else
			{
				m_adSize.Set(640.0f, 75.0f);
			}	

			m_adPositionY = Screen.height - (int)m_adSize.y;
		}
	}

	public void DisplayAd()		//--------------------------------------------------------  DisplayAd ( )
	{
		// Both conditions are checked again at call time, so owning the bonus stops further ad
		// requests.
		if(MB_PersistentData.m_instance.m_applicationLite && !MB_PersistentData.m_instance.IsBonusOwned(MB_Bonus.MB_BonusType.MB_BonusTypePub))
		{
			TapjoyAndroid.getDisplayAd();
		}
	}

	public void CloseAd()		//--------------------------------------------------------  CloseAd ( )
	{
		if(MB_PersistentData.m_instance.m_applicationLite && !MB_PersistentData.m_instance.IsBonusOwned(MB_Bonus.MB_BonusType.MB_BonusTypePub))
		{
			TapjoyAndroid.destroyBanner();
		}
	}
	
	public void Update()		//--------------------------------------------------------  Update ( )
	{
		if(m_message.Length > 0)
		{
			m_timer += Time.deltaTime;
			if(m_timer >= m_messageTimeMax)
				SetMessage(string.Empty);
		}
	}

	public void OnGUIDisplay()		//--------------------------------------------------------  OnGUIDisplay ( )
	{
	}
}
