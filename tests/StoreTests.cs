/*
 * Drives the store from MainMenu through the host. Opening it joins the payment room and lists
 * nine prices. A purchase ends either cancelled with nothing sent or, once completed, with a
 * signed Bought message and the server's confirmation on screen, and Back returns to MainMenu each
 * time.
 */
using System.Linq;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoreTests
{
    [Fact]
    public void StoreShowsPricesAndUnpaidPurchaseIsCancelled()
    {
        using (Play play = new Play().GuestLogin())
        {
            play.Run("Main Camera BtnStore");
            Assert.Equal("Store", SceneManager.GetActiveScene().name);
            Assert.Single(Server.Rooms, r => r.RoomType == "PaymentRoom" && r.OnlineUsers == 1);
            for (int i = 1; i <= 9; i++)
                Assert.Matches(@"Canvas/Items/Item " + i + @"/Price: \$\d+\.\d\d", play.Output);
            play.Run("Store BtnPurchaseProduct 3");
            Assert.Contains("msgText: Purchase cancelled.", play.Output);
            Assert.DoesNotContain(Server.Sent, s => s.StartsWith("[PaymentRoom] <- Bought"));
            play.Run("Store BtnBack");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void PaidPurchaseIsSentAndConfirmed()
    {
        using (Play play = new Play().GuestLogin())
        {
            play.Run("Main Camera BtnStore");
            // Called directly rather than through Run as in the first test, so no simulated second
            // passes before the next line completes the purchase.
            EngineHost.Find("Store").GetComponent<Store>().BtnPurchaseProduct(3);
            Soomla.Store.SoomlaStore.CompletePurchaseForTest(StoreManager.GetItemId(3));
            Assert.StartsWith("[PaymentRoom] <- Bought ", Server.Sent.Last());
            Assert.Contains("test-signature", Server.Sent.Last());
            // The amount shown, ₹30,00,000, is this status value less the guest's 50,000 starting
            // coins.
            play.Run("> PaymentRoom Status 3050000 true");
            Assert.Contains("msgText: ₹30,00,000 Purchased", play.Output);
            Assert.DoesNotContain("Purchase cancelled.", play.Output);
            play.Run("Store BtnBack");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }
    }
}
