/*
 * Keeps the current player's state in static members that live across scenes. Most stat setters
 * write through to PlayerPrefsManager so the values persist, while CoinsInGame, AvatarIndex and
 * the connection fields live only in memory. Guest credentials and the reward flag are read from
 * PlayerPrefsManager on every access. Which identity is used depends on FBManager login state, and
 * LogOut closes both connections before ending the Facebook and client sessions.
 */
using PlayerIOClient;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Facebook.MiniJSON;

public class PlayerProfile
{
	/// <summary>
	/// Difference between CoinsInGame and Coins, filled in by the main menu when it reloads and
	/// reset to zero once reported.
	/// </summary>
	public static int coinsChange;
	public static int userId = -1;
	public static Texture2D profileTexture2D;
	public static string privateRoomId = string.Empty;
	public static bool isIntentRoomJoined;
	public static Connection storeConn, lobbyConn;
	public static bool fbProfilePicFetched = false;
	public static string reward = string.Empty;

	private static int coins;
	/// <summary>
	/// Balance tracked during a match; unlike Coins it is not written to PlayerPrefsManager until
	/// copied into Coins.
	/// </summary>
	private static int coinsInGame;
	private static int bestWonAmount;
	private static int handPlayed;
	private static int handWon;
	private static float exp;
	private static string nickName;
	private static string bestHand = string.Empty;
	private static int avatarIndex = -1;

	public static string UniqueId
	{
		// A logged-in user gets the Facebook id with an "fb" prefix; anyone else falls back to the
		// stored guest id.
		get { return FBManager.IsLoggedIn ? "fb" + FBManager.User_Id : GuestId; }
	}

	public static int Coins
	{
		get { return coins; }
		set { coins = value; PlayerPrefsManager.SetCoins(value); }
	}

	public static int CoinsInGame
	{
		get { return coinsInGame; }
		set { coinsInGame = value; }
	}

	public static string BestHand
	{
		get { return bestHand; }
		set { bestHand = value; PlayerPrefsManager.SetBestHand(value); }
	}

	public static int BestWonAmount
	{
		get { return bestWonAmount; }
		set { bestWonAmount = value; PlayerPrefsManager.SetBestWonAmount(value); }
	}

	public static int HandPlayed
	{
		get { return handPlayed; }
		set { handPlayed = value; PlayerPrefsManager.SetHandPlayed(value); }
	}

	public static int HandWon
	{
		get { return handWon; }
		set { handWon = value; PlayerPrefsManager.SetHandWon(value); }
	}

	public static float Exp
	{
		get { return exp; }
		set { exp = value; PlayerPrefsManager.SetExp(value); }
	}

	public static bool IsGuest
	{
		get { return !FBManager.IsLoggedIn; }
	}

	public static bool AnyGuestAccountFound
	{
		get { return PlayerPrefsManager.GetGuestLogin(); }
		set { PlayerPrefsManager.SetGuestLogin(value); }
	}

	public static string GuestId
	{
		get { return PlayerPrefsManager.GetGuestId(); }
		set { PlayerPrefsManager.SetGuestId(value); }
	}
	
	public static string Nickname
	{
		get { return nickName; }
		set { nickName = value;  PlayerPrefsManager.SetNickname(value); }
	}

	public static int AvatarIndex
	{
		get { return avatarIndex; }
		set { avatarIndex = value; }
	}

	public static string GuestAccountPassword
	{
		get { return PlayerPrefsManager.GetGuestPassword(); }
		set { PlayerPrefsManager.SetGuestPassword(value); }
	}

	public static bool RewardRecieved
	{
		// Stored separately for guest and Facebook players, so switching login changes which flag
		// is read.
		get { return PlayerPrefsManager.IsRewardRecieved(IsGuest); }
		set { PlayerPrefsManager.SetRewardRecieved(value, IsGuest); }
	}
	public static int TierIndex
	{
		// Tier is derived from the current balance on each read, so it moves whenever Coins
		// changes.
		get { return Grid.GetGridIndex(coins); }
	}

	public static void LogOut()
	{
		// Both connections are disconnected when present and then cleared, so a later login starts
		// with neither.
		if (lobbyConn != null)
		{
			lobbyConn.Disconnect();
		}
		if (storeConn != null)
		{
			storeConn.Disconnect();
		}
		lobbyConn = null;
		storeConn = null;
		// Only Facebook sessions own a friend room and a Facebook login to close; guests skip
		// straight to the client logout.
		if (!IsGuest)
		{
			FriendManager._instance.CloseFriendRoom();
			FBManager.LogOut();
		}
		Constants.client.Logout();
	}

	public static void OnSceneChange()
	{
		// The picture is requested on every scene change until fbProfilePicFetched is set, and the
		// callback replaces the shared texture.
		if (!fbProfilePicFetched)
		{
			FBManager.FetchProfilePic((obj) =>
			{
				profileTexture2D = obj;
			});
		}
	}
}
