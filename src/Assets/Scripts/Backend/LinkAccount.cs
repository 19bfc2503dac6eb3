/*
 * Links the current player to a Facebook account. A successful Facebook login starts a PlayerIO
 * Facebook OAuth connect, and the profile picture and friends list are fetched alongside it. Once
 * the new client connects, the current client creates a link room and the new client joins the
 * same room id and listens there. "LinkProfile" makes the code send back the Facebook name and
 * email. "GotProfile" replaces the local profile and waits for the picture, then switches
 * Constants.client to the new client, closes both connections and loads the main menu. Any
 * PlayerIO failure hides the overlay and shows a server error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using PlayerIOClient;
using System.Linq;

public class LinkAccount : MonoBehaviour {
    
    #region PUBLIC_VARIABLE

    /// <summary>
    /// When set, the new client's multiplayer traffic goes to a development server at ipAddress on
    /// port 8184.
    /// </summary>
    [SerializeField]
    bool isTest;
    [SerializeField]
    string ipAddress;

    #endregion  // PUBLIC_VARIABLE


    #region PRIVATE_VARIABLE

    Connection linkAccountConn;
    Connection fbLinkAccountConn;
    /// <summary>
    /// Becomes Constants.client only after "GotProfile" arrives and the picture has been fetched.
    /// </summary>
    Client newClient;
    /// <summary>
    /// Shared by both clients so they meet in the same room.
    /// </summary>
    string roomId;
    /// <summary>
    /// Set by the picture callback and polled every frame by WaitUntilPicFetched.
    /// </summary>
    bool isProfilePicFetched;

    #endregion  // PRIVATE_VARIABLE

    #region PUBLIC_FUNCTIONS

    public void BtnLinkAccount()
    {
        Overlay.instance.Show();
        if (!FBManager.IsInitialized)
        {
            FBManager.Init(delegate ()
            {
                FBManager.Login(OnLoginComplete);
            }
            , null);
        }
        else
            FBManager.Login(OnLoginComplete);
    }

    #endregion  // PUBLIC_FUNCTIONS

    #region Login

    void PlayerIOAuthUser()
    {
        // An empty partner id is passed; success continues in OnAuthSuccess.
        PlayerIO.QuickConnect.FacebookOAuthConnect(Constants.gameId, FBManager.Access_token.TokenString, string.Empty, null, OnAuthSuccess, OnLinkingFailed);
    }

    void CreateAndJoinLinkAccountRoom()
    {
        // Appending random characters gives each linking attempt its own room id.
        roomId = PlayerProfile.UniqueId + RandomStringOf(8);
        // The current client creates the room first, and the new client joins only in the success
        // callback, so the room exists before that join; only the new client's connection gets the
        // message handler.
        RoomManager.CreateJoinRoom(Constants.client, roomId, "AccountLinkRoom", false, null, null ,
        (Connection conn) => {
            linkAccountConn = conn;
            RoomManager.JoinRoom(newClient, -1, roomId, null, (Connection fbConn) =>
            {
                fbLinkAccountConn = fbConn;
                fbLinkAccountConn.OnMessage += OnMessage;
            }, OnLinkingFailed);
        }, OnLinkingFailed);
    }
    #endregion  // LOGIN

    #region PRIVATE_FUNCTIONS
    /// <summary>
    /// Picks 8 characters from the 36-symbol alphabet with System.Random.
    /// </summary>
    string RandomStringOf(int length)
    {
        const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        System.Random random = new System.Random();
        var result = new string(
            Enumerable.Repeat(chars, 8)
                      .Select(s => s[random.Next(s.Length)])
                      .ToArray());
        return result;
    }

    IEnumerator WaitUntilPicFetched()
    {
        while (!isProfilePicFetched)
        {
            yield return null;
        }

        Constants.client = newClient;

        // Only the current client's connection is checked before disconnecting; the new client's
        // connection is closed as is.
        if (linkAccountConn.Connected)
        {
            linkAccountConn.Disconnect();
        }
        fbLinkAccountConn.Disconnect();
        Lobby.instance.LeaveLobby();
        Overlay.instance.Hide();
        FriendManager._instance.InitializeFriendRoom();
        SceneManager.LoadScene("MainMenu");
    }
    #endregion

    #region PLAYER_IO_CALLBACKS
    void OnAuthSuccess(Client client)
    {
        newClient = client;
        if (isTest)
        {
            newClient.Multiplayer.DevelopmentServer = new ServerEndpoint(ipAddress, 8184);
        }
        CreateAndJoinLinkAccountRoom();
    }
    void OnLinkingFailed(PlayerIOError playerIOError)
    {
        Overlay.instance.Hide();
        // Stops a waiting WaitUntilPicFetched, so the client swap and scene load cannot happen
        // after a failure.
        StopAllCoroutines();
        if (linkAccountConn != null)
        {
            linkAccountConn.Disconnect();
            linkAccountConn.OnMessage -= OnMessage;
        }
        MessageBox._instance.Show("Server Error. Try Again Later.", null, MessageBoxType.NONE);
    }
    void OnMessage(object sender, Message message)
    {
        Debug.Log(message);
        switch(message.Type)
        {
            case "GotProfile":
                {
                    // register done
                    PlayerPrefs.DeleteAll();
                    PlayerProfile.Nickname = message.GetString(0);
                    PlayerProfile.Coins = message.GetInt(1);
                    PlayerProfile.CoinsInGame = PlayerProfile.Coins;
                    PlayerProfile.Exp = message.GetInt(2);
                    PlayerProfile.AnyGuestAccountFound = false;

                    StartCoroutine(WaitUntilPicFetched());
                    break;
                }
            case "LinkProfile":
                {
                    // The server's request is answered in OnProfileFetched on the new client's
                    // connection.
                    FBManager.FetchUserProfile(OnProfileFetched);
                    break;
                }
        }
    }
    #endregion  // PLAYER_IO_CALLBACKS

    #region FB_CALLBACKS
    void OnLoginComplete(bool isLoggedIn)
    {
        if (!isLoggedIn)
        {
            Overlay.instance.Hide();
            return;
        }
        PlayerIOAuthUser();
        // The picture may arrive before or after "GotProfile"; the flag and coroutine handle
        // either order.
        FBManager.FetchProfilePic(OnProfilePicFetched);
        FriendManager._instance.FetchFriendsList();
    }

    void OnProfileFetched(string firstName, string email)
    {
        PlayerProfile.Nickname = firstName;
        fbLinkAccountConn.Send("LinkProfile", PlayerProfile.Nickname, -1, email);
    }

    void OnProfilePicFetched(Texture2D pic)
    {
        PlayerProfile.profileTexture2D = pic;
        isProfilePicFetched = true;
    }

    #endregion  // FB_CALLBACKS
}
