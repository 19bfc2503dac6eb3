/*
 * Scripted table scenarios, plus the helpers that GameRuleTests imports statically. Table logs in
 * as a guest, seeds the other players' BigDB rows, finds a table and replays the GameRoom welcome,
 * status and seat messages. Round then replays a round start in which each player pays a boot of
 * 100 and the pot is 100 per player. Tests go on feeding server messages through play.Run. They
 * check Game._instance, the player records, sprite names, object scale or activity, the output
 * lines and Server.Sent. Waits let timed steps such as dealing, payouts and scene loads finish
 * before a check.
 */
using System.Linq;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Playing at a table: "simple5001" is the player (Raju), Sita and Gita sit at the table.
public class GameTests
{
    /// <summary>
    /// G prefixes a message that the GameRoom sends to the client. Msg and Box are the output
    /// prefixes of the game message line and of the overlay message box.
    /// </summary>
    public const string G = "> GameRoom ", Msg = "GameMessageManager/msgText: ", Box = "Overlay/MessageBox/msgText: ";
    public const string Me = "simple5001", Sita = "simpleguest2", Gita = "simpleguest3";

    // A guest joins a table from the menu, welcomed at server seat `seat` with `money`.
    public static Play Table(string button = "BtnFindGame", int money = 20000, int seat = 2,
        string others = "simpleguest2:guest2:0:30000,simpleguest3:guest3:4:40000")
    {
        // isCreater is static and so lasts across tests. It is cleared before each table so that a
        // private table opened earlier does not make the player this table's creator.
        Game.isCreater = false;
        Play play = new Play().GuestLogin();
        // others lists id:name:server seat:money for each player. With Raju at seat 2 by default,
        // Sita at 0 and Gita at 4 show on seats 1 and 0.
        return play.Run("db PlayerObjects simpleguest2 nickname=Sita handplayed=3 handwon=1", "db PlayerObjects simpleguest3 nickname=Gita",
            "Main Camera " + button,
            G + "Welcome simple5001 Raju " + money + " 100 100 12800 102400 " + seat + " 1 12800",
            G + "GameStatus \"" + others + "\" 0", G + "TookSeat simple5001 " + seat);
    }

    // A round of those players from the first turn, the cards dealt.
    public static Play Round(Play play, string ids = "simple5001,simpleguest2,simpleguest3", int first = 0, string extra = "")
    {
        int n = ids.Split(',').Length;
        // The message carries the ids, the index of the first turn, the boot of 100 and a pot of
        // 100 per player, for example 300 for three. extra is appended, as JokerVariants does with
        // open joker cards.
        return play.Run(G + "StartingRound", "wait 4", G + "RoundStarted " + ids + " " + first + " 100 " + 100 * n + extra, "wait 1");
    }

    public static Player P(string id) => Game._instance.players[id];
    public static GameObject Find(string path) => EngineHost.Find(path);
    /// <summary>
    /// Returns the drawn sprite's name, so a card reads as Card n and other art by its asset name.
    /// </summary>
    public static string Art(string path) => Find(path).GetComponent<SpriteRenderer>().sprite.name;
    /// <summary>
    /// A panel counts as visible when its local scale is one, not by activeSelf.
    /// </summary>
    public static bool Shown(string path) => Find(path).transform.localScale == Vector3.one;
    internal static void Has(Play play, params string[] lines) { foreach (string l in lines) Assert.Contains(l, play.Output); }
    /// <summary>
    /// Matches a whole line the client sent to the GameRoom, arguments included.
    /// </summary>
    public static bool Sent(string line) => Server.Sent.Contains("[GameRoom] <- " + line);

    [Fact]
    public void JoinAndSit()
    {
        using (Play play = Table())
        {
            // Anu joins after the welcome and lands on shown seat 2. SeatTaken then brings the
            // all-seats-taken message.
            play.Run("db PlayerObjects simpleguest4 nickname=Anu",
                G + "UserJoined simpleguest4 guest4 15000 1", G + "SeatTaken");
            Assert.True(Sent("Ready 5001"));
            Has(play, "Canvas/Money Panel/Money: ₹20,000", "Seats/Seat 3/Profile Details/txtName: Raju", "Seats/Seat 1/Profile Details/txtName: Sita", "Seats/Seat 0/Profile Details/txtName: Gita", "Seats/Seat 2/Profile Details/txtName: Anu", Box + "All seats are taken.", "GameLogic/gameTypePanel/0: Classic");
            Assert.True(Shown("Canvas/Table Info"));
        }
    }

    [Fact]
    public void PrivateTableShowsInviteDetailsToItsCreator()
    {
        using (Play play = new Play().GuestLogin())
        {
            // Starting a private table from the pop-up makes the player its creator, who sees the
            // invite details instead of the table info.
            play.Run("Pop-Up Canvas/Private Table OnStartPrivateTable", "wait 1");
            Has(play, "GameLogic/gameTypePanel/0: Private Table");
            Assert.True(Shown("Canvas/InviteDetails"));
            Assert.False(Shown("Canvas/Table Info"));
        }
    }

    [Fact]
    public void RoundPlayedToAWin()
    {
        using (Play play = Round(Table()))
        {
            Has(play, Msg + "Starting round...");
            // The boot of 100 leaves 19900 of the 20000.
            Assert.Equal(19900, P(Me).money);
            play.Run("GameLogic BtnSee", G + "Hand 0 13 26", G + "Seen simple5001", "GameLogic BtnRaise");
            Assert.True(Sent("SeeCards"));
            // Hand 0 13 26 puts Card 13 second in Raju's hand on shown seat 3. The raise then
            // doubles the shown bet to ₹400.
            Assert.Equal("Card 13", Art("Seats/Seat 3/Hand/Card 1"));
            Assert.Equal("₹400", Find("Canvas/Bet Manager/txtAmount").GetComponent<Text>().text);
            play.Run("GameLogic BtnChaal", G + "Chaal simple5001 true 200 700", G + "NextTurn 1 true",
                G + "Chaal simpleguest2 false 200 900", G + "NextTurn 2 true", G + "Pack simpleguest3",
                G + "NextTurn 0 true", "GameLogic BtnShow", G + "Show simple5001",
                G + "Won simple5001 true 1300 \"simple5001:0,13,26;simpleguest2:1,2,3;\"", "wait 1");
            // Gita's pack shows as her type on seat 0, and the winner panel shows the 1300 pot.
            // The show reveals Sita's third card as Card 3.
            Assert.True(Sent("Chaal true") && Sent("Show"));
            Has(play, "Seats/Seat 0/Profile Details/txtType: Pack", "Canvas/Winner Panel/amountText: ₹1,300", "Canvas/Money Panel/Money: ₹19,700");
            Assert.Equal(20400, P(Me).money);
            Assert.Equal("Card 3", Art("Seats/Seat 1/Hand/Card 2"));
        }
    }

    [Fact]
    public void RoundMessagesFromTheServer()
    {
        using (Play play = Table())
        {
            // StartingRound shows the game info, and StopRoundStart reports too few players before
            // a real round starts with Sita first.
            play.Run(G + "StartingRound");
            Assert.True(Shown("Canvas/Game Info"));
            play.Run(G + "StopRoundStart");
            Has(play, Msg + "Not enough players to start round.");
            Round(play, first: 1);
            play.Run(G + "Timeout simpleguest2", G + "NextTurn 1 true", G + "Pack simpleguest3", G + "MaxPot");
            Has(play, Msg + "Sita timed out.", Msg + "Gita has packed the cards.", Msg + "Max pot reached.");
            play.Run(G + "Won simpleguest3 false 300", G + "CantStartRound", "wait 1");
            Has(play, Msg + "Gita won the pot. ₹300");
            // Gita paid the boot out of 40000 and wins 300, so 40000 - 100 + 300 = 40200.
            // CantStartRound then hides Raju's cards.
            Assert.Equal(40200, P(Gita).money);
            Assert.False(Find("Seats/Seat 3/Hand/Card 0").activeSelf);
        }
    }

    [Fact]
    public void Sideshow()
    {
        using (Play play = Round(Table(), "simpleguest2,simple5001,simpleguest3"))
        {
            // Sita has seen, so Raju's sideshow after seeing goes to her. The reject shows her
            // cards on seat 1 and the rejection message.
            play.Run(G + "Seen simpleguest2", G + "Chaal simpleguest2 false 100 500", G + "NextTurn 1 true",
                "GameLogic BtnSee", G + "Hand 0 13 26", G + "Seen simple5001", "GameLogic BtnSideshow",
                G + "Sideshow simple5001 simpleguest2 700", G + "SideshowHand simpleguest2 1 2 3", G + "SideshowReject");
            Assert.True(Sent("Sideshow"));
            Assert.Equal("Card 2", Art("Seats/Seat 1/Hand/Card 1"));
            Has(play, Msg + "Sideshow request rejected.");
            // Gita then asks Raju for a sideshow, which opens the window for him to answer.
            play.Run(G + "NextTurn 2 true", G + "Seen simpleguest3", G + "Sideshow simpleguest3 simple5001 900");
            Has(play, "Canvas/Sideshow Window/0/0/0: Gita sent you a sideshow request.");
            play.Run("GameLogic BtnSideshowAccept", G + "SideshowAccept simple5001 simpleguest3");
            Assert.True(Sent("SideshowAccept"));
            Assert.False(Find("Canvas/Sideshow Window").activeSelf);
            Has(play, Msg + "You won the sideshow.");
            // After the five-second wait, Gita, who lost the sideshow, is shown as packed on seat
            // 0.
            play.Run("wait 5");
            Has(play, "Seats/Seat 0/Profile Details/txtType: Pack");
        }
    }

    [Fact]
    public void SideshowRejectSendsTheAnswer()
    {
        using (Play play = Round(Table(), "simple5001,simpleguest3", 1))
        {
            // Gita has the first turn here, and Raju answers her request with the reject button.
            play.Run(G + "Seen simpleguest3", G + "Sideshow simpleguest3 simple5001 400", "GameLogic BtnSideshowReject");
            Assert.True(Sent("SideshowReject"));
        }
    }

    // The round's open jokers and the marks on the player's cards (K♣, 5♣, 7♣).
    [Theory]
    [InlineData("BtnPackingJoker", " 11 24 37", "", "Card 11,Card 24,Card 37", "100")]
    [InlineData("BtnPackingJoker", " 11 24 37", G + "JokerHand 3 16 29", "Card 3,Card 16,Card 29", "010")]
    [InlineData("BtnHukam", " 5", "", "Card 5", "001")]
    [InlineData("BtnAK47", "", "", "", "101")]
    [InlineData("BtnJokerGame", "", "", "", "001")]
    public void JokerVariants(string button, string roundExtra, string jokerHand, string openJokers, string marks)
    {
        // The round's extra numbers are the open joker cards, and a JokerHand message replaces
        // them. marks has one digit per card of Raju's hand, 1 where that card's Joker child is
        // active.
        using (Play play = Round(Table(button), "simple5001,simpleguest2", 0, roundExtra))
        {
            play.Run("GameLogic BtnSee", G + "Hand 11 3 5", G + "Seen simple5001", jokerHand);
            var open = Enumerable.Range(0, 3).Select(i => Find("CardDealer/jokerCards/Joker Card " + i))
                .Where(c => c.activeSelf).Select(c => c.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal(openJokers, string.Join(",", open));
            Assert.Equal(marks, string.Concat(Enumerable.Range(0, 3).Select(i => Find("Seats/Seat 3/Hand/Card " + i + "/Joker").activeSelf ? "1" : "0")));
        }
    }

    [Fact]
    public void TableExtras()
    {
        using (Play play = Table())
        {
            // Sending with an empty input sends nothing. Once the text is set, Raju's own Chat
            // echo enters the history as You.
            play.Run("GameLogic BtnChat", "Canvas/Chat Window BtnSend");
            Assert.True(Shown("Canvas/Chat Window"));
            Assert.DoesNotContain(Server.Sent, s => s.Contains("<- Chat"));
            play.Run("Canvas/Chat Window/chatInput set_text hello", "Canvas/Chat Window BtnSend",
                G + "Chat simpleguest2 \"hi all\"", G + "Chat simple5001 hello");
            Assert.True(Sent("Chat hello"));
            Has(play, "Seats/Seat 1/chatBubble/chatTextObj: hi all", "Canvas/Chat Window/txtChatHistory: Sita: hi all\nYou: hello");

            // The info panel opened for shown seat 1 is Sita's, so the private message goes to
            // guest2. She has played 3 hands and won 1.
            play.Run("Seats/Seat 1 ShowUserInfoPanel", "Canvas/User Info Panel/inputField set_text psst",
                "Canvas/User Info Panel SendPrivateMessage", G + "PrivateMessage simpleguest3 \"hey you\"");
            Has(play, "Canvas/User Info Panel/txtMoney: ₹30,000", "Canvas/User Info Panel/txtHandsWon: 1/3");
            Assert.True(Sent("PrivateMessage psst guest2"));
            Has(play, "Seats/Seat 0/chatBubble/chatTextObj: hey you");

            // Money is checked after one echoed gift: 20000 minus 400 for the drink gives 19600.
            // The rose to all is sent but not echoed.
            play.Run("Canvas/User Info Panel BtnSendGift", "GiftManager SendGift 1", G + "Gift simple5001 \"simpleguest2;\" drink",
                "GiftManager ToggelSendToAll", "Seats/Seat 0 OpenGiftPanel", "GiftManager SendGift 0", "wait 1");
            Assert.True(Sent("Gift false simpleguest2 drink 400") && Sent("Gift true simpleguest3 rose 200"));
            Assert.Equal(19600, P(Me).money);
            play.Run(G + "Gift simpleguest3 \"simple5001;simpleguest2;\" car", "wait 1");
            // The car Gita gives to everyone shows on Raju's seat gift button.
            Assert.Equal("Gift car", Art("Seats/Seat 3/btnSendGift"));

            // The tip and the dealer girl, who costs 200, together take money from 19600 down to
            // 19200.
            play.Run("GameLogic BtnTipButton", G + "Tip simple5001", "DealerGirlManager BtnChangeDealerGirl",
                "DealerGirlManager ChangeDealerGirl 2", G + "DealerGirl simple5001 2", "wait 1");
            Assert.True(Sent("Tip") && Sent("ChangeDealerGirl 2 200"));
            Has(play, "GameLogic/dealerChatBubble/chatTextObj: Thanks Raju");
            Assert.Equal("Dealer Girl 2", Art("Dealer Girl"));
            Assert.Equal(19200, P(Me).money);

            play.Run("GameLogic BtnHelp", "GameLogic BtnGameInfo");
            Assert.True(Shown("Canvas/Help") && Shown("Canvas/Game Info"));
        }
    }

    [Fact]
    public void UpdateCoinsOnTheTurnOpensTheChaal()
    {
        // before a round, and after a chaal, an update changes only the money
        using (Play play = Round(Table(money: 250).Run(G + "UpdateCoins simple5001 250")))
        {
            // Raju starts with 250 and has 150 after the boot. An update to 50 cannot cover the
            // stake of 100, 5000 can, and another player's update leaves his button unchanged.
            Button chaal = Game._instance.btnChaal.transform.GetChild(1).GetComponent<Button>();
            play.Run(G + "UpdateCoins simple5001 50");
            Assert.False(chaal.interactable);
            play.Run(G + "UpdateCoins simple5001 5000");
            Assert.True(chaal.interactable);
            play.Run(G + "UpdateCoins simpleguest2 50");
            Assert.True(chaal.interactable);
            // After his own chaal, an update only sets his money, here to 4900.
            play.Run("GameLogic BtnChaal", G + "Chaal simple5001 false 100 400", G + "UpdateCoins simple5001 4900");
            Assert.Equal(4900, P(Me).money);
            Assert.DoesNotContain("host: ", play.Output);
        }
    }

    [Fact]
    public void Leaving()
    {
        using (Play play = Table())
        {
            // Standing up frees shown seat 3 for sitting again, and UserLeft after LeftSeat drops
            // Sita from the players.
            play.Run("GameLogic BtnStandUp", G + "LeftSeat simple5001", G + "LeftSeat simpleguest2", G + "UserLeft simpleguest2");
            Assert.True(Sent("LeaveSeat"));
            Assert.True(Find("Seats/Seat 3/btnSit").activeSelf);
            Has(play, Msg + "Sita left the seat.");
            Assert.False(Game._instance.players.ContainsKey(Sita));
            int mark = play.Mark();
            // Switching to another registered room brings a new welcome without passing through
            // MainMenu. Only the lobby button goes back there, with a message about the last
            // match.
            play.Run("room GameRoom other roomType=0", "GameLogic BtnSwitch", "wait 1", G + "Welcome simple5001 Raju 18000 100 100 12800 102400 0 1 12800");
            Assert.Equal("other", Game.roomId);
            Assert.DoesNotContain("scene: MainMenu", play.Since(mark));
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            play.Run("GameLogic BtnLobby", "wait 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Matches("msgText: You lost .*in your last match.", play.Output);
        }
    }

    [Fact]
    public void BuyingCoinsAtTheTable()
    {
        using (Play play = Table())
        {
            play.Run(G + "JEnoughMoney", "GameLogic/notEnoughtCoinPanel/btnBuy", "wait 2");
            Has(play, Box + "Purchase cancelled.");
        }
    }
}
