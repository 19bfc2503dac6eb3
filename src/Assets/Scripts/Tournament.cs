/*
 * Runs the client side of a tournament card table. Messages from the game server arrive in
 * OnMessage, which hands each type to a handler that updates the local players, the turn order and
 * the pot, then updates the seat objects through SendMessage. Button handlers check that it is
 * this client's turn and send a request to the server; the state itself changes only when the
 * server replies. The handlers share state through players (keyed by id, holding view-relative
 * seats), activePlayers (the turn order) and currentTurn, an index into activePlayers. The static
 * gameConnection must be set before Awake runs, and Welcome must set the seat rotation before
 * TookSeat maps any seat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayerIOClient;


public class Tournament : MonoBehaviour
{
    /// <summary>
    /// GameStatus casts the server's integer straight to this enum, so the order of the members
    /// fixes the mapping: 0 is WAITING, 1 PLAYING, 2 STARTING, 3 ENDING. Reordering them changes
    /// how every status is read.
    /// </summary>
    public enum TableState
    {
        WAITING,
        PLAYING,
        STARTING,
        ENDING
    }

    #region Singleton
    /// <summary>
    /// Set in Awake and cleared in OnDisconnect, so the two static sprite properties below return
    /// null while no table is live.
    /// </summary>
    static Tournament _instance = null;
    public static Sprite[] CardSprites
    {
        get { return _instance ? _instance.cards : null; }
    }

    public static Sprite CardBackSprite
    {
        get { return _instance ? _instance.cardBack : null; }
    }

    #endregion

    #region Server related
    /// <summary>
    /// Both limits are in milliseconds and are divided by 1000 before they reach the countdown,
    /// giving 10 and 15 seconds.
    /// </summary>
    private const int START_WAIT_TIME = 10000;
    private const int MOVE_TIME_LIMIT = 15000;
    private const int MIDDLE_SEAT_NUMBER = 3;
    public const int MAX_SEAT = 5;
    /// <summary>
    /// Set once in Welcome as MIDDLE_SEAT_NUMBER minus this client's server seat. TookSeat adds it
    /// to every server seat to get the seat shown on screen.
    /// </summary>
    public static int avgSeatRotation;
    #endregion

    #region Public static data

    public static Connection gameConnection;
    public static Client client;
    public static string roomId;
    public static string roomType;
    public static int tournamentEntryFee;
    public static int tournamentBuyInAmount;
    public static Dictionary<string, string> joinData;

    #endregion

    #region Public UI references
    public Sprite[] cards;
    public Sprite cardBack;
    public GameObject[] seats;
    public GameObject btnSideshow;
    public GameObject btnShow;
    public GameObject betManager;
    public GameObject btnChaal;
    public GameObject btnPack;
    public GameObject btnSeeCards;
    public GameObject uiPanel;
    public GameObject sideshowResponse;
    public GameObject tokenStack;
    public FadeEffect fadeEffect;
    public WinnerPanel winnerPanel;
    public Animator exitPanelAnimController;
    public CardAnimations cardAnimation;
    public SmoothText currentPotSmoothText;
    public Text fixedText;
    public InputField chatBox;
    public Countdown timer;
    public PopUp tableDetailsPopUp;
    #endregion

    #region Private variables
    private TableState curState;
    private Dictionary<int, Player> players = new Dictionary<int, Player>();
    private List<int> activePlayers = new List<int>();
    /// <summary>
    /// Stays -1 until Welcome arrives; every lookup through players[selfId] depends on Welcome
    /// having come first.
    /// </summary>
    private int selfId = -1;
    /// <summary>
    /// An index into activePlayers, not a player id. Every change to activePlayers must adjust this
    /// index to match.
    /// </summary>
    private int currentTurn = -1;
    /// <summary>
    /// Chosen by BtnRaise or BtnCall and sent with the Chaal request. MyTurn resets it to false, so
    /// calling is the default each turn.
    /// </summary>
    private bool raised;
    /// <summary>
    /// Ids of the target and the requester of a pending sideshow; both are -1 when none is pending.
    /// </summary>
    private int sideShowTo = -1;
    private int sideShowFrom = -1;
    private bool isExitPanelOpen = false;

    /// <summary>
    /// Starting values only; StartingRound replaces the stake, stake cap and pot limit with the
    /// server's values for each round.
    /// </summary>
    private int maxPot = 32768;
    private int curStake = 4;
    private int maxStake = 1024;
    private int curPot;
    private int bootAmount = 4;

    /// <summary>
    /// Writing a positive pot animates the display toward the new value over half a second. Zero or
    /// a negative value shows 0 at once with no animation.
    /// </summary>
    private int CurPot
    {
        get { return curPot; }
        set
        {
            curPot = value;
            if (value > 0)
            {
                currentPotSmoothText.TweenAmount(curPot, 0.5f);
            }
            else
            {
                currentPotSmoothText.SetAmount(0);
            }
        }
    }

    #endregion

    #region Unity Functions
    /// <summary>
    /// The message and disconnect handlers are registered before "Ready" is sent, so the server's
    /// first replies reach OnMessage. Clearing jokerCards resets shared state carried over from
    /// other scenes.
    /// </summary>
    void Awake()
    {
        _instance = this;
        client = Constants.client;
        fadeEffect.FadeOut(null);
        gameConnection.AddOnDisconnect(OnDisconnect);
        gameConnection.AddOnMessage(OnMessage);
        gameConnection.Send("Ready", PlayerProfile.UniqueId);

        Constants.jokerCards = null;
    }

    void Start()
    {
    }

    /// <summary>
    /// Removes the message handler before disconnecting, so no handler runs on this destroyed
    /// object afterwards.
    /// </summary>
    void OnDestroy()
    {
        gameConnection.OnMessage -= OnMessage;
        gameConnection.Disconnect();
    }

    #endregion

    #region UI Events
    /// <summary>
    /// Every turn button follows the same rule: it acts only when the player at currentTurn is this
    /// client. It then hides the turn buttons so the request cannot be sent twice.
    /// </summary>
    void BtnSee()
    {
        Debug.Log("Btn Click");
        if (activePlayers[currentTurn] == selfId)
        {
            gameConnection.Send("SeeCards");
            DisableTurnButtons();
        }
    }

    /// <summary>
    /// Sets the bet display to twice the call amount: 2x the stake when blind and 4x when the cards
    /// are seen. With curStake 4, a seen raise shows 16.
    /// </summary>
    void BtnRaise()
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

    /// <summary>
    /// Sets the bet display to the call amount: the stake when blind and twice the stake when the
    /// cards are seen. These match the amounts Chaal deducts.
    /// </summary>
    void BtnCall()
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

    void BtnChaal()
    {
        if (activePlayers[currentTurn] == selfId)
        {
            gameConnection.Send("Chaal", raised);
            DisableTurnButtons();
        }
    }

    void BtnSideshow()
    {
        if (activePlayers[currentTurn] == selfId)
        {
            gameConnection.Send("Sideshow");
            DisableTurnButtons();
        }
    }

    /// <summary>
    /// A sideshow targets the active player just before the requester, and the requester holds
    /// currentTurn. The index wraps to the last player when currentTurn is 0, so only that player
    /// can answer.
    /// </summary>
    void BtnSideshowAccept()
    {
        var lastOne = currentTurn == 0 ? activePlayers.Count - 1 : currentTurn - 1;
        if (activePlayers[lastOne] == selfId)
        {
            gameConnection.Send("SideshowAccept");
            sideshowResponse.SetActive(false);
        }
    }

    void BtnSideshowReject()
    {
        int lastOne = currentTurn == 0 ? activePlayers.Count - 1 : currentTurn - 1;
        if (activePlayers[lastOne] == selfId)
        {
            gameConnection.Send("SideshowReject");
            sideshowResponse.SetActive(false);
        }
    }

    void BtnShow()
    {
        if (activePlayers[currentTurn] == selfId)
        {
            timer.StopCountdown();
            gameConnection.Send("Show");
            DisableTurnButtons();
        }
    }

    void BtnPack()
    {
        if (activePlayers[currentTurn] == selfId)
        {
            gameConnection.Send("Pack");
            DisableTurnButtons();
        }
    }

    /// <summary>
    /// YES disconnects from the game server; NO leaves the table as it is.
    /// </summary>
    void BtnLobby()
    {
        MessageBox._instance.Show("Are you sure?", res =>
        {
            switch (res)
            {
                case MessageBoxResult.YES:
                    gameConnection.Disconnect();
                    break;
                case MessageBoxResult.NO:
                    break;
            }
        }, MessageBoxType.YESNO);
    }

    void BtnChat()
    {
        Debug.Log("BtnChat");
        if (string.IsNullOrEmpty(chatBox.text)) return;
        gameConnection.Send("Chat", chatBox.text);
        chatBox.text = string.Empty;
    }

    /// <summary>
    /// isExitPanelOpen tracks which animation ran last, so the same button alternately opens and
    /// closes the panel.
    /// </summary>
    void BtnBack()
    {
        if (!isExitPanelOpen)
        {
            exitPanelAnimController.Play("ExitPanelOpen");
            isExitPanelOpen = true;
        }
        else
        {
            exitPanelAnimController.Play("ExitPanelClose");
            isExitPanelOpen = false;
        }
    }

    #endregion

    #region Server Message Receiver
    /// <summary>
    /// Sends each message type to its handler, reading arguments by position. The indices must
    /// match the order in which the server writes them. Unknown types are only logged.
    /// </summary>
    private void OnMessage(object sender, Message msg)
    {
        Debug.Log(msg.Type);
        Debug.Log(msg);
        switch (msg.Type)
        {
            case "UserJoined":
                UserJoined(msg.GetInt(0), msg.GetString(1), msg.GetInt(2), msg.GetInt(3));
                break;
            case "Welcome":
                Welcome(msg.GetInt(0), msg.GetString(1), msg.GetInt(2), msg.GetInt(3));
                break;
            case "GameStatus":
                GameStatus(msg);
                break;
            case "TookSeat":
                TookSeat(msg.GetInt(0), msg.GetInt(1));
                break;
            case "SeatTaken":
                SeatTaken();
                break;
            case "LeftSeat":
                LeftSeat(msg.GetInt(0));
                break;
            case "UserLeft":
                UserLeft(msg.GetInt(0));
                break;
            case "StartingRound":
                StartingRound(msg.GetInt(0), msg.GetInt(1), msg.GetInt(2));
                break;
            case "StopRoundStart":
                StopRoundStart();
                break;
            case "RoundStarted":
                RoundStarted(msg.GetString(0), msg.GetInt(1), msg.GetInt(2), msg.GetInt(3));
                break;
            case "Hand":
                Hand(msg.GetInt(0), msg.GetInt(1), msg.GetInt(2));
                break;
            case "Seen":
                Seen(msg.GetInt(0));
                break;
            case "Chaal":
                Chaal(msg.GetInt(0), msg.GetBoolean(1), msg.GetInt(2), msg.GetInt(3));
                break;
            case "Pack":
                Pack(msg.GetInt(0));
                break;
            case "Show":
                Show(msg.GetInt(0));
                break;
            case "Sideshow":
                Sideshow(msg.GetInt(0), msg.GetInt(1), msg.GetInt(2));
                break;
            case "SideshowHand":
                SideshowHand(msg.GetInt(0), msg.GetInt(1), msg.GetInt(2), msg.GetInt(3));
                break;
            case "SideshowAccept":
                SideshowAccept(msg.GetInt(0), msg.GetInt(1));
                break;
            case "SideshowReject":
                SideshowReject();
                break;
            case "Timeout":
                Timeout(msg.GetInt(0), msg.GetInt(1));
                break;
            case "Won":
                // Winning and drawing both end the round, so any running move countdown is hidden
                // before the result is shown.
                timer.HideAnyActiveTimer();
                Won(msg.GetInt(0), msg);
                break;
            case "MaxPot":
                MaxPot();
                break;
            case "Draw":
                timer.HideAnyActiveTimer();
                Draw(msg.GetString(0), msg.GetString(1));
                break;
            case "Chat":
                ChatReceived(msg.GetInt(0), msg.GetString(1));
                break;
            case "Tournament Over":
                TournamentOver(msg);
                break;
            case "NotEnoughMoney":
                NotEnoughMoney();
                break;
            default:
                Debug.Log("Unhandled message : " + msg.Type);
                break;
        }
    }
    #endregion

    #region Game Server Event Handlers
    /// <summary>
    /// Clears the instance and stops coroutines so that a pending HideAfterSideshow cannot touch
    /// seats that are about to unload. It then fades out and loads the main menu.
    /// </summary>
    void OnDisconnect(object sender, string reason)
    {
        _instance = null;
        StopAllCoroutines();
        fadeEffect.FadeIn(() => LevelManager.LoadLevel("MainMenu"));
    }

    /// <summary>
    /// Dictionary.Add throws if the id is already present, so a second join for the same id fails
    /// here before the seat is taken.
    /// </summary>
    void UserJoined(int pId, string nick, int money, int seat)
    {
        Player p = new Player(pId, nick, -1);
        players.Add(pId, p);
        SetMoney(p, money);
        TookSeat(pId, seat);
    }

    void Welcome(int pId, string nick, int money, int seat)
    {
        Player p = new Player(pId, nick, PlayerProfile.Nickname, -1);
        players.Add(pId, p);
        selfId = pId;
        SetMoney(p, money);
        avgSeatRotation = MIDDLE_SEAT_NUMBER - seat;   // To define how the seats rotate for different player acording to seat number. ex if seat number is 0 it rotates by 3 else if seat number is 4 it will rotate by -1
    }

    /// <summary>
    /// The first string holds comma-separated entries of the form "id:nick:seat:money"; empty
    /// entries and entries whose numbers do not parse are skipped. Players not yet known are added.
    /// Anyone with a seat other than -1 is seated through TookSeat, which converts the seat to view
    /// space.
    /// </summary>
    void GameStatus(Message msg)
    {
        string playerString = msg.GetString(0);
        int state = msg.GetInt(1);
        Debug.Log(playerString);
        curState = (TableState)state;
        string[] ps = playerString.Split(',');
        for (int i = 0; i < ps.Length; i++)
        {
            if (string.IsNullOrEmpty(ps[i]))
                continue;
            string[] data = ps[i].Split(':');
            int id, seat, money;
            if (int.TryParse(data[0], out id) && int.TryParse(data[2], out seat) && int.TryParse(data[3], out money))
            {
                Player p;
                if (!players.ContainsKey(id))
                {
                    p = new Player(id, data[1], seat);
                    players.Add(id, p);
                }
                else
                {
                    p = players[id];
                }

                if (seat != -1)
                {
                    TookSeat(id, seat);
                }
                SetMoney(p, money);
            }
        }

        // Only a table already in play sends the turn index (2), the active id list (3), the stake
        // (4) and the pot (5). The active list is rebuilt from scratch, and ids that do not parse
        // are dropped.
        if (curState == TableState.PLAYING)
        {
            currentTurn = msg.GetInt(2);
            curStake = msg.GetInt(4);
            CurPot = msg.GetInt(5);
            string[] activePlayerIds = msg.GetString(3).Split(',');
            activePlayers.Clear();
            for (int i = 0; i < activePlayerIds.Length; i++)
            {
                int t;
                if (int.TryParse(activePlayerIds[i], out t))
                {
                    activePlayers.Add(t);
                }
            }
        }
    }

    /// <summary>
    /// The first seat reported for this client, while its stored seat is still -1 from Welcome, is
    /// sent back to the server as a TakeSeat request.
    /// </summary>
    void TookSeat(int pId, int seat)
    {
        if (pId == selfId && players[selfId].seat == -1)
        {
            gameConnection.Send("TakeSeat", seat);
        }
        // C# % keeps the sign of the left operand, so the result is wrapped twice to stay within
        // 0..4. For example, with this client on server seat 4 the rotation is -1; server seat 0
        // gives -1 % 5 = -1, then (-1 + 5) % 5 = 4.
        int viewSeat = ((seat + avgSeatRotation) % MAX_SEAT + MAX_SEAT) % MAX_SEAT;
        // From here on, seat holds the view seat, which indexes the seats array directly.
        players[pId].seat = viewSeat;
        seats[viewSeat].SendMessage("TookSeat", players[pId]);
    }

    void SeatTaken()
    {
        foreach (var seat in seats)
        {
            seat.SendMessage("EnableSit");
        }
    }

    /// <summary>
    /// Turn bookkeeping while playing: for [A,B,C,D] with currentTurn 2 (C), B leaving moves
    /// currentTurn to 1, which still points at C. If D at index 3 leaves on its own turn, the index
    /// stays 3, which is now past the end and wraps to 0 (A).
    /// </summary>
    void LeftSeat(int pId)
    {
        if (players.ContainsKey(pId))
        {
            if (pId != selfId)
            {
                if (curState == TableState.WAITING)
                    GameMessageManager._instance.ShowDualMessage(string.Format("{0} left the seat.", players[pId].Nickname), "Waiting for players.");
                else
                    GameMessageManager._instance.DisplayMessage(string.Format("{0} left the seat.", players[pId].Nickname), true, 2f);
            }

            int oldSeat = players[pId].seat;
            seats[oldSeat].SendMessage("LeftSeat");
            players[pId].seat = -1;

            if (curState == TableState.PLAYING)
            {
                // The player whose turn it was is captured before the list changes, so later
                // checks can tell whether the leaver held the turn.
                int turnPlayer = activePlayers[currentTurn];
                int activeIdIndex = activePlayers.IndexOf(pId);
                if (activeIdIndex != -1)
                {
                    if (currentTurn > activeIdIndex)
                        currentTurn--;
                    activePlayers.RemoveAt(activeIdIndex);
                    if (currentTurn >= activePlayers.Count)
                        currentTurn = 0;
                    
                    // With fewer than two active players the round cannot continue, so the
                    // countdown stops and no new turn starts.
                    if (activePlayers.Count < 2)
                    {
                        timer.StopCountdown();
                        if (turnPlayer == selfId)
                            DisableTurnButtons();
                    }
                    else if (sideShowFrom == pId || sideShowTo == pId)
                    {
                        if (sideShowTo == selfId)
                            sideshowResponse.SetActive(false);

                        sideShowFrom = -1;
                        sideShowTo = -1;
                        timer.StopCountdown();
                    }
                    else if (pId == turnPlayer)
                    {
                        timer.StopCountdown();
                        timer.CountDownFrom(MOVE_TIME_LIMIT / 1000, players[activePlayers[currentTurn]].seat);
                        if (activePlayers[currentTurn] == selfId)
                            MyTurn();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only removes the player record; clearing the seat is done by LeftSeat.
    /// </summary>
    void UserLeft(int pId)
    {
        players.Remove(pId);
    }

    /// <summary>
    /// Puts the table into the starting state: clears the turn order, runs a 10 second countdown,
    /// resets the seats and pot, and applies the server's stake, stake cap and pot limit. It also
    /// opens the details popup, which RoundStarted closes.
    /// </summary>
    void StartingRound(int sCurStake, int sMaxStake, int sMaxPot)
    {
        GameMessageManager._instance.DisplayMessage("Starting round...");

        curState = TableState.STARTING;
        activePlayers.Clear();

        timer.CountDownFrom(START_WAIT_TIME / 1000);
        StartingNewRound();
        maxPot = sMaxPot;
        curStake = sCurStake;
        maxStake = sMaxStake;
        BetManager.instance.SetMaxStake(maxStake);
        bootAmount = sCurStake;
        CurPot = 0;
        fixedText.text = "Current Stake = " + curStake + "\n Boot Amount = " + bootAmount + "\n Max Stake = " + maxStake + "\n Pot Limit = " + maxPot;
        if(TournamentLeaderboard._instance != null)
            TournamentLeaderboard._instance.HideLeaderboard();
        tableDetailsPopUp.OpenPanel(true);
    }

    void StopRoundStart()
    {
        GameMessageManager._instance.ShowDualMessage("Not enough players to start round.", "Waiting for players.");
        timer.StopCountdown();
    }

    /// <summary>
    /// playerData holds the comma-separated ids of this round's players, in turn order. Each player
    /// pays the boot amount, which is the starting stake.
    /// </summary>
    void RoundStarted(string playerData, int firstTurn, int curStake, int newPot)
    {
        GameMessageManager._instance.DisplayMessage("Collecting boot amount.", true, 1f);

        curState = TableState.PLAYING;
        this.curStake = curStake;
        bootAmount = this.curStake;
        string[] ps = playerData.Split(',');
        for (int i = 0; i < ps.Length; i++)
        {
            int id;
            if (int.TryParse(ps[i], out id))
            {
                activePlayers.Add(id);
                players[id].NewRound();
                seats[players[id].seat].SendMessage("ShowHand");
                TakeMoney(players[id], bootAmount);
            }
        }
        // The local pot is the boot times the player count, for example 4 times 3 players gives
        // 12. If the server's pot differs, the server's value is used.
        CurPot = bootAmount * activePlayers.Count;
        if (CurPot != newPot)
        {
            CurPot = newPot;
        }

        List<int> seatsPlaying = new List<int>();
        foreach (var id in activePlayers)
        {
            seatsPlaying.Add(seats[players[id].seat].transform.GetSiblingIndex());
        }

        // The token stack grows from zero size; Won shrinks it back to zero after moving it to the
        // winner.
        tokenStack.GetComponent<TweenScale>().StartTween(Vector3.zero, Vector3.one, .25f);

        currentTurn = firstTurn;
        timer.CountDownFrom(MOVE_TIME_LIMIT / 1000, players[activePlayers[currentTurn]].seat);
        if (activePlayers[currentTurn] == selfId)
        {
            MyTurn();
        }

        tableDetailsPopUp.ClosePanel();
    }

    /// <summary>
    /// This client's own cards arrive after it chooses to see them. If it holds the turn, MyTurn
    /// runs again so the buttons and amounts reflect that the cards are now seen.
    /// </summary>
    void Hand(int c1, int c2, int c3)
    {
        players[selfId].SetHand(c1, c2, c3);
        seats[players[selfId].seat].SendMessage("SetCards");
        if (curState == TableState.PLAYING && selfId == activePlayers[currentTurn])
        {
            MyTurn();
        }
    }

    void Seen(int who)
    {
        players[who].blind = false;
        if (who == selfId)
        {
            seats[players[selfId].seat].SendMessage("SetCards");
        }
        else
        {
            GameMessageManager._instance.DisplayMessage(string.Format("{0} has seen the cards.", players[who].Nickname));
        }
    }

    /// <summary>
    /// Moves from anyone other than the player holding the turn are ignored. The cost is the stake
    /// when blind or 2x when seen, doubled again on a raise; with curStake 4, a blind raise takes 8
    /// and a seen raise 16.
    /// </summary>
    void Chaal(int who, bool raised, int newStake, int newPot)
    {
        if (who != activePlayers[currentTurn]) return;
        if (players[who].blind)
        {
            if (raised)
            {
                TakeMoney(players[who], curStake * 2);
            }
            else
            {
                TakeMoney(players[who], curStake);
            }
        }
        else
        {
            if (raised)
            {
                TakeMoney(players[who], curStake * 4);
            }
            else
            {
                TakeMoney(players[who], curStake * 2);
            }
        }
        curStake = newStake;
        CurPot = newPot;

        // A maxPot of 0 means no pot limit. Once the pot reaches the limit, the turn does not
        // advance.
        if (maxPot == 0 || CurPot < maxPot)
        {
            currentTurn++;
            if (currentTurn >= activePlayers.Count)
                currentTurn = 0;

            timer.CountDownFrom(MOVE_TIME_LIMIT / 1000, players[activePlayers[currentTurn]].seat);

            if (activePlayers[currentTurn] == selfId)
            {
                MyTurn();
            }
        }
    }

    /// <summary>
    /// Removing the player at currentTurn shifts the next player down into that index, so the turn
    /// passes without an increment. Only the end of the list needs wrapping to 0.
    /// </summary>
    void Pack(int who)
    {
        if (who != activePlayers[currentTurn]) return;

        seats[players[who].seat].SendMessage("HideHand");
        activePlayers.Remove(who);

        if (currentTurn >= activePlayers.Count)
            currentTurn = 0;
        if (selfId == players[who].Id)
        {
        }
        else
        {
            GameMessageManager._instance.DisplayMessage(string.Format("{0} has packed the cards.", players[who].Nickname));
        }

        timer.StopCountdown();
        // If one player or none remains, no new countdown starts.
        if (activePlayers.Count > 1)
        {
            timer.CountDownFrom(MOVE_TIME_LIMIT / 1000, players[activePlayers[currentTurn]].seat);
            if (activePlayers[currentTurn] == selfId)
            {
                MyTurn();
            }
        }
    }

    /// <summary>
    /// The requester pays the call amount: the stake when blind and twice the stake when seen. The
    /// target is shown the accept and reject panel; everyone else only sees a message.
    /// </summary>
    void Sideshow(int fromId, int toId, int newPot)
    {
        sideShowTo = toId;
        sideShowFrom = fromId;
        CurPot = newPot;
        if (players[fromId].blind)
        {
            TakeMoney(players[fromId], curStake);
        }
        else
        {
            TakeMoney(players[fromId], curStake * 2);
        }

        if (toId == selfId)
        {
            sideshowResponse.SetActive(true);
            GameMessageManager._instance.DisplayMessage(string.Format("{0} sent you a sideshow request.", players[fromId].Nickname));
        }
        else if (fromId == selfId)
        {
            GameMessageManager._instance.DisplayMessage("Waiting for response.");
        }
        else
        {
            GameMessageManager._instance.DisplayMessage(string.Format("{0} sent {1} a sideshow request.", players[fromId].Nickname, players[toId].Nickname));
        }
    }

    /// <summary>
    /// Reveals the given player's hand at that player's seat during a sideshow.
    /// </summary>
    void SideshowHand(int id, int c1, int c2, int c3)
    {
        players[id].SetHand(c1, c2, c3);
        seats[players[id].seat].SendMessage("ShowHand");
    }

    /// <summary>
    /// Asking for a show costs the same as a call: the stake when blind and twice the stake when
    /// seen.
    /// </summary>
    void Show(int who)
    {
        TakeMoney(players[who], players[who].blind ? curStake : curStake * 2);

        if (who == selfId)
        {

        }
        else
        {
            GameMessageManager._instance.DisplayMessage(string.Format("{0} has asked for show..", players[who].Nickname));
        }
    }

    /// <summary>
    /// The turn always moves to the player after the requester. If the loser sits before the
    /// requester, removing the loser shifts the next player into currentTurn. If the target was
    /// last and the requester is at index 0, the increment skips past the requester. If the
    /// requester lost, removal alone does it.
    /// </summary>
    void SideshowAccept(int winnerId, int loserId)
    {
        GameMessageManager._instance.DisplayMessage(string.Format("{0} won the sideshow.", winnerId == selfId ? "You" : players[winnerId].Nickname), true, 1.5f);
        if (activePlayers.IndexOf(loserId) > currentTurn)
            currentTurn++;
        activePlayers.Remove(loserId);

        if (currentTurn >= activePlayers.Count)
            currentTurn = 0;

        timer.CountDownFrom(MOVE_TIME_LIMIT / 1000, players[activePlayers[currentTurn]].seat);
        if (activePlayers[currentTurn] == selfId)
        {
            MyTurn();
        }

        // The loser's cards stay visible for a few seconds before being hidden.
        StartCoroutine(HideAfterSideshow(winnerId, loserId));

        if (sideShowTo == selfId)
            sideshowResponse.SetActive(false);

        sideShowTo = -1;
        sideShowFrom = -1;
    }

    /// <summary>
    /// No one is removed, so the turn simply moves one place past the requester, wrapping to 0 at
    /// the end.
    /// </summary>
    void SideshowReject()
    {
        GameMessageManager._instance.DisplayMessage("Sideshow request rejected.", true, 1.5f);

        currentTurn++;
        if (currentTurn >= activePlayers.Count)
            currentTurn = 0;

        timer.CountDownFrom(MOVE_TIME_LIMIT / 1000, players[activePlayers[currentTurn]].seat);
        if (activePlayers[currentTurn] == selfId)
        {
            MyTurn();
        }

        if (sideShowTo == selfId)
            sideshowResponse.SetActive(false);

        sideShowTo = -1;
        sideShowFrom = -1;


    }

    /// <summary>
    /// The timed-out player is dropped from the turn order the same way Pack does it. If the next
    /// player does not match the server's newTurnId, the method returns early and leaves the
    /// countdown as it is.
    /// </summary>
    void Timeout(int who, int newTurnId)
    {
        if (who != activePlayers[currentTurn])
            return;

        seats[players[who].seat].SendMessage("TimeOut");

        if (who == selfId)
        {
            DisableTurnButtons();
        }
        else
        {
            GameMessageManager._instance.DisplayMessage(string.Format("{0} timed out.", players[who].Nickname));
        }


        activePlayers.Remove(who);
        if (currentTurn >= activePlayers.Count)
            currentTurn = 0;

        if (newTurnId != activePlayers[currentTurn])
            return;

        timer.StopCountdown();
        if (activePlayers.Count > 1)
        {
            timer.CountDownFrom(MOVE_TIME_LIMIT / 1000, players[activePlayers[currentTurn]].seat);
            if (activePlayers[currentTurn] == selfId)
            {
                MyTurn();
            }
        }

    }

    /// <summary>
    /// Argument 2 is the amount won, argument 1 says whether hands are revealed, and argument 3
    /// lists the hands as "id:c1,c2,c3" entries separated by semicolons.
    /// </summary>
    void Won(int who, Message msg)
    {
        CurPot = msg.GetInt(2);
        int wonAmount = msg.GetInt(2);

        SetMoney(players[who], players[who].money + wonAmount);

        if (who == selfId)
        {
            GameMessageManager._instance.DisplayMessage(string.Format("{0} won the pot. {1}", "You Won ", Constants.CurrencyString(wonAmount)));
        }
        else
        {
            GameMessageManager._instance.DisplayMessage(string.Format("{0} won the pot. {1}", players[who].Nickname, Constants.CurrencyString(wonAmount)));
        }
        DisableTurnButtons();

        TournamentLeaderboard._instance.ExtractRecordFromMsg(msg, players);


        CurPot = 0;
        if (msg.GetBoolean(1))
        {

            string[] activeHands = msg.GetString(3).Split(';');
            for (int i = 0; i < activeHands.Length; i++)
            {
                if (string.IsNullOrEmpty(activeHands[i])) continue;
                int id = int.Parse(activeHands[i].Split(':')[0]);

                string[] hands = activeHands[i].Split(':')[1].Split(',');
                players[id].SetHand(int.Parse(hands[0]), int.Parse(hands[1]), int.Parse(hands[2]));
                seats[players[id].seat].SendMessage("SetCards");
            }
        }

        // The token stack moves to the winner's "Token" child, then drops to zero size and returns
        // to its resting position, ready for the next RoundStarted.
        Vector3 endValue = seats[players[who].seat].transform.FindChild("Token").transform.position;
        tokenStack.GetComponent<TweenPosition>().StartTween(tokenStack.transform.position, new Vector3(endValue.x, endValue.y, -5f), .5f, () =>
        {
            tokenStack.transform.localScale = new Vector3(0, 0, 0);
            tokenStack.transform.localPosition = new Vector3(-1.52f, 0.36f, -5f);
        });
        TokenManager._instance.ClearTokenList();
    }

    /// <summary>
    /// The winner sees the winner panel. Other players see a message, and the leaderboard is read
    /// from the message unless a round was only starting.
    /// </summary>
    void TournamentOver(Message msg)
    {
        int winnerId = msg.GetInt(0);

        CurPot = msg.GetInt(2);

        if (winnerId == selfId)
        {
            winnerPanel.Show(CurPot, 5);
        }
        else
        {
            GameMessageManager._instance.DisplayMessage(string.Format("{0} won the tournament.", players[winnerId].Nickname));
            if (curState != TableState.STARTING)
            {
                TournamentLeaderboard._instance.ExtractRecordFromMsg(msg, players);
            }
        }

        StartCoroutine(WaitTillRoomDestroy());

    }

    void MaxPot()
    {

    }

    /// <summary>
    /// Each winner gets the pot divided by the number of winners in whole units; 100 split three
    /// ways gives 33 each. The hands are then revealed in the same format Won uses.
    /// </summary>
    void Draw(string winnerData, string hands)
    {
        string[] winners = winnerData.Split(',');
        GameMessageManager._instance.DisplayMessage("Game's a drawn!");
        for (int i = 0; i < winners.Length; i++)
        {
            SetMoney(players[int.Parse(winners[i])], players[int.Parse(winners[i])].money + CurPot / winners.Length);
        }
        CurPot = 0;

        string[] activeHands = hands.Split(';');
        for (int i = 0; i < activeHands.Length; i++)
        {
            if (string.IsNullOrEmpty(activeHands[i])) continue;
            int id = int.Parse(activeHands[i].Split(':')[0]);

            string[] cards = activeHands[i].Split(':')[1].Split(',');
            players[id].SetHand(int.Parse(cards[0]), int.Parse(cards[1]), int.Parse(cards[2]));
            seats[players[id].seat].SendMessage("SetCards");
        }

    }

    /// <summary>
    /// The history line is this client's nickname, the sender's nickname and the text, joined by
    /// colons.
    /// </summary>
    void ChatReceived(int playerId, string message)
    {
        seats[players[playerId].seat].SendMessage("ShowChatMessage", message);
        ChatManager.instance.FeedTextToChatHistory(players[selfId].Nickname + ":" + players[playerId].Nickname + ":" + message);
    }

    void NotEnoughMoney()
    {
        MessageBox._instance.Show("You don't have enough money to play.", null);
        seats[players[selfId].seat].SendMessage("HideCard");
    }

    #endregion

    #region Game Logic
    /// <summary>
    /// Sets up the controls for this client's turn. See is offered only while blind. Sideshow is
    /// offered only when this client has seen its cards, more than two players are active and the
    /// previous player has also seen. Show is offered only heads-up, and only when this client is
    /// blind or both players have seen.
    /// </summary>
    void MyTurn()
    {
        if(PlayerPrefsManager.GetVibrationStatus())
            Handheld.Vibrate();
        raised = false;
        betManager.SetActive(true);
        betManager.SendMessage("Call");
        // When the stake has reached the cap, the bet manager is told so that it can limit the
        // raise.
        if (curStake >= maxStake)
            betManager.SendMessage("MaxStake");
        if (players[selfId].blind)
            betManager.SendMessage("SetAmount", curStake);
        else
            betManager.SendMessage("SetAmount", curStake * 2);
        btnChaal.SetActive(true);
        btnPack.SetActive(true);
        if (players[selfId].blind)
            btnSeeCards.SetActive(true);
        else if (activePlayers.Count > 2)
        {
            int lastOne = currentTurn == 0 ? activePlayers.Count - 1 : currentTurn - 1;
            if (!players[activePlayers[lastOne]].blind)
                btnSideshow.SetActive(true);
        }
        if (activePlayers.Count == 2)
        {
            if (players[selfId].blind || (!players[activePlayers[0]].blind && !players[activePlayers[1]].blind))
                btnShow.SetActive(true);
        }
        if (players[selfId].blind)
            btnChaal.transform.GetChild(0).GetComponent<Text>().text = "BLIND";
        else
            btnChaal.transform.GetChild(0).GetComponent<Text>().text = "CHAAL";
    }


    void DisableTurnButtons()
    {
        betManager.SetActive(false);
        btnChaal.SetActive(false);
        btnPack.SetActive(false);
        btnSeeCards.SetActive(false);
        btnShow.SetActive(false);
        btnSideshow.SetActive(false);
    }

    /// <summary>
    /// After five seconds the loser's hand is hidden and reset. If this client lost, the winner's
    /// hand is also cleared to -1 and the seat is refreshed.
    /// </summary>
    IEnumerator HideAfterSideshow(int winner, int loser)
    {
        yield return new WaitForSeconds(5f);
        seats[players[loser].seat].SendMessage("HideHand");
        players[loser].NewRound();
        if (loser == selfId)
        {
            players[winner].SetHand(-1, -1, -1);
            seats[players[winner].seat].SendMessage("ShowHand");
        }
    }

    /// <summary>
    /// Only shows the closing notice; this coroutine does not close the room.
    /// </summary>
    IEnumerator WaitTillRoomDestroy()
    {
        yield return new WaitForSeconds(5f);
        GameMessageManager._instance.DisplayMessage("Room will close in 25 seconds");
    }
    #endregion

    /// <summary>
    /// Only seated players (seat not -1) have a seat object to update; the stored money changes
    /// either way.
    /// </summary>
    void SetMoney(Player p, int amount)
    {
        p.money = amount;
        if (p.seat != -1)
        {
            seats[p.seat].SendMessage("SetMoney", amount);
        }
    }

    /// <summary>
    /// The amount is capped at maxStake first. Money is deducted only if the player can cover the
    /// capped amount, but the tokens are drawn for that amount in both cases.
    /// </summary>
    void TakeMoney(Player player, int amount)
    {
        if (amount > maxStake)
            amount = maxStake;

        if (player.money >= amount)
            player.money -= amount;
        SetMoney(player, player.money);
        seats[player.seat].SendMessage("DrawTokens", amount);
    }


    /// <summary>
    /// Every hand is hidden before any seat is switched back to active, so no seat shows an old
    /// hand while active.
    /// </summary>
    void StartingNewRound()
    {
        foreach (var seat in seats)
        {
            seat.SendMessage("HideHand");
        }

        foreach (var seat in seats)
        {
            seat.SendMessage("Active");
        }
    }

    void UpdatePlayerSit(int oldAvgSeatRotation, int newAngSeatRotation, Player player)
    {
        int oldseat = (player.seat - oldAvgSeatRotation) % MAX_SEAT;
        int newSeat = (newAngSeatRotation + oldseat) % MAX_SEAT;
        seats[player.seat].SendMessage("LeftSeat");
        player.seat = newSeat;
        seats[player.seat].SendMessage("TookSeat");
    }

}
