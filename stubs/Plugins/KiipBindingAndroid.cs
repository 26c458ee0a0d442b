// Stands in for the Android Kiip rewards plugin (KiipBindingAndroid): each call is printed.

using UnityEngine;

public static class KiipBindingAndroid
{
	public static void init(string appKey, string appSecret)
	{
		Player.Log("KiipBindingAndroid.init " + appKey);
	}

	public static void startSession()
	{
		Player.Log("KiipBindingAndroid.startSession");
	}

	public static void unlockAchievement(string achievementId)
	{
		Player.Log("KiipBindingAndroid.unlockAchievement " + achievementId);
	}
}
