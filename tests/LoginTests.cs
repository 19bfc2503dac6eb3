/*
 * Drives start-up and sign-in end to end through a scripted Play session, a fake Server that
 * records rooms and sent lines, and the engine host, then checks scene names, logged output, saved
 * preferences and room membership. Server replies are injected with "> Room Message args"
 * commands, so the order of Run calls fixes the order in which the client sees them. Each Play
 * sits in a using block, so it is disposed when its block ends. Tests that reuse a data path start
 * a second Play on the directory the first one wrote, so they can check what survives a restart.
 */
using System.IO;
using System.Linq;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// Prefix for commands sent to the guest registration panel; its path is joined to a method
    /// name and arguments by a space.
    /// </summary>
    const string Reg = "Canvas/Guest Registration";

    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Sums OnlineUsers over every fake room of the given type, so it returns 0 when no such room
    /// exists and counts users across duplicate rooms.
    /// </summary>
    static int Users(string roomType) => Server.Rooms.Where(r => r.RoomType == roomType).Sum(r => r.OnlineUsers);

    /// <summary>
    /// Returns the most recent logged line that starts with the prefix, or null if none does, so a
    /// resend is checked by its latest payload.
    /// </summary>
    static string Sent(string start) => Server.Sent.LastOrDefault(s => s.StartsWith(start));

    [Fact]
    public void StartUpInitialisesServicesAndOpensAuthenticationAfterTwoSeconds()
    {
        // A fresh, uniquely named temp directory means no saved prefs or profile from other tests
        // can change this start.
        string data = Path.Combine(Path.GetTempPath(), "teenpatti-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        EngineHost.DataPath = data;
        // Music is saved as off and the volume forced to 1, so a volume of 0 after start shows
        // that the saved setting was read and applied.
        PlayerPrefsManager.SetMusicStatus(false); // saved by an earlier start
        AudioListener.volume = 1;
        using (Play play = new Play(data))
        {
            play.Run("");
            Assert.Equal("_PreLoader", Scene);
            Assert.Contains("AppsFlyer: init", play.Output);
            Assert.Contains("Your daily bonus is ready", play.Output);
            Assert.NotNull(EngineHost.Find("TeenPattiStoreInterface"));
            Assert.NotNull(Soomla.Store.StoreInfo.GetItemByItemId(StoreManager.GetItemId(9)));
            Assert.True(Facebook.Unity.FB.IsInitialized);
            Assert.Equal(0f, AudioListener.volume);
            // The preloader is still shown after the first Run; the extra wait is what moves the
            // app on to Authentication.
            play.Run("wait 1");
            Assert.Equal("Authentication", Scene);
        }
    }

    [Fact]
    public void NewGuestSignsUpAndReachesMainMenu()
    {
        using (Play play = new Play())
        {
            // Registering with a valid nickname and avatar 4 joins GuestIDRoom; the id reply then
            // moves the client from that room to LoginRoom.
            play.Run("wait 2", "Authentication BtnOnLoginViaGuest", Reg + " OnEndEditNickname Meena",
                Reg + " BtnOnChangeAvater 4", Reg + " BtnRegistation");
            Assert.Equal(1, Users("GuestIDRoom"));
            play.Run("> GuestIDRoom GuestID 7001");
            Assert.Equal(0, Users("GuestIDRoom"));
            Assert.Equal(1, Users("LoginRoom"));
            Assert.Equal("7001", PlayerPrefsManager.GetGuestId());
            // The generated guest password is expected to be eight characters long and is saved
            // beside the id.
            Assert.Equal(8, PlayerPrefsManager.GetGuestPassword().Length);
            play.Run("> LoginRoom CreateProfile");
            // A guest's CreateProfile carries the nickname, the chosen avatar index and an empty
            // quoted string as the last field.
            Assert.Equal("[LoginRoom] <- CreateProfile Meena 4 \"\"", Sent("[LoginRoom] <- CreateProfile"));
            play.Run("> LoginRoom GotProfile Meena 64000 4 300 7 20 9000 Pair 0,20000,200000");
            Assert.Equal("MainMenu", Scene);
            Assert.Contains("Lvl Star/Text: Level 8", play.Output);
            Assert.Contains("BtnStore/Text: ₹64,000", play.Output);
            Assert.Equal(Constants.ExpReqForNextLevel(300), EngineHost.Find("Button Canvas/Player Profile Panel/ExpBarFill").transform.localScale.x);
            Assert.Equal(4, PlayerProfile.AvatarIndex);
            Assert.Equal("Pair", PlayerProfile.BestHand);
            Assert.True(PlayerProfile.AnyGuestAccountFound);
            // After the profile arrives and MainMenu loads, the client is expected to have left
            // LoginRoom.
            Assert.Equal(0, Users("LoginRoom"));
        }
    }

    [Theory]
    [InlineData("ab", "Nickname should be above 2 characters.")]
    [InlineData("7Raju", "Nickname can't start with number.")]
    public void BadNicknameIsRefusedAndNotRegistered(string nick, string error)
    {
        using (Play play = new Play())
        {
            play.Run("wait 2", "Authentication BtnOnLoginViaGuest", Reg + " OnEndEditNickname " + nick, Reg + " BtnRegistation");
            // Each case breaks one nickname rule: length, or a leading digit.
            Assert.Contains(Reg + "/txtError: " + error, play.Output);
            Assert.Equal(0, Users("GuestIDRoom"));
            // A non-zero scale means the registration panel stays open for another try.
            Assert.NotEqual(Vector3.zero, EngineHost.Find(Reg).transform.localScale);
        }
    }

    [Fact]
    public void GuestIdRoomErrorShowsLoginFailed()
    {
        using (Play play = new Play())
        {
            play.Run("wait 2", "Authentication BtnOnLoginViaGuest", Reg + " OnEndEditNickname Raju", Reg + " BtnRegistation");
            // Mark records the current output position, so Since(mark) sees only the text written
            // by the error reply.
            int mark = play.Mark();
            play.Run("> GuestIDRoom Error");
            Assert.Contains("Overlay/MessageBox/msgText: Login Failed", play.Since(mark));
            Assert.False(EngineHost.Find("Canvas/Login Overlay").activeSelf);
            // After the error neither the id room nor the login room may hold the client.
            Assert.Equal(0, Users("GuestIDRoom") + Users("LoginRoom"));
            Assert.Equal("Authentication", Scene);
        }
    }

    [Fact]
    public void CancelledFacebookLoginShowsLoginFailed()
    {
        using (Play play = new Play())
        {
            play.Run("wait 2");
            // Makes the next Facebook login report a cancel, which must take the same failure path
            // as a server error.
            Facebook.Unity.FB.CancelNextLogInForTest();
            play.Run("Authentication BtnOnLoginViaFb", "wait 1");
            Assert.Contains("Overlay/MessageBox/msgText: Login Failed", play.Output);
            Assert.False(EngineHost.Find("Canvas/Login Overlay").activeSelf);
            Assert.Equal(0, Users("LoginRoom"));
        }
    }

    [Fact]
    public void ReturningGuestLogsInByItself()
    {
        string data;
        // The first session only has to save guest credentials into its data directory; it is
        // disposed before the second session starts on the same path.
        using (Play first = new Play().GuestLogin("Kiran"))
            data = first.DataPath;
        using (Play play = new Play(data))
        {
            // With saved credentials the client goes straight to LoginRoom without opening
            // GuestIDRoom or the registration panel.
            play.Run("wait 3");
            Assert.Equal(1, Users("LoginRoom"));
            Assert.Equal(0, Users("GuestIDRoom"));
            Assert.Contains("Login Overlay/Text: Connecting to server...", play.Output);
            play.Run("> LoginRoom GotProfile Kiran 51000 2 120 3 10 5000 Trail 0,10000,100000");
            Assert.Equal("MainMenu", Scene);
            Assert.Equal("Kiran", PlayerProfile.Nickname);
            // A returning guest already has a profile, so no CreateProfile may have been sent in
            // either session.
            Assert.DoesNotContain(Server.Sent, s => s.Contains("CreateProfile"));
        }
    }

    [Fact]
    public void FacebookLoginCreatesProfileFetchesPictureAndFriends()
    {
        using (Play play = new Play())
        {
            play.Run("wait 2", "Authentication BtnOnLoginViaFb", "> LoginRoom CreateProfile");
            // A Facebook CreateProfile sends the quoted full name, avatar index -1 and the
            // account's email in place of a guest's empty last field.
            Assert.Equal("[LoginRoom] <- CreateProfile \"Asha Verma\" -1 asha.verma@example.com", Sent("[LoginRoom] <- CreateProfile"));
            Assert.Contains("/Name: Priya", play.Output);
            play.Run("> LoginRoom GotProfile \"Asha Verma\" 70000 -1 50 0 0 0 \"\" 0,10000,100000");
            Assert.Equal("MainMenu", Scene);
            Assert.True(File.Exists(Path.Combine(play.DataPath, "ProfileImg.png")));
            Assert.Equal(3, FriendManager.appFriends.Count);
            // A Facebook login is expected to join exactly one friend room; guests join none (see
            // the logout theory).
            Assert.Equal(1, Users(Constants.FRIEND_ROOM_TYPE));
            Assert.Equal("fb100001", PlayerProfile.UniqueId);
            Assert.False(PlayerProfile.AnyGuestAccountFound);
        }
    }

    [Fact]
    public void BackOnAuthenticationAsksNoClosesItYesQuits()
    {
        using (Play play = new Play())
        {
            play.Run("wait 2", "key Escape");
            GameObject box = EngineHost.Find("Overlay/MessageBox");
            Assert.Contains("Overlay/MessageBox/msgText: Are you sure?", play.Output);
            Assert.True(EngineHost.Find("Overlay/MessageBox/Buttons/BtnYes").activeSelf);
            Assert.True(EngineHost.Find("Overlay/MessageBox/Buttons/BtnNo").activeSelf);
            Assert.NotEqual(Vector3.zero, box.transform.localScale);
            play.Run("Overlay/MessageBox/Buttons/BtnNo");
            Assert.Equal(Vector3.zero, box.transform.localScale);
            Assert.Equal("Authentication", Scene);
            Assert.False(EngineHost.QuitRequested);
            play.Run("key Escape", "Overlay/MessageBox/Buttons/BtnYes");
            Assert.True(EngineHost.QuitRequested);
        }
    }

    [Theory]
    [InlineData("Pop-Up Canvas/Settings Panel BtnLogout", true)]
    [InlineData("key Escape", false)]
    public void LogoutLeavesConnectionsAndReturnsToAuthentication(string command, bool facebook)
    {
        using (Play play = new Play())
        {
            if (facebook)
                play.Run("wait 2", "Authentication BtnOnLoginViaFb", "> LoginRoom GotProfile Asha 70000 -1 50 0 0 0 \"\" 0,10000,100000");
            else
                play.GuestLogin();
            // The store visit is made before counting rooms; afterwards one lobby room and one
            // payment room must be joined.
            play.Run("Main Camera BtnStore", "Store BtnBack");
            Assert.Equal("MainMenu", Scene);
            Assert.Equal(1, Users("LobbyRoom"));
            Assert.Equal(1, Users("PaymentRoom"));
            Assert.Equal(facebook ? 1 : 0, Users(Constants.FRIEND_ROOM_TYPE));
            play.Run(command);
            Assert.Equal("Authentication", Scene);
            // Logout must leave every room joined since login and also sign out of Facebook.
            Assert.Equal(0, Users("LobbyRoom") + Users("PaymentRoom") + Users(Constants.FRIEND_ROOM_TYPE));
            Assert.False(Facebook.Unity.FB.IsLoggedIn);
        }
    }

    [Fact]
    public void GuestLinksAccountToFacebook()
    {
        using (Play play = new Play().GuestLogin("Raju", 50000))
        {
            // The first link attempt is cancelled: the overlay must close again, no link room is
            // joined and no exception is logged.
            Facebook.Unity.FB.CancelNextLogInForTest();
            play.Run("Pop-Up Canvas/Settings Panel BtnLinkAccount", "wait 1");
            Assert.False(EngineHost.Find("Overlay/Overlay Panel").activeSelf);
            Assert.Equal(0, Users("AccountLinkRoom"));
            Assert.DoesNotContain("Exception", play.Output);
            play.Run("Pop-Up Canvas/Settings Panel BtnLinkAccount");
            // The second attempt is not cancelled, and two users are expected in AccountLinkRoom.
            Assert.Equal(2, Users("AccountLinkRoom"));
            play.Run("> AccountLinkRoom LinkProfile");
            Assert.Equal("[AccountLinkRoom] <- LinkProfile \"Asha Verma\" -1 asha.verma@example.com", Sent("[AccountLinkRoom] <- LinkProfile"));
            int mark = play.Mark();
            // The link reply replaces the guest profile with the Facebook one and reloads MainMenu
            // with the new coin count.
            play.Run("> AccountLinkRoom GotProfile \"Asha Verma\" 90000 400");
            Assert.Contains("scene: MainMenu", play.Since(mark));
            Assert.Contains("BtnStore/Text: ₹90,000", play.Since(mark));
            Assert.False(PlayerProfile.AnyGuestAccountFound);
            Assert.Equal("Asha Verma", PlayerProfile.Nickname);
            Assert.Equal(90000, PlayerProfile.Coins);
            Assert.Equal("fb100001", PlayerProfile.UniqueId);
            Assert.Equal(0, Users("AccountLinkRoom"));
            Assert.False(EngineHost.Find("Overlay/Overlay Panel").activeSelf);
            // An invite arriving on the friend room after linking is shown in the message box.
            play.Run("> FriendsRoom Invite Vikram T9:0:100");
            Assert.Contains("Overlay/MessageBox/msgText: Vikram invited you to join the table.", play.Output);
        }
    }
}
