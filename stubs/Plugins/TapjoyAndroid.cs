// Stands in for the Android Tapjoy ads plugin (TapjoyAndroid, TapjoyAndroidManager).
// Asking for a display ad answers getDisplayAdResponseEvent; showing and destroying the banner
// are only printed.

using System;
using System.Collections;
using UnityEngine;

public static class TapjoyAndroid
{
	public static void init(string appId, string secretKey, bool debug)
	{
		Player.Log("TapjoyAndroid.init " + appId);
	}

	public static void getDisplayAd()
	{
		Player.Log("TapjoyAndroid.getDisplayAd");
		TapjoyAndroidManager.AnswerDisplayAd();
	}

	public static void showDisplayAd(int x, int y)
	{
		Player.Log("TapjoyAndroid.showDisplayAd " + x + " " + y);
	}

	public static void destroyBanner()
	{
		Player.Log("TapjoyAndroid.destroyBanner");
	}
}

public class TapjoyAndroidManager : PluginManager<TapjoyAndroidManager>
{
	public static event Action<Hashtable>	featuredAppDidLoadEvent;
	public static event Action<string>		getSpendPointsResponseEvent;
	public static event Action<string>		getSpendPointsResponseFailedEvent;
	public static event Action				getDisplayAdResponseEvent;
	public static event Action<string>		getDisplayAdResponseFailedEvent;

	internal static void AnswerDisplayAd()
	{
		Answer(() => getDisplayAdResponseEvent?.Invoke());
	}
}
