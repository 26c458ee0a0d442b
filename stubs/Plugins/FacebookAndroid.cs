// Stands in for the Android Facebook plugin (FacebookAndroid, FacebookAndroidManager).
// There is no sign-in service here: a session is never valid, the login dialog answers
// authDidFailEvent, and nothing is posted.

using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
	public static void init(string appId)
	{
		Player.Log("FacebookAndroid.init " + appId);
	}

	public static bool isSessionValid()
	{
		Player.Log("FacebookAndroid.isSessionValid: false");
		return false;
	}

	public static void showLoginDialog(string[] permissions)
	{
		Player.Log("FacebookAndroid.showLoginDialog " + string.Join(",", permissions) + ": no sign-in service");
		FacebookAndroidManager.AnswerAuthFailed();
	}

	public static void graphRequest(string graphPath, string httpMethod, Dictionary<string, string> parameters)
	{
		Player.Log("FacebookAndroid.graphRequest " + httpMethod + " " + graphPath + ": not posted");
	}
}

public class FacebookAndroidManager : PluginManager<FacebookAndroidManager>
{
	public static event Action			authDidSucceedEvent;
	public static event Action<string>	authDidFailEvent;
	public static event Action<object>	graphRequestDidSucceedEvent;
	public static event Action<object>	graphRequestDidFailEvent;

	internal static void AnswerAuthFailed()
	{
		Answer(() => authDidFailEvent?.Invoke("no sign-in service"));
	}
}
