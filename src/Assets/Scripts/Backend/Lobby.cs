/*
 * Keeps one persistent connection to a lobby service room and turns its server messages into
 * player profile updates and main-menu refreshes. The connection is stored in
 * PlayerProfile.lobbyConn, so other code shares it. UpdatePlayerData either joins the room or,
 * once joined, asks the server for fresh details. OnLobbyJoined stores the connection and hooks
 * OnMessageHandler, which dispatches by message type to the handlers below; most of them touch the
 * UI only while the MainMenu scene is loaded. Messages passed to SendMessageToServer are queued
 * and sent one per second.
 */
using System.Collections;
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Lobby : MonoBehaviour {

	public static Lobby instance = null;
    Queue<TMessage> messageQueue = new Queue<TMessage>();

    void Awake()
    {
        if (instance == null)
            instance = this;
        // Keeps this object alive across scene loads so the connection and its message handler
        // stay attached.
        DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start () {
		
	}

    void OnLevelWasLoaded(int levelIndex)
    {
        if (Application.loadedLevelName == "MainMenu")
        {
            UpdatePlayerData();
            PlayerProfile.OnSceneChange();
        }
    }

	void OnDestroy()
    {
        // Unhooks the handler before disconnecting so no further messages reach this destroyed
        // component.
        if (PlayerProfile.lobbyConn != null && PlayerProfile.lobbyConn.Connected)
        {
            PlayerProfile.lobbyConn.OnMessage -= OnMessageHandler;
            PlayerProfile.lobbyConn.Disconnect();
        }
    }

    public void UpdatePlayerData()
    {
        // With no connection yet, joins the lobby room and passes the player's unique id as join
        // data; the result arrives in OnLobbyJoined or OnLobbyJoinFailed.
        if (PlayerProfile.lobbyConn == null)
        {
            Dictionary<string, string> parm = new Dictionary<string, string>();
            parm.Add("uniqueId", PlayerProfile.UniqueId);
            RoomManager.CreateJoinRoom(Constants.client, "$service-room$", "LobbyRoom", false, null, parm,
                OnLobbyJoined, OnLobbyJoinFailed);
        }
        else
        {
            PlayerProfile.lobbyConn.Send("FetchDetails");
        }
    }

    void _SendMessageToServer()
    {
        // Without a connection nothing is dequeued, so queued messages wait and the repeating call
        // tries again a second later.
        if (PlayerProfile.lobbyConn == null)
            return;
        if (messageQueue.Count > 0)
        {
            // Sends one message per call. For example, three messages queued together go out at 0,
            // 1 and 2 seconds, and the call at 3 seconds finds the queue empty and stops the
            // repetition.
            TMessage msg = messageQueue.Dequeue();
            PlayerProfile.lobbyConn.Send(msg.type, msg.param);
        }
        else
        {
            CancelInvoke("_SendMessageToServer");
        }
    }

    void OnLobbyJoined(Connection conn)
    {
        PlayerProfile.lobbyConn = conn;
        PlayerProfile.lobbyConn.Send("FetchDetails");
        PlayerProfile.lobbyConn.OnMessage += OnMessageHandler;
    }

    void OnLobbyJoinFailed(PlayerIOError playerIOError)
    {
        Debug.Log("Join Lobby failed: " + playerIOError.Message);
    }

    void OnMessageHandler(object sender, Message msg)
    {
        // Unity's overloaded equality reports a destroyed component as null, so a message that
        // arrives after destruction is ignored.
        if(this==null)
        {
            return;
        }
        Debug.Log(msg);
        switch(msg.Type)
        {
            case "DailyBonus":
                {
                    OnRecievedDailyBonus(msg.GetString(0));
                    break;
                }
            case "NoBonus":
                {
                    break;
                }
            case "RewardRecieved":
                {
                    OnRewardRecieved(msg.GetInt(0));
                    break;
                }
            case "RewardRecievedFailed":
                {
                    OnRewardReceivedFaild();
                    break;
                }
            case "UpdatedDetails":
                {
                    OnRecievedUpdatedDetails(msg.GetInt(0), msg.GetInt(1));
                    break;
                }
            case "UpdateRecord":
                {
                    OnUpdateRecord(msg.GetBoolean(0), msg.GetString(1), msg.GetInt(2));
                    break;
                }
        }
    }

    void OnRecievedDailyBonus(string reward)
    {
        PlayerProfile.RewardRecieved = false;
        if (Application.loadedLevelName == "MainMenu")
        {
            // The amount is stored in PlayerPrefs under RewardAmount before the panel is shown;
            // int.Parse throws on a non-numeric amount.
            int rewardAmt = int.Parse(reward);
            PlayerPrefs.SetInt("RewardAmount", rewardAmt);
            GameObject.Find("Pop-Up Canvas/Daily Reward Panel").GetComponent<DailyReward>().ShowDailyRewardPanel();
        }
    }

    void OnRewardRecieved(int coins)
    {
        PlayerProfile.Coins = coins;
        PlayerProfile.CoinsInGame = coins;
        if (Application.loadedLevelName == "MainMenu")
        {
            GameObject.Find("Main Camera").SendMessage("SetPlayerDetails");
        }
    }

    void OnRewardReceivedFaild()
    {
        if (Application.loadedLevelName == "MainMenu")
        {
            GameObject.Find("Pop-Up Canvas/Daily Reward Panel").GetComponent<DailyReward>().HideDailyRewardPanel();
        }
    }

    void OnRecievedUpdatedDetails(int coins, int exp)
    {
        // Outside the main menu the received coins and exp are discarded, not stored.
        if (Application.loadedLevelName != "MainMenu")
        {
            return;
        }
        PlayerProfile.Coins = coins;
        PlayerProfile.CoinsInGame = coins;
        PlayerProfile.Exp = exp;
        GameObject.Find("Main Camera").SendMessage("SetPlayerDetails");
    }

    void OnUpdateRecord(bool recordUpdated, string newNickName, int newAvatarIndex)
    {
        if (recordUpdated)
        {
            PlayerProfile.Nickname = newNickName;
            PlayerProfile.AvatarIndex = newAvatarIndex;
            // An index of -1 means the picture is fetched asynchronously through FBManager; the
            // callback saves it and refreshes the main menu again once it arrives.
            if(newAvatarIndex!=-1)
            {

                PlayerProfile.profileTexture2D = AvatarManager.GetAvatarTexture(newAvatarIndex);
            }
            else
            {
                FBManager.FetchProfilePic((Texture2D obj) =>
                {
                    AvatarManager.SaveFbPlayerImg(obj);
                    PlayerProfile.profileTexture2D = obj;
                    if (Application.loadedLevelName == "MainMenu")
                    {
                        Camera.main.gameObject.SendMessage("SetPlayerDetails");
                    }
                });               
            }


            // Refreshes at once with the new nickname; in the -1 case the picture is shown only
            // after the callback's own refresh.
            if (Application.loadedLevelName == "MainMenu")
            {
                Camera.main.gameObject.SendMessage("SetPlayerDetails");
            }
        }
        else
        {
            EditorDebug.Log("Failed to update the record");
        }

    }
 
    public void SendMessageToServer(string type, params object[] parms)
    {
        messageQueue.Enqueue(new TMessage(type, parms));
        // Only one repeating drain runs at a time; it starts immediately and repeats every second
        // until the queue is empty.
        if (!IsInvoking("_SendMessageToServer"))
        {
            InvokeRepeating("_SendMessageToServer", 0f, 1f);
        }
    }

    public void LeaveLobby()
    {
        if(PlayerProfile.lobbyConn != null)
        {
            // Clearing the reference makes the next UpdatePlayerData join the room again.
            PlayerProfile.lobbyConn.Disconnect();
            PlayerProfile.lobbyConn = null;
        }
    }

    public void UpdatePlayerRecord(string newNickname, int newAvatarIndex)
    {
        if(PlayerProfile.lobbyConn != null)
        {
            // Sent directly rather than queued; with no connection the update is dropped.
            PlayerProfile.lobbyConn.Send("UpdateRecord", newNickname, newAvatarIndex);
        }
    }
}

/// <summary>
/// One queued outgoing message: its type and the arguments later passed to Send.
/// </summary>
struct TMessage
{
    public string type;
    public System.Object[] param;
    public TMessage(string type, params System.Object[] param)
    {
        this.type = type;
        this.param = param;
    }
}
