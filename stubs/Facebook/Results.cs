// Stand-in for the Facebook SDK (Facebook.Unity): result types and delegates.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IAppInviteResult : IResult { }

    class Result : IGraphResult, ILoginResult, IAppRequestResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }

        // A successful result with that JSON body.
        public Result(object body)
        {
            RawResult = MiniJSON.Json.Serialize(body);
            ResultDictionary = MiniJSON.Json.Deserialize(RawResult) as IDictionary<string, object>;
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; private set; }
        public string TokenString { get; private set; }

        internal AccessToken(string userId)
        {
            UserId = userId;
            // The token string is built from the user id here, while the real SDK gets access
            // tokens from Facebook's login.
            TokenString = "token-" + userId;
        }
    }
}
