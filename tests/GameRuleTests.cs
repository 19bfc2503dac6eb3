/*
 * Checks table rules by reusing the GameTests helpers. Table seats the player as a guest beside
 * two others, and Round deals a round to chosen ids. Server messages prefixed with G are then
 * replayed in order. Each case reads the result back from Game._instance, the player records,
 * named UI objects, the output or Server.Sent. Money figures follow from Table's starting amounts,
 * less the boot of 100 that Round takes from each dealt player.
 */
using System.Linq;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameTests;

// The table's rules in Game.cs: turn buttons, money per chaal, seat rotation, draws, not enough coins.
public class GameRuleTests
{
    // Raju's turn after Sita's (round order Sita, Raju[, Gita]); Raju and Sita blind or seen.
    [Theory]
    [InlineData("BtnFindGame", 3, false, false, "seecards chaal pack")]
    [InlineData("BtnVIPClassic", 3, false, false, "chaal pack")]
    [InlineData("BtnFindGame", 3, true, true, "sideshow chaal pack")]
    [InlineData("BtnFindGame", 3, false, true, "chaal pack")]
    [InlineData("BtnFindGame", 2, true, true, "show chaal pack")]
    [InlineData("BtnFindGame", 2, false, false, "seecards show chaal pack")]
    public void TurnButtons(string button, int count, bool prevSeen, bool seen, string buttons)
    {
        // Raju is second in both id lists, so NextTurn 1 hands him the turn right after Sita's
        // chaal.
        string ids = count == 3 ? "simpleguest2,simple5001,simpleguest3" : "simpleguest2,simple5001";
        using (Play play = Round(Table(button), ids))
        {
            if (prevSeen)
                play.Run(G + "Seen simpleguest2");
            play.Run(G + "Chaal simpleguest2 false 100 500", G + "NextTurn 1 true");
            if (seen)
                play.Run("GameLogic BtnSee", G + "Seen simple5001", G + "Hand 0 1 2");
            Game g = Game._instance;
            // Each button is named Btn plus its action, so Substring(3).ToLower() turns
            // BtnSeeCards into seecards. The buttons are joined in a fixed order, so the expected
            // string depends on that order.
            string shown = string.Join(" ", new[] { g.btnSeeCards, g.btnSideshow, g.btnShow, g.btnChaal, g.btnPack }
                .Where(b => b.activeSelf).Select(b => b.name.Substring(3).ToLower()));
            Assert.Equal(buttons, shown);
            Assert.True(g.btnChaal.transform.GetChild(1).GetComponent<Button>().interactable);
        }
    }

    // Raju's money and the max stake against the stake of 100 on his turn: chaal and raise allowed or not.
    [Theory]
    [InlineData(10000, 12800, true, true)]
    [InlineData(150, 12800, true, false)]
    [InlineData(50, 12800, false, false)]
    [InlineData(10000, 100, true, false)]
    public void TurnMoney(int money, int maxStake, bool chaal, bool raise)
    {
        // Table gets money + 100 so that after the boot Raju holds exactly money. 150 covers a
        // chaal of 100 but not a raise to 200, and 50 covers neither. A max stake of 100 blocks
        // the raise even with 10000.
        using (Play play = Round(Table(money: money + 100).Run(G + "MaxStake " + maxStake)))
        {
            Assert.Equal(chaal, Game._instance.btnChaal.transform.GetChild(1).GetComponent<Button>().interactable);
            Assert.Equal(raise, Find("Canvas/Bet Manager/btnRaise").GetComponent<Button>().interactable);
            Assert.Equal(!chaal, play.Output.Contains("notEnoughtCoinPanel/msgText: You don't have enough coins to play the chaal"));
            Assert.True(Game._instance.btnPack.activeSelf);
        }
    }

    // Sita's chaal at a stake of 100: blind 1x / 2x raised, seen 2x / 4x raised, never above the max stake.
    [Theory]
    [InlineData(false, false, 12800, 100, "Blind")]
    [InlineData(false, true, 12800, 200, "Blind")]
    [InlineData(true, false, 12800, 200, "Chaal")]
    [InlineData(true, true, 12800, 400, "Chaal")]
    [InlineData(true, true, 300, 300, "Chaal")]
    public void MoneyPerChaal(bool seen, bool raised, int maxStake, int taken, string type)
    {
        using (Play play = Round(Table(), "simpleguest2,simple5001"))
        {
            play.Run(seen ? G + "Seen simpleguest2" : "", G + "MaxStake " + maxStake,
                G + "Chaal simpleguest2 " + raised.ToString().ToLower() + " 200 600");
            // Sita starts with 30000 and pays the boot first, so a seen, raised chaal leaves 30000
            // - 100 - 400 = 29500. With a max stake of 300, the 400 is capped at 300.
            Assert.Equal(30000 - 100 - taken, P(Sita).money);
            Has(play, "Seats/Seat 1/Profile Details/txtType: " + type + "\n" + Constants.ShortCurrencyString(taken), "Pot/Amount: ₹600");
        }
    }

    // Whatever Raju's server seat, he sits in the middle (3) and the others turn with him; his seat button asks for his server seat.
    [Theory]
    [InlineData(0, 1, 4)]
    [InlineData(1, 0, 2)]
    [InlineData(4, 0, 4)]
    [InlineData(2, 4, 0)]
    public void SeatRotation(int mine, int other, int shownAt)
    {
        // The five seats turn so that Raju's lands on 3. Another player shows at (server seat + 3
        // - Raju's) mod 5; for example, mine 2 and other 4 give (4 + 3 - 2) mod 5 = 0.
        using (Play play = Table(seat: mine, others: "simpleguest2:guest2:" + other + ":30000"))
        {
            Assert.Equal(3, P(Me).seat);
            Assert.Equal(shownAt, P(Sita).seat);
            Assert.Same(P(Sita), Game._instance.playersSeat[shownAt].GetPlayer());
            play.Run("GameLogic BtnStandUp", G + "LeftSeat simple5001", "GameLogic BtnTakeSeat 3");
            // Taking shown seat 3 after standing up has to send the server seat Raju was welcomed
            // at.
            Assert.EndsWith("<- TakeSeat " + mine, Server.Sent[Server.Sent.Count - 1]);
        }
    }

    [Theory]
    [InlineData("simple5001,simpleguest2", 20050, 30050, 39900)]
    [InlineData("simple5001,simpleguest2,simpleguest3", 20000, 30000, 40000)]
    public void DrawSplitsThePot(string winners, int me, int sita, int gita)
    {
        using (Play play = Round(Table()))
        {
            // After a boot of 100 each, the money is 19900, 29900 and 39900, with 300 in the pot.
            // Two winners get 150 each (20050 and 30050). Three winners get 100 each, which puts
            // everyone back where they started.
            play.Run(G + "Draw " + winners + " \"simple5001:0,13,26;simpleguest2:1,14,27;\"", "wait 1");
            Assert.Equal(new[] { me, sita, gita }, new[] { P(Me).money, P(Sita).money, P(Gita).money });
            Has(play, "Pot/Amount: 0");
            // Sita's revealed hand 1, 14, 27 is drawn on shown seat 1, so her second card is Card
            // 14.
            Assert.Equal("Card 14", Art("Seats/Seat 1/Hand/Card 1"));
        }
    }

    [Theory]
    [InlineData(G + "JEnoughMoney", "to join the table.")]
    [InlineData(G + "CEnoughMoney", "to play the chaal.")]
    [InlineData(G + "Chaal simple5001 false 400 400", "to play the next chaal.")]
    public void NotEnoughCoinsPanel(string message, string text)
    {
        // Raju starts with 500 and holds 400 after the boot. Each message should open the coins
        // panel with its own ending.
        using (Play play = Round(Table(money: 500), "simple5001,simpleguest2"))
        {
            play.Run(message, "wait 2");
            Has(play, "GameLogic/notEnoughtCoinPanel/msgText: You don't have enough coins " + text);
        }
    }

    // With 150 on the table no gift, tip or dealer girl can be bought; nothing goes to the server.
    [Theory]
    [InlineData("Seats/Seat 1 OpenGiftPanel", "GiftManager SendGift 0")]
    [InlineData("GameLogic BtnTipButton", "")]
    [InlineData("DealerGirlManager BtnChangeDealerGirl", "DealerGirlManager ChangeDealerGirl 1")]
    public void ExtrasNeedTheCoins(string open, string buy)
    {
        using (Play play = Table(money: 150))
        {
            // The count taken before the steps is compared with the count after, so a refused
            // purchase must send no message at all.
            int sent = Server.Sent.Count;
            play.Run(open, buy);
            Has(play, "MessageBox/msgText: You don't have enough coins.");
            Assert.Equal(sent, Server.Sent.Count);
        }
    }
}
