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

        // Simple users are "simple" + username; a connection without username (e.g. guestregister) uses its userId.
        public static void Authenticate(string gameId, string connectionId, Dictionary<string, string> authenticationArguments, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
        {
            string id;
            if (authenticationArguments != null && authenticationArguments.TryGetValue("username", out id))
                successCallback(new Client("simple" + id));
            else if (authenticationArguments != null && authenticationArguments.TryGetValue("userId", out id))
                successCallback(new Client(id));
            else
                errorCallback(new PlayerIOError(ErrorCode.InvalidAuth, "no username or userId"));
        }
    }

    public class QuickConnect
    {
        // The access token must be the Facebook stand-in's current one; the user is "fb" + its user id.
        public void FacebookOAuthConnect(string gameId, string accessToken, string partnerId, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
        {
            Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
            if (token != null && token.TokenString == accessToken)
                successCallback(new Client("fb" + token.UserId));
            else
                errorCallback(new PlayerIOError(ErrorCode.InvalidAuth, "unknown Facebook access token"));
        }
    }

    public class Client
    {
        public string ConnectUserId;
        public Multiplayer Multiplayer = new Multiplayer();
        public BigDB BigDB = new BigDB();

        public Client(string connectUserId)
        {
            ConnectUserId = connectUserId;
        }

        public void Logout()
        {
        }
    }

    public class ServerEndpoint
    {
        public string Address;
        public int Port;

        public ServerEndpoint(string address, int port)
        {
            Address = address;
            Port = port;
        }
    }
}
