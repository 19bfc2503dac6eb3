/*
 * Creates a new guest account in two authentication passes. The first pass authenticates through
 * the "guestregister" connection, joins the guest ID service room and waits for a "GuestID"
 * message carrying the new user id. The client then makes an 8-character password, closes that
 * room and registers the id and password through the "public" connection. All state is static and
 * shared, so a second RegisterNewGuest call replaces the pending callback and resets both retry
 * counters.
 */
using System.Collections.Generic;
using PlayerIOClient;


public class GuestRegistration
{
    #region PRIVATE_VARS
    private static Client basicAuthClient;
    private static Connection basicAuthConnection;
    /// <summary>
    /// Receives true only after registration succeeds, or false from whichever stage gives up.
    /// </summary>
    private static System.Action<bool> postRegisterCB = null;
    /// <summary>
    /// Counts failures of the first authentication: the first and second failures retry, and the
    /// third (count 3 &gt; 2) reports false, so there are three attempts in all.
    /// </summary>
    private static int guestRetryCount;
    private static int registerRetryCount;

    // GUEST DETAILS
    static string userId;
    static string password;
    #endregion  // PRIVATE_VARS

    #region PUBLIC_FUNCTIONS
    /// <summary>
    /// Clears the counters so each registration gets a fresh set of retries.
    /// </summary>
    public static void RegisterNewGuest(System.Action<bool> callback)
    {
        guestRetryCount = 0;
        registerRetryCount = 0;
        postRegisterCB = callback;
        Dictionary<string, string> guestAuth = new Dictionary<string, string>();
        guestAuth.Add("userId", "guest");
        PlayerIO.Authenticate(Constants.gameId, "guestregister", guestAuth, null, OnAuthSuccess, OnAuthFail);
    }
    #endregion  // PUBLIC_FUNCTIONS

    #region CALLBACK_FUNCTIONS
    static void OnAuthSuccess(Client c)
    {
        basicAuthClient = c;
        JoinGuestIDRoom();
    }

    static void OnAuthFail(PlayerIOError error)
    {
        UnityEngine.Debug.Log("Failed to join BasicAuth : " + error.Message);
        guestRetryCount++;
        if (guestRetryCount > 2)
        {
            postRegisterCB(false);
        }
        else
        {
            PlayerIO.Authenticate(Constants.gameId, "guestregister", new Dictionary<string, string> { { "userId", "guest" } }, null, OnAuthSuccess, OnAuthFail);
        }
    }

    static void JoinGuestIDRoom()
    {
        // Joins or creates the room with id "$service-room$" and type "GuestIDRoom", not visible;
        // no message is sent, and the room's reply arrives in OnMessageHandler.
        basicAuthClient.Multiplayer.CreateJoinRoom("$service-room$", "GuestIDRoom", false, null, null, OnGuestRJoin, OnGuestRFail);
    }

    static void OnGuestRJoin(Connection connection)
    {
        UnityEngine.Debug.Log("Connected to guest ID room");
        basicAuthConnection = connection;
        // Without this handler the GuestID or Error reply would be lost and the callback would
        // never fire.
        connection.AddOnMessage(OnMessageHandler);
    }

    static void OnGuestRFail(PlayerIOError error)
    {
        // Failing to join the room is not retried; the callback gets false at once.
        UnityEngine.Debug.Log("Failed to join GuestID room : " + error.Message);
        postRegisterCB(false);
    }

    /// <summary>
    /// Must run only after a GuestID message has set userId and password; retries resend the same
    /// pair.
    /// </summary>
    static void CreateAccount()
    {
        Dictionary<string, string> createGuestReq = new Dictionary<string, string>();
        createGuestReq.Add("register", "true");
        createGuestReq.Add("username", userId);
        createGuestReq.Add("password", password);
        PlayerIO.Authenticate(Constants.gameId, "public", createGuestReq, null, OnRegisterSuccess, OnRegisterFail);
    }
    static void OnRegisterSuccess(Client c)
    {
        // The credentials are stored only once the server has accepted them.
        PlayerProfile.GuestId = userId;
        PlayerProfile.GuestAccountPassword = password;

        // save account info in PlayerProfile
        Constants.client = c;
        postRegisterCB(true);
    }
    static void OnRegisterFail(PlayerIOError error)
    {
        UnityEngine.Debug.Log("Failed to Register : " + error.Message);
        registerRetryCount++;
        if (registerRetryCount > 2)
        {
            postRegisterCB(false);
        }
        else
        {
            CreateAccount();
        }
    }
    /// <summary>
    /// Handles all the message from the server
    /// All the message are parsed here and handled appropriately
    /// </summary>
    static void OnMessageHandler(object sender, Message message)
    {
        EditorDebug.Log(message);
        switch (message.Type)
        {
            // The password is made on the client and the guest room connection is closed before
            // registering, because that connection is not needed afterwards.
            case "GuestID":
                {
                    // --:: Recieved guest ID and password
                    password = RandomString();
                    userId = message.GetString(0);
                    basicAuthConnection.Disconnect();
                    CreateAccount();
                    break;
                }
            // Also logs out the first-pass client, then reports false.
            case "Error":
                {
                    UnityEngine.Debug.Log("GuestID Room returned error");
                    basicAuthConnection.Disconnect();
                    basicAuthClient.Logout();
                    postRegisterCB(false);
                    break;
                }
        }
    }
    #endregion  // CALLBACK_FUNCTIONS

    #region PRIVATE_FUNCTIONS
    /// <summary>
    /// Each of the 8 characters comes from 4 random bytes read as a uint modulo 36; for example, a
    /// value of 40 gives 40 % 36 = 4, which is 'E'.
    /// </summary>
    static string RandomString()
    {
        string st = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
        {
            byte[] buffer = new byte[4];
            for (int i = 0; i < 8; i++)
            {
                rng.GetBytes(buffer);
                sb.Append(st[(int)(System.BitConverter.ToUInt32(buffer, 0) % (uint)st.Length)]);
            }
        }
        return sb.ToString();
    }
    #endregion  // PRIVATE_FUNCTIONS
}
