using System.Collections;
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;
using System;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
    public enum TableState
    {
        WAITING,
        PLAYING,
        STARTING,
        ENDING
    }

    private const int START_WAIT_TIME = 5000; // In milliseconds.
    private const int MOVE_TIME_LIMIT = 15000; // In milliseconds.
    private const int MIDDLE_SEAT_NUMBER = 3;
    public const int MAX_SEAT = 5;

    public static Game _instance;

    public Dictionary<string, Player> players = new Dictionary<string, Player>();
    private List<string> activePlayers = new List<string>();
    public static int avgSeatRotation = 0;

    public static Connection gameConnection;

    //Structural
    public static string roomId;
    public static int gameRoomType;

    public static Dictionary<string, string> joinData;
    public static bool isCreater;
    public static bool joinInGameScene;

    private string selfId = string.Empty;
    private TableState curState;
    private int currentTurn;
    private bool raised = false;
    private bool tableDetailsShown = false;

    #region GameObject references

    //GameObjects
    public PlayerSpot[] playersSeat;
    public GameObject btnSideshow;
    public GameObject btnShow;
    public GameObject betManager;
    public GameObject btnChaal;
    public GameObject btnPack;
    public GameObject btnSeeCards;
    public GameObject invitePanel;

    [SerializeField]
    private AudioClip tipDealerAudioClip;

    [SerializeField]
    private AudioClip playerTurnAudioClip;

    [SerializeField]
    private AudioClip playerChaalAudiosClip;

    [SerializeField]
    private AudioClip winningAudioClip;

    [SerializeField]
    private AudioClip seeCardAudioClip;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private SpriteChatBubble dealerChatBubble;

    [SerializeField]
    private GameObject tableInfoWindow;

    [SerializeField]
    private GameObject gameInfoWindow;

    [SerializeField]
    private GameObject helpWindow;

    [SerializeField]
    private GameObject sideShowWindow;

    [SerializeField]
    private GameObject chatWindow;

    [SerializeField]
    private GameObject exitPanel;

    [SerializeField]
    private GameObject gameTypePanel;

    [SerializeField]
    private WinnerPanel winnerPanel;

    [SerializeField]
    private LackCoin notEnoughtCoinPanel;

    //Others
    public GameObject tokenStack;
    private bool showSeeCardButton = true;
    private string sideShowTo = string.Empty;
    private string sideShowFrom = string.Empty;
    private static bool switchingRoom = false;

    //Scene Objects
    public SmoothText txtlocalPlayerMoney;

    //Countdown
    public Countdown timer;

    public SpriteRenderer tableSpriteRender;
    public SpriteRenderer carpetSprtieRenderer;
    public Sprite[] carpetSprites;
    public Sprite[] tableSprites;
    public Sprite blindSprite;
    public Sprite chaalSprite;

    private int curPot = 0;
    private int CurPot
    {
        get
        {
            return curPot;
        }

        set
        {
            curPot = value;
            if (value > 0)
            {
                currentPotSmoothText.text = Constants.ShortCurrencyString(curPot);
            }
            else
            {
                currentPotSmoothText.text = "0";
            }
        }
    }

    private int maxPot = 32768;
    private int curStake = 4;
    private int maxStake = 1024;
    private int bootAmount = 4;

    private bool currentPlayerHaveEnoughMoney = true;

    public TextMesh currentPotSmoothText;

    #endregion GameObject references


    #region Scene inits
    /// <summary>
    /// Method called by Unity.
    /// </summary>
    private void Awake()
    {
        if (Overlay.instance != null)
            Overlay.instance.Hide();

        _instance = this;

        if (!joinInGameScene)
        {
            gameConnection.AddOnDisconnect(OnDisconnect);
            gameConnection.AddOnMessage(OnMessage);
            gameConnection.Send("Ready", PlayerProfile.UniqueId);
        }
        else
        {
            if (Overlay.instance != null)
                Overlay.instance.Show();

            RoomManager.JoinRoom(Constants.client, gameRoomType, roomId, joinData,
                (Connection conn) =>
                {
                    Lobby.instance.SendMessageToServer("UpdateStatus", "Game:" + roomId + ":" + gameRoomType + ":" + customBootAmount);
                    gameConnection = conn;
                    joinInGameScene = false;
                    Awake();
                },
                (PlayerIOError playerIOError) =>
               {
                   if (Overlay.instance != null)
                       Overlay.instance.Hide();

                   BackToLobby();
               }
           );
        }
    }

    public static int customBootAmount = -1;
    /// <summary>
    /// Method called by Unity.
    /// </summary>
    private void Start()
    {
        DisableTurnButtons();

        SetupGame();
    }

    /// <summary>
    /// Method called by Unity.
    /// </summary>
    private void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.S))
        {
            OnMessage(null, Message.Create("Sideshow", activePlayers[1], selfId, curPot));
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            BtnLobby();
        }
#endif
    }


    private void OnDestroy()
    {
        gameConnection.OnMessage -= OnMessage;
        gameConnection.OnDisconnect -= OnDisconnect;
    }

    private void OnApplicationQuit()
    {
        gameConnection.Disconnect();
    }
    #endregion


    #region Events and Buttons
    /// <summary>
    /// Event to be invoked when a player takes a seat.
    /// </summary>
    /// <param name="seat">Seat that has been taken.</param>
    public void BtnTakeSeat(string seat)
    {
        int seatInt = -1;

        if(int.TryParse(seat, out seatInt) == false)
        {
            Debug.LogError("Seat number is not int : " + seat);
        }

        int offSetSeat = ((seatInt - avgSeatRotation) % MAX_SEAT);

        offSetSeat = offSetSeat < 0 ? MAX_SEAT + offSetSeat : offSetSeat;

        gameConnection.Send("TakeSeat", offSetSeat);
    }

    private void BtnSit()
    {
        if (gameConnection != null && gameConnection.Connected)
        {
            int seat = players[selfId].serverSeat;
            TookSeat(selfId, seat);
        }
        else
        {
            MessageBox._instance.Show("Game Disconnected", (obj) =>
            {
                BackToLobby();
            });
        }
    }

    private void BtnSee()
    {
        gameConnection.Send("SeeCards");
        DisableTurnButtons();
    }

    private void BtnRaise()
    {
        if (activePlayers[currentTurn] == selfId)
        {
            raised = true;
            betManager.SendMessage("Raise");
            if (players[selfId].blind)
                betManager.SendMessage("SetAmount", curStake * 2);
            else
                betManager.SendMessage("SetAmount", curStake * 4);
        }
    }

    private void BtnCall()
    {
        if (activePlayers[currentTurn] == selfId)
        {
            raised = false;
            betManager.SendMessage("Call");
            if (players[selfId].blind)
                betManager.SendMessage("SetAmount", curStake);
            else
                betManager.SendMessage("SetAmount", curStake * 2);
        }
    }

    private void BtnChaal()
    {
        if (activePlayers[currentTurn] == selfId)
        {
            gameConnection.Send("Chaal", raised);
            DisableTurnButtons();
        }
    }

    private void BtnSideshow()
    {
        if (activePlayers[currentTurn] == selfId)
        {
            gameConnection.Send("Sideshow");
            DisableTurnButtons();
        }
    }

    private void BtnSideshowAccept()
    {
        int seat = currentTurn == 0 ? activePlayers.Count - 1 : currentTurn - 1;
        if (activePlayers[seat] == selfId)
        {
            gameConnection.Send("SideshowAccept");
            sideShowWindow.SetActive(false);
        }
    }

    private void BtnSideshowReject()
    {
        int seat = currentTurn == 0 ? activePlayers.Count - 1 : currentTurn - 1;
        if (activePlayers[seat] == selfId)
        {
            gameConnection.Send("SideshowReject");
            sideShowWindow.SetActive(false);
        }
    }

    private void BtnShow()
    {
        if (activePlayers[currentTurn] == selfId)
        {
            timer.StopCountdown();
            gameConnection.Send("Show");
            DisableTurnButtons();
        }
    }

    private void BtnPack()
    {
        if (activePlayers[currentTurn] == selfId)
        {
            gameConnection.Send("Pack");
            DisableTurnButtons();
        }
    }


    public void BtnStandUp()
    {
        if (!gameConnection.Connected)
        {
            return;
        }
        DisableTurnButtons();
        txtlocalPlayerMoney.transform.parent.gameObject.SetActive(false);

        gameConnection.Send("LeaveSeat");
    }

    public void BtnLobby()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            LevelManager.LoadLevel("Authentication");
        }
        else if (gameConnection != null)
            gameConnection.Disconnect();
        else
        {
            BackToLobby();
        }
    }

    public void BtnSwitch()
    {
        if (gameConnection != null && gameConnection.Connected)
            gameConnection.Disconnect();

        PlayerProfile.Coins = PlayerProfile.CoinsInGame;
        switchingRoom = true;
        Overlay.instance.Show();

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("roomType", gameRoomType + string.Empty);

        RoomManager.PollRoomList(RoomManager.instance, Constants.client, "GameRoom", data,
            rooms =>
            {
                bool found = false;

                for (int i = 0; i < rooms.Length; i++)
                {
                    if (rooms[i].OnlineUsers <= 2 && rooms[i].Id != roomId)
                    {
                        found = true;
                        RoomManager.JoinRoomById(rooms[i].Id, gameRoomType, OnRoomJoinSuccess, OnRoomJoinFail);
                        break;
                    }
                }

                if (!found)
                {
                    Dictionary<string, string> createData = new Dictionary<string, string>();
                    createData.Add("roomType", gameRoomType.ToString());
                    createData.Add("tier", PlayerProfile.TierIndex.ToString());
                    RoomManager.CreateRoom(Constants.client, null, "GameRoom", true, createData, OnRoomCreated, OnRoomCreationFailed);
                }
            },
            playerIO =>
            {
                Dictionary<string, string> createData = new Dictionary<string, string>();
                createData.Add("roomType", gameRoomType.ToString());
                createData.Add("tier", PlayerProfile.TierIndex.ToString());
                RoomManager.CreateRoom(Constants.client, null, "GameRoom", true, createData, OnRoomCreated, OnRoomCreationFailed);
            }
        );
    }

    public void BtnHelp()
    {
        BackButtonManager.instance.ShowWindow(helpWindow);
    }

    public void BtnExitClose()
    {
        BackButtonManager.instance.HideWindow();
    }

    public void BtnBack()
    {
        BackButtonManager.instance.ShowWindow(exitPanel);
    }

    public void BtnInvite()
    {
        if (!PlayerProfile.IsGuest)
        {
            FriendManager._instance.EventHandler_BtnShowGameInvitePanel();
        }
        else
        {
            FriendManager._instance.EventHandler_WhatsAppGameInvite();
        }
    }

    public void BtnFbRequest()
    {
        FBManager.AppRequest(roomId);
    }

    public void BtnChat()
    {
        BackButtonManager.instance.ShowWindow(chatWindow);
    }

    public void BtnGameInfo()
    {
        gameInfoWindow.GetComponent<AutoClosePanel>().ShowPanel(false);
    }

    public void BtnChangeDealerGirl(string id, int price)
    {
        if (players[selfId].money >= price)
        {
            gameConnection.Send("ChangeDealerGirl", id, price);
            BackButtonManager.instance.HideWindow();
        }
        else
        {
            MessageBox._instance.Show("You don't have enough coins.");
        }
    }

    public void BtnSendGift(bool sendToAll, string reciversId, string giftId, int price)
    {
        int totalAmmount = sendToAll ? price * players.Count : price;
        if (players[selfId].money >= totalAmmount)
        {
            gameConnection.Send("Gift", sendToAll, reciversId, giftId, price);
        }
        else
        {
            MessageBox._instance.Show("You don't have enough coins.");
        }
    }

    private void BtnTipButton()
    {
        if (players[selfId].money >= 200)
        {
            gameConnection.Send("Tip");
        }
        else
        {
            MessageBox._instance.Show("You don't have enough coins.");
        }
    }

    public void BtnSendPrivateMessage(int seatIndex, string msg)
    {
        gameConnection.Send("PrivateMessage", msg, playersSeat[seatIndex].GetPlayer().UniqueId);
    }

    private void BtnShowTableInfo()
    {
        BackButtonManager.instance.ShowWindow(tableInfoWindow);
    }
    #endregion Events And Buttons


    #region Server Messages Handling
    /// <summary>
    /// Event handler to be invoked when 
    /// a message from game server is received.
    /// </summary>
    /// <param name="sender">Message sender.</param>
    /// <param name="msg">Message received.</param>
    private void OnMessage(object sender, Message msg)
    {
        EditorDebug.Log(msg);

        switch (msg.Type)
        {
            case "UserJoined":
                UserJoined(
                    msg.GetString(0),
                    msg.GetString(1),
                    msg.GetInt(2),
                    msg.GetInt(3)
                );
                break;
            case "Welcome":
                Welcome(
                    msg.GetString(0),
                    msg.GetString(1),
                    msg.GetInt(2),
                    msg.GetInt(3),
                    msg.GetInt(4),
                    msg.GetInt(5),
                    msg.GetInt(6),
                    msg.GetInt(7),
                    msg.GetString(8),
                    msg.GetInt(9)
                );
                break;
            case "GameStatus":
                GameStatus(msg);
                break;
            case "TookSeat":
                TookSeat(
                    msg.GetString(0),
                    msg.GetInt(1)
                );
                break;
            case "SeatTaken":
                SeatTaken();
                break;
            case "LeftSeat":
                LeftSeat(
                    msg.GetString(0)
                );
                break;
            case "UserLeft":
                UserLeft(
                    msg.GetString(0)
                );
                break;
            case "StartingRound":
                StartingRound();
                break;
            case "StopRoundStart":
                StopRoundStart();
                break;
            case "RoundStarted":
                RoundStarted(
                    msg.GetString(0),
                    msg.GetInt(1),
                    msg.GetInt(2),
                    msg.GetInt(3)
                );

                if (gameRoomType == GameRoomType.PACKING_JOKER)
                {
                    CardDealer.instance.SetGameJokerCards(msg.GetInt(4), msg.GetInt(5), msg.GetInt(6));
                }
                else if (gameRoomType == GameRoomType.HUKAM)
                {
                    CardDealer.instance.SetGameJokerCards(msg.GetInt(4));
                }
                break;
            case "NextTurn":
                NextTurn(
                    msg.GetInt(0),
                    msg.GetBoolean(1)
                );
                break;
            case "Hand":
                Hand(
                    msg.GetInt(0),
                    msg.GetInt(1),
                    msg.GetInt(2)
                );
                break;
            case "MaxStake":
                maxStake = msg.GetInt(0);
                BetManager.instance.SetMaxStake(maxStake);
                break;
            case "Seen":
                Seen(
                    msg.GetString(0)
                );
                break;
            case "Chaal":
                Chaal(
                    msg.GetString(0),
                    msg.GetBoolean(1),
                    msg.GetInt(2),
                    msg.GetInt(3)
                );
                break;
            case "PrivateMessage":
                OnReceivedPrivateMessage(msg.GetString(0), msg.GetString(1));
                break;
            case "Pack":
                Pack(
                    msg.GetString(0)
                );
                break;
            case "Sideshow":
                Sideshow(
                    msg.GetString(0),
                    msg.GetString(1),
                    msg.GetInt(2)
                );
                break;
            case "SideshowHand":
                SideshowHand(
                    msg.GetString(0),
                    msg.GetInt(1),
                    msg.GetInt(2),
                    msg.GetInt(3)
                );
                break;
            case "SideshowAccept":
                SideshowAccept(
                    msg.GetString(0),
                    msg.GetString(1)
                );
                break;
            case "SideshowReject":
                SideshowReject();
                break;
            case "Timeout":
                Timeout(
                    msg.GetString(0)
                );
                break;
            case "Won":
                timer.HideAnyActiveTimer();
                Won(
                    msg.GetString(0),
                    msg
                );
                break;
            case "Show":
                Show(
                    msg.GetString(0)
                );
                break;
            case "MaxPot":
                MaxPot();
                break;
            case "Draw":
                timer.HideAnyActiveTimer();
                Draw(
                    msg.GetString(0),
                    msg.GetString(1)
                );
                break;
            case "Chat":
                ChatReceived(
                    msg.GetString(0),
                    msg.GetString(1)
                );
                break;
            case "JEnoughMoney":
                NotEnoughMoney("J");
                break;
            case "CEnoughMoney":
                NotEnoughMoney("C");
                break;
            case "CantStartRound":
                CantStartRound();
                break;
            case "JokerHand":
                CardDealer.instance.SetGameJokerCards(msg.GetInt(0), msg.GetInt(1), msg.GetInt(2));
                CardDealer.instance.UpdatePlayerJokers(MIDDLE_SEAT_NUMBER, playersSeat[MIDDLE_SEAT_NUMBER].GetPlayer());
                break;
            case "Gift":
                OnReceiveGifts(
                    msg.GetString(0),
                    msg.GetString(1),
                    msg.GetString(2)
                );
                break;
            case "DealerGirl":
                ChangeDealerGirl(
                    msg.GetString(0),
                    msg.GetString(1)
                );
                break;
            case "Tip":
                OnGiveTip(
                    msg.GetString(0)
                );
                break;
            case "UpdateCoins":
                UpdatePlayerCoin(
                    msg.GetString(0),
                    msg.GetInt(1)
                );
                break;
            default:
                Debug.Log("Unhandled message : " + msg.Type);
                break;
        }
    }

    /// <summary>
    /// A handler to be invoked when 
    /// existing user has disconnected from the game.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="reason">Reason for disconnection.</param>
    private void OnDisconnect(object sender, string reason)
    {
        _instance = null;
        StopAllCoroutines();
      
        if (switchingRoom == false)
        {
            BackToLobby();
        }
    }

    /// <summary>
    /// Event handler to be invoked when a
    /// player joins the game.
    /// </summary>
    /// <param name="pId">Player unique id.</param>
    /// <param name="nick">Player nickname.</param>
    /// <param name="money">Money the player currently has on the table.</param>
    /// <param name="seat">Seat player sits on.</param>
    private void UserJoined(string pId, string nick, int money, int seat)
    {
        Player player = new Player(-1, pId, nick, seat);

        players.Add(pId, player);
        SetMoney(player, money);
        TookSeat(pId, seat);

        //if facebook invited friend is join the game then manage invite button of friendConatiner prefab
        if (pId.StartsWith("fb") && !PlayerProfile.IsGuest && FriendManager.appFriends.ContainsKey(pId))
        {
            FriendManager.appFriends[pId].DisableInviteButton();
        }
    }

    /// <summary>
    /// Event handler to sent when a player joins the game.
    /// </summary>
    /// <param name="pId">Player unique id.</param>
    /// <param name="nick">Player nickname.</param>
    /// <param name="money">Money the player currently has on the table.</param>
    /// <param name="curStake"></param>
    /// <param name="bootAmount"></param>
    /// <param name="stakeMax"></param>
    /// <param name="potMax"></param>
    /// <param name="seat">Seat player sits on.</param>
    private void Welcome(string pId, string nick, int money, int curStake, int bootAmount, int stakeMax, int potMax, int seat, string dealerGirlIndex, int maxChaalStake)
    {

        Player player = new Player(-1, PlayerProfile.UniqueId, PlayerProfile.Nickname, -1);
        selfId = pId;
        SetMoney(player, money);
        this.curStake = curStake;
        this.bootAmount = bootAmount;
        this.maxPot = potMax;
        this.maxStake = stakeMax;
        BetManager.instance.SetMaxStake(stakeMax);

        avgSeatRotation = MIDDLE_SEAT_NUMBER - seat;
        if (avgSeatRotation < 0)
            avgSeatRotation += MAX_SEAT;

        player.serverSeat = seat;

        players.Add(pId, player);
        txtlocalPlayerMoney.transform.parent.gameObject.SetActive(true);
        DealerGirlManager.instance.UpdateDealerGirl(dealerGirlIndex);

        SetGameInfoWindow(bootAmount, 4, maxChaalStake, maxPot);
    }

    /// <summary>
    /// Event handler to be invoked when the server sends the current game status.
    /// </summary>
    /// <param name="msg">The message containing the required information.</param>
    private void GameStatus(Message msg)
    {
        string playerData = msg.GetString(0);
        int serverState = msg.GetInt(1);
        curState = (TableState)serverState;

        string[] data = playerData.Split(',');
        for (int i = 0; i < data.Length; i++)
        {
            if (!string.IsNullOrEmpty(data[i]))
            {
                string[] d = data[i].Split(':');
                string id = d[0];
                int seat, money;

                if (int.TryParse(d[2], out seat) && int.TryParse(d[3], out money))
                {
                    Player player;

                    if (!players.ContainsKey(id))
                    {
                        player = new Player(-1, d[1], seat);
                        players.Add(id, player);
                    }
                    else
                        player = players[id];

                    if (seat != -1)
                        TookSeat(id, seat);

                    SetMoney(player, money);
                }

                //if facebook invited friend is join the game then manage invite button of friendConatiner prefab
                if (id.StartsWith("fb") && !PlayerProfile.IsGuest && FriendManager.appFriends.ContainsKey(id))
                {
                    FriendManager.appFriends[id].DisableInviteButton();
                }
            }
        }

        if (curState == TableState.PLAYING)
        {
            currentTurn = msg.GetInt(2);
            curStake = msg.GetInt(4);
            CurPot = msg.GetInt(5);

            string[] activePlayerData = msg.GetString(3).Split(',');
            activePlayers.Clear();
            for (int i = 0; i < activePlayerData.Length; i++)
            {
                string playerId = activePlayerData[i];
                if (!string.IsNullOrEmpty(playerId))
                    activePlayers.Add(playerId);
            }
            GameMessageManager._instance.DisplayMessage("Waiting for next round.", false, 2);
        }
    }

    /// <summary>
    /// Event handler to be invoked when a player takes a seat.
    /// </summary>
    /// <param name="pId">Who took the seat.</param>
    private void TookSeat(string pId, int seat)
    {
        if (pId == selfId && players[selfId].seat == -1)
        {
            gameConnection.Send("TakeSeat", seat);
        }

        int seatItemPos = (seat + avgSeatRotation) % MAX_SEAT;
        players[pId].seat = seatItemPos;
        playersSeat[seatItemPos].TookSeat(players[pId]);

        if (pId == selfId)
        {
            SetLocalPlayerMoney(players[pId].money);
            txtlocalPlayerMoney.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Event handler to be invoked when a player 
    /// tries to take a seat but all the seats are full.
    /// </summary>
    private void SeatTaken()
    {
        MessageBox._instance.Show("All seats are taken.");
    }

    /// <summary>
    /// Event handler to be invoked when a 
    /// player leaves his/her seat.
    /// </summary>
    /// <param name="pId">Player who left their seat.</param>
    private void LeftSeat(string pId)
    {
        if (players.ContainsKey(pId))
        {
            int seat = players[pId].seat;
            players[pId].seat = -1;
            playersSeat[seat].LeftSeat(seat);

            //if friend is leave the seat no reason to show invite button so then enable invite button
            if (pId.StartsWith("fb") && !PlayerProfile.IsGuest && FriendManager.appFriends.ContainsKey(pId))
            {
                FriendManager.appFriends[pId].EnableInviteButton();
            }

            if (curState == TableState.PLAYING)
            {
                string localSelfId = currentTurn == -1 ? string.Empty : activePlayers[currentTurn];
                int index = activePlayers.IndexOf(pId);

                if (index != -1)
                {
                    if (currentTurn > index)
                        currentTurn--;

                    activePlayers.RemoveAt(index);

                    if (currentTurn >= activePlayers.Count)
                        currentTurn = 0;

                    if (activePlayers.Count < 2)
                    {
                        timer.StopCountdown();
                        if (localSelfId == selfId)
                        {
                            DisableTurnButtons();
                        }
                    }
                    else
                    {
                        if (sideShowFrom == pId || sideShowTo == pId)
                        {
                            if (sideShowTo == selfId)
                            {
                                sideShowWindow.SetActive(false);
                            }

                            sideShowFrom = string.Empty;
                            sideShowTo = string.Empty;
                            timer.StopCountdown();
                        }
                    }
                }
            }

            if (activePlayers.Count < 2)
            {
                GameMessageManager._instance.ShowDualMessage(String.Format("{0} left the seat.", players[pId].Nickname), "Waiting for players.", false);
            }
            else
            {
                GameMessageManager._instance.DisplayMessage(String.Format("{0} left the seat.", players[pId].Nickname), true, 2);
            }
        }
    }

    /// <summary>
    /// Event handler to be invoked when 
    /// a player leaves the game.
    /// </summary>
    /// <param name="pId">Player id who has left the game.</param>
    private void UserLeft(string pId)
    {
        if (players.ContainsKey(pId))
        {
            players.Remove(pId);
        }
    }

    private void StartingRound()
    {
        GameMessageManager._instance.DisplayMessage("Starting round...");
        curState = TableState.STARTING;
        activePlayers.Clear();
        timer.CountDownFrom(START_WAIT_TIME / 1000);

        StartingNewRound();

        if (tableDetailsShown == false)
        {
            gameInfoWindow.GetComponent<AutoClosePanel>().ShowPanel(true);
            tableDetailsShown = true;
        }

        CardDealer.instance.Initialize();

        if (gameRoomType == GameRoomType.AK47 || gameRoomType == GameRoomType.VIP_AK47)
        {
            CardDealer.instance.jokerRankCards = new CardRank[] { CardRank.Ace, CardRank.King, CardRank.Four, CardRank.Seven };
        }
    }

    private void StopRoundStart()
    {
        GameMessageManager._instance.ShowDualMessage("Not enough players to start round.", "Waiting for players.", false);
        timer.StopCountdown();
        CardDealer.instance.ReturnCardsToDeck();
        DisableTurnButtons();
    }

    private void RoundStarted(string playerData, int firstTurn, int curStake, int newPot)
    {
        GameMessageManager._instance.DisplayMessage("Collecting boot amount.", true, 1);
        curState = TableState.PLAYING;
        this.curStake = curStake;
        bootAmount = this.curStake;

        var data = playerData.Split(',');
        foreach (var s in data)
        {
            if (!string.IsNullOrEmpty(s))
            {
                activePlayers.Add(s);
                players[s].NewRound();
                TakeMoney(players[s], bootAmount);
            }
        }
        CurPot = bootAmount * activePlayers.Count;
        if (CurPot != newPot)
        {
            CurPot = newPot;
        }

        currentTurn = firstTurn;

        List<int> seats = new List<int>();
        for (int i = 0; i < activePlayers.Count; i++)
        {
            seats.Add(players[activePlayers[i]].seat);
        }
        CardDealer.instance.DealCard(seats.ToArray(), () =>
        {
            for (int i = 0; i < playersSeat.Length; i++)
            {
                playersSeat[i].OnCardDealComplete();
            }
            tokenStack.GetComponent<TweenScale>().StartTween(Vector3.zero, Vector3.one, 0.25f);

            if (players.ContainsKey(activePlayers[currentTurn]))
                timer.CountDownFrom(MOVE_TIME_LIMIT / 1000, players[activePlayers[currentTurn]].seat);

            if (activePlayers[currentTurn] == selfId)
                MyTurn(true);
            else if (activePlayers.Contains(selfId))
                btnSeeCards.SetActive(showSeeCardButton);

            if (gameRoomType == GameRoomType.SINGLE_JOKER)
            {
                CardDealer.instance.SetLocalPlayerJokerCard();
            }
        });
    }

    private void NextTurn(int curTurn, bool haveEnoughMoney)
    {
        currentTurn = curTurn;
        this.currentPlayerHaveEnoughMoney = haveEnoughMoney;

        if (currentTurn != -1)
        {
            timer.CountDownFrom(MOVE_TIME_LIMIT / 1000, players[activePlayers[currentTurn]].seat);

            if (activePlayers[currentTurn] == selfId)
                MyTurn(haveEnoughMoney);
            else if (activePlayers.Contains(selfId) && players[selfId].blind && haveEnoughMoney)
                btnSeeCards.SetActive(showSeeCardButton);
        }
    }

    private void Hand(int c1, int c2, int c3)
    {
        players[selfId].SetHand(c1, c2, c3);
        if (curState == TableState.PLAYING && currentTurn != -1 && selfId == activePlayers[currentTurn])
        {
            MyTurn(currentPlayerHaveEnoughMoney);
        }
    }

    private void Seen(string who)
    {
        players[who].blind = false;
        if (who == selfId)
        {
            playersSeat[players[selfId].seat].TurnCards(false);
            PlayAudio(seeCardAudioClip);
        }
        else
        {
            GameMessageManager._instance.DisplayMessage(String.Format("{0} has seen the cards.", players[who].Nickname), true, 2);
        }
    }

    private void Chaal(string who, bool raised, int newStake, int newPot)
    {
        if (who != activePlayers[currentTurn])
            return;

        PlayAudio(playerChaalAudiosClip);

        var mul = players[who].blind ? (raised ? 2 : 1) : (raised ? 4 : 2);
        TakeMoney(players[who], curStake * mul);
        playersSeat[players[who].seat].UpdateTurnType(players[who].blind ? "Blind" : "Chaal", Constants.ShortCurrencyString(curStake * mul > maxStake ? maxStake : curStake * mul));

        curStake = newStake;
        CurPot = newPot;

        if (who == selfId)
        {
            var stake = players[selfId].blind ? curStake : curStake * 2;
            if (players[selfId].money < stake)
            {
                NotEnoughMoney("N");
            }
        }
        currentTurn = -1;
    }

    private void Pack(string who)
    {
        if (who != activePlayers[currentTurn])
            return;

        playersSeat[players[who].seat].Packed();
        activePlayers.Remove(who);
        players[who].packed = true;

        if (who != selfId)
        {
            GameMessageManager._instance.DisplayMessage(String.Format("{0} has packed the cards.", players[who].Nickname), true, 2);
        }

        timer.StopCountdown();
        currentTurn = -1;
    }

    private void Sideshow(string fromId, string toId, int newPot)
    {
        sideShowTo = toId;
        sideShowFrom = fromId;

        CurPot = newPot;

        if (players[fromId].blind)
            TakeMoney(players[fromId], curStake);
        else
            TakeMoney(players[fromId], curStake * 2);

        if (toId == selfId)
        {
            sideShowWindow.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = string.Format("{0} sent you a sideshow request.", players[fromId].Nickname);
            sideShowWindow.SetActive(true);
        }
        else if (fromId == selfId)
        {
            GameMessageManager._instance.DisplayMessage(string.Format("Waiting for response."), false, 2);

            if (players[selfId].money < curStake)
            {
                NotEnoughMoney("N");
            }
        }
        else
        {
            GameMessageManager._instance.DisplayMessage(string.Format("{0} sent {1} a sideshow request.", players[fromId].Nickname, players[toId].Nickname), false, 2);
        }
    }

    private void SideshowHand(string id, int c1, int c2, int c3)
    {
        players[id].SetHand(c1, c2, c3);
        playersSeat[players[id].seat].TurnCards(true);
    }

    private void Show(string who)
    {
        TakeMoney(players[who], players[who].blind ? curStake : curStake * 2);
        PlayAudio(playerChaalAudiosClip);
        CurPot += players[who].blind ? curStake : curStake * 2;

        if (who != selfId)
        {
            GameMessageManager._instance.DisplayMessage(String.Format("{0} has asked for show..", players[who].Nickname), true, 2);
        }
    }

    private void SideshowAccept(string winnerId, string loserId)
    {
        GameMessageManager._instance.DisplayMessage(String.Format("{0} won the sideshow.", (winnerId == selfId) ? "You" : players[winnerId].Nickname), true, 1.5f);
        activePlayers.Remove(loserId);

        StartCoroutine(HideAfterSideshow(winnerId, loserId));

        if (sideShowTo == selfId)
        {
            sideShowWindow.SetActive(false);
        }

        sideShowTo = string.Empty;
        sideShowFrom = string.Empty;
        currentTurn = -1;
    }

    private void SideshowReject()
    {
        GameMessageManager._instance.DisplayMessage("Sideshow request rejected.", true, 1.5f);
        timer.StopCountdown();

        if (sideShowTo == selfId)
        {
            sideShowWindow.SetActive(false);
        }

        sideShowTo = string.Empty;
        sideShowFrom = string.Empty;
        currentTurn = -1;
    }

    private void Timeout(string who)
    {
        if (who != activePlayers[currentTurn])
            return;

        playersSeat[players[who].seat].TimedOut();

        if (who == selfId)
            DisableTurnButtons();
        else
        {
            GameMessageManager._instance.DisplayMessage(String.Format("{0} timed out.", players[who].Nickname), true, 2);
        }

        activePlayers.Remove(who);
        timer.StopCountdown();
        currentTurn = -1;
    }

    private void Won(string who, Message msg)
    {
        CurPot = msg.GetInt(2);
        var amount = msg.GetInt(2);
        SetMoney(players[who], players[who].money + amount);

        DisableTurnButtons();

        if (who == selfId)
        {
            winnerPanel.Show(amount, 3f);
            if (!PlayerProfile.IsGuest)
            {
                FBManager.SubmitScore(amount);
            }
        }
        else
        {
            GameMessageManager._instance.DisplayMessage(String.Format("{0} won the pot. {1}", players[who].Nickname, Constants.CurrencyString(amount)), true, 2.0f);
        }

        OnWin(playersSeat[players[who].seat], who == selfId);

        if (msg.GetBoolean(1))
        {
            var data = msg.GetString(3).Split(';');
            for (int i = 0; i < data.Length; i++)
            {
                if (!string.IsNullOrEmpty(data[i]))
                {
                    var id = data[i].Split(':')[0];
                    var cards = data[i].Split(':')[1].Split(',');
                    players[id].SetHand(int.Parse(cards[0]), int.Parse(cards[1]), int.Parse(cards[2]));
                }
            }

            List<Player> p = new List<Player>();
            for (int i = 0; i < activePlayers.Count; i++)
            {
                p.Add(players[activePlayers[i]]);
            }

            CardDealer.instance.TurnCard(p.ToArray());
        }

        for (int i = 0; i < activePlayers.Count; i++)
        {
            players[activePlayers[i]].RoundEnd(who, amount);
        }

        var pos = playersSeat[players[who].seat].transform.position;
        tokenStack.GetComponent<TweenPosition>().StartTween(tokenStack.transform.position, new Vector3(pos.x, pos.y, -5), 0.5f, () =>
        {
            tokenStack.transform.localScale = new Vector3(0, 0, 0);
            tokenStack.transform.localPosition = new Vector3(-1.52f, 0.36f, -5f);
        });
    }

    private void MaxPot()
    {
        GameMessageManager._instance.DisplayMessage("Max pot reached.", true, 3);
    }

    private void Draw(string winnerData, string hands)
    {
        var d = winnerData.Split(',');

        GameMessageManager._instance.DisplayMessage("Game's a drawn!");

        for (int i = 0; i < d.Length; i++)
        {
            SetMoney(players[d[i]], players[d[i]].money + CurPot / d.Length);
        }

        CurPot = 0;
        //new code of draw checking every player with respected player data sent
        var data = hands.Split(';');
        for (int i = 0; i < data.Length; i++)
        {
            if (!string.IsNullOrEmpty(data[i]))
            {
                var id = data[i].Split(':')[0];
                var cards = data[i].Split(':')[1].Split(',');
                players[id].SetHand(int.Parse(cards[0]), int.Parse(cards[1]), int.Parse(cards[2]));
            }
        }

        List<Player> p = new List<Player>();
        for (int i = 0; i < activePlayers.Count; i++)
        {
            p.Add(players[activePlayers[i]]);
        }

        CardDealer.instance.TurnCard(p.ToArray());

        for (int i = 0; i < activePlayers.Count; i++)
        {
            players[activePlayers[i]].RoundEnd(string.Empty, CurPot / d.Length);
        }
    }

    private void ChatReceived(string playerId, string message)
    {
        playersSeat[players[playerId].seat].ShowChatMessage(message);
        ChatManager.instance.FeedTextToChatHistory(players[selfId].Nickname + ":" + players[playerId].Nickname + ":" + message);
    }

    private void NotEnoughMoney(string type)
    {
        string message = (type == "J") ? "You don't have enough coins to join the table. Please purchase coins."
                                       : (type == "N") ? "You don't have enough coins to play the next chaal. Purchase coins to continue playing on this table."
                                                      : "You don't have enough coins to play the chaal. Purchase coins to continue playing on this table.";

        notEnoughtCoinPanel.Show(message, type == "N");
    }

    private void CantStartRound()
    {
        CardDealer.instance.ReturnCardsToDeck();
    }

    private void OnReceiveGifts(string sender, string receivers, string itemId)
    {
        var rs = receivers.Split(';');
        int[] receiverSeats = new int[rs.Length - 1];
        for (int i = 0; i < rs.Length; i++)
        {
            if (!string.IsNullOrEmpty(rs[i]))
            {
                receiverSeats[i] = players[rs[i]].seat;
            }
        }

        //If Local user send the gift then reduce the coin;
        if (sender == selfId)
        {
            players[sender].money -= GiftManager.instance.GetGift(itemId).price * receiverSeats.Length;
            SetLocalPlayerMoney(players[sender].money);
        }

        GiftManager.instance.SendGiftToSeat(players[sender].seat, receiverSeats, itemId);
    }

    private void ChangeDealerGirl(string who, string dealerGirlId)
    {
        DealerGirlManager.instance.UpdateDealerGirl(dealerGirlId);
        SetMoney(players[who], players[who].money - DealerGirlManager.instance.GetDealerGirl(dealerGirlId).price);
    }

    private void OnGiveTip(string who)
    {
        dealerChatBubble.ShowChatBubble("Thanks " + players[who].Nickname);
        playersSeat[players[who].seat].DrawTokenToDealer();
        SetMoney(players[who], players[who].money - 200);
        PlayAudio(tipDealerAudioClip);
    }

    private void OnReceivedPrivateMessage(string sender, string msg)
    {
        playersSeat[players[sender].seat].ShowChatMessage(msg);
    }

    private void UpdatePlayerCoin(string playerId, int coins)
    {
        if (players.ContainsKey(playerId))
        {
            players[playerId].money = coins;
        }

        string localSelfId = curState == TableState.PLAYING && currentTurn != -1 ? activePlayers[currentTurn] : string.Empty;
        if (localSelfId == selfId)
        {
            MyTurn(players[selfId].money >= curStake);
        }
    }

    private void MyTurn(bool haveEnoughMoney)
    {
        if (PlayerPrefsManager.GetVibrationStatus())
        {
            Handheld.Vibrate();
        }

        PlayAudio(playerTurnAudioClip);

        if (players[selfId].money < (players[selfId].blind ? curStake : curStake * 2))
        {
            haveEnoughMoney = false;
        }

        raised = false;
        betManager.SetActive(true);
        betManager.SendMessage("Call");

        if (curStake >= maxStake)
            betManager.SendMessage("MaxStake");

        if (players[selfId].blind)
            betManager.SendMessage("SetAmount", curStake);
        else
            betManager.SendMessage("SetAmount", curStake * 2);

        var m = players[selfId].blind ? curStake * 2 : curStake * 4;
        if (players[selfId].money < m)
            betManager.SendMessage("DisableRaise");

        if (haveEnoughMoney)
        {
            btnChaal.SetActive(true);
            if (players[selfId].blind)
            {
                btnSeeCards.SetActive(showSeeCardButton);
            }
            else if (activePlayers.Count > 2)
            {
                var index = currentTurn == 0 ? activePlayers.Count - 1 : currentTurn - 1;
                if (!players[activePlayers[index]].blind)
                {
                    btnSideshow.SetActive(true);
                }
            }
            if (activePlayers.Count == 2)
            {
                btnShow.SetActive(true);
            }
            btnChaal.transform.GetChild(0).GetComponent<Image>().sprite = players[selfId].blind ? blindSprite : chaalSprite;
            btnChaal.transform.GetChild(1).GetComponent<Button>().interactable = true;
            btnPack.SetActive(true);
        }
        else
        {
            btnPack.SetActive(true);
            btnChaal.transform.GetChild(1).GetComponent<Button>().interactable = false;
            NotEnoughMoney("C");
        }
    }

    private void DisableTurnButtons()
    {
        betManager.SetActive(false);
        btnChaal.SetActive(false);
        btnPack.SetActive(false);
        btnSeeCards.SetActive(false);
        btnShow.SetActive(false);
        btnSideshow.SetActive(false);
    }

    private IEnumerator HideAfterSideshow(string winner, string loser)
    {
        players[loser].packed = true;
        yield return new WaitForSeconds(5);
        playersSeat[players[loser].seat].Packed();
        players[loser].NewRound();

        if (loser == selfId)
        {
            players[winner].SetHand(-1, -1, -1);
            playersSeat[players[winner].seat].TurnCards(false);
        }
    }
    #endregion Round Utilities


    #region Scene Utilities
    private void SetLocalPlayerMoney(int money)
    {
        txtlocalPlayerMoney.TweenAmount(money, 1);
    }

    private void SetMoney(Player p, int amount)
    {
        p.money = amount;
        string uniqueId;

        if (p.UniqueId.StartsWith("fb"))
        {
            uniqueId = p.UniqueId;
        }
        else if (p.UniqueId.Contains("simple"))
        {
            uniqueId = p.UniqueId;
        }
        else
        {
            uniqueId = "simple" + p.UniqueId;
        }

        if (uniqueId == selfId)
            SetLocalPlayerMoney(p.money);
    }

    private void TakeMoney(Player player, int amount)
    {
        if (amount > maxStake)
        {
            amount = maxStake;
        }
        if (player.money >= amount)
        {
            player.money -= amount;
        }

        SetMoney(player, player.money);
        playersSeat[player.seat].DrawTokens(amount);
    }

    private void StartingNewRound()
    {
        CardDealer.instance.ReturnCardsToDeck();

        for (int i = 0; i < playersSeat.Length; i++)
        {
            playersSeat[i].StartingNewRound();
        }
    }

    #endregion Scene Utilities


    #region Game

    private void SetupGame()
    {
        if (gameRoomType == GameRoomType.CLASSIC)
        {
            carpetSprtieRenderer.sprite = carpetSprites[0];
            tableSpriteRender.sprite = tableSprites[0];
        }
        else if (gameRoomType == GameRoomType.SINGLE_JOKER)
        {
            carpetSprtieRenderer.sprite = carpetSprites[1];
            tableSpriteRender.sprite = tableSprites[1];
        }
        else if (gameRoomType >= GameRoomType.PACKING_JOKER && gameRoomType <= GameRoomType.HUKAM)
        {
            carpetSprtieRenderer.sprite = carpetSprites[2];
            tableSpriteRender.sprite = tableSprites[2];
        }
        else if (gameRoomType == GameRoomType.VIP_CLASSIC || gameRoomType == GameRoomType.VIP_AK47)
        {
            carpetSprtieRenderer.sprite = carpetSprites[3];
            tableSpriteRender.sprite = tableSprites[3];
            showSeeCardButton = false;
        }
        else if (gameRoomType == GameRoomType.PRIVATE)
        {
            carpetSprtieRenderer.sprite = carpetSprites[4];
            tableSpriteRender.sprite = tableSprites[4];

            if (isCreater)
            {
                BackButtonManager.instance.ShowWindow(GameObject.Find("Canvas/InviteDetails"));
            }
            exitPanel.transform.GetChild(0).GetChild(2).GetChild(2).gameObject.SetActive(false);
        }

        gameTypePanel.transform.GetChild(0).GetComponent<Text>().text = Constants.GAME_MODE[gameRoomType];
        gameTypePanel.SetActive(true);
        Text tableNameText = tableInfoWindow.transform.GetChild(0).GetChild(0).GetComponent<Text>();
        tableNameText.text = "<size=50>Teenpatti Platinum</size>\n<size=100><b>" + Constants.GAME_MODE[gameRoomType] + "</b></size>";
        tableInfoWindow.transform.GetChild(0).GetChild(2).GetChild(gameRoomType).gameObject.SetActive(true);

        if (gameRoomType != GameRoomType.PRIVATE)
        {
            BackButtonManager.instance.ShowWindow(tableInfoWindow.gameObject);
        }

        //if joker card mode is enable then add joker card rank deck from server to refer in CardDealer.cs 
        if (gameRoomType == GameRoomType.AK47 || gameRoomType == GameRoomType.VIP_AK47)
        {
            CardDealer.instance.jokerRankCards = new CardRank[] { CardRank.Ace, CardRank.King, CardRank.Four, CardRank.Seven };
        }
    }

    private void UpdatePlayerSit(int oldAvgSeatRotation, int newAngSeatRotation, Player player)
    {
        int plseat = (player.seat - oldAvgSeatRotation) % MAX_SEAT;
        int mix = (newAngSeatRotation + plseat) % MAX_SEAT;
        if (mix < 0)
            mix += MAX_SEAT;

        playersSeat[player.seat].LeftSeat(player.seat);
        player.seat = mix;
        playersSeat[player.seat].TookSeat(player);
    }

    private void PlayAudio(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }

    private void BackToLobby()
    {
        if (players.ContainsKey(selfId))
        {
            PlayerProfile.CoinsInGame = players[selfId].money;
        }

        customBootAmount = -1;
        LevelManager.LoadLevel("MainMenu");
    }


    private void OnRoomCreated(string roomId)
    {
        Game.roomId = roomId;
        joinInGameScene = true;
        switchingRoom = false;
        LevelManager.LoadLevel("Game");
    }

    private void OnRoomCreationFailed(PlayerIOError playerIoError)
    {
        Overlay.instance.Hide();

        MessageBox._instance.Show("Switch room failed");
    }

    private void OnRoomJoinSuccess(Connection connection)
    {
        Lobby.instance.SendMessageToServer("UpdateStatus", "Game:" + roomId + ":" + gameRoomType);
        gameConnection = connection;
        joinInGameScene = false;
        switchingRoom = false;
        LevelManager.LoadLevel("Game");
    }

    private void OnRoomJoinFail(PlayerIOError playerIOError)
    {
        Overlay.instance.Hide();

        MessageBox._instance.Show("Switch room failed. Try Again?", (result) =>
        {
            if (result == MessageBoxResult.YES)
            {
                BtnSwitch();
            }
            else
            {
                BackToLobby();
            }
        }, MessageBoxType.YESNO);
    }

    private void SetGameInfoWindow(int strboot = 2, int strblind = 4, int strChaal = 1024, int strPot = 0)
    {
        Text strboottxt = gameInfoWindow.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>();
        Text strblindtxt = gameInfoWindow.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>();
        Text strChaaltxt = gameInfoWindow.transform.GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>();
        Text strPottxt = gameInfoWindow.transform.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>();

        strboottxt.text = Constants.CurrencyString(strboot);
        strblindtxt.text = strblind + string.Empty;
        strChaaltxt.text = Constants.CurrencyString(strChaal);
        strPottxt.text = Constants.CurrencyString(strPot);
    }

    private void OnWin(PlayerSpot playerSpot, bool playSound)
    {
        var tempTokenAmount = Instantiate(currentPotSmoothText.transform.parent.gameObject, currentPotSmoothText.transform.position, Quaternion.identity) as GameObject;

        var tp = tempTokenAmount.AddComponent<TweenPosition>();
        CurPot = 0;
        tp.StartTween(tempTokenAmount.transform.position, playerSpot.transform.position, 1.0f, () =>
        {
            Destroy(tempTokenAmount);
        });

        playerSpot.transform.GetChild(0).GetComponent<Animator>().Play("WinPop");
        playerSpot.ShowWinCrown();

        PlayAudio(winningAudioClip);
    }

    #endregion Game

    #region In Game Purchase
    public void OnPurchaseCoinSuccess(int purchasedAmount)
    {
        gameConnection.Send("Purchased");
    }
    #endregion In Game Purchase

    public Player GetLocalPlayer()
    {
        foreach (KeyValuePair<string,Player> pair in players)
        {
            if (pair.Key == selfId)
                return pair.Value;
        }

        return null;
    }
}
