/*
 * Tracks the player's Facebook friends who also play, shows them as tabs in the main menu, and
 * passes table invites between friends. FetchFriendsList clears appFriends and the tabs, and once
 * FBManager.FetchPlayerFriends calls back, builds one tab for each entry in appFriends and then
 * reads each friend's nickname and status from the database. A service-room connection opened by
 * InitializeFriendRoom sends and receives Invite messages. An accepted invite stores its room info
 * in friendInviteRoom, then either asks the main menu to join it or first leaves the table or
 * scene. A single instance survives scene loads.
 */
using System;
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FriendManager : MonoBehaviour
{
    public static FriendManager _instance;
    public static Dictionary<string, Friend> appFriends = new Dictionary<string, Friend>();//Facebook friends who play, keyed "fb" + id.

    [HideInInspector]
    public string friendInviteRoom = string.Empty;//"roomId:roomType:bootAmount" of an accepted invite.

    [SerializeField]
    GameObject friendTabPrefab;//Tab of a friend.

    [SerializeField]
    Transform friendContainer;//Parent of the friend tabs, shown in the menu.

    private Connection friendConn;//Connection to the friends service room.

    void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);//One manager lives across scenes.
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        // Only the surviving instance adds this handler. It stays registered for the life of the
        // app and reads friendContainer on every scene load.
        SceneManager.sceneLoaded += (scene, mode) => friendContainer.gameObject.SetActive(scene.name == "MainMenu");
    }

    public void FetchFriendsList()
    {
        appFriends.Clear();
        // Destroy takes effect at the end of the frame, so the child count does not change during
        // this loop.
        for (int i = friendContainer.childCount - 1; i >= 0; i--)
            Destroy(friendContainer.GetChild(i).gameObject);

        FBManager.FetchPlayerFriends(() =>
        {
            foreach (KeyValuePair<string, Friend> pair in appFriends)
            {
                GameObject tab = Instantiate(friendTabPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                tab.name = pair.Key;
                pair.Value.SetUpFriendTab(tab, friendContainer, pair.Key, this);
            }
            UpdateFriendsStatus(null);
        });
    }

    //Loads each friend's nickname and status ("", "Lobby" or "Game:roomId:roomType:bootAmount").
    void UpdateFriendsStatus(Action callback)
    {
        // Every key in appFriends is sent. The answer may leave some out or hold null entries;
        // those are passed over, as are keys that a newer fetch has cleared from appFriends.
        string[] keys = new List<string>(appFriends.Keys).ToArray();
        DatabaseManager.GetFbUsersDetails(Constants.client, keys, (DatabaseObject[] objs) =>
        {
            if (objs != null)
            {
                foreach (DatabaseObject obj in objs)
                {
                    if (obj != null && appFriends.ContainsKey(obj.Key))
                    {
                        // A friend with no stored nickname keeps their current Name, and a missing
                        // status becomes an empty string.
                        appFriends[obj.Key].SetName(obj.GetString("nickname", appFriends[obj.Key].Name));
                        appFriends[obj.Key].SetStatus(obj.GetString("status", string.Empty));
                    }
                }
            }
            // The callback also runs when objs is null, so the invite panel still opens.
            if (callback != null)
                callback();
        });
    }

    public void InitializeFriendRoom()
    {
        // An open connection is reused, so calling this again does not join twice; a dropped one
        // is replaced.
        if (friendConn != null && friendConn.Connected)
            return;
        Dictionary<string, string> joinData = new Dictionary<string, string>();
        joinData.Add("uniqueId", PlayerProfile.UniqueId);
        // Creates or joins the "$service-room$" of the friend room type, which is not visible in
        // listings, with the player's unique id as join data.
        RoomManager.CreateJoinRoom(Constants.client, "$service-room$", Constants.FRIEND_ROOM_TYPE, false, null, joinData,
            (Connection conn) =>
            {
                friendConn = conn;
                // OnMessage is attached only on success, and CloseFriendRoom detaches it before
                // disconnecting and clearing the reference.
                friendConn.OnMessage += OnMessage;
            },
            (PlayerIOError error) => Debug.Log("Join friend room failed: " + error.Message));
    }

    public void CloseFriendRoom()
    {
        if (friendConn != null)
        {
            friendConn.OnMessage -= OnMessage;
            friendConn.Disconnect();
            friendConn = null;
        }
    }

    void OnMessage(object sender, Message msg)
    {
        switch (msg.Type)
        {
            case "Invite"://nickname of the sender, "roomId:roomType:bootAmount"
                {
                    // The room info is read now, so the closure still holds it when the player
                    // answers.
                    string roomInfo = msg.GetString(1);
                    MessageBox._instance.Show(msg.GetString(0) + " invited you to join the table.", (MessageBoxResult result) =>
                    {
                        if (result == MessageBoxResult.YES)
                            JoinFriendRoom(roomInfo);
                    }, MessageBoxType.YESNO);
                    break;
                }
        }
    }

    //Joins through MainMenu.JoinInvitedRoom, leaving the current table or scene first.
    void JoinFriendRoom(string roomInfo)
    {
        // Stored before any scene change, on this persistent object, so it is still here after
        // MainMenu loads.
        friendInviteRoom = roomInfo;
        string scene = SceneManager.GetActiveScene().name;
        if (scene == "MainMenu")
            GameObject.Find("Main Camera").SendMessage("JoinInvitedRoom");
        else if (scene == "Game" && Game._instance != null)
            Game._instance.BtnLobby();
        else
            LevelManager.LoadLevel("MainMenu");
    }

    //Sends the friend an invite to the current table.
    public void EventHandler_BtnInvite(Friend friend)
    {
        // Built from Game's static fields: for example, room "room7", type 2 and boot 100 give
        // "room7:2:100", the format the Invite case reads.
        string roomInfo = Game.roomId + ":" + Game.gameRoomType + ":" + Game.customBootAmount;
        // Without a friend room connection, the invite is dropped with no message.
        if (friendConn != null)
            friendConn.Send("Invite", friend.Key, PlayerProfile.Nickname, roomInfo);
    }

    //Joins a friend's table, roomInfo "roomId:roomType[:bootAmount]".
    public void EventHandler_BtnJoin(string roomInfo)
    {
        JoinFriendRoom(roomInfo);
    }

    //Shows the table's invite panel with the online friends.
    public void EventHandler_BtnShowGameInvitePanel()
    {
        // Game._instance must be set, so this works only while a Game instance exists.
        GameObject panel = Game._instance.invitePanel;
        Transform content = panel.transform.Find("Content");
        // Statuses are refreshed first; the panel is rebuilt and shown only in the callback.
        UpdateFriendsStatus(() =>
        {
            for (int i = content.childCount - 1; i >= 0; i--)
                Destroy(content.GetChild(i).gameObject);
            foreach (Friend friend in appFriends.Values)
            {
                if (friend.CurStatus != Friend.Status.Offline)
                {
                    GameObject tab = friend.Clone();
                    tab.transform.SetParent(content);
                    // SetParent keeps world scale by default, so the local scale is reset to 1 to
                    // undo the content's scale.
                    tab.transform.localScale = Vector3.one;
                }
            }
            BackButtonManager.instance.ShowWindow(panel);
        });
    }

    //Shares the table's code on WhatsApp.
    public void EventHandler_WhatsAppGameInvite()
    {
        string text = "Join my table in Teenpatti Platinum. Table code: " + Game.roomId;
        // EscapeDataString percent-encodes the spaces and the colon, so the text stays one query
        // value.
        Application.OpenURL("whatsapp://send?text=" + Uri.EscapeDataString(text));
    }
}
