/*
 * Covers what a logged-in guest can do from the main menu, each test starting from a fresh Play
 * after GuestLogin. Variant buttons and private tables are checked by the GameRoom they create or
 * join on the fake Server, read through its roomType, tier and bootAmount data, and by the
 * UpdateStatus line sent to LobbyRoom. Other tests drive the daily bonus, settings, profile,
 * feedback, leaderboard and sharing panels through their UI paths and read the logged text,
 * component state and PlayerPrefsManager values. Mark and Since confine checks to output written
 * after a given step.
 */
using System.Collections.Generic;
using System.Linq;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Prefix for private table commands; the trailing space separates the panel path from the
    /// method name.
    /// </summary>
    const string Private = "Pop-Up Canvas/Private Table ";

    static GameObject Find(string path) => EngineHost.Find(path);
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Exact-line membership in the sent log, unlike the prefix lookup in the login tests.
    /// </summary>
    static bool Sent(string line) => Server.Sent.Contains(line);

    [Fact]
    public void MenuShowsDetailsAndLobbyUpdatesThem()
    {
        using (Play play = new Play().GuestLogin())
        {
            Assert.True(Sent("[LobbyRoom] <- FetchDetails"));
            Assert.Contains("Lvl Star/Text: Level 6", play.Output);
            Assert.NotNull(Find("Button Canvas/Player Profile Panel/Mask/Profile Pic").GetComponent<Image>().sprite);
            // The experience bar fill is the x scale of ExpBarFill, compared to three decimal
            // places.
            Assert.Equal(58f / 64, Find("Button Canvas/Player Profile Panel/ExpBarFill").transform.localScale.x, 3);
            int mark = play.Mark();
            // A lobby update with new coins and experience must refresh the level, the coin label
            // and the bar without reloading the scene.
            play.Run("> LobbyRoom UpdatedDetails 60000 500");
            Assert.Contains("Lvl Star/Text: Level 8", play.Since(mark));
            Assert.Contains("BtnStore/Text: ₹60,000", play.Since(mark));
            Assert.Equal(246f / 256, Find("Button Canvas/Player Profile Panel/ExpBarFill").transform.localScale.x, 3);
            mark = play.Mark();
            // A round trip through the store and a game back to the menu must keep the updated
            // coins and must not show a last-match message.
            play.Run("Main Camera BtnStore", "Store BtnBack", "Main Camera BtnFindGame", "GameLogic BtnLobby");
            Assert.Equal("MainMenu", Scene);
            Assert.Equal("₹60,000", Find("Button Canvas/Button Panel/BtnStore/Text").GetComponent<Text>().text);
            Assert.DoesNotContain("in your last match", play.Since(mark));
        }
    }

    [Theory]
    [InlineData("BtnFindGame", 0, "Classic", "Table 0", false)]
    [InlineData("BtnJokerGame", 1, "Single Joker", "Table 1", false)]
    [InlineData("BtnPackingJoker", 2, "Packing Joker", "Table 2", false)]
    [InlineData("BtnRoyal", 3, "Royal", "Table 2", false)]
    [InlineData("BtnAK47", 4, "Ak47", "Table 2", true)]
    [InlineData("BtnMuflis", 5, "Muflis", "Table 2", false)]
    [InlineData("BtnHukam", 6, "Hukam", "Table 2", false)]
    [InlineData("BtnVIPClassic", 7, "Pot Classic", "Table 3", false)]
    [InlineData("BtnVIPJoker", 8, "Pot Ak47", "Table 3", true)]
    public void VariantButtonCreatesTableAndLoadsGame(string button, int type, string name, string table, bool jokers)
    {
        using (Play play = new Play().GuestLogin())
        {
            play.Run("Main Camera " + button);
            Assert.Equal("Game", Scene);
            RoomInfo room = Server.Rooms.Single(r => r.RoomType == "GameRoom");
            Assert.Equal(type.ToString(), room.RoomData["roomType"]);
            // The default guest is expected to land in tier "1".
            Assert.Equal("1", room.RoomData["tier"]);
            Assert.Contains("GameLogic/gameTypePanel/0: " + name, play.Output);
            Assert.Equal(table, Game._instance.tableSpriteRender.sprite.name);
            Assert.Equal(jokers, CardDealer.instance.jokerRankCards != null && CardDealer.instance.jokerRankCards.Length == 4);
            // The status line is Game:roomId:type:boot; public tables send -1 as the boot, where a
            // private table sends its boot amount.
            Assert.True(Sent("[LobbyRoom] <- UpdateStatus Game:" + room.Id + ":" + type + ":-1"));
        }
    }

    // Open tables are fetched each time the menu loads: a new guest's, and one opened while on the menu.
    [Fact]
    public void ListedRoomOfTypeAndTierIsJoined()
    {
        // Two rooms already exist before login, type 1 in tiers 2 and 1; pressing the Joker button
        // must join the tier 1 room instead of creating a third.
        using (Play play = new Play().Run("room GameRoom other roomType=1 tier=2", "room GameRoom mine roomType=1 tier=1").GuestLogin())
        {
            play.Run("Button Canvas/Button Panel/Game Buttons/BtnJokerGame", "wait 1");
            Assert.Equal("Game", Scene);
            Assert.Equal(2, Server.Rooms.Count(r => r.RoomType == "GameRoom"));
            Assert.Equal(1, Server.Rooms.Single(r => r.Id == "mine").OnlineUsers);
            Assert.True(Sent("[LobbyRoom] <- UpdateStatus Game:mine:1"));
            Assert.Contains("GameLogic/gameTypePanel/0: Single Joker", play.Output);
            // A matching room opened while on the menu is found once the menu is loaded again, and
            // it is joined in turn.
            play.Run("GameLogic BtnLobby", "room GameRoom later roomType=1 tier=1", "Main Camera BtnStore", "Store BtnBack", "Main Camera BtnJokerGame");
            Assert.True(Sent("[LobbyRoom] <- UpdateStatus Game:later:1"));
        }
    }

    [Fact]
    public void UnderTwoThousandCoinsCannotPlay()
    {
        // With 1500 coins the button must refuse play, keep the menu and create no game room.
        using (Play play = new Play().GuestLogin(coins: 1500))
        {
            play.Run("Main Camera BtnFindGame");
            Assert.Contains("msgText: You don't have enough money to play.", play.Output);
            Assert.Equal("MainMenu", Scene);
            Assert.DoesNotContain(Server.Rooms, r => r.RoomType == "GameRoom");
        }
    }

    [Fact]
    public void VariationAndVipPanelsOpenAndClose()
    {
        using (Play play = new Play().GuestLogin())
        {
            // Both panels are looked up once; the checks read activeSelf on the same objects as
            // the buttons toggle them.
            GameObject variation = Find("Button Canvas/Variation Panel"), vip = Find("Button Canvas/VIP Panel");
            play.Run("Button Canvas/Button Panel/Game Buttons/BtnVariation");
            Assert.True(variation.activeSelf);
            // Opening VIP must close Variation, and a second press of the VIP button closes it
            // again.
            play.Run("Main Camera BtnVIPGame", "wait 1");
            Assert.False(variation.activeSelf);
            Assert.True(vip.activeSelf);
            play.Run("Main Camera BtnVIPGame");
            Assert.False(vip.activeSelf);
        }
    }

    [Fact]
    public void SwipesMoveBetweenGameModesAfterReturningToMenu()
    {
        using (Play play = new Play().GuestLogin())
        {
            // Only the selected mode button is interactable, so reading that flag on child i shows
            // which mode is current.
            Button Mode(int i) => Find("Button Canvas/Button Panel/Game Buttons").transform.GetChild(i).GetComponent<Button>();
            // Two left swipes from mode 0 reach mode 2 after the menu is loaded again through the
            // store.
            play.Run("Main Camera BtnStore", "Store BtnBack", "swipe left", "swipe left");
            Assert.DoesNotContain("host:", play.Output);
            Assert.True(Mode(2).interactable);
            Assert.False(Mode(0).interactable);
            play.Run("swipe right");
            Assert.True(Mode(1).interactable);
            Assert.False(Mode(2).interactable);
            // Two right swipes from mode 1 stop at mode 0 instead of going past the first mode.
            play.Run("swipe right", "swipe right");
            Assert.True(Mode(0).interactable);
        }
    }

    [Fact]
    public void PrivateTableBootFollowsSliderAndCreatesRoom()
    {
        using (Play play = new Play().GuestLogin())
        {
            play.Run(Private + "ShowPrivateTable");
            // The boot slider has a maximum of 4.
            Assert.Equal(4, Find("Pop-Up Canvas/Private Table/Boot Slider").GetComponent<Slider>().maxValue);
            int mark = play.Mark();
            // Pressing and releasing the amount button with 1 sets the boot to ₹1,000, with chaal
            // and pot limits written in lakh notation.
            play.Run(Private + "OnAmountBtnDown 1", Private + "OnAmountBtnUp");
            Assert.EndsWith("txtBootAmount: ₹1,000\nPop-Up Canvas/Private Table/txtChaalLimit: ₹1.28L\nPop-Up Canvas/Private Table/txtPotLimit: ₹10L\n",
                play.Since(mark).Replace("\r", ""));
            play.Run(Private + "OnStartPrivateTable", "wait 1");
            RoomInfo room = Server.Rooms.Single(r => r.RoomType == "GameRoom");
            // A private table is created hidden, with room type 9 and the chosen boot stored in
            // the room data.
            Assert.False(room.Visible);
            Assert.Equal("9", room.RoomData["roomType"]);
            Assert.Equal("1000", room.RoomData["bootAmount"]);
            Assert.Equal(1, room.OnlineUsers);
            Assert.Contains("GameLogic/gameTypePanel/0: Private Table", play.Output);
            // The invite details panel is opened at full scale for the player who created the
            // table.
            Assert.Equal(Vector3.one, Find("Canvas/InviteDetails").transform.localScale);
            Assert.True(Sent("[LobbyRoom] <- UpdateStatus Game:" + room.Id + ":9:1000"));
        }
    }

    [Fact]
    public void PrivateTableJoinedByKnownCode()
    {
        using (Play play = new Play().GuestLogin())
        {
            // Creates a hidden type 9 room under a known code directly through the client, so the
            // join is tested without a second player.
            Constants.client.Multiplayer.CreateRoom("K7Q2", "GameRoom", false, new Dictionary<string, string> { { "roomType", "9" } }, id => { }, null);
            play.Run(Private + "OnJoinTable", Private + "OnRoomCodeChange K7Q2", Private + "OnStartJoin");
            Assert.Equal("Game", Scene);
            Assert.Equal(1, Server.Rooms.Single(r => r.Id == "K7Q2").OnlineUsers);
            Assert.Contains("GameLogic/gameTypePanel/0: Private Table", play.Output);
            Assert.Equal("K7Q2", Game.roomId); // the table's code, for invites from it
        }
    }

    [Theory]
    [InlineData("\"\"", "Please enter a valid code.")]
    [InlineData("NOPE", "Can't connect to server.")]
    public void PrivateTableBadCodeIsRefused(string code, string message)
    {
        using (Play play = new Play().GuestLogin())
        {
            play.Run(Private + "OnJoinTable", Private + "OnRoomCodeChange " + code, Private + "OnStartJoin");
            Assert.Contains("msgText: " + message, play.Output);
            Assert.Equal("MainMenu", Scene);
        }
    }

    [Fact]
    public void DailyBonusIsCollectedThenCountsDown()
    {
        using (Play play = new Play().GuestLogin())
        {
            // A bonus reply opens the reward panel with the amount in rich text.
            play.Run("> LobbyRoom DailyBonus 5000");
            Assert.Contains("Daily Reward Panel/txtRewardMsg: <size=80><b>₹5,000</b></size>", play.Output);
            Assert.Equal(Vector3.one, Find("Pop-Up Canvas/Daily Reward Panel").transform.localScale);
            play.Run("Pop-Up Canvas/Daily Reward Panel BtnOk");
            Assert.True(Sent("[LobbyRoom] <- RewardRecieved"));
            // After collecting, the coin stack's grid layout is turned off and the next reward
            // time is saved as the coming midnight in IST.
            Assert.False(Find("Pop-Up Canvas/Daily Reward Panel/Coin Stack/Stack 0").GetComponent<GridLayoutGroup>().enabled);
            Assert.Equal(ISTDateTime.Tomorrow12AM, PlayerPrefsManager.GetRewardRecievedTime());
            // A second OK on the panel shows the countdown instead of a new reward.
            play.Run("Pop-Up Canvas/Daily Reward Panel BtnOk");
            Assert.Contains("txtRewardMsg: <size=44>Ready in:</size>", play.Output);
            int mark = play.Mark();
            // The server's reply to the collection carries the new coin total, which updates the
            // store button label.
            play.Run("> LobbyRoom RewardRecieved 55000");
            Assert.Contains("BtnStore/Text: ₹55,000", play.Since(mark));
        }
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(-1, true)]
    public void BonusButtonShowsTimeOrAsksServer(int days, bool asks)
    {
        using (Play play = new Play().GuestLogin())
        {
            PlayerPrefsManager.SetRewardRecieved(true, true);
            PlayerPrefsManager.SetRewardReceivedAt(ISTDateTime.Now.AddDays(days).ToString());
            // The menu is loaded again through the store after the prefs change, before the bonus
            // button is pressed.
            play.Run("Main Camera BtnStore", "Store BtnBack", "Main Camera BtnBonus");
            Assert.Equal(asks, Sent("[LobbyRoom] <- CheckDailyBonus"));
            Assert.Equal(asks ? Vector3.zero : Vector3.one, Find("Pop-Up Canvas/Daily Reward Panel").transform.localScale);
            Assert.Equal(!asks, play.Output.Contains("txtRewardMsg: <size=44>Ready in:</size>"));
        }
    }

    [Fact]
    public void SettingsAreSavedForNextStart()
    {
        string data;
        using (Play play = new Play().GuestLogin())
        {
            data = play.DataPath;
            // Vibration is saved as off before the panel opens, so both toggles start in opposite
            // states.
            PlayerPrefsManager.SetVibrationStatus(false);
            play.Run("Main Camera BtnSettings");
            Assert.Contains("Settings Panel/nicknameInputField: Nickname: Raju", play.Output);
            Assert.Contains("Settings Panel/idLabel: Id: 5001", play.Output);
            Assert.NotNull(Find("Pop-Up Canvas/Settings Panel/avatarImage").GetComponent<Image>().sprite);
            Assert.True(Find("Pop-Up Canvas/Settings Panel/musicToggle").GetComponent<global::Toggle>().IsOn);
            Assert.False(Find("Pop-Up Canvas/Settings Panel/vibrationToggle").GetComponent<global::Toggle>().IsOn);
            // Clicking each toggle's button flips it: music turns off, which mutes the listener,
            // and vibration turns on.
            play.Run("Pop-Up Canvas/Settings Panel/musicToggle/button", "Pop-Up Canvas/Settings Panel/vibrationToggle/button");
            Assert.Equal(0, AudioListener.volume);
            play.Run("Pop-Up Canvas/Settings Panel BtnSaveChanges", "Pop-Up Canvas/Settings Panel BtnPrivacy");
            Assert.Contains("url: http://www.game-studio.example/terms.html", play.Output);
        }
        // The volume is reset so the 0 expected after restart can only come from the saved music
        // setting.
        AudioListener.volume = 1;
        using (Play play = new Play(data))
        {
            // The restart on the same data path logs in with the saved guest credentials before
            // the settings panel is opened.
            play.Run("wait 3", "> LoginRoom GotProfile Raju 50000 2 120 3 10 5000 Trail 0,10000,100000", "Main Camera BtnSettings");
            Assert.Equal(0, AudioListener.volume);
            Assert.False(Find("Pop-Up Canvas/Settings Panel/musicToggle").GetComponent<global::Toggle>().IsOn);
            Assert.True(Find("Pop-Up Canvas/Settings Panel/vibrationToggle").GetComponent<global::Toggle>().IsOn);
        }
        // AudioListener.volume is static, so it is restored for the tests that follow.
        AudioListener.volume = 1;
    }

    [Fact]
    public void ProfileChangeIsSentAndUpdatesMenu()
    {
        using (Play play = new Play().GuestLogin())
        {
            play.Run("Pop-Up Canvas/Profile Panel OpenProfilePanel", "Pop-Up Canvas/Profile Panel OnEndEditNickname Mohan",
                "Pop-Up Canvas/Profile Panel BtnUpdateAvatarIndex 4", "Pop-Up Canvas/Profile Panel BtnSaveChanges");
            // Saving sends the new nickname and avatar index 4 to the lobby; the local profile
            // changes only when the lobby echoes the record back.
            Assert.True(Sent("[LobbyRoom] <- UpdateRecord Mohan 4"));
            play.Run("> LobbyRoom UpdateRecord true Mohan 4");
            Assert.Equal("Mohan", PlayerProfile.Nickname);
            Assert.Same(AvatarManager.GetAvatarTexture(4), Find("Button Canvas/Player Profile Panel/Mask/Profile Pic").GetComponent<Image>().sprite.texture);
        }
    }

    [Theory]
    [InlineData("Ab", "Nickname should be above 2 characters.")]
    [InlineData("9Lives", "Nickname can't start with number.")]
    public void BadNicknameIsRefusedAndNothingSent(string nick, string error)
    {
        using (Play play = new Play().GuestLogin())
        {
            play.Run("Pop-Up Canvas/Profile Panel OpenProfilePanel", "Pop-Up Canvas/Profile Panel OnEndEditNickname " + nick,
                "Pop-Up Canvas/Profile Panel BtnSaveChanges");
            Assert.Contains("Profile Panel/txtError: " + error, play.Output);
            // A refused nickname must leave no UpdateRecord line in the sent log.
            Assert.DoesNotContain(Server.Sent, s => s.Contains("UpdateRecord"));
        }
    }

    [Fact]
    public void FeedbackNeedsSixCharactersThenMails()
    {
        const string Panel = "Pop-Up Canvas/Feedback Panel/";
        using (Play play = new Play().GuestLogin())
        {
            // A five-character suggestion is refused with a message box and no mail link is
            // opened.
            play.Run(Panel + "btnShow", Panel + "inputField_Suggestion set_text Nice!", Panel + "btnSend");
            Assert.Contains("msgText: Minimum 5 characters for suggesstion.", play.Output);
            Assert.DoesNotContain("url: mailto:", play.Output);
            play.Run("Overlay/MessageBox/Buttons/BtnOk", Panel + "inputField_Name set_text Raju K", Panel + "inputField_Suggestion set_text More tables", Panel + "btnSend");
            // The mailto body is percent-encoded: the suggestion, then a newline and tab before
            // the name, then another newline and tab before the guest id 5001.
            Assert.Contains("url: mailto:?subject=Feedback&body=More%20tables%0A%09Raju%20K%0A%095001", play.Output);
            // Both input fields are cleared once the mail link has been opened.
            Assert.Equal("", Find(Panel + "inputField_Suggestion").GetComponent<InputField>().text);
            Assert.Equal("", Find(Panel + "inputField_Name").GetComponent<InputField>().text);
        }
    }

    [Fact]
    public void LeaderboardShowsOwnRankAndTopPlayers()
    {
        using (Play play = new Play().GuestLogin())
        {
            // simpleguest8 has no player object: passed over, the rest still listed
            play.Run("db Leaderboard simpleguest7 winamount=90000", "db PlayerObjects simpleguest7 nickname=Amit avatar=2",
                "db Leaderboard simpleguest8 winamount=60000", "db Leaderboard fb1234 winamount=1250000", "db PlayerObjects fb1234 nickname=Sonia",
                "db Leaderboard 5001 winamount=12000", "db PlayerObjects 5001 nickname=Raju",
                "Main Camera BtnLeaderboard", "wait 1");
            Assert.Equal("Leaderboard", Scene);
            // Only output from the leaderboard scene onward is searched, so menu text written
            // earlier cannot match.
            string shown = play.Output.Substring(play.Output.IndexOf("scene: Leaderboard"));
            Assert.Contains("Leaderboard/localPlayerObj/0/0: 4\n", shown.Replace("\r", ""));
            Assert.Contains("Leaderboard/localPlayerObj/3: ₹12,000", shown);
            Assert.Contains("Score(Clone)/0/0: 1\nScore(Clone)/2/0: Amit\nScore(Clone)/2/1: ₹90,000", shown.Replace("\r", ""));
            Assert.Contains("Score(Clone)/0/0: 3\nScore(Clone)/2/0: Sonia\nScore(Clone)/2/1: ₹12,50,000", shown.Replace("\r", ""));
            Transform rows = Find("Leaderboard").GetComponent<Leaderboard>().contentHeader;
            // Four leaderboard entries are seeded, one with no player object, so three rows are
            // listed.
            Assert.Equal(3, rows.childCount);
            // The first row's avatar image gets a sprite from the avatar index stored in its
            // player object.
            Assert.NotNull(rows.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().sprite);
            play.Run("Leaderboard BtnBack", "wait 1");
            Assert.Equal("MainMenu", Scene);
        }
    }

    [Fact]
    public void SharingOpensWhatsAppAndSendsInvite()
    {
        using (Play play = new Play().GuestLogin())
        {
            // Each share button is checked only by what it writes: a send link for WhatsApp and a
            // success toast for the Facebook invite.
            play.Run("Main Camera BtnWhatsAppShare", "Main Camera BtnFBInvite");
            Assert.Contains("url: whatsapp://send?text=https://play.google.com/store/apps/details?id=com.example.teenpatti3d", play.Output);
            Assert.Contains("Toast/panelText: Invite Sent Successfully", play.Output);
        }
    }
}
