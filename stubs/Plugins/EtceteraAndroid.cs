// Stands in for the Android Etcetera plugin (EtceteraAndroid, EtceteraAndroidManager): each call
// is printed; no dialog is shown, so no button or prompt event is raised.

using System;
using UnityEngine;

public static class EtceteraAndroid
{
	/// <summary>
	/// The launch and hour counts are ignored and the call is only logged, whereas the plugin shows
	/// its review prompt once those thresholds pass.
	/// </summary>
	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, string appName)
	{
		Player.Log("EtceteraAndroid.askForReview " + title + ": " + message);
	}

	public static void showProgressDialog(string title, string message)
	{
		Player.Log("EtceteraAndroid.showProgressDialog " + title + ": " + message);
	}

	public static void hideProgressDialog()
	{
		Player.Log("EtceteraAndroid.hideProgressDialog");
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Player.Log("EtceteraAndroid.showAlert " + title + ": " + message + " [" + positiveButton + "] [" + negativeButton + "]");
	}

	public static void showAlertPrompt(string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton)
	{
		Player.Log("EtceteraAndroid.showAlertPrompt " + title + ": " + message + " [" + promptText + "]");
	}
}

public class EtceteraAndroidManager : PluginManager<EtceteraAndroidManager>
{
	public static event Action<string>	alertButtonClickedEvent;
	public static event Action<string>	promptFinishedWithTextEvent;
}
