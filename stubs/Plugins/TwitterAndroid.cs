// Stands in for the Android Twitter plugin (TwitterAndroid, TwitterAndroidManager).
// There is no sign-in service here: nobody is ever logged in, the login dialog answers
// loginDidFailEvent, and nothing is posted.

using System;
using UnityEngine;

public static class TwitterAndroid
{
	public static void init(string consumerKey, string consumerSecret)
	{
		Player.Log("TwitterAndroid.init");
	}

	public static bool isLoggedIn()
	{
		Player.Log("TwitterAndroid.isLoggedIn: false");
		return false;
	}

	public static void showLoginDialog()
	{
		Player.Log("TwitterAndroid.showLoginDialog: no sign-in service");
		TwitterAndroidManager.AnswerLoginFailed();
	}

	public static void postUpdate(string status)
	{
		Player.Log("TwitterAndroid.postUpdate " + status + ": not posted");
	}
}

public class TwitterAndroidManager : PluginManager<TwitterAndroidManager>
{
	public static event Action<string>	loginDidSucceedEvent;
	public static event Action<string>	loginDidFailEvent;
	public static event Action<object>	requestSucceededEvent;
	public static event Action<object>	requestFailedEvent;

	internal static void AnswerLoginFailed()
	{
		Answer(() => loginDidFailEvent?.Invoke("no sign-in service"));
	}
}
