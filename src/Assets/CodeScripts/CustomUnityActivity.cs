using System;
using UnityEngine;

//Bridge to the game's Android activity; this host has none, so the app is always started normally.
public class CustomUnityActivity
{
	private static string intentData = string.Empty;

	public static string GetIntentAction()
	{
		return "android.intent.action.MAIN";
	}

	public static string GetIntentData()
	{
		return intentData;
	}

	public static void ClearIntentData()
	{
		intentData = string.Empty;
	}

	public static void ShowToastMessage( string message, bool isLong )
	{
		Toast._instance.Show( message, isLong );
	}

	public static void SendEmail( string subject, string body )
	{
		Application.OpenURL( "mailto:?subject=" + Uri.EscapeDataString( subject ) + "&body=" + Uri.EscapeDataString( body ) );
	}
}
