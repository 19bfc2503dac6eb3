/*
 * Drives a scripted Play session through the friend features and checks the shown UI, the messages
 * in Server.Sent and the printed output. FbLogin first seeds the friends' PlayerObjects rows and
 * then logs in through Facebook, answering the LoginRoom with a profile. AtTable builds on that
 * session by finding a game and taking server seat 2. Steps run in order, and each acts on the
 * scene the earlier ones left. Mark and Since limit a check to the output written after a point.
 */
using System.Collections.Generic;
using System.Linq;
using PlayerIOClient;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Facebook friends (graph.json: Ravi fb100002, Priya fb100003, Vikram fb100004), their tabs, joins, invites and scores.
public class FriendTests
{
    /// <summary>
    /// Tabs is the friend list, where each friend's tab is named by its id; Panel holds the table's
    /// invite list, whose entries are clones named by id plus (Clone).
    /// </summary>
    const string Tabs = "FriendManager/friendContainer/", Panel = "GameLogic/invitePanel/Content/";

    // The friends' BigDB objects, then a Facebook login that ends on MainMenu.
    static Play FbLogin(params string[] db)
    {
        Play play = new Play();
        // Each entry is an id followed by key=value fields, and all of them go in before any login
        // step runs.
        play.Run(db.Select(d => "db PlayerObjects " + d).ToArray());
        return play.Run("wait 2", "Authentication BtnOnLoginViaFb", "> LoginRoom CreateProfile",
            "> LoginRoom GotProfile Asha 50000 -1 120 3 10 5000 Trail 0,10000,100000");
    }

    // A new table (room1) with the player seated and Ravi at the table when asked.
    static Play AtTable(Play play, bool raviAtTable = false)
    {
        // The player is welcomed and seated at server seat 2. When asked, the friend joins at seat
        // 1, which is how one case makes a friend not invitable.
        play.Run("Main Camera BtnFindGame", "> GameRoom Welcome fb100001 Asha 50000 0 100 12800 102400 2 0 6400", "> GameRoom TookSeat fb100001 2");
        if (raviAtTable)
            play.Run("> GameRoom UserJoined fb100002 Ravi 5000 1");
        return play;
    }

    static GameObject Find(string path) => EngineHost.Find(path);
    static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    [Fact]
    public void FriendsTabsShowNameStatusAndJoinInMenu()
    {
        using (Play play = FbLogin("fb100002 nickname=RaviK status=Lobby", "fb100003 nickname=PriyaS status=Game:room7:1:500", "fb100004 status="))
        {
            Assert.Equal("MainMenu", Scene);
            // Names come from the Facebook graph, not from nickname: fb100002 has nickname RaviK
            // yet shows Ravi, and fb100004 has no nickname at all.
            foreach (string line in new[] { "fb100002/Name: Ravi", "fb100003/Name: Priya", "fb100004/Name: Vikram", "fb100002/Status: InLobby", "fb100004/Status: Offline" })
                Assert.Contains(Tabs + line, play.Output);
            // status: label shown, Join shown; Invite never in the menu
            var expected = new[] { ("fb100002", "InLobby", true, false), ("fb100003", "", false, true), ("fb100004", "Offline", true, false) };
            // By status: Lobby shows the InLobby label and no Join; a Game:room:type:boot status
            // hides the label and offers Join; an empty status reads Offline with no Join.
            foreach (var (key, label, labelShown, joinShown) in expected)
            {
                Assert.True(Find(Tabs + key).activeSelf);
                Assert.Equal(label, Find(Tabs + key + "/Status").GetComponent<Text>().text);
                Assert.Equal(labelShown, Find(Tabs + key + "/Status").activeSelf);
                Assert.Equal(joinShown, Find(Tabs + key + "/BtnJoin").activeSelf);
                Assert.False(Find(Tabs + key + "/BtnInvite").activeSelf);
            }
        }
    }

    // Join reads the friend's status as it is now; eight boots are needed to join.
    [Theory]
    [InlineData(500, true)]
    [InlineData(10000, false)]
    public void JoinReadsFriendsStatusAndJoinsTable(int boot, bool joins)
    {
        using (Play play = FbLogin("fb100003 status=Lobby"))
        {
            // The friend's row is rewritten after login, so Join has to read the status at press
            // time rather than the one loaded with the tab. room7 is registered as a GameRoom
            // first.
            play.Run("room GameRoom room7 roomType=1 tier=0", "db PlayerObjects fb100003 status=Game:room7:1:" + boot);
            int mark = play.Mark();
            play.Run(Tabs + "fb100003/BtnJoin");
            // With 50000 coins from the profile, a boot of 500 needs 4000 and joins, while a boot
            // of 10000 needs 80000 and is refused with the coins message.
            if (joins)
            {
                Assert.Equal("Game", Scene);
                Assert.Equal("room7", Game.roomId);
                Assert.Equal(1, Game.gameRoomType);
                Assert.Contains("[GameRoom] <- Ready fb100001", play.Since(mark));
            }
            else
            {
                Assert.Equal("MainMenu", Scene);
                Assert.Contains("You don't have enough coins to join the table. Please purchase coins.", play.Since(mark));
            }
        }
    }

    // At a table: an offline friend's tab is hidden; an online friend can be invited unless already at the table.
    [Theory]
    [InlineData("", false, false, false)]
    [InlineData("Lobby", false, true, true)]
    [InlineData("Lobby", true, true, false)]
    public void TableTabShowsInviteByStatus(string status, bool atTable, bool tabShown, bool invitable)
    {
        using (Play play = AtTable(FbLogin("fb100002 status=" + status), atTable))
        {
            // Opening the invite panel puts the tabs in table mode: Join is hidden, and the status
            // label shows only on a hidden tab.
            play.Run("GameLogic BtnInvite");
            string tab = Tabs + "fb100002";
            Assert.Equal(tabShown, Find(tab).activeSelf);
            Assert.False(Find(tab + "/BtnJoin").activeSelf);
            Assert.Equal(!tabShown, Find(tab + "/Status").activeSelf);
            // Only tabs still shown get an entry in the invite panel, so the offline case has none
            // and its button is not looked up.
            Assert.Equal(tabShown, Find(Panel + "fb100002(Clone)") != null);
            if (tabShown)
                Assert.Equal(invitable, Find(Panel + "fb100002(Clone)/BtnInvite").GetComponent<Button>().interactable);
        }
    }

    [Fact]
    public void InviteFromTableSendsTableCodeThroughFriendRoom()
    {
        using (Play play = AtTable(FbLogin("fb100002 status=Lobby", "fb100003 status=Game:room9:0:-1")))
        {
            play.Run("GameLogic BtnInvite", Panel + "fb100003(Clone)/BtnInvite", "GameLogic BtnFbRequest");
            Assert.Contains(Panel + "fb100003(Clone)/BtnInvite/Text: Sent", play.Output);
            // The invite goes through the FriendsRoom with the player's name and the code
            // room1:0:-1 of the table AtTable set up. The Lobby friend whose button was not
            // pressed gets nothing.
            Assert.Contains("[FriendsRoom] <- Invite fb100003 Asha room1:0:-1", Server.Sent);
            Assert.DoesNotContain(Server.Sent, s => s.StartsWith("[FriendsRoom] <- Invite fb100002"));
            Assert.Contains("Facebook app request: Come join me in Teenpatti Platinum {\"roomId\":\"room1\"}", play.Output);
        }
    }

    [Fact]
    public void InviteFromTableAsGuestSharesCodeOnWhatsApp()
    {
        using (Play play = new Play().GuestLogin())
        {
            // A guest has no Facebook friends, so the panel has no clones and the table code goes
            // out as a URL-encoded WhatsApp message instead.
            AtTable(play).Run("GameLogic BtnInvite");
            Assert.Contains("url: whatsapp://send?text=Join%20my%20table%20in%20Teenpatti%20Platinum.%20Table%20code%3A%20room1", play.Output);
            Assert.Null(Find(Panel + "fb100002(Clone)"));
        }
    }

    // An invite pushed to the FriendsRoom: YES joins (from a table back through the menu), NO stays.
    [Theory]
    [InlineData(false, "BtnYes", "Game")]
    [InlineData(true, "BtnYes", "Game")]
    [InlineData(false, "BtnNo", "MainMenu")]
    public void ReceivedInviteOffersTable(bool fromTable, string answer, string scene)
    {
        using (Play play = FbLogin())
        {
            if (fromTable)
                AtTable(play);
            int mark = play.Mark();
            // The invite's code room7:1:500 names the room registered just before, and the wait
            // lets the scene change finish before the checks.
            play.Run("room GameRoom room7 roomType=1 tier=0", "> FriendsRoom Invite Ravi room7:1:500", "Overlay/MessageBox/Buttons/" + answer, "wait 1");
            Assert.Contains("Overlay/MessageBox/msgText: Ravi invited you to join the table.", play.Output);
            Assert.Equal(scene, Scene);
            // Accepting loads Game. Coming from a table, it passes through MainMenu first, so that
            // scene appears only in the fromTable rows.
            Assert.Equal(answer == "BtnYes", play.Since(mark).Contains("scene: Game"));
            Assert.Equal(fromTable, play.Since(mark).Contains("scene: MainMenu"));
            if (answer == "BtnYes")
                Assert.Equal("room7", Game.roomId);
        }
    }

    [Fact]
    public void PotWinSubmitsScoreToFriendsLeaderboard()
    {
        using (Play play = AtTable(FbLogin()))
        {
            // A Won message for the player's own id with a 2400 pot is posted as the Facebook
            // score.
            play.Run("> GameRoom Won fb100001 false 2400");
            Assert.Contains("Facebook score: 2400", play.Output);
            List<FBScoreList> board = null;
            // board is read only after a frame's wait, so a callback that comes later is still
            // caught. The scores run from highest down, with the new 2400 last.
            FBManager.RetrieveFriendsLeaderboard(list => board = list);
            play.Run("wait 1");
            Assert.Equal(new[] { "Ravi Kumar:12000", "Priya Shah:3500", "Asha Verma:2400" }, board.Select(s => s.name + ":" + s.score));
        }
    }
}
