/*
 * Drives the tournament lobby: the player picks an entry-fee tier, and a join press lists matching
 * rooms, joins the first one with space or creates a new one, then runs the fade and loads the
 * tournament scene. The searching and joining flags block repeated presses while a request is
 * pending. receivedListing and availableRooms cache one listing so a later press can skip the
 * search. The listing, creation and join callbacks either continue this chain or clear the flags
 * and hide the overlay on failure. The chosen fee and buy-in reach static fields on Tournament
 * only once the fade-in finishes, just before the scene load.
 */
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;

public class TournamentUI : MonoBehaviour
{
    public GameObject manager;
    public PopUp popUp;
    public PopUp tournamentInfoPopUp;
    public Button joinButton;
    public GameObject uiOverlay;
    public FadeEffect fadeEffect;
    public Text buyIn;
    public Text entryFee;
    public Text winningAmount;

    private bool receivedListing;
    private bool searching;
    private bool joining;
    private int selectedRoomFee;
    private int selectedBuyIn;
    /// <summary>
    /// Fee tiers indexed by the selection; the buy-in is five times the fee and the prize five
    /// times the buy-in, so tier 0 gives 500, 2500 and 12500.
    /// </summary>
    private int[] tournamentEntryFee = new int[] { 500, 5000, 10000, 25000 };
    private List<RoomInfo> availableRooms = new List<RoomInfo>();
    private Dictionary<string, string> joinData = new Dictionary<string, string>();
    private Dictionary<string, string> searchCriteria = new Dictionary<string, string>();

    void Awake()
    {
        SetTournamentDetails(0);
        selectedRoomFee = tournamentEntryFee[0];
    }

    public void BtnJoinTournamentRoom()
    {
        // Presses are ignored while a listing or a join is pending, so rapid taps cannot start
        // parallel requests.
        if (!searching && !joining)
        {
            if (receivedListing)
            {
                JoinCreateGame();
            }
            else
            {
                searchCriteria.Clear();
                searchCriteria.Add("Tournament_Entry_Fee", selectedRoomFee + "");
                RoomManager.PollRoomList(this, Constants.client, "Tournament", searchCriteria,
                 OnRoomsListed, OnRoomListFailed);
                // This flag makes OnRoomsListed go straight on to JoinCreateGame when the listing
                // arrives.
                searching = true;
            }

            // The overlay stays up for the whole request and is hidden only by the failure
            // handlers.
            uiOverlay.SetActive(true);
        }
    }

    public void BtnShowTournamentInfo()
    {
        tournamentInfoPopUp.OpenPanel(true);
    }

    public void BtnHideTournamentInfo()
    {
        tournamentInfoPopUp.ClosePanel();
    }

    public void BtnShowTournamentSelectionWindow()
    {
        popUp.OpenPanel(true);
    }
    public void BtnHideTournamentSelectionWindow()
    {
        popUp.ClosePanel();
    }
    // Called when user change tournament type.
    public void OnTournamentTypeChange(int index)
    {
        SetTournamentDetails(index);
        // The player needs buy-in plus fee: for tier 1 that is 25000 + 5000 = 30000 coins, and
        // anything less disables the join button.
        int buyInAmt = tournamentEntryFee[index] * 5;
        int requiredAmt = buyInAmt + tournamentEntryFee[index];
        if (PlayerProfile.Coins < requiredAmt)
        {
            joinButton.interactable = false;
        }
        else
            joinButton.interactable = true;
    }
    // Tries to join a room if total user in the room is less then max, 
    // else creates a new room and join it.
    private void JoinCreateGame()
    {
        searching = false;
        joining = false;
        joinData.Clear();

        joinData.Add("nickname", PlayerProfile.UniqueId);

        Tournament.joinData = joinData;

        // The first cached room below Constants.MAX_PLAYERS is chosen; setting joining also stops
        // the creation branch below.
        for (int i = 0; i < availableRooms.Count; i++)
        {
            RoomInfo roomInfo = availableRooms[i];
            if (roomInfo.OnlineUsers < Constants.MAX_PLAYERS)
            {
                Game.roomId = availableRooms[i].Id;
                RoomManager.JoinRoom(Constants.client, -1, Game.roomId, joinData, OnRoomJoinSuccess, OnRoomJoinFailed);
                joining = true;
                break;
            }
        }

        // No listed room has space, or none was listed, so a new room is created. It carries the
        // fee tag, which lets later searches match it.
        if (!joining)
        {
            Dictionary<string, string> roomData = new Dictionary<string, string>();
            roomData.Add("Tournament_Entry_Fee", selectedRoomFee + "");

            RoomManager.CreateRoom(Constants.client, null, "Tournament",
                true, roomData, OnRoomCreated, OnRoomCreationFailed);
            joining = true;
        }
    }

    private void OnRoomsListed(RoomInfo[] roomInfos)
    {
        // Listings that arrive after the player has left the main menu are ignored.
        if (Application.loadedLevelName == "MainMenu")
        {
            receivedListing = true;
            foreach (RoomInfo roomInfo in roomInfos)
            {
                int bootValue = 0;
                // A fee tag that fails to parse leaves 0, which matches no tier, so that room is
                // skipped.
                int.TryParse(roomInfo.RoomData["Tournament_Entry_Fee"], out bootValue);
                if (bootValue == selectedRoomFee)
                {
                    availableRooms.Add(roomInfo);
                }
            }

            // If the press that started the search is still waiting, the join goes ahead now;
            // otherwise the listing is only cached for the next press.
            if (searching)
            {
                JoinCreateGame();
            }
        }
    }

    private void OnRoomListFailed(PlayerIOError playerIOError)
    {
        searching = false;
        uiOverlay.SetActive(false);
    }

    private void OnRoomCreated(string roomId)
    {
        // The new room id and type are stored on Tournament, then the room is joined with the same
        // join data.
        Tournament.roomId = roomId;
        Tournament.roomType = "Tournament";
        RoomManager.JoinRoom(Constants.client, -1, roomId, joinData, OnRoomJoinSuccess, OnRoomJoinFailed);
    }

    private void OnRoomCreationFailed(PlayerIOError playerIOError)
    {
        joining = false;
        uiOverlay.SetActive(false);
    }

    private void OnRoomJoinSuccess(Connection connection)
    {
        BtnHideTournamentInfo();
        BtnHideTournamentSelectionWindow();
        // The connection and the chosen amounts are handed to Tournament only after the fade-in
        // completes, right before the level load.
        fadeEffect.FadeIn(() =>
        {
            Tournament.gameConnection = connection;
            Tournament.tournamentEntryFee = selectedRoomFee;
            Tournament.tournamentBuyInAmount = selectedBuyIn;
            LevelManager.LoadLevel("Tournament");
        });
    }

    private void OnRoomJoinFailed(PlayerIOError playerIOError)
    {
        joining = false;
        receivedListing = false;// the next press lists the rooms again
        // The cached rooms are dropped together with the flag, so a room that refused the join is
        // not picked again from the stale list.
        availableRooms.Clear();
        uiOverlay.SetActive(false);
    }

    private void SetTournamentDetails(int index)
    {
        // This also sets selectedRoomFee and selectedBuyIn, which the join path reads; Awake calls
        // it with tier 0 so the labels and the selection start out in step. An index above 3 is
        // out of range for the tier array.
        int buyInAmt = tournamentEntryFee[index] * 5;
        int winningAmt = buyInAmt * 5;
        buyIn.text = "Buy In\n" + Constants.CurrencyString(buyInAmt);
        entryFee.text = "Entry Fee\n" + Constants.CurrencyString(tournamentEntryFee[index]);
        winningAmount.text = "Winning Amount\n" + Constants.CurrencyString(winningAmt);
        selectedRoomFee = tournamentEntryFee[index];
        selectedBuyIn = buyInAmt;
    }
}
