/*
 * Holds static, game-wide settings that other scripts read: PlayerIO table and room-type names,
 * user-facing messages, game-mode names with their rule texts, purchase pack values and product
 * ids, and the joker ranks. Constants.client holds the PlayerIO Client that Authentication stores
 * on a successful login. The helper methods format chip amounts as rupee strings with
 * three-then-two digit grouping or short L/Cr suffixes. They also map experience points to a level
 * and to the progress made within that level.
 */
using PlayerIOClient;
using System.Globalization;
using UnityEngine;

public class Constants
{
	public const int MAX_PLAYERS = 5;
	public const string PLAYER_TABLE_NAME = "PlayerObjects";
	public const string FB_TABLE_NAME = "PlayerObjects";
	public const string GUEST_TABLE_NAME = "GuestData";
    public const string LEADERBOARD_TABLE_NAME = "Leaderboard";
    public const int IAP_VERSION = 1;

	public const string VIRTUAL_CURRENCY_ID = "tp3DChips";
	public const int MINIMUM_COINS_REQUIRED = 15000;

	public const string LOGIN_ROOM_TYPE = "LoginRoom";
	public const string GAME_ROOM_TYPE = "GameRoom";
	public const string TOURNAMENT_ROOM_TYPE = "Tournament";
	public const string PRIVATE_ROOM_TYPE = "Private Room";
	public const string PURCHASE_ROOM_TYPE = "PaymentRoom";
	public const string LEADERBOARD_ROOM_TYPE = "";
	public const string SETTING_ROOM_TYPE = "UpdateRecoredRoom";
	public const string LOBBY_ROOM_TYPE = "LobbyRoom";
	public const string FRIEND_ROOM_TYPE = "FriendsRoom";
	public const string ACCOUNT_LINK_ROOM_TYPE = "AccountLinkRoom";

	/// <summary>
	/// Entries line up by index with GAME_MODE, and both hold ten. For example, index 4 is the Ak47
	/// rule text.
	/// </summary>
	public static string[] GAME_INFO_MESSAGE = 
	{ 
        "Each player is dealt three cards face down. Winner is the player who remains in the game till the completion of the hand and has the best hand or the highest hand.", 
		"Player's 3rd card will be joker.", 
		"3 cards to everyone, 3 cards are open as jokers, whenever anyone packs their cards become the new 3 jokers.", 
		"Play with cards of rank 10 and above. Play with a 20 cards deck which has only Aces, Kings, Queens, Jacks, Tense.", 
		"You can treat all the Ace, King, 4 and 7 as jokers. Use these cards as replacement for any card. A player with highest rank cards is a winner.", 
		"It is just like the normal game except a person with lowest rank cards is a winner. For example, you have K-2-3 while other person has K-K-9, then you are the winner.",
		"One HUKAM card in the centre of tablle. Any card with the same number as the HUKAM card is a joker Card.",
		"Each player is dealt three cards face down. Winner is the player who remains in the game till the completion of the hand and has the best hand or the highest hand.", 
		"You can treat all the Ace, King, 4 and 7 as jokers. Use these cards as replacement for any card. A player with highest rank cards is a winner.", "Disclaimer: Circulation of chips is not allowed."  
	};

	public static string[] GAME_MODE =
	{ 
		"Classic", "Single Joker", "Packing Joker", "Royal", "Ak47", "Muflis", "Hukam", "Pot Classic", "Pot Ak47", "Private Table" 
	};


	#region PLAYERIO DETAIL
	/// <summary>
	/// Client that will be created and used throughout the whole scene
	/// </summary>
	public static Client client = null;

	/// <summary>
	/// Desired game ID that you can obtain from your PlayerIO dashboard
	/// </summary>
	public static string gameId = "YOUR_PLAYERIO_GAME_ID";
	#endregion

	#region ALL MESSAGE
	public const string LOGGIN_MESSAGE = "Logging you in...";
	public const string LOGIN_FAILED_MESSAGE = "Unable to login.";
	public const string COIN_CHANGES_MSGFORMAT = "You {0} {1} in your last match.";
	public const string DAILY_REWARD_MSGFORMAT = "Congratulation\n You Earn {0}";
	public const string NOT_ENOUGH_COIN_MESSAGE = "You don't have enough money to play.";
	public const string INVALID_ROOMID_MESSAGE = "Please enter a valid code.";
	public const string ROOM_FULL_MESSAGE = "Room is full.";
	public const string PURCHASE_CANCELLED_MESSAGE = "Purchase cancelled.";
	public const string PURCHASE_FAILED_MESSAGE = "Purchase failed.";
	public const string PURCHASED_SUCCEED_MESSAGE = "Purchase cancelled.";

	public const string CHNAGES_SAVED_MESSAGE = "Changes saved.";
	public const string ERROR_MESSAGE = "Error while loading scores.\nTry again later.";
	public const string NETWORK_ERROR_MESSAGE = "Please check your internet connection.";
	public const string ROOM_UNAVAILABE_MESSAGE = "Can't connect to server.";

	#region GAME ROOM

	public const string UPDATE_GAME_MESSAGE = "Please update your game.";
	public const string WAITING_FOR_PLAYER_MESSAGE = "Waiting for players.";
	public const string WAITING_FOR_ROUNDEND_MESSAGE = "Waiting for next round.";
	public const string MAX_POT_MESSAGE = "Max pot reached.";
	public const string STARTING_ROUND_MESSAGE = "Starting round...";
	public const string NOT_ENOUGH_PLAYER_MESSAGE = "Not enough players to start round.";
	public const string COLLECTING_BOOTAMOUNT_MESSAGE = "Collecting boot amount.";
	public const string WAITING_RESPONCE_MESSAGE = "Waiting for response.";
	public const string SIDESHOW_REJECT_MESSAGE = "Sideshow request rejected.";
	public const string DRAW_MESSAGE = "Game's a drawn!";
	public const string ROOM_CLOSE_MESSAGE = "Room will close in 25 seconds";
	public const string LEFT_SEAT_MSGFORMAT = "{0} left the seat.";
	public const string SEEN_CARD_MSGFORMAT = "{0} has seen the cards.";
	public const string PACK_CARD_MSGFORMAT = "{0} has packed the cards.";
	public const string SIDESHOW_MSGFORMAT = "{0} sent you a sideshow request.";
	public const string SIDESHOW_MSGFORMAT_2 = "{0} sent {1} a sideshow request.";
	public const string SIDESHOW_WIN_MSGFORMAT = "{0} won the sideshow.";
	public const string SHOW_MSGFORMAT = "{0} has asked for show..";
	public const string TIMED_OUT_MSGFORMAT = "{0} timed out.";
	public const string WON_MSGFORMAT = "{0} won the pot. {1}";
	public const string TOURNAMENT_WON_MSGFORMAT = "{0} won the tournament.";
	public const string NOT_ENOUGH_COIN_JOIN_TABLE = "You don't have enough coins to join the table. Please purchase coins.";
	public const string NOT_ENOUGHT_COIN_CHAAL = "You don't have enough coins to play the chaal. Purchase coins to continue playing on this table.";
	public const string NOT_ENOUGH_COIN_NEXT_CHAAL = "You don't have enough coins to play the next chaal. Purchase coins to continue playing on this table.";
	public const string NOT_ENOUGH_COIN = "You don't have enough coins.";
	#endregion

	#endregion

	#region IAP
	/// <summary>
	/// Starts as an empty array, so reading its Length before any ids are assigned gives zero
	/// instead of throwing.
	/// </summary>
	public static string[] _ItemIds = new string[0];

	public const int CHIPS_PACK_1_VAlUE = 165000;
	public const int CHIPS_PACK_2_VAlUE = 1500000;
	public const int CHIPS_PACK_3_VAlUE = 3000000;
	public const int CHIPS_PACK_4_VAlUE = 9900000;
	public const int CHIPS_PACK_5_VAlUE = 21000000;
	public const int CHIPS_PACK_6_VAlUE = 50000000;
	public const int CHIPS_PACK_7_VAlUE = 150000000;
	public const int CHIPS_PACK_8_VAlUE = 300000000;
	public const int CHIPS_PACK_9_VAlUE = 660000000;

	public const string CHIPS_PACK_1_ID = "com.platinum.teenpatti3d.coins.1.65l";
	public const string CHIPS_PACK_2_ID = "com.platinum.teenpatti3d.coins.15l";
	public const string CHIPS_PACK_3_ID = "com.platinum.teenpatti3d.coins.30l";
	public const string CHIPS_PACK_4_ID = "com.platinum.teenpatti3d.coins.99l";
	public const string CHIPS_PACK_5_ID = "com.platinum.teenpatti3d.coins.2.1cr";
	public const string CHIPS_PACK_6_ID = "com.platinum.teenpatti3d.coins.5cr";
	public const string CHIPS_PACK_7_ID = "com.platinum.teenpatti3d.coins.15cr";
	public const string CHIPS_PACK_8_ID = "com.platinum.teenpatti3d.coins.30cr";
	public const string CHIPS_PACK_9_ID = "com.platinum.teenpatti3d.coins.66cr";
	#endregion

	#region Card Related
	/// <summary>
	/// The four ranks that the Ak47 rule text treats as jokers.
	/// </summary>
	public static CardRank[] jokerCards = new CardRank[] { CardRank.Ace, CardRank.King, CardRank.Four, CardRank.Seven };
	#endregion

	#region Custom Methods

	/// <summary>
	/// Group sizes {3, 2} put the first separator after three digits and then one after every two,
	/// so 1234567 formats as 12,34,567.
	/// </summary>
	private static CultureInfo culture = new CultureInfo("en-us", true) {
		NumberFormat = {
			NumberGroupSizes = new int[] {3, 2}
		}
	};

    /// <summary>
    /// Picks the format by digit count. Under four digits the number is shown plain; four digits
    /// use the custom pattern, giving 1,234; five or more use the culture's N0, so 123456 becomes
    /// ₹1,23,456.
    /// </summary>
    public static string CurrencyString( int currency )
	{
		string s = currency + string.Empty;
		if( s.Length < 4 )
		{
			return "₹" + s;
		}
		else if (s.Length == 4)
		{
			return "₹" + string.Format("{0:0,000}", currency);

		}
		else
		{
            return "₹" + currency.ToString( "N0", culture );
		}
	}
    public static string CurrencyString(double currency)
    {
        // The length test uses the rounded value, and the format strings below round the original
        // value themselves. For example, 9999.4 rounds to 9999, which has four digits and is shown
        // as ₹9,999.
        string s = System.Math.Round(currency) + string.Empty;
        if (s.Length < 4)
        {
            return "₹" + s;
        }
        else if (s.Length == 4)
        {
            return "₹" + string.Format("{0:0,000}", currency);

        }
        else
        {
            return "₹" + currency.ToString("N0", culture);
        }
    }

    /// <summary>
    /// Traced by digit count: 165000 (six) gives ₹1.65L, 1500000 (seven) gives ₹15L, 21000000
    /// (eight) gives ₹2.10Cr and 660000000 (nine) gives ₹66Cr.
    /// </summary>
    public static string ShortCurrencyString( int currency )
	{
		string s = currency + string.Empty;
		if ( s.Length < 4 )
		{
			return "₹" + s;
		}
		else if (s.Length == 4)
		{
			return "₹" + string.Format("{0:0,000}", currency);

		}
		else if (s.Length == 5)
		{
			return "₹" + currency.ToString("N0", culture);
		}
		else
         if (s.Length == 6)
		{
            // Takes the first digit, a point, then the next two digits. The remaining digits are
            // dropped, not rounded, so 199999 becomes ₹1.99L.
            char[] s1 = s.ToCharArray();
            return "₹" + s1[0]+"."+s1[1] + s1[2] + "L"; 
		}
		else
            if (s.Length == 7)
		{
			return "₹" + (s.Remove( 2 ) + "L");
		}
		else
            if (s.Length == 8)
		{
            char[] s1 = s.ToCharArray();
            return "₹" + s1[0] + "." + s1[1] + s1[2] + "Cr";
		}
		else
            if (s.Length == 9)
		{
			return "₹" + (s.Remove( 2 ) + "Cr");
		}
		else
		{
			// Ten-character strings land here; for example, 2147483647 becomes ₹214Cr.
			return "₹" + (s.Remove( 3 ) + "Cr");
		}
	}


	/// <summary>
	/// Returns the fraction of the current level already earned. Level L spans 2^L-2 up to
	/// 2^(L+1)-2, so the ratio works out to (exp - (2^L-2)) / 2^L. Example: exp 4 is level 2 (2 to
	/// 6), the range is 4, and the ratio is (4-2)/4 = 0.5.
	/// </summary>
	public static float ExpReqForNextLevel( float exp )
	{
		float currentLevel = GetLevelFromExp( exp );
		// 10^(n·log10 2) equals 2^n, so these two values are 2^(L+1)-2 and 2^L-2, truncated to
		// whole numbers by the int cast.
		float maxEXPForNextLevelInt = (int)( Mathf.Pow( 10, (currentLevel + 1) * Mathf.Log10( 2 ) ) - 2 );
		float maxEXPForCurrentLevelInt = (int)( Mathf.Pow( 10, (currentLevel) * Mathf.Log10( 2 ) ) - 2 );

		float expRangeForlevel = maxEXPForNextLevelInt - maxEXPForCurrentLevelInt;
		float pastLevelMaxEXP = maxEXPForNextLevelInt - exp;

		float ratio = ( expRangeForlevel - pastLevelMaxEXP ) / expRangeForlevel;
		return ratio; 
	}

	/// <summary>
	/// Level L covers experience from 2^L-2 up to but not including 2^(L+1)-2. The log gives
	/// floor(log2(exp+2)), and the comparison below adds one when float rounding lands just under a
	/// boundary. Examples: 0 gives 1, 5 gives 2, 6 gives 3. exp must exceed -2 for the logarithm to
	/// be defined.
	/// </summary>
	public static float GetLevelFromExp( float exp )
	{ 
		int level = Mathf.FloorToInt( Mathf.Log10( exp + 2 ) / Mathf.Log10( 2 ) );
		return Mathf.Pow( 2, level + 1 ) - 2 <= exp ? level + 1 : level;
	}
	#endregion
}
