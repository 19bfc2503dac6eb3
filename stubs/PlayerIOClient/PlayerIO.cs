// Stand-in for PlayerIO's client SDK (PlayerIOClient): sign-in and the Client, answered at once by the in-process Server.
using System.Collections.Generic;

namespace PlayerIOClient
{
    public delegate void Callback<T>(T value);

    public enum ErrorCode { GeneralError, InvalidAuth, UnknownRoom, RoomIsFull, RoomAlreadyExists, UnknownServerType }

    public class PlayerIOError
    {
        public string Message;
        public ErrorCode ErrorCode;

        public PlayerIOError(ErrorCode code, string message)
        {
            ErrorCode = code;
            Message = message;
        }

        public override string ToString()
        {
            return ErrorCode + ": " + Message;
        }
    }

    public static class PlayerIO
    {
        public static bool UseSecureApiRequests;
        public static readonly QuickConnect QuickConnect = new QuickConnect();

        // A sign-in needs a username, or a userId for a connection without one (e.g. guestregister).
        public static void Authenticate(string gameId, string connectionId, Dictionary<string, string> authenticationArguments, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // Only the presence of a username or userId key is checked; the game id, connection id
            // and any password go unchecked, where the real service validates them.
            if (authenticationArguments != null && (authenticationArguments.ContainsKey("username") || authenticationArguments.ContainsKey("userId")))
                successCallback(new Client());
            else
                errorCallback(new PlayerIOError(ErrorCode.InvalidAuth, "no username or userId"));
        }
    }

    public class QuickConnect
    {
        // The access token must be the Facebook stand-in's current one.
        public void FacebookOAuthConnect(string gameId, string accessToken, string partnerId, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
        {
            Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
            if (token != null && token.TokenString == accessToken)
                successCallback(new Client());
            else
                errorCallback(new PlayerIOError(ErrorCode.InvalidAuth, "unknown Facebook access token"));
        }
    }

    public class Client
    {
        public Multiplayer Multiplayer = new Multiplayer();
        public BigDB BigDB = new BigDB();

        public void Logout()
        {
        }
    }

    public class ServerEndpoint
    {
        public ServerEndpoint(string address, int port)
        {
        }
    }
}
