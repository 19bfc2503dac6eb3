/*
 * Wraps the Facebook Unity SDK in static methods for init, login, app requests, invites, scores,
 * profile data and friends. Each request method calls an FB method with a private handler and
 * keeps the caller's delegate in a static field. The handler parses the result and then calls that
 * stored delegate. There is one field per kind of request, so a second request of the same kind
 * made before the first returns replaces the first caller's delegate. Fetched friends are written
 * into FriendManager.appFriends under keys that start with "fb".
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;

using Facebook.MiniJSON;

using UnityEngine;

public class FBManager
{

    /// <summary>
    /// Set by both login methods and never cleared; LoginCallback hands it the current logged-in
    /// state.
    /// </summary>
    private static Action<bool> loginCallback;
    private static Action scoreCallback;
    private static Action friendsCallback;

    private static Action<string, string> profileCallback;
    private static Action<Texture2D> pictureCallback;
    private static Action<List<FBScoreList>> leaderboardCallback;

    public static bool IsInitialized
    {
        get
        {
            return FB.IsInitialized;
        }
    }

    public static bool IsLoggedIn
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    /// <summary>
    /// FB.Init is only called once. If the SDK is already initialized, neither delegate is used.
    /// After init, the caller's delegate runs first and FB.ActivateApp follows.
    /// </summary>
    public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
    {
        if (!FB.IsInitialized)
        {
            FB.Init(() =>
            {
				if (onInitComplete != null)
					onInitComplete ();
                FB.ActivateApp();
            }, onHideUnity);
        }
    }

    public static string User_Id
    {
        get
        {
            return AccessToken.CurrentAccessToken.UserId;
        }
    }
    public static AccessToken Access_token
    {
        get
        {
            return AccessToken.CurrentAccessToken;
        }
    }

    //////////////// For Login //////////
    public static void LoginForPublish(Action<bool> callback = null)
    {
        var perms = new List<string>() { "publish_actions" };
        FB.LogInWithPublishPermissions(perms, LoginCallback);
        // Assigned after the login call, and it replaces any delegate still waiting, so only the
        // latest caller hears the outcome.
        loginCallback = callback;
    }

    public static void LoginForRead(Action<bool> callback = null)
    {
        var read_perms = new List<string>() { "public_profile", "user_friends", "email" };
        FB.LogInWithReadPermissions(read_perms, LoginCallback);
        loginCallback = callback;
    }

    /// <summary>
    /// Chains the two logins: read permissions first, then publish permissions only if the user
    /// ended up logged in. LoginForPublish overwrites loginCallback, so the inner lambda receives
    /// the read result and the caller receives the publish result. A failed read reports false
    /// directly.
    /// </summary>
    public static void Login(Action<bool> callback)
    { 
        LoginForRead((read) =>
        {
            if (read)
            {
                LoginForPublish(callback);
            }
            else if (callback != null)
            {
                callback(false);
            }
        });
    }


    private static void LoginCallback(ILoginResult iLoginResult)
    {
        if (String.IsNullOrEmpty(iLoginResult.Error) && !iLoginResult.Cancelled)
        {//LoginCallback
        }
        else
        {
            Debug.Log(iLoginResult.Error);
        }

        // Reports FB.IsLoggedIn rather than whether this particular request succeeded; errors and
        // cancellations are only logged above.
        if (loginCallback != null)
            loginCallback(IsLoggedIn);
    }
    /////////////////////////////

    public static void AppRequest(string roomId)
    {
        // The room id travels in the request's data field as a one-key JSON object; for example,
        // roomId 42 becomes {"roomId":"42"}.
        Dictionary<string,string> data = new Dictionary<string, string>();
        data.Add("roomId",roomId);
        FB.AppRequest("Come join me in Teenpatti Platinum", null, null, null, null, Json.Serialize(data) , "TeenPatti Platinum", new FacebookDelegate<IAppRequestResult>(AppRequestCallback));
    }


    private static void AppRequestCallback(IAppRequestResult iAppRequestResult)
    {
        if (String.IsNullOrEmpty(iAppRequestResult.Error) && !iAppRequestResult.Cancelled)
        {//AppRequestCallback
        }
        else
        {
            Debug.Log(iAppRequestResult.Error);
        }
    }



    /////// To invite friend /////
    public static void InviteFriend()
    {
		FB.Mobile.AppInvite(new Uri ("https://fb.me/YOUR_APP_LINK_ID"), new Uri ("http://game-banner.example/banner.png"), new FacebookDelegate<IAppInviteResult> (InviteCallback));
    }
    static void InviteCallback(IAppInviteResult iAppInviteResult)
    {
        Debug.Log(iAppInviteResult.RawResult);
        // A toast appears only on success; failures and cancellations leave only the raw result in
        // the log.
        if (String.IsNullOrEmpty(iAppInviteResult.Error) && !iAppInviteResult.Cancelled)
        {
            CustomUnityActivity.ShowToastMessage("Invite Sent Successfully", true);
        }
    }
    //////////////////////////////

    /////// For LeaderBoard /////////
    public static void SubmitScore(int score,  Action callback = null)
    {
        var query = new Dictionary<string, string>();
        // The score is sent as a string parameter, so 1500 is posted to /me/scores as score=1500.
        query["score"] = score.ToString();
        FB.API("/me/scores", HttpMethod.POST, SubmitScoreCallback, query);
		// SubmitScoreCallback runs this once on success and then clears it. On error it is neither
		// run nor cleared.
		scoreCallback = callback;
    }

    public static void DeleteScore()
    {
        FB.API("/me/scores", HttpMethod.DELETE, DeleteScoreCallback);
    }

    public static void RetrieveFriendsLeaderboard(Action<List<FBScoreList>> callback = null)
    {
        FB.API("/app/scores", HttpMethod.GET, LeaderboardCallback);
        leaderboardCallback = callback;
    }


    private static void SubmitScoreCallback(IGraphResult iGraphResult)
    {
        EditorDebug.Log(iGraphResult.RawResult);
        // Response keys are only echoed to the editor log; nothing from the response reaches the
        // caller.
        if (String.IsNullOrEmpty (iGraphResult.Error)) {
            foreach (KeyValuePair<string, object> kvp in iGraphResult.ResultDictionary) {
                EditorDebug.Log (kvp.Key);
                EditorDebug.Log (kvp.Value.ToString ());
            }

            if (scoreCallback != null)
				{
					scoreCallback ();
					scoreCallback = null;
				}
        }    
    }
    private static void DeleteScoreCallback(IGraphResult iGraphResult)
    {

    }


    private static void LeaderboardCallback(IGraphResult iGraphResult)
    {
        if (String.IsNullOrEmpty(iGraphResult.Error))
        {
            // Re-parses the raw JSON into Hashtable and ArrayList instead of using
            // ResultDictionary. Every entry under data must hold a user object with name and id
            // plus a numeric score, or the casts and Int32.Parse throw.
            Hashtable CompleteData = MiniJSON.jsonDecode(iGraphResult.RawResult) as Hashtable;
            ArrayList dataArrList = CompleteData["data"] as ArrayList;

            List<FBScoreList> mList = new List<FBScoreList>();
            foreach (Hashtable dataObj in dataArrList)
            {
                // Filled field by field without new, which C# only permits when FBScoreList is a
                // struct.
                FBScoreList mScore;
                mScore.name = ((Hashtable)dataObj["user"])["name"].ToString();
                mScore.id = ((Hashtable)dataObj["user"])["id"].ToString();
                mScore.score = Int32.Parse(dataObj["score"].ToString());
                mList.Add(mScore);
            }
            // On error nothing is called, and the stored delegate is not cleared after use.
            if (leaderboardCallback != null)
                leaderboardCallback(mList);
        }
    }
    ///////////////////////////////////////////

    //////////// For User Profile/////////
    public static void FetchUserProfile(Action<string, string> callback)
    {
        profileCallback = callback;
        FB.API("/me?fields=name,email", HttpMethod.GET, ProfileCallback);
    }

    public static void FetchProfilePic(Action<Texture2D> callback = null)
    {
        FB.API("/me/picture?width=128&height=128", HttpMethod.GET, ProfilePhotoCallback);
        pictureCallback = callback;

    }

    public static void FetchPlayerFriends(Action callback)
    {
        friendsCallback = callback;
        FB.API("/me/friends?fields=first_name", HttpMethod.GET, PlayerFriendsCallbak);
    }
    public static void FetchInvitableFriendS(Action callback)
    {
    }


    private static void ProfileCallback(IGraphResult iGraphResult)
    {
        string name = string.Empty;
        string email = string.Empty;
        if (String.IsNullOrEmpty(iGraphResult.Error) && !iGraphResult.Cancelled)
        {//ProfileCallback
            Debug.Log(iGraphResult.RawResult);
            // name is read without a key check. email is optional and stays empty when the
            // response omits it.
            name = iGraphResult.ResultDictionary["name"].ToString();
            if (iGraphResult.ResultDictionary.ContainsKey("email"))
            {
                email = iGraphResult.ResultDictionary["email"].ToString();
            }
            else
            {
                email = string.Empty;
            }
        }
        else
        {
            Debug.Log(iGraphResult.Error);
        }

        // On failure the delegate still runs, with both strings empty, and is then cleared.
        if (profileCallback != null)
        {
            profileCallback(name, email);
            profileCallback = null;
        }
    }

    private static void ProfilePhotoCallback(IGraphResult iGraphResult)
    {
        // Starts from the avatar at index 0 as a fallback; this is what the caller gets if the
        // request fails.
        Texture2D tex = AvatarManager.GetAvatarTexture(0);
        if (String.IsNullOrEmpty(iGraphResult.Error) && !iGraphResult.Cancelled)
        {//ProfilePhotoCallback
            tex = iGraphResult.Texture;
            // On success the texture is also cached in PlayerProfile, together with a fetched
            // flag.
            PlayerProfile.fbProfilePicFetched = true;
            PlayerProfile.profileTexture2D = tex; 
        }
        else
        {
            // On failure a new request is issued with the same delegate, and only then is that
            // delegate called below with the fallback texture.
            FetchProfilePic(pictureCallback);
        }

        if (pictureCallback != null)
        {
            pictureCallback(tex);
            pictureCallback = null;
        }
    }

    private static void PlayerFriendsCallbak(IGraphResult iGraphResult)
    {
        if (String.IsNullOrEmpty(iGraphResult.Error) && !iGraphResult.Cancelled)
        {//PlayerFriendsCallbak
            Debug.Log(iGraphResult.RawResult);
            // Each entry becomes a Friend keyed by "fb" plus its Facebook id, so id 123 gives key
            // fb123. Friend strips those two characters again when it loads the picture.
            List<object> list = ((List<object>)iGraphResult.ResultDictionary["data"]);
            for (int i = 0; i < list.Count; i++)
            {
                Dictionary<string, object> dict = (Dictionary<string, object>)list[i];

                string id = "fb" + dict["id"].ToString();
                string name = dict["first_name"].ToString();

                FriendManager.appFriends.Add(id, new Friend(name));
            }
        }
        else
        {
            Debug.Log(iGraphResult.Error);
        }

        // Runs on success and on failure alike and is not cleared, so the caller only learns that
        // the request finished.
        if (friendsCallback != null)
            friendsCallback();
    }
    ////////////////////////////////////////

    public static void LogOut()
    {
        FB.LogOut();
    }
}
