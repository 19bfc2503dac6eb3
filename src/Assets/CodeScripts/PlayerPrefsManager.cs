/*
 * Wraps PlayerPrefs reads and writes for the player's stats, guest login, reward flags and
 * settings, each under its own fixed key. Booleans are stored as ints, 1 for true and 0 for false,
 * and music, vibration and notifications read as on until first saved. The stats have only setters
 * here, so this class writes them but never reads them back.
 */
using System;
using UnityEngine;

public class PlayerPrefsManager
{
	/// <summary>
	/// These strings are the keys stored on the device; renaming one leaves values saved under the
	/// old name unread.
	/// </summary>
	const string COINS = "Coins";
	const string BEST_HAND = "BestHand";
	const string BEST_WON_AMOUNT = "BestWonAmount";
	const string HAND_PLAYED = "HandPlayed";
	const string HAND_WON = "HandWon";
	const string EXP = "Exp";
	const string GUEST_LOGIN = "GuestLogin";
	const string GUEST_ID = "GuestId";
	const string GUEST_PASSWORD = "GuestPassword";
	const string NICKNAME = "Nickname";
	/// <summary>
	/// The "Recieved" spelling is part of the stored keys, so correcting it would lose saved flags.
	/// </summary>
	const string GUEST_REWARD = "GuestRewardRecieved";
	const string FB_REWARD = "FbRewardRecieved";
	const string REWARD_TIME = "RewardRecievedAt";
	const string MUSIC = "MusicStatus";
	const string VIBRATION = "VibrationStatus";
	const string NOTIFICATION = "NotificationStatus";

	public static void SetCoins( int value ) { PlayerPrefs.SetInt( COINS, value ); }
	public static void SetBestHand( string value ) { PlayerPrefs.SetString( BEST_HAND, value ); }
	public static void SetBestWonAmount( int value ) { PlayerPrefs.SetInt( BEST_WON_AMOUNT, value ); }
	public static void SetHandPlayed( int value ) { PlayerPrefs.SetInt( HAND_PLAYED, value ); }
	public static void SetHandWon( int value ) { PlayerPrefs.SetInt( HAND_WON, value ); }
	public static void SetExp( float value ) { PlayerPrefs.SetFloat( EXP, value ); }
	public static void SetNickname( string value ) { PlayerPrefs.SetString( NICKNAME, value ); }

	/// <summary>
	/// Any stored value other than 1 reads as false, e.g. 2 gives false.
	/// </summary>
	public static bool GetGuestLogin() { return PlayerPrefs.GetInt( GUEST_LOGIN, 0 ) == 1; }
	public static void SetGuestLogin( bool value ) { PlayerPrefs.SetInt( GUEST_LOGIN, value ? 1 : 0 ); }
	public static string GetGuestId() { return PlayerPrefs.GetString( GUEST_ID, string.Empty ); }
	public static void SetGuestId( string value ) { PlayerPrefs.SetString( GUEST_ID, value ); }
	public static string GetGuestPassword() { return PlayerPrefs.GetString( GUEST_PASSWORD, string.Empty ); }
	public static void SetGuestPassword( string value ) { PlayerPrefs.SetString( GUEST_PASSWORD, value ); }

	//One key per account kind.
	public static bool IsRewardRecieved( bool isGuest ) { return PlayerPrefs.GetInt( isGuest ? GUEST_REWARD : FB_REWARD, 0 ) == 1; }
	/// <summary>
	/// SetRewardRecieved(true, false) sets only FbRewardRecieved; the guest flag stays as it was.
	/// </summary>
	public static void SetRewardRecieved( bool value, bool isGuest ) { PlayerPrefs.SetInt( isGuest ? GUEST_REWARD : FB_REWARD, value ? 1 : 0 ); }

	/// <summary>
	/// The text is stored as given and parsed back with DateTime.TryParse, so it must be a form the
	/// current culture can parse.
	/// </summary>
	public static void SetRewardReceivedAt( string time ) { PlayerPrefs.SetString( REWARD_TIME, time ); }

	public static DateTime GetRewardRecievedTime()//Time of the next reward; none stored: a time already past.
	{
		DateTime time;
		// Unparsable text gives MinValue just as a missing key does.
		if( DateTime.TryParse( PlayerPrefs.GetString( REWARD_TIME, string.Empty ), out time ) )
			return time;
		return DateTime.MinValue;
	}

	public static bool GetMusicStatus() { return PlayerPrefs.GetInt( MUSIC, 1 ) == 1; }
	public static void SetMusicStatus( bool value ) { PlayerPrefs.SetInt( MUSIC, value ? 1 : 0 ); }
	public static bool GetVibrationStatus() { return PlayerPrefs.GetInt( VIBRATION, 1 ) == 1; }
	public static void SetVibrationStatus( bool value ) { PlayerPrefs.SetInt( VIBRATION, value ? 1 : 0 ); }
	public static bool GetNotificationStatus() { return PlayerPrefs.GetInt( NOTIFICATION, 1 ) == 1; }
	public static void SetNotificationStatus( bool value ) { PlayerPrefs.SetInt( NOTIFICATION, value ? 1 : 0 ); }
}
