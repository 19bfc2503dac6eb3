/*
 * Plays tournaments end to end through the host and its fake server: choosing and joining from the
 * menu, matching listed rooms by entry fee, then rounds driven by server messages written as ">
 * Tournament ..." lines. The test reads the printed UI and the messages sent back. Join and Table
 * build the common start, a three-player table with the player's own seat shown as seat 3, and the
 * later tests feed messages on top of it. Turns are read from the seat whose timer runs, and money
 * from the printed txtMoney lines.
 */
using System.Linq;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Tournaments, chosen in the menu (TournamentUI) and played in the Tournament scene.
public class TournamentTests
{
    const string Panel = "Pop-Up Canvas/Tournament Panel";

    // A guest on MainMenu joins a tournament of that type.
    static Play Join(int type = 0, int coins = 50000)
    {
        // The coins go to GuestLogin, and the closing wait lets the scene change to Tournament
        // before any server message arrives.
        return new Play().GuestLogin("Raju", coins).Run(Panel + " OnTournamentTypeChange " + type, Panel + " BtnJoinTournamentRoom", "wait 2");
    }

    // Joined: the player (id 1, server seat 0, shown on seat 3), Asha (id 2, seat 4) and Vikram (id 3, seat 0).
    static Play Table(int maxStake = 160, int firstTurn = 0)
    {
        // The nicknames are stored in PlayerObjects first so the joining players show by name.
        // Each player starts at 2500 and pays the boot of 10 when the round starts, so every seat
        // shows ₹2,490; firstTurn is a server seat, and 1 gives the first turn to Asha.
        return Join().Run("db PlayerObjects 5002 nickname=Asha", "db PlayerObjects 5003 nickname=Vikram",
            "> Tournament Welcome 1 5001 2500 0", "> Tournament GameStatus 1:5001:0:2500,2:5002:1:2500 0",
            "> Tournament UserJoined 3 5003 2500 2", "> Tournament StartingRound 10 " + maxStake + " 5000", "wait 10",
            "> Tournament RoundStarted 1,2,3 " + firstTurn + " 10 30");
    }

    static T Get<T>(string path) where T : Component => EngineHost.Find(path).GetComponent<T>();

    // The seat whose turn timer runs.
    static int TurnSeat() => Enumerable.Range(0, 5).Single(i => Get<SpriteTimer>("Seats/Seat " + i + "/imgTimer").TimerStarted);

    [Fact]
    public void ChooseAndJoinATournament()
    {
        using (Play play = new Play().GuestLogin("Raju", 50000))
        {
            TournamentUI ui = Get<TournamentUI>(Panel);
            // Type 3 with 50000 coins is refused: the join button is not interactable and no
            // Tournament room appears.
            play.Run(Panel + " OnTournamentTypeChange 3", Panel + "/joinButton");
            Assert.Contains("host: joinButton is not interactable", play.Output);
            Assert.DoesNotContain(Server.Rooms, r => r.RoomType == "Tournament");
            Assert.Contains(Panel + "/entryFee: Entry Fee\n₹25,000", play.Output);
            play.Run(Panel + " BtnShowTournamentSelectionWindow", Panel + " BtnShowTournamentInfo");
            Assert.True(ui.popUp.IsOpen && ui.tournamentInfoPopUp.IsOpen);
            play.Run(Panel + " BtnHideTournamentInfo");
            Assert.False(ui.tournamentInfoPopUp.IsOpen);
            play.Run(Panel + " OnTournamentTypeChange 1");
            // Type 1 shows a buy-in of ₹25,000 and a winning amount of ₹1,25,000.
            Assert.Contains(Panel + "/buyIn: Buy In\n₹25,000", play.Output);
            Assert.Contains(Panel + "/winningAmount: Winning Amount\n₹1,25,000", play.Output);

            // Clicking the button path goes through its interactable check, unlike calling
            // BtnJoinTournamentRoom; here the join succeeds, sends Ready with the player's id and
            // creates a room with entry fee 5000.
            play.Run(Panel + "/joinButton", "wait 2");
            Assert.Equal("Tournament", SceneManager.GetActiveScene().name);
            Assert.Contains("[Tournament] <- Ready 5001", Server.Sent);
            RoomInfo room = Server.Rooms.Single(r => r.RoomType == "Tournament");
            Assert.Equal("5000", room.RoomData["Tournament_Entry_Fee"]);
            Assert.Equal(1, room.OnlineUsers);
            Assert.False(ui.popUp.IsOpen);
        }
    }

    // A listed room of the fee with fewer than 5 players is joined, else a new one is made.
    [Theory]
    [InlineData(4, true)]
    [InlineData(5, false)]
    public void JoinsAListedRoomOnlyWithASeatFree(int players, bool joined)
    {
        using (Play play = new Play().GuestLogin())
        {
            // Type 0 matches rooms with entry fee 500, so the room "other" at 5000 must stay
            // empty.
            var fee = new System.Collections.Generic.Dictionary<string, string> { { "Tournament_Entry_Fee", "500" } };
            Constants.client.Multiplayer.CreateRoom("other", "Tournament", true, new System.Collections.Generic.Dictionary<string, string> { { "Tournament_Entry_Fee", "5000" } }, id => { }, null);
            Constants.client.Multiplayer.CreateRoom("t1", "Tournament", true, fee, id => { }, null);
            // Four players in t1 leave one of its five seats, so the guest joins it (5 users, 2
            // rooms); five fill it and a third room is made.
            for (int i = 0; i < players; i++)
                Constants.client.Multiplayer.JoinRoom("t1", null, c => { }, null);
            play.Run(Panel + " OnTournamentTypeChange 0", Panel + " BtnJoinTournamentRoom", "wait 2");
            Assert.Equal("Tournament", SceneManager.GetActiveScene().name);
            Assert.Equal(players + (joined ? 1 : 0), Server.Rooms.Single(r => r.Id == "t1").OnlineUsers);
            Assert.Equal(joined ? 2 : 3, Server.Rooms.Count(r => r.RoomType == "Tournament"));
            Assert.Equal(0, Server.Rooms.Single(r => r.Id == "other").OnlineUsers);
        }
    }

    [Fact]
    public void PlayARound()
    {
        using (Play play = Table())
        {
            string shown = play.Output;
            Assert.Contains("[Tournament] <- TakeSeat 0", Server.Sent);
            Assert.Contains("Seats/Seat 3/txtName: Raju", shown);
            Assert.Contains("Seats/Seat 4/txtName: Asha", shown);
            Assert.Contains("Seats/Seat 0/txtName: Vikram", shown);
            Assert.Contains("Tournament/fixedText: Current Stake = 10\n Boot Amount = 10\n Max Stake = 160\n Pot Limit = 5000", shown);
            Assert.Contains("Seats/Seat 0/txtMoney: ₹2,490", shown);
            Assert.Contains("Tournament/btnChaal/0: BLIND", shown);

            // The player looks, the server deals 5 18 31 (three sevens by the suit*13+rank index)
            // and confirms the see, and the player's chaal is sent unraised.
            play.Run("Tournament BtnSee", "> Tournament Hand 5 18 31", "> Tournament Seen 1", "Tournament BtnChaal");
            Assert.Contains("[Tournament] <- SeeCards", Server.Sent);
            Assert.Equal("[Tournament] <- Chaal false", Server.Sent.Last());
            Transform hand = EngineHost.Find("Seats/Seat 3/hand").transform;
            // The dealt indices must become exactly those sprites, in the same order, on the
            // player's seat.
            Assert.Equal(new[] { 5, 18, 31 }.Select(i => Tournament.CardSprites[i]), Enumerable.Range(0, 3).Select(i => hand.GetChild(i).GetComponent<SpriteRenderer>().sprite));

            int mark = play.Mark();
            // Vikram pays the stake of 10 from 2490 and then wins the pot of 80, ending at 2560.
            // The Won list holds id:cards:amount entries split by ';', and Vikram's cards 0,13,26
            // are then shown on his seat.
            play.Run("> Tournament Chaal 1 false 10 50", "> Tournament Pack 2", "> Tournament Chaal 3 false 10 60",
                "> Tournament Show 1", "> Tournament Won 3 true 80 \"1:5,18,31:0;3:0,13,26:80\"", "wait 2");
            Assert.Contains("Asha has packed the cards.", play.Since(mark));
            Assert.Contains("GameMessageManager/msgText: Vikram won the pot. ₹80", play.Since(mark));
            Assert.Contains("Seats/Seat 0/txtMoney: ₹2,560", play.Since(mark));
            Assert.Contains("Canvas/Tournament Leaderboard/Record 0/1: Vikram", play.Since(mark));
            Assert.True(TournamentLeaderboard._instance.popUp.IsOpen);
            Assert.Equal(Tournament.CardSprites[13], EngineHost.Find("Seats/Seat 0/hand").transform.GetChild(1).GetComponent<SpriteRenderer>().sprite);

            // BtnChat runs twice with the text typed between the presses, yet only one Chat
            // message is sent; the incoming chat shows in Vikram's bubble and in the history.
            play.Run("Tournament BtnChat", "Tournament/chatBox set_text all in", "Tournament BtnChat", "> Tournament Chat 3 \"good luck\"");
            Assert.Single(Server.Sent, "[Tournament] <- Chat \"all in\"");
            Assert.Contains("Seats/Seat 0/chatBubble/chatTextObj: good luck", play.Output);
            Assert.Contains("Canvas/ChatManager/txtChatHistory: Vikram: good luck", play.Output);
        }
    }

    [Fact]
    public void DrawSplitsThePotAndNotEnoughMoneySays()
    {
        using (Play play = Table())
        {
            // The boot pot of 30 is split between players 1 and 3, 15 each, so both go from 2490
            // to 2505.
            play.Run("> Tournament Draw 1,3 \"1:5,18,31:0;3:6,19,32:0\"", "> Tournament NotEnoughMoney");
            Assert.Contains("Seats/Seat 3/txtMoney: ₹2,505", play.Output);
            Assert.Contains("Seats/Seat 0/txtMoney: ₹2,505", play.Output);
            Assert.Contains("GameMessageManager/msgText: Game's a drawn!", play.Output);
            Assert.Contains("Overlay/MessageBox/msgText: You don't have enough money to play.", play.Output);
        }
    }

    [Fact]
    public void TournamentOverThenBackToLobby()
    {
        using (Play play = Table())
        {
            // The closing countdown is not shown at once, only after the next five simulated
            // seconds.
            play.Run("> Tournament \"Tournament Over\" 3 true 12500 \"3:0,13,26:9000;1:5,18,31:3500\"");
            Assert.Contains("GameMessageManager/msgText: Vikram won the tournament.", play.Output);
            Assert.DoesNotContain("Room will close", play.Output);
            play.Run("wait 5");
            Assert.Contains("GameMessageManager/msgText: Room will close in 25 seconds", play.Output);

            Animator exit = Get<Tournament>("Tournament").exitPanelAnimController;
            // BtnBack toggles the exit panel: the first press opens it and the second closes it.
            play.Run("Tournament BtnBack");
            Assert.Equal("ExitPanelOpen", exit.currentState);
            play.Run("Tournament BtnBack");
            Assert.Equal("ExitPanelClose", exit.currentState);

            play.Run("Tournament BtnLobby");
            Assert.Contains("Overlay/MessageBox/msgText: Are you sure?", play.Output);
            // The room is left only after the confirm box's Yes, and leaving removes the
            // tournament room from the server.
            play.Run("Overlay/MessageBox/Buttons/BtnYes", "wait 2");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(Server.Rooms, r => r.RoomType == "Tournament");
        }
    }

    [Fact]
    public void TheWinnerGetsTheWinnerPanel()
    {
        using (Play play = Table())
        {
            // When the winner id is the player's own, the winner panel shows the amount instead of
            // the won-the-tournament message, and after the wait the panel is at full scale.
            play.Run("> Tournament \"Tournament Over\" 1 true 12500 \"1:5,18,31:12500\"");
            Assert.Contains("Canvas/Winner Panel/amountText: ₹12,500", play.Output);
            Assert.DoesNotContain("won the tournament", play.Output);
            play.Run("wait 5");
            Assert.Equal(Vector3.one, EngineHost.Find("Canvas/Winner Panel").transform.localScale);
        }
    }

    // Players 1 (the player, seat 3), 2 (seat 4), 3 (seat 0); the player's turn first.
    [Theory]
    [InlineData(4, "Chaal 1 false 10 40")]
    [InlineData(3, "Chaal 1 false 10 40", "Chaal 2 false 10 50", "Chaal 3 false 10 60")]
    [InlineData(3, "Chaal 2 false 10 40")]
    [InlineData(4, "Pack 1")]
    [InlineData(3, "Chaal 1 false 10 40", "Chaal 2 false 10 50", "Pack 3")]
    [InlineData(4, "Timeout 1 2")]
    [InlineData(3, "Timeout 2 3")]
    [InlineData(0, "Chaal 1 false 10 40", "Sideshow 2 1 60", "SideshowReject")]
    [InlineData(0, "Chaal 1 false 10 40", "Sideshow 2 1 60", "SideshowAccept 2 1")]
    [InlineData(0, "Chaal 1 false 10 40", "Sideshow 2 1 60", "SideshowAccept 1 2")]
    [InlineData(4, "Chaal 1 false 10 40", "Chaal 2 false 10 50", "Chaal 3 false 10 60", "Sideshow 1 3 80", "SideshowAccept 1 3")]
    public void TurnOrder(int seat, params string[] moves)
    {
        using (Play play = Table())
        {
            // The player acts first; after one chaal the timer moves to Asha's seat 4, after all
            // three chaals it is back on seat 3, and after a sideshow between players 2 and 1 it
            // rests on Vikram's seat 0 whether the sideshow is rejected or accepted either way.
            play.Run(moves.Select(m => "> Tournament " + m).ToArray());
            // The seat checked is the displayed one, not the server's.
            Assert.Equal(seat, TurnSeat());
        }
    }

    // Asha (seat 4) plays at stake 10: blind pays the stake, seen twice it, a raise doubles; never above the max stake.
    [Theory]
    [InlineData(false, false, 160, 2480)]
    [InlineData(false, true, 160, 2470)]
    [InlineData(true, false, 160, 2470)]
    [InlineData(true, true, 160, 2450)]
    [InlineData(true, true, 25, 2465)]
    public void MoneyTakenPerChaal(bool seen, bool raised, int maxStake, int left)
    {
        using (Play play = Table(maxStake, 1))
        {
            if (seen)
                play.Run("> Tournament Seen 2");
            int mark = play.Mark();
            // Blind pays the stake 10 (2480), seen or raised pays 20 (2470), seen and raised pays
            // 40 (2450); with a max stake of 25 the 40 is capped at 25, leaving 2465. The 20 in
            // the message does not set the amount taken.
            play.Run("> Tournament Chaal 2 " + raised + " 20 100");
            // The mark limits the check to output after this chaal, since ₹2,490 and other amounts
            // were printed earlier.
            Assert.Contains("Seats/Seat 4/txtMoney: ₹" + left.ToString("N0"), play.Since(mark));
        }
    }

    // The leaderboard lists the players by amount won, most first; unknown ids are left out.
    [Fact]
    public void LeaderboardOrder()
    {
        using (Play play = Table())
        {
            // Id 9 has the biggest amount but no player, so it is dropped; the rest sort 900, 300,
            // 50 into the three records.
            play.Run("> Tournament Won 1 false 60 \"2:1,2,3:50;9:4,5,6:5000;3:0,13,26:900;1:5,18,31:300\"");
            string[] names = Enumerable.Range(0, 3).Select(i => Get<UnityEngine.UI.Text>("Canvas/Tournament Leaderboard/Record " + i + "/1").text).ToArray();
            string[] money = Enumerable.Range(0, 3).Select(i => Get<UnityEngine.UI.Text>("Canvas/Tournament Leaderboard/Record " + i + "/2").text).ToArray();
            Assert.Equal(new[] { "Vikram", "Raju", "Asha" }, names);
            Assert.Equal(new[] { "900", "300", "50" }, money);
        }
    }
}
