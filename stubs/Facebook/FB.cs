// Stand-in for the Facebook SDK (Facebook.Unity): signs in the local user of graph.json and answers Graph API calls from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        static Dictionary<string, object> graph;
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        static bool cancelNextLogIn;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        static Dictionary<string, object> Me
        {
            get { return (Dictionary<string, object>)Graph["me"]; }
        }

        static Dictionary<string, object> Graph
        {
            get
            {
                if (graph == null)
                {
                    Assembly a = typeof(FB).Assembly;
                    using (StreamReader r = new StreamReader(a.GetManifestResourceStream(a.GetManifestResourceNames().First(n => n.EndsWith("graph.json")))))
                        graph = (Dictionary<string, object>)Json.Deserialize(r.ReadToEnd());
                }
                return graph;
            }
        }

        /// <summary>
        /// The arguments are ignored and Init only sets the flag and answers on a later frame; the
        /// real SDK reads the app id from its settings and loads its platform plugin.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                FBRunner.Later(() => onInitComplete());
        }

        /// <summary>
        /// Empty here; the real SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// The requested permissions are ignored. Unless a cancel is queued, login succeeds at once
        /// as the graph.json user, where the real SDK shows a dialog asking for those permissions.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(callback);
        }

        // Stand-in only, for tests: the person closes the next login dialog, which answers cancelled and signs no one in.
        public static void CancelNextLogInForTest()
        {
            cancelNextLogIn = true;
        }

        static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            if (cancelNextLogIn)
            {
                cancelNextLogIn = false;
                Answer(callback, new Result(new Dictionary<string, object>()) { Cancelled = true });
                return;
            }
            AccessToken.CurrentAccessToken = new AccessToken((string)Me["id"]);
            Answer(callback, new Result(new Dictionary<string, object> { { "user_id", AccessToken.CurrentAccessToken.UserId }, { "access_token", AccessToken.CurrentAccessToken.TokenString } }));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// No dialog opens and the recipients are ignored; the result always names request "1" with
        /// an empty list of recipients.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Console.WriteLine("Facebook app request: " + message + " " + data);
            Answer(callback, new Result(new Dictionary<string, object> { { "request", "1" }, { "to", new List<object>() } }));
        }

        // Answers "/me", "/me/picture", "/me/friends", POST "/me/scores" (keeps the score) and "/app/scores" (the kept scores and the friends' scores of graph.json).
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string path = query.Split('?')[0];
            string me = (string)Me["id"];
            Result result;
            if (path == "/me")
                result = new Result(new Dictionary<string, object> { { "id", me }, { "name", Me["name"] }, { "email", Me["email"] } });
            else if (path == "/me/picture")
                result = new Result(new Dictionary<string, object>()) { Texture = new Texture2D(128, 128) };
            else if (path == "/me/friends")
                result = new Result(new Dictionary<string, object> { { "data", Graph["friends"] } });
            else if (path == "/me/scores" && method == HttpMethod.POST)
            {
                scores[me] = long.Parse(formData["score"]);
                Console.WriteLine("Facebook score: " + formData["score"]);
                result = new Result(new Dictionary<string, object> { { "success", true } });
            }
            else if (path == "/app/scores")
            {
                List<Dictionary<string, object>> people = ((List<object>)Graph["friends"]).Cast<Dictionary<string, object>>().Concat(new[] { Me }).ToList();
                Dictionary<string, long> all = people.Where(p => p.ContainsKey("score")).ToDictionary(p => (string)p["id"], p => (long)p["score"]);
                foreach (KeyValuePair<string, long> s in scores)
                    all[s.Key] = s.Value;
                result = new Result(new Dictionary<string, object> { { "data", all.OrderByDescending(s => s.Value).Select(s => (object)new Dictionary<string, object> {
                    { "score", s.Value }, { "user", new Dictionary<string, object> { { "id", s.Key }, { "name", people.First(p => (string)p["id"] == s.Key)["name"] } } } }).ToList() } });
            }
            else
                result = new Result(new Dictionary<string, object>()) { Error = "Unsupported Graph API call: " + method + " " + query };
            Answer(callback, result);
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Answer(callback, new Result(new Dictionary<string, object> { { "didComplete", true } }));
            }
        }

        static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
                FBRunner.Later(() => callback(result));
        }
    }

    // The SDK answers on a later frame, as the real one does through its plugin object.
    class FBRunner : MonoBehaviour
    {
        static FBRunner runner;
        static readonly List<Action> queue = new List<Action>();

        public static void Later(Action action)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("UnityFacebookSDKPlugin");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<FBRunner>();
                queue.Clear();
            }
            queue.Add(action);
        }

        void Update()
        {
            Action[] now = queue.ToArray();
            queue.Clear();
            foreach (Action action in now)
                action();
        }
    }
}
